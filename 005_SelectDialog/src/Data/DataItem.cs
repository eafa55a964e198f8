/*
 * Keeps one list entry's five text values (a name, an extension or "DIR" for a folder, and three
 * more set through SetData) and copies them into a ListViewItem. SetDisposition places each value
 * in the subitem its column currently occupies. The Loaded flag is stored but never read here.
 */
using System.Windows.Forms;

namespace SelectDialog.Data
{
    class DataItem
    {
        private ListViewItem _listItem;
        /// <summary>
        /// Index 0 is the name, 1 is the extension or "DIR", and 2 to 4 come from SetData. Empty
        /// strings make unset values show blank.
        /// </summary>
        private string[] _data = new string[5] { "","","","","" };
        private bool _loaded = false;
        private bool _isFile = true;
        public DataItem(string fileName, bool isFile)
        { 
            if (isFile)
            {
                _data[0] = System.IO.Path.GetFileNameWithoutExtension(fileName);
                _data[1] = System.IO.Path.GetExtension(fileName);
            }
            else
            {
                _data[0] = fileName;
                _data[1] = "DIR";
            }
            ListViewItem LV = new ListViewItem(_data[0]);
            // The main text plus four added subitems gives indices 0 to 4, so any position in a
            // five-column layout exists.
            for (int i = 1; i < 5; i++)
                LV.SubItems.Add("");
            _listItem = LV;
            _isFile = isFile;
        }      
        /// <summary>
        /// pos[i] is the subitem index for value i, or -1 when its column is hidden. pos[0] is
        /// ignored because the name always stays in subitem 0. For example, pos {0,-1,1,-1,-1}
        /// writes value 2 into subitem 1.
        /// </summary>
        public void SetDisposition(int[] pos, bool showExtension)
        {
            if (showExtension)
                _listItem.SubItems[0].Text = _data[0] + _data[1];
            else 
                _listItem.SubItems[0].Text = _data[0];
           
            for (int i = 1; i < 5; i++)
            {
                if (pos[i] > -1)
                {
                    _listItem.SubItems[pos[i]].Text = _data[i];
                }
            }
        }
        public void ClearData()
        {
            for (int i = 1; i < 5; i++)
            {                
                _listItem.SubItems[i].Text = "";                
            }
        }
        public ListViewItem ListItem { get { return _listItem; } set { _listItem = value; } }
        public bool IsFile { get { return _isFile; } set { _isFile = value; } }
        public bool Loaded { get { return _loaded; } set { _loaded = value; } }
        /// <summary>
        /// Copies data[0..2] into slots 2 to 4, so data needs at least three entries.
        /// </summary>
        public void SetData(string[] data)
        {
            for (int i = 0; i < 3; i++)
                _data[i + 2] = data[i];
        }
        /// <summary>
        /// A file rebuilds name plus extension, e.g. "a" + ".txt" gives "a.txt". A folder returns
        /// its name alone.
        /// </summary>
        public string GetFileName()
        {
            if (IsFile)
                return _data[0] + _data[1];
            return _data[0];
        }
    }
}
