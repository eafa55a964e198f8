/*
 * Creates the internal LicenseManager and returns it as ILicenseManager, so callers outside the
 * assembly see only the contract. The second overload takes no trial-day argument and passes -1.
 */
using System.Collections.Generic;
using LicenseManager.Interfaces;

namespace LicenseManager
{
    public class LicenseManagerFactory:ILicesnseManagerFactory
    {
        #region ILicesnseManagerFactory Members

        public ILicenseManager CreateLicenseManager(string applicationName,
            KeyInfo internalKeyInfo,
            Dictionary<LicenseMode, KeyInfo> externalKeysInfo,
            string registryDestKey,
            int trailDayCount)
        {
            ILicenseManager lm = new LicenseManager(applicationName, internalKeyInfo, externalKeysInfo, registryDestKey, trailDayCount);
            return lm;
        }



        public ILicenseManager CreateLicenseManager(string applicationName,
            KeyInfo internalKeyInfo,
            Dictionary<LicenseMode, KeyInfo> externalKeysInfo,
            string registryDestKey)
        {
            // With -1 trial days, HasTrialPeriod is false and the evaluation count is -1 minus the
            // days elapsed, which is below 1. An unlicensed manager therefore turns Expired on its
            // first day-count check.
            ILicenseManager lm = new LicenseManager(applicationName, internalKeyInfo, externalKeysInfo, registryDestKey, -1);
            return lm;
        }
        #endregion
    }
}
