/*
 * Contract for creating an effect bound to a given control.
 */
using System.Windows.Forms;

namespace SmartControls.Interfaces
{
    public interface IEffectFactory
    {
        IEffect Create(Control destControl);    
    }
}
