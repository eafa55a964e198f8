// Stand-in for the device's coredll FindFirstFile / FindNextFile / FindClose. Managed: a
// search is a list of the folder's entries kept in a table by handle, and '\' in the pattern
// is the platform's separator. As on the device, no "." or ".." entries are listed.
using System.Collections.Generic;
using System.IO;

namespace PInvokeCS.IO
{
    public class Win32FileSearch
    {
        public const int INVALID_HANDLE_VALUE = -1;
        public const int FILE_ATTRIBUTE_DIRECTORY = 0x10;

        public struct WIN32_FIND_DATA
        {
            public int dwFileAttributes;
            public string cFileName;
        }

        private static readonly Dictionary<int, Queue<string>> searches = new Dictionary<int, Queue<string>>();
        private static int lastHandle;

        public static int FindFirstFile(string fileName, ref WIN32_FIND_DATA findData)
        {
            string pattern = fileName.Replace('\\', Path.DirectorySeparatorChar);
            Queue<string> entries;
            try
            {
                string dir = Path.GetDirectoryName(pattern);
                entries = new Queue<string>(Directory.GetFileSystemEntries(dir == "" ? "." : dir, Path.GetFileName(pattern)));
            }
            catch (System.Exception)
            {
                return INVALID_HANDLE_VALUE;
            }
            if (entries.Count == 0)
                return INVALID_HANDLE_VALUE;
            lock (searches)
            {
                searches.Add(++lastHandle, entries);
                Next(entries, ref findData);
                return lastHandle;
            }
        }

        public static int FindNextFile(int handle, ref WIN32_FIND_DATA findData)
        {
            Queue<string> entries;
            lock (searches)
            {
                if (!searches.TryGetValue(handle, out entries) || entries.Count == 0)
                    return 0;
                Next(entries, ref findData);
                return 1;
            }
        }

        public static int FindClose(int handle)
        {
            lock (searches)
                return searches.Remove(handle) ? 1 : 0;
        }

        private static void Next(Queue<string> entries, ref WIN32_FIND_DATA findData)
        {
            string entry = entries.Dequeue();
            findData.cFileName = Path.GetFileName(entry);
            // Files get attribute 0 here, unlike the device, whose FindFirstFile reports a file's
            // real attribute bits, such as read-only, hidden or archive.
            findData.dwFileAttributes = Directory.Exists(entry) ? FILE_ATTRIBUTE_DIRECTORY : 0;
        }
    }
}
