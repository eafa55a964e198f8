/*
 * Keeps one DataItem for each list row and finds it again by its ListViewItem, so the viewer can
 * ask for a row's name and kind. Row layout comes from the GetLocation callback. It must be
 * assigned before any add or UpdateItems call, since both call it with no check. ShowExtension is
 * passed to each item whenever that item is laid out.
 */
namespace SelectDialog.Data
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    class DataProvider
    {
        public delegate int[] GetLocationOfElement();
        public GetLocationOfElement GetLocation;

        private bool _showExtension;

        public bool ShowExtension
        {
            set
            {
                _showExtension = value;
            }
            get
            {
                return _showExtension;
            }
        }

        /// <summary>
        /// Grows with every add until Clear. Lookups scan it in order and compare rows by
        /// reference.
        /// </summary>
        List<DataItem> arayOfData = new List<DataItem>();

        public ListViewItem AddNewItem(string fileName,string size,string create,string update)
        {
            return AddNewItem(fileName, true, size, create, update);
        }

        public ListViewItem AddNewItem(string fileName,bool isFile,string size, string create, string update)
        {
            DataItem item = new DataItem(fileName, isFile);
            arayOfData.Add(item);

            item.SetData(new string[] { size, create, update });
            item.SetDisposition(GetLocation(), ShowExtension);
            return item.ListItem;
        }

        public string GetFileName(ListViewItem li)
        {
            // A row not held here gives null, and the call below then throws
            // NullReferenceException.
            DataItem tmp=GetDataItem(li);

            return tmp.GetFileName();
        }

        public void UpdateItems()
        {
            // Read once, so every item gets the same layout, for example after a column is hidden.
            int[] disp = GetLocation();

            foreach (DataItem q in arayOfData)
            {
                q.SetDisposition(disp, ShowExtension);
            }
        }

        public void ClearValue()
        {
            // The items stay in the list, so GetDataItem still finds them; only Clear removes
            // them.
            foreach (DataItem q in arayOfData)
                q.ClearData();
        }

        public void Clear()
        {
            arayOfData.Clear();
        }

        public DataItem GetDataItem(ListViewItem LVI)
        {
            foreach (DataItem q in arayOfData)
            {
                if (LVI==q.ListItem)
                    return q;
            }
            return null;
        }

        //type -1 error
        // 0 file
        // 1 directory
        // 2 ..
        public int GetItemType(ListViewItem LVI)
        {
            DataItem tmp=GetDataItem(LVI);

            if (tmp == null)
                return -1;

            if (tmp.IsFile)
                return 0;
            else
            {
                if (!tmp.IsFile && tmp.GetFileName() != "..")
                    return 1;
                else return 2;
            }
        }

        public DataProvider()
        {
        }
    }
}
