// Stand-in for SevenZipSharp's SevenZipCompressor: SharpCompress needs no native 7z library, so
// the path is only recorded.
namespace SevenZip
{
    public static class SevenZipCompressor
    {
        private static string libraryPath;

        public static void SetLibraryPath(string path)
        {
            libraryPath = path;
        }
    }
}
