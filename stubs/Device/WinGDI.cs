// Stand-in for the device's shell and GDI calls (SHGetFileInfo icons, bitmap drawing). The
// device shell is not here: every file and folder gets the system's application icon.
using System;
using System.Drawing;

namespace PInvokeCS.Imaging
{
    public class WinGDI
    {
        public const int SHGFI_SMALLICON = 1;

        public static Icon ExtractIconFromFile(string fileName)
        {
            return ExtractIconFromFile(fileName, 0);
        }

        public static Icon ExtractIconFromFile(string fileName, int flags)
        {
            int size = (flags & SHGFI_SMALLICON) != 0 ? 16 : 32;
            using (Bitmap bitmap = new Bitmap(SystemIcons.Application.ToBitmap(), size, size))
                return Icon.FromHandle(bitmap.GetHicon());
        }

        /// <summary>
        /// A bitmap of the icon's size filled with the colour, the icon drawn on it.
        /// </summary>
        public static Image CreateImageFromIcon(Icon icon, Color backColor)
        {
            Bitmap image = new Bitmap(icon.Width, icon.Height);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(backColor);
                g.DrawIcon(icon, 0, 0);
            }
            return image;
        }

        /// <summary>
        /// The device's blit between two DCs. A DC here holds no pixels to read back, so nothing
        /// is copied.
        /// </summary>
        public static void DrawHdcToHdc(IntPtr destHdc, IntPtr sourceHdc)
        {
        }
    }
}
