/*
 * Describes an operator by display name with its list of priced short numbers; operators sort by
 * name, and ShortNumbers starts as an empty list.
 */
using System;
using System.Collections.Generic;

namespace EnvironmentConfig.DataValue
{
    public class Operator:IComparable
    {
        #region Query
        public Operator(string frendlyName)
        {
            this.FrendlyName = frendlyName;
            this.ShortNumbers = new List<ShortNumber>();
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Non-Operator arguments, null included, return 0, so they count as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if(obj is Operator)
                return String.Compare(this.FrendlyName, (obj as Operator).FrendlyName);
            return 0;
        }

        #endregion

        #region Attributes
        public string FrendlyName;
        public List<ShortNumber> ShortNumbers;
        #endregion
    }
}
