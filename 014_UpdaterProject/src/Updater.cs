using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EnvironmentConfig;
using EnvironmentConfig.DataValue;
using HTTPUtils.Provider;
using l10n;

namespace UpdaterProject
{
    public class Updater
    {
        public static void ShowUpdateForm(ProductInfo productInfo)
        {
            ShowUpdateForm(productInfo, null);
        }

        /// <summary>
        /// Asks the update server whether a newer version than the product's exists; args, when
        /// given, go along with the request.
        /// </summary>
        public static void ShowUpdateForm(ProductInfo productInfo, string args)
        {
            using (UpdateForm form = new UpdateForm(productInfo, args))
                form.ShowDialog();
        }
    }

    /// <summary>
    /// Posts version, resellerId, releaseType, lang, components and args to UpdateUrl; the reply
    /// is "version=v" and "url=address" lines.
    /// </summary>
    internal class UpdateForm : Form
    {
        [TranslatableItem]
        protected string CheckingMessage = "Checking for updates...";
        [TranslatableItem]
        protected string AvailableMessage = "Version {0} is available";
        [TranslatableItem]
        protected string LatestMessage = "You have the latest version";
        [TranslatableItem]
        protected string ConnectionErrorMessage = "Cannot connect to the update server";

        private ProductInfo productInfo;
        private string args;
        private string downloadUrl;

        public UpdateForm(ProductInfo productInfo, string args)
        {
            this.productInfo = productInfo;
            this.args = args;
            InitializeComponent();
            Localization localization = new Localization("UpdateForm", productInfo);
            localization.TranslateAllControls(this);
            localization.TryTranslate(this);
            labelStatus.Text = CheckingMessage;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Refresh();
            CheckForUpdate();
        }

        /// <summary>
        /// Runs the request on this thread and shows its answer.
        /// </summary>
        internal void CheckForUpdate()
        {
            Params prms = new Params();
            ProductRequest.AddProductParams(prms, productInfo);
            prms.addParam(new Param("components", productInfo.Components != null ? string.Join(",", productInfo.Components.ToArray()) : ""));
            if (args != null)
                prms.addParam(new Param("args", args));

            Dictionary<string, string> reply = new Dictionary<string, string>();
            string text = ProductRequest.Post(productInfo.productOnlineInfo.UpdateUrl, prms);
            foreach (string line in (text ?? "").Split('\n'))
            {
                int pos = line.IndexOf('=');
                if (pos > 0)
                    reply[line.Substring(0, pos)] = line.Substring(pos + 1).Trim();
            }

            Version version;
            btnDownload.Visible = false;
            if (!reply.ContainsKey("version") || !Version.TryParse(reply["version"], out version))
            {
                // No answer, or one without a version, is told as the connection error.
                labelStatus.Text = ConnectionErrorMessage;
            }
            else if (productInfo.Version == null || version > productInfo.Version)
            {
                labelStatus.Text = string.Format(AvailableMessage, version);
                reply.TryGetValue("url", out downloadUrl);
                btnDownload.Visible = !string.IsNullOrEmpty(downloadUrl);
            }
            else
            {
                labelStatus.Text = LatestMessage;
            }
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://" + downloadUrl, string.Empty);
        }

        private void menuItemClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code

        private MainMenu mainMenu;
        private MenuItem menuItemClose;
        internal Label labelTitle;
        internal Label labelStatus;
        internal Button btnDownload;

        private void InitializeComponent()
        {
            this.mainMenu = new MainMenu();
            this.menuItemClose = new MenuItem();
            this.labelTitle = new Label();
            this.labelStatus = new Label();
            this.btnDownload = new Button();
            this.SuspendLayout();
            this.mainMenu.MenuItems.Add(this.menuItemClose);
            this.menuItemClose.Text = "Close";
            this.menuItemClose.Click += new EventHandler(this.menuItemClose_Click);
            this.labelTitle.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelTitle.Location = new Point(8, 8);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(224, 32);
            this.labelTitle.Text = productInfo.Title + " " + productInfo.ComponentVersionDateToStr();
            this.labelStatus.Location = new Point(8, 40);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(224, 40);
            this.btnDownload.Location = new Point(63, 90);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new Size(169, 24);
            this.btnDownload.Text = "Download";
            this.btnDownload.Visible = false;
            this.btnDownload.Click += new EventHandler(this.btnDownload_Click);
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.labelTitle);
            this.Menu = this.mainMenu;
            this.Name = "UpdateForm";
            this.Text = "Check for updates";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
