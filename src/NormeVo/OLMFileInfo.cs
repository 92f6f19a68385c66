namespace NormeVo
{
    using SevenZip;

    /// <summary>
    /// One file of the archive and the folder it belongs to.
    /// </summary>
    public class OLMFileInfo
    {
        public string FullFilePath;

        public string FileName;

        public string FolderPath;

        public ArchiveFileInfo entry;
    }
}
