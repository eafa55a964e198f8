using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using LicenseManager;
using LicenseManager.Interfaces;
using TouchCommanderEnviromentConfig;

namespace EnvironmentConfig.License
{
    /// <summary>
    /// The suite's licence: an ILocker over the LicenseManager library's ILicenseManager.
    /// </summary>
    public class Locker : ILocker
    {
        private static Locker instance;

        /// <summary>
        /// Made on first use, with the trial state stored under the suite's licence key.
        /// </summary>
        public static Locker Instance
        {
            get
            {
                if (instance == null)
                {
                    ILicenseManager manager = new LicenseManagerFactory().CreateLicenseManager("TouchCommander",
                        StorageKey(), SerialKeys(), @"Software\Microsoft\tpckl\b", 15);
                    // The state is loaded before the Locker wraps the manager, so the first query
                    // already sees the stored trial state; Refresh loads it again.
                    manager.LoadState();
                    instance = new Locker(manager);
                }
                return instance;
            }
        }

        /// <summary>
        /// Only stores and reads back the trial state.
        /// </summary>
        private static KeyInfo StorageKey()
        {
            KeyInfo key = new KeyInfo();
            // The 24 and 8 byte lengths match a three-key TripleDES key and its IV, the same shape
            // SerialKeys builds.
            key.FirstPart = ByteConverter.StringToBytes("jalnovex touchcommander suite licence", 24);
            key.SecondPart = ByteConverter.StringToBytes("TouchCommander", 8);
            return key;
        }

        /// <summary>
        /// The vendor's serial-validation keys are not part of this source: each is random for
        /// the run, so no serial validates.
        /// </summary>
        private static Dictionary<LicenseMode, KeyInfo> SerialKeys()
        {
            Dictionary<LicenseMode, KeyInfo> keys = new Dictionary<LicenseMode, KeyInfo>();
            // Only the Free, Pro and Subscription modes get a key; any other mode has no entry in
            // the dictionary.
            foreach (LicenseMode mode in new LicenseMode[] { LicenseMode.Free, LicenseMode.Pro, LicenseMode.Subscription })
            {
                // Each TripleDES.Create call makes a fresh random 24-byte key and 8-byte IV, so
                // the three modes never share a key.
                TripleDES alg = TripleDES.Create();
                KeyInfo key = new KeyInfo();
                key.FirstPart = alg.Key;
                key.SecondPart = alg.IV;
                keys.Add(mode, key);
            }
            return keys;
        }

        private readonly ILicenseManager manager;
        private ISmsActivationInfo smsActivationInfo;

        public Locker(ILicenseManager manager)
        {
            this.manager = manager;
            // The manager's event is raised again with the Locker as sender; the null check skips
            // it when nobody has subscribed.
            manager.ChangedRegistrationInf += delegate(object sender, EventArgs e)
            {
                if (ChangedRegisterInfo != null)
                    ChangedRegisterInfo(this, e);
            };
        }

        public event ChangedRegisterInfoHandler ChangedRegisterInfo;

        public ISmsActivationInfo SmsActivationInfo
        {
            get
            {
                // Built on first use; the address is read from the registry once and kept for the
                // Locker's life.
                if (smsActivationInfo == null)
                    smsActivationInfo = new SmsActivationInfo(TouchCommanderSuiteEnviroments.CreateSuiteInfo().productOnlineInfo.OeratorRequest);
                return smsActivationInfo;
            }
        }

        public DateTime SubscriptionEndDateTime { get { return manager.SubscriptionEndDateTime; } }
        public string ActivationKey { get { return manager.ActivationKey; } }
        /// <summary>
        /// A locked licence reads as NotRegistered whatever mode the manager holds.
        /// </summary>
        public LicenseMode LockerState { get { return IsLocked() ? LicenseMode.NotRegistered : manager.State; } }

        public bool SetSerialKey(string value) { return manager.SetSerialKey(value); }
        public void Refresh() { manager.LoadState(); }
        public void Dispose() { manager.Dispose(); }
        public void StoreInf() { manager.StoreState(); }
        public string GetSerialKey() { return manager.GetSerialKey(); }
        public bool IsLocked() { return manager.IsLocked(); }
        public bool IsUnLocked() { return manager.IsUnLocket(); }
        public bool IsTrialOnly() { return manager.IsTrialOnly(); }
        public bool IsSubscriptionState() { return manager.IsSubscriptionState(); }
        public int TrialDaysCount() { return manager.TrialDaysCount(); }
        public int UsingDaysCount() { return manager.UsingDaysCount(); }
        public bool IsTrialVersion() { return manager.IsTrialVersion(); }
        public bool HasTrialPeriod() { return manager.HasTrialPeriod(); }
    }
}
