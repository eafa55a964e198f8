/*
 * Returns a new PseudoCube effect, bound to the given control, on every Create call, for code that
 * only knows IEffectFactory.
 */
using SmartControls.Interfaces;
using System.Windows.Forms;

namespace SmartControls.Effect
{
    public class PseudoCudeEffectFactory : IEffectFactory
    {
        #region IEffectFactory Members

        public IEffect Create(Control destControl)
        {
            IEffect result = new PseudoCube(destControl);
            return result;
        }

        #endregion
    }
}
