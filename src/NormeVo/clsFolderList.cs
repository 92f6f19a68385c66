namespace NormeVo
{
    using System.Windows.Forms;

    /// <summary>
    /// A folder node of the main tree with its full tree path and item type.
    /// </summary>
    public class clsFolderList
    {
        public string FullPath;

        public string type;

        public TreeNode TreeNode;
    }
}
