/*
 * Compares two ListViewItems by the text of one subitem column, read as a string (type 0), an
 * Int32 (1) or a DateTime (2); "10" sorts after "9" as a number but before it as a string. Any
 * other type, an xType or yType other than 0, a missing column, or text that fails to convert
 * gives 0, so the items count as equal.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace SelectDialog.Viewer
{
	internal class ListViewItemComparer
	{
		public ListViewItemComparer()
		{
			// typ keeps its default of 0, so this comparer compares column 0 as strings.
			col = 0;
		}

		private int col ;
		private int typ ;
		public ListViewItemComparer(int column, int type)
		{
			col = column;
			typ = type;
		}

		public int Compare(object x,object y, int xType, int yType)
		{
			if((xType == 0)&&(yType == 0))
			{
				switch(typ)
				{
					case 0:
					
						try
						{
							return String.Compare(((ListViewItem)x).SubItems[col].Text,((ListViewItem)y).SubItems[col].Text);
						}
						catch
						{
							return 0;
						}

					case 1:
						Int32 val1, val2;
						Int32 compared;
						try
						{
							val1 = Convert.ToInt32(((ListViewItem)x).SubItems[col].Text);
							val2 = Convert.ToInt32(((ListViewItem)y).SubItems[col].Text);
							compared = Comparer.Default.Compare(val1, val2);
							return compared;
						}
						catch
						{
							return 0;
						}
					case 2:
						DateTime v1, v2;
						Int32 comp;

						try
						{
							v1 = Convert.ToDateTime(((ListViewItem)x).SubItems[col].Text);
							v2 = Convert.ToDateTime(((ListViewItem)y).SubItems[col].Text);
							comp = Comparer.Default.Compare(v1, v2);
							return comp;
						}
						catch
						{
							return 0;
						}
				}
			}
			return 0;
		}
	}
}
