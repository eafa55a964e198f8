/*
 * Stores a ProductInfo under HKEY_CURRENT_USER\suiteKey\subRegistryKey, creating keys as needed
 * and using the value names from ProductRegisryInfo. Null or empty strings and a null version are
 * skipped, which leaves any earlier value in place, while the build date is always written.
 * Language data then goes into its own subkey through the static overload. RootKey is not used
 * here, so for ProductInfoFactory to read the data back, RootKey must name this same path.
 */
using System;

using Microsoft.Win32;
using EnvironmentConfig.DataValue;

namespace EnvironmentConfig
{
    public class ProductRegistryWriter
    {
        public void WriteRegistryInfo(EnvironmentConfig.DataValue.ProductRegisryInfo regInf,
            EnvironmentConfig.DataValue.ProductInfo productInfo, string suiteKey, string subRegistryKey)
        {
            // CreateSubKey opens the key for writing if it exists and creates it otherwise.
            RegistryKey rProductSuiteKey = Registry.CurrentUser.CreateSubKey(suiteKey);

            if (rProductSuiteKey != null)
            {
                RegistryKey rProductKey = rProductSuiteKey.CreateSubKey(subRegistryKey);
                if(!string.IsNullOrEmpty(productInfo.Title))
                    rProductKey.SetValue(regInf.TitleValueKey, productInfo.Title);
                if (!string.IsNullOrEmpty(productInfo.ApplicationPath))
                    rProductKey.SetValue(regInf.AppPathValueKey, productInfo.ApplicationPath);
                // MinValue is written as "0001.01.01", which CreateDateTimeFrom reads back as
                // MinValue.
                rProductKey.SetValue(regInf.BuildDateValueKey, DataValue.ProductInfo.DateTimeToString(productInfo.BuildDate));
                // Because of the getter fallback, ApplicationPath is stored here when no icon path
                // was set.
                if( !string.IsNullOrEmpty( productInfo.IconFilePath ) )
                    rProductKey.SetValue( regInf.IconPathValueKey, productInfo.IconFilePath );
                if( productInfo.Version != null )
                    rProductKey.SetValue( regInf.VersionValueKey, productInfo.Version );
                if( !string.IsNullOrEmpty( productInfo.InstallDir ) )
                    rProductKey.SetValue( regInf.InstallDirValueKey, productInfo.InstallDir );
                if( !string.IsNullOrEmpty( productInfo.WebLink ) )
                    rProductKey.SetValue( regInf.WebLinkValueKey, productInfo.WebLink );
                if (!string.IsNullOrEmpty(productInfo.ConfiguratorPath))
                    rProductKey.SetValue(regInf.ConfiguratorPathValueKey, productInfo.ConfiguratorPath);

                ProductLangInfo langInfo = productInfo.langInfo;
                ProductLangRegistryInfo langRegInfo = regInf.prodLangRegInfo;

                ProductRegistryWriter.WriteRegistryInfo(rProductKey, langInfo, langRegInfo);

                // Closes the product key before its parent key.
                rProductKey.Close();
                rProductSuiteKey.Close();
            }
        }

        /// <summary>
        /// Writes nothing and creates no subkey when langInfo is null. Otherwise langRegInfo must
        /// not be null, and its LangKey names the subkey created under rProductKey.
        /// </summary>
        public static void WriteRegistryInfo(RegistryKey rProductKey, ProductLangInfo langInfo, ProductLangRegistryInfo langRegInfo)
        {
            if (langInfo != null)
            {
                RegistryKey rProductLangKey = rProductKey.CreateSubKey(langRegInfo.LangKey);
                if (!string.IsNullOrEmpty(langInfo.CurrentLang))
                    rProductLangKey.SetValue(langRegInfo.CurrentLangValue, langInfo.CurrentLang);
                if(!string.IsNullOrEmpty(langInfo.Directory))
                    rProductLangKey.SetValue(langRegInfo.DirectoryValue, langInfo.Directory);
                rProductLangKey.Close();
            }
        }
    }
}
