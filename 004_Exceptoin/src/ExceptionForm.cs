using System;
using System.Drawing;
using System.Windows.Forms;
using EnvironmentConfig;
using EnvironmentConfig.DataValue;
using HTTPUtils.Provider;
using l10n;

namespace DialogException
{
    /// <summary>
    /// Shows an error report read-only; Send posts it with the product's details to
    /// ErrorNotifyUrl, whose reply "status=processed" means it arrived.
    /// </summary>
    public class ExceptionForm : Form
    {
        [TranslatableItem]
        protected string ThanksMessage = "The report has been sent. Thank you!";
        [TranslatableItem]
        protected string SendErrorMessage = "The report could not be sent.";

        private ProductInfo productInfo;

        public static void ShowException(ProductInfo productInfo, string report)
        {
            using (ExceptionForm form = new ExceptionForm(productInfo, report))
                form.ShowDialog();
        }

        public ExceptionForm(ProductInfo productInfo, string report)
        {
            this.productInfo = productInfo;
            // InitializeComponent reads productInfo.Title for the caption, so productInfo must be
            // set first.
            InitializeComponent();
            tbReport.Text = report;
            Localization localization = new Localization("ExceptionForm", productInfo);
            localization.TranslateAllControls(this);
            localization.TryTranslate(this);
        }

        /// <summary>
        /// True when the server answered that it processed the report.
        /// </summary>
        internal bool Send()
        {
            Params prms = new Params();
            prms.addParam(new Param("title", productInfo.Title));
            ProductRequest.AddProductParams(prms, productInfo);
            // The text box is read-only, so the report sent is the text the form was given.
            prms.addParam(new Param("report", tbReport.Text));
            // Runs on the UI thread, so the form does not respond until the post returns.
            return ProductRequest.PostProcessed(productInfo.productOnlineInfo.ErrorNotifyUrl, prms);
        }

        private void menuItemSend_Click(object sender, EventArgs e)
        {
            // Only a processed report closes the form; after a failure it stays open so Send can
            // be tried again.
            if (Send())
            {
                MessageBox.Show(ThanksMessage, Text);
                Close();
            }
            else
            {
                MessageBox.Show(SendErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        private void menuItemClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code

        private MainMenu mainMenu;
        private MenuItem menuItemClose;
        private MenuItem menuItemSend;
        private Label labelMessage;
        internal TextBox tbReport;

        private void InitializeComponent()
        {
            this.mainMenu = new MainMenu();
            this.menuItemClose = new MenuItem();
            this.menuItemSend = new MenuItem();
            this.labelMessage = new Label();
            this.tbReport = new TextBox();
            this.SuspendLayout();
            this.mainMenu.MenuItems.Add(this.menuItemClose);
            this.mainMenu.MenuItems.Add(this.menuItemSend);
            this.menuItemClose.Text = "Close";
            this.menuItemClose.Click += new EventHandler(this.menuItemClose_Click);
            this.menuItemSend.Text = "Send";
            this.menuItemSend.Click += new EventHandler(this.menuItemSend_Click);
            this.labelMessage.Location = new Point(8, 8);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(224, 36);
            this.labelMessage.Text = "An error occurred. Please send this report to help us fix it.";
            this.tbReport.Location = new Point(8, 48);
            this.tbReport.Multiline = true;
            this.tbReport.Name = "tbReport";
            this.tbReport.ReadOnly = true;
            this.tbReport.ScrollBars = ScrollBars.Both;
            this.tbReport.Size = new Size(224, 210);
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.tbReport);
            this.Controls.Add(this.labelMessage);
            this.Menu = this.mainMenu;
            this.Name = "ExceptionForm";
            this.Text = productInfo.Title;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
