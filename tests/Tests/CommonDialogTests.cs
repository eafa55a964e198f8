using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CommonDialog;
using CommonDialog.Activation;
using EnvironmentConfig.DataValue;
using EnvironmentConfig.License;
using LicenseManager;
using Microsoft.Win32;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using TouchCommanderEnviromentConfig;
using Xunit;

namespace Tests
{
    public class CommonDialogTests : IDisposable
    {
        /// <summary>
        /// The key=value lines come first. Each row after them reads: code; country; operator;
        /// short number; SMS text; price; a second amount; currency. Russia has two MTS rows, so
        /// MTS gets two prices.
        /// </summary>
        const string Operators = "purchased=TCKEY\noptin=Reply YES\noptinanswer=YES\n" +
            "7;Russia;MTS;1121;TC 1;3.5;1.75;USD\n7;Russia;MTS;1171;TC 2;5;2.5;USD\n7;Russia;Beeline;1121;TC 3;3.5;1.75;USD\n49;Germany;Vodafone;8000;TC 4;1.99;1;EUR\n";

        /// <summary>
        /// A fresh key for each test instance keeps licence state apart between tests. Dispose
        /// deletes it.
        /// </summary>
        private readonly string licenceKey = @"Software\SuiteTests\licence" + Guid.NewGuid().ToString("N");
        private readonly TestServer server = new TestServer();
        private readonly SuiteKey suite;
        private readonly Locker locker;
        /// <summary>
        /// SmsMessage.Send appends each SMS here as to&lt;TAB&gt;body, and the tests read the last
        /// line.
        /// </summary>
        private readonly string outbox = Path.Combine(Path.GetTempPath(), "sms-outbox.txt");

        public CommonDialogTests()
        {
            // By default only the operator list is served, and every other address refuses with
            // wrong_id.
            server.Reply = (path, body) => path == "/OeratorRequest" ? Operators : "status=reject\nreason=wrong_id";
            suite = new SuiteKey(server);
            locker = new Locker(LicenseTests.Manager(licenceKey, 15));
        }

        public void Dispose()
        {
            suite.Dispose();
            server.Dispose();
            Registry.CurrentUser.DeleteSubKeyTree(licenceKey, false);
        }

        private ProductInfo Suite()
        {
            ProductInfo info = TouchCommanderSuiteEnviroments.CreateSuiteInfo();
            info.Title = "Suite";
            info.Version = new Version(3, 0);
            info.ResellerId = "R1";
            return info;
        }

        /// <summary>
        /// Waits up to 10 s for the first of the three outcome events. said may be called more than
        /// once, so callers keep only the first text.
        /// </summary>
        private static void Outcome(ProductOnlineActivationProvider provider, Action<string> said)
        {
            var done = new ManualResetEvent(false);
            provider.SuccessedActivation += s => { said("serial " + s); done.Set(); };
            provider.ActivationRejected += r => { said("reject " + r); done.Set(); };
            provider.ActivationError += e => { said("error " + (e == null ? "" : e.GetType().Name)); done.Set(); };
            provider.Activate("7912", "OWNER");
            done.WaitOne(10000);
        }

        [Fact]
        public void ActivationProviderReadsTheServersReply()
        {
            foreach (var c in new[]
            {
                new[] { "status=processed\nserial=ABC", "serial ABC" },
                new[] { "status=reject\nreason=wrong_id", "reject WrongId" },
                new[] { "status=reject\nreason=locked", "reject LockedId" },
                new[] { "status=reject\nreason=other", "reject Unknow" },
                new[] { "garbage", "error Exception" },
            })
            {
                server.Reply = (path, body) => c[0];
                string said = null;
                Outcome(new ProductOnlineActivationProvider("free", server.Url("FreeRegistrationUrl"), Suite()), s => said = said ?? s);
                Assert.Equal(c[1], said);
            }
            // This is the body of the last request, from the "garbage" case. Fields come in this
            // fixed order, and the owner id and name come from Outcome's Activate call.
            Assert.Equal("activationType=free&ownerId=7912&ownerName=OWNER&version=3.0&resellerId=R1&releaseType=Release&lang=null", server.Bodies.Last());

            string refused = null;
            // Nothing listens on the free port, so the connection is refused and ActivationError
            // gets a ConnectException.
            Outcome(new ProductOnlineActivationProvider("free", "http://127.0.0.1:" + TestServer.FreePort() + "/", Suite()), s => refused = refused ?? s);
            Assert.Equal("error ConnectException", refused);
        }

