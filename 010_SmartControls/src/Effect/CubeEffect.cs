using System;
using System.Drawing;
using System.Windows.Forms;

namespace SmartControls.Effect
{
    /// <summary>
    /// Turns a cube from the first image to the second along the AnimateOption: the first face
    /// narrows and recedes while the second comes round from the other side. Painted through the
    /// control's Paint, like PseudoCube.
    /// </summary>
    public class CubeEffect : Interfaces.IEffect, IOverDrawer
    {
        /// <summary>
        /// Share of the turn done by each frame.
        /// </summary>
        private const float Step = 1f / 12;
        /// <summary>
        /// How much a face turned fully away shrinks across the turn, for depth.
        /// </summary>
        private const float Depth = 0.2f;

        private Control targetControl;
        private Image fisrtImage;
        private Image secondImage;
        private AnimateOption animOption;
        private float turned;
        private bool _isFinished;
        private bool _isDisposed;

        public CubeEffect(Control targetControl)
        {
            this.targetControl = targetControl;
            this.targetControl.Paint += new PaintEventHandler(targetControl_Paint);
        }

        private void targetControl_Paint(object sender, PaintEventArgs e)
        {
            this.Draw(e.Graphics);
        }

        public void Init(Image fisrtImage, Image secondImage, AnimateOption animOption)
        {
            this.fisrtImage = fisrtImage;
            this.secondImage = secondImage;
            this.animOption = animOption;
            this.Reset();
        }

        public void Reset()
        {
            turned = 0;
            _isFinished = false;
        }

        public void NextFrame()
        {
            turned = Math.Min(1f, turned + Step);
            _isFinished = turned >= 1f;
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
            return _isDisposed;
        }

        public void Dispose()
        {
            targetControl.Paint -= new PaintEventHandler(targetControl_Paint);
            _isDisposed = true;
        }

        public void Draw(Graphics g)
        {
            if (fisrtImage == null || _isDisposed)
                return;

            int width = targetControl.Width, height = targetControl.Height;
            // The edge between the faces follows the sine of the turned angle.
            float edge = (float)Math.Sin(turned * Math.PI / 2);
            bool horizontal = animOption == AnimateOption.SlideLeft || animOption == AnimateOption.SlideRight;
            int size = horizontal ? width : height;
            // Left and up push the first face towards the origin; right and down away from it.
            bool firstLeads = animOption == AnimateOption.SlideLeft || animOption == AnimateOption.SlideTop;
            int split = firstLeads ? (int)(size * (1 - edge)) : (int)(size * edge);

            Image leading = firstLeads ? fisrtImage : secondImage;
            Image trailing = firstLeads ? secondImage : fisrtImage;
            float leadingAway = firstLeads ? edge : 1 - edge;
            DrawFace(g, leading, horizontal, 0, split, leadingAway, width, height);
            DrawFace(g, trailing, horizontal, split, size - split, 1 - leadingAway, width, height);
        }

        /// <summary>
        /// Draws a face squeezed into [start, start + length) along the turn, and shrunk across
        /// it by its share turned away.
        /// </summary>
        private static void DrawFace(Graphics g, Image image, bool horizontal, int start, int length, float away, int width, int height)
        {
            if (length <= 0)
                return;
            if (horizontal)
            {
                int inset = (int)(height * Depth * away / 2);
                g.DrawImage(image, new Rectangle(start, inset, length, height - 2 * inset));
            }
            else
            {
                int inset = (int)(width * Depth * away / 2);
                g.DrawImage(image, new Rectangle(inset, start, width - 2 * inset, length));
            }
        }
    }
}
