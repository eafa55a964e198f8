using System;
using System.Drawing;
using System.Windows.Forms;
using CommonDialog.Activation;
using EnvironmentConfig;
using EnvironmentConfig.DataValue;
using HTTPUtils.Provider;
using l10n;

namespace CommonDialog
{
    /// <summary>
    /// Sends the user's message with the product's details to FeedbackUrl, whose reply
    /// "status=processed" means it arrived.
    /// </summary>
    public class FeedbackForm : Form
    {
        [TranslatableItem]
        protected string ThanksMessage = "Your message has been sent. Thank you!";
        [TranslatableItem]
        protected string SendErrorMessage = "Your message could not be sent.";

        private ProductInfo productInfo;

        public static void ShowFeedback(ProductInfo productInfo)
        {
            using (FeedbackForm form = new FeedbackForm(productInfo))
                form.ShowDialog();
        }

        public FeedbackForm(ProductInfo productInfo)
        {
            this.productInfo = productInfo;
            InitializeComponent();
            Localization localization = new Localization("FeedbackForm", productInfo);
            localization.TranslateAllControls(this);
            localization.TryTranslate(this);
        }

        /// <summary>
        /// True when the server answered that it processed the message.
        /// </summary>
        internal bool Send()
        {
            Params prms = new Params();
            prms.addParam(new Param("email", tbEmail.Text));
            prms.addParam(new Param("message", tbMessage.Text));
            prms.addParam(new Param("title", productInfo.Title));
            ProductRequest.AddProductParams(prms, productInfo);
            return ProductRequest.PostProcessed(productInfo.productOnlineInfo.FeedbackUrl, prms);
        }

        private void menuItemSend_Click(object sender, EventArgs e)
        {
            if (Send())
            {
                MessageBoxHelper.ShowSuccessed(ThanksMessage, Text);
                Close();
            }
            else if (MessageBoxHelper.ShowError(SendErrorMessage, Text) == DialogResult.Cancel)
            {
                Close();
            }
        }

        private void tbMessage_TextChanged(object sender, EventArgs e)
        {
            menuItemSend.Enabled = tbMessage.Text.Length > 0;
        }

        #region Windows Form Designer generated code

        private MainMenu mainMenu;
        private MenuItem menuItemBack;
        internal MenuItem menuItemSend;
        private StandartFooterPanel headTitlePanel;
        private Label labelEmail;
        internal TextBox tbEmail;
        private Label labelMessage;
        internal TextBox tbMessage;

        private void InitializeComponent()
        {
            this.mainMenu = new MainMenu();
            this.menuItemBack = new MenuItem();
            this.menuItemSend = new MenuItem();
            this.headTitlePanel = new StandartFooterPanel();
            this.labelEmail = new Label();
            this.tbEmail = new TextBox();
            this.labelMessage = new Label();
            this.tbMessage = new TextBox();
            this.SuspendLayout();
            this.mainMenu.MenuItems.Add(this.menuItemBack);
            this.mainMenu.MenuItems.Add(this.menuItemSend);
            this.menuItemBack.Text = "Back";
            this.menuItemBack.Click += delegate { Close(); };
            this.menuItemSend.Text = "Send";
            this.menuItemSend.Enabled = false;
            this.menuItemSend.Click += new EventHandler(this.menuItemSend_Click);
            this.headTitlePanel.Dock = DockStyle.Top;
            this.headTitlePanel.LabelText = "Feedback";
            this.headTitlePanel.Name = "headTitlePanel";
            this.headTitlePanel.Size = new Size(240, 25);
            this.labelEmail.Location = new Point(8, 30);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new Size(224, 18);
            this.labelEmail.Text = "Your e-mail:";
            this.tbEmail.Location = new Point(8, 50);
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Size = new Size(224, 21);
            this.labelMessage.Location = new Point(8, 78);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(224, 18);
            this.labelMessage.Text = "Message:";
            this.tbMessage.Location = new Point(8, 98);
            this.tbMessage.Multiline = true;
            this.tbMessage.Name = "tbMessage";
            this.tbMessage.ScrollBars = ScrollBars.Vertical;
            this.tbMessage.Size = new Size(224, 160);
            this.tbMessage.TextChanged += new EventHandler(this.tbMessage_TextChanged);
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.tbMessage);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.tbEmail);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.headTitlePanel);
            this.Menu = this.mainMenu;
            this.Name = "FeedbackForm";
            this.Text = "Feedback";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
