/*
 * Supplies the fixed registry value names for a product and packs them into a new
 * ProductRegisryInfo, including a language subkey "Lang" with the values "Current" and "Dir".
 * RootKey is left null, so a caller must set it before ProductInfoFactory opens the key.
 */
using System;


namespace EnvironmentConfig
{
    public class ProductRegistryInfoFactory
    {
        public static readonly string TitleValueKey = "Title";
        public static readonly string IconPathValueKey = "IconFilePath";
        public static readonly string VersionValueKey = "Version";
        public static readonly string BuildDateValueKey = "BuildDate";
        public static readonly string ApplicationPathValueKey = "AppPath";
        public static readonly string ConfiguratorPathValueKey = "ConfiguratorPath";
        public static readonly string InstallDirValueKey = "InstallDir";
        public static readonly string WebLinkValueKey = "WebLink";
        
        /// <summary>
        /// LangKey names a subkey, not a value, unlike the other names here.
        /// </summary>
        public static readonly string LangKey = "Lang";
        public static readonly string LangCurr = "Current";
        public static readonly string LangDir = "Dir";

        public static readonly string ResellerId = "ResellerId";
        public static readonly string ReleaseType = "ReleaseType";

        /// <summary>
        /// Each call returns a new object, so a caller can set RootKey or change names without
        /// affecting other callers.
        /// </summary>
        public static EnvironmentConfig.DataValue.ProductRegisryInfo Create()
        {
            EnvironmentConfig.DataValue.ProductRegisryInfo regInfo
                = new EnvironmentConfig.DataValue.ProductRegisryInfo();
            regInfo.TitleValueKey = TitleValueKey;
            regInfo.IconPathValueKey = IconPathValueKey;
            regInfo.VersionValueKey = VersionValueKey;
            regInfo.BuildDateValueKey = BuildDateValueKey;
            regInfo.AppPathValueKey = ApplicationPathValueKey;
            regInfo.ConfiguratorPathValueKey = ConfiguratorPathValueKey;
            regInfo.InstallDirValueKey = InstallDirValueKey;
            regInfo.WebLinkValueKey = WebLinkValueKey;
            regInfo.ResellerIdValueKey = ResellerId;
            regInfo.ReleaseTypeValueKey = ReleaseType;

            // Language info is always set, so ProductInfoFactory always looks for the language
            // subkey.
            regInfo.prodLangRegInfo = new ProductLangRegistryInfo();
            regInfo.prodLangRegInfo.LangKey = LangKey;
            regInfo.prodLangRegInfo.CurrentLangValue = LangCurr;
            regInfo.prodLangRegInfo.DirectoryValue = LangDir;

            return regInfo;
        }
    }
}
