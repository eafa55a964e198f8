using System;
using System.Windows.Forms;

namespace l10n
{
    /// <summary>
    /// Represents that the decorated member is translatable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class TranslatableItem : Attribute
    {
        /// <summary>
        /// Fallback text, will be used when the associated file cannot be found.
        /// </summary>
        public string Default = "";

        /// <summary>
        /// Default stays empty, so such a field writes "" when unset.
        /// </summary>
        public TranslatableItem ()
            :base()
        {
            
        }

        /// <summary>
        /// Default is used when the field is null or empty at save or translate time.
        /// </summary>
        public TranslatableItem (string defaultStr)
            :base()
        {
            Default = defaultStr;
        }
    }

}
