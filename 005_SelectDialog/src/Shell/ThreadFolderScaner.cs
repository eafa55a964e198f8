namespace SelectDialog.Shell
{
    /// <summary>
    /// Reports each sub-folder of path, with whether it has sub-folders of its own.
    /// </summary>
    class ThreadFolderScaner : ThreadExecutor
    {
        public delegate void DAddFolder(object container, string item, bool hasSubfolders);
        public DAddFolder addFolder;

        public override void StartPoint()
        {
            foreach (string item in folderScaner.GetFolderList(path))
                addFolder(container, item, folderScaner.isHaveSubDir(path + item + @"\"));
            exit(System.Threading.Thread.CurrentThread);
        }
    }
}
