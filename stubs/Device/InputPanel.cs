// Stand-in for the device's soft keyboard (Microsoft.WindowsCE.Forms.InputPanel). There is no
// soft keyboard here: Enabled only records the wish and raises EnabledChanged, and Bounds is
// a fixed 240 x 80 keyboard rectangle.
using System;
using System.ComponentModel;
using System.Drawing;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        private bool enabled;
        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value)
                    return;
                enabled = value;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(0, 0, 240, 80); }
        }
    }
}
