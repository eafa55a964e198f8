/*
 * Carries a product's current language and language directory, as stored under the language
 * registry subkey.
 */
namespace EnvironmentConfig.DataValue
{
    public class ProductLangInfo
    {
        public string CurrentLang;
        public string Directory;

        public ProductLangInfo() {}
        public ProductLangInfo(string curLang, string directory)
            : this()
        {
            this.CurrentLang = curLang;
            this.Directory = directory;
        }
    }
}