        [Fact]
        public void FreeRegistrationTellsTheOutcomeInWords()
        {
            var controller = new ActivationController(Suite(), locker);
            string message;
            Assert.False(controller.FreeRegistration(out message));
            Assert.Equal("Registration was refused: the owner is not known to the server.", message);

            server.Reply = (path, body) => "status=processed\nserial=0123456789ABCDEF";
            // The server accepts, but the serial fails the check, so the licence stays in
            // evaluation.
            Assert.False(controller.FreeRegistration(out message));
            Assert.Equal("The registration key received is not valid.", message);
            Assert.Equal(LicenseMode.Evaluation, locker.LockerState);

            ProductInfo offline = Suite();
            offline.productOnlineInfo.FreeRegistrationUrl = "http://127.0.0.1:" + TestServer.FreePort() + "/";
            Assert.False(new ActivationController(offline, locker).FreeRegistration(out message));
            Assert.Equal("Application can not connect to server.", message);
        }

        [Fact]
        public void OrderingUsesSmsOnlyWhenShortNumbersAreKnown()
        {
            Assert.True(new ActivationController(Suite(), locker).IsAvaliableSmsSending());
            // An empty operator list means no short numbers are known, so SMS ordering is not
            // offered.
            server.Reply = (path, body) => "";
            Assert.False(new ActivationController(Suite(), new Locker(LicenseTests.Manager(licenceKey, 15))).IsAvaliableSmsSending());
        }

        [Fact]
        public void SmsOrderingSendsTheSmsAndTakesTheKeyFromTheReply()
        {
            using (var form = new SmsActivationForm(locker, Suite()))
            {
                form.Show();
                var country = SuiteKey.Field<ComboBox>(form, "cbCountry");
                var op = SuiteKey.Field<ComboBox>(form, "cbOperator");
                var price = SuiteKey.Field<ComboBox>(form, "cbPrice");
                // The first item is a prompt. Countries appear once each, in file order.
                Assert.Equal(new[] { "Press to choose...", "Russia", "Germany" }, country.Items.Cast<string>().ToArray());
                country.SelectedIndex = 1;
                Assert.Equal(new[] { "Press to choose...", "MTS", "Beeline" }, op.Items.Cast<string>().ToArray());
                op.SelectedIndex = 1;
                Assert.Equal(3, price.Items.Count);
                Assert.Contains("+44 till", (string)price.Items[1]);
                Assert.Contains("USD 3.50", (string)price.Items[1]);
                Assert.Contains("+63 till", (string)price.Items[2]);
                price.SelectedIndex = 2;

                SuiteKey.Field<MenuItem>(form, "menuItemActivate").PerformClick();
                // The third price item is the 1171 row, so the SMS goes to 1171 with its text, a
                // space and the activation key.
                Assert.EndsWith("1171\tTC 2 " + locker.ActivationKey, File.ReadAllLines(outbox).Last());
                // The form stays open until the reply SMS arrives.
                Assert.Equal(DialogResult.None, form.DialogResult);
                // A reply containing the purchased prefix closes the form with OK. The key is not
                // valid, so the licence stays in evaluation.
                MessageInterceptor.Deliver(new SmsMessage("+7900", "TCKEY 0123456789ABCDEF") { From = "1171" });
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(LicenseMode.Evaluation, locker.LockerState);
            }
        }

        [Fact]
        public void SmsResponseWaiterRaisesTheKeyAnswersOptInAndIgnoresTheRest()
        {
            var info = new SmsActivationInfo(server.Url("OeratorRequest"));
            using (var waiter = new SmsResponseWaiter(info))
            {
                string got = null;
                waiter.PurchasedSmsReserved += (phone, body) => got = phone + " " + body;
                // Messages that come before WaitPurchasedSms are ignored, even when they carry the
                // key prefix.
                MessageInterceptor.Deliver(new SmsMessage("me", "TCKEY early") { From = "1121" });
                Assert.Null(got);
                Assert.False(waiter.HasSmsBeenWaiting());

                waiter.WaitPurchasedSms();
                MessageInterceptor.Deliver(new SmsMessage("me", "hello") { From = "1121" });
                Assert.Null(got);
                // A body containing the opt-in text gets the opt-in answer sent back to its
                // sender, even from a number not in the operator list.
                MessageInterceptor.Deliver(new SmsMessage("me", "Please Reply YES now") { From = "1999" });
                Assert.Equal("1999\tYES", File.ReadAllLines(outbox).Last());
                Assert.False(waiter.HasSmsBeenIntrecepted());
                // The key prefix may appear anywhere in the body.
                MessageInterceptor.Deliver(new SmsMessage("me", "your TCKEY 3ABC") { From = "1121" });
                Assert.Equal("1121 your TCKEY 3ABC", got);
                Assert.True(waiter.HasSmsBeenIntrecepted());
            }
        }

