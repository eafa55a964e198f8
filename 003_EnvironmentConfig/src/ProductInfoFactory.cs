/*
 * Builds a ProductInfo from the HKEY_CURRENT_USER subkey named by RootKey, reading each value
 * under the name that the ProductRegisryInfo gives for it. Returns null when that subkey does not
 * exist. The optional language subkey fills langInfo, and every key is opened read-only and closed
 * before returning.
 */
using System;
using Microsoft.Win32;
using EnvironmentConfig.DataValue;

namespace EnvironmentConfig
{
    public class ProductInfoFactory
    {
        public ProductInfo CreateProductInfo(DataValue.ProductRegisryInfo regInfo)
        {
            ProductInfo inf = new ProductInfo();

            RegistryKey rProductKey = Registry.CurrentUser.OpenSubKey(regInfo.RootKey, false);
            
            if (rProductKey != null)
            {
                // A missing value yields null, which CreateDateTimeFrom turns into MinValue.
                string buildDate = (string)rProductKey.GetValue(regInfo.BuildDateValueKey);

                // The (string) casts throw on a non-string value, while the as string reads for
                // ConfiguratorPath and ResellerId give null instead.
                inf.Title = (string)rProductKey.GetValue(regInfo.TitleValueKey);
                inf.ApplicationPath = (string)rProductKey.GetValue(regInfo.AppPathValueKey);
                inf.ConfiguratorPath = rProductKey.GetValue(regInfo.ConfiguratorPathValueKey) as string;
                inf.WebLink = (string)rProductKey.GetValue(regInfo.WebLinkValueKey);
                // Set through the property, so a missing icon path later reads back as
                // ApplicationPath.
                inf.IconFilePath = (string)rProductKey.GetValue(regInfo.IconPathValueKey);
                inf.BuildDate = EnvironmentConfig.DataValue.ProductRegisryInfo.CreateDateTimeFrom(buildDate);
                // Missing or empty text leaves Version null; malformed text throws.
                inf.Version = EnvironmentConfig.DataValue.ProductRegisryInfo.CreateVersionFromStr((string)rProductKey.GetValue(regInfo.VersionValueKey));
                inf.ResellerId = rProductKey.GetValue(regInfo.ResellerIdValueKey, string.Empty) as string;
                // Unboxes an integer value into the enum, using Release (0) when the value is
                // absent; a value stored as text would throw here.
                inf.ReleaseType = (ProductReleaseType)rProductKey.GetValue(regInfo.ReleaseTypeValueKey, (int)ProductReleaseType.Release);
                if (regInfo.prodLangRegInfo != null)
                {
                    if (!string.IsNullOrEmpty(regInfo.prodLangRegInfo.LangKey))
                    {
                        // Opened read-only; langInfo stays null when LangKey is empty or the
                        // subkey is missing.
                        RegistryKey rProductLangKey = rProductKey.OpenSubKey(regInfo.prodLangRegInfo.LangKey);
                        if (rProductLangKey != null)
                        {
                            inf.langInfo = new ProductLangInfo();
                            inf.langInfo.CurrentLang = rProductLangKey.GetValue(regInfo.prodLangRegInfo.CurrentLangValue) as string;
                            inf.langInfo.Directory = rProductLangKey.GetValue(regInfo.prodLangRegInfo.DirectoryValue) as string;
                            rProductLangKey.Close();
                        }
                    }
                }
                rProductKey.Close();
                return inf;
            }
            else
                return null;
        }
    }
}
