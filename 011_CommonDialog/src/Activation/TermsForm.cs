using System;
using System.IO;
using System.Windows.Forms;
using EnvironmentConfig.DataValue;

namespace CommonDialog.Activation
{
    /// <summary>
    /// Shows the licence terms read-only; Back closes.
    /// </summary>
    public class TermsForm : Form
    {
        private TextBox tbTerms = new TextBox();
        private MainMenu mainMenu = new MainMenu();
        private MenuItem menuItemBack = new MenuItem();

        public TermsForm(ProductInfo suiteInfo)
        {
            tbTerms.Multiline = true;
            tbTerms.ReadOnly = true;
            tbTerms.ScrollBars = ScrollBars.Vertical;
            tbTerms.Dock = DockStyle.Fill;
            menuItemBack.Text = "Back";
            menuItemBack.Click += delegate { Close(); };
            mainMenu.MenuItems.Add(menuItemBack);
            Menu = mainMenu;
            Controls.Add(tbTerms);
            ClientSize = new System.Drawing.Size(240, 268);
            Name = "TermsForm";
            Text = suiteInfo.Title;
        }

        /// <summary>
        /// Shows the file's text when the file exists.
        /// </summary>
        public void LoadUpdateTermsInfo(string path)
        {
            if (File.Exists(path))
                tbTerms.Text = File.ReadAllText(path).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }
    }
}
