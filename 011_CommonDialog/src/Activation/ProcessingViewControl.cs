using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonDialog.Activation
{
    /// <summary>
    /// A status line over a bar of moving dots, driven by a timer while the work goes on.
    /// </summary>
    public class ProcessingViewControl : UserControl
    {
        private Label labelStatus = new Label();
        private Timer timer = new Timer();
        private int frame;
        private bool started;

        public ProcessingViewControl()
        {
            labelStatus.Dock = DockStyle.Top;
            labelStatus.Height = 40;
            labelStatus.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(labelStatus);
            timer.Interval = 150;
            timer.Tick += delegate
            {
                // started is set on the first tick, not in StartAnimation, so HasStartedAnimation
                // is true only once a dot has moved.
                started = true;
                // frame picks which of the eight dots is highlighted, cycling through 0 to 7.
                frame = (frame + 1) % 8;
                Invalidate();
            };
        }

        public bool HasStartedAnimation
        {
            get { return started; }
        }

        public void StartAnimation()
        {
            timer.Enabled = true;
        }

        public void StopAnimation()
        {
            timer.Enabled = false;
            // StopAnimation resets started but keeps frame, so the next run resumes from the same
            // dot.
            started = false;
        }

        public void UpdateStatusLabel(string status)
        {
            labelStatus.Text = status;
            // Refresh repaints at once, so the new status shows even while the UI thread is busy.
            labelStatus.Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!timer.Enabled)
                return;
            int y = labelStatus.Bottom + 10;
            for (int i = 0; i < 8; i++)
            {
                using (Brush brush = new SolidBrush(i == frame ? Color.FromArgb(255, 127, 0) : Color.LightGray))
                    e.Graphics.FillEllipse(brush, Width / 2 - 60 + i * 15, y, 10, 10);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
