using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SelectDialog.Viewer
{
    /// <summary>
    /// Keeps one icon an extension in the list's small and large image lists.
    /// </summary>
    class IcoManager
    {
        private ImageList small;
        private ImageList large;
        private Dictionary<string, int> indexes = new Dictionary<string, int>();

        public IcoManager(ImageList small, ImageList large)
        {
            this.small = small;
            this.large = large;
        }

        /// <summary>
        /// The image index for the file's extension; -1 when no icon could be read.
        /// </summary>
        public int AddNewIco(string fileName, Icon smallIcon, Icon largeIcon)
        {
            string extension = Path.GetExtension(fileName).ToLower();
            if (!indexes.ContainsKey(extension))
            {
                if (smallIcon == null || largeIcon == null)
                    return -1;
                small.Images.Add(smallIcon);
                large.Images.Add(largeIcon);
                indexes.Add(extension, small.Images.Count - 1);
            }
            return indexes[extension];
        }

        public void ClearIconLists()
        {
            indexes.Clear();
            small.Images.Clear();
            large.Images.Clear();
        }
    }
}
