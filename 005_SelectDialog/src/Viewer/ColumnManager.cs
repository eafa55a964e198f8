/*
 * Tracks five ListView columns and uses each visible column's Position as its index in the
 * ListView's Columns. ChangeVisible inserts or removes a header and shifts the Position of later
 * visible columns. GetPositionOfElements exports these indices for DataItem.SetDisposition. The
 * compare methods find a column by displayed index to flip or read its sort settings.
 */
using System;
using System.Windows.Forms;


namespace SelectDialog.Viewer
{
    class ColumnManager
    {
        private ListView _listView;
        private Column[] columnList = new Column[5];
        public ColumnManager(ListView listView)
        {
            _listView = listView;
            columnList[0] = new Column(Shell.Local.strName, 0, true, 160, 0);
            columnList[1] = new Column(Shell.Local.strType, -1, false, 0, 0);
            columnList[2] = new Column(Shell.Local.strSize, 1, true, 0, 1);
            columnList[3] = new Column(Shell.Local.strCreate, -1, false, 0, 2);
            columnList[4] = new Column(Shell.Local.strChange, -1, false, 0, 2);
        }
        public bool visible(int i)
        {
            return columnList[i].Visible;
        }
        public bool ChangeVisible(int column, bool visible)
        {
            // Column 0 can never be toggled, and false reports that refusal. True is returned even
            // when nothing changes.
            if (column == 0)
                return false;
            // XOR is true only when the requested state differs from the current one, so repeating
            // a call does nothing.
            if (columnList[column].Visible^visible)
            {
                if (visible)
                {                    
                    // i counts column 0 plus the visible columns before this one, which gives the
                    // insert index. For example, with only column 2 visible, showing column 3
                    // gives i = 2.
                    int i = 1, j, k;
                    for (j = 1; j < column; j++)
                        if (columnList[j].Visible)
                            i++;
                    // Starting at column is harmless because that column is still hidden. Only
                    // later visible columns move one place right.
                    for (k = column; k < 5; k++)
                    {
                        if (columnList[k].Visible)
                            columnList[k].Position += 1;
                    }
                    ColumnHeader ch = new ColumnHeader();
                    // Column 2 is the size column, and its text is right aligned.
                    if (column == 2)
                        ch.TextAlign = HorizontalAlignment.Right;
                    ch.Width = columnList[column].Width;
                    ch.Text = columnList[column].Name;
                    _listView.Columns.Insert(i, ch);
                    columnList[column].Position = i;
                    columnList[column].Visible = visible;
                }
                else
                {
                    // Later columns shift left first, while the removed column keeps its Position
                    // for RemoveAt and only then gets -1.
                    for (int i = column + 1; i < 5; i++)
                        if (columnList[i].Visible)
                            columnList[i].Position -= 1;
                    _listView.Columns.RemoveAt(columnList[column].Position);
                    columnList[column].Visible = visible;
                    columnList[column].Position = -1;
                }
            }
            return true;
        }
        public int[] GetPositionOfElements()
        {
            // Hidden columns stay at -1, so SetDisposition skips their values.
            int[] pos = new int[5] {-1, -1, -1, -1, -1};
            for (int i = 0; i < 5; i++)
                if (columnList[i].Visible)
                    pos[i] = columnList[i].Position;
            return pos;
        }

        /// <summary>
        /// Flips and returns the stored direction of the column at displayed index i. If no column
        /// matches, it returns true and changes nothing.
        /// </summary>
        public bool GetCompareValue(int i)
        {
            foreach (Column item in columnList)
                if (item.Position == i)
                {
                    item.Compare = !item.Compare;
                    return item.Compare;
                }
            return true;
        }
        /// <summary>
        /// Returns -1 when no column sits at index i.
        /// </summary>
        public int GetCompareType(int i)
        {
            foreach (Column item in columnList)
                if (item.Position == i)
                {
                    return item.Type;
                }
            return -1;
        }

    }
}
