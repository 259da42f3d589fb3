using System.Drawing;
using System.Runtime.InteropServices;
using System;
using System.IO;

namespace WelreVio.Source.MainWindow.Deploy
{
    /// <summary>
    /// Returns system icons as bitmaps; the path strings do not have to exist because attributes
    /// are passed in place of a disk lookup.
    /// </summary>
    public static class IconManager
    {
        public static Bitmap FindIconForFilename(string fileName, bool large = false)
        {
            return IconReader.GetFileIcon(fileName, large ? IconReader.IconSize.Large : IconReader.IconSize.Small);
        }

        public static Bitmap FindIconForDirectory(bool large = false)
        {
            // With ShgfiUsefileattributes and the directory attribute the shell does not touch
            // this path, so any folder-like string yields the generic folder icon.
            return IconReader.GetDirectoryIcon("D:\\virtual_folder_path", large? IconReader.IconSize.Large : IconReader.IconSize.Small);
        }

        public static Bitmap FindIconForDrive(bool large = false)
        {
            // The root of the system directory gives the icon of the system drive.
            return IconReader.GetDirectoryIcon(Path.GetPathRoot(Environment.SystemDirectory), large ? IconReader.IconSize.Large : IconReader.IconSize.Small);
        }
    }

    /// <summary>
    /// Provides static methods to read system icons for both file and folder types. 
    /// </summary>
    static class IconReader
    {
        #region P/Invoke

        static class Shell32
        {
            const int MaxPath = 256;

            [DllImport("Shell32.dll")]
            public static extern IntPtr SHGetFileInfo(
              string pszPath,
              uint dwFileAttributes,
              ref Shfileinfo psfi,
              uint cbFileInfo,
              uint uFlags
              );

            /// <summary>
            /// SHGFI flag values; small is 1 and large is 0, so adding the size flag leaves the
            /// other bits unchanged.
            /// </summary>
            public const uint ShgfiIcon = 0x000000100;     // get icon
            public const uint ShgfiLinkoverlay = 0x000008000; // put a link overlay on icon

            public const uint ShgfiLargeicon = 0x000000000;     // get large icon
            public const uint ShgfiSmallicon = 0x000000001;     // get small icon

            public const uint ShgfiUsefileattributes = 0x000000010;     // use passed dwFileAttribute
            public const uint FileAttributeNormal = 0x00000080;
            public const uint FileAttributeDirectory = 0x00000010;


            /// <summary>
            /// Field order and sizes must match the native SHFILEINFO; CharSet.Auto selects the
            /// Unicode variant together with the Unicode SHGetFileInfo.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            public struct Shfileinfo
            {
                private const int Namesize = 80;
                public readonly IntPtr hIcon;             // handle to icon
                private readonly int iIcon;                  // index of icon
                private readonly uint dwAttributes;           // various attributes
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MaxPath)]
                private readonly string szDisplayName;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Namesize)]
                private readonly string szTypeName;
            };
        }

        static class User32
        {
            /// <summary>
            /// Provides access to function required to delete handle. This method is used internally
            /// and is not required to be called separately.
            /// </summary>
            /// <param name="hIcon">Pointer to icon handle.</param>
            [DllImport("User32.dll")]
            public static extern int DestroyIcon(IntPtr hIcon);
        }


        #endregion
        
        /// <summary>
        /// Values match ShgfiLargeicon and ShgfiSmallicon.
        /// </summary>
        public enum IconSize
        {
            Large = 0,
            Small = 1,
        }


        /// <summary>
        /// Gets the icon the shell associates with the name's extension; the file is not opened.
        /// </summary>
        public static Bitmap GetFileIcon(string name, IconSize size, bool linkOverlay = false)
        {
            Shell32.Shfileinfo info = new Shell32.Shfileinfo();
            uint flags = Shell32.ShgfiIcon | Shell32.ShgfiUsefileattributes;

            // Addition equals OR here because each flag is a distinct bit added at most once.
            if (linkOverlay) flags += Shell32.ShgfiLinkoverlay;

            /* Check the size specified for return. */
            flags += (IconSize.Small == size) ? Shell32.ShgfiSmallicon : Shell32.ShgfiLargeicon;

            Shell32.SHGetFileInfo(name, Shell32.FileAttributeNormal, ref info, (uint) Marshal.SizeOf(info), flags);

            // Copy (clone) the returned icon to a new object, thus allowing us to clean-up properly
            using (var icon = Icon.FromHandle(info.hIcon))
            {
                // ToBitmap copies the pixels, so the native handle can be destroyed and the bitmap
                // still used.
                Bitmap bmp =  icon.ToBitmap();
                // Icon.FromHandle does not take ownership, so disposing the Icon does not free the
                // handle; DestroyIcon is needed to avoid leaking a GDI handle per call.
                User32.DestroyIcon(info.hIcon);
                return bmp;
            }
        }

        public static Bitmap GetDirectoryIcon(string path, IconSize size, bool linkOverlay = false)
        {
            Shell32.Shfileinfo info = new Shell32.Shfileinfo();
            uint flags = Shell32.ShgfiIcon | Shell32.ShgfiUsefileattributes;

            if (linkOverlay) flags += Shell32.ShgfiLinkoverlay;

            // Check the size specified for return.
            flags += (IconSize.Small == size) ? Shell32.ShgfiSmallicon : Shell32.ShgfiLargeicon;

            Shell32.SHGetFileInfo(path, Shell32.FileAttributeDirectory, ref info, (uint) Marshal.SizeOf(info), flags);

            // Copy (clone) the returned icon to a new object, thus allowing us to clean-up properly
            using (var icon = Icon.FromHandle(info.hIcon))
            {
                Bitmap bmp =  icon.ToBitmap();
                User32.DestroyIcon(info.hIcon);
                return bmp;
            }
        }

    }
}
