using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using EnvironmentConfig.License;
using LicenseManager;
using LicenseManager.Interfaces;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test keeps its licence state under a registry key of its own, never the suite's.
    /// </summary>
    public class LicenseTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh key, and Dispose
        /// removes it; false means a missing key is not an error.
        /// </summary>
        private readonly string key = @"Software\SuiteTests\licence" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(key, false);
        }

        private static KeyInfo RandomKey()
        {
            TripleDES alg = TripleDES.Create();
            return new KeyInfo { FirstPart = alg.Key, SecondPart = alg.IV };
        }

        /// <summary>
        /// The storage key is shared by all managers in the class, so a second manager can read the
        /// state a first one stored.
        /// </summary>
        private static readonly KeyInfo storage = RandomKey();

        public static ILicenseManager Manager(string key, int trialDays)
        {
            // The serial keys are random on each call, so no serial typed in a test can ever
            // validate.
            var serialKeys = new Dictionary<LicenseMode, KeyInfo>
            {
                { LicenseMode.Free, RandomKey() }, { LicenseMode.Pro, RandomKey() }, { LicenseMode.Subscription, RandomKey() },
            };
            ILicenseManager manager = new LicenseManagerFactory().CreateLicenseManager("Test", storage, serialKeys, key, trialDays);
            manager.LoadState();
            return manager;
        }

        [Fact]
        public void AFreshTrialIsStoredAndLoadedBack()
        {
            ILicenseManager first = Manager(key, 15);
            Assert.Equal(LicenseMode.Evaluation, first.State);
            Assert.Equal(15, first.TrialDaysCount());
            Assert.False(first.IsLocked());
            Assert.True(first.IsTrialVersion());

            ILicenseManager second = Manager(key, 15);
            Assert.Equal(LicenseMode.Evaluation, second.State);
            Assert.Equal(15, second.TrialDaysCount());
            Assert.False(second.IsLocked());
            // The second manager reads the same activation key back from the registry.
            Assert.Equal(first.ActivationKey, second.ActivationKey);
        }

        [Fact]
        public void AZeroDayTrialIsExpiredAndLocked()
        {
            ILicenseManager manager = Manager(key, 0);
            Assert.True(manager.IsLocked());
            Assert.Equal(LicenseMode.Expired, manager.State);
            // While the manager says Expired, the Locker reports NotRegistered.
            Assert.Equal(LicenseMode.NotRegistered, new Locker(manager).LockerState);
        }

        [Fact]
        public void AStoredStateThatCannotBeReadLocksHard()
        {
            Manager(key, 15);
            using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(key, true))
                reg.SetValue("serial", "not hex");
            Assert.True(Manager(key, 15).IsLocked());
        }

        [Fact]
        public void EmptyAndWrongSerialsAreRefusedAndLeaveTheTrial()
        {
            var locker = new Locker(Manager(key, 15));
            int changes = 0;
            locker.ChangedRegisterInfo += (s, e) => changes++;
            Assert.False(locker.SetSerialKey(""));
            Assert.False(locker.SetSerialKey("0123-4567-89AB-CDEF"));
            Assert.False(locker.SetSerialKey("123456"));
            // Every attempt raises ChangedRegisterInfo, even a refused one.
            Assert.Equal(3, changes);
            Assert.Equal(LicenseMode.Evaluation, locker.LockerState);
            Assert.False(locker.IsUnLocked());
            // During the trial the locker is neither locked nor unlocked.
            Assert.False(locker.IsLocked());
        }

        [Fact]
        public void SmsActivationInfoGroupsTheShortNumbers()
        {
            // key=value header lines end at "\r\n"; each later line holds ';' fields: code,
            // country, operator, number, SMS body, price, Profed and currency.
            string reply = "purchased=KEY:\noptin=Reply YES\noptinanswer=YES\r\n" +
                "7;Russia;MTS;1121;TC 1;3.5;1.75;USD\n7;Russia;MTS;1171;TC 2;5;2.5;USD\n" +
                "7;Russia;Beeline;1121;TC 3;3.5;1.75;USD\n49;Germany;Vodafone;8000;TC 4;1.99;1;EUR\n";
            using (var server = new TestServer(reply))
            {
                var info = new SmsActivationInfo(server.Url("OeratorRequest"));
                Assert.True(info.IsAvailableSmsSending());
                List<EnvironmentConfig.DataValue.Country> countries = info.GetCountries();
                // Countries and operators keep first-seen order, and both Russian MTS lines fall
                // under one operator.
                Assert.Equal(new[] { "Russia", "Germany" }, countries.ConvertAll(c => c.FrendlyName).ToArray());
                Assert.Equal(new[] { "MTS", "Beeline" }, countries[0].Operators.ConvertAll(o => o.FrendlyName).ToArray());
                var number = countries[0].Operators[0].ShortNumbers[1];
                Assert.Equal("1171", number.Number);
                Assert.Equal("TC 2", number.SmsBody);
                Assert.Equal(5f, number.Price);
                Assert.Equal(2.5f, number.Profed);
                Assert.Equal("USD", number.CurrencyFrendlyName);
                Assert.Equal(1.99f, countries[1].Operators[0].ShortNumbers[0].Price);
                Assert.Equal("KEY:", info.PurchasedSmsConditionalSmsText);
                Assert.Equal("Reply YES", info.OptInSmsConditionalText);
                Assert.Equal("YES", info.DOptInSmsSuccessedAnswerText);
                // All the getters are served by a single request.
                Assert.Single(server.Bodies);
            }
        }

        [Fact]
        public void SmsActivationInfoIsEmptyWithoutAnAnswer()
        {
            var info = new SmsActivationInfo("http://127.0.0.1:" + TestServer.FreePort() + "/OeratorRequest");
            Assert.Empty(info.GetCountries());
            Assert.False(info.IsAvailableSmsSending());
            // A null URL reports SMS sending as unavailable instead of throwing.
            Assert.False(new SmsActivationInfo(null).IsAvailableSmsSending());
        }
    }
}
