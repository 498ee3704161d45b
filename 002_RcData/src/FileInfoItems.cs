using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UTrace = Sonic.UTrace.UTrace;


namespace RcData
{
    /// <summary>
    /// This keeps the container's contents for one folder, CurrentMediaPath, in DisplayedFiles. It
    /// also caches the total size and raises an event when the size changes.
    /// </summary>
    public class FileInfoItems
    {
        private RCEngineLib.FileContainerPx _FileContainer;
        /// <summary>
        /// This always ends with the separator. The root is "\".
        /// </summary>
        private string _CurrentMediaPath = "\\";

        // Keep Container Size AND ALSO Fire off an event when the value changes
        public event ContainerSizeKBChangedEventHandler ContainerSizeKBChanged;
        private long _ContainerSizeKB;

        private System.Collections.ObjectModel.ObservableCollection<FileInfoItem> _DisplayedFiles;
        /// <summary>
        /// This is a read-only view over _DisplayedFiles, so callers see change notifications but
        /// cannot edit the list.
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyObservableCollection<FileInfoItem> _ReadonlyDisplayedFiles;

        public FileInfoItems(RCEngineLib.FileContainerPx container)
        {
            _DisplayedFiles = new System.Collections.ObjectModel.ObservableCollection<FileInfoItem>();
            _ReadonlyDisplayedFiles = new System.Collections.ObjectModel.ReadOnlyObservableCollection<FileInfoItem>(_DisplayedFiles);

            _FileContainer = container; 
        }

        protected virtual void OnContainerSizeKBChanged(ContainerSizeKBChangedEventArgs args)
        {
            if (null != this.ContainerSizeKBChanged)
                ContainerSizeKBChanged(this, args);
        }
        

        /// <summary>
        /// On failure the size and list are still refreshed from the container, the exception is
        /// traced, and false is returned.
        /// </summary>
        public bool AddFiles(string mediaPath, string[] sourceFiles)
        {
            // If success, return true 
            bool ret_val = true;
            try
            {
                FileContainer.AddFiles(mediaPath, sourceFiles);
                UpdateContainerSize();
                // CurrentMediaPath ends with a separator, so mediaPath must too in order to match.
                // For example, "\docs\" matches but "\docs" does not.
                if (StringComparer.CurrentCultureIgnoreCase.Compare(mediaPath, this.CurrentMediaPath) == 0)
                    Display(CurrentMediaPath);
            }
            catch (Exception ex)
            {
                // Return failure
                ret_val = false;
                UpdateContainerSize();
                if (StringComparer.CurrentCultureIgnoreCase.Compare(mediaPath, this.CurrentMediaPath) == 0)
                    Display(CurrentMediaPath);

                UTrace.TraceOut.Error(ex);
            }
            return ret_val;
        }

        public void CreateFolder(string mediaPath)
        {
            // Assign the current DateTime to the modified and create date.
            uint uiDateLow = 0; 
            uint uiDateHigh = 0; 
            // The value is converted to Windows file time, which counts 100-ns ticks from the 1601
            // epoch, and then split into 32-bit halves. For example, 0x100000005 gives low 5 and
            // high 1.
            DateTime dtCreate = DateTime.UtcNow;  // We need UtcNow explicitly because of DateTime converts from
								  // utc to local when accessing fileInfo dates.
            long lFileTime = dtCreate.Ticks - new DateTime(1601, 1, 1).Ticks;  // Use DateTime() to avoid a static  ref to TimeZone

            // There are problems using BitConverter.GetBytes() with ulong values so we will manually convert ticks to parts
            uiDateLow = Convert.ToUInt32(lFileTime % 0x100000000);
            uiDateHigh = Convert.ToUInt32(lFileTime / 0x100000000);

            // The (int) casts keep the bit pattern, so halves above int.MaxValue become negative
            // ints.
            FileContainer.AddFolder(mediaPath, 0, (int)uiDateLow, (int)uiDateHigh);
            UpdateContainerSize();
            Display(CurrentMediaPath);
        }

        public bool Exists(string mediaPath)
        {
            bool ret_val = false;
            RCEngineLib.FileInfoPx fi = null;
            // The root always exists without asking the container. Any exception from GetFileInfo
            // counts as not existing.
            if (mediaPath == System.IO.Path.DirectorySeparatorChar.ToString())
                ret_val = true;
            else
            {
                try
                {
                    FileContainer.GetFileInfo(mediaPath, out fi);
                    if (!string.IsNullOrEmpty(fi.Name))
                        ret_val = true;
                }
                catch (Exception ex)
                {
                    UTrace.TraceOut.Error(ex);
                }
            }            
            return ret_val;
        }

