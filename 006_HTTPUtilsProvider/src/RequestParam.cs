/*
 * Name and value pair shared by Param and FileParam; for a FileParam the loader reads the value as
 * a file path.
 */
namespace HTTPUtils.Provider
{
    public class RequestParam
    {
        private string _name;
        private string _value;

        public RequestParam(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string value
        {
            get { return _value; }
            set { _value = value; }
        }

    }
}
