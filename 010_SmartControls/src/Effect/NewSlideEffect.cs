/*
 * Adapts SlideAnimator to the IEffect interface for one control. The constructor hooks the
 * control's Paint event. Init starts the animator with both images, NextFrame advances it, and
 * OnDraw only invalidates the control, so the actual painting happens in the Paint handler on the
 * UI thread. IsFinished reports the animator's stopped flag, and Dispose unhooks Paint and
 * disposes the animator.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SmartControls.Interfaces;

namespace SmartControls.Effect
{
    public class NewSlideEffect:IEffect
    {
        #region Fields
        /// <summary>
        /// 动画导舰Slide
        /// </summary>
        protected SlideAnimator slideAnim;
        protected Control targetControl;
        protected bool _isDisposed;
        #endregion

        #region Ctor
        public NewSlideEffect(Control targetControl)
        {
            this.slideAnim = new SlideAnimator();
            this.targetControl = targetControl;
            targetControl.Paint +=
                new PaintEventHandler(OnTargetControlPaint);
        }
        #endregion
    
        #region IEffect 成员

        public void Init(Image firstImage, Image secondImage, AnimateOption slideAnimateOption)
        {
            _isDisposed = false;
            // InintAnimation sets the size again from firstImage's width and height, so the
            // control size set here is replaced.
            slideAnim.SetDrawRectSize(targetControl.Width, targetControl.Height);
            // Both ownership flags are false, so the animator never disposes these images and the
            // caller keeps ownership of them.
            slideAnim.InintAnimation(firstImage, false, secondImage, false,
                        slideAnimateOption);
        }

        public void Reset()
        {
        }

        public void NextFrame()
        {
            slideAnim.NextFrame();
        }

        public void OnDraw()
        {
            targetControl.Invalidate();
        }

        public bool IsFinished()
        {
            return this.slideAnim.IsStopped();
        }

        public bool IsDisposed()
        {
            return false;
        }
        #endregion

        #region EventHandler
        public void OnTargetControlPaint(object sender, PaintEventArgs eArgs)
        {
            this.slideAnim.Paint(eArgs.Graphics);
        }
        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // Removing a new delegate instance works because delegates compare equal when they
            // have the same target and method.
            targetControl.Paint -= new PaintEventHandler(OnTargetControlPaint);
            this.slideAnim.Dispose();
            this._isDisposed = true;
        }

        #endregion
    }
}
