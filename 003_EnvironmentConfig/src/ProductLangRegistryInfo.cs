/*
 * Names the language subkey and the two value names stored inside it.
 */
namespace EnvironmentConfig
{
    public class ProductLangRegistryInfo
    {
        #region Attributes
        public string LangKey;
        public string CurrentLangValue;
        public string DirectoryValue;
        #endregion Attributes
    }
}
