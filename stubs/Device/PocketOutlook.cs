// Stand-in for the device's SMS API (Microsoft.WindowsMobile.PocketOutlook). There is no radio
// here: Send appends "to<TAB>body" to sms-outbox.txt in the temp folder and nothing is
// delivered, so no reply ever comes. MessageInterceptor.Deliver hands a message to the live
// interceptors; only tests call it.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class SmsException : Exception
    {
        public SmsException(string message) : base(message) { }
    }

    public class SmsMessage
    {
        public string To;
        public string From;
        public string Body;

        public SmsMessage(string to, string body)
        {
            To = to;
            Body = body;
        }

        public void Send()
        {
            try
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "sms-outbox.txt"), To + "\t" + Body + Environment.NewLine);
            }
            catch (IOException e)
            {
                throw new SmsException(e.Message);
            }
        }
    }
}

namespace Microsoft.WindowsMobile.PocketOutlook.MessageInterception
{
    public class MessageInterceptorEventArgs : EventArgs
    {
        public SmsMessage Message;
    }

    public delegate void MessageInterceptorEventHandler(object sender, MessageInterceptorEventArgs e);

    public class MessageInterceptor : IDisposable
    {
        private static readonly List<MessageInterceptor> live = new List<MessageInterceptor>();

        public event MessageInterceptorEventHandler MessageReceived;

        public MessageInterceptor()
        {
            lock (live) live.Add(this);
        }

        public void Dispose()
        {
            lock (live) live.Remove(this);
        }

        /// <summary>
        /// An incoming SMS, as the radio would hand it over.
        /// </summary>
        public static void Deliver(SmsMessage message)
        {
            MessageInterceptor[] interceptors;
            lock (live) interceptors = live.ToArray();
            foreach (MessageInterceptor interceptor in interceptors)
            {
                if (interceptor.MessageReceived != null)
                    interceptor.MessageReceived(interceptor, new MessageInterceptorEventArgs { Message = message });
            }
        }
    }
}
