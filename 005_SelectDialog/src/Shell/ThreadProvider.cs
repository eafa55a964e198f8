using System;
using System.Collections.Generic;
using System.Threading;

namespace SelectDialog.Shell
{
    class ThreadProvider
    {
        private List<Thread> folderThreads = new List<Thread>();
        private List<Thread> fileThreads = new List<Thread>();
        // Guards both lists: scanner threads remove themselves through StopThread while the UI
        // thread walks them.
        private object syncObj = new object();
        private bool folderPriority = true;
        private bool work = true;
        

        /// <summary>
        /// The priority is set before the start: a short scan may have ended by the time Start
        /// returns, and a finished thread takes no priority.
        /// </summary>
        public void AddFileScaner(Thread tEx)
        {
            lock (syncObj)
            {
                if (work)
                {
                    fileThreads.Add(tEx);
                    // File threads always get BelowNormal, whichever mode is active.
                    tEx.Priority = ThreadPriority.BelowNormal;
                    tEx.Start();
                }
            }
        }
        /// <summary>
        /// Once StopAllThread has run, new scanners are neither started nor tracked.
        /// </summary>
        public void AddFolderScaner(Thread tEx)
        {
            lock (syncObj)
            {
                if (work)
                {
                    folderThreads.Add(tEx);
                    // Folder scans drop to Lowest while file work has priority, so file listing comes
                    // first.
                    if (folderPriority)
                        tEx.Priority = ThreadPriority.BelowNormal;
                    else tEx.Priority = ThreadPriority.Lowest;                
                    tEx.Start();
                }
            }
        }
        public void StopAllThread()
        {
            lock (syncObj)
            {
                work = false;
                foreach (Thread item in fileThreads)
                    item.Abort();
                foreach (Thread item in folderThreads)
                    item.Abort();            
            }
        }
        public void ChangePriorityToFile()
        {
            lock (syncObj)
            {
                folderPriority = false;
                // A scanner that aborted itself stays in its list, and a finished thread takes no
                // priority.
                foreach (Thread item in fileThreads)
                    if (item.IsAlive) item.Priority = ThreadPriority.BelowNormal;
                foreach (Thread item in folderThreads)
                    if (item.IsAlive) item.Priority = ThreadPriority.Lowest;
            }
        }

        /// <summary>
        /// Only removes the thread from tracking; it does not abort it.
        /// </summary>
        public void StopThread(Thread item)
        {
            lock (syncObj)
            {
                if (fileThreads.IndexOf(item) != -1)
                    fileThreads.Remove(item);
                if (folderThreads.IndexOf(item) != -1)
                    folderThreads.Remove(item);
            }
        }
        /// <summary>
        /// Switching back to folders aborts all file threads instead of lowering them.
        /// </summary>
        public void ChangePriorityToFolder()
        {
            lock (syncObj)
            {
                folderPriority = true;
                foreach (Thread item in folderThreads)
                    if (item.IsAlive) item.Priority = ThreadPriority.BelowNormal;
                foreach (Thread item in fileThreads)
                    item.Abort();
                fileThreads.Clear();
            }
        }
    }
}
