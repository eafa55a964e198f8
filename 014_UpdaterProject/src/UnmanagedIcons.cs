/*
 * Gets the shell icon of a file as a managed Icon by calling SHGetFileInfo from coredll.dll. The
 * one-argument overload forwards to the two-argument one with the large-icon flag. That method
 * fills an SHFILEINFO buffer, wraps the returned handle, clones it, and then frees the native
 * handle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace UpdaterProject
{
    public class UnmanagedIcons
    {
        #region Constants
        /// <summary>
        /// These are bit flags combined with OR into uFlags. The large-icon flag is 0, so it adds
        /// nothing: 0x100 | 0x0 = 0x100, while the small-icon flag gives 0x101.
        /// </summary>
        public static readonly int SHGFI_ICON = 0x100;
        public static readonly int SHGFI_DISPLAYNAME = 0x200;
        public static readonly int SHGFI_TYPENAME = 0x400;
        public static readonly int SHGFI_ATTRIBUTES = 0x800;
        public static readonly int SHGFI_SYSICONINDEX = 0x4000;
        public static readonly int SHGFI_SELECTICON = 0x40000;
        public static readonly int SHGFI_LARGEICON = 0x0; // 'Large icon
        public static readonly int SHGFI_SMALLICON = 0x1; // 'Small icon
        public static readonly int SHGFI_USEFILEATTRIBUTES = 0x10;
        public static readonly int SHGFI_PIDL = 0x8;
        #endregion

        #region Struct
        /// <summary>
        /// Sequential layout with an automatic charset lets the marshaller lay this struct out like
        /// the native SHFILEINFO buffer, whose size is passed as cbFileInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEINFO
        {
            #region Constants
            private const int MAX_PATH = 260;
            #endregion

            #region Fields
            public IntPtr hIcon;
            public int iIcon;
            public int dwAttributes;

            /// <summary>
            /// ByValTStr embeds a fixed 260-character buffer inline, and the marshaller reads the
            /// text up to the first null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
            #endregion
        }
        #endregion

        #region Methods
        [DllImport("coredll.dll", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(string pszPath,
                                                   int dwFileAttributes,
                                                   out SHFILEINFO psfi,
                                                   int cbFileInfo,
                                                   int uFlags);

        /// <summary>
        /// Frees a native icon handle; here it is only used on the handle that SHGetFileInfo
        /// returned.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public static Icon ExtractIconFromFile(string fileName)
        {
            // Because the large-icon flag is 0, the call ends up passing only SHGFI_ICON.
            return UnmanagedIcons.ExtractIconFromFile(fileName,
                UnmanagedIcons.SHGFI_LARGEICON);
        }
        public static Icon ExtractIconFromFile(string fileName,
            int extractingAttribute)
        {
            SHFILEINFO shfi = new SHFILEINFO();
            // SHGFI_ICON is always OR-ed in so that hIcon is filled in, and the caller's flag only
            // picks the size or variant. Null when the shell finds no icon.
            if (UnmanagedIcons.SHGetFileInfo(fileName,
                0,
                out shfi,
                Marshal.SizeOf(shfi),
                UnmanagedIcons.SHGFI_ICON | extractingAttribute) == IntPtr.Zero)
                return null;
            object icop = System.Drawing.Icon.FromHandle(shfi.hIcon);
            // The copy owns its own handle, so the shell's one is destroyed.
            icop = (icop as ICloneable).Clone();
            // This must come after the clone, because the icon from FromHandle still reads this
            // handle until it has been copied.
            DestroyIcon(shfi.hIcon);
            return (Icon)icop;
        }
        #endregion
    }
}
