/*
 * Factory that returns a new CubeEffect bound to the given control, as its IEffectFactory
 * implementation.
 */
using System.Windows.Forms;
using SmartControls.Interfaces;

namespace SmartControls.Effect
{
    public class CudeEffectFactory:IEffectFactory
    {
        #region IEffectFactory 成员

        public IEffect Create(Control destControl)
        {
            IEffect effect =  new CubeEffect(destControl);
            return effect;
        }

        #endregion
    }
}
