/*
 * Slides the first image off a control to reveal a second image drawn fixed at the origin. The
 * constructor hooks Paint. Init stores the images and the direction, resets the motion, sets the
 * travel bounds and runs one NextFrame. Each NextFrame adds accel to speed, moves the offset in
 * the chosen direction clamped to the bounds, and checks whether the image is fully out. OnDraw
 * only invalidates the control, so painting goes through the Paint handler to Draw(Graphics).
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SmartControls.Effect
{
    public class PseudoCube:Interfaces.IEffect, IOverDrawer
    {
        #region Fields
        private Control targetControl;
        #region flags
        private bool _isDisposed;
        private bool _isFinished;
        #endregion

        #region Image
        private Image fisrtImage;
        private Image secondImage;
        #endregion

        private AnimateOption animOption;
        #region wigth height X Y 
        private int destWidth, destHeight;
        private float destX, destY;
        private float destSecondX, destSecondY;
        #endregion
        //种子开始速度
        private float startSteed = 5;
        //速度|加速度
        private float speed = 1, accel = 1;
        #endregion

        #region Ctor
        public PseudoCube(Control targetControl)
        {
            this.targetControl = targetControl;
            // The handler stays attached to the control until Dispose removes it.
            this.targetControl.Paint +=
                new PaintEventHandler(targetControl_Paint);
        }
        #endregion

        #region EventHandler
        private void targetControl_Paint(object sender, PaintEventArgs e)
        {
            this.Draw(e.Graphics);
        }
        #endregion

        #region Methods
        #region IEffect 成员
        /// <summary>
        /// 展开初始位置
        /// </summary>
        /// <param name="aOtion">动画类型</param>
        public void  Init(Image fisrtImage, Image secondImage, AnimateOption aOtion)
        {
            this._isDisposed = false;
            this._isFinished = false;
            this.animOption = aOtion;
            this.fisrtImage = fisrtImage;
            this.secondImage = secondImage;

            // With speed 1 and accel 1, the offsets grow 2, 5, 9, 14 and so on. A SlideDown over a
            // height of 320 reaches 299 after 23 frames and is clamped to 320 on the 24th.
            speed = 1; accel = 1;
            destX = 0; destY = 0;
            destSecondX = 0; destSecondY = 0;

            this.destWidth = targetControl.Width;
            this.destHeight = targetControl.Height;

            // When the heights differ, the travel distance becomes the shorter image's height.
            // When they are equal, it stays the control's height. Both images must be non-null
            // here.
            if (fisrtImage.Height > secondImage.Height)
            {
                destHeight = secondImage.Height;
            }
            else if (fisrtImage.Height < secondImage.Height)
            {
                destHeight = fisrtImage.Height;
            }
            // Running one frame right away means the first paint already shows movement.
            this.NextFrame();
        }
        /// <summary>
        /// 动画被中断
        /// </summary>
        public void BreakAnimation()
        {
            // This only sets the flag and leaves the images alive.
            this._isFinished = true;
        }
        private void ClearImages()
        {
            try
            {
                // Each image is disposed inside its own try block, so a failure on the first one
                // still lets the second one be attempted. Exceptions are swallowed.
                if (fisrtImage != null)
                {
                    fisrtImage.Dispose(); fisrtImage = null;
                }
            }
            catch (Exception)
            { }
            try
            {
                if (secondImage != null)
                {
                    secondImage.Dispose(); secondImage = null;
                }
            }
            catch (Exception)
            { }
        }
        #endregion

        public void NextFrame()
        {
            speed += accel;
            switch (animOption)
            {
                case AnimateOption.SlideDown:
                    destY += speed;
                    // Clamping to destHeight makes the end check below match exactly on the last
                    // frame.
                    destY = destY > destHeight ? destHeight : destY;
                    this.destSecondX = 0;
                    // The second-image coordinates are read only by the seven-argument Draw
                    // overload.
                    this.destSecondY = destY - fisrtImage.Height;
                    break;
                case AnimateOption.SlideTop:
                    destY -= speed;
                    // The offset stops at -destHeight, which is exactly where checkEndAnimation
                    // ends a SlideTop.
                    destY = destY < -destHeight ? -destHeight : destY;
                    this.destSecondX = 0;
                    this.destSecondY = destY + fisrtImage.Height;
                    break;
                case AnimateOption.SlideLeft:
                    destX -= speed;
                    destX = destX < -destWidth ? -destWidth : destX;
                    this.destSecondX = destX + fisrtImage.Width;
                    this.destSecondY = 0;
                    break;
                case AnimateOption.SlideRight:
                    destX += speed;
                    destX = destX > destWidth ? destWidth : destX;
                    this.destSecondX = 0;
                    this.destSecondY = 0;
                    break;
            }

            checkEndAnimation();
        }

        public void checkEndAnimation()
        {
            switch (animOption)
            {
                case AnimateOption.SlideDown:
                    if (destY >= destHeight)
                    {
                        this.BreakAnimation();
                    }
                    break;
                case AnimateOption.SlideTop:
                    // The image is fully off the top once its bottom edge, destY + destHeight,
                    // reaches 0.
                    if (destY + destHeight <= 0)
                    {
                        this.BreakAnimation();
                    }
                    break;
                case AnimateOption.SlideLeft:
                    if (destX + destWidth <= 0)
                    {
                        this.BreakAnimation();
                    }
                    break;
                case AnimateOption.SlideRight:
                    if (destX >= destWidth)
                    {
                        this.BreakAnimation();
                    }
                    break;
            }
        }

        public void Reset()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public void OnDraw()
        {
            targetControl.Invalidate();
        }

        public bool IsFinished()
        {
            return _isFinished;
        }

        public bool IsDisposed()
        {
            return this._isDisposed;
        }

        /// <summary>
        /// This only unhooks Paint. It neither disposes the images nor changes _isDisposed.
        /// </summary>
        public void Dispose()
        {
            this.targetControl.Paint -= new PaintEventHandler(targetControl_Paint);
        }
        public void Draw(Graphics g)
        {
            // Before Init runs, there is nothing to draw.
            if (fisrtImage == null) 
                return;

            //首先显调图像画SecondPage
            try
            {
                // The second image is drawn at the origin first, then the first image is drawn on
                // top at its moving offset, so the second image shows through where the first has
                // moved away.
                g.DrawImage(this.secondImage, 0, 0);

                //后以面级显图像画FirstPage（一般情况下为SubPage）
                g.DrawImage(this.fisrtImage, (int)this.destX, (int)this.destY);
            }
            catch (Exception)
            {
                // A drawing exception ends the animation instead of escaping the Paint handler.
                this.BreakAnimation();
            }
        }
        public void Draw(Graphics graphics,
                     int destX, int destY, int destWidht, int destHeigth,
                     Rectangle scrRect)
        {

            // The destX and destY used in this overload are the parameters, which hide the fields
            // of the same names.
            Rectangle target = new Rectangle(destX, destY, destWidht, destHeigth);

            // The source rectangle is a fixed 240 by 320 pixels, used only in the branch where
            // scrRect is empty.
            Rectangle source = new Rectangle(0, 0, 240, 320);
            System.Drawing.Imaging.ImageAttributes ImageAttr = new System.Drawing.Imaging.ImageAttributes();

            // dest2 begins at the second image's offset and shrinks by that offset, so it ends at
            // the second image's own right and bottom edges.
            Rectangle dest2 = new Rectangle((int)this.destSecondX, (int)this.destSecondY,
                secondImage.Width - (int)destSecondX, secondImage.Height - (int)destSecondY);

            if (scrRect != Rectangle.Empty)
            {
                // The source width grows by the destX parameter plus the current whole-number
                // speed.
                graphics.DrawImage(this.fisrtImage,
                    target,
                    scrRect.X, scrRect.Y,
                    scrRect.Width + destX + (int)speed, scrRect.Height,
                    GraphicsUnit.Pixel,
                    ImageAttr);

                graphics.DrawImage(this.secondImage,
                   dest2,
                   scrRect.X, scrRect.Y,
                   scrRect.Width + 240 - destX - (int)speed, scrRect.Height,
                   GraphicsUnit.Pixel,
                   ImageAttr);
            }
            else
            {
                // When scrRect is empty, only the first image is drawn, scaled from the fixed 240
                // by 320 source into target.
                graphics.DrawImage(this.fisrtImage, target, source, GraphicsUnit.Pixel);
            }

        }
        #endregion
    }
}
