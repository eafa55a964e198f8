using EnvironmentConfig;
using EnvironmentConfig.DataValue;

namespace TouchCommanderEnviromentConfig
{
    /// <summary>
    /// Where the suite's setup keeps its settings: the suite key under the current user, one
    /// subkey a component.
    /// </summary>
    public class TouchCommanderSuiteRegistryConfigInfo
    {
        public static string SuiteRegistryKey = @"Software\jalnovex\touchcommander";

        /// <summary>
        /// Null when the component has no key.
        /// </summary>
        public static ProductInfo CreateComponentProductInfo(string componentName)
        {
            return CreateProductInfo(SuiteRegistryKey + @"\" + componentName);
        }

        internal static ProductInfo CreateProductInfo(string rootKey)
        {
            ProductRegisryInfo regInfo = ProductRegistryInfoFactory.Create();
            regInfo.RootKey = rootKey;
            return new ProductInfoFactory().CreateProductInfo(regInfo);
        }
    }
}
