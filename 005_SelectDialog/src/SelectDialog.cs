/*
 * Wraps a ViewManager as an open/save dialog object. The constructor hooks callbacks into the
 * manager, the property setters push options into it, and ShowDialog runs it and reports only OK
 * or Cancel. While the manager runs, it calls back SelectFolder and SelectedFile, which build
 * SelectedDirectory and SelectedName, and ChangeFilter, which records FilterIndex; GetFileName
 * hands the current name back to it. Set options before ShowDialog, read results after it, and
 * call Dispose to release the manager.
 */
using System;
using System.Windows.Forms;


namespace SelectDialog
{
	public class SelectDialog:IDisposable
	{
		private string[] _filters;
		public SelectDialog()
		{
			// The manager is created before any property can be set, so every setter below can
			// forward to it; open mode and file selection start true, matching the _openDialog and
			// _selectFile initializers.
			vManager = new Viewer.ViewManager();
			vManager.SelectDir += new Viewer.ViewManager.Select(SelectFolder);
			vManager.SelectFail += new Viewer.ViewManager.Select(SelectedFile);
			vManager.OpenDialog = true;
			vManager.SelectFile =  true;
			vManager.ChangeFilter = new Viewer.ViewManager.ChangeActiveFilter(ChangeFilter);
			vManager.GetFileName =  new Viewer.ViewManager.GetName(GetFileName);
		}

		public void SetFilePreViewMode(int mode)
		{
			vManager.SetFilePreViewMode(mode);
		}

		public bool OpenFileList
		{
			get
			{
				return vManager.OpenFileList;
			}
			set
			{
				vManager.OpenFileList = value;
			}
		}

		private bool _overwritePrompt;
		public bool OverwritePrompt
		{
			get
			{
				return _overwritePrompt;
			}
			set
			{
				_overwritePrompt = value;
				vManager.OverwritePrompt = _overwritePrompt;
			}
		}
		
		public bool ShowDirectoryInList
		{
			get
			{
				return vManager.ShowDirectoryInList;
			}
			set
			{
				vManager.ShowDirectoryInList = value;
			}
		}
		/// <summary>
		/// Stays -1 until the manager reports a filter change through ChangeFilter.
		/// </summary>
		private int _filterIndex = -1;
		public int FilterIndex
		{
            get
            {
                return _filterIndex;
            }
		}

		public string[] Filters
		{
            get
            {
                return _filters;
            }
            set
            {
                _filters = value;
                vManager.Filters = _filters;
            }
		}

		private void ChangeFilter(int newFilterIndex)
		{
            _filterIndex = newFilterIndex;
		}


		private string _initialDirectory = "";
		public string InitialDirectory
		{
			get
			{
				return _initialDirectory;
			}
			set
			{
				// A path that is not an existing directory is dropped silently, leaving both this
				// field and the manager's value unchanged.
				if(Shell.FolderScaner.FolderExist(value))
				{
					_initialDirectory = value;
					vManager.InitialDirectory = value;
				}
			}
		}

		private string _selectedName = "";
		public string SelectedName
		{
			get
			{
				return _selectedName;
			}
		}

		private string _selectedDirectory = "";
		public string SelectedDirectory
		{
			get
			{
				return _selectedDirectory;
			}
		}

		private string GetFileName()
		{
			return _selectedName;
		}

		public string DefaultFileName
		{
			set
			{
				vManager.SetDefaultFileName(value) ; 
			}
		}
		private string _title;
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
				vManager.Title = _title;
			}
		}

		private bool _selectFile = true;
		public bool SelectFile
		{
			get
			{
				return _selectFile;
			}
			set
			{
				// In save mode the requested value is ignored and the stored one is sent again, so
				// file selection can only be switched while in open mode.
				if(this._openDialog)
				{
					_selectFile = value;
				}
				vManager.SelectFile = _selectFile;
			}
		}

		private bool _openDialog = true;
		public bool OpenDialog
		{
			get
			{
				return _openDialog;
			}
			set
			{

				// Runs before _openDialog changes, so the SelectFile guard still sees the old
				// mode: switching from open to save turns file selection off, whereas setting
				// false while already in save mode leaves it unchanged.
				if(value == false) SelectFile = false;
				_openDialog = value;
				vManager.OpenDialog = _openDialog;
			}
		}


		private bool _showExtension = false;
		public bool ShowExtension
		{
			get
			{
				return _showExtension;
			}
			set
			{
				_showExtension = value;
				vManager.SetShowExtension(value);
			}
		}

		private Viewer.ViewManager vManager;
		public DialogResult ShowDialog()
		{

			vManager.SelectFile = this.SelectFile;
			// A default is chosen from Shell.Local only when no title was given; BrowserForm fills
			// those strings with translated text.
			if((Title == "")||(Title == null))
			{
				if(this._openDialog)
				{
					vManager.Title = Shell.Local.strOpen;
				}
				else
				{
					vManager.Title = Shell.Local.strSave;
				}
			}
			// Any result other than OK is reported as Cancel.
			if(vManager.Run() == DialogResult.OK) 
			{
				return DialogResult.OK;
			}
			return DialogResult.Cancel;
		}

		private void SelectFolder( string e)
		{
			_selectedDirectory = e;
			// In open mode with folder selection, the chosen folder itself becomes the result
			// name.
			if (!_selectFile && _openDialog) _selectedName = e;
		}

		private void SelectedFile(string e)
		{
			// Plain concatenation with no separator added, so the directory from SelectFolder must
			// already end with one: "\Temp\" plus "a.txt" gives "\Temp\a.txt"; before any folder
			// is reported the name stands alone.
			_selectedName = _selectedDirectory + e;
		}
		#region IDisposable Members

		public void Dispose()
		{
			this.vManager.Dispose();
		}
		#endregion
	}
}
