/*
 * Computes and paints an accelerating slide of a source image, with an optional second image.
 * InintAnimation stops any earlier run, sizes the travel area from the source image, stores both
 * images with their ownership flags, sets the speed for the chosen direction and steps once. Each
 * NextFrame adds accel to speed, moves the offset with a clamp, places the second image relative
 * to the source, and stops once the full distance is covered. Stopping and Dispose dispose only
 * images flagged as owned.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace SmartControls
{
    public class SlideAnimator : IOverDrawer, IAnimateDrawer, IDisposable
    {
        #region Fields
        //种子开始速度
        protected  float startSteed = 5;
        //速度|加速度
        protected float speed = 1, accel = 2.8f;
        //初始的图
        protected Image sourceImage;
        //是否是自己的
        protected bool _autoDisposeSourceImage;
        protected Image secondImage;
        protected bool _autoDisposeSecondImage;
        //动画选项
        protected AnimateOption animOption;
        //要画上的区域 
        protected int destWidth, destHeight;
        //x - y 坐标
        protected float destX, destY;
        protected float destSecondX, destSecondY;
        protected bool _isSopped;
        #endregion

        #region Ctor
        public SlideAnimator()
        { }
        #endregion

        #region Methods
        /// <summary>
        /// 初始化动画
        /// </summary>
        /// <param name="sourceImage">对象图片</param>
        /// <param name="autoDisposeSourceImage">自己负责销毁sourceImage</param>
        /// <param name="secondImage">第2屏图片</param>
        /// <param name="autoDisposeSecondImage">自己负责销毁secondImage</param>
        /// <param name="animOption">动画选项</param>
        public void InintAnimation(Image sourceImage,
            bool autoDisposeSourceImage,
            Image secondImage, bool autoDisposeSecondImage,
            AnimateOption animOption)
        {
            // This stops the previous run before the fields are replaced, so only the previous
            // run's owned images are disposed, not the new ones.
            this.BreakAnimation();
            
            // The travel area always comes from the source image's size, replacing any earlier
            // SetDrawRectSize.
            this.SetDrawRectSize(sourceImage.Width,sourceImage.Height);

            this.sourceImage = sourceImage;
            this._autoDisposeSourceImage = autoDisposeSourceImage;

            this.secondImage = secondImage;
            this._autoDisposeSecondImage = autoDisposeSecondImage;

            this.animOption = animOption;

            //坐标初始化
            this.destX = 0;this.destY = 0;
            this.destSecondX = 0;    this.destSecondY = 0;

            // These defaults apply to every direction. SlideDown's first frames then move by 2.5,
            // 4 and 5.5, putting destY at 2.5, 6.5 and 12.
            speed = 1;
            accel = 1.5f;
            if (animOption == AnimateOption.SlideDown)
            {
                speed = 1;
                accel = 1.5f;
            }
            else if (animOption == AnimateOption.SlideTop)
            {
                // SlideTop's first frame moves by 8.5 pixels.
                speed = 5;
                accel = 3.5f;
                // SlideTop starts 40% up, e.g. a 320-pixel height starts at -128, so the move looks
                // shorter and faster.
                destY = -(int)(destHeight * 0.4);
            }
            this._isSopped = false;

            this.NextFrame();
        }
        /// <summary>
        /// 开始下一帧
        /// </summary>
        public void NextFrame()
        {
            speed += accel;
            switch (animOption)
            {
                case AnimateOption.SlideDown:
                    destY += speed;
                    destY = destY > destHeight ? destHeight : destY;
                    this.destSecondX = 0;
                    // With destY at 100 and a height of 320, destSecondY is -220.
                    this.destSecondY = destY - sourceImage.Height;
                    break;
                case AnimateOption.SlideTop:
                    destY -= speed;
                    destY = destY < -destHeight ? -destHeight : destY;
                    this.destSecondX = 0;
                    this.destSecondY = destY + sourceImage.Height;
                    break;
                case AnimateOption.SlideLeft:
                    destX -= speed;
                    destX = destX < -destWidth ? -destWidth : destX;
                    this.destSecondX = destX + sourceImage.Width;
                    this.destSecondY = 0;
                    break;
                case AnimateOption.SlideRight:
                    destX += speed;
                    destX = destX > destWidth ? destWidth : destX;
                    // In SlideRight, the second image trails directly to the left of the source
                    // image.
                    this.destSecondX = destX - sourceImage.Width;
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
                        // When the slide ends, destSecondY is reset so the second image rests at
                        // the origin.
                        this.destSecondY = 0;
                        this.BreakAnimation();
                    }
                    break;
                case AnimateOption.SlideTop:
                    if(destY + destHeight <= 0)
                    {
                        this.destSecondY = 0; this.BreakAnimation();
                    }
                    break;
                case AnimateOption.SlideLeft:
                    if (destX + destWidth <= 0)
                    {
                        this.BreakAnimation();
                    }
                    break;
                case AnimateOption.SlideRight:
                    if (destX  >= destWidth )
                    {
                        this.BreakAnimation();
                    }
                    break;
            }
        }
        public void Paint(Graphics g)
        {
            try
            {
                if (this.animOption == AnimateOption.SlideDown ||
                    this.animOption == AnimateOption.SlideTop)
                {
                    // In the vertical modes, nothing at all is drawn when secondImage is null.
                    if (this.secondImage != null)
                    {
                        int dest_scr_height = secondImage.Height;
                        int dest_scr_width = secondImage.Width;
                        // This rectangle spans rows destSecondY to destSecondY plus the height.
                        // With -220 and 320, that is rows -220 to 100: the strip of secondImage
                        // above the moved source image.
                        Rectangle destSrcRect =
                            new Rectangle(0, (int)this.destSecondY, dest_scr_width,
                               dest_scr_height);

                        if (this.animOption == AnimateOption.SlideDown)
                        {
                            g.DrawImage(sourceImage, (int)destX, (int)destY);
                            g.DrawImage(this.secondImage, destSrcRect, destSrcRect, GraphicsUnit.Pixel);
                        }
                        else
                        {
                            // SlideTop draws only the second image, rising from destY + height
                            // toward 0. The source image is not drawn.
                            g.DrawImage(this.secondImage, (int)destSecondX, (int)destSecondY);
                        }
                    }
                }
                else
                {
                    g.DrawImage(sourceImage, (int)destX, (int)destY);
                    if (this.secondImage != null)
                    {
                        g.DrawImage(this.secondImage, (int)destSecondX, (int)destSecondY);
                    }
                }

            }
            catch (Exception)
            {
                // Any drawing exception stops the animation and is not rethrown.
                this.BreakAnimation();
            }

        }
        /// <summary>
        /// 停止动画
        /// </summary>
        public void BreakAnimation()
        {
            // Images that are not owned stay referenced after the stop.
            this.ClearImages();

            this._isSopped = true;
        }
        /// <summary>
        /// 清空焦点图
        /// </summary>
        private void ClearImages()
        {
            try
            {
                // Setting the field to null after disposal keeps a later call from disposing the
                // same image again.
                if (this.sourceImage != null && this._autoDisposeSourceImage)
                {
                    this.sourceImage.Dispose();
                    this.sourceImage = null;
                }
            }
            catch (Exception)
            { }
            try
            {
                if (this.secondImage != null && this._autoDisposeSecondImage)
                {
                    this.secondImage.Dispose();
                    this.secondImage = null;
                }
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// 绘制画面
        /// </summary>
        public void Draw(System.Drawing.Graphics g)
        {
            
            this.Paint(g);
        }
        /// <summary>
        /// 是否已经结束
        /// </summary>
        public bool IsStopped()
        {
            return this._isSopped;
        }
        /// <summary>
        /// 设置绘制区域大小
        /// </summary>
        public void SetDrawRectSize(int widht, int height)
        {
            this.destWidth = widht;
            // These values bound the clamp in NextFrame and the finish tests in checkEndAnimation.
            this.destHeight = height;
        }

        /// <summary>
        /// This disposes only the owned images and leaves the stopped flag as it was.
        /// </summary>
        public void Dispose()
        {
            this.ClearImages();
        }

        #endregion
    }

}
