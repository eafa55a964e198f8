/*
 * Lets the user pick a country, an operator and a price tier from the locker's SMS activation
 * data, sends an activation SMS, and waits for the key to come back by SMS. The three combo boxes
 * form a cascade: each starts with a placeholder at index 0, so list index equals combo index
 * minus one. Changing one box's selection fills or clears the next through the
 * SelectedIndexChanged handlers. On load the form preselects a country from the current region and
 * an operator from the phone's network, then restores the last saved choices. When the waiter
 * reports the reply, the body becomes the serial key and the dialog closes with OK.
 */
namespace CommonDialog
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using CommonDialog.Activation;
    using EnvironmentConfig.DataValue;
    using EnvironmentConfig.License;
    using l10n;
    using Microsoft.Win32;
    using Microsoft.WindowsCE.Forms;
    using Microsoft.WindowsMobile.PocketOutlook;
    using Microsoft.WindowsMobile.Status;

    public class SmsActivationForm : Form
    {
        /// <summary>
        /// Registry location under HKEY_CURRENT_USER where StoreFieldValues saves the last chosen
        /// country, operator and short number, and where LoadFieldValues reads them back.
        /// </summary>
        protected const string FieldsStorageRootKeyPath = @"ControlPanel\Owner\TCSMS";
        protected const string CountryFieldsStorageKeyName = "Country";
        protected const string OperatorFieldsStorageKeyName = "Operator";
        protected const string ShortNumberFieldsStorageKeyName = "ShortNumber";
        protected static RegistryKey FieldsStorageHKEY = Registry.CurrentUser;

        #region Designer Components
        private MenuItem menuItemClose;
        private MenuItem menuItemActivate;
        private MainMenu mainMenu;
        /// <summary>
        /// Created in OnLoad and null before then, which is why HasSmsBeenWaiting,
        /// HasSmsBeenReserved and Dispose check it.
        /// </summary>
        protected SmsResponseWaiter smsWaiter;
        /// <summary>
        /// Kept in the same order as cbCountry's items after the placeholder, so countres[i]
        /// appears at combo index i + 1.
        /// </summary>
        protected List<Country> countres;

        private StandartFooterPanel headTitlePanel;

        protected ILocker locker;
        private Panel panelContents;
        private Label labelTerms;
        private LinkLabel linkLabelTerms;
        private Label labelPrice;
        private ComboBox cbPrice;
        private Label labelOperator;
        private ComboBox cbOperator;
        private Label labelCountry;
        private ComboBox cbCountry;
        private ProcessingViewControl processingViewControl;
        #endregion

        /// <summary>
        /// Only stores the dependencies; localization, the SMS waiter and the country list are set
        /// up in OnLoad.
        /// </summary>
        public SmsActivationForm(ILocker locker, ProductInfo suiteInfo)
        {
            this.locker = locker;
            this.suiteInfo = suiteInfo;
            this.InitializeComponent();
        }

        protected Localization localization;
        protected ProductInfo suiteInfo;

        [TranslatableItem]
        protected string ReadingSmsText = "Processing SMS...";
        [TranslatableItem]
        protected string SmsSendingText = "Sending SMS...";
        [TranslatableItem]
        protected string WaitingForSmsText = "Waiting SMS with the key";

        [TranslatableItem]
        protected string NotSelectedItemStr = "Press to choose...";

        [TranslatableItem]
        protected string EmptyOwnerMessage = "Owner name cant be empty. Please enter it.";
        [TranslatableItem]
        protected string TillStr = "till";

        [TranslatableItem]
        protected string NotReserverWariningText = "Warning! SMS with activation key still not received. Do you want to interrupt activation?";

        [TranslatableItem]
        protected string ReceiveSMSLaterText = "If you will receive SMS with activation key later, then please enter the key manually or restore the activation.";

        /// <summary>
        /// countres must be assigned before UILoadCountres, because setting the country index there
        /// fires cbCountry_SelectedIndexChanged, which reads countres. Saved values are applied
        /// last so they override the region and network preselection.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            localization = new Localization("SmsActivationForm", suiteInfo);
            localization.TranslateAllControls(this);

            this.ShowSuccessedMessage();

            smsWaiter = new SmsResponseWaiter(locker.SmsActivationInfo);
            smsWaiter.PurchasedSmsReserved += new PurchasedSmsReservedHandler(this.onPurchasedSmsReservedHandler);

            this.countres = LoadCountres();
            UILoadCountres();

            LoadFieldValues();
            base.OnLoad(e);
        }

        protected List<Country> LoadCountres()
        {
            List<Country> result = locker.SmsActivationInfo.GetCountries();
            return result;
        }

        /// <summary>
        /// The three selections are restored in order, each only if the previous one matched.
        /// Selecting a country is what fills the operator box, and selecting an operator is what
        /// fills the price box. A missing key or missing values leave the automatic preselection in
        /// place.
        /// </summary>
        private void LoadFieldValues()
        {
            string savedCountryName = string.Empty;
            string savedOperatorFrendlyName = string.Empty;
            string savedShortNumber = string.Empty;

            RegistryKey key = FieldsStorageHKEY.OpenSubKey(FieldsStorageRootKeyPath);
            if (key != null)
            {
                savedCountryName = key.GetValue(CountryFieldsStorageKeyName, String.Empty) as string;
                savedOperatorFrendlyName = key.GetValue(OperatorFieldsStorageKeyName, String.Empty) as string;
                savedShortNumber = key.GetValue(ShortNumberFieldsStorageKeyName, String.Empty) as string;
                key.Close();
            }

            if (this.SelectCountry(savedCountryName))
            {
                if (this.SelectOperator(savedOperatorFrendlyName))
                {
                    this.SelectShortnumber(savedShortNumber);
                }
            }
        }

        /// <summary>
        /// Searches the selected operator's list, so it runs only after SelectOperator succeeded;
        /// without that, SelectedOperator would return null.
        /// </summary>
        private bool SelectShortnumber(string shortNumberStr)
        {
            if (string.IsNullOrEmpty(shortNumberStr))
            {
                return false;
            }

            Operator detectedOperator = SelectedOperator();
            List<ShortNumber> numbersList = detectedOperator.ShortNumbers;

            for (int i = 0; i < numbersList.Count; i++)
            {
                ShortNumber shortNumber = numbersList[i];

                if (shortNumber.Number == shortNumberStr)
                {
                    cbPrice.SelectedIndex = i + 1;
                    return true;
                }
            }
            return false;
        }

        private bool SelectOperator(string operatorName)
        {
            if (string.IsNullOrEmpty(operatorName))
            {
                return false;
            }

            Country detectedCountry = this.SelectedCountry();
            List<Operator> operators = detectedCountry.Operators;

            for (int i = 0; i < operators.Count; i++)
            {
                Operator op = operators[i];

                if (op.FrendlyName == operatorName)
                {
                    cbOperator.SelectedIndex = i + 1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A match at list index i is selected as combo index i + 1 to skip the placeholder. Empty
        /// input or no match returns false and leaves the selection unchanged.
        /// </summary>
        private bool SelectCountry(string countryName)
        {
            if (string.IsNullOrEmpty(countryName))
            {
                return false;
            }

            for (int i = 0; i < countres.Count; i++)
            {
                Country country = countres[i];

                if (country.FrendlyName == countryName)
                {
                    cbCountry.SelectedIndex = i + 1;
                    return true;
                }
            }
            return false;
        }

        private static void SortCountres(List<Country> countres)
        {
            countres.Sort();
            foreach (var country in countres)
            {
                country.Operators.Sort();
                foreach (Operator op in country.Operators)
                {
                    op.ShortNumbers.Sort();
                }
            }
        }

        protected void UILoadCountres()
        {
            cbCountry.Items.Clear();
            int selected = 0;

            // Each country's FrendlyName is compared with the English name of the current
            // culture's region. If several match, the last one wins; if none match, the
            // placeholder stays selected.
            RegionInfo reg = new RegionInfo(CultureInfo.CurrentCulture.LCID);
            string currEngCountryName = reg.EnglishName;

            cbCountry.Items.Add(NotSelectedItemStr);

            foreach (var country in countres)
            {
                this.cbCountry.Items.Add(country.FrendlyName);
                if (country.FrendlyName == currEngCountryName)
                {
                    selected = cbCountry.Items.Count - 1;
                }
            }
            // Assigning the index raises cbCountry_SelectedIndexChanged, which fills or disables
            // the operator box.
            this.cbCountry.SelectedIndex = selected;
        }

        private void LoadOperators(Country country)
        {
            this.cbOperator.Visible = true;
            this.labelOperator.Visible = true;
            this.cbOperator.Enabled = true;
            // The network name reported by the phone is used to preselect the matching operator;
            // with no match, the placeholder at index 0 is chosen.
            string currentOperatorName = SystemState.PhoneOperatorName;

            int currOperatorIndex = 0;

            this.cbOperator.Items.Clear();
            int i = 0;
            cbOperator.BeginUpdate();

            cbOperator.Items.Add(NotSelectedItemStr);

            foreach (Operator oper in country.Operators)
            {
                cbOperator.Items.Add(oper.FrendlyName);
                if (oper.FrendlyName == currentOperatorName)
                {
                    currOperatorIndex = i + 1;
                }
                i++;
            }
            cbOperator.SelectedIndex = currOperatorIndex;
            cbOperator.EndUpdate();

            // When a country's only operator is named "any" in any letter case, there is nothing
            // to choose. The box and its label are hidden and that operator is selected, which
            // fills the price box.
            if (country.Operators.Count == 1)
            {
                if (country.Operators[0].FrendlyName.ToLower() == "any")
                {
                    cbOperator.Visible = false;
                    labelOperator.Visible = false;
                    cbOperator.SelectedIndex = 1;
                }
            }
        }

        private void LoadShortNumbers(Operator oper)
        {
            cbPrice.Enabled = true;
            this.cbPrice.Items.Clear();
            cbPrice.Items.Add(NotSelectedItemStr);
            float mostPaidItems = 0;
            int i = 1;
            this.cbPrice.BeginUpdate();

            foreach (ShortNumber snumber in oper.ShortNumbers)
            {
                float dayPriceConst = 0.04f;
                // The day count is the tier's Profed divided by 0.04, rounded up. For Profed 0.10,
                // the division truncates to 2 and the remainder of about 0.02 adds one, giving 3
                // days.
                int coutOfDays = (int)(snumber.Profed / dayPriceConst);
                if (snumber.Profed % dayPriceConst > 0)
                {
                    coutOfDays++;
                }

                // Days are counted from today, or from the subscription end when the locker is in
                // subscription state and that end is later, so the shown date is that end plus the
                // days.
                var untillDate = DateTime.Today;
                if (locker.IsSubscriptionState() && (locker.SubscriptionEndDateTime > untillDate))
                {
                    untillDate = locker.SubscriptionEndDateTime;
                }

                untillDate = untillDate.AddDays(coutOfDays);

                NumberFormatInfo currFormat = new NumberFormatInfo();
                currFormat.NumberDecimalDigits = 2;
                currFormat.CurrencySymbol = snumber.CurrencyFrendlyName + " ";

                // Each item reads like " +3 till <date>  ( <currency name> <price> ) ", with the
                // price formatted as currency to two decimals and the tier's currency name as the
                // symbol.
                this.cbPrice.Items.Add(" +" + coutOfDays + " " + TillStr + " " + untillDate.ToShortDateString() + "  ( " + snumber.Price.ToString("C", currFormat) + " ) ");

                if (mostPaidItems < snumber.Price)
                {
                    mostPaidItems = snumber.Price;
                }
                i++;
            }
            cbPrice.SelectedIndex = 0;

            // Two items means the placeholder plus one tier, so that tier is selected
            // automatically, which enables Activate through cbPrice_SelectedIndexChanged.
            if (cbPrice.Items.Count == 2)
            {
                cbPrice.SelectedIndex = 1;
            }

            this.cbPrice.EndUpdate();
        }

        /// <summary>
        /// The SMS waiter raises this when the reply arrives. The message body goes to the locker
        /// as the serial key, and setting DialogResult closes the modal dialog with OK.
        /// </summary>
        private void onPurchasedSmsReservedHandler(string phone, string smsBody)
        {
            string status = ReadingSmsText;
            UpdateSatusLabel(status);
            this.menuItemActivate.Enabled = true;
            locker.SetSerialKey(smsBody);
            this.ShowSuccessedMessage();

            DialogResult = DialogResult.OK;
        }

        private void UpdateSatusLabel(string status)
        {
            if (processingViewControl != null)
            {
                processingViewControl.UpdateStatusLabel(status);
            }
        }

        private void ShowSuccessedMessage()
        {
            stopWaitngAnimation();
        }

        private void cbCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            Country countryChoice = SelectedCountry();
            if (countryChoice == null)
            {
                this.DisableOperatorsOperators();
                return;
            }

            this.LoadOperators(countryChoice);
        }

        private void DisableOperatorsOperators()
        {
            this.cbOperator.Enabled = false;
            this.cbOperator.Items.Clear();
        }

        /// <summary>
        /// Returns null while the placeholder is selected or the box has no selection (index -1).
        /// </summary>
        private Country SelectedCountry()
        {
            if (this.cbCountry.SelectedIndex < 1)
            {
                return null;
            }
            return countres[this.cbCountry.SelectedIndex - 1];
        }

        private void cbOperator_SelectedIndexChanged(object sender, EventArgs e)
        {
            Operator operatorChoice = SelectedOperator();
            if (operatorChoice == null)
            {
                this.DisableShortNumbers();
                return;
            }

            this.LoadShortNumbers(operatorChoice);
        }

        /// <summary>
        /// An operator index above zero exists only after a country has been chosen, so
        /// SelectedCountry is expected to be non-null here.
        /// </summary>
        private Operator SelectedOperator()
        {
            if (this.cbOperator.SelectedIndex < 1)
            {
                return null;
            }

            Country countrtyChoice = SelectedCountry();
            return countrtyChoice.Operators[this.cbOperator.SelectedIndex - 1];
        }

        private void DisableShortNumbers()
        {
            this.cbPrice.Enabled = false;
            this.cbPrice.Items.Clear();
        }

        private void SendActivationReguest()
        {
           // Field values are saved first, so the choices persist even when the request stops at
           // the empty key check.
           this.StoreFieldValues();

            // Without an activation key, the user is told and, on OK, the control panel is
            // launched with the shown applet argument; no SMS is sent.
            if (string.IsNullOrEmpty(locker.ActivationKey))
            {
                DialogResult result = MessageBoxHelper.ShowQuestion(this.EmptyOwnerMessage, this.Text, MessageBoxButtons.OKCancel);

                if (result == DialogResult.OK)
                {
                    System.Diagnostics.Process.Start(@"\windows\ctlpnl.exe", @"cplmain.cpl,2");
                }

                return;
            }

            this.menuItemActivate.Enabled = false;
            // The key is URI-escaped and appended, after a space, to the tier's SMS body to form
            // the text sent to the short number.
            string customerId = Uri.EscapeDataString(locker.ActivationKey);
            ShortNumber shortNumber = this.SelectedShortNumber();

            this.startWaitngAnimation();

            UpdateSatusLabel(this.SmsSendingText);

            // Pumping messages around a short sleep lets the status text paint before the blocking
            // SMS send.
            Application.DoEvents();
            Thread.Sleep(50);
            Application.DoEvents();

            // The waiter is started before Send, so it is already active when a reply can arrive.
            smsWaiter.WaitPurchasedSms();

            try
            {
                SmsMessage sms = new SmsMessage(shortNumber.Number, shortNumber.SmsBody + " " + customerId);
                sms.Send();

                // After a successful send, the form stays in the waiting view until the waiter's
                // handler fires or the user presses Back.
                UpdateSatusLabel(WaitingForSmsText);
            }
            catch (SmsException eSMS)
            {
                // On a send failure the input panel returns. Cancel in the error box closes the
                // dialog; any other answer keeps it open for another try.
                this.stopWaitngAnimation();

                DialogResult result = MessageBoxHelper.ShowError(eSMS.Message);

                if (result == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Writes only the levels that are selected, nested in order; values for lower levels that
        /// are not selected keep whatever was stored before.
        /// </summary>
        private void StoreFieldValues()
        {
            var key = FieldsStorageHKEY.CreateSubKey(FieldsStorageRootKeyPath);
            if (key != null)
            {
                Country country = SelectedCountry();
                if (country != null)
                {
                    key.SetValue(CountryFieldsStorageKeyName, country.FrendlyName);
                    Operator op = SelectedOperator();
                    if (op != null)
                    {
                        key.SetValue(OperatorFieldsStorageKeyName, op.FrendlyName);
                        ShortNumber number = SelectedShortNumber();
                        if (number != null)
                        {
                            key.SetValue(ShortNumberFieldsStorageKeyName, number.Number);
                        }
                    }
                }
                key.Close();
            }
        }

        private void stopWaitngAnimation()
        {
            if (processingViewControl != null)
            {
                processingViewControl.StopAnimation();
                processingViewControl.Visible = false;
                panelContents.Visible = true;
            }
        }

        /// <summary>
        /// Polls HasStartedAnimation up to 11 times, sleeping 80 ms each time and pumping messages
        /// in between. It therefore waits at most about 880 ms before continuing anyway.
        /// </summary>
        private void startWaitngAnimation()
        {
            this.panelContents.Visible = false;
            this.processingViewControl.Dock = DockStyle.Fill;
            this.processingViewControl.Visible = true;
            this.processingViewControl.StartAnimation();

            Application.DoEvents();

            var i = 0;

            while (!this.processingViewControl.HasStartedAnimation)
            {
                Thread.Sleep(80);
                Application.DoEvents();

                i++;

                if (i > 10)
                {
                    break;
                }
            }

            Application.DoEvents();
        }

        /// <summary>
        /// Returns null unless both an operator and a tier past the placeholder are selected. Its
        /// result gates the Activate menu and supplies the number to text.
        /// </summary>
        protected ShortNumber SelectedShortNumber()
        {
            Operator currOperator = SelectedOperator();
            if (currOperator == null)
            {
                return null;
            }

            if (this.cbPrice.SelectedIndex < 1)
            {
                return null;
            }

            return currOperator.ShortNumbers[this.cbPrice.SelectedIndex - 1];
        }

        /// <summary>
        /// The waiter is disposed before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (smsWaiter != null)
            {
                smsWaiter.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemClose = new System.Windows.Forms.MenuItem();
            this.menuItemActivate = new System.Windows.Forms.MenuItem();
            this.panelContents = new System.Windows.Forms.Panel();
            this.labelTerms = new System.Windows.Forms.Label();
            this.linkLabelTerms = new System.Windows.Forms.LinkLabel();
            this.labelPrice = new System.Windows.Forms.Label();
            this.cbPrice = new System.Windows.Forms.ComboBox();
            this.labelOperator = new System.Windows.Forms.Label();
            this.cbOperator = new System.Windows.Forms.ComboBox();
            this.labelCountry = new System.Windows.Forms.Label();
            this.cbCountry = new System.Windows.Forms.ComboBox();
            this.processingViewControl = new global::CommonDialog.Activation.ProcessingViewControl();
            this.headTitlePanel = new global::CommonDialog.Activation.StandartFooterPanel();
            this.panelContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemClose);
            this.mainMenu.MenuItems.Add(this.menuItemActivate);
            // 
            // menuItemClose
            // 
            this.menuItemClose.Text = "Back";
            this.menuItemClose.Click += new System.EventHandler(this.menuItemClose_Click);
            // 
            // menuItemActivate
            // 
            this.menuItemActivate.Text = "Activate";
            this.menuItemActivate.Click += new System.EventHandler(this.menuItemActivate_Click);
            // 
            // panelContents
            // 
            this.panelContents.AutoScroll = true;
            this.panelContents.Controls.Add(this.labelTerms);
            this.panelContents.Controls.Add(this.linkLabelTerms);
            this.panelContents.Controls.Add(this.labelPrice);
            this.panelContents.Controls.Add(this.cbPrice);
            this.panelContents.Controls.Add(this.labelOperator);
            this.panelContents.Controls.Add(this.cbOperator);
            this.panelContents.Controls.Add(this.labelCountry);
            this.panelContents.Controls.Add(this.cbCountry);
            this.panelContents.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelContents.Location = new System.Drawing.Point(0, 25);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new System.Drawing.Size(240, 228);
            // 
            // labelTerms
            // 
            this.labelTerms.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelTerms.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelTerms.Location = new System.Drawing.Point(4, 147);
            this.labelTerms.Name = "labelTerms";
            this.labelTerms.Size = new System.Drawing.Size(233, 58);
            this.labelTerms.Text = "By pressing on the \"Activate\" button, you agree to be bound by terms and conditio" +
                "ns of the ";
            // 
            // linkLabelTerms
            // 
            this.linkLabelTerms.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.linkLabelTerms.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Underline);
            this.linkLabelTerms.Location = new System.Drawing.Point(4, 205);
            this.linkLabelTerms.Name = "linkLabelTerms";
            this.linkLabelTerms.Size = new System.Drawing.Size(233, 20);
            this.linkLabelTerms.TabIndex = 25;
            this.linkLabelTerms.Text = "End User License Agreement.";
            this.linkLabelTerms.Click += new EventHandler(this.linkLabelTerms_Click);
            // 
            // labelPrice
            // 
            this.labelPrice.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelPrice.Location = new System.Drawing.Point(3, 99);
            this.labelPrice.Name = "labelPrice";
            this.labelPrice.Size = new System.Drawing.Size(224, 17);
            this.labelPrice.Text = "Activate for (days):";
            // 
            // cbPrice
            // 
            this.cbPrice.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbPrice.Location = new System.Drawing.Point(3, 118);
            this.cbPrice.Name = "cbPrice";
            this.cbPrice.Size = new System.Drawing.Size(234, 22);
            this.cbPrice.TabIndex = 22;
            this.cbPrice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPrice.SelectedIndexChanged += new System.EventHandler(this.cbPrice_SelectedIndexChanged);
            // 
            // labelOperator
            // 
            this.labelOperator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelOperator.Location = new System.Drawing.Point(3, 52);
            this.labelOperator.Name = "labelOperator";
            this.labelOperator.Size = new System.Drawing.Size(224, 16);
            this.labelOperator.Text = "Mobile Operator:";
            // 
            // cbOperator
            // 
            this.cbOperator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbOperator.Location = new System.Drawing.Point(3, 71);
            this.cbOperator.Name = "cbOperator";
            this.cbOperator.Size = new System.Drawing.Size(234, 22);
            this.cbOperator.TabIndex = 23;
            this.cbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOperator.SelectedIndexChanged += new System.EventHandler(this.cbOperator_SelectedIndexChanged);
            // 
            // labelCountry
            // 
            this.labelCountry.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelCountry.Location = new System.Drawing.Point(3, 6);
            this.labelCountry.Name = "labelCountry";
            this.labelCountry.Size = new System.Drawing.Size(224, 16);
            this.labelCountry.Text = "Country:";
            // 
            // cbCountry
            // 
            this.cbCountry.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbCountry.Location = new System.Drawing.Point(3, 25);
            this.cbCountry.Name = "cbCountry";
            this.cbCountry.Size = new System.Drawing.Size(234, 22);
            this.cbCountry.TabIndex = 24;
            this.cbCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCountry.SelectedIndexChanged += new System.EventHandler(this.cbCountry_SelectedIndexChanged);
            // 
            // processingViewControl
            // 
            this.processingViewControl.BackColor = System.Drawing.SystemColors.Window;
            this.processingViewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.processingViewControl.Location = new System.Drawing.Point(0, 253);
            this.processingViewControl.Name = "processingViewControl";
            this.processingViewControl.Size = new System.Drawing.Size(240, 15);
            this.processingViewControl.TabIndex = 13;
            this.processingViewControl.Visible = false;
            // 
            // headTitlePanel
            this.headTitlePanel.BackColor = System.Drawing.SystemColors.Window;
            headTitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headTitlePanel.LabelText = "Extend Activation by SMS";
            this.headTitlePanel.Location = new System.Drawing.Point(0, 0);
            this.headTitlePanel.Name = "headTitlePanel";
            this.headTitlePanel.Size = new System.Drawing.Size(240, 25);
            headTitlePanel.TabIndex = 12;
            // 
            // SmsActivationForm
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.processingViewControl);
            this.Controls.Add(this.panelContents);
            this.Controls.Add(this.headTitlePanel);
            this.Menu = this.mainMenu;
            this.Name = "SmsActivationForm";
            this.Text = "Registration";
            this.panelContents.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private void menuItemClose_Click(object sender, EventArgs e)
        {
            // Warns only when waiting has started and no reply has been intercepted. No keeps the
            // form open; Yes shows a note about entering the key later and then closes with
            // Cancel, whatever that note returns.
            if (this.HasSmsBeenWaiting() && !this.HasSmsBeenReserved())
            {
                if (MessageBoxHelper.ShowWarining(NotReserverWariningText, this.Text, MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }

                MessageBoxHelper.ShowInformation(this.ReceiveSMSLaterText, this.Text, MessageBoxButtons.OKCancel);
            }

            DialogResult = DialogResult.Cancel;
        }

        private bool HasSmsBeenWaiting()
        {
            if (smsWaiter == null)
            {
                return false;
            }

            return smsWaiter.HasSmsBeenWaiting();
        }

        private bool HasSmsBeenReserved()
        {
            if (smsWaiter == null)
            {
                return false;
            }

            return smsWaiter.HasSmsBeenIntrecepted();
        }

        private void menuItemActivate_Click(object sender, EventArgs e)
        {
            SendActivationReguest();
        }

        private void linkLabelTerms_Click(object sender, EventArgs e)
        {
            ShowTermsAndConditionals();
        }

        private void ShowTermsAndConditionals()
        {
            Activation.TermsForm termsF = null;

            try
            {
                termsF = new Activation.TermsForm(suiteInfo);
                string installDir = string.Empty;
                // If the key or its InstallDir value is absent, installDir stays empty and
                // Path.Combine yields just "EULA.txt".
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\jalnovex\touchcommander");
                if (key != null)
                {
                    installDir = key.GetValue("InstallDir", string.Empty) as string;
                    key.Close();
                }
                string currEulaPath = Path.Combine(installDir, "EULA.txt");
                termsF.LoadUpdateTermsInfo(currEulaPath);
                termsF.ShowDialog();
            }
            finally
            {
                // The terms form is disposed even if loading the file or showing the form throws.
                if (termsF != null)
                {
                    termsF.Dispose();
                }
            }
        }

        private void cbPrice_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Activate is enabled only while a real tier, not the placeholder, is selected.
            menuItemActivate.Enabled = (SelectedShortNumber() != null);
        }

        /// <summary>
        /// Delegates the check to the locker's SMS activation info.
        /// </summary>
        internal bool IsAvailableSmsSending()
        {
            return locker.SmsActivationInfo.IsAvailableSmsSending();
        }
    }
}
