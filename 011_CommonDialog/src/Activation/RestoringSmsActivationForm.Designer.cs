namespace CommonDialog.Activation
{
    partial class RestoringSmsActivationForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemActivate;
        private System.Windows.Forms.ComboBox cbCountryCodes;
        private System.Windows.Forms.TextBox tbPhone;
        private System.Windows.Forms.Label labelCountry;
        private System.Windows.Forms.PictureBox pbStatus;
        private System.Windows.Forms.Label labelStatusLabel;
        private System.Windows.Forms.ImageList imageListIcons;
        private System.Windows.Forms.Timer animationTimer;
        private System.Windows.Forms.ImageList imageListAnimation;
        private StandartFooterPanel headTitlePanel;
        private System.Windows.Forms.ComboBox cbCountries;
        private System.Windows.Forms.Label labelPhoneNumberDescript;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestoringSmsActivationForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemActivate = new System.Windows.Forms.MenuItem();
            this.cbCountryCodes = new System.Windows.Forms.ComboBox();
            this.tbPhone = new System.Windows.Forms.TextBox();
            this.labelCountry = new System.Windows.Forms.Label();
            this.pbStatus = new System.Windows.Forms.PictureBox();
            this.labelStatusLabel = new System.Windows.Forms.Label();
            this.imageListIcons = new System.Windows.Forms.ImageList();
            this.animationTimer = new System.Windows.Forms.Timer();
            this.imageListAnimation = new System.Windows.Forms.ImageList();
            this.cbCountries = new System.Windows.Forms.ComboBox();
            this.labelPhoneNumberDescript = new System.Windows.Forms.Label();
            this.headTitlePanel = new StandartFooterPanel();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItemActivate);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Back";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItemActivate
            // 
            this.menuItemActivate.Text = "Restore";
            this.menuItemActivate.Click += new System.EventHandler(this.menuItemActivate_Click);
            // 
            // cbCountryCodes
            // 
            this.cbCountryCodes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cbCountryCodes.Location = new System.Drawing.Point(10, 149);
            this.cbCountryCodes.Name = "cbCountryCodes";
            this.cbCountryCodes.Size = new System.Drawing.Size(52, 22);
            this.cbCountryCodes.TabIndex = 0;
            this.cbCountryCodes.SelectedIndexChanged += new System.EventHandler(this.cbCountryCodes_SelectedIndexChanged);
            // 
            // tbPhone
            // 
            this.tbPhone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPhone.Location = new System.Drawing.Point(68, 149);
            this.tbPhone.MaxLength = 100;
            this.tbPhone.Name = "tbPhone";
            this.tbPhone.Size = new System.Drawing.Size(162, 21);
            this.tbPhone.TabIndex = 1;
            // 
            // labelCountry
            // 
            this.labelCountry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCountry.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelCountry.Location = new System.Drawing.Point(10, 28);
            this.labelCountry.Name = "labelCountry";
            this.labelCountry.Size = new System.Drawing.Size(220, 28);
            this.labelCountry.Text = "Your device should be connected to the Internet in order to use this form.";
            // 
            // pbStatus
            // 
            this.pbStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbStatus.Location = new System.Drawing.Point(101, 186);
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Size = new System.Drawing.Size(26, 26);
            // 
            // labelStatusLabel
            // 
            this.labelStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelStatusLabel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.labelStatusLabel.Location = new System.Drawing.Point(8, 230);
            this.labelStatusLabel.Name = "labelStatusLabel";
            this.labelStatusLabel.Size = new System.Drawing.Size(220, 36);
            this.labelStatusLabel.Text = "Warning! The key restores count is limited. After  exceeding the limit this feature will be locked at the activation server.";
            // 
            // imageListIcons
            // 
            this.imageListIcons.ImageSize = new System.Drawing.Size(25, 25);
            this.imageListIcons.Images.Clear();
            this.imageListIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageListIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            // 
            // animationTimer
            // 
            this.animationTimer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // imageListAnimation
            // 
            this.imageListAnimation.ImageSize = new System.Drawing.Size(25, 25);
            this.imageListAnimation.Images.Clear();
            this.imageListAnimation.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.imageListAnimation.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this.imageListAnimation.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this.imageListAnimation.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            this.imageListAnimation.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
            this.imageListAnimation.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
            this.imageListAnimation.Images.Add(((System.Drawing.Image)(resources.GetObject("resource8"))));
            this.imageListAnimation.Images.Add(((System.Drawing.Image)(resources.GetObject("resource9"))));
            // 
            // cbCountries
            // 
            this.cbCountries.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCountries.Location = new System.Drawing.Point(10, 120);
            this.cbCountries.Name = "cbCountries";
            this.cbCountries.Size = new System.Drawing.Size(220, 22);
            this.cbCountries.TabIndex = 6;
            this.cbCountries.SelectedIndexChanged += new System.EventHandler(this.cbCountries_SelectedIndexChanged);
            // 
            // labelPhoneNumberDescript
            // 
            this.labelPhoneNumberDescript.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPhoneNumberDescript.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelPhoneNumberDescript.Location = new System.Drawing.Point(10, 59);
            this.labelPhoneNumberDescript.Name = "labelPhoneNumberDescript";
            this.labelPhoneNumberDescript.Size = new System.Drawing.Size(220, 54);
            this.labelPhoneNumberDescript.Text = "Please enter your phone number with country code you activated software from and press the ‘Restore Activation’ button.";
            // 
            // headTitlePanel
            // 
            this.headTitlePanel.BackColor = System.Drawing.SystemColors.Window;
            this.headTitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headTitlePanel.LabelText = "Restore SMS Activation";
            this.headTitlePanel.Location = new System.Drawing.Point(0, 0);
            this.headTitlePanel.Name = "headTitlePanel";
            this.headTitlePanel.Size = new System.Drawing.Size(240, 25);
            this.headTitlePanel.TabIndex = 5;
            // 
            // RestoringSmsActivationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelPhoneNumberDescript);
            this.Controls.Add(this.cbCountries);
            this.Controls.Add(this.headTitlePanel);
            this.Controls.Add(this.labelStatusLabel);
            this.Controls.Add(this.pbStatus);
            this.Controls.Add(this.labelCountry);
            this.Controls.Add(this.tbPhone);
            this.Controls.Add(this.cbCountryCodes);
            this.Menu = this.mainMenu1;
            this.Name = "RestoringSmsActivationForm";
            this.Text = "Registration";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
