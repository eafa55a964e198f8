/*
 * Adapts a SlideAnimator to IEffect for a WinForms control. Init sizes the animator to the control
 * and passes it both images and the direction. NextFrame advances the animator, OnDraw asks the
 * control to repaint, and the control's Paint event hands its Graphics back to the animator.
 */
using System;
using SmartControls.Interfaces;
using System.Windows.Forms;
using System.Drawing;

namespace SmartControls.Effect
{
    /// <summary>
    /// Slides between two images by painting through the target control's Paint event; the handler
    /// is attached in the constructor and removed by Dispose.
    /// </summary>
    public class SlideEffect: IEffect, IDisposable
    {
        protected SlideAnimator slideAnim;
        protected Control targetControl;
        protected bool _isDisposed;
        protected bool _finishStateIsDrawed;

        public SlideEffect(Control targetControl)
            : base()
        {
            slideAnim = new SlideAnimator();
            this.targetControl = targetControl;
            targetControl.Paint += OnTargetControlPaint;
        }

        #region IEffect Members

        public void Init(System.Drawing.Image firstImage, System.Drawing.Image secondImage, AnimateOption slideAnimateOption)
        {
            // Both flags are reset so that the same instance can be initialised again once an
            // animation has finished.
            _isDisposed = false;
            _finishStateIsDrawed = false;
            slideAnim.SetDrawRectSize(targetControl.Width,targetControl.Height);
            slideAnim.InintAnimation(firstImage,false,secondImage,false, slideAnimateOption);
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
            // The first call after the animation stops uses Refresh, which repaints at once, so
            // the final frame is shown; every other call uses Invalidate, which only queues a
            // repaint.
            if (IsFinished() && !_finishStateIsDrawed)
            {
                targetControl.Refresh();
                _finishStateIsDrawed = true;
            }
            else
            {
                targetControl.Invalidate(); 
            }
        }

        public bool IsFinished()
        {
            return slideAnim.IsStopped();
        }

        public bool IsDisposed()
        {
            return _isDisposed;
        }

        #endregion

        public void OnTargetControlPaint(Object sender, PaintEventArgs eArgs)
        {
            slideAnim.Paint(eArgs.Graphics);

        }


        #region IDisposable Members

        public void Dispose()
        {
            // The handler is removed before the animator is disposed, so a later Paint of the
            // control no longer reaches it.
            targetControl.Paint -= OnTargetControlPaint;
            slideAnim.Dispose();
            _isDisposed = true;
        }

        #endregion
    }
}
