/*
 * Ordered list of request parameters that ContentLoader reads by index. Insertion order becomes
 * the order of fields in the request body, and duplicate names are kept.
 */
using System.Collections;

namespace HTTPUtils.Provider
{
	public class Params
	{
        private ArrayList contanter;
        public Params()
        {
            contanter = new ArrayList();
        }

        public void addParam(Param param)
        {
            contanter.Add(param);
        }

        public int getCount()
        {
            return contanter.Count;
        }
        /// <summary>
        /// Every stored item is a Param because addParam only accepts Param; an index outside 0 to
        /// count-1 throws.
        /// </summary>
        public Param getParamAt(int indx)
        {
            return (Param)contanter[indx];
        }

        public Param this[int indx]
        {
            get{ return getParamAt(indx); }
        }
	}
}
