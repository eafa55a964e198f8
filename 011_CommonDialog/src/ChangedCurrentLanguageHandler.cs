using EnvironmentConfig.DataValue;

namespace CommonDialog
{
    /// <summary>
    /// Raised by AboutControl with the language the user chose.
    /// </summary>
    public delegate void ChangedCurrentLanguageHandler(ProductLangInfo langInfo);
}
