/*
 * A parameter whose value is a local file path; multipart requests upload the contents of that
 * file.
 */
namespace HTTPUtils.Provider
{
    public class FileParam : Param
    {
        public FileParam(string name, string value)
            : base(name, value) { }
    }
}
