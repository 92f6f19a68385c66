/*
 * Imports Win32 DestroyIcon so that shell icon handles can be freed.
 */
namespace NormeVo
{
    using System;
    using System.Runtime.InteropServices;

    public class User32
    {
        [DllImport("User32.dll", EntryPoint = "DestroyIcon")]
        public static extern int DestroyIcon(IntPtr hIcon);
    }
}
