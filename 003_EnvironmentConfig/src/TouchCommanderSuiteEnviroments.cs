using System.Collections.Generic;
using System.Reflection;
using Microsoft.Win32;
using EnvironmentConfig.DataValue;

namespace TouchCommanderEnviromentConfig
{
    public class TouchCommanderSuiteEnviroments
    {
        public static readonly string OnlineKey = "Online";

        /// <summary>
        /// The suite as its setup registered it; an empty ProductInfo when it is not installed.
        /// The online addresses come from the suite key's Online subkey, one value a field of
        /// ProductOnlineInfo, and the components are the suite key's other subkeys.
        /// </summary>
        public static ProductInfo CreateSuiteInfo()
        {
            string suiteKey = TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey;
            ProductInfo suiteInfo = TouchCommanderSuiteRegistryConfigInfo.CreateProductInfo(suiteKey) ?? new ProductInfo();
            suiteInfo.productOnlineInfo = new ProductOnlineInfo();
            suiteInfo.Components = new List<string>();

            RegistryKey rSuiteKey = Registry.CurrentUser.OpenSubKey(suiteKey);
            if (rSuiteKey != null)
            {
                RegistryKey rOnlineKey = rSuiteKey.OpenSubKey(OnlineKey);
                if (rOnlineKey != null)
                {
                    foreach (FieldInfo field in typeof(ProductOnlineInfo).GetFields())
                        field.SetValue(suiteInfo.productOnlineInfo, rOnlineKey.GetValue(field.Name) as string);
                    rOnlineKey.Close();
                }
                foreach (string name in rSuiteKey.GetSubKeyNames())
                {
                    // Registry key names are case-insensitive.
                    if (string.Compare(name, OnlineKey, true) != 0 && string.Compare(name, EnvironmentConfig.ProductRegistryInfoFactory.LangKey, true) != 0)
                        suiteInfo.Components.Add(name);
                }
                rSuiteKey.Close();
            }
            return suiteInfo;
        }
    }
}
