using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelectDialog.Data;
using SelectDialog.Shell;
using SelectDialog.Viewer;
using Xunit;

namespace Tests
{
    public class SelectDialogTests
    {
        /// <summary>A folder with b.txt, a.txt, c.doc and a sub-folder "sub".</summary>
        private static string Folder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sd" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "b.txt"), new string('b', 1500));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "a");
            File.WriteAllText(Path.Combine(dir, "c.doc"), "");
            return dir;
        }

        [Fact]
        public void TheDialogListsTheChosenFolderAndReturnsTheSelectedFile()
        {
            string dir = Folder();
            // Paths are compared with backslashes; SelectedName is the initial directory plus "\"
            // and the file name.
            string devicePath = dir.Replace('/', '\\');
            var dialog = new SelectDialog.SelectDialog();
            dialog.Filters = new[] { "*.txt;*.doc", "*.doc" };
            dialog.InitialDirectory = devicePath;
            string[] listed = null;
            // This is a Windows Forms timer, so its ticks run on the UI thread inside the
            // ShowDialog message loop and drive the open dialog.
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                BrowserForm form = Application.OpenForms.OfType<BrowserForm>().FirstOrDefault();
                if (form == null || !form.Visible)
                    return;
                // Tab 1 holds the list view the test reads and clicks.
                form.tabControl.SelectedIndex = 1;
                // The folder is listed without "sub", so three items mean the scan is done.
                if (form.listView.Items.Count < 3)
                    return;
                timer.Stop();
                // Names are shown without extension; sizes round up to whole units: 1500 bytes
                // shows 2, 1 byte shows 1 and an empty file 0.
                listed = form.listView.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray();
                form.listView.Items.Cast<ListViewItem>().First(i => i.Text == "a").Selected = true;
                form.menuItemOK.PerformClick();
            };
            timer.Start();
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            // Listing order is not part of the check, so the items are sorted first.
            Array.Sort(listed);
            Assert.Equal(new[] { "a 1", "b 2", "c 0" }, listed);
            Assert.Equal(devicePath + @"\a.txt", dialog.SelectedName);
            dialog.Dispose();
        }

        [Fact]
        public void AFolderOpenedFromTheFileListListsEachOfItsFilesOnce()
        {
            string dir = Folder();
            File.WriteAllText(Path.Combine(dir, "sub", "readme.txt"), "r");
            var dialog = new SelectDialog.SelectDialog { ShowDirectoryInList = true, OpenFileList = true };
            dialog.Filters = new[] { "*.*" };
            dialog.InitialDirectory = dir.Replace('/', '\\');
            string[] listed = null;
            int ticksAfterReadme = 0;
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                BrowserForm form = Application.OpenForms.OfType<BrowserForm>().FirstOrDefault();
                if (form == null || !form.Visible)
                    return;
                ListViewItem[] items = form.listView.Items.Cast<ListViewItem>().ToArray();
                ListViewItem sub = items.FirstOrDefault(i => i.Text == "sub");
                // Seeing both "sub" and "c" means the top folder is still shown.
                if (sub != null && items.Any(i => i.Text == "c"))
                {
                    sub.Selected = true; // then a double click
                    // ItemActivate is raised through the protected OnItemActivate, as a double
                    // click would raise it.
                    typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.listView, new object[] { EventArgs.Empty });
                }
                else if (items.Any(i => i.Text == "readme") && ++ticksAfterReadme == 5)
                {
                    timer.Stop();
                    listed = items.Select(i => i.Text).OrderBy(t => t).ToArray();
                    form.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
            // The opened folder lists a ".." parent entry and its one file exactly once.
            Assert.Equal(new[] { "..", "readme" }, listed);
            dialog.Dispose();
        }

        [Fact]
        public void SubfiltersSplitOnSemicolonsKeepingEmptyParts()
        {
            // Empty parts between semicolons are kept, but an empty filter gives no parts at all.
            Assert.Equal(new object[] { "*.txt", "", "*.doc" }, FolderScaner.GetSubfilters("*.txt;;*.doc").ToArray());
            Assert.Empty(FolderScaner.GetSubfilters(""));
        }

        [Fact]
        public void FolderScanerListsFilesSortedAndFilteredAndFindsSubfolders()
        {
            string dir = Folder();
            var scaner = new FolderScaner();
            Assert.Equal(new[] { "a.txt", "b.txt" }, scaner.GetFileList(dir, "*.txt").Select(f => f.Name).ToArray());
            // An empty filter lists every file, sorted by name.
            Assert.Equal(new[] { "a.txt", "b.txt", "c.doc" }, scaner.GetFileList(dir, "").Select(f => f.Name).ToArray());
            // A missing folder gives null, not an empty list.
            Assert.Null(scaner.GetFileList(Path.Combine(dir, "missing"), ""));
            // isHaveSubDir is given the path with a trailing backslash.
            Assert.True(scaner.isHaveSubDir(dir + @"\"));
            Assert.False(scaner.isHaveSubDir(Path.Combine(dir, "sub") + @"\"));
            Assert.Equal(new object[] { "sub" }, scaner.GetFolderList(dir).ToArray());

            var found = new System.Collections.Generic.List<string>();
            // GetNextFile returns null after the last match; no order is assumed.
            for (string name = scaner.GetFirstFile(dir + @"\", "*"); name != null; name = scaner.GetNextFile())
                found.Add(name);
            found.Sort();
            Assert.Equal(new[] { "a.txt", "b.txt", "c.doc" }, found);
            Assert.Null(scaner.GetFirstFile(dir + @"\", "*.none"));
        }

        [Fact]
        public void ColumnsShownAndHiddenMoveThePositionsTheItemsUse()
        {
            var list = new ListView();
            list.Columns.Add("Name");
            list.Columns.Add("Size");
            var columns = new ColumnManager(list);
            // There is one position per element and -1 marks a hidden one; with two columns
            // element 0 sits at 0 and element 2 at 1.
            Assert.Equal(new[] { 0, -1, 1, -1, -1 }, columns.GetPositionOfElements());

            Assert.True(columns.ChangeVisible(4, true));
            Assert.True(columns.ChangeVisible(1, true));
            // Shown columns are renumbered in element order, so showing 4 and 1 gives 0, 1, 2, -,
            // 3.
            Assert.Equal(new[] { 0, 1, 2, -1, 3 }, columns.GetPositionOfElements());
            Assert.Equal(4, list.Columns.Count);
            Assert.Equal(Local.strType, list.Columns[1].Text);

            Assert.True(columns.ChangeVisible(2, false));
            Assert.Equal(new[] { 0, 1, -1, -1, 2 }, columns.GetPositionOfElements());
            // Element 0 can never be hidden.
            Assert.False(columns.ChangeVisible(0, false));
            Assert.Equal(3, list.Columns.Count);
            // GetCompareType takes a column index: column 2 now holds element 4, and column 3 no
            // longer exists, giving -1.
            Assert.Equal(2, columns.GetCompareType(2));
            Assert.Equal(-1, columns.GetCompareType(3));

            var data = new DataProvider { GetLocation = columns.GetPositionOfElements };
            // "x.txt" splits into "x" and ".txt"; "5" and the first date belong to hidden
            // elements, so the second date lands in column 2.
            ListViewItem item = data.AddNewItem("x.txt", "5", "2020-01-01", "2021-02-02");
            Assert.Equal(new[] { "x", ".txt", "2021-02-02" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(s => s.Text).ToArray());
        }

        [Fact]
        public void DataProviderTellsFilesFoldersAndTheParentEntry()
        {
            var data = new DataProvider { GetLocation = () => new[] { 0, -1, 1, -1, -1 } };
            // 0 is a file, 1 a folder, 2 the ".." entry, and -1 an item this provider did not
            // make.
            Assert.Equal(0, data.GetItemType(data.AddNewItem("f.txt", "1", "", "")));
            Assert.Equal(1, data.GetItemType(data.AddNewItem("dir", false, "", "", "")));
            Assert.Equal(2, data.GetItemType(data.AddNewItem("..", false, "", "", "")));
            Assert.Equal(-1, data.GetItemType(new ListViewItem("other")));
        }

        [Fact]
        public void ListItemsCompareAsTextNumbersOrDates()
        {
            var a = new ListViewItem(new[] { "b", "10", "2020-01-02" });
            var b = new ListViewItem(new[] { "a", "9", "2020-01-01" });
            Assert.True(new ListViewItemComparer(0, 0).Compare(a, b, 0, 0) > 0);
            // As a number 10 is above 9, but as text "10" sorts before "9".
            Assert.Equal(1, new ListViewItemComparer(1, 1).Compare(a, b, 0, 0));
            Assert.Equal(-1, new ListViewItemComparer(1, 0).Compare(a, b, 0, 0));
            Assert.Equal(1, new ListViewItemComparer(2, 2).Compare(a, b, 0, 0));
            Assert.Equal(0, new ListViewItemComparer(1, 1).Compare(a, b, 0, 1));
            // Text that does not parse as a number compares equal.
            Assert.Equal(0, new ListViewItemComparer(0, 1).Compare(a, b, 0, 0));
        }
    }
}
