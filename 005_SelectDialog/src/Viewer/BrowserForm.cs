/*
 * The dialog's window: one tab holds the folder tree with a name box, and another holds the file
 * list with filter and view pickers, all built by InitializeComponent. The constructor translates
 * the controls and the public string fields, copies those strings into Shell.Local, and fills the
 * view picker in the order that cBxView_SelectedIndexChanged relies on. Most controls are public
 * fields, so code outside the form can fill and read them. The form's own handlers switch the list
 * view mode and move the name box above the on-screen keyboard.
 */
using System;
using System.Windows.Forms;
using System.IO;
using SelectDialog.Shell;
using PInvokeCS.Imaging;

namespace SelectDialog.Viewer
{
	public class BrowserForm : System.Windows.Forms.Form
	{

		/// <summary>
		/// Marked for the l10n translator; these values are the fallbacks used before translation,
		/// and the constructor copies them into Shell.Local.
		/// </summary>
		[l10n.TranslatableItem]
		public string strName = "Name";
			[l10n.TranslatableItem]
		public string strType = "Type";
			[l10n.TranslatableItem]
		public string strSize = "Size (Kb)";
			[l10n.TranslatableItem]
		public string strCreate = "Date Create";
			[l10n.TranslatableItem]
		public string strChange = "Date Change";
			[l10n.TranslatableItem]
		public string strFolder = "Folder";
			[l10n.TranslatableItem]
		public string strOverwrite = "File exists! Do you want overwrite it?";
			[l10n.TranslatableItem]
		public string strAttention = "Attention";
			[l10n.TranslatableItem]
		public string strOpen = "Open";
			[l10n.TranslatableItem]
		public string strSave = "Save as..";
			[l10n.TranslatableItem]
		public string strDetails = "Details";
			[l10n.TranslatableItem]
		public string strIcons = "Icons";
			[l10n.TranslatableItem]
		public string strList = "List";
			[l10n.TranslatableItem]
		public string strSmallDetails = "Details (small)";

