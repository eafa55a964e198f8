namespace LicenseManager
{
    /// <summary>
    /// LicenseMode provides types of License of ILicenseManager
    /// </summary>
    public enum LicenseMode { Expired = 0, Evaluation = 1, Subscription, Free, Pro, NotRegistered }
}
