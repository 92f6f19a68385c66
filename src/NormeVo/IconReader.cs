/*
 * Gets shell icons for a file name or for the generic folder through SHGetFileInfo, building the
 * flag word from the size, overlay and open or closed choice. Each method clones the icon and then
 * destroys the native handle, so the returned Icon outlives that handle.
 */
namespace NormeVo
{
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class IconReader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
        {
            Shell32.SHFILEINFO psfi = new Shell32.SHFILEINFO();
            // The base flags ask for an icon and make the shell go by the given attributes, so the
            // file need not exist on disk.
            uint flags = 0x110;
            if (linkOverlay)
            {
                flags += 0x8000;
            }
            if (IconSize.Small == size)
            {
                // Adding one asks for the small icon. For example, small with overlay gives 0x110
                // + 0x8000 + 1 = 0x8111.
                flags++;
            }
            Shell32.SHGetFileInfo(name, (uint) FileAttributes.Normal, ref psfi, (uint) Marshal.SizeOf(psfi), flags);
            // The clone keeps a copy, so the handle can be destroyed on the next line.
            Icon icon = (Icon) Icon.FromHandle(psfi.hIcon).Clone();
            User32.DestroyIcon(psfi.hIcon);
            return icon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetFolderIcon(IconSize size, FolderType folderType)
        {
            uint flags = 0x110;
            if (FolderType.Open == folderType)
            {
                // Adding 2 asks for the open folder image. Closed adds nothing, so a large closed
                // folder uses plain 0x110.
                flags += 2;
            }
            if (IconSize.Small == size)
            {
                flags++;
            }
            Shell32.SHFILEINFO psfi = new Shell32.SHFILEINFO();
            // No path is passed, so the directory attribute alone picks the generic folder icon.
            Shell32.SHGetFileInfo(null, (uint) FileAttributes.Directory, ref psfi, (uint) Marshal.SizeOf(psfi), flags);
            Icon icon = (Icon) Icon.FromHandle(psfi.hIcon).Clone();
            User32.DestroyIcon(psfi.hIcon);
            return icon;
        }

        public enum FolderType
        {
            Closed = 1,
            Open = 0
        }

        public enum IconSize
        {
            Large = 0,
            Small = 1
        }
    }
}
