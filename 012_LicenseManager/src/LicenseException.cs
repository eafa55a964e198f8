/*
 * Exception type for license failures. SetPurchasedSms catches only this type, so other exceptions
 * pass through it.
 */
using System;

namespace LicenseManager
{
    public class LicenseException:Exception
    {
        public LicenseException(string msg):base(msg)
        {
           
        }
        public LicenseException(string msg, Exception e):base(msg,e)
        {
            
        }
    }
}
