namespace NormeVo
{
    using SevenZip;
    using System.Windows.Forms;

    /// <summary>
    /// One folder of the archive: its path inside the tar, its path as shown in the tree, and the
    /// tree node it hangs on.
    /// </summary>
    public class OLMFolderInfo
    {
        public string FolderPath;

        public string FolderTreePath;

        public ArchiveFileInfo entry;

        public TreeNode TreeNode;
    }
}
