/*
 * File system helpers for the dialog. Static methods split a semicolon-separated filter, read
 * icons, sizes and short dates, and check that a folder exists. Instance methods list sorted
 * folder and file names and walk a directory with the Win32 find API. GetFirstFile and GetNextFile
 * share the handle field, so GetFirstFile must start each search and GetNextFile is then called
 * until it returns null; one instance can run only one such search at a time.
 */
using PInvokeCS.IO;
using PInvokeCS.Imaging;
using System;
using System.IO;
using System.Drawing;
using System.Collections;


namespace SelectDialog.Shell
{
	internal class FolderScaner
	{
		public FolderScaner()
		{

		}

		private int handle ;
		/// <summary>
		/// Cuts filter at each ';' and queues the pieces in order: "*.txt;*.doc" yields "*.txt"
		/// then "*.doc"; "a;;b" keeps an empty piece between them, a trailing ';' adds none, and an
		/// empty string gives an empty queue.
		/// </summary>
		public static Queue GetSubfilters(string filter)
		{
			Queue q = new Queue();
			while(filter.Length>0)
			{
				////////////// search for ';'
				for(int i=0;i<filter.Length;i++)
				{
					if(filter[i]==';')
					{
						q.Enqueue(filter.Substring(0,i));
						filter = filter.Remove(0,i+1);
						break;
					}
					else
					{
						if(i == filter.Length-1)
						{
							q.Enqueue(filter);
							filter = filter.Remove(0,i+1);
							break;
						}
					}
					
				}
			}
			return q;
		}

		public static Icon ExtractIconFromFile(string fileName, bool bigSize)
		{
			// Any failure in the icon call yields null, so callers must handle a missing icon.
			try
			{
				if (bigSize)
				{
					return WinGDI.ExtractIconFromFile(fileName);
				}
				else
				{
					return WinGDI.ExtractIconFromFile(fileName, WinGDI.SHGFI_SMALLICON);
				}
			}
			catch
			{
				return null;
			}

		}

		public static bool FolderExist(string patc)
		{
			return Directory.Exists(patc);
		}


		public static long ExtractSizeOfFile(string fileName)
		{
			// A missing file gives 0 rather than an exception; the two date methods below likewise
			// return an empty string.
			if (File.Exists(fileName))
			{
				FileInfo fileInfo = new FileInfo(fileName);
				return fileInfo.Length;
			}
			return 0L;
		}

		public static string ExtractDateOfCreate(string fileName)
		{
			if (File.Exists(fileName))
			{
				FileInfo fileInfo = new FileInfo(fileName);
				return fileInfo.CreationTime.ToShortDateString();
			}
			return "";
		}

		public static string ExtractDateOfUpdate(string fileName)
		{
			if (File.Exists(fileName))
			{
				FileInfo fileInfo = new FileInfo(fileName);
				return fileInfo.LastWriteTime.ToShortDateString();
			}
			return "";
		}

		public Queue GetFolderList(string path)
		{
			Queue paths = new Queue();
			DirectoryInfo di = new DirectoryInfo(path); 
			DirectoryInfo[] dirs = di.GetDirectories(); 

			foreach(DirectoryInfo item in dirs)
			{
				paths.Enqueue(item.Name);
			}

			// Queue has no sort, so the names go through an array and back, ending in the order of
			// the default comparer.
			object[] sorted = paths.ToArray();
			Array.Sort(sorted);
			paths.Clear();
			foreach(string item in sorted)
			{
				paths.Enqueue(item);
			}

			return paths;

		}

		public bool isHaveSubDir(string path)
		{
			try
			{
				string filter = "*";
				Win32FileSearch.WIN32_FIND_DATA p = new Win32FileSearch.WIN32_FIND_DATA();
				// path is joined to "*" directly, so it must end with a separator for the search
				// to look inside the folder.
				int handle = Win32FileSearch.FindFirstFile(path + filter, ref p);
				if(handle != Win32FileSearch.INVALID_HANDLE_VALUE)
				{
					do
					{
						// Stops at the first entry with the directory attribute, closing the
						// handle before returning.
						if((p.dwFileAttributes & Win32FileSearch.FILE_ATTRIBUTE_DIRECTORY) == Win32FileSearch.FILE_ATTRIBUTE_DIRECTORY)
						{
							Win32FileSearch.FindClose(handle);
							return true;
						}
					}
					while(Win32FileSearch.FindNextFile(handle, ref p) != 0);
				}
				Win32FileSearch.FindClose(handle);
				return false;
			}
			catch
			{
				return false;
			}
		}

		protected int Compare(FileInfo inf1,FileInfo inf2)
		{
			string s1=inf1.Name;
			string s2 = inf2.Name;
			return Comparer.Default.Compare(s1,s2);
		}

		public FileInfo[] GetFileList(string path, string filter)
		{
			FileInfo[] files2 = null;
			try
			{

				DirectoryInfo di = new DirectoryInfo(path); 
				if(filter != "")
				{
					files2 = di.GetFiles(filter);
				}
				else
				{
					files2 = di.GetFiles();
				}


				// Orders by file name through Compare, so case and culture follow
				// Comparer.Default.
				Array.Sort(files2,new Comparison<FileInfo>(Compare) );

				return files2;
			}
			catch
			{
				// Returns what was reached: null if listing failed, or the unsorted array if
				// sorting failed.
				return files2;
			}
		}

		public string GetFirstFile( string path, string filter)
		{
			Win32FileSearch.WIN32_FIND_DATA p = new Win32FileSearch.WIN32_FIND_DATA();
			handle = Win32FileSearch.FindFirstFile(path + filter, ref p);
			if(handle != Win32FileSearch.INVALID_HANDLE_VALUE)
			{
				// A directory entry is skipped by moving on to GetNextFile, which recurses past
				// further directories until it finds a file or the end.
				if( (p.dwFileAttributes & Win32FileSearch.FILE_ATTRIBUTE_DIRECTORY) != Win32FileSearch.FILE_ATTRIBUTE_DIRECTORY)
				{
					return p.cFileName;
				}
				return GetNextFile();
			}

			Win32FileSearch.FindClose(handle);
			return null;
		}

		public string GetNextFile()
		{
			Win32FileSearch.WIN32_FIND_DATA p = new Win32FileSearch.WIN32_FIND_DATA();

			if(Win32FileSearch.FindNextFile(handle, ref p) != 0)
			{
				if((p.dwFileAttributes & Win32FileSearch.FILE_ATTRIBUTE_DIRECTORY) != Win32FileSearch.FILE_ATTRIBUTE_DIRECTORY)
				{
					return p.cFileName;
				}
				return GetNextFile();
			}

			// End of the search closes the shared handle, so the search must be restarted with
			// GetFirstFile.
			Win32FileSearch.FindClose(handle);
			return null;
		}
	}
}
