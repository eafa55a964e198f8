using System;
using EnvironmentConfig.License;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;

namespace CommonDialog.Activation
{
    public delegate void PurchasedSmsReservedHandler(string phone, string smsBody);

    /// <summary>
    /// Watches incoming SMS once a purchase SMS is sent: the one that carries the key is raised
    /// through PurchasedSmsReserved, and an opt-in request is answered on the user's behalf.
    /// </summary>
    public class SmsResponseWaiter : IDisposable
    {
        public event PurchasedSmsReservedHandler PurchasedSmsReserved;

        private ISmsActivationInfo smsActivationInfo;
        private MessageInterceptor interceptor;
        private bool intercepted;

        public SmsResponseWaiter(ISmsActivationInfo smsActivationInfo)
        {
            this.smsActivationInfo = smsActivationInfo;
        }

        public void WaitPurchasedSms()
        {
            if (interceptor != null)
                return;
            interceptor = new MessageInterceptor();
            interceptor.MessageReceived += new MessageInterceptorEventHandler(onMessageReceived);
        }

        private void onMessageReceived(object sender, MessageInterceptorEventArgs e)
        {
            string body = e.Message.Body ?? string.Empty;
            if (Contains(body, smsActivationInfo.PurchasedSmsConditionalSmsText))
            {
                intercepted = true;
                if (PurchasedSmsReserved != null)
                    PurchasedSmsReserved(e.Message.From, body);
            }
            else if (Contains(body, smsActivationInfo.OptInSmsConditionalText))
            {
                new SmsMessage(e.Message.From, smsActivationInfo.DOptInSmsSuccessedAnswerText).Send();
            }
        }

        private static bool Contains(string body, string text)
        {
            return !string.IsNullOrEmpty(text) && body.IndexOf(text) != -1;
        }

        public bool HasSmsBeenWaiting()
        {
            return interceptor != null;
        }

        public bool HasSmsBeenIntrecepted()
        {
            return intercepted;
        }

        public void Dispose()
        {
            if (interceptor != null)
                interceptor.Dispose();
        }
    }
}
