/*
 * Lets the user restore an SMS-based activation by entering a country code and phone number,
 * sending them online, and showing the outcome on a status icon and label. On load it fills two
 * parallel combo boxes (country names and "+code" entries) from the locker's country list, then
 * pre-fills the number from the owner phone stored in the registry. Pressing the activate menu
 * item saves the typed number back to the registry, starts a looping icon animation and passes the
 * digits-only number with the locker's activation key to the online provider. The provider's
 * success, error and reject events are marshalled onto the UI thread, and each handler stops the
 * animation and shows a result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using l10n;

using EnvironmentConfig.DataValue;


using Microsoft.Win32;
using LicenseManager;

namespace CommonDialog.Activation
{
    public partial class RestoringSmsActivationForm : Form
    {
       
        [TranslatableItem]
        protected string ExpiredMessage = "Your activation is expired.";

        [TranslatableItem]
        protected string ExpiredQuestion = "Your activation is expired. Do you want to prolong the activation?";
       
        

        [TranslatableItem]
        protected string CantConnectMessage = "Application can not connect to server.";

        [TranslatableItem] 
        protected string CantFindPhoneMessage = "This Phone number is not registred in our customers' list.";

        [TranslatableItem] 
        protected string LockedPhoneMessage = "This Phone number was locked. You used this form too often. Please contact support.";

        [TranslatableItem]
        protected string PleaseWaitMessage = "Please wait...";

        [TranslatableItem]
        protected string okCaption = "Ok";

        [TranslatableItem]
        protected string SuccessedActivcationMessage = "TC has been registered successfully";



        [TranslatableItem] 
        protected string invalidPhoneMessage = "wrong phone number";

        /// <summary>
        /// Product data used for localization and for the restore URL handed to the provider.
        /// </summary>
        protected ProductInfo suiteInfo;
        /// <summary>
        /// License state holder: supplies the country list and activation key, receives the serial
        /// and reports whether the product is unlocked.
        /// </summary>
        protected EnvironmentConfig.License.ILocker locker;
        private ProductOnlineActivationProvider productOnlineActivationProvider;
        
        /// <summary>
        /// Set by postException for unexpected failures so the code that showed this form can
        /// inspect it afterwards; stays null otherwise.
        /// </summary>
        public System.Exception BreakedException;

        /// <summary>
        /// Index of the next frame in imageListAnimation; reset to 0 whenever a request starts.
        /// </summary>
        protected int animationIndex;

        protected l10n.Localization localization;
      
        /// <summary>
        /// Country list from the locker; its order defines the item indexes of both combo boxes, so
        /// index i in either box refers to countres[i].
        /// </summary>
        protected List<EnvironmentConfig.DataValue.Country> countres;
      
        public RestoringSmsActivationForm(ProductInfo suiteInfo, EnvironmentConfig.License.ILocker locker)
        {
            this.suiteInfo = suiteInfo;
            this.locker = locker;
            string url = suiteInfo.productOnlineInfo.OnlineRestoringKeyUrl;
            // The provider uses the "sms" mode with the restoring URL; its three events are wired
            // before InitializeComponent and unwired in Dispose.
            productOnlineActivationProvider = new ProductOnlineActivationProvider("sms", url, suiteInfo);
            productOnlineActivationProvider.SuccessedActivation += onSuccessedOnlineActivatonHandlerThreadSafe;
            productOnlineActivationProvider.ActivationError += new ActivationErrorHandler(onActivationErrorHandlerThreadSafe);
            productOnlineActivationProvider.ActivationRejected += OnActivationRejectedHandlerThreadSafe;
            InitializeComponent();
        }

        #region Events Handlers
        protected override void OnLoad(EventArgs e)
        {
            localization = new Localization("RestoringSmsActivationForm", suiteInfo);
            localization.TranslateAllControls(this);

            // Countries must be loaded before LoadPhoneNumber, because SelectCountryByCode
            // searches this list and sets a combo index that must already exist.
            countres = locker.SmsActivationInfo.GetCountries();

            
            LoadCountres();
            LoadPhoneNumber();
            base.OnLoad(e);
        }

        private bool IsRegistered()
        {
            return locker.IsUnLocked() && locker.IsSubscriptionState();
        }
       
        private void LoadPhoneNumber()
        {
            // Example: a stored owner phone "+1 (555) 123-4567" becomes "15551234567" (11 digits).
            string phone = RemoveNonNumbers(GetOwnerPhone());
            if (string.IsNullOrEmpty(phone)) 
                return;

            // Numbers shorter than 10 digits leave the phone box and country selection as they
            // are.
            if (phone.Length < 10)
                return;

            string numberPart = string.Empty;
            // The last 10 digits are taken as the local number; for "15551234567" that is
            // "5551234567", leaving "1" as the country code.
            numberPart = phone.Substring(phone.Length - 10);

            string codepart = phone.Substring(0, phone.Length - numberPart.Length);
            // With exactly 10 digits the code part is empty, so code is 0 and no country is
            // selected from the phone.
            int code = codepart.Length > 0 ? int.Parse(codepart) : 0;

            tbPhone.Text = numberPart;
            if(code > 0)
                SelectCountryByCode(code);
        }

        /// <summary>
        /// Selects the first country whose numeric Code matches; if none matches, the current
        /// selection is left unchanged. Setting cbCountries.SelectedIndex also moves cbCountryCodes
        /// through the sync handler.
        /// </summary>
        private void SelectCountryByCode(int code)
        {
            for (int i = 0; i < countres.Count; i++)
            {
                Country country = countres[i];
                if (country.Code == code)
                {
                    cbCountries.SelectedIndex = i;
                    return;
                }
            }
        }

        private void LoadCountres()
        {
            cbCountries.Items.Clear();
            // Stays -1 if no country name matches the current region, which leaves the country box
            // with no selection.
            int countryIndex = -1;


            // The device's current culture gives the region whose English name is compared with
            // each country's FrendlyName to preselect it.
            System.Globalization.RegionInfo regionInfo = new System.Globalization.RegionInfo(System.Globalization.CultureInfo.CurrentCulture.LCID);
            string currentCountryName = regionInfo.EnglishName;

            


            foreach (Country country in countres)
            {
                // Both combo boxes get one item per country in the same order, which keeps their
                // indexes aligned for the two SelectedIndexChanged handlers.
                cbCountries.Items.Add(country.FrendlyName);
                if (country.FrendlyName == currentCountryName)
                    countryIndex = cbCountries.Items.Count - 1;

                cbCountryCodes.Items.Add("+" + country.Code);
            }

            cbCountries.SelectedIndex = countryIndex;
        }

        protected override void OnResize(EventArgs e)
        {
            // Centres the status icon horizontally while keeping its height; with a width of 240
            // and a 26-pixel icon, x becomes 120 - 13 = 107.
            pbStatus.Location = new Point(
                this.Width / 2 - pbStatus.Width / 2,
                pbStatus.Location.Y);

            base.OnResize(e);
        }

        private void menuItemActive_Click(object sender, EventArgs e)
        {

        }

        private void showInvalidPhoneMessage()
        {
            stopRegestingAnimation();
            showErrorIcon();
            labelStatusLabel.Text = invalidPhoneMessage;
        }

        private bool checkPhoneNumber()
        {
            return true; 
        }

        /// <summary>
        /// Disables the activate item so no second request starts, and turns on the timer that
        /// cycles the animation frames until a result handler calls stopRegestingAnimation.
        /// </summary>
        private void startReguestingAnimation()
        {
            animationIndex = 0;
            menuItemActivate.Enabled = false;
            labelStatusLabel.Text = PleaseWaitMessage;
            animationTimer.Enabled = true;
        }

        private void stopRegestingAnimation()
        {
            animationTimer.Enabled = false;
            menuItemActivate.Enabled = true;
        }

        private void menuItemClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region Actions

        #region Online activation

        /// <summary>
        /// The provider's events may arrive on a worker thread; Invoke runs the real handler
        /// synchronously on the UI thread, which is needed before the handler touches controls.
        /// </summary>
        private void onSuccessedOnlineActivatonHandlerThreadSafe(string serial)
        {
            if (this.InvokeRequired)
            {
                SuccessedActivationHandler del = new SuccessedActivationHandler(onSuccessedOnlineActivatonHandler);
                this.Invoke(del, serial);
            }
            else
            {
                onSuccessedOnlineActivatonHandler(serial);
            }
        }

        private void onSuccessedOnlineActivatonHandler(string serial)
        {
            // The serial returned by the server goes to the locker, whose IsUnLocked then decides
            // which of the three outcomes is shown.
            locker.SetSerialKey(serial);
            if (locker.IsUnLocked())
            {
                showSuccessedActivation();
            }
            else
            {
                if (locker.LockerState == LicenseMode.NotRegistered)
                {
                    stopRegestingAnimation();
                    showErrorIcon();
                    labelStatusLabel.Text = ExpiredMessage;

                    // Answering Yes sets DialogResult.Yes, which closes the modal form and tells
                    // the caller the user wants to prolong; answering No keeps the form open
                    // showing the expired message.
                    if (MessageBox.Show(ExpiredQuestion, ExpiredMessage,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        this.DialogResult = DialogResult.Yes;
                    }
                }
                else
                {
                    // Any other locked state is recorded as an exception in BreakedException,
                    // including the activation key and serial.
                    Exception expt = new Exception("Registration failed for owner: " + locker.ActivationKey + "  serial: " + serial);
                    postException(expt);
                }
            }
        }

        private void showSuccessedActivation()
        {
            stopRegestingAnimation();
            showSuccIcon();
            labelStatusLabel.Text = SuccessedActivcationMessage;
            // After success the activate item is relabelled with the Ok caption.
            menuItemActivate.Text = okCaption;
        }

        private void postException(Exception expt)
        {
            this.BreakedException = expt;
        }

        private void onActivationErrorHandlerThreadSafe(Exception expt)
        {
            if (this.InvokeRequired)
            {
                ActivationErrorHandler del = new ActivationErrorHandler(onActivationErrorHandler);
                this.Invoke(del, expt);
            }
            else
            {
                onActivationErrorHandler(expt);
            }
        }

        private void onActivationErrorHandler(Exception expt)
        {
            //This is ok, if null
            if (expt == null)
                return;

            // Connection failures only show the can't-connect message; any other exception shows
            // the same message and is also stored in BreakedException.
            if (expt is HTTPUtils.Exception.ConnectException)
            {
                ShowActivationError();
            }
            else
            {
                ShowActivationError();
                postException(expt);
            }
        }

        private void ShowActivationError()
        {
            stopRegestingAnimation();
            showErrorIcon();
            labelStatusLabel.Text = CantConnectMessage;
        }

        private void ShowActivationExpired()
        {
            stopRegestingAnimation();
            showErrorIcon();
            labelStatusLabel.Text = ExpiredMessage;
        }

        private void showErrorIcon()
        {
            // imageListIcons holds two images: index 1 is used as the error icon and index 0 as
            // the success icon.
            pbStatus.Image = imageListIcons.Images[1];
        }

        private void showSuccIcon()
        {
            pbStatus.Image = imageListIcons.Images[0];
        }

        #endregion

        #region Reject Activation Actions

        private void OnActivationRejectedHandlerThreadSafe(RejectReason rejectReason)
        {
            if (this.InvokeRequired)
            {
                ActivationRejectedHandler del = new ActivationRejectedHandler(OnActivationRejectedHandler);
                this.Invoke(del, rejectReason);
            }
            else
            {
                OnActivationRejectedHandler(rejectReason);
            }
        }

        private void OnActivationRejectedHandler(RejectReason rejectReason)
        {
            // WrongId and LockedId each show their own message; any other reason throws.
            switch (rejectReason)
            {
                case RejectReason.WrongId:
                    showWrongPhoneMessage();
                    break;
                case RejectReason.LockedId:
                    showLockedPhoneMessage();
                    break;
                default:
                    throw new Exception("Unknow reject reason");
            }
        }
        private void showWrongPhoneMessage()
        {
            stopRegestingAnimation();
            showErrorIcon();
            labelStatusLabel.Text = CantFindPhoneMessage;
        }

        private void showLockedPhoneMessage()
        {
            stopRegestingAnimation();
            showErrorIcon();
            labelStatusLabel.Text = LockedPhoneMessage;
        }

        #endregion

        

        #endregion

        private void timer_Tick(object sender, EventArgs e)
        {
            // Wraps after the last frame; with 8 animation images the index cycles 0 to 7 and then
            // restarts at 0.
            if (animationIndex == imageListAnimation.Images.Count)
                animationIndex = 0;

            pbStatus.Image = imageListAnimation.Images[animationIndex++];
        }

        

        

        /// <summary>
        /// These two handlers keep the country and code boxes on the same index; the inequality
        /// check stops each one from re-triggering the other endlessly.
        /// </summary>
        private void cbCountries_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbCountryCodes.SelectedIndex != cbCountries.SelectedIndex)
                cbCountryCodes.SelectedIndex = cbCountries.SelectedIndex;
        }

        private void cbCountryCodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbCountryCodes.SelectedIndex != cbCountries.SelectedIndex)
                cbCountries.SelectedIndex = cbCountryCodes.SelectedIndex;
        }

        /// <summary>
        /// Reads the owner phone from HKCU\ControlPanel\Owner, preferring "Telephone" and falling
        /// back to "TC_Telephone"; returns an empty string when the key is absent or both values
        /// are empty.
        /// </summary>
        public static string GetOwnerPhone()
        {
            string phone = string.Empty;
            Microsoft.Win32.RegistryKey key;
            key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"ControlPanel\Owner");
            if (key != null)
            {
                /*difference between keyctivation for 1-st and TC*/
                phone = key.GetValue("Telephone", string.Empty) as string;
                if (string.IsNullOrEmpty(phone))
                    phone = key.GetValue("TC_Telephone", string.Empty) as string;

                key.Close();
            }

            return phone;
        }




        /// <summary>
        /// Writes only "TC_Telephone", so a non-empty "Telephone" value will still take precedence
        /// in GetOwnerPhone; nothing is written if the Owner key does not exist.
        /// </summary>
        public static void SetOwnerPhone(string phone)
        {
            RegistryKey ownerKey = Registry.CurrentUser.OpenSubKey(@"ControlPanel\Owner", true);
            
            if (ownerKey != null)
            {
                ownerKey.SetValue("TC_Telephone", phone);
                ownerKey.Close();
            }


        }

        private void menuItemActivate_Click(object sender, EventArgs e)
        {
            if(!checkPhoneNumber())
                return;


            // The raw text is stored, so the registry keeps the "+" prefix, for example "+1" +
            // "5551234567" gives "+15551234567".
            SetOwnerPhone(cbCountryCodes.Text + tbPhone.Text);

            // Disabling the input panel hides the soft keyboard while the request runs.
            this.inputPanel.Enabled = false;

            startReguestingAnimation();

            // The provider receives digits only: "+1" and "555-123-4567" become "15551234567".
            string number = RemoveNonNumbers(cbCountryCodes.Text) + RemoveNonNumbers(tbPhone.Text);
            productOnlineActivationProvider.Activate(number, locker.ActivationKey);
        }

        /// <summary>
        /// Keeps only ASCII digits '0' to '9', dropping spaces, '+', brackets and dashes; an input
        /// with no digits yields an empty string.
        /// </summary>
        private string RemoveNonNumbers(string phoneNumber)
        {
            string result = "";
            for(int i=0; i< phoneNumber.Length; i++)
            {
                if('0' <= phoneNumber[i] && '9' >= phoneNumber[i])
                {
                    result = result + phoneNumber[i];
                }
            }

            return result;
        }
        
        private void menuItem1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed before the provider is disposed so that no late callback
            // reaches a disposed form.
            productOnlineActivationProvider.SuccessedActivation -= onSuccessedOnlineActivatonHandlerThreadSafe;
            productOnlineActivationProvider.ActivationError -= onActivationErrorHandlerThreadSafe;
            productOnlineActivationProvider.ActivationRejected -= OnActivationRejectedHandlerThreadSafe;
            productOnlineActivationProvider.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
