/*
 * Describes a country by numeric code, display name and cost, together with its list of operators;
 * instances sort alphabetically by FrendlyName through CompareTo.
 */
using System;
using System.Collections.Generic;

namespace EnvironmentConfig.DataValue
{
    public class Country:IComparable
    {
        #region Query
        /// <summary>
        /// Cost defaults to 0 here.
        /// </summary>
        public Country(int code, string frendlyName):this(code, frendlyName, 0)
        { }

        public Country(int code, string frendlyName, float costOfProduct)
        {
            this.Code = code;
            this.FrendlyName = frendlyName;
            this.Cost = costOfProduct;
            // Operators starts as an empty list, so callers can add operators without a null
            // check.
            this.Operators = new List<Operator>();
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Uses a culture-aware name comparison; any argument that is not a Country, null included,
        /// compares as equal (0).
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Country)
                return String.Compare(this.FrendlyName, (obj as Country).FrendlyName);
            return 0;
        }

        #endregion

        #region Attributes
        public int Code;
        public string FrendlyName;
        public float Cost;
        public List<Operator> Operators;
        #endregion
    }
}
