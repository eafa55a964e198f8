/*
 * Drives a file and folder browser dialog: it builds the form, wires its events and, in Run, shows
 * it modally and maps its result to OK or Cancel. Tab 0 shows the folder tree and tab 1 the file
 * list. Changing tab, filter or node starts background scanner threads through ThreadProvider.
 * Those threads call back into AddFolder, AddFile and the Updating methods, which pass work to the
 * UI thread with Invoke. Stale results are caught by Tag values: tree nodes use 1 for loaded, the
 * list uses a counter raised on each clear, and rows use 1 while they wait for an icon; a mismatch
 * aborts the calling thread. Mode properties such as OpenDialog, SelectFile and Filters are set
 * before Run.
 */
namespace SelectDialog.Viewer
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using global::SelectDialog.Data;
    using global::SelectDialog.Shell;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    internal class ViewManager : IDisposable
    {
        #region Delegate

        /// <summary>
        /// Folder names from InitialDirectory, outermost first. Run walks them in OpenInitialDir
        /// when any are queued; otherwise it just expands the root.
        /// </summary>
        private readonly Queue _patchToInitialDir = new Queue();
        private string _initialDir = "";
        /// <summary>
        /// Text of cBxFilter, set by both filter boxes. An empty value makes ShowFiles start one
        /// scanner without splitting the filter.
        /// </summary>
        private string Filter = "";
        /// <summary>
        /// SelectDir, SelectFail and ChangeFilter are called with no null check. The owner must
        /// assign them before any handler that uses them can fire, and the Filters setter is one
        /// such trigger.
        /// </summary>
        public Select SelectDir;
        public Select SelectFail;
        public ChangeActiveFilter ChangeFilter;
        public GetName GetFileName;
        public SimleAction goToFiles;
        public SimleAction goToFolders;
        private BrowserForm mainForm;
        private DAddDirItem addDirToTree;
        private DUpdateDirItem updateDirItem;
        private DAddFileItem addFileToList;
        private DUpdateFileInList updateFileInList;
        private bool _selectFile;
        private bool _openDialog;
        private bool _showDirectoryInList;
        private ColumnManager columnMan;
        private DataProvider dataProv;
        private bool _overwritePrompt;
        private string[] _filters;
        private ThreadProvider thProvider;
        private IcoManager icoManager;
        private bool _openFileList;
        public delegate void Select(string e);

        public delegate void SimleAction();

        public delegate void ChangeActiveFilter(int newFilter);

        public delegate string GetName();
        #endregion

        #region constructor
        public ViewManager()
        {
            // The form's own thread runs above normal priority, while ShowFolders sets its folder
            // scanner to Normal.
            Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;

            mainForm = new BrowserForm();
            // The device makes a form's windows with the form. Run fills the tree and the list
            // through Invoke before the form is shown, so they are made here.
            MakeWindows(mainForm);

            // Shares the form's small and large image lists, which ClearListView empties through
            // ClearIconLists.
            icoManager = new IcoManager(this.mainForm.fileSmallImageList, this.mainForm.fileImageList);

            // The root's icon fixes the size of the tree images. Clearing first leaves it as the
            // only image, at index 0.
            Icon tmp=FolderScaner.ExtractIconFromFile(@"\", false);
            mainForm.imageList.ImageSize = new Size(tmp.Width, tmp.Height);
            mainForm.imageList.Images.Clear();
            mainForm.imageList.Images.Add(tmp);

            mainForm.cBxAddEx.SelectedIndexChanged += cBxAddEx_SelectedIndexChanged;
            mainForm.cBxFilter.SelectedIndexChanged += cBxFilter_SelectedIndexChanged;

            mainForm.menuItemOK.Enabled = false;

            // The list's Tag is a generation counter. ClearListView adds 1 to it, and any scanner
            // started with an older value aborts when AddFile sees the mismatch.
            mainForm.listView.Tag = 0;

            mainForm.treeView.AfterExpand += treeView_AfterExpand;
            mainForm.treeView.AfterCollapse += treeView_AfterCollapse;
            mainForm.treeView.AfterSelect += treeView_AfterSelect;

            mainForm.listView.SelectedIndexChanged += listView_SelectedIndexChanged;

            // A click on a tab gives the control focus before it selects the tab, so the
            // handler follows the selection.
            mainForm.tabControl.SelectedIndexChanged += tabControl_SelectedIndexChanged;

            mainForm.cBxView.SelectedIndex = 0;

            mainForm.txtName.TextChanged += txtName_TextChanged;

            mainForm.treeView.Focus();

            mainForm.menuItemOK.Click += menuItemOK_Click;
            mainForm.menuItemCancel.Click += menuItemCancel_Click;

            mainForm.contextMenu.Popup += contextMenu_Popup;

            mainForm.menuItemType.Click += menuItemType_Click;
            mainForm.menuItemSize.Click += menuItemSize_Click;
            mainForm.menuItemCreate.Click += menuItemCreate_Click;
            mainForm.menuItemChanged.Click += menuItemChanged_Click;

            mainForm.listView.ColumnClick += listView_ColumnClick;

            mainForm.listView.ItemActivate += listView_ItemActivate;

            // goToFiles and goToFolders only forward to ThreadProvider; the tab handler calls them
            // when the tab changes.
            thProvider = new ThreadProvider();

            goToFiles = new SimleAction(thProvider.ChangePriorityToFile);
            goToFolders = new SimleAction(thProvider.ChangePriorityToFolder);

            dataProv = new DataProvider();

            columnMan = new ColumnManager(mainForm.listView);

            // This must come before any row is added, because DataProvider calls it on every add
            // and every relayout.
            dataProv.GetLocation = columnMan.GetPositionOfElements;

            //делегаты
            addDirToTree = AddItemOnTreeView;
            updateDirItem = UpdateDirInTreeView;
            addFileToList = AddItemOnListView;
            updateFileInList = UpdatingFileInList;

            // These hooks are static members of the thread classes, so they point at the most
            // recently built ViewManager.
            ThreadFileScaner.addFile = AddFile;
            ThreadFileScaner.RunUpdate = RunUpdateFile;
            ThreadFileUpdater.updateFile = UpdatingFile;
            ThreadFileUpdater.GetFileName = dataProv.GetFileName;
            ThreadFolderSubdir.updateFolder = UpdatingFolder;
        }

        #endregion

        #region change mode previev

        /// <summary>
        /// Only 0 to 3 are accepted; any other value leaves the view box as it is.
        /// </summary>
        public void SetFilePreViewMode(int mode)
        {
            if (mode > -1 && mode < 4)
                mainForm.cBxView.SelectedIndex = mode;
        }

        #endregion

        #region PatchToInitialDir

        /// <summary>
        /// Moves one folder name from _initialDir onto the queue per call, then recurses on the
        /// rest. Example: after the setter, \Windows\Temp\ loses its leading backslash, Windows is
        /// queued and \Temp\ remains. The next call queues Temp and leaves \, which the strip then
        /// empties. The trailing backslash that the setter adds is what ends the last segment.
        /// </summary>
        private void GetNextFolderFromPutch()
        {
            while (_initialDir.Length > 0 && _initialDir[0] == '\\')
                _initialDir = _initialDir.Remove(0, 1);

            if (_initialDir.Length != 0)
            {
                _initialDir.Remove(0, 1);
                for (int i = 0; i < _initialDir.Length; i++)
                {
                    if (_initialDir[i] == '\\')
                    {
                        _patchToInitialDir.Enqueue(_initialDir.Substring(0, i));
                        _initialDir = _initialDir.Remove(0, i);
                        break;
                    }
                }
            }

            if (_initialDir.Length != 0)
                GetNextFolderFromPutch();
        }

        #endregion PatchToInitialDir

        #region ViewFiles

        private void listView_ItemActivate(object sender, EventArgs e)
        {
            // Activation acts by row kind: a file confirms the dialog like OK, a folder opens that
            // child of treeN, and the parent entry moves up one level.
            int type = dataProv.GetItemType(mainForm.listView.Items[mainForm.listView.SelectedIndices[0]]);

            if (type == 0) menuItemOK_Click(null, null);

            // treeN is set only by ShowFolders, so folders and the parent entry are followed only
            // when directories are listed. The name match ignores case.
            if (type == 1 && treeN != null)
            {
                string tagetName = dataProv.GetFileName(mainForm.listView.Items[mainForm.listView.SelectedIndices[0]]).ToLower();
                foreach (TreeNode q in treeN.Nodes)
                {
                    if (q.Text.ToLower() == tagetName)
                    {
                        mainForm.treeView.SelectedNode = q;
                        // Switching to tab 0 and back to tab 1 resets the tree and refills the
                        // list for the new node; a manual call after a switch that
                        // already raised it does nothing.
                        mainForm.tabControl.SelectedIndex = 0;
                        tabControl_SelectedIndexChanged(null, null);
                        mainForm.tabControl.SelectedIndex = 1;
                        tabControl_SelectedIndexChanged(null, null);
                    }
                }
            }

            if (type == 2 && treeN != null)
            {
                // ShowFolders adds the parent entry only for a node that has a parent, so Parent
                // is not null here.
                mainForm.treeView.SelectedNode = treeN.Parent;
                mainForm.tabControl.SelectedIndex = 0;
                tabControl_SelectedIndexChanged(null, null);
                mainForm.tabControl.SelectedIndex = 1;
                tabControl_SelectedIndexChanged(null, null);
            }
        }

        #endregion

        #region Extension

        public void SetShowExtension(bool value)
        {

            dataProv.ShowExtension = value;
        }

        #endregion

        #region CloumListView

        /// <summary>
        /// Checked was synced to visibility when the menu opened, so negating it toggles the
        /// column; indices 1 to 4 are type, size, created and changed. UpdateItems then lays every
        /// row out with the new positions.
        /// </summary>
        private void menuItemChanged_Click(object sender, EventArgs e)
        {
            columnMan.ChangeVisible(4, !mainForm.menuItemChanged.Checked);

            dataProv.UpdateItems();
        }

        private void menuItemCreate_Click(object sender, EventArgs e)
        {
            columnMan.ChangeVisible(3, !mainForm.menuItemCreate.Checked);

            dataProv.UpdateItems();
        }

        private void menuItemSize_Click(object sender, EventArgs e)
        {
            columnMan.ChangeVisible(2, !mainForm.menuItemSize.Checked);

            dataProv.UpdateItems();
        }

        private void menuItemType_Click(object sender, EventArgs e)
        {
            columnMan.ChangeVisible(1, !mainForm.menuItemType.Checked);

            dataProv.UpdateItems();
        }

        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // GetCompareValue picks the direction: true asks Compare for 1, false for -1.
            int orderInt = -1;

            if (columnMan.GetCompareValue(e.Column))
                orderInt = 1;

            // An exchange sort done in place: for each slot i, any later row j for which Compare
            // returns orderInt is moved into slot i. Any pair in which either row has empty text
            // in the sorted column is never compared, so that pair never causes a move.
            ListViewItemComparer lvic = new ListViewItemComparer(e.Column, columnMan.GetCompareType(e.Column));

            int count = mainForm.listView.Items.Count;
            for (int i = 0; i < count - 1; ++i)
            {
                for (int j = i + 1; j < count; ++j)
                {
                    ListViewItem a = mainForm.listView.Items[i];
                    ListViewItem b = mainForm.listView.Items[j];
                    if (a.SubItems[e.Column].Text != "" && b.SubItems[e.Column].Text != "" && (lvic.Compare(a, b, dataProv.GetItemType(a), dataProv.GetItemType(b)) == orderInt))
                    {
                        mainForm.listView.Items.RemoveAt(j);
                        mainForm.listView.Items.Insert(i, b);
                    }
                }
            }
        }

        /// <summary>
        /// Runs each time the menu opens, so the check marks match the ColumnManager before a click
        /// toggles them.
        /// </summary>
        private void contextMenu_Popup(object sender, EventArgs e)
        {
            mainForm.menuItemType.Checked = columnMan.visible(1);
            mainForm.menuItemSize.Checked = columnMan.visible(2);
            mainForm.menuItemCreate.Checked = columnMan.visible(3);
            mainForm.menuItemChanged.Checked = columnMan.visible(4);
        }

        #endregion

        #region Button

        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            // Any result other than Yes makes Run return Cancel.
            mainForm.DialogResult = DialogResult.Cancel;
        }

        private void menuItemOK_Click(object sender, EventArgs e)
        {
            // In save mode, a name that already exists asks for confirmation first, with No as the
            // default; answering No keeps the dialog open. Open mode skips the check.
            if (!_openDialog)
                if (_overwritePrompt && File.Exists(GetFileName()) && MessageBox.Show(Local.strOverwrite, Local.strAttention, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    return;

            // Run turns Yes into DialogResult.OK.
            mainForm.DialogResult = DialogResult.Yes;
        }

        #endregion

        #region change filter

        private void cBxFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Raising the generation in ClearListView makes scanners for the old filter abort. The
            // new scan starts with the new Tag value.
            ChangeFilter(mainForm.cBxFilter.SelectedIndex);
            Filter = mainForm.cBxFilter.Text;
            ClearListView();

            if (mainForm.treeView.SelectedNode != null)
            {
                ShowElements(mainForm.treeView.SelectedNode, mainForm.listView, (int)mainForm.listView.Tag);
            }
        }

        private void ClearListView()
        {
            // The cast unboxes the int kept in Tag. Setting each row's Tag to 0 makes pending icon
            // updates for these rows abort in UpdatingFile.
            mainForm.listView.Tag = (int)(mainForm.listView.Tag) + 1;

            foreach (ListViewItem q in mainForm.listView.Items)
                q.Tag = 0;

            mainForm.listView.Items.Clear();
            icoManager.ClearIconLists();
        }

        private void cBxAddEx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reports the extension box index to ChangeFilter, while Filter is still read from
            // cBxFilter. In save mode the owner gets the typed name with the chosen extension
            // appended.
            ChangeFilter(mainForm.cBxAddEx.SelectedIndex);
            Filter = mainForm.cBxFilter.Text;
            if (!_openDialog)
                SelectFail(mainForm.txtName.Text + mainForm.cBxAddEx.Text);
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            if (!_openDialog)
            {
                // Save mode allows OK only when a name has been typed; open mode keeps OK off
                // here.
                mainForm.menuItemOK.Enabled = mainForm.txtName.Text.Length > 0;
                SelectFail(mainForm.txtName.Text + mainForm.cBxAddEx.Text);
            }
            else
                mainForm.menuItemOK.Enabled = false;
        }

        public bool OverwritePrompt
        {
            get
            {
                return _overwritePrompt;
            }

            set
            {
                _overwritePrompt = value;
            }
        }

        public string Title
        {
            get
            {
                return mainForm.Text;
            }

            set
            {
                mainForm.Text = value;
            }
        }

        public bool ShowDirectoryInList
        {
            get
            {
                return _showDirectoryInList;
            }

            set
            {
                _showDirectoryInList = value;
            }
        }

        public string[] Filters
        {
            get
            {
                return _filters;
            }

            set
            {
                // Both boxes get the same entries. Selecting index 0 raises their
                // SelectedIndexChanged handlers, so ChangeFilter and SelectFail must already be
                // set. An empty array makes SelectedIndex = 0 throw ArgumentOutOfRangeException.
                _filters = value;

                mainForm.cBxAddEx.Items.Clear();
                mainForm.cBxFilter.Items.Clear();

                foreach (string q in _filters)
                {
                    mainForm.cBxAddEx.Items.Add(q);
                    mainForm.cBxFilter.Items.Add(q);
                }

                mainForm.cBxAddEx.SelectedIndex = 0;
                mainForm.cBxFilter.SelectedIndex = 0;
            }
        }

        #endregion

        #region listnWiew

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // OK is enabled only when exactly one row is selected and it is a file; that file's
            // name then goes to SelectFail.
            if (mainForm.listView.SelectedIndices.Count == 1)
            {
                if (dataProv.GetItemType(mainForm.listView.Items[mainForm.listView.SelectedIndices[0]]) == 0)
                {
                    mainForm.menuItemOK.Enabled = true;
                    SelectFail(dataProv.GetFileName(mainForm.listView.Items[mainForm.listView.SelectedIndices[0]]));
                }
                else
                    mainForm.menuItemOK.Enabled = false;
            }
            else
                mainForm.menuItemOK.Enabled = false;
        }

        #endregion

        /// <summary>
        /// Makes the window of a control, then those of the controls in it, each inside the window
        /// of the control that holds it.
        /// </summary>
        private static void MakeWindows(Control control)
        {
            IntPtr window = control.Handle;
            foreach (Control child in control.Controls)
                MakeWindows(child);
        }

        #region show Dialog

        /// <summary>The tab the handler last filled; -1 before the first fill.</summary>
        private int filledTab = -1;

        /// <summary>
        /// Tab 0 returns to the tree: the node gets a placeholder child if it has subfolders, the
        /// node is collapsed and the list is emptied. Tab 1 hides the list until RunUpdateFile
        /// shows it again, then scans the selected node when in file mode.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The code that switches tabs also calls this by hand, after the switch has already
            // raised it: the view is filled once per change of tab.
            if (mainForm.tabControl.SelectedIndex == filledTab)
                return;
            filledTab = mainForm.tabControl.SelectedIndex;
            if (mainForm.tabControl.SelectedIndex == 0)
            {
                Cursor.Current = Cursors.Default;

                // The placeholder keeps the expand sign. Collapsing sets Tag 0 on the subtree
                // through AfterCollapse, so the next expand clears the placeholder and rescans.
                if ((new FolderScaner()).isHaveSubDir(GetPatch(mainForm.treeView.SelectedNode)))
                {
                    mainForm.treeView.SelectedNode.Nodes.Add(Local.strFolder);
                }
                mainForm.treeView.SelectedNode.Collapse();
                treeN = null;
                goToFolders();
                ClearListView();
                mainForm.treeView.Focus();
            }
            else
            {
                ShowListView(false);

                // Without SelectFile the list tab is refused. Switching back to 0 raises this
                // handler again, which fills the tree view instead.
                if (_selectFile)
                {
                    goToFiles();
                    if (mainForm.treeView.SelectedNode != null)
                    {
                        ClearListView();
                        ShowElements(mainForm.treeView.SelectedNode, mainForm.listView, (int)mainForm.listView.Tag);
                    }
                }
                else
                    mainForm.tabControl.SelectedIndex = 0;
            }

            // OK stays off in open mode and when the name box holds only a backslash.
            if (_openDialog || mainForm.txtName.Text == @"\")
                mainForm.menuItemOK.Enabled = false;
        }

        #endregion

        #region selected Node of TreeView

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The owner hears of every selected path. In file mode a folder alone cannot be
            // confirmed.
            SelectDir(GetPatch(e.Node));

            if (_selectFile)
            {
                mainForm.menuItemOK.Enabled = false;
                return;
            }
            
            SelectDir(GetPatch(e.Node));

            // In folder mode, OK needs either open mode or a typed name.
            if (_openDialog || (mainForm.txtName.Text.Length > 0))
                mainForm.menuItemOK.Enabled = true;

            if (!_openDialog)
                SelectFail(mainForm.txtName.Text + mainForm.cBxAddEx.Text);
        }

        #endregion

        public bool OpenFileList
        {
            get
            {
                return _openFileList;
            }

            set
            {
                _openFileList = value;
            }
        }

        public bool SelectFile
        {
            get
            {
                return _selectFile;
            }

            set
            {
                _selectFile = value;
            }
        }

        /// <summary>
        /// Setting this also clears SelectFile and shows the name panel only in save mode.
        /// SelectFile must therefore be set after OpenDialog to keep its value.
        /// </summary>
        public bool OpenDialog
        {
            get
            {
                return _openDialog;
            }

            set
            {
                _openDialog = value;
                SelectFile = false;
                mainForm.panelInputName.Visible = !_openDialog;
            }
        }

        #region expand Node

        /// <summary>
        /// Marks the node and every node below it as unloaded. Scanners still adding to them then
        /// fail the Tag check in AddFolder and abort.
        /// </summary>
        private void clearTag(TreeNode e)
        {
            e.Tag = 0;
            if (e.Nodes.Count != 0)
            {
                foreach (TreeNode q in e.Nodes)
                {
                    clearTag(q);
                }
            }
        }

        private void treeView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            clearTag(e.Node);
        }

        private void treeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            if (mainForm.tabControl.SelectedIndex == 0)
                Cursor.Current = Cursors.WaitCursor;

            // A node not yet loaded drops its placeholder children before the scan, and Tag 1 then
            // lets AddFolder add the folders found. A node that is already loaded keeps its
            // children, and new ones are merged in sorted order with duplicates skipped.
            if ((e.Node.Tag == null) || ((int)e.Node.Tag == 0))
            {
                e.Node.Nodes.Clear();
            }

            e.Node.Tag = 1;

            Expand(mainForm, e.Node);

            if (mainForm.tabControl.SelectedIndex == 0)
                Cursor.Current = Cursors.Default;
        }

        #endregion

        #region public voids

        public DialogResult Run()
        {
            // The root has empty text, so GetPatch gives \ for it. Its placeholder child lets it
            // expand.
            mainForm.treeView.Nodes.Clear();
            mainForm.treeView.Nodes.Add("");
            mainForm.treeView.Nodes[0].Nodes.Add(Local.strFolder);
            mainForm.treeView.SelectedNode = mainForm.treeView.Nodes[0];

            if (_patchToInitialDir.Count != 0)
                OpenInitialDir();
            else
            {
                // Expanding raises AfterExpand, which starts the first folder scan.
                mainForm.treeView.Nodes[0].Expand();
            }

            if (mainForm.ShowDialog() == DialogResult.Yes)
            {
                // Threads are stopped on both outcomes before the result is returned.
                thProvider.StopAllThread();

                return DialogResult.OK;
            }
            else
            {
                thProvider.StopAllThread();

                return DialogResult.Cancel;
            }
        }

        public string InitialDirectory
        {
            get
            {
                return _initialDir;
            }

            set
            {
                // The added backslash ends the last name, which GetNextFolderFromPutch needs in
                // order to split it.
                _initialDir = value + @"\";
                _patchToInitialDir.Clear();
                GetNextFolderFromPutch();
            }
        }

        public void SetDefaultFileName(string s)
        {
            mainForm.txtName.Text = s;
        }

        #endregion

        #region thread

        #region thread folder scaner

        private delegate void DAddDirItem(TreeNode conteiner, TreeNode item);

        /// <summary>
        /// Runs on a folder scanner thread. A result is kept only while its parent is still loaded
        /// (Tag 1): the new node gets a placeholder when vlogenie is true, is inserted on the UI
        /// thread, and a subfolder check starts for it. Otherwise the calling thread aborts itself.
        /// </summary>
        public void AddFolder(object container, String item, bool vlogenie)
        {
            if ((container != null) && ((int)((TreeNode)container).Tag == 1))
            {
                TreeNode newNode = new TreeNode(item);
                newNode.Tag = 0;
                if (vlogenie)
                {
                    newNode.Nodes.Add(Local.strFolder);
                }

                mainForm.treeView.Invoke(addDirToTree, new object[] { ((TreeNode)container), newNode });

                UpdateFolder(mainForm, newNode);
            }
            else
            {
                Thread.CurrentThread.Abort();
            }
        }

        private delegate void DUpdateDirItem(TreeNode container, bool vlogenie);

        public void UpdatingFolder(object container, bool vlogenie)
        {
            // Applies only to nodes that are still unloaded (Tag 0). Once the node has been
            // expanded the result is stale, and the thread aborts.
            if ((container != null) && ((int)((TreeNode)container).Tag == 0))
            {
                mainForm.treeView.Invoke(updateDirItem, new object[] { container, vlogenie });
            }
            else
            {
                Thread.CurrentThread.Abort();
            }
        }
        
        

        #endregion thread fod scaner

        #region thread file scaner

        private delegate void DAddFileItem(String item, String size, String create, String update, bool isFile);

        public void AddFile(String item, String size, String create, String updated, int tagHistory, bool isFile)
        {
            // Rows from a scan started before the last ClearListView are dropped by aborting that
            // scanner.
            if ((int)mainForm.listView.Tag == tagHistory)
            {
                mainForm.listView.Invoke(addFileToList, new object[] { item, size, create, updated, isFile });
            }
            else
            {
                Thread.CurrentThread.Abort();
            }
        }

        private void AddItemOnListView(String item, String size, String create, String update, bool isFile)
        {
            // Tag 1 marks a row still waiting for its icon; UpdatingFile accepts icons only for
            // such rows.
            ListViewItem newItem = dataProv.AddNewItem(item, isFile, size, create, update);
            newItem.Tag = 1;
            mainForm.listView.Items.Add(newItem);
        }

        private delegate void DUpdateFileInList(ListViewItem lv, Icon Lico, Icon Sico);

        public void UpdatingFile(ListViewItem container, Icon Lico, Icon Sico)
        {
            if ((container != null) && ((int)container.Tag==1))
            {
                mainForm.listView.Invoke(updateFileInList, new object[] { container, Lico, Sico });
            }
            else
            {
                Thread.CurrentThread.Abort();
            }
        }

        private void UpdatingFileInList(ListViewItem lv, Icon Lico, Icon Sico)
        {
            // Tag becomes 0 afterwards, so a second icon for the same row aborts its thread.
            lv.ImageIndex = icoManager.AddNewIco(dataProv.GetFileName(lv), Sico, Lico);
            lv.Tag = 0;
        }

        #endregion
        #endregion

        #region init dialog

        /// <summary>
        /// Builds the chain of queued folders under the root, one node per name, expanding each
        /// parent on the way so its scan starts on tab 0. The tab handler is called by hand because
        /// the tab index may not change, for example when OpenFileList is false.
        /// </summary>
        private void OpenInitialDir()
        {
            TreeNode p = mainForm.treeView.Nodes[0];
            while (_patchToInitialDir.Count > 0)
            {
                TreeNode tmp = new TreeNode(_patchToInitialDir.Dequeue().ToString());
                tmp.Nodes.Add(Local.strFolder);
                mainForm.treeView.SelectedNode = p;
                p.Expand();
                AddItemOnTreeView(p, tmp);
                p = tmp;
            }
            mainForm.treeView.SelectedNode = p;

            if (OpenFileList)
                mainForm.tabControl.SelectedIndex = 1;

            tabControl_SelectedIndexChanged(null, null);
        }

        private void AddItemOnTreeView(TreeNode container, TreeNode item)
        {
            // Locking the node serialises these inserts with any other code that locks the same
            // node.
            lock (container)
            {
                // addIndex ends as the highest index of a child that sorts before the new name, or
                // -2 on an exact match, which skips the insert. Example: with children A and C and
                // new name B, A sorts first, so addIndex is 0 and B goes in at 1.
                int addIndex = -1;
                foreach (TreeNode q in container.Nodes)
                {
                    if (q.Text == item.Text)
                    {
                        addIndex = -2;
                        break;
                    }

                    if ((System.Collections.Comparer.Default.Compare(q.Text, item.Text) == -1) && (q.Index > addIndex))
                    {
                        addIndex = q.Index;
                    }
                }

                if (addIndex != -2)
                {
                    container.Nodes.Insert(addIndex + 1, item);
                }
            }
        }

        private void UpdateDirInTreeView(TreeNode container, bool vlogenie)
        {
            // An expanded node is left alone. A collapsed one gets a placeholder if it has
            // subfolders, or loses its children so that no expand sign shows.
            if (!container.IsExpanded)
            {
                if (vlogenie)
                {
                    container.Nodes.Add(Local.strFolder);
                }
                else
                {
                    container.Nodes.Clear();
                }
            }
        }

        #endregion init dialog

        #region views elements

        /// <summary>
        /// Joins node texts from the root down, each followed by a backslash. Example: a root with
        /// empty text and a child named Windows gives \Windows\.
        /// </summary>
        public String GetPatch(TreeNode x)
        {
            String patch = x.Text + "\\";
            if (x.Parent != null)
            {
                patch = GetPatch(x.Parent) + patch;
            }

            return patch;
        }

        #region show folder

        /// <summary>
        /// treeN is the node whose contents the list shows in directory mode, and tag is the
        /// generation its scan was started with. Both are read when the folder scan exits.
        /// </summary>
        TreeNode treeN;
        private int tag;

        private void addFolderToView(object container, String item, bool vlogenie)
        {
            if ((container != null) && ((int)((TreeNode)container).Tag == 1))
            {
                TreeNode newNode = new TreeNode(item);
                newNode.Tag = 0;
                if (vlogenie)
                {
                    newNode.Nodes.Add(Local.strFolder);
                }

                mainForm.treeView.Invoke(addDirToTree, new object[] { ((TreeNode)container), newNode });

                UpdateFolder(mainForm, newNode);
                // Directory mode also lists each folder as a row, stamped with the saved
                // generation.
                AddFile(item, "", "", "", tag, false);
            }
            else
            {
                Thread.CurrentThread.Abort();
            }
        }

        /// <summary>
        /// Runs when the folder scan exits, so the same node's files are listed after its folders,
        /// under the same generation.
        /// </summary>
        private void startAddFiles(Thread th)
        {
            if (treeN != null)
                ShowFiles(treeN, mainForm.listView, tag);
        }

        #endregion

        private void ShowFolders(TreeNode e, ListView x, int TagHistory)
        {
            // Runs only on the list tab. The node is rebuilt with one blank child so Expand raises
            // AfterExpand, which sets Tag 1 and, because tab 1 is active, starts no tree scan.
            // addFolderToView needs that Tag.
            if (mainForm.tabControl.SelectedIndex == 1)
            {
                tag = TagHistory;
                treeN = e;
                e.Collapse();
                e.Nodes.Clear();
                e.Nodes.Add("");
                e.Expand();
                
                // The parent entry is listed only below the root.
                if (e.Parent != null)
                    AddFile("..", "", "", "", TagHistory, false);

                ThreadFolderScaner fodscan = new ThreadFolderScaner();
                fodscan.addFolder = addFolderToView;
                fodscan.exit += startAddFiles;
                fodscan.exit += thProvider.StopThread;
                Thread th = fodscan.Prepear(e, GetPatch(e), "",0);
                thProvider.AddFolderScaner(th);
                th.Priority = ThreadPriority.Normal;
            }
        }

        private void ShowFiles(TreeNode e, ListView x, int TagHistory)
        {
            // One file scanner starts for each sub-filter that FolderScaner.GetSubfilters returns,
            // and all of them are stamped with the same generation.
            if (Filter.Length > 0)
            {
                foreach (string z in FolderScaner.GetSubfilters(Filter))
                {
                    ThreadFileScaner k = new ThreadFileScaner();
                    k.exit = new ThreadExecutor.ThreadExit(thProvider.StopThread);
                    thProvider.AddFileScaner(k.Prepear(x, this.GetPatch(e), z, TagHistory));
                }
            }
            else
            {
                ThreadFileScaner ex = new ThreadFileScaner();
                ex.exit = new ThreadExecutor.ThreadExit(thProvider.StopThread);
                thProvider.AddFileScaner(ex.Prepear(x, this.GetPatch(e), this.Filter, TagHistory));
            }
        }

        private void ShowElements(TreeNode e, ListView x, int TagHistory)
        {
            // Directory mode scans folders first and files after; otherwise only files are
            // scanned.
            if (ShowDirectoryInList)
            {
                ShowFolders(e, x, TagHistory);
            }
            else
            {
                ShowFiles(e, x, TagHistory);
            }
        }
        
        private delegate void DShow(bool visible);

        private void _ShowListView(bool visible)
        {
            if (visible)
                Cursor.Current = Cursors.Default;
            else 
                Cursor.Current = Cursors.WaitCursor;
                
            mainForm.listView.Visible = visible;
        }

        DShow ShowListViewOnWindow;

        /// <summary>
        /// Goes through Invoke so it can also be called from threads other than the form's own, as
        /// RunUpdateFile can be through the RunUpdate hook.
        /// </summary>
        private void ShowListView(bool visible)
        {
            ShowListViewOnWindow = new DShow(_ShowListView);
            mainForm.Invoke(ShowListViewOnWindow, new object[] {visible});
        }

        /// <summary>
        /// Shows the list again and starts an icon updater for path; its results arrive through
        /// UpdatingFile.
        /// </summary>
        private void RunUpdateFile(string path)
        {
            ShowListView(true);

            ThreadFileUpdater q = new ThreadFileUpdater();
            q.exit = new ThreadExecutor.ThreadExit(thProvider.StopThread);
            thProvider.AddFileScaner(q.Prepear(mainForm.listView, path, "", 0));
        }

        /// <summary>
        /// Lists the files of the currently selected node under the current generation.
        /// </summary>
        private void StartAddFile(Thread th)
        {
            ShowFiles(mainForm.treeView.SelectedNode, mainForm.listView, (int)mainForm.listView.Tag);
        }

        #region expand folder

        private void Expand(Form f, TreeNode e)
        {
            // Tree scans run only on the tree tab; on the list tab, ShowFolders starts its own
            // scan.
            if (mainForm.tabControl.SelectedIndex == 0)
            {
                ThreadFolderScaner x0 = new ThreadFolderScaner();
                x0.addFolder = AddFolder;
                x0.exit += thProvider.StopThread;
                thProvider.AddFolderScaner(x0.Prepear(e, GetPatch(e), "", 0));
            }
        }

        #endregion

        #region update folder

        private void UpdateFolder(Form f, TreeNode e)
        {
            // Its result reaches UpdatingFolder, which sets or clears the placeholder of a
            // collapsed node.
            ThreadFolderSubdir x0 = new ThreadFolderSubdir();
            x0.exit = thProvider.StopThread;
            thProvider.AddFolderScaner(x0.Prepear(e, GetPatch(e), "", 0));
        }

        #endregion

        #endregion views elements

        public void Dispose()
        {
            // Only the form is disposed here; Run stops the scanner threads.
            mainForm.Dispose();
        }
    }
}
