namespace NormeVo
{
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Keeps one icon a file extension in a small and a large image list, so both lists share the
    /// same index for it.
    /// </summary>
    public class IconListManager
    {
        private readonly ImageList smallImageList;

        private readonly ImageList largeImageList;

        private readonly Dictionary<string, int> extensionIndexes = new Dictionary<string, int>();

        public IconListManager(ImageList smallImageList, ImageList largeImageList)
        {
            this.smallImageList = smallImageList;
            this.largeImageList = largeImageList;
        }

        /// <summary>
        /// Returns the image index of the file's icon, adding the icon to both lists the first time
        /// its extension is seen. The shell gives the icon, so without shell32 this throws.
        /// </summary>
        public int AddFileIcon(string filePath)
        {
            string extension = Path.GetExtension(filePath).ToLower();
            int index;
            if (!extensionIndexes.TryGetValue(extension, out index))
            {
                smallImageList.Images.Add(IconReader.GetFileIcon(filePath, IconReader.IconSize.Small, false));
                largeImageList.Images.Add(IconReader.GetFileIcon(filePath, IconReader.IconSize.Large, false));
                index = smallImageList.Images.Count - 1;
                extensionIndexes.Add(extension, index);
            }
            return index;
        }
    }
}
