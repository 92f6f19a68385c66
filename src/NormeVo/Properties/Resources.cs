namespace NormeVo.Properties
{
    using System.Drawing;

    /// <summary>
    /// Stand-in for the program's hidden image resources: each gives a blank placeholder image.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap xdTReMBVyA()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap V1yR7xxKcH()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap cbIR3Xrgx9()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap EUARGQ3Wma()
        {
            return new Bitmap(16, 16);
        }
    }
}
