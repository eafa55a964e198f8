/*
 * Describes one SMS short number with its message body, price, Profed value and currency name;
 * CompareTo orders numbers by ascending price.
 */
using System;


namespace EnvironmentConfig.DataValue
{
    public class ShortNumber : IComparable
    {
        #region Query

        /// <summary>
        /// The this. prefix is needed on the Profed line because the parameter has the same name as
        /// the field.
        /// </summary>
        public ShortNumber(string number, string smsBody, float price, float Profed, string currencyFrendlyName)
        {
            this.Number = number;
            this.Price = price;
            this.SmsBody = smsBody;
            this.Profed = Profed;
            this.CurrencyFrendlyName = currencyFrendlyName;
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Compares by Price only: 1.5 against 3 gives -1, so 1.5 sorts first; equal prices and
        /// non-ShortNumber arguments give 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ShortNumber)
            {
                if (this.Price > (obj as ShortNumber).Price)
                    return 1;
                else if (this.Price < (obj as ShortNumber).Price)
                    return -1;
                else
                    return 0;
            }
            return 0;
        }

        #endregion

        #region Attributes
        public float Price;
        public float Profed;
        public string Number;
        public string SmsBody;
        public string CurrencyFrendlyName;
        #endregion
    }
}
