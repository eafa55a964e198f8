/*
 * Defines the contract for a disposable license manager. It exposes the activation key derived
 * from the device, the current LicenseMode and the trial or subscription day counts. It loads and
 * stores state, accepts a serial, and raises events when the activation key or registration data
 * changes.
 */
using System;

namespace LicenseManager.Interfaces
{
    /// <summary>
    /// In the shown implementation, the string passed here is the new owner name, not the hex
    /// activation key.
    /// </summary>
    public delegate void ChangedActivationKeyHandler(string activationKey);
    public interface ILicenseManager : IDisposable
    {
        string ActivationKey { get; }
        string FrendlyActivationKey { get; }
        LicenseMode State { get; }
        string GetSerialKey();
        bool IsLocked();
        bool IsTrialVersion();
        bool IsTrialOnly();
        bool IsUnLocket();
        bool HasTrialPeriod();
        void LoadState();
        bool SetSerialKey(string value);
        void StoreState();
        int TrialDaysCount();
        int UsingDaysCount();
        bool IsSubscriptionState();
        DateTime SubscriptionEndDateTime { get; }
        event ChangedActivationKeyHandler ChangedAcrivationKey;
        event EventHandler ChangedRegistrationInf;
    }
}
