namespace NormeVo
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Shows one splash form on the main thread until Close is called.
    /// </summary>
    public static class Splasher
    {
        private static Form splashForm;

        public static void Show(Type splashFormType)
        {
            splashForm = (Form)Activator.CreateInstance(splashFormType);
            splashForm.Show();
            // Paints the splash now, since the main thread is busy until Form1 is built.
            splashForm.Refresh();
        }

        public static void Close()
        {
            if (splashForm != null)
            {
                splashForm.Close();
                splashForm = null;
            }
        }
    }
}
