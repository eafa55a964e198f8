/*
 * Carries what ContentLoader hands to cancel handlers: a user cancel, or an error together with
 * the exception behind it.
 */
using System;

namespace HTTPUtils.Provider.Content
{
    public class CancelLoadArgs
    {
        public bool isCancel;
        public bool isError;
        public System.Exception exeption;

        /// <summary>
        /// With no exception this yields "[ isCancel: True isError:False exeption: ]", because a
        /// null exception concatenates as empty text.
        /// </summary>
        public override string ToString()
        {
            string base_result = "[ isCancel: " + this.isCancel +
                                 " isError:" + this.isError +
                                 " exeption:" + this.exeption + " ]";
            return base_result;
        }
    }
}
