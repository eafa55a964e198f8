/*
 * On a worker thread, walks every item of the ListView held in container and extracts two icons
 * from each item's file. It passes the item and both icons to updateFile, then reports its thread
 * through exit.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SelectDialog.Shell
{
    class ThreadFileUpdater : ThreadExecutor
    {
        public delegate void DUpdateFile(ListViewItem container, Icon Lico, Icon Sico);
        public static DUpdateFile updateFile;
        public delegate string DGetName(ListViewItem lvi);
        public static DGetName GetFileName;
        
        public override void StartPoint()
        {
            string absName;
            foreach (ListViewItem item in ((ListView)container).Items)
            {
                // path is joined by plain concatenation, so it must already end with a separator.
                absName = path + GetFileName(item);                
                // The call with true supplies the Lico argument and the call with false supplies
                // Sico.
                updateFile(item, FolderScaner.ExtractIconFromFile(absName, true), FolderScaner.ExtractIconFromFile(absName, false));
            }
            exit(System.Threading.Thread.CurrentThread);
        }
    }
}
