/*
 * Declares a disposable file-open dialog that is shown modally and configured through filters,
 * start folder, title and list options. After it closes, it reports the chosen file name and
 * filter index.
 */
using System;
using System.Windows.Forms;

namespace SelectDialog.Interface
{
    public interface IFileOpenDialog : IDisposable
    {
        DialogResult ShowDialog();
        void SetFilePreViewMode(int mode);
        string[] Filters
        {
            get;
            set;
        }

        string SelectedFileName
        {
            get;            
        }

        string InitialDirectory
        {
            get; 
            set;
        }

        string Title
        {
            get;
            set;
        }

        int SelectedFilterIndex
        {
            get;
        }

        bool OpenFileList
        {
            get;
            set;
        }
        bool ShowFolderInList
        {
            get;
            set;
        }

    }
}
