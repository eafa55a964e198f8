// Stand-in for the device shell's window and DC calls, through Windows Forms and
// System.Drawing: the top window is the active form, and its DC comes from a Graphics.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PInvokeCS.TopLevelUtil
{
    public class CoreShellUnManagmentExtension
    {
        private static readonly Dictionary<IntPtr, Graphics> windowGraphics = new Dictionary<IntPtr, Graphics>();

        public static int ScreenHeight
        {
            get { return Screen.PrimaryScreen.Bounds.Height; }
        }

        public static IntPtr GetCurrentTopWindow()
        {
            Form form = Form.ActiveForm;
            return form == null ? IntPtr.Zero : form.Handle;
        }

        public static IntPtr GetWindowDC(IntPtr hwnd)
        {
            Graphics graphics = Graphics.FromHwnd(hwnd);
            IntPtr hdc = graphics.GetHdc();
            windowGraphics[hdc] = graphics;
            return hdc;
        }

        public static int ReleaseDC(IntPtr hwnd, IntPtr hdc)
        {
            Graphics graphics;
            if (!windowGraphics.TryGetValue(hdc, out graphics))
                return 0;
            windowGraphics.Remove(hdc);
            graphics.ReleaseHdc(hdc);
            graphics.Dispose();
            return 1;
        }
    }
}
