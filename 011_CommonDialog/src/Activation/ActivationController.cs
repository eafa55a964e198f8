using System;
using System.Diagnostics;
using System.Threading;
using EnvironmentConfig.DataValue;
using EnvironmentConfig.License;
using l10n;
using Microsoft.WindowsMobile.Status;

namespace CommonDialog.Activation
{
    /// <summary>
    /// The ways to register the suite: a key ordered by SMS or bought online, a key restored
    /// from the server by phone number, and free registration.
    /// </summary>
    public class ActivationController
    {
        [TranslatableItem]
        protected string RegisterTitle = "Registration";
        [TranslatableItem]
        protected string SuccessedRegisterMessage = "Product is successfully registered. Thank you!";
        [TranslatableItem]
        protected string FalledRegisterMessage = "The registration key received is not valid.";
        [TranslatableItem]
        protected string WrongIdMessage = "Registration was refused: the owner is not known to the server.";
        [TranslatableItem]
        protected string LockedIdMessage = "Registration was refused: the owner is locked. Please contact support.";
        [TranslatableItem]
        protected string RejectedMessage = "Registration was refused.";
        [TranslatableItem]
        protected string CantConnectMessage = "Application can not connect to server.";

        private ProductInfo suiteInfo;
        private ILocker locker;

        public ActivationController(ProductInfo suiteInfo, ILocker locker)
        {
            this.suiteInfo = suiteInfo;
            this.locker = locker;
            // Translates this controller's [TranslatableItem] messages for the suite's language.
            new Localization("ActivationController", suiteInfo).TryTranslate(this);
        }

        public bool IsAvaliableSmsSending()
        {
            return locker.SmsActivationInfo.IsAvailableSmsSending();
        }

        public void ExecSmsOrder()
        {
            using (SmsActivationForm form = new SmsActivationForm(locker, suiteInfo))
                form.ShowDialog();
        }

        public void ExecRestoringKey()
        {
            using (RestoringSmsActivationForm form = new RestoringSmsActivationForm(suiteInfo, locker))
                form.ShowDialog();
        }

        /// <summary>
        /// Opens the product's web site to buy a key, then asks for the key.
        /// </summary>
        public void ExecOnlinePurchasing()
        {
            Process.Start("http://" + suiteInfo.WebLink, string.Empty);
            using (SerialKeyForm form = new SerialKeyForm(suiteInfo, locker, this))
                form.ShowDialog();
        }

        public void ExecFreeRegistration()
        {
            string message;
            if (FreeRegistration(out message))
                MessageBoxHelper.ShowSuccessed(message, RegisterTitle);
            else
                MessageBoxHelper.ShowError(message, RegisterTitle);
        }

        /// <summary>
        /// Asks the registration server for a free key for the owner and applies it; the message
        /// tells the outcome.
        /// </summary>
        internal bool FreeRegistration(out string message)
        {
            // Any of the three events ends the wait. After two minutes with no answer, both serial
            // and reason are still null, which gives CantConnectMessage.
            ManualResetEvent answered = new ManualResetEvent(false);
            string serial = null;
            RejectReason? reason = null;
            using (ProductOnlineActivationProvider provider = new ProductOnlineActivationProvider("free", suiteInfo.productOnlineInfo.FreeRegistrationUrl, suiteInfo))
            {
                // The handlers are attached before Activate, so an answer raised during that call
                // is not lost.
                provider.SuccessedActivation += delegate(string s) { serial = s; answered.Set(); };
                provider.ActivationRejected += delegate(RejectReason r) { reason = r; answered.Set(); };
                provider.ActivationError += delegate(Exception e) { answered.Set(); };
                provider.Activate(SystemState.OwnerName, locker.ActivationKey);
                answered.WaitOne(TimeSpan.FromMinutes(2));

                // A serial takes precedence over a rejection; a serial the locker refuses gives
                // FalledRegisterMessage.
                if (serial != null)
                {
                    bool registered = locker.SetSerialKey(serial);
                    message = registered ? SuccessedRegisterMessage : FalledRegisterMessage;
                    return registered;
                }
                // Unknow gets the general refusal message; ActivationError leaves reason null, the
                // same outcome as a timeout.
                if (reason == RejectReason.WrongId)
                    message = WrongIdMessage;
                else if (reason == RejectReason.LockedId)
                    message = LockedIdMessage;
                else if (reason != null)
                    message = RejectedMessage;
                else
                    message = CantConnectMessage;
                return false;
            }
        }
    }
}
