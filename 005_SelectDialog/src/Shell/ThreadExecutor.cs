using System.Threading;

namespace SelectDialog.Shell
{
    /// <summary>
    /// One scan run on its own thread: Prepear keeps what to scan and where to report, and the
    /// thread it returns runs StartPoint, which calls exit when it is done.
    /// </summary>
    abstract class ThreadExecutor
    {
        public delegate void ThreadExit(Thread thread);
        public ThreadExit exit;

        protected FolderScaner folderScaner = new FolderScaner();
        protected object container;
        protected string path;
        protected string filter;
        protected int TagHistory;

        /// <summary>
        /// The thread is not started: ThreadProvider starts it.
        /// </summary>
        public Thread Prepear(object container, string path, string filter, int tagHistory)
        {
            this.container = container;
            this.path = path;
            this.filter = filter;
            this.TagHistory = tagHistory;
            Thread thread = new Thread(new ThreadStart(StartPoint));
            thread.IsBackground = true;
            return thread;
        }

        public abstract void StartPoint();
    }
}
