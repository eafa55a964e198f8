/*
 * Slides a cube image up over the current top window, starting from a saved screenshot. Call Reset
 * first, because it sets the start position and clears any stored image. Then call Init with the
 * image and the screenshot DC. OnDraw copies the screenshot onto the window's DC and then runs the
 * whole animation synchronously: NextFrame, DrawImage, and a 30 ms sleep on each pass until
 * IsFinished. For a ScreenHeight of 320, DestY starts at 224 and the step is 53, so the image is
 * drawn at 171, 118, 65, 12 and 0, which is five frames.
 */
using System;
using System.Drawing;
using System.Threading;

using SmartControls.Interfaces;
using PInvokeCS.Imaging;
using PInvokeCS.TopLevelUtil;


namespace SmartControls.Effect
{
    /// <summary>
    /// 用于启动动画的Cube 
    /// 使用之间要设置缩略图
    ///  (参考Winshell)
    /// </summary>
    public class CubeStartUpEffect:IEffect
    {
        protected int DestY;
        protected int DestWidth;
        protected Image cubeImage;
        private IntPtr screenShotHdc;
        protected int step;

        public CubeStartUpEffect()
        {
        }

        #region IEffect 成员
        public void Reset()
        {
            this.DestWidth = CoreShellUnManagmentExtension.ScreenHeight;
            this.DestY = (int)(this.DestWidth * 0.7);
            step = (int)(DestWidth / 6f);

            this.cubeImage = null;
        }

        public void NextFrame()
        {
            this.DestY -= step;
            // Clamping to 0 makes the last frame draw flush with the top and lets IsFinished
            // become true.
            if (DestY < 0)
            {
                DestY = 0;
            }
        }
        public void OnDraw()
        {
            IntPtr objHwnd = CoreShellUnManagmentExtension.GetCurrentTopWindow();
            IntPtr objHDC = CoreShellUnManagmentExtension.GetWindowDC(objHwnd);
            // The screenshot is painted first so that the cube frames are drawn over it rather
            // than over the live window contents.
            WinGDI.DrawHdcToHdc(objHDC,screenShotHdc);
            Graphics g = Graphics.FromHdc(objHDC);
            // This loop blocks the calling thread for about 30 ms per frame until DestY reaches 0.
            while (!IsFinished())
            {
                NextFrame();
                g.DrawImage(cubeImage,0,DestY);
                Thread.Sleep(30);
            }
            g.Dispose();
            // Releases the DC taken from GetWindowDC, after the Graphics built on it has been
            // disposed.
            CoreShellUnManagmentExtension.ReleaseDC(objHwnd,objHDC);
        }

        public bool IsFinished()
        {
            return this.DestY <=0;
        }

        public bool IsDisposed()
        {
            return false;
        }

        public void Init(Image cubeImage, Image secondImage, AnimateOption animOtion)
        {
            throw new Exception("not impl");
        }

        public void Init(Image cubeImage, IntPtr screenShotHdc)
        {
            this.cubeImage = cubeImage;
            this.screenShotHdc = screenShotHdc;
        }
        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            this.cubeImage = null;
        }

        #endregion
    }
}
