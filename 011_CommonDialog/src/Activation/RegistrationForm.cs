using System;
using System.Drawing;
using System.Windows.Forms;
using EnvironmentConfig.DataValue;
using EnvironmentConfig.License;
using l10n;
using LicenseManager;

namespace CommonDialog.Activation
{
    /// <summary>
    /// The licence state in words, and the ways to register through one ActivationController.
    /// </summary>
    public class RegistrationForm : Form
    {
        [TranslatableItem]
        protected string TrialText = "Trial version: {0} days left";
        [TranslatableItem]
        protected string SubscriptionText = "Subscription till {0}";
        [TranslatableItem]
        protected string RegisteredText = "Registered: {0}";
        [TranslatableItem]
        protected string ExpiredText = "Not registered: the trial period has expired";

        private ProductInfo suiteInfo;
        private ILocker locker;
        private ActivationController controller;

        public RegistrationForm(ProductInfo suiteInfo, ILocker locker)
        {
            this.suiteInfo = suiteInfo;
            this.locker = locker;
            controller = new ActivationController(suiteInfo, locker);
            InitializeComponent();
            Localization localization = new Localization("RegistrationForm", suiteInfo);
            localization.TranslateAllControls(this);
            localization.TryTranslate(this);
            locker.ChangedRegisterInfo += new ChangedRegisterInfoHandler(onChangedRegisterInfo);
            UpdateState();
        }

        private void onChangedRegisterInfo(object sender, EventArgs e)
        {
            UpdateState();
        }

        internal void UpdateState()
        {
            switch (locker.LockerState)
            {
                case LicenseMode.NotRegistered:
                case LicenseMode.Expired:
                    labelState.Text = ExpiredText;
                    break;
                case LicenseMode.Evaluation:
                    labelState.Text = string.Format(TrialText, locker.TrialDaysCount());
                    break;
                case LicenseMode.Subscription:
                    labelState.Text = string.Format(SubscriptionText, locker.SubscriptionEndDateTime.ToShortDateString());
                    break;
                default:
                    labelState.Text = string.Format(RegisteredText, locker.LockerState);
                    break;
            }
        }

        private void btnEnterKey_Click(object sender, EventArgs e)
        {
            using (SerialKeyForm form = new SerialKeyForm(suiteInfo, locker, controller))
                form.ShowDialog();
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            if (controller.IsAvaliableSmsSending())
                controller.ExecSmsOrder();
            else
                controller.ExecOnlinePurchasing();
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            controller.ExecRestoringKey();
        }

        private void btnFree_Click(object sender, EventArgs e)
        {
            controller.ExecFreeRegistration();
        }

        protected override void Dispose(bool disposing)
        {
            locker.ChangedRegisterInfo -= new ChangedRegisterInfoHandler(onChangedRegisterInfo);
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private MainMenu mainMenu;
        private MenuItem menuItemBack;
        private StandartFooterPanel headTitlePanel;
        internal Label labelState;
        private Button btnEnterKey;
        private Button btnBuy;
        private Button btnRestore;
        private Button btnFree;

        private Button NewButton(string name, string text, int top, EventHandler click)
        {
            Button button = new Button();
            button.Location = new Point(8, top);
            button.Name = name;
            button.Size = new Size(224, 24);
            button.Text = text;
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.mainMenu = new MainMenu();
            this.menuItemBack = new MenuItem();
            this.headTitlePanel = new StandartFooterPanel();
            this.labelState = new Label();
            this.SuspendLayout();
            this.mainMenu.MenuItems.Add(this.menuItemBack);
            this.menuItemBack.Text = "Back";
            this.menuItemBack.Click += delegate { Close(); };
            this.headTitlePanel.Dock = DockStyle.Top;
            this.headTitlePanel.LabelText = "Registration";
            this.headTitlePanel.Name = "headTitlePanel";
            this.headTitlePanel.Size = new Size(240, 25);
            this.labelState.Location = new Point(8, 32);
            this.labelState.Name = "labelState";
            this.labelState.Size = new Size(224, 40);
            this.btnEnterKey = NewButton("btnEnterKey", "Enter key...", 80, new EventHandler(btnEnterKey_Click));
            this.btnBuy = NewButton("btnBuy", "Buy...", 110, new EventHandler(btnBuy_Click));
            this.btnRestore = NewButton("btnRestore", "Restore activation...", 140, new EventHandler(btnRestore_Click));
            this.btnFree = NewButton("btnFree", "Free registration", 170, new EventHandler(btnFree_Click));
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.labelState);
            this.Controls.Add(this.headTitlePanel);
            this.Menu = this.mainMenu;
            this.Name = "RegistrationForm";
            this.Text = "Registration";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
