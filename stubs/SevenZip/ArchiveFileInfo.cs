// Stand-in for SevenZipSharp's ArchiveFileInfo: one entry of a SevenZipExtractor's archive.
namespace SevenZip
{
    public struct ArchiveFileInfo
    {
        public string FileName { get; set; }

        public bool IsDirectory { get; set; }
    }
}