        /// <summary>
        /// This rebuilds the list from scratch. The find handle is closed only when FindFirstFile
        /// succeeded.
        /// </summary>
        private void Display(string mediaPath)
        {
            _DisplayedFiles.Clear();

            int iHandle = 0;
            RCEngineLib.FileInfoPx fileInfo = null;    // Start out always null

            // Display the files in the current media path
            if (FileContainer.FindFirstFile(mediaPath, out fileInfo, out iHandle) == true)
            {
                do
                {                    
                    _DisplayedFiles.Add(new FileInfoItem(fileInfo));
                    fileInfo = null;   // The FileInfoPx pointer must be null (NULL IS A UNIQUE INPUT TO FindNextFile())
						        // for correctness of results next time and for cleanup
						        // FindFirstFile() and FindNextFile() will release previous internal references
						        // when re-assigned to external.
                 }
                while (FileContainer.FindNextFile(iHandle, out fileInfo) == true);
                FileContainer.FindClose(iHandle);
            }            
        }

        public void Refresh()
        {
            Display(CurrentMediaPath);
            UpdateContainerSize();
        }

        private bool HandleDeleteFile(string mediaPath)
        {
            // Strip off the dir separator char before removing from the engine
            string stripped_mpath = mediaPath.TrimEnd(System.IO.Path.DirectorySeparatorChar);

            bool changed_path = false;
            FileContainer.RemoveFile(stripped_mpath);
            // If the removed item is the current folder or one of its ancestors, the view jumps to
            // the root and returns true. The setter has then already redisplayed the list, and the
            // size is updated here.
            if (_CurrentMediaPath.TrimEnd(System.IO.Path.DirectorySeparatorChar) == stripped_mpath ||
                    _CurrentMediaPath.StartsWith(stripped_mpath + System.IO.Path.DirectorySeparatorChar))
            {
                CurrentMediaPath = System.IO.Path.DirectorySeparatorChar.ToString();
                UpdateContainerSize();
                changed_path = true;
            }
            return changed_path;

        }
        public void Remove(FileInfoItem item)
        {
            if (Exists(item.MediaPath))                 
            {
                // This item is removed from the list only if the view did not move, because a
                // moved view has already been rebuilt.
                if (HandleDeleteFile(item.MediaPath) == false)
                {
                    _DisplayedFiles.Remove(item);
                    UpdateContainerSize();
                }                
            }
        }

        public void Remove(string mediaPath)
        {
            if (Exists(mediaPath))
            {
                if (HandleDeleteFile(mediaPath) == false)
                    this.Refresh();
            }
       }

        public void RemoveAll()
        {
            this.FileContainer.RemoveAllFiles();
            _DisplayedFiles.Clear();
            UpdateContainerSize();
        }

        public RCEngineLib.FileContainerPx FileContainer
        {
            get
            {
                return _FileContainer;
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<FileInfoItem> DisplayedFiles
        {
            get
            {
                return _ReadonlyDisplayedFiles;
            }

        }


        public string CurrentMediaPath
        {
            get { return _CurrentMediaPath; }
            set
            {
                // The path is normalized to a single trailing separator, so "\docs\\" becomes
                // "\docs\" and "" becomes "\". Comparison ignores case, and paths that do not
                // exist are ignored.
                string newPath = value.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                if (StringComparer.CurrentCultureIgnoreCase.Compare(_CurrentMediaPath, newPath) != 0)
                {
                    if ((newPath == System.IO.Path.DirectorySeparatorChar.ToString()) ||
                        this.Exists(newPath.TrimEnd(System.IO.Path.DirectorySeparatorChar)))
                    {
                        _CurrentMediaPath = newPath;
                        Display(_CurrentMediaPath);
                    }
                }
            }
        }

        public long ContainerSizeKB
        {
            get { return _ContainerSizeKB; }
            // The setter fires the event on every assignment. UpdateContainerSize assigns only
            // when the size differs.
            set 
            {
                _ContainerSizeKB = value;
                ContainerSizeKBChangedEventArgs args = new ContainerSizeKBChangedEventArgs(this._ContainerSizeKB);
                this.OnContainerSizeKBChanged(args);
                    
             }
        }

        private void UpdateContainerSize()
        {
            int fileCount = 0;
            int dirCount = 0;
            int sizeKB = 0;

            FileContainer.GetCounts(out fileCount, out dirCount, out sizeKB);
            if (sizeKB != this.ContainerSizeKB)
                this.ContainerSizeKB = sizeKB;
        }

    }

}
