/*
 * Contract for a licensing component. It has members to query lock, trial and subscription state,
 * to set and get a serial key, to expose the activation key and SMS activation data, and to raise
 * ChangedRegisterInfo.
 */
using System;

using System.Security.Cryptography;

using LicenseManager;

namespace EnvironmentConfig.License
{
    public interface ILocker
    {
        #region Events
        event ChangedRegisterInfoHandler ChangedRegisterInfo;
        #endregion Events

        #region Queries
        ISmsActivationInfo SmsActivationInfo { get; }

        DateTime SubscriptionEndDateTime { get; }
        #endregion Queries

        #region Commands
        bool SetSerialKey(string value);

        void Refresh();
        /// <summary>
        /// Declared on its own rather than through IDisposable, so a using statement cannot take an
        /// ILocker reference directly.
        /// </summary>
        void Dispose();
        #endregion Commands
        #region Attributes
        string ActivationKey{ get; }
        #endregion Attributes

        #region Errors

        LicenseMode LockerState { get; }
        #endregion
        #region Methods

        void StoreInf();

        string GetSerialKey();

        bool IsLocked();

        bool IsUnLocked();

        bool IsTrialOnly();

        bool IsSubscriptionState();

        int TrialDaysCount();

        int UsingDaysCount();

        bool IsTrialVersion();

        bool HasTrialPeriod();
        #endregion
    }
}
