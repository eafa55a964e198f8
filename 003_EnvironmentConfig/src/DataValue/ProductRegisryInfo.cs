/*
 * Names where a product's settings live in the registry. RootKey is the subkey path under
 * HKEY_CURRENT_USER that ProductInfoFactory opens, and each ValueKey field is the value name for
 * one ProductInfo field. Static helpers convert versions and dates to and from their stored text
 * using one shared yyyy.MM.dd format.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace EnvironmentConfig.DataValue
{
    public class ProductRegisryInfo
    {
        #region Query&Definitions
        /// <summary>
        /// Static field initializers run before this body, so dateFormatStr is already set here
        /// even though it is declared further down.
        /// </summary>
        static ProductRegisryInfo()
        {
            ProductRegisryInfo.dateTimeFormatInfo = new DateTimeFormatInfo();
            ProductRegisryInfo.dateTimeFormatInfo.DateSeparator = @".";
            ProductRegisryInfo.dateTimeFormatInfo.ShortDatePattern = ProductRegisryInfo.dateFormatStr;
            ProductRegisryInfo.dateTimeFormatInfo.LongDatePattern = ProductRegisryInfo.dateFormatStr;
        }

        protected static DateTimeFormatInfo dateTimeFormatInfo;
        protected static string dateFormatStr = @"yyyy.MM.dd";

        public static string VersionToString(Version version)
        {
            // A null version throws here.
            return version.ToString();
        }

        /// <summary>
        /// Null or empty text gives null; "1.2" gives version 1.2 with Build and Revision set to
        /// -1; malformed text throws.
        /// </summary>
        public static Version CreateVersionFromStr(string version)
        {
            if(string.IsNullOrEmpty(version))
                return null;
            return new Version(version);
        }

        /// <summary>
        /// Every exception, including the one for a null argument, becomes MinValue, so a missing
        /// registry value reads as "no date".
        /// </summary>
        public static DateTime CreateDateTimeFrom(string strDateTime)
        {
            try
            {
                return DateTime.Parse(strDateTime, dateTimeFormatInfo);
            }
            catch (Exception) { }
            return DateTime.MinValue;
        }

        public static string DateTimeToStr(DateTime dateTime)
        {
            return dateTime.ToString(ProductRegisryInfo.dateFormatStr, ProductRegisryInfo.dateTimeFormatInfo);
        }
        #endregion

        #region Attributes
        public string RootKey;

        public string TitleValueKey;
        public string VersionValueKey;
        public string BuildDateValueKey;
        public string IconPathValueKey;
        public string InstallDirValueKey;
        public string AppPathValueKey;
        public string WebLinkValueKey;
        public string ResellerIdValueKey;
        public string ReleaseTypeValueKey;
        public string ConfiguratorPathValueKey;
        /// <summary>
        /// When this is null, ProductInfoFactory skips the language subkey.
        /// </summary>
        public ProductLangRegistryInfo prodLangRegInfo;
        #endregion Attributes
    }
}
