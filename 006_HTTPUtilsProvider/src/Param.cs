/*
 * A plain name and value field, the element type that Params stores.
 */
namespace HTTPUtils.Provider
{
    public class Param :RequestParam
    {
        public Param(string name, string value)
            : base(name, value)
        {
        }
    }
}