        [Fact]
        public void RestoringPrefillsTheOwnersPhoneAndTellsTheServersRefusal()
        {
            // ControlPanel\Owner is shared with other tests and with the install step, so both
            // values are saved here and put back in finally.
            object telephone, tcTelephone;
            using (RegistryKey owner = Registry.CurrentUser.CreateSubKey(@"ControlPanel\Owner"))
            {
                telephone = owner.GetValue("Telephone");
                tcTelephone = owner.GetValue("TC_Telephone");
                owner.SetValue("Telephone", "+49 (912) 345-67-89");
            }
            try
            {
                using (var form = new RestoringSmsActivationForm(Suite(), locker))
                {
                    form.Show();
                    // "+49 (912) 345-67-89" is split into the country code +49, which selects
                    // Germany, and the digits 9123456789.
                    Assert.Equal("9123456789", SuiteKey.Field<TextBox>(form, "tbPhone").Text);
                    Assert.Equal("Germany", SuiteKey.Field<ComboBox>(form, "cbCountries").Text);
                    Assert.Equal("+49", SuiteKey.Field<ComboBox>(form, "cbCountryCodes").Text);

                    SuiteKey.Field<MenuItem>(form, "menuItemActivate").PerformClick();
                    var status = SuiteKey.Field<Label>(form, "labelStatusLabel");
                    // The refusal arrives asynchronously, so the test polls the status label.
                    // "registred" is matched as the form spells it.
                    Assert.True(SuiteKey.WaitFor(() => status.Text.Contains("not registred")), status.Text);
                    // The owner id is the country code digits followed by the number. The number
                    // is also stored with a leading + as TC_Telephone.
                    Assert.Contains("ownerId=499123456789&", server.Bodies.Last());
                    using (RegistryKey owner = Registry.CurrentUser.OpenSubKey(@"ControlPanel\Owner"))
                        Assert.Equal("+499123456789", owner.GetValue("TC_Telephone"));
                }
            }
            finally
            {
                using (RegistryKey owner = Registry.CurrentUser.CreateSubKey(@"ControlPanel\Owner"))
                {
                    foreach (var v in new[] { Tuple.Create("Telephone", telephone), Tuple.Create("TC_Telephone", tcTelephone) })
                    {
                        if (v.Item2 == null) owner.DeleteValue(v.Item1, false);
                        else owner.SetValue(v.Item1, v.Item2);
                    }
                }
            }
        }

        [Fact]
        public void SerialKeyFormRefusesAWrongKey()
        {
            using (var form = new SerialKeyForm(Suite(), locker, new ActivationController(Suite(), locker)))
            {
                form.Show();
                SuiteKey.Field<TextBox>(form, "tbSerialNumber").Text = "0123-4567-89AB-CDEF";
                string box = null;
                // PerformClick blocks while the error box is modal. This timer runs on the modal
                // message loop, records the box's title and closes it.
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += delegate
                {
                    Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Modal);
                    if (shown == null) return;
                    timer.Stop();
                    box = shown.Text;
                    shown.Close();
                };
                timer.Start();
                SuiteKey.Field<MenuItem>(form, "menuItemOk").PerformClick();
                Assert.Equal("Registration", box);
                Assert.Equal(DialogResult.OK, form.DialogResult); // Cancel on the error box closes the form
                Assert.Equal(LicenseMode.Evaluation, locker.LockerState);
                Assert.True(string.IsNullOrEmpty(locker.GetSerialKey()));
            }
        }

        [Fact]
        public void FeedbackSendsItsFieldsOnceThereIsAMessage()
        {
            server.Reply = (path, body) => "status=processed";
            using (var form = new FeedbackForm(Suite()))
            {
                // Send stays disabled until there is a message.
                Assert.False(form.menuItemSend.Enabled);
                form.tbEmail.Text = "a@b.test";
                form.tbMessage.Text = "Hi there";
                Assert.True(form.menuItemSend.Enabled);
                Assert.True(form.Send());
                // The fields are URL-encoded: @ becomes %40 and a space becomes %20.
                Assert.Equal("email=a%40b.test&message=Hi%20there&title=Suite&version=3.0&resellerId=R1&releaseType=Release&lang=null", server.Bodies.Last());
                server.Reply = (path, body) => "status=error";
                // Any status other than processed makes Send return false.
                Assert.False(form.Send());
            }
        }
    }
}
