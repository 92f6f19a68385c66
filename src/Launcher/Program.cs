/*
 * Starts the Windows Forms app on an STA thread. It sets the rendering defaults before any window
 * exists, then shows the splash form and runs Form1 until it closes.
 */
using System.Runtime.CompilerServices;

namespace Launcher
{
    using NormeVo;
    using System;
    using System.Windows.Forms;

    internal static class ApplicationHost
    {
        [STAThread, MethodImpl(MethodImplOptions.NoInlining)]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Splasher.Show(typeof(frmSplash));
            Application.Run(new Form1());
        }
    }
}
