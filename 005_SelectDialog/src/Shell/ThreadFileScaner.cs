/*
 * On a worker thread, lists the files in path that match filter and hands each to the static
 * addFile callback. It then calls RunUpdate for the path and reports its own thread through exit.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace SelectDialog.Shell
{
    class ThreadFileScaner: ThreadExecutor
    {
        public delegate void DAddFile(string item,string size,string create,string updated, int tagHistory, bool isFile);
        public static DAddFile addFile;
        public delegate void RunUpdateFiles(string path);
        public static RunUpdateFiles RunUpdate;
        public override void StartPoint()
        {
            FileInfo[] fi = folderScaner.GetFileList(path, filter);
            foreach (FileInfo item in fi)
                addFile(item.Name, (item.Length == 0) ? "0" : Math.Floor(item.Length / 1024.0f +  1).ToString(), item.CreationTime.ToShortDateString(), item.LastWriteTime.ToShortDateString(), TagHistory, true);
            RunUpdate(path);
            exit(System.Threading.Thread.CurrentThread);
        }
    }
}
