/*
 * A dialog that shows the device's activation code and takes a registration key. On load it
 * translates its controls, subscribes to the locker's ChangedRegisterInfo event and fills both
 * text boxes from the locker, and Dispose removes that handler again. The Activate menu item
 * passes the typed key to the locker's SetSerialKey and shows a message box, and the button
 * pressed there decides whether the dialog closes. Context menus copy, paste and clear the key
 * through the clipboard.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using EnvironmentConfig.DataValue;
using EnvironmentConfig.License;
using System.Diagnostics;



using l10n;





namespace CommonDialog.Activation
{
	/// <summary>
	/// Summary description for SerialKeyForm.
	/// </summary>
	public class SerialKeyForm : System.Windows.Forms.Form
	{ 
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;
		private EnvironmentConfig.DataValue.ProductInfo suiteInfo;
		
		protected l10n.Localization localization;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.MenuItem menuItemOk;
        private StandartFooterPanel headTitlePanel;
		private System.Windows.Forms.TextBox tbSerialNumber;
        private ActivationController activationController;

		/// <summary>
		/// These message texts are shown by Register and marked for translation.
		/// </summary>
		[TranslatableItem]
		protected string RegisterTitle = "Registration";

		[TranslatableItem]
		protected string SuccessedRegisterMessage = "Product is successfully registered. Thank you!";

		[TranslatableItem]
		protected string FalledRegisterMessage = "Registration Key you entered is not valid.";

		/// <summary>
		/// The locker is dereferenced in OnLoad and Dispose, so it must not be null.
		/// </summary>
		public SerialKeyForm(EnvironmentConfig.DataValue.ProductInfo suiteInfo, EnvironmentConfig.License.ILocker locker, ActivationController activationController)
		{            
			this.suiteInfo = suiteInfo;
       		this.activationController = activationController;
			this.locker = locker;


			InitializeComponent();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// This runs outside the disposing check, so the handler is removed on both paths;
			// otherwise the locker's event would keep referencing this form and update disposed
			// controls.
			locker.ChangedRegisterInfo -= new ChangedRegisterInfoHandler(onChangedRegisterInfoHandler);
			if( disposing )
			{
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
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.menuItemOk = new System.Windows.Forms.MenuItem();
            this.tbSerialNumber = new System.Windows.Forms.TextBox();
            this.ctxMenuSerial = new System.Windows.Forms.ContextMenu();
            this.menuItemPasteFromClipboard = new System.Windows.Forms.MenuItem();
            this.menuItemCopySerialToClipBoard = new System.Windows.Forms.MenuItem();
            this.menuItemClear = new System.Windows.Forms.MenuItem();
            this.labelEnterRegKey = new System.Windows.Forms.Label();
            this.btnEditOwner = new System.Windows.Forms.Button();
            this.tbActivationCode = new System.Windows.Forms.TextBox();
            this.ctxMenuDeviceId = new System.Windows.Forms.ContextMenu();
            this.menuItemCopyToClipBoard = new System.Windows.Forms.MenuItem();
            this.labelDiscription = new System.Windows.Forms.Label();
            this.headTitlePanel = new CommonDialog.Activation.StandartFooterPanel();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            this.mainMenu1.MenuItems.Add(this.menuItemOk);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Back";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItemOk
            // 
            this.menuItemOk.Text = "Activate";
            this.menuItemOk.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // tbSerialNumber
            // 
            this.tbSerialNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSerialNumber.ContextMenu = this.ctxMenuSerial;
            this.tbSerialNumber.Location = new System.Drawing.Point(7, 133);
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.Size = new System.Drawing.Size(224, 21);
            this.tbSerialNumber.TabIndex = 40;
            // 
            // ctxMenuSerial
            // 
            this.ctxMenuSerial.MenuItems.Add(this.menuItemPasteFromClipboard);
            this.ctxMenuSerial.MenuItems.Add(this.menuItemCopySerialToClipBoard);
            this.ctxMenuSerial.MenuItems.Add(this.menuItemClear);
            // 
            // menuItemPasteFromClipboard
            // 
            this.menuItemPasteFromClipboard.Text = "Paste from clipboard";
            this.menuItemPasteFromClipboard.Click += new System.EventHandler(this.menuItemPasteSerial_Click);
            // 
            // menuItemCopySerialToClipBoard
            // 
            this.menuItemCopySerialToClipBoard.Text = "Copy to clipboard";
            this.menuItemCopySerialToClipBoard.Click += new System.EventHandler(this.menuItemCopySerial_Click);
            // 
            // menuItemClear
            // 
            this.menuItemClear.Text = "Clear";
            this.menuItemClear.Click += new System.EventHandler(this.menuItemClear_Click);
            // 
            // labelEnterRegKey
            // 
            this.labelEnterRegKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelEnterRegKey.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelEnterRegKey.Location = new System.Drawing.Point(8, 74);
            this.labelEnterRegKey.Name = "labelEnterRegKey";
            this.labelEnterRegKey.Size = new System.Drawing.Size(223, 56);
            this.labelEnterRegKey.Text = "After online purchasing  you will receive an email with your personal registratio" +
                "n key. Please enter it into the field below and press ‘Activate`:";
            // 
            // btnEditOwner
            // 
            this.btnEditOwner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditOwner.Location = new System.Drawing.Point(167, 46);
            this.btnEditOwner.Name = "btnEditOwner";
            this.btnEditOwner.Size = new System.Drawing.Size(64, 21);
            this.btnEditOwner.TabIndex = 39;
            this.btnEditOwner.Text = "Edit";
            this.btnEditOwner.Click += new System.EventHandler(this.btnEditOwner_Click_1);
            // 
            // tbActivationCode
            // 
            this.tbActivationCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbActivationCode.ContextMenu = this.ctxMenuDeviceId;
            this.tbActivationCode.Location = new System.Drawing.Point(8, 46);
            this.tbActivationCode.Name = "tbActivationCode";
            this.tbActivationCode.ReadOnly = true;
            this.tbActivationCode.Size = new System.Drawing.Size(153, 21);
            this.tbActivationCode.TabIndex = 38;
            // 
            // ctxMenuDeviceId
            // 
            this.ctxMenuDeviceId.MenuItems.Add(this.menuItemCopyToClipBoard);
            // 
            // menuItemCopyToClipBoard
            // 
            this.menuItemCopyToClipBoard.Text = "Copy to clipboard";
            this.menuItemCopyToClipBoard.Click += new System.EventHandler(this.menuItemCopyActiveCode_Click);
            // 
            // labelDiscription
            // 
            this.labelDiscription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDiscription.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelDiscription.Location = new System.Drawing.Point(8, 28);
            this.labelDiscription.Name = "labelDiscription";
            this.labelDiscription.Size = new System.Drawing.Size(228, 16);
            this.labelDiscription.Text = "Device Owner Name (DeviceID):";
            // 
            // headTitlePanel
            // 
            this.headTitlePanel.BackColor = System.Drawing.SystemColors.Window;
            this.headTitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headTitlePanel.LabelText = "Enter Your Key";
            this.headTitlePanel.Location = new System.Drawing.Point(0, 0);
            this.headTitlePanel.Name = "headTitlePanel";
            this.headTitlePanel.Size = new System.Drawing.Size(240, 25);
            this.headTitlePanel.TabIndex = 1;
            // 
            // SerialKeyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.tbSerialNumber);
            this.Controls.Add(this.labelEnterRegKey);
            this.Controls.Add(this.btnEditOwner);
            this.Controls.Add(this.tbActivationCode);
            this.Controls.Add(this.headTitlePanel);
            this.Controls.Add(this.labelDiscription);
            this.Menu = this.mainMenu1;
            this.Name = "SerialKeyForm";
            this.Text = "Registration";
            this.ResumeLayout(false);

        }
		#endregion


        protected override void OnLoad(EventArgs e)
        {
        	// Translation runs here rather than in the constructor, after InitializeComponent has
        	// set the default texts that it replaces.
        	localization = new Localization("SerialKeyForm", suiteInfo);
            localization.TranslateAllControls(this);
			
			locker.ChangedRegisterInfo += new ChangedRegisterInfoHandler(onChangedRegisterInfoHandler);

			// The boxes are filled before base.OnLoad raises the Load event.
			UpdateRegisterInfo();

			base.OnLoad(e);
        }

        public void onChangedRegisterInfoHandler(object sender, EventArgs evtArgs)
        {
        	UpdateRegisterInfo();
        }


		private void UpdateRegisterInfo()
		{
			// This overwrites whatever the user typed, so a register info change discards an
			// unsaved key.
			tbSerialNumber.Text = locker.GetSerialKey();
			this.tbActivationCode.Text = locker.ActivationKey;
			// The activation code is left highlighted so it is ready to copy.
			tbActivationCode.SelectAll();
		}

		private void Register()
		{
			bool bClose = false;
			// If the key is accepted, the form closes only when OK is pressed on the success box.
			// If it is rejected, pressing Cancel on the error box also closes it with OK. Any
			// other answer keeps the form open for another try.
			if(locker.SetSerialKey(tbSerialNumber.Text))
			{
				bClose = (MessageBoxHelper.ShowSuccessed(SuccessedRegisterMessage, RegisterTitle) == DialogResult.OK);
			}
			else
			{
				bClose = (MessageBoxHelper.ShowError(FalledRegisterMessage, RegisterTitle) == DialogResult.Cancel);
			}
			if(bClose)
			{
				// Setting DialogResult on a modal form closes it.
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Close Form
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemClose_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}



		private void btnEditOwner_Click_1(object sender, System.EventArgs e)
		{
			// The owner-name applet is started without waiting; the boxes refresh only when the
			// locker raises ChangedRegisterInfo.
			Process.Start("\\windows\\ctlpnl.exe", "cplmain.cpl,2");
		}

		private void menuItemCopyActiveCode_Click(object sender, System.EventArgs e)
		{
			// An empty code is skipped so the clipboard is not overwritten with nothing.
			if(!String.IsNullOrEmpty(this.tbActivationCode.Text))
				System.Windows.Forms.Clipboard.SetDataObject(this.tbActivationCode.Text);
		}

		private void menuItemPasteSerial_Click(object sender, System.EventArgs e)
		{
			IDataObject clipData = Clipboard.GetDataObject();
			if (clipData == null)
				return;

			// The as cast gives null for non-text data, so non-text or empty clipboard content
			// leaves the key unchanged.
			string textData = clipData.GetData(DataFormats.Text) as string;
			if (!String.IsNullOrEmpty(textData))
			{
				this.tbSerialNumber.Text = textData;
			}
		}

		private void menuItemCopySerial_Click(object sender, System.EventArgs e)
		{
			if(!String.IsNullOrEmpty(this.tbSerialNumber.Text))
				System.Windows.Forms.Clipboard.SetDataObject(this.tbSerialNumber.Text);
		}

		private void ctxMenuDeviceId_Popup(object sender, System.EventArgs e)
		{
			this.tbActivationCode.SelectAll();
		}

		private void menuItemClear_Click(object sender, System.EventArgs e)
		{
			this.tbSerialNumber.Text="";
		}



        /// <summary>
        /// The Activate item registers the key.
        /// </summary>
        private void menuItem2_Click(object sender, System.EventArgs e)
        {
         	Register();
        }

        /// <summary>
        /// The Back item closes the dialog with Cancel.
        /// </summary>
        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private System.Windows.Forms.TextBox tbActivationCode;
		private System.Windows.Forms.Label labelDiscription;
		private System.Windows.Forms.ContextMenu ctxMenuSerial;
		private System.Windows.Forms.MenuItem menuItemPasteFromClipboard;
		private System.Windows.Forms.MenuItem menuItemCopySerialToClipBoard;
		private System.Windows.Forms.MenuItem menuItemClear;
		private System.Windows.Forms.ContextMenu ctxMenuDeviceId;
		private System.Windows.Forms.MenuItem menuItemCopyToClipBoard;
		private System.Windows.Forms.Label labelEnterRegKey;
		private System.Windows.Forms.Button btnEditOwner;
		private ILocker locker;

	}
}
