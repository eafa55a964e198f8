/*
 * An about panel showing a suite's and a component's title, version and icon, a web link, a
 * language picker and registration, update and feedback buttons. Callers fill it through
 * UpdateSiteInfo, UpdateComponentInfo and UpdateLanuguageList. UpdateSiteInfo must come first,
 * because the language list is skipped while suite info or its language info is null, and the
 * component's web link is used only when the suite left it empty. The combo box lists one entry
 * per ProductLangInfo plus a trailing "other languages" entry. Choosing a language writes it into
 * the suite's language info and raises ChangedCurrentLanguage with the matching ProductLangInfo.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EnvironmentConfig.DataValue;

#region using CommonDialog.Activation

using CommonDialog.Activation;

#endregion using CommonDialog.Activation

#region using EnvironmentConfig.License

using EnvironmentConfig.License;

#endregion using EnvironmentConfig.License

namespace CommonDialog
{
    public class AboutControl : UserControl
    {
        
        #region ChangedCurrentLanguage

        /// <summary>
        /// Backing delegate for ChangedCurrentLanguage; the synchronized accessors lock on this
        /// instance while handlers are added or removed.
        /// </summary>
        private ChangedCurrentLanguageHandler changedCurrentLanguage;

        public event ChangedCurrentLanguageHandler ChangedCurrentLanguage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { changedCurrentLanguage += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { changedCurrentLanguage -= value; }
        }

        #endregion ChangedCurrentLanguage

        #region Variables

        public AboutControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by UpdateSiteInfo and read by the selection and button handlers, which dereference
        /// it without a null check, so it must be non-null before the user can interact.
        /// </summary>
        protected ProductInfo suiteInfo;
        protected ProductInfo componentInfo;

        protected Image imageIconSuite;
        protected Image imageIconComponent;
        protected ILocker _locker;


        /// <summary>
        /// Indexes match the combo box entries from zero, so SelectedIndex maps straight into this
        /// array; the trailing "other languages" entry has no element here.
        /// </summary>
        ProductLangInfo[] languageList;

        /// <summary>
        /// Text of the last combo entry; marked translatable so localization can replace it, and
        /// UpdateOtherLangCbItem copies the current value into the list.
        /// </summary>
        [l10n.TranslatableItem]
        protected String OtherLangCbItem = "Other languages...";

        #endregion Variables

        private void label3_ParentChanged(object sender, EventArgs e)
        {

        }

        #region Methods

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        public ILocker Locker
        {
            get { return _locker; }
            set
            {
                _locker = value;
            }
        }
        public String WebLink
        {
            get { return this.labelWebLink.Text; }
            set { this.labelWebLink.Text = value; }
        }

        /// <summary>
        /// Stores the argument even when null; in that case no label, icon or button changes. The
        /// extracted icon is disposed once converted, since only the image drawn on BackColor is
        /// kept. Each button stays visible only when its URL is non-empty.
        /// </summary>
        public void UpdateSiteInfo(ProductInfo suiteInfo)
        {
            this.suiteInfo = suiteInfo;

            if (suiteInfo != null)
            {
                this.SuiteTitle = suiteInfo.Title;
                this.SuiteVersion = suiteInfo.ComponentVersionDateToStr();
                if (!string.IsNullOrEmpty(suiteInfo.IconFilePath))
                {
                    Icon icon = PInvokeCS.Imaging.WinGDI.ExtractIconFromFile(suiteInfo.IconFilePath);
                    this.SuiteIcon = CreateImageFromIcon(icon, this.BackColor);
                    icon.Dispose();
                }
                this.WebLink = suiteInfo.WebLink;

                btnUpdate.Visible = !string.IsNullOrEmpty(suiteInfo.productOnlineInfo.UpdateUrl);
                btnRegister.Visible = !string.IsNullOrEmpty(suiteInfo.productOnlineInfo.OnlineRestoringKeyUrl);
                btnFeedback.Visible = !string.IsNullOrEmpty(suiteInfo.productOnlineInfo.FeedbackUrl);
            }
        }

        /// <summary>
        /// Uppercases only the first character, e.g. "english" becomes "E" + "nglish" = "English";
        /// null or empty input gives an empty string.
        /// </summary>
        protected String firstCharToUpperCase(String str)
        {
            if (string.IsNullOrEmpty(str)) return string.Empty;
            String ret = str.ToUpper().Substring(0, 1) + str.Substring(1, str.Length - 1);
            return ret;
        }
        /// <summary>
        /// Assumes UpdateLanuguageList has already added the trailing entry, which this overwrites
        /// with the current OtherLangCbItem text.
        /// </summary>
        public void UpdateOtherLangCbItem()
        {
            cbLanguages.Items[cbLanguages.Items.Count - 1] = OtherLangCbItem;
        }

        /// <summary>
        /// Appends to the existing items. The current language is matched case-insensitively; if
        /// nothing matches, current stays -1 and nothing is selected. When an entry is selected,
        /// setting SelectedIndex raises SelectedIndexChanged, so the handler below also runs here.
        /// </summary>
        public void UpdateLanuguageList(ProductLangInfo[] items)
        {
            if ((suiteInfo == null) || (suiteInfo.langInfo == null)) return;

            this.languageList = items;

            int index = -1;
            int current = -1;

            foreach (ProductLangInfo plang in languageList)
            {
                ++index;
                cbLanguages.Items.Add(firstCharToUpperCase(plang.CurrentLang));

                if (suiteInfo.langInfo.CurrentLang.ToLower() == plang.CurrentLang.ToLower())
                {
                    current = index;
                }
            }

            cbLanguages.Items.Add(OtherLangCbItem);
            cbLanguages.SelectedIndex = current;
        }

        /// <summary>
        /// A null argument clears title and version but leaves the icon as it was. The web link is
        /// taken from the component only when the suite did not set one.
        /// </summary>
        public void UpdateComponentInfo(ProductInfo componentInfo)
        {
            if (componentInfo != null)
            {
                this.ComponentTitle = componentInfo.Title;
                this.ComponentVersion = componentInfo.ComponentVersionDateToStr();

                if (!string.IsNullOrEmpty(componentInfo.IconFilePath))
                {
                    Icon icon = PInvokeCS.Imaging.WinGDI.ExtractIconFromFile(componentInfo.IconFilePath);
                    this.ComponentIcon = CreateImageFromIcon(icon, this.BackColor);
                    icon.Dispose();
                }
                if (string.IsNullOrEmpty(this.WebLink))
                {
                    this.WebLink = componentInfo.WebLink;
                }
            }
            else
            {
                this.ComponentTitle = "";
                this.ComponentVersion = "";
            }
        }

        protected Image CreateImageFromIcon(Icon ico, Color backColor)
        {
            return PInvokeCS.Imaging.WinGDI.CreateImageFromIcon(ico, backColor);
        }

        #endregion Methods

        #region Props
        public Image SuiteIcon { get { return this.pbSuiteIcon.Image; } set { this.pbSuiteIcon.Image = value; } }
        public String SuiteTitle { get { return this.labelSuiteTitle.Text; } set { this.labelSuiteTitle.Text = value; } }
        public String SuiteVersion { get { return this.labelSuiteVersion.Text; } set { this.labelSuiteVersion.Text = value; } }

        public Image ComponentIcon { get { return this.pbComponentIcon.Image; } set { this.pbComponentIcon.Image = value; } }
        public String ComponentTitle { get { return this.labelComponentTitle.Text; } set { this.labelComponentTitle.Text = value; } }
        public String ComponentVersion { get { return this.labelComponentVersion.Text; } set { this.labelComponentVersion.Text = value; } }

        #endregion Props
        #region Events
        
        private void labelWebLink_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://" + this.labelWebLink.Text, string.Empty);
        }

        /// <summary>
        /// The last entry is the "other languages" item and opens the download URL instead of
        /// changing language.
        /// </summary>
        private void cbLanguages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cbLanguages.SelectedIndex == this.cbLanguages.Items.Count - 1)
            {
                System.Diagnostics.Process.Start(suiteInfo.productOnlineInfo.DownloadLanguagesUrl, string.Empty);
            }
            else
            {
                // Compares case-sensitively against the capitalized combo text and, on a
                // difference, stores that capitalized text as the current language.
                if (suiteInfo.langInfo.CurrentLang == cbLanguages.Text) return;
                suiteInfo.langInfo.CurrentLang = cbLanguages.Text;
                ProductLangInfo plang = null;

                if (cbLanguages.SelectedIndex > -1)
                {
                    plang = languageList[cbLanguages.SelectedIndex];
                }

                // No ProductLangInfo means no selection, so no event is raised.
                if (plang == null) return;

                if (changedCurrentLanguage != null)
                {
                    changedCurrentLanguage(plang);
                }
                // Runs after the event so that text re-translated by a language handler appears in
                // the trailing entry.
                UpdateOtherLangCbItem();
            }

        }

        private void labelCheckForUpdate_Click(object sender, EventArgs e)
        {
            UpdaterProject.Updater.ShowUpdateForm(suiteInfo);
        }

        /// <summary>
        /// Refuses to open registration without a Locker. The form is disposed in the finally block
        /// even if ShowDialog throws.
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            if(Locker == null)
            {
                throw new Exception("LicenseManager Must Be Defined");
            }

            RegistrationForm frmReg = null;

                try
                {
                    frmReg = new RegistrationForm(suiteInfo, Locker);
                    frmReg.ShowDialog();
                }
                finally
                {
                    if (frmReg != null)
                        frmReg.Dispose();
                }

        }

        private void btnFeedback_Click(object sender, EventArgs e)
        {
            FeedbackForm.ShowFeedback(suiteInfo);
        }

        #endregion Events

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private Panel panel1;
        private PictureBox pbSuiteIcon;
        private PictureBox pbComponentIcon;
        public Label labelSuiteVersion;
        public Label labelSuiteTitle;
        public Label labelCopyrights;
        public Label labelComponentVersion;
        public Label labelComponentTitle;
        public LinkLabel labelWebLink;
        private Button btnRegister;
        private Button btnUpdate;
        private Button btnFeedback;
        private Panel panelDown;
        public ComboBox cbLanguages;
        public Label labelSelectLanguage;

        /// <summary>
        /// Releases designer components only on explicit disposal, then lets the base class release
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the language picker sits in panelDown, which is docked to the bottom.
        /// The buttons start visible until UpdateSiteInfo hides those whose URL is missing.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutControl));
            this.panel1 = new Panel();
            this.labelSuiteVersion = new Label();
            this.labelSuiteTitle = new Label();
            this.pbSuiteIcon = new PictureBox();
            this.labelCopyrights = new Label();
            this.labelComponentVersion = new Label();
            this.labelComponentTitle = new Label();
            this.pbComponentIcon = new PictureBox();
            this.labelWebLink = new LinkLabel();
            this.btnRegister = new Button();
            this.btnUpdate = new Button();
            this.btnFeedback = new Button();
            this.panelDown = new Panel();
            this.cbLanguages = new ComboBox();
            this.labelSelectLanguage = new Label();
            this.panelDown.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panel1.BackColor = Color.FromArgb(255, 127, 0);
            this.panel1.Location = new Point(8, 42);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(224, 2);
            // 
            // labelSuiteVersion
            // 
            this.labelSuiteVersion.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelSuiteVersion.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.labelSuiteVersion.Location = new Point(46, 24);
            this.labelSuiteVersion.Name = "labelSuiteVersion";
            this.labelSuiteVersion.Size = new Size(186, 20);
            this.labelSuiteVersion.Text = "v 3.0 (2008.02.04)";
            // 
            // labelSuiteTitle
            // 
            this.labelSuiteTitle.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelSuiteTitle.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelSuiteTitle.ForeColor = Color.FromArgb(255, 127, 0);
            this.labelSuiteTitle.Location = new Point(46, 5);
            this.labelSuiteTitle.Name = "labelSuiteTitle";
            this.labelSuiteTitle.Size = new Size(186, 20);
            this.labelSuiteTitle.Text = "Touch Commander Suite";
            // 
            // pbSuiteIcon
            // 
            this.pbSuiteIcon.Image = ((Image)(resources.GetObject("pbSuiteIcon.Image")));
            this.pbSuiteIcon.Location = new Point(8, 5);
            this.pbSuiteIcon.Name = "pbSuiteIcon";
            this.pbSuiteIcon.Size = new Size(32, 32);
            // 
            // labelCopyrights
            // 
            this.labelCopyrights.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.labelCopyrights.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.labelCopyrights.Location = new Point(46, 88);
            this.labelCopyrights.Name = "labelCopyrights";
            this.labelCopyrights.Size = new Size(186, 18);
            this.labelCopyrights.Text = "Copyright © 2007-2008 Jalnovex";
            // 
            // labelComponentVersion
            // 
            this.labelComponentVersion.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelComponentVersion.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.labelComponentVersion.Location = new Point(46, 66);
            this.labelComponentVersion.Name = "labelComponentVersion";
            this.labelComponentVersion.Size = new Size(186, 20);
            // 
            // labelComponentTitle
            // 
            this.labelComponentTitle.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelComponentTitle.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelComponentTitle.Location = new Point(46, 47);
            this.labelComponentTitle.Name = "labelComponentTitle";
            this.labelComponentTitle.Size = new Size(186, 20);
            // 
            // pbComponentIcon
            // 
            this.pbComponentIcon.Location = new Point(8, 47);
            this.pbComponentIcon.Name = "pbComponentIcon";
            this.pbComponentIcon.Size = new Size(32, 32);
            // 
            // labelWebLink
            // 
            this.labelWebLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.labelWebLink.Location = new Point(46, 106);
            this.labelWebLink.Name = "labelWebLink";
            this.labelWebLink.Size = new Size(186, 16);
            this.labelWebLink.TabIndex = 10;
            this.labelWebLink.Text = "www.product-site.example";
            this.labelWebLink.Click += new EventHandler(this.labelWebLink_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnRegister.Location = new Point(63, 127);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new Size(169, 20);
            this.btnRegister.TabIndex = 32;
            this.btnRegister.Text = "Registration...";
            this.btnRegister.Click += new EventHandler(this.btnRegister_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnUpdate.Location = new Point(63, 154);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new Size(169, 20);
            this.btnUpdate.TabIndex = 43;
            this.btnUpdate.Text = "Check for updates...";
            this.btnUpdate.Click += new EventHandler(this.labelCheckForUpdate_Click);
            // 
            // btnFeedback
            // 
            this.btnFeedback.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnFeedback.Location = new Point(63, 180);
            this.btnFeedback.Name = "btnFeedback";
            this.btnFeedback.Size = new Size(169, 20);
            this.btnFeedback.TabIndex = 53;
            this.btnFeedback.Text = "Feedback...";
            this.btnFeedback.Click += new EventHandler(this.btnFeedback_Click);
            // 
            // panelDown
            // 
            this.panelDown.Controls.Add(this.cbLanguages);
            this.panelDown.Controls.Add(this.labelSelectLanguage);
            this.panelDown.Dock = DockStyle.Bottom;
            this.panelDown.Location = new Point(0, 243);
            this.panelDown.Name = "panelDown";
            this.panelDown.Size = new Size(240, 37);
            // 
            // cbLanguages
            // 
            this.cbLanguages.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.cbLanguages.Location = new Point(90, 4);
            this.cbLanguages.Name = "cbLanguages";
            this.cbLanguages.Size = new Size(142, 22);
            this.cbLanguages.TabIndex = 22;
            this.cbLanguages.SelectedIndexChanged += new EventHandler(this.cbLanguages_SelectedIndexChanged);
            // 
            // labelSelectLanguage
            // 
            this.labelSelectLanguage.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelSelectLanguage.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.labelSelectLanguage.Location = new Point(8, 10);
            this.labelSelectLanguage.Name = "labelSelectLanguage";
            this.labelSelectLanguage.Size = new Size(76, 16);
            this.labelSelectLanguage.Text = "Language:";
            // 
            // AboutControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.panelDown);
            this.Controls.Add(this.btnFeedback);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.labelWebLink);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelSuiteTitle);
            this.Controls.Add(this.pbSuiteIcon);
            this.Controls.Add(this.labelCopyrights);
            this.Controls.Add(this.labelComponentVersion);
            this.Controls.Add(this.labelComponentTitle);
            this.Controls.Add(this.pbComponentIcon);
            this.Controls.Add(this.labelSuiteVersion);
            this.Name = "AboutControl";
            this.Size = new Size(240, 280);
            this.panelDown.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
