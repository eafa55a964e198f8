/*
 * Factory contract that builds an ILicenseManager from an application name, an internal key pair,
 * per-mode external key pairs, a registry subkey path and a trial day count.
 */
using System.Collections.Generic;

namespace LicenseManager.Interfaces
{
    public interface ILicesnseManagerFactory
    {
        ILicenseManager CreateLicenseManager(string applicationName,
            KeyInfo internalKeyInfo,
            Dictionary<LicenseMode, KeyInfo> externalKeysInfo,
            string registryDestKey,
                int trailDayCount);

    }
}
