namespace SelectDialog.Shell
{
    /// <summary>
    /// Reports whether path has sub-folders, so its tree node shows an expand mark or none.
    /// </summary>
    class ThreadFolderSubdir : ThreadExecutor
    {
        public delegate void DUpdateFolder(object container, bool hasSubfolders);
        public static DUpdateFolder updateFolder;

        public override void StartPoint()
        {
            updateFolder(container, folderScaner.isHaveSubDir(path));
            exit(System.Threading.Thread.CurrentThread);
        }
    }
}