		public BrowserForm()
		{
			InitializeComponent();
			
			l10n.Localization trans = new l10n.Localization("SelectDialog",TouchCommanderEnviromentConfig.TouchCommanderSuiteEnviroments.CreateSuiteInfo());
			
			trans.TranslateAllControls(this);
			// Must follow translation so that Shell.Local receives translated text, and must
			// precede the view items, which are read from Shell.Local.
			global::SelectDialog.Shell.Local.ChangeParam(this);
			// Added in the order Details, Icons, List, Details (small), matching indices 0 to 3 in
			// cBxView_SelectedIndexChanged.
			cBxView.Items.Add(global::SelectDialog.Shell.Local.strDetails);
			cBxView.Items.Add(global::SelectDialog.Shell.Local.strIcons);
			cBxView.Items.Add(global::SelectDialog.Shell.Local.strList);
			cBxView.Items.Add(global::SelectDialog.Shell.Local.strSmallDetails);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		
		#region Private members
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The input panel is not placed in components, so it is disposed here explicitly.
				inputPanel.Dispose();
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		/// 

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Each tab ends in a 30-pixel bottom-docked strip below a fill-docked view. The file list
		/// starts in Details view with Name and Size columns, matching the two checked items of its
		/// context menu.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.menuItemOK = new System.Windows.Forms.MenuItem();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabTreeView = new System.Windows.Forms.TabPage();
			this.panelTreeView = new System.Windows.Forms.Panel();
			this.treeView = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList();
			this.panelInputName = new System.Windows.Forms.Panel();
			this.cBxAddEx = new System.Windows.Forms.ComboBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tabFiles = new System.Windows.Forms.TabPage();
			this.panel1 = new System.Windows.Forms.Panel();
			this.listView = new System.Windows.Forms.ListView();
			this.FileName = new System.Windows.Forms.ColumnHeader();
			this.Size = new System.Windows.Forms.ColumnHeader();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemType = new System.Windows.Forms.MenuItem();
			this.menuItemSize = new System.Windows.Forms.MenuItem();
			this.menuItemCreate = new System.Windows.Forms.MenuItem();
			this.menuItemChanged = new System.Windows.Forms.MenuItem();
			this.fileImageList = new System.Windows.Forms.ImageList();
			this.panelFilter = new System.Windows.Forms.Panel();
			this.lblView = new System.Windows.Forms.Label();
			this.cBxView = new System.Windows.Forms.ComboBox();
			this.lblFilter = new System.Windows.Forms.Label();
			this.cBxFilter = new System.Windows.Forms.ComboBox();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.fileSmallImageList = new System.Windows.Forms.ImageList();
			this.tabControl.SuspendLayout();
			this.tabTreeView.SuspendLayout();
			this.panelTreeView.SuspendLayout();
			this.panelInputName.SuspendLayout();
			this.tabFiles.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panelFilter.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemCancel);
			this.mainMenu1.MenuItems.Add(this.menuItemOK);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = "Cancel";
			// 
			// menuItemOK
			// 
			this.menuItemOK.Text = "OK";
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabTreeView);
			this.tabControl.Controls.Add(this.tabFiles);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(240, 268);
			this.tabControl.TabIndex = 0;
			// 
			// tabTreeView
			// 
			this.tabTreeView.Controls.Add(this.panelTreeView);
			this.tabTreeView.Controls.Add(this.panelInputName);
			this.tabTreeView.Location = new System.Drawing.Point(0, 0);
			this.tabTreeView.Name = "tabTreeView";
			this.tabTreeView.Size = new System.Drawing.Size(240, 245);
			this.tabTreeView.Text = "Folders";
			// 
			// panelTreeView
			// 
			this.panelTreeView.Controls.Add(this.treeView);
			this.panelTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTreeView.Location = new System.Drawing.Point(0, 0);
			this.panelTreeView.Name = "panelTreeView";
			this.panelTreeView.Size = new System.Drawing.Size(240, 215);
			// 
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.ImageIndex = 0;
			this.treeView.ImageList = this.imageList;
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.Name = "treeView";
			this.treeView.SelectedImageIndex = 0;
			this.treeView.Size = new System.Drawing.Size(240, 215);
			this.treeView.TabIndex = 1;
			this.treeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeExpand);
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// panelInputName
			// 
			this.panelInputName.Controls.Add(this.cBxAddEx);
			this.panelInputName.Controls.Add(this.txtName);
			this.panelInputName.Controls.Add(this.label1);
			this.panelInputName.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelInputName.Location = new System.Drawing.Point(0, 215);
			this.panelInputName.Name = "panelInputName";
			this.panelInputName.Size = new System.Drawing.Size(240, 30);
			// 
			// cBxAddEx
			// 
			this.cBxAddEx.Location = new System.Drawing.Point(189, 3);
			this.cBxAddEx.Name = "cBxAddEx";
			this.cBxAddEx.Size = new System.Drawing.Size(48, 22);
			this.cBxAddEx.TabIndex = 3;
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(42, 3);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(143, 21);
			this.txtName.TabIndex = 1;
			this.txtName.LostFocus += new System.EventHandler(this.txtName_LostFocus);
			this.txtName.GotFocus += new System.EventHandler(this.txtName_GotFocus);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(49, 21);
			this.label1.Text = "Name:";
			// 
			// tabFiles
			// 
			this.tabFiles.Controls.Add(this.panel1);
			this.tabFiles.Controls.Add(this.panelFilter);
			this.tabFiles.Location = new System.Drawing.Point(0, 0);
			this.tabFiles.Name = "tabFiles";
			this.tabFiles.Size = new System.Drawing.Size(240, 245);
			this.tabFiles.Text = "Files";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.listView);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 215);
			// 
			// listView
			// 
			this.listView.Columns.Add(this.FileName);
			this.listView.Columns.Add(this.Size);
			this.listView.ContextMenu = this.contextMenu;
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.LargeImageList = this.fileImageList;
			this.listView.Location = new System.Drawing.Point(0, 0);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(240, 215);
			this.listView.SmallImageList = this.fileImageList;
			this.listView.TabIndex = 1;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemActivate += new System.EventHandler(this.listView_ItemActivate);
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			// 
			// FileName
			// 
			this.FileName.Text = "File Name";
			this.FileName.Width = 160;
			// 
			// Size
			// 
			this.Size.Text = "Size (Kb)";
			this.Size.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Size.Width = 63;
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.Add(this.menuItem2);
			this.contextMenu.MenuItems.Add(this.menuItemType);
			this.contextMenu.MenuItems.Add(this.menuItemSize);
			this.contextMenu.MenuItems.Add(this.menuItemCreate);
			this.contextMenu.MenuItems.Add(this.menuItemChanged);
			this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
			// 
			// menuItem2
			// 
			this.menuItem2.Checked = true;
			this.menuItem2.Enabled = false;
			this.menuItem2.Text = "Name";
			// 
			// menuItemType
			// 
			this.menuItemType.Text = "Type";
			// 
			// menuItemSize
			// 
			this.menuItemSize.Checked = true;
			this.menuItemSize.Text = "Size";
			// 
			// menuItemCreate
			// 
			this.menuItemCreate.Text = "Date Create";
			// 
			// menuItemChanged
			// 
			this.menuItemChanged.Text = "Date Change";
			// 
			// fileImageList
			// 
			this.fileImageList.ImageSize = new System.Drawing.Size(32, 32);
			// 
			// panelFilter
			// 
			this.panelFilter.Controls.Add(this.lblView);
			this.panelFilter.Controls.Add(this.cBxView);
			this.panelFilter.Controls.Add(this.lblFilter);
			this.panelFilter.Controls.Add(this.cBxFilter);
			this.panelFilter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelFilter.Location = new System.Drawing.Point(0, 215);
			this.panelFilter.Name = "panelFilter";
			this.panelFilter.Size = new System.Drawing.Size(240, 30);
			// 
			// lblView
			// 
			this.lblView.Location = new System.Drawing.Point(135, 5);
			this.lblView.Name = "lblView";
			this.lblView.Size = new System.Drawing.Size(36, 20);
			this.lblView.Text = "View:";
			// 
			// cBxView
			// 
			this.cBxView.Location = new System.Drawing.Point(173, 3);
			this.cBxView.Name = "cBxView";
			this.cBxView.Size = new System.Drawing.Size(60, 22);
			this.cBxView.TabIndex = 2;
			this.cBxView.SelectedIndexChanged += new System.EventHandler(this.cBxView_SelectedIndexChanged);
			// 
			// lblFilter
			// 
			this.lblFilter.Location = new System.Drawing.Point(4, 5);
			this.lblFilter.Name = "lblFilter";
			this.lblFilter.Size = new System.Drawing.Size(36, 20);
			this.lblFilter.Text = "Filter:";
			// 
			// cBxFilter
			// 
			this.cBxFilter.Location = new System.Drawing.Point(42, 3);
			this.cBxFilter.Name = "cBxFilter";
			this.cBxFilter.Size = new System.Drawing.Size(85, 22);
			this.cBxFilter.TabIndex = 0;
			// 
			// inputPanel
			// 
			this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
			// 
			// fileSmallImageList
			// 
			this.fileSmallImageList.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// BrowserForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.tabControl);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "BrowserForm";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BrowserForm_KeyDown);
			this.tabControl.ResumeLayout(false);
			this.tabTreeView.ResumeLayout(false);
			this.panelTreeView.ResumeLayout(false);
			this.panelInputName.ResumeLayout(false);
			this.tabFiles.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panelFilter.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		private void button1_Click_1(object sender, System.EventArgs e)
		{
			this.panelInputName.Visible = ! this.panelInputName.Visible;
		}

		private void BrowserForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case System.Windows.Forms.Keys.Up :
					break;
				case System.Windows.Forms.Keys.Down :
					break;
				case System.Windows.Forms.Keys.Enter:
					break;
				case System.Windows.Forms.Keys.Left :
					break;
				case System.Windows.Forms.Keys.Right :
					break;
			}
		}

		#region Custom fields private
		private System.Windows.Forms.MainMenu mainMenu1;
		public System.Windows.Forms.TabPage tabTreeView;
		public System.Windows.Forms.TabPage tabFiles;
		public System.Windows.Forms.MenuItem menuItemCancel;
		public System.Windows.Forms.MenuItem menuItemOK;
		public System.Windows.Forms.TabControl tabControl;
		public System.Windows.Forms.ImageList fileImageList;
		public System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Panel panelTreeView;
		public System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.Label label1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.Panel panelFilter;
		private System.Windows.Forms.Label lblView;
		private System.Windows.Forms.Label lblFilter;
		public System.Windows.Forms.ComboBox cBxView;
		public System.Windows.Forms.ComboBox cBxFilter;
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader FileName;
		private System.Windows.Forms.ColumnHeader Size;
		public System.Windows.Forms.Panel panelInputName;
		public System.Windows.Forms.ComboBox cBxAddEx;
		public System.Windows.Forms.TextBox txtName;
		public System.Windows.Forms.ImageList fileSmallImageList;
		private System.Windows.Forms.MenuItem menuItem2;
		public System.Windows.Forms.ContextMenu contextMenu;
		public System.Windows.Forms.MenuItem menuItemType;
		public System.Windows.Forms.MenuItem menuItemSize;
		public System.Windows.Forms.MenuItem menuItemCreate;
		public System.Windows.Forms.MenuItem menuItemChanged;
		#endregion

		#region Private functions

		private void txtName_GotFocus(object sender, System.EventArgs e)
		{
			// Shows the soft keyboard only while the name box has focus; txtName_LostFocus hides
			// it again.
			inputPanel.Enabled = true;
		}

		private void txtName_LostFocus(object sender, System.EventArgs e)
		{
			inputPanel.Enabled = false;
		}

		private void inputPanel_EnabledChanged(object sender, System.EventArgs e)
		{
			// When the keyboard hides, the strip returns to its design height of 30. While the
			// keyboard shows, the bottom-docked strip grows to the keyboard's height plus 5, so
			// the name box at its top stays above the keyboard.
			if(!inputPanel.Enabled) 
			{
				panelInputName.Height = 30;
			}
			else
			{
				panelInputName.Height = inputPanel.Bounds.Height + 5;	
			}
		}

		private void cBxView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 is Details with 32-pixel icons and the context menu, 1 is large icons, 2 is
			// the small-icon view still using the 32-pixel list, and 3 is Details with 16-pixel
			// icons. Both icon views drop the context menu.
			if(cBxView.SelectedIndex == 0)
			{
				listView.View = System.Windows.Forms.View.Details;
				listView.SmallImageList = fileImageList;
				listView.ContextMenu = contextMenu;
			}
			if(cBxView.SelectedIndex == 1)
			{
				listView.View = System.Windows.Forms.View.LargeIcon;
				listView.ContextMenu = null;
			}
			if(cBxView.SelectedIndex == 2)
			{
				listView.View = System.Windows.Forms.View.SmallIcon;
				listView.SmallImageList = fileImageList;
				listView.ContextMenu = null;
			}
			if(cBxView.SelectedIndex == 3)
			{
				listView.View = System.Windows.Forms.View.Details;
				listView.SmallImageList = fileSmallImageList;
				listView.ContextMenu = contextMenu;
			}
		}

		private void listView_ItemActivate(object sender, System.EventArgs e)
		{
		}

		private void treeView_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
		}

		private void contextMenu_Popup(object sender, System.EventArgs e)
		{
		}

		#endregion

		private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}
	
		#endregion
	}
}
