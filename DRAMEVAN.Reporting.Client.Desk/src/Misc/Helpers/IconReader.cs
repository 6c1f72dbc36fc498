using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DRAMEVAN.Reporting.Client.Desk.Misc.Helpers
{
    /// <summary>
    /// Значки типов файлов, как их показывает оболочка системы.
    /// </summary>
    internal static class IconReader
    {
        /// <summary>
        /// Размер значка: Large - 32x32, Small - 16x16.
        /// </summary>
        internal enum IconSize
        {
            Large = 0,
            Small = 1
        }

        /// <summary>
        /// Значок, связанный в системе с типом файла name (файл может не существовать - важно только
        /// расширение); linkOverlay - со стрелкой ярлыка. Где оболочки Windows нет, возвращается общий
        /// значок нужного размера.
        /// </summary>
        internal static Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
        {
            int side = size == IconSize.Small ? 16 : 32;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                uint flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (size == IconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON);
                if (linkOverlay)
                    flags |= SHGFI_LINKOVERLAY;
                var info = new SHFILEINFO();
                if (SHGetFileInfo(name, FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf(info), flags) != IntPtr.Zero
                    && info.hIcon != IntPtr.Zero)
                {
                    try
                    {
                        return (Icon)Icon.FromHandle(info.hIcon).Clone();
                    }
                    finally
                    {
                        DestroyIcon(info.hIcon);
                    }
                }
            }
            using (var bitmap = new Bitmap(side, side))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.DrawIcon(SystemIcons.WinLogo, new Rectangle(0, 0, side, side));
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }

        private const uint SHGFI_ICON = 0x000000100;
        private const uint SHGFI_LARGEICON = 0x000000000;
        private const uint SHGFI_SMALLICON = 0x000000001;
        private const uint SHGFI_LINKOVERLAY = 0x000008000;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);
    }
}
