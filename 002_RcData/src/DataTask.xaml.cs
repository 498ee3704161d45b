/*
 * Drives a WPF data-disc view. The user lays out files in a virtual media tree held by the
 * engine's file container and browses it with a back-history stack. Files can also come from a
 * quick-find category scan, and the user can make the disc bootable or load an existing disc
 * before burning. A burn runs StartRecord, which calls ConfigureJob and, when spanning is enabled,
 * SetupSpanning before the engine starts. Engine events then feed the progress, error and done
 * views through TaskState, and while spanning, discTask_OnComplete records each further disc. The
 * error lists are reset at each ConfigureJob and the spanning counters at each SetupSpanning.
 */
namespace RcData
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Data;
    using RCEngineLib;
    using RcBurnSupport;
    using Valletra.RCPlugin.RcBurnSupport;
    using PelvaNia.Framework;
    using Sonic.PluginFramework;
    using Valletra.WPF.Windows;
    using Valletra.WPF.Windows.Interop;
    using System.Windows.Documents;
    using System.ComponentModel;
    using System.Text;
    using System.Collections;
    using Microsoft.Win32;
    using System.IO;
    using UTrace = Sonic.UTrace.UTrace;
   
    /// <summary>
    /// Interaction logic for DataTask.xaml
    /// </summary>
    public partial class DataTask : RcTaskUI
    {
        // file system size presented in Kilobytes, its the engines convension
        private const int CD_KB_SIZE       =   716800;      
        /// <summary>
        /// These capacities are in kilobytes, the unit of FileSizeKB: 4505600 is 4400 × 1024 and
        /// 8499200 is 8300 × 1024. _DataTask_OnCatalogFileError tests a too-large file against them
        /// from DVD up to BD. The first size the file stays below, on a drive able to record that
        /// type, decides which fit flag is set.
        /// </summary>
        private const int DVD_KB_SIZE      =  4505600;
        private const int DVD9_KB_SIZE     =  8499200;
        private const int BD_KB_SIZE       = 24431616;                
        
        /// <summary>
        /// Boot image limits in bytes, compared with FileInfo.Length in GetBootableType. 1474560 is
        /// 1440 × 1024 and 2949120 is twice that. An image of exactly 1474560 bytes still counts as
        /// the smaller type, because that test uses less-or-equal.
        /// </summary>
        private const int SIZE_1_44MB = 1474560;
        private const int SIZE_2_88MB = 2949120;

        /// <summary>
        /// Media paths left by forward navigation, newest on top. Opening a folder, going up or
        /// picking an ancestor in FolderCombo pushes the current path, and Back and the mouse back
        /// button pop it. RemoveFromPathHistory prunes entries when a folder is renamed or removed,
        /// and HandlePathChanged enables BackBtn only while this holds something.
        /// </summary>
        private Stack<string> _PathHistory  = new Stack<string>();

        /// <summary>
        /// Names of quick-find categories whose results were added to the project. A scanned
        /// category lands in a top-level media folder named after it. QS_Scan_Click checks for that
        /// folder to decide whether a rescan first needs the old results removed.
        /// </summary>
        private List<string> _QSCategoriesScanned = new List<string>();
        /// <summary>
        /// Counts the categories actually scanned in the current QS_Scan_Click run, so it is 1
        /// while the first one scans. A value of 0 means no scan is running, and the scan handlers
        /// then leave the progress bar alone.
        /// </summary>
        private int _QSCurrentCategory = 0;

        /// <summary>
        /// Engine task created once in the constructor. Every recording, catalog, disc-loading and
        /// scanning call goes through it, and its events are the route back into this view while a
        /// burn runs.
        /// </summary>
        private DataDiscTaskPx _DataTask;
        /// <summary>
        /// Wraps the task's file container and keeps CurrentMediaPath, the media folder being
        /// browsed, together with the files shown for that folder.
        /// </summary>
        private FileInfoItems _FileItems = null;
        /// <summary>
        /// Files the engine reported as unrecordable during a job. ConfigureJob clears the list and
        /// the file-error handlers fill it. Both SetupSpanning and _DataTask_OnFileCheckEnd show it
        /// before recording goes on.
        /// </summary>
        private Valletra.RCPlugin.RcBurnSupport.FileListItems _FilesInError = null;
        /// <summary>
        /// Catalog files flagged as too large for the spanning disc size. Only
        /// _DataTask_OnCatalogFileError adds to this list, and SetupSpanning reads it right after
        /// SetupCatalog to offer a larger disc type.
        /// </summary>
        private Valletra.RCPlugin.RcBurnSupport.FileListItems _LargeFilesInError = null;
        /// <summary>
        /// Sorted view over DisplayedFiles; FileBurnList binds to its View so that folders come
        /// before files.
        /// </summary>
        private CollectionViewSource _FileItemsView;

        /// <summary>
        /// Selects the cancelling text in discTask_OnProgress. ConfigureNonSpanningSettings sets it
        /// back to false at each non-spanning job.
        /// </summary>
        private bool _CancelBurn;
        /// <summary>
        /// Copy of the VerifyDiscs setting taken in ConfigureJob. StartRecord adds the verify flag
        /// from it, and discTask_OnProgress uses it to pick the BD-RE recording text.
        /// </summary>
        private bool _VerifyEnabled;
        private bool _QS_Cancel = false;
        /// <summary>
        /// Fit results for too-large catalog files, reset in SetupSpanning before SetupCatalog. For
        /// each file a flag is only ever turned on. Once some file fits on nothing,
        /// _SomeCatalogFilesTooLarge is set and all three flags are cleared. Further checks then
        /// stop, so no larger type is suggested.
        /// </summary>
        private bool _CatalogFilesFitOnDVD = false;
        private bool _CatalogFilesFitOnDVD9 = false;
        private bool _CatalogFilesFitOnBD = false;
        private bool _SomeCatalogFilesTooLarge = false;

        /// <summary>
        /// Spanning progress. _CurrentSpanDisc is the zero-based index passed to RecordDisc, and
        /// _TotalSpanDiscCount is the disc count from SetupCatalog, left at 0 when no spanning is
        /// used. With a total of 3, discs 0, 1 and 2 are recorded; the third completion brings the
        /// counter to 3, which ends the job.
        /// </summary>
        private int _CurrentSpanDisc;
        private int _TotalSpanDiscCount;
        /// <summary>
        /// Per-disc capacity in KB reported by SetupCatalog; GetDiscType shows it in MB.
        /// </summary>
        private int _SpanningMediaKBSize;
        /// <summary>
        /// Set from the disc in the drive once spanning is chosen. GetDiscType uses them to pick
        /// the BD, DVD or CD label for prompts.
        /// </summary>
        private bool _UsingDVD;
        private bool _UsingBD;
        /// <summary>
        /// Start flags kept from ConfigureSpanningSettings, so that discTask_OnComplete can start
        /// each later disc with the same record and verify choice.
        /// </summary>
        private StartDiscTaskType _SpanningStartFlags;

        /// <summary>
        /// Sets up the engine's data-disc task with its events, the file list over its container,
        /// the drive wiring and the Quick Find list.
        /// </summary>
        public DataTask()
        {
            InitializeComponent();

            // The engine comes from the plugin manager's service list, and the data task created
            // from it lives as long as this view.
            EnginePx engine = PluginMgr.Current.ServiceList["RCEngine"].GetService(typeof(EnginePxClass)) as EnginePx;
            _DataTask = engine.CreateDataDiscTask();
            // All engine callbacks are attached here, before the file list is built or any drive
            // is selected.
            _DataTask.OnProgress += new ProgressEventHandler(discTask_OnProgress);
            _DataTask.OnComplete += new TaskEventHandler(discTask_OnComplete);
            _DataTask.OnError += new TaskErrorEventHandler(discTask_OnError);
            _DataTask.OnCancelled += new TaskEventHandler(discTask_OnCancelled);
            _DataTask.OnInsertMedia += new InsertMediaEventHandler(discTask_OnInsertMedia);
            _DataTask.OnInsertNextMedia += new InsertMediaEventHandler(_DataTask_OnInsertNextMedia);
            _DataTask.OnFileError += new FileErrorEventHandler(_DataTask_OnFileError);
            _DataTask.OnCatalogFileError += new FileErrorEventHandler(_DataTask_OnCatalogFileError);
            _DataTask.OnFileCheckEnd += new FileCheckEndEventHandler(_DataTask_OnFileCheckEnd);
            _DataTask.OnScanStart += new ScanStartEventHandler(_DataTask_OnScanStart);
            _DataTask.OnScanProgress += new ScanProgressEventHandler(_DataTask_OnScanProgress);
            _DataTask.OnScanEnd += new TaskEventHandler(_DataTask_OnScanEnd);
            // Raised when an added item clashes with an existing media path;
            // fileContainer_OnReplace answers with the user's choice.
            _DataTask.fileContainer.OnReplace += new ReplaceEventHandler(fileContainer_OnReplace);

            // Size changes of the container keep the bit budget gauge in step through
            // UpdateBitBudgetKBUsed.
            _FileItems = new FileInfoItems(_DataTask.fileContainer);
            _FileItems.ContainerSizeKBChanged += new ContainerSizeKBChangedEventHandler(_FileItems_ContainerSizeKBChanged);
            _FilesInError = new Valletra.RCPlugin.RcBurnSupport.FileListItems();
            _LargeFilesInError = new Valletra.RCPlugin.RcBurnSupport.FileListItems();

            // A CollectionViewSource over DisplayedFiles yields a ListCollectionView. Its
            // CustomSort is set to FolderSorter, so folders list first, in name order.
            _FileItemsView = new CollectionViewSource();
            _FileItemsView.Source = _FileItems.DisplayedFiles;
            ((ListCollectionView)_FileItemsView.View).CustomSort = new FolderSorter();
            FileBurnList.ItemsSource = _FileItemsView.View;
            // List input handlers are attached in code. Keys and mouse buttons drive navigation
            // and renaming, and drag and drop adds files to the current media folder.
            FileBurnList.SelectionChanged += new SelectionChangedEventHandler(FileBurnList_SelectionChanged);
            FileBurnList.KeyDown += new KeyEventHandler(FileBurnList_KeyDown);
            FileBurnList.MouseDown += new MouseButtonEventHandler(FileBurnList_MouseDown);
            FileBurnList.MouseDoubleClick += new MouseButtonEventHandler(FileBurnList_MouseDoubleClick);
            FileBurnList.DragOver += new DragEventHandler(FileBurnList_DragOver);
            FileBurnList.Drop += new DragEventHandler(FileBurnList_Drop);

            // New media in the selected drive resets the budget control's project type while no
            // disc is loaded.
            engine.OnNewMedia += new MediaEventHandler(_Engine_OnNewMedia);
            // The same drive list resource feeds the budget control, SelectDefaultDrive and every
            // GetSelectedDrive call, so all of them see the same selected drive. CommandTarget
            // routes the control's commands to the bindings handled here.
            BitBudgetBurn.SetDriveList(this.Resources["MyDriveList"] as Valletra.RCPlugin.RcBurnSupport.DriveList);
            BitBudgetBurn.CommandTarget = this;

            // Order matters here. Quick find is built first and the last used recorder is
            // reselected. DisplayPathTreeControl then fills the folder combo for the root and
            // attaches its selection handler.
            QS_Initialize();
            SelectDefaultDrive();
            DisplayPathTreeControl();
        }

        /// <summary>
        /// Fired by FileInfoItems when the container size changes, so the gauge follows adds and
        /// removes made through it.
        /// </summary>
        private void _FileItems_ContainerSizeKBChanged(object sender, ContainerSizeKBChangedEventArgs e)
        {
            UpdateBitBudgetKBUsed();
        }

        private void UpdateBitBudgetKBUsed()
        {
            // An empty project that is not bootable reports 0 KB without asking the engine;
            // otherwise TaskKBSize is shown. If reading TaskKBSize throws, the error goes to the
            // trace output and the gauge keeps its last value.
            int fileCount, dirCount, dirChainCount;
            _DataTask.fileContainer.GetCounts(out fileCount, out dirCount, out dirChainCount);
            if ((fileCount + dirCount != 0)
                || (MakeBootableButton.IsChecked == true))
            {
                try
                {
                    BitBudgetBurn.ProjectUsedKB = _DataTask.TaskKBSize;
                }
                catch (Exception ex)
                {
                    UTrace.TraceOut.Error(ex);
                }
            }
            else
            {
                BitBudgetBurn.ProjectUsedKB = 0;
            }
        }

        private void fileContainer_OnReplace(FileInfoPx existingFile, string SourcePath, bool multiFiles, out ReplaceResultType result)
        {
            // Turns a name clash into a ReplaceResultType, with different prompts for folders and
            // files. During a multi-item add the four-way dialog can also answer yes-to-all. A
            // single item only gets Yes, which replaces, or No, which skips, so a single-item
            // clash never cancels the add.
            ReplaceResultType res = ReplaceResultType.kReplaceCancel;

            string fileName = existingFile.Name;
            string curPath = existingFile.MediaPath;
            string path = curPath.TrimEnd(System.IO.Path.DirectorySeparatorChar);
            path = path.Substring(0, path.Length - fileName.Length);
            string msg;
            if (((existingFile.Attributes & FileAttributeType.kFileAttrDirectory) == FileAttributeType.kFileAttrDirectory))
            {
                msg = string.Format((string)FindResource("StrReplaceFolder"), fileName);
            }
            else
            {
                msg = string.Format((string)FindResource("StrReplaceFile"), fileName);
            }

            // Cancel and any unknown dialog result both cancel the rest of the add.
            if (multiFiles)
            {
                res = ReplaceResultType.kReplaceCancel;
                FileReplaceDlgResult respItemDlg = FileReplaceDlg.Show(msg);
                switch (respItemDlg)
                {
                    case FileReplaceDlgResult.Yes:
                        res = ReplaceResultType.kReplace;
                        break;
                    case FileReplaceDlgResult.YesToAll:
                        res = ReplaceResultType.kReplaceAll;
                        break;
                    case FileReplaceDlgResult.No:
                        res = ReplaceResultType.kReplaceSkip;
                        break;
                    case FileReplaceDlgResult.Cancel:
                    default:
                        res = ReplaceResultType.kReplaceCancel;
                        break;
                }
            }
            else
            {
                MessageBoxResult answer = Valletra.WPF.Windows.MessageBoxWindow.Show(msg, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (answer == MessageBoxResult.Yes)
                {
                    res = ReplaceResultType.kReplace;
                }
                else
                {
                    res = ReplaceResultType.kReplaceSkip;
                }
            }

            result = res;
        }


        #region Path History

        //--------------------------------------------------------

        private void ClearPathHistory()
        {
            // Used by ConfigureNewProject, since a fresh project has no folders to go back to.
            _PathHistory.Clear();
        }

        //--------------------------------------------------------

        private void RemoveFromPathHistory(string path)
        {
            // Drops every history entry equal to path or lying below it, compared
            // case-insensitively, so Back never leads into a removed or renamed folder. Removal
            // can leave the same path twice in a row, which is folded to one, and a top entry
            // equal to the current folder is popped. Example, oldest first: \, \A\, \A\B\, \ with
            // path \A\ keeps only \. If \ is also the current folder, the history ends empty.
            if (_PathHistory.Contains(path))
            {
                // ToArray lists the top of the stack first, so it is reversed to push the oldest
                // entry first and keep the order.
                string[] existingPaths = _PathHistory.ToArray();
                Array.Reverse(existingPaths);

                string lastPath = null;

                _PathHistory.Clear();
                foreach (string s in existingPaths)
                {
                    // An entry is kept when it is shorter than path or when its leading characters
                    // differ from path. A longer entry starting with path is a descendant and is
                    // dropped.
                    if (s.Length < path.Length || StringComparer.CurrentCultureIgnoreCase.Compare(path, s.Substring(0, path.Length)) != 0)
                    {
                        // lastPath starts null, so the first kept entry always passes this test.
                        if (StringComparer.CurrentCultureIgnoreCase.Compare(s, lastPath) != 0)
                        {
                            _PathHistory.Push(s);
                            lastPath = s;
                        }
                    }
                }
                // Without this pop, Back would first land on the folder already shown.
                if (_PathHistory.Count > 0 && StringComparer.CurrentCultureIgnoreCase.Compare(_PathHistory.Peek(), _FileItems.CurrentMediaPath) == 0)
                {
                    _PathHistory.Pop();
                }
            }
        }
        #endregion

        #region Path Tree Control

        //---------------------------------------------

        private void FolderCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking an ancestor in the combo is navigation, so the current path is pushed first
            // and Back returns to it.
            _PathHistory.Push(_FileItems.CurrentMediaPath);
            _FileItems.CurrentMediaPath = FolderCombo.SelectedItem.ToString();

            HandlePathChanged();

            FolderCombo.SelectedItem = _FileItems.CurrentMediaPath;
        }

        //--------------------------------------------------------

        private void DisplayPathTreeControl()
        {
            // The handler is detached while the items are rebuilt and the selection set. Otherwise
            // those changes would run FolderCombo_SelectionChanged and push an extra history
            // entry.
            FolderCombo.SelectionChanged -= new SelectionChangedEventHandler(FolderCombo_SelectionChanged);

            FolderCombo.Items.Clear();

            string path = _FileItems.CurrentMediaPath;
            // Builds one entry per ancestor. For \Docs\Photos\ the split gives empty, Docs,
            // Photos, empty. The empty parts are skipped, leaving \, \Docs\ and \Docs\Photos\, and
            // the last, deepest entry is selected.
            string[] splitPath = path.Split(System.IO.Path.DirectorySeparatorChar);
            StringBuilder sb = new StringBuilder();
            sb.Append(System.IO.Path.DirectorySeparatorChar);
            FolderCombo.Items.Add(sb.ToString());
            foreach (string s in splitPath)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    sb.AppendFormat("{0}{1}", s, System.IO.Path.DirectorySeparatorChar);
                    FolderCombo.Items.Add(sb.ToString());
                }
            }
            // Selecting the deepest entry and calling HandlePathChanged keeps Back and Up in step
            // after every navigation that redraws the combo.
            FolderCombo.SelectedIndex = FolderCombo.Items.Count - 1;
            HandlePathChanged();

            FolderCombo.SelectionChanged += new SelectionChangedEventHandler(FolderCombo_SelectionChanged);
        }
        #endregion

        #region UI Enable/Disable

        //--------------------------------------------------------

        private void EnableControls()
        {
            FileBurnList.IsEnabled = true;
            // While Load Disc is checked, the bootable toggle and the drive selection stay
            // disabled and UnlockPaths is not called.
            if (LoadDiscButton.IsChecked == false)
            {
                MakeBootableButton.IsEnabled = true;
                DriveCombobox.IsEnabled = true;
                UnlockPaths();
            }
            EjectButton.IsEnabled = true;
            BitBudgetBurn.IsEnabled = true;

            AddFile.IsEnabled = true;
            AddFolder.IsEnabled = true;

            LoadDiscButton.IsEnabled = true;
            NewProject.IsEnabled = true;

            BackBtn.IsEnabled = true;
            UpOneLevel.IsEnabled = true;
            NewFolder.IsEnabled = true;
            DeleteFile.IsEnabled = true;
            FolderCombo.IsEnabled = true;

            QS_Expander.IsEnabled = true;

            // Delete, Back and Up were just enabled unconditionally. These two calls narrow them
            // again to the current selection, history and folder.
            EnableDisableDeleteBtn();

            HandlePathChanged();

            // Clearing Busy lets the burn, eject and new-project actions run again.
            Busy = false;
        }

        //--------------------------------------------------------

        private void DisableControls()
        {
            // Clearing the selection raises FileBurnList_SelectionChanged, which commits an open
            // rename before the list is disabled. Busy then blocks the burn, eject and new-project
            // actions until EnableControls or QS_ShowSelection clears it.
            FileBurnList.SelectedIndex = -1;
            FileBurnList.IsEnabled = false;

            DriveCombobox.IsEnabled = false;
            BitBudgetBurn.IsEnabled = false;
            AddFile.IsEnabled = false;
            AddFolder.IsEnabled = false;
            LoadDiscButton.IsEnabled = false;
            MakeBootableButton.IsEnabled = false;
            NewProject.IsEnabled = false;
            BackBtn.IsEnabled = false;
            UpOneLevel.IsEnabled = false;
            NewFolder.IsEnabled = false;
            DeleteFile.IsEnabled = false;
            FolderCombo.IsEnabled = false;

            // The quick-find panel is collapsed and disabled, so no scan can be started while a
            // burn or disc load runs.
            QS_Expander.IsExpanded = false;
            QS_Expander.IsEnabled = false;

            EjectButton.IsEnabled = false;

            Busy = true;
        }

        //--------------------------------------------------------

        private void SelectDefaultDrive()
        {
            // LastRecorder holds the description saved by ConfigureJob, and the first drive with
            // an equal description is selected. With no saved name, or no match, the combo keeps
            // its own default.
            if (string.IsNullOrEmpty(Properties.Settings.Default.LastRecorder))
            {
                return;
            }

            Valletra.RCPlugin.RcBurnSupport.DriveList driveList = this.Resources["MyDriveList"] as Valletra.RCPlugin.RcBurnSupport.DriveList;
            foreach (Valletra.RCPlugin.RcBurnSupport.DriveItem item in driveList)
            {
                if (item.Description == Properties.Settings.Default.LastRecorder)
                {
                    DriveCombobox.SelectedItem = item;
                    break;
                }
            }
        }

        #endregion

        #region ListView Handlers

        //----------------------------------------------------------------------------------------

        private void ItemRenameTextbox_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs when the rename text box appears, so typing replaces the whole name at once.
            TextBox mySender = sender as TextBox;
            mySender.Focus();
            mySender.SelectAll();
        }

        //--------------------------------------------------------

        private void FileBurnList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Moving the selection away from an item still in edit mode commits its rename, the
            // same as pressing Return.
            if (FileBurnList.Items.Count > 0)
            {
                foreach (FileInfoItem removePrevItem in e.RemovedItems)
                {
                    if (removePrevItem.IsEdit)
                    {
                        FileBurnList_HandleRename(removePrevItem);
                    }
                }
            }
            EnableDisableDeleteBtn();
        }

        //--------------------------------------------------------

        private void HandlePathChanged()
        {
            // The root is the single separator string, and Up is disabled only there.
            if (_FileItems.CurrentMediaPath != System.IO.Path.DirectorySeparatorChar.ToString())
            {
                UpOneLevel.IsEnabled = true;
            }
            else
            {
                UpOneLevel.IsEnabled = false;
            }

            if (_PathHistory.Count > 0)
            {
                BackBtn.IsEnabled = true;
            }
            else
            {
                BackBtn.IsEnabled = false;
            }
        }

        //--------------------------------------------------------

        private void EnableDisableDeleteBtn()
        {
            if (FileBurnList.SelectedItems.Count > 0)
            {
                DeleteFile.IsEnabled = true;
            }
            else
            {
                DeleteFile.IsEnabled = false;
            }
        }

        //--------------------------------------------------------

        private void FileBurnList_HandleRename(FileInfoItem info)
        {
            // Edit mode is left and the list refreshed before renaming. The item therefore leaves
            // its text box even when the rename is then refused.
            info.IsEdit = false;
            FileBurnList.Items.Refresh();
            FileBurnList_Rename(info);
        }

        //--------------------------------------------------------

        private void FileBurnList_KeyDown(object sender, KeyEventArgs e)
        {
            // Backspace mirrors UpOneLevel_Click: the current path is pushed and its parent taken.
            // \A\B\ becomes \A, and \A\ becomes the root.
            switch (e.Key)
            {
                case System.Windows.Input.Key.Back:
                    if (_FileItems.CurrentMediaPath != System.IO.Path.DirectorySeparatorChar.ToString())
                    {
                        _PathHistory.Push(_FileItems.CurrentMediaPath);
                        string backPath = System.IO.Path.GetDirectoryName(_FileItems.CurrentMediaPath.TrimEnd(System.IO.Path.DirectorySeparatorChar));
                        _FileItems.CurrentMediaPath = backPath;
                        DisplayPathTreeControl();
                    }
                    break;
                case System.Windows.Input.Key.Delete:
                    FileBurnList_RemoveSelectedItems();
                    break;
                case System.Windows.Input.Key.F2:
                    FileBurnList_EditSelectedItem();
                    break;
                // Return opens a selected folder, or commits the rename when the item is being
                // edited.
                case System.Windows.Input.Key.Return:
                    if (FileBurnList.SelectedItem != null)
                    {
                        FileInfoItem item = FileBurnList.SelectedItem as FileInfoItem;
                        if (!item.IsEdit)
                        {
                            FileBurnList_OpenSelected();
                        }
                        else
                        {
                            FileBurnList_HandleRename(FileBurnList.SelectedItem as FileInfoItem);
                        }
                    }
                    break;
                // Escape cancels a rename, and UseDefaultName puts back the name the item had.
                case System.Windows.Input.Key.Escape:
                    if (FileBurnList.SelectedItem != null)
                    {
                        FileInfoItem item = FileBurnList.SelectedItem as FileInfoItem;
                        if (item.IsEdit)
                        {
                            item.IsEdit = false;
                            FileBurnList.Items.Refresh();
                            item.UseDefaultName();
                        }
                    }
                    break;
                default:
                    break;
            }
        }


        //--------------------------------------------------------

        private void FileBurnList_EditSelectedItem()
        {
            // Edit mode swaps the item's template for the rename box, and Refresh makes the list
            // pick up the change.
            if (FileBurnList.SelectedItem != null)
            {
                (FileBurnList.SelectedItem as FileInfoItem).IsEdit = true;
                FileBurnList.Items.Refresh();
            }
        }

        //--------------------------------------------------------

        private void FileBurnListContextMenu_Rename(object sender, RoutedEventArgs e)
        {
            FileBurnList_EditSelectedItem();
        }

        //--------------------------------------------------------

        private void FileBurnListContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // With no selection, only the entries that do not act on an item stay visible. Open
            // appears only for a folder that is not being renamed.
            if (FileBurnList.SelectedItem == null)
            {
                OpenContextMenuItem.Visibility = Visibility.Collapsed;
                ContextMenuSeparator.Visibility = Visibility.Collapsed;
                RemoveContextMenuItem.Visibility = Visibility.Collapsed;
                RenameContextMenuItem.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                FileInfoItem info = (FileInfoItem)FileBurnList.SelectedItem;
                if (info.IsDirectory && !info.IsEdit)
                {
                    OpenContextMenuItem.Visibility = Visibility.Visible;
                    ContextMenuSeparator.Visibility = Visibility.Visible;
                }
                else
                {
                    OpenContextMenuItem.Visibility = Visibility.Collapsed;
                    ContextMenuSeparator.Visibility = Visibility.Collapsed;
                }

                RemoveContextMenuItem.Visibility = Visibility.Visible;
                RenameContextMenuItem.Visibility = Visibility.Visible;
            }
        }

        //--------------------------------------------------------

        private void FileBurnList_Rename(FileInfoItem info)
        {
            // Trailing dots are stripped first, then surrounding spaces, so 'report..' becomes
            // 'report'. A name with nothing before its extension, such as '.txt', is refused and
            // the old name is restored.
            info.DisplayName = info.DisplayName.TrimEnd(new char[] { '.' }).Trim();

            if (string.IsNullOrEmpty(System.IO.Path.GetFileNameWithoutExtension(info.DisplayName)))
            {
                info.UseDefaultName();
                string msg = string.Format(this.FindResource("StrNeedFileName").ToString(), info.DisplayName);
                MessageBoxWindow.Show(msg,MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Folders are stored with a trailing separator, so one is appended before comparing
            // and looking up folder paths.
            string newPath = string.Format("{0}{1}", _FileItems.CurrentMediaPath, info.DisplayName);
            if (info.IsDirectory)
            {
                newPath += System.IO.Path.DirectorySeparatorChar;
            }

            // A new path equal to the old one apart from letter case counts as no change, and
            // nothing is sent to the container.
            if (string.Compare(newPath, info.MediaPath, true) != 0)
            {
                // Both the form with the separator and the form without it are checked, so a new
                // name that clashes with either a file or a folder is refused.
                if(!_FileItems.Exists(newPath) && !_FileItems.Exists(newPath.TrimEnd(System.IO.Path.DirectorySeparatorChar)))
                {
                    if (info.IsDirectory)
                    {
                        // History entries inside the folder are dropped before its path changes.
                        RemoveFromPathHistory(info.MediaPath);
                    }
                    // RenameFile takes the old media path and only the new leaf name; the item
                    // then takes the full new path.
                    _FileItems.FileContainer.RenameFile(info.MediaPath, System.IO.Path.GetFileName(newPath.TrimEnd(System.IO.Path.DirectorySeparatorChar)));
                    info.MediaPath = newPath;
                }
                else
                {
                    // The typed name is kept for the message, since UseDefaultName restores the
                    // old one.
                    string tmp = info.DisplayName;
                    info.UseDefaultName();
                    string msg = string.Format(this.FindResource("StrCannotRename").ToString(), info.DisplayName, tmp);
                    MessageBoxWindow.Show(msg,MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        //--------------------------------------------------------

        private void FileBurnList_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The first extra mouse button acts as Back; any other press commits a rename in
            // progress.
            if (e.XButton1 == MouseButtonState.Pressed)
            {
                if (_PathHistory.Count > 0)
                {
                    _FileItems.CurrentMediaPath = _PathHistory.Pop();

                    //Update the path control
                    DisplayPathTreeControl();
                }
            }
            else if (FileBurnList.SelectedItem != null)
            {
                FileInfoItem info = FileBurnList.SelectedItem as FileInfoItem;
                if (info.IsEdit)
                {
                    FileBurnList_HandleRename(FileBurnList.SelectedItem as FileInfoItem);
                }
            }
        }

        //---------------------------------------------

        private void FileBurnList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FileBurnList_OpenSelected();
        }

        //--------------------------------------------------------

        private void FileBurnList_NameChanged(object sender, TextChangedEventArgs e)
        {
            // Invalid characters are removed as they are typed, and the caret moves back by the
            // number removed. Typing one invalid character into a three-letter name after its
            // second letter gives four characters with the caret at 3. The trimmed text is one
            // shorter, so the caret lands at 2. Setting Text raises this handler again, but the
            // second pass finds nothing to remove.
            TextBox s = sender as TextBox;
            if (DiscTaskHelper.TrimBadFileNameChars(s.Text) != s.Text)
            {
                UTrace.TraceOut.Info("FileBurnList_NameChanged: Invalid filename character input");
                int pos = s.CaretIndex;
                string newText = DiscTaskHelper.TrimBadFileNameChars(s.Text);
                int moveBy = s.Text.Length - newText.Length;
                s.Text = newText;
                s.CaretIndex = pos - moveBy;
            }
        }

        //--------------------------------------------------------

        private void FileBurnList_DragOver(object sender, DragEventArgs e)
        {
            // Only file drops are accepted, and only as copies.
            e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        //--------------------------------------------------------

        private void FileBurnList_RemoveSelectedItems()
        {
            // The selection is copied before asking, because removing items changes
            // FileBurnList.SelectedItems while it would be enumerated.
            List<FileInfoItem> oldselected = new List<FileInfoItem>();
            foreach (FileInfoItem item in FileBurnList.SelectedItems)
            {
                oldselected.Add(item);
            }

            if (MessageBoxWindow.Show((string)this.FindResource("StrConfirmDeleteSelected"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                foreach (FileInfoItem curItem in oldselected)
                {
                    _FileItems.Remove(curItem);
                    // Removed folders are pruned from the history, so Back cannot return into
                    // them.
                    if (curItem.IsDirectory)
                    {
                        RemoveFromPathHistory(curItem.MediaPath);
                    }
                }
                // Afterwards the gauge is refreshed and the path combo redrawn, which also
                // re-evaluates Back and Up.
                UpdateBitBudgetKBUsed();

                DisplayPathTreeControl();
            }
        }

        //--------------------------------------------------------

        private void FileBurnList_Drop(object sender, DragEventArgs e)
        {
            // Dropped paths are added below the current media folder, and the gauge is refreshed.
            string[] dropped = e.Data.GetData(DataFormats.FileDrop) as string[];

            _FileItems.AddFiles(_FileItems.CurrentMediaPath, dropped);
            UpdateBitBudgetKBUsed();
        }

        //--------------------------------------------------------

        private void FileBurnList_OpenSelected()
        {
            // Only a folder that is not being renamed is entered. After the old path is pushed,
            // the folder's media path, which ends with a separator, becomes the current path.
            if (FileBurnList.SelectedItem != null)
            {
                FileInfoItem selectedItem = FileBurnList.SelectedItem as FileInfoItem;
                if (selectedItem.IsDirectory && !selectedItem.IsEdit)
                {
                    _PathHistory.Push(_FileItems.CurrentMediaPath);
                    _FileItems.CurrentMediaPath = (FileBurnList.SelectedItem as FileInfoItem).MediaPath;

                    DisplayPathTreeControl();
                }
            }
        }

        #endregion

        #region RcTaskUI Support

        //--------------------------------------------------------

        private void discTask_OnInsertMedia(DrivePx drive, NeedMediaType mediaType, out bool cancel)
        {
            // Any answer but OK cancels the task.
            cancel = CommonBurnDlg.PromptForMedia(drive, mediaType) != MessageBoxResult.OK;
        }

        //--------------------------------------------------------

        private void discTask_OnError(TaskErrorPx Error)
        {
            ShowErrorInfo(Error);
        }

        //--------------------------------------------------------

        private void discTask_OnComplete()
        {
            // Without spanning, one completion ends the job. With spanning the counter is advanced
            // first. For a total of 3, finishing disc 0 gives 1, which is not the total, so the
            // user is asked for the next disc and RecordDisc starts index 1. After disc 2 the
            // counter reaches 3 and the job is done.
            bool complete = false;

            if (_TotalSpanDiscCount > 0)
            {
                // spanning enabled
                ++_CurrentSpanDisc;

                // On the last disc, spreading is turned off and the catalog released before the
                // done view is shown.
                if (_CurrentSpanDisc == _TotalSpanDiscCount)
                {
                    complete = true;
                    _DataTask.EnableSpreading = false;
                    _DataTask.UnsetupCatalog();
                }
                else
                {
                    bool cancelled = false;
                    bool doNextDisc = false;
                    // The prompt repeats until OK or a confirmed cancel. Answering No to the
                    // confirmation asks for the disc again.
                    while (!cancelled && !doNextDisc)
                    {
                        string msg = string.Format((string)this.TryFindResource("StrSpanningNeedNextDisc"), _CurrentSpanDisc, _TotalSpanDiscCount, GetDiscType());

                        MessageBoxResult res = MessageBoxWindow.Show(msg, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                        if (res == MessageBoxResult.OK)
                        {
                            doNextDisc = true;
                        }
                        else
                        {
                            MessageBoxResult cancelResult = MessageBoxWindow.Show(DiscTaskHelper.LoadString("RcsConfirmCancel"), MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                            if (cancelResult == MessageBoxResult.Yes)
                            {
                                cancelled = true;
                            }
                        }
                    }

                    if (doNextDisc)
                    {
                        // The next disc reuses the start flags kept from
                        // ConfigureSpanningSettings. A failed start releases the catalog and shows
                        // the startup error instead of waiting for another completion.
                        ProjectResultType recordResult = _DataTask.RecordDisc(_SpanningStartFlags, _CurrentSpanDisc);
                        if (recordResult != ProjectResultType.kSuccess)
                        {
                            _DataTask.EnableSpreading = false;
                            _DataTask.UnsetupCatalog();
                            TaskState = TaskState.Undefined;
                            ShowStartupError(recordResult);
                        }
                    }
                    else
                    {
                        // Cancelling between discs ends spanning and returns straight to editing,
                        // with no done view.
                        _DataTask.EnableSpreading = false;
                        _DataTask.UnsetupCatalog();
                        TaskState = TaskState.Undefined;
                        EnableControls();
                    }
                }
            }
            else
            {
                complete = true;
            }

            if (complete)
            {
                CompleteData.ShowDone = true;
                CompleteData.Text = (string)this.FindResource("StrDiscCreatedSuccessfully");
                TaskState = TaskState.Done;
            }
        }

        //--------------------------------------------------------

        void discTask_OnCancelled()
        {
            // The cancel teardown matches the spanning cleanup, so a cancelled spanning job leaves
            // no catalog set up.
            _DataTask.EnableSpreading = false;
            _DataTask.UnsetupCatalog();
            TaskState = TaskState.Undefined;
            EnableControls();
        }

        //--------------------------------------------------------

        private void discTask_OnProgress(TaskProgressPx progress)
        {
            // Each progress event copies the engine's figures to the progress view, and the first
            // one switches TaskState to Progress. The text follows the phase, with cancelling
            // taking precedence. A phase not listed here keeps the previous text.
            DiscTaskPx discTask = _DataTask as DiscTaskPx;

            ProgressData.CurrentSpeed = progress.CurrentSpeed;
            ProgressData.TargetSpeed = progress.TargetSpeed;
            ProgressData.Percent = progress.Percent;
            ProgressData.SecondsLeft = progress.TimeLeft;
            ProgressData.AdditionalText = DiscTaskHelper.FormatProgressTextKB(progress);
            ProgressData.DriveText = discTask.drive.GetDescription(PluginMgr.Current.Language);

            if (TaskState != TaskState.Progress)
            {
                TaskState = TaskState.Progress;
            }
            if (_CancelBurn)
            {
                ProgressData.Text = (string)this.TryFindResource("RcsCanceling");
            }
            else if (progress.Phase == ProgressPhaseType.kProgressRecording)
            {
                // With verify on and a BD-RE in the drive at start, the recording phase gets the
                // recording-and-verifying text.
                if (_VerifyEnabled && discTask.DiscAtStart.BDRE)
                {
                    ProgressData.Text = (string)this.TryFindResource("RcsRecordingAndVerifying");
                }
                else
                {
                    ProgressData.Text = (string)this.TryFindResource("RcsRecording");
                }
            }
            else if (progress.Phase == ProgressPhaseType.kProgressVerifying)
            {
                ProgressData.Text = (string)this.TryFindResource("RcsVerifying");
            }
            else if (progress.Phase == ProgressPhaseType.kProgressSaveImage)
            {
                ProgressData.Text = (string)this.TryFindResource("RcsSavingImage");
            }
        }

        //--------------------------------------------------------

        private void EjectButton_Click(object sender, RoutedEventArgs e)
        {
            // Ignored while busy. With no disc loaded, the shared eject handling runs. With a disc
            // loaded, the eject goes through ConfirmNewProject, which resets the project before
            // ejecting.
            if (!Busy)
            {
                Valletra.RCPlugin.RcBurnSupport.DriveList driveList = this.Resources["MyDriveList"] as Valletra.RCPlugin.RcBurnSupport.DriveList;
                DrivePx drive = driveList.GetSelectedDrive();

                if (_DataTask.DiscLoaded == false)
                {
                    CommonBurnDlg.HandleEjectButtonClick(drive, this);
                }
                else
                {
                    ConfirmNewProject();
                }
            }
        }

        //--------------------------------------------------------

        private void AddFile_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens at the last saved browse folder. After a selection, the folder of
            // the first chosen file is saved and all chosen files are added under the current
            // media folder. A cancelled dialog leaves FileNames empty, so nothing changes.
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Multiselect = true;
            fileDlg.InitialDirectory = GetSavedBrowsePath();
            fileDlg.ShowDialog(Application.Current.MainWindow);
            if (fileDlg.FileNames.Length > 0)
            {
                string filePath = fileDlg.FileName;
                string dirPath = Path.GetDirectoryName(filePath);
                SetSavedBrowsePath(dirPath);
                _FileItems.AddFiles(_FileItems.CurrentMediaPath, fileDlg.FileNames);
            }
        }

        //--------------------------------------------------------

        private void AddFolder_Click(object sender, RoutedEventArgs e)
        {            
            // SelectFolder returns an empty path when cancelled, which adds nothing; the gauge is
            // refreshed in both cases.
            string path;
            string filePath = Valletra.WPF.Windows.Interop.Win32.SelectFolder(null, out path, Application.Current.MainWindow);
            if (!string.IsNullOrEmpty(filePath))
            {
                _FileItems.AddFiles(_FileItems.CurrentMediaPath, new string[] { filePath });
            }
            UpdateBitBudgetKBUsed();
        }

        //--------------------------------------------------------

        private void RemoveFile_Click(object sender, RoutedEventArgs e)
        {
            FileBurnList_RemoveSelectedItems();
        }

        //--------------------------------------------------------
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            // Back pops one entry without pushing the current path, so repeated Back walks toward
            // the oldest entry.
            if (_PathHistory.Count > 0)
            {
                _FileItems.CurrentMediaPath = _PathHistory.Pop();

                //Update the path control
                DisplayPathTreeControl();
            }
        }

        //--------------------------------------------------------

        private void UpOneLevel_Click(object sender, RoutedEventArgs e)
        {
            // Works like Backspace: Up does nothing at the root; elsewhere the current path is
            // pushed and its parent shown.
            if (_FileItems.CurrentMediaPath != System.IO.Path.DirectorySeparatorChar.ToString())
            {
                _PathHistory.Push(_FileItems.CurrentMediaPath);
                string backPath = System.IO.Path.GetDirectoryName(_FileItems.CurrentMediaPath.TrimEnd(System.IO.Path.DirectorySeparatorChar));
                _FileItems.CurrentMediaPath = backPath;

                //Update the path control
                DisplayPathTreeControl();
            }
        }

        //--------------------------------------------------------

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            FileBurnList_OpenSelected();
        }


        //--------------------------------------------------------

        private void NewFolder_Click(object sender, RoutedEventArgs e)
        {
            // A unique name is found by numbering. If the template name already exists, ' (2)', '
            // (3)' and so on are tried in turn, so the first number used is 2.
            string templateFolder = string.Format("{0}{1}", _FileItems.CurrentMediaPath, (string)this.FindResource("StrNewFolder"));

            StringBuilder newFolder = new StringBuilder(templateFolder);
            int i = 1;
            while (_FileItems.Exists(newFolder.ToString()))
            {
                ++i;
                newFolder = new StringBuilder(string.Format("{0} ({1})", templateFolder, i));
            }

            // Refresh makes the new folder appear in FileBurnList.Items before it is searched for.
            _FileItems.CreateFolder(newFolder.ToString());
            _FileItems.Refresh();

            // Folder media paths end with a separator, so one is appended before matching. The
            // match is selected, put into rename mode and scrolled into view.
            newFolder.Append(System.IO.Path.DirectorySeparatorChar);
            foreach (FileInfoItem item in FileBurnList.Items)
            {
                if (item.MediaPath == newFolder.ToString())
                {
                    FileBurnList.SelectedItem = item;
                    item.IsEdit = true;
                    FileBurnList.Items.Refresh();
                    FileBurnList.ScrollIntoView(FileBurnList.SelectedItem);
                    break;
                }
            }
            UpdateBitBudgetKBUsed();
        }
        //--------------------------------------------------------

        private void NewProject_Click(object sender, RoutedEventArgs e)
        {
            ConfirmNewProject();
        }
        
        //--------------------------------------------------------

        private bool ConfirmNewProject()
        {
            // Returns true only when the user agreed and the project was reset; while busy it
            // returns false at once. _LoadDiscButton_Uncheck uses this value to decide whether the
            // Load Disc box stays checked.
            if (Busy)
            {
                return false;
            }
            bool successInNukingProj = false;

            MessageBoxResult result = MessageBoxWindow.Show(this.TryFindResource("RcsCancelConfirm").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                successInNukingProj = true;

                // A loaded disc is unloaded. When its drive path can be locked, the drive is
                // ejected and the path unlocked again.
                if (_DataTask.DiscLoaded)
                {
                    _DataTask.UnloadDisc();
                    Valletra.RCPlugin.RcBurnSupport.DriveList driveList = this.Resources["MyDriveList"] as Valletra.RCPlugin.RcBurnSupport.DriveList;
                    if (driveList != null)
                    {
                        DrivePx drive = driveList.GetSelectedDrive();
                        if (drive != null && CommonBurnDlg.TryLockPath(drive, this))
                        {
                            drive.Eject(false);
                            UnlockPath(drive.Path);
                        }
                    }
                }
                ConfigureNewProject();
            }
            return successInNukingProj;
        }

        //--------------------------------------------------------

        private void ConfigureNewProject()
        {
            // Starts an empty project at the root, with no history, no boot image and no loaded
            // disc. The Tag marks the Load Disc uncheck as programmatic, so it asks nothing.
            _FileItems.RemoveAll();
            // The root is the single separator string, as HandlePathChanged expects.
            _FileItems.CurrentMediaPath = System.IO.Path.DirectorySeparatorChar.ToString();
            ClearPathHistory();
            // ClearBootable drops the boot image from the engine task. UnloadDisc here covers
            // callers that did not unload first.
            _DataTask.ClearBootable();
            if (_DataTask.DiscLoaded)
            {
                _DataTask.UnloadDisc();
            }
            LoadDiscButton.Tag = true;
            LoadDiscButton.IsChecked = false;
            LoadDiscButton.Tag = null;
            MakeBootableButton.IsChecked = false;
            DisplayPathTreeControl();
            // Redrawing the combo also disables Back and Up, since the history is empty and the
            // path is the root.
            UpdateBitBudgetKBUsed();
        }


        //--------------------------------------------------------

        private void _DataTask_OnFileCheckEnd(out bool cancel)
        {
            // Called when the engine has finished checking files. If any were reported
            // unrecordable, the list is shown and No cancels the task; with no errors, recording
            // continues.
            cancel = false;

            if (_FilesInError.Count > 0 && _FilesInError.Count > 0)
            {
                FileListDlgResult result = FileListDlg.Show(DiscTaskHelper.LoadString("RcsErrFilesNotRecorded") + " " + DiscTaskHelper.LoadString("RcsContinue"), _FilesInError, FileListDlgButtons.YesNo);
                if (result == FileListDlgResult.No)
                {
                    cancel = true;
                }
            }
        }

        //------------------------------------------------------------

        private void _DataTask_OnInsertNextMedia(DrivePx drive, NeedMediaType mediaType, out bool cancel)
        {
            // Asks for each further spanning disc. A blank disc in the drive is ejected first. The
            // prompt then repeats until the user supplies media or confirms cancelling, and only a
            // confirmed cancel sets cancel.
            DiscPx disc = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
            if (disc.Blank)
            {
                drive.Eject(false);
            }
            string discInsert = string.Format((string)this.TryFindResource("StrSpanningInsertNext"), GetDiscType());
            bool res = false;
            MessageBoxResult retVal = MessageBoxResult.Cancel;

            while (!res)
            {
                retVal = CommonBurnDlg.PromptForMediaWithText(drive, discInsert, mediaType);
                if (retVal == MessageBoxResult.Cancel)
                {
                    MessageBoxResult cancelResult = MessageBoxWindow.Show(DiscTaskHelper.LoadString("RcsConfirmCancel"), MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                    if (cancelResult == MessageBoxResult.Yes)
                    {
                        res = true;
                    }
                }
                else
                {
                    res = true;
                }
            }


            if (retVal == MessageBoxResult.Cancel)
            {
                cancel = true;
            }
            else
            {
                cancel = false;
            }
        }

        //------------------------------------------------------------

        private void _DataTask_OnCatalogFileError(FileErrorType reason, FileInfoPx file, out bool cancel)
        {
            // Sorts catalog errors: size errors go to _LargeFilesInError and all others to
            // _FilesInError. The task is never cancelled here.
            cancel = false;

            DiscTaskPx discTask = _DataTask as DiscTaskPx;

            if (reason == FileErrorType.kErrFileTooLarge)
            {
                _LargeFilesInError.Add(new Valletra.RCPlugin.RcBurnSupport.FileListItem(file.SourcePath, reason));
                if (!_SomeCatalogFilesTooLarge)
                {
                    // Tests the file against DVD, then DVD9, then BD, each only on a drive that
                    // records that type. A 5000000 KB file is not below 4505600 but is below
                    // 8499200, so with a DVD9 recorder it sets the DVD9 flag. Flags from several
                    // files add up, and SetupSpanning tries BD first, so the largest type any file
                    // needs is the one suggested.
                    int size = file.FileSizeKB;
                    if ((size < DVD_KB_SIZE) && discTask.drive.DVDRecorder)
                    {
                        _CatalogFilesFitOnDVD = true;
                    }
                    else if ((size < DVD9_KB_SIZE) && discTask.drive.DVD9Recorder)
                    {
                        _CatalogFilesFitOnDVD9 = true;
                    }
                    else if ((size < BD_KB_SIZE) && discTask.drive.BDRecorder)
                    {
                        _CatalogFilesFitOnBD = true;
                    }
                    else
                    {
                        // A file that fits no recordable type clears all three flags and, through
                        // _SomeCatalogFilesTooLarge, stops further checks.
                        _CatalogFilesFitOnBD = false;
                        _CatalogFilesFitOnDVD = false;
                        _CatalogFilesFitOnDVD9 = false;
                        _SomeCatalogFilesTooLarge = true;
                    }
                }
            }
            else
            {
                _FilesInError.Add(new Valletra.RCPlugin.RcBurnSupport.FileListItem(file.SourcePath, reason));
            }
        }

        //------------------------------------------------------------

        private void _DataTask_OnFileError(FileErrorType reason, FileInfoPx file, out bool cancel)
        {
            // Non-catalog file errors are only collected here; _DataTask_OnFileCheckEnd shows them
            // and lets the user cancel.
            cancel = false;

            _FilesInError.Add(new Valletra.RCPlugin.RcBurnSupport.FileListItem(file.SourcePath, reason));
        }

        //------------------------------------------------------------

        private void StartRecord()
        {
            // Controls are disabled first so the project cannot change during setup, and any
            // failure before the engine starts re-enables them. ConfigureJob runs with the
            // spanning setting, then the drive path is locked.
            DisableControls();
            ProgressData.IsCancelEnabled = true;
            if (ConfigureJob(Properties.Settings.Default.EnableSpanning))
            {
                if (!CommonBurnDlg.TryLockPath((_DataTask as DiscTaskPx).drive, this))
                {
                    EnableControls();
                    return;
                }
                DiscTaskPx discTask = _DataTask as DiscTaskPx;
                // Record, plus verify when enabled.
                StartDiscTaskType startFlags = StartDiscTaskType.kTaskRecord;
                if (_VerifyEnabled)
                {
                    startFlags |= StartDiscTaskType.kTaskVerify;
                }

                ProjectResultType res = ProjectResultType.kSuccess;
                // A total of 0 means no spanning, and the task starts directly. Otherwise disc 0
                // is recorded through RecordDisc, and discTask_OnComplete drives the rest.
                if (_TotalSpanDiscCount == 0)
                {
                    res = discTask.Start(startFlags);
                }
                else
                {
                    bool spanDiscs = true;
                    // With more than one disc, the user confirms first; the message gets the total
                    // minus one and the disc label.
                    if (_TotalSpanDiscCount > 1)
                    {
                        string msg = string.Format((string)this.TryFindResource("StrSpanningNeedMultipleDiscs"), _TotalSpanDiscCount - 1, GetDiscType());
                        MessageBoxResult combinedYes = MessageBoxWindow.Show(msg, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                        if (combinedYes == MessageBoxResult.No)
                        {
                            spanDiscs = false;
                        }
                    }

                    if (spanDiscs)
                    {
                        _CurrentSpanDisc = 0;
                        res = _DataTask.RecordDisc(startFlags, _CurrentSpanDisc);
                    }
                    else
                    {
                        // Declining spanning undoes SetupSpanning: spreading is turned off, the
                        // catalog released and the drive unlocked. Editing then resumes with res
                        // still at success, so no error is shown.
                        _DataTask.EnableSpreading = false;
                        _DataTask.UnsetupCatalog();

                        discTask.drive.Lock = false;

                        EnableControls();
                    }
                }

                // Startup errors go to ShowStartupError, which re-enables the controls for
                // cancel-type results.
                if (res != ProjectResultType.kSuccess)
                {
                    ShowStartupError(res);
                    return;
                }
            }
            else
            {
                EnableControls();
            }
        }

        //------------------------------------------------------------

        private void _MakeBootableButton_Check(object sender, RoutedEventArgs e)
        {
            // Checking opens the boot image dialog. Success needs OK and a stored LastImageFile,
            // whose path and size-based type go to the task. While a boot image is set, Load Disc
            // is disabled; any other result unchecks the button again.
            MakeBootableDlg mbd = new MakeBootableDlg();
            mbd.ShowDialog();

            if (mbd.Result == MessageBoxResult.OK && !string.IsNullOrEmpty(Properties.Settings.Default.LastImageFile))
            {
                _DataTask.BootablePath = Properties.Settings.Default.LastImageFile;
                _DataTask.BootableType = GetBootableType(Properties.Settings.Default.LastImageFile);
                MakeBootableButton.IsChecked = true;
                LoadDiscButton.IsEnabled = false;
            }
            else
            {
                MakeBootableButton.IsChecked = false;
            }
            // The boot image counts toward the size: UpdateBitBudgetKBUsed reports the engine size
            // when the project is bootable, even with no files.
            UpdateBitBudgetKBUsed();
        }

        //------------------------------------------------------------

        private void _MakeBootableButton_Uncheck(object sender, RoutedEventArgs e)
        {
            // Load Disc is enabled again only when no disc is loaded.
            _DataTask.ClearBootable();
            MakeBootableButton.IsChecked = false;
            if (!_DataTask.DiscLoaded)
            {
                LoadDiscButton.IsEnabled = true;
            }
            UpdateBitBudgetKBUsed();

        }

        //------------------------------------------------------------

        private BootImageType GetBootableType(string imagePath)
        {
            BootImageType theType;
            FileInfo info = new FileInfo(imagePath);

            // Sizes by file length. Up to 1474560 bytes gives kType1_44, up to 2949120 gives
            // kType2_88, and anything larger gives kTypeOS. A 2000000-byte image is therefore
            // kType2_88.
            if (info.Length > SIZE_2_88MB)
            {
                theType = BootImageType.kTypeOS;
            }
            else
            {
                if (info.Length <= SIZE_1_44MB)
                {
                    theType = BootImageType.kType1_44;
                }
                else
                {
                    theType = BootImageType.kType2_88;
                }
            }

            return theType;
        }

        //------------------------------------------------------------

        private void _LoadDiscButton_Check(object sender, RoutedEventArgs e)
        {
            // Loads the disc in the selected drive into the project, with spanning off. Does
            // nothing when a disc is already loaded, which is the case when
            // _LoadDiscButton_Uncheck checks the box again.
            if (!_DataTask.DiscLoaded)
            {
                DisableControls();
                if (ConfigureJob(false))
                {
                    if (!CommonBurnDlg.TryLockPath((_DataTask as DiscTaskPx).drive, this))
                    {
                        EnableControls();
                        return;
                    }

                    // The browsed folder is remembered, so it can be shown again once the disc
                    // contents are loaded.
                    string oldPath = _FileItems.CurrentMediaPath;

                    ProjectResultType res = _DataTask.LoadDisc();
                    if (res != ProjectResultType.kSuccess)
                    {
                        ShowStartupError(res);
                        // Setting Tag around the uncheck keeps _LoadDiscButton_Uncheck from asking
                        // about a new project.
                        LoadDiscButton.Tag = true;
                        LoadDiscButton.IsChecked = false;
                        LoadDiscButton.Tag = null;

                        UnlockPaths();
                    }
                    else
                    {
                        // After a successful load, the remembered folder is shown again and both
                        // list views are refreshed to pick up the disc contents before editing
                        // resumes.
                        _FileItems.CurrentMediaPath = oldPath;
                        FolderCombo.SelectedItem = oldPath;
                        _FileItems.Refresh();
                        FileBurnList.Items.Refresh();
                        EnableControls();
                    }
                }
                else
                {
                    LoadDiscButton.Tag = true;
                    LoadDiscButton.IsChecked = false;
                    LoadDiscButton.Tag = null;
                }
            }
        }

        //------------------------------------------------------------

        private void _LoadDiscButton_Uncheck(object sender, RoutedEventArgs e)
        {
            // When the user unchecks the box, the user is asked whether to start a new project. If
            // refused, the box is checked again; if accepted, ConfigureNewProject runs. The Tag
            // guard keeps those nested IsChecked changes from re-entering this handler.
            if (LoadDiscButton.Tag == null)
            {
                LoadDiscButton.Tag = true;
                LoadDiscButton.IsChecked = !(ConfirmNewProject());
                LoadDiscButton.Tag = null;
            }
        }

        //------------------------------------------------------------

        private void _Engine_OnNewMedia(DrivePx drive)
        {
            // Drives are compared by index. Only new media in the selected drive, while nothing is
            // loaded, sets the budget control's project type to data.
            Valletra.RCPlugin.RcBurnSupport.DriveList driveList = this.Resources["MyDriveList"] as Valletra.RCPlugin.RcBurnSupport.DriveList;
            if (!_DataTask.DiscLoaded &&
                driveList != null &&
                driveList.GetSelectedDrive() != null &&
                drive.index == driveList.GetSelectedDrive().index)
            {
                BitBudgetBurn.ProjectType = Valletra.RCPlugin.RcBurnSupport.BitBudgetBurnControl.ProjectTypes.BBBC_Data;
            }
        }

        //--------------------------------------------------------

        private void cmdBindingProgressCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The cancel button is disabled at once, so the user cannot request the cancel twice.
            ProgressData.IsCancelEnabled = false;

            DiscTaskPx discTask = _DataTask as DiscTaskPx;
            discTask.cancel();
        }

        //-------------------------------------------------------

        private void cmdBindingErrorCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Error Cancel, like OK, returns to editing without retrying.
            TaskState = TaskState.Undefined;
            EnableControls();
        }

        //-------------------------------------------------------

        private void cmdBindingErrorOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            TaskState = TaskState.Undefined;
            EnableControls();
        }

        //-------------------------------------------------------

        private void cmdBindingErrorRetry_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Retry runs StartRecord again, so the job is reconfigured from the current settings.
            TaskState = TaskState.Undefined;
            StartRecord();
        }

        //-------------------------------------------------------

        private void cmdBindingDone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // After burning to a loaded disc the project is reset, so the next job starts empty.
            if (LoadDiscButton.IsChecked == true)
            {
                ConfigureNewProject();
            }
            TaskState = TaskState.Undefined;
            EnableControls();
        }	// cmdBindingDone_Executed

        //----------------------------------------------------------------------

        private void cmdBindingQueryClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        //-------------------------------------------------------

        private void cmdBindingBurn_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Valletra.RCPlugin.RcBurnSupport.DriveList drives = this.Resources["MyDriveList"] as Valletra.RCPlugin.RcBurnSupport.DriveList;

            // Burn is ignored while busy or when no drive is selected.
            if (Busy || drives.GetSelectedDrive() == null)
            {
                return;
            }

            StartRecord();
        }

        //-------------------------------------------------------

        private void cmdBindingHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Leaving Handled false lets the help command keep routing to outer handlers.
            e.Handled = false;
        }

        #endregion

        //------------------------------------------------------------
        private void DisableForLoadDisc(bool disable)
        {
        }		

        //------------------------------------------------------------
        private bool ConfigureJob(bool allowSpanning)
        {
            // Prepares the engine task for a record or a disc load, and returns false only when
            // spanning setup fails. The error lists are cleared so the file-error handlers start
            // fresh for this job.
            bool res = true;

            DiscTaskPx discTask = _DataTask as DiscTaskPx;
            RecordDiscTaskPx recordTask = _DataTask as RecordDiscTaskPx;
            
            // in case spanning was set via load disc
            _DataTask.EnableSpreading = false;
            
            _LargeFilesInError.Clear();
            _FilesInError.Clear();

            _VerifyEnabled = Properties.Settings.Default.VerifyDiscs;

            Valletra.RCPlugin.RcBurnSupport.DriveList driveList = this.Resources["MyDriveList"] as Valletra.RCPlugin.RcBurnSupport.DriveList;
            // The selected drive is set on the task and its description saved, so
            // SelectDefaultDrive picks it next time.
            discTask.drive = driveList.GetSelectedDrive();
            
            Properties.Settings.Default.LastRecorder = discTask.drive.Description;
            Properties.Settings.Default.Save();
            
            // A settings service from the plugin manager applies the shared burn settings to the
            // record task.
            IBurnSettingsConfigHelper cfgSvc = PluginMgr.Current.ReadOnlySettings["1A14564C-FB05-4017-BAD9-B57D8D5B9FF7"] as IBurnSettingsConfigHelper;
            cfgSvc.ConfigTaskWithSettings(recordTask);

            // The drive is ejected and unlocked when the task ends, and any media type is accepted
            // unless SetupSpanning narrows it.
            discTask.EjectWhenDone = true;
            discTask.UnlockWhenDone = true;
            discTask.mediaType = NeedMediaType.kUseAnyMedia;

            if (!_DataTask.DiscLoaded)
            {
                // A new project gets a label from the local time: year, month and day, a dash,
                // then hour and minute. D2 pads each of these to at least two digits. A loaded
                // disc keeps its own label.
                _DataTask.VolumeLabel = string.Format("{0:D2}{1:D2}{2:D2}-{3:D2}{4:D2}",
                                                DateTime.Now.Year, DateTime.Now.Month,
                                                DateTime.Now.Day, DateTime.Now.Hour,
                                                DateTime.Now.Minute);
            }
            _DataTask.ApplicationID = Properties.Settings.Default.ApplicationID;
            _DataTask.DataPreparer = Properties.Settings.Default.DataPreparer;
            _DataTask.Publisher = Properties.Settings.Default.PublisherID;
            _DataTask.UseMasteringDate = Properties.Settings.Default.MasteringDateTime;

            bool bSpanNeeded = false;

            // Spanning setup runs only when asked. The non-spanning settings are applied whenever
            // no spanning is needed, including after SetupSpanning fails.
            if (allowSpanning)
            {
                res = SetupSpanning(out bSpanNeeded);
            }

            if (!bSpanNeeded)
            {
                ConfigureNonSpanningSettings();
            }
            return res;
        }	// ConfigureJob
        
        private bool SetupSpanning(out bool spanNeeded)
        {
            // The counters and fit flags are reset before SetupCatalog, so the catalog error
            // handler starts clean.
            _TotalSpanDiscCount = 0;
            _CurrentSpanDisc = 0;
            _SpanningMediaKBSize = 0;
            spanNeeded = false;
            bool res = true;

            _SomeCatalogFilesTooLarge = false;
            _CatalogFilesFitOnBD = false;
            _CatalogFilesFitOnDVD9 = false;
            _CatalogFilesFitOnDVD = false;

            // The spanning record modes must be set before SetupCatalog builds the catalog.
            ConfigureSpanningSettings();

            DiscTaskPx discTask = _DataTask as DiscTaskPx;

            // lock now to prevent unload until record is completed or cancelled
            discTask.drive.Lock = true;

            // SetupCatalog returns the per-disc size and the disc count. The checks below read the
            // lists filled by _DataTask_OnCatalogFileError.
            ProjectResultType spannErr = _DataTask.SetupCatalog(out _SpanningMediaKBSize, out _TotalSpanDiscCount);
            if (spannErr != ProjectResultType.kSuccess)
            {
                res = false;
            }
            else if (_LargeFilesInError.Count > 0)
            {
                // there are files that will not fit in the selected disc type.
                // suggest larger disc type
                string useString = null;
                NeedMediaType suggestedMediaType = default(NeedMediaType);
                // Suggests the largest fitting type the drive records, trying BD before DVD9
                // before DVD. With no fitting type, useString stays null.
                if (discTask.drive.BDRecorder && _CatalogFilesFitOnBD)
                {
                    useString = (string)TryFindResource("StrUseBD");
                    suggestedMediaType = NeedMediaType.kUseBD | NeedMediaType.kUseDLBD;
                }
                else if (discTask.drive.DVD9Recorder && _CatalogFilesFitOnDVD9)
                {
                    useString = (string)TryFindResource("StrUseDVD9");
                    suggestedMediaType = NeedMediaType.kUseDLMedia;
                }
                else if (discTask.drive.DVDRecorder && _CatalogFilesFitOnDVD)
                {
                    useString = (string)TryFindResource("StrUseDVD");
                    suggestedMediaType = NeedMediaType.kUseDVD;
                }

                string warning = (string)TryFindResource("StrSpanningWithTooLargeFiles");
                FileListDlgResult swapResult = FileListDlg.Show(warning,
                                                                    _LargeFilesInError,
                                                                    FileListDlgButtons.CustomYesNo,
                                                                    useString, true);

                switch (swapResult)
                {
                    // Custom switches the media type and rebuilds the catalog. Files still too
                    // large are shown once more with OK only, and the job continues without them.
                    case FileListDlgResult.Custom:
                        discTask.mediaType = suggestedMediaType;
                        _DataTask.UnsetupCatalog();
                        _LargeFilesInError.Clear();
                        _FilesInError.Clear();
                        spannErr = _DataTask.SetupCatalog(out _SpanningMediaKBSize, out _TotalSpanDiscCount);
                        if (spannErr == ProjectResultType.kSuccess)
                        {
                            // re-verify selection
                            if (_LargeFilesInError.Count > 0)
                            {
                                FileListDlg.Show(warning,
                                                    _LargeFilesInError,
                                                    FileListDlgButtons.OKOnly,
                                                    useString, true);
                            }
                        }
                        else
                        {
                            res = false;
                        }
                        break;
                    // Yes continues without the large files; No aborts.
                    case FileListDlgResult.Yes:
                        res = true;						// allow user to continue
                        break;
                    case FileListDlgResult.No:
                        res = false;
                        break;
                }
            }

            if (res)
            {
                // find out how many disks needed
                if (_TotalSpanDiscCount == 0)
                {
                    // A count of 0 means nothing is left to record once the errored files are
                    // dropped, so the job stops with a message.
                    res = false;
                    _LargeFilesInError.Clear();
                    _FilesInError.Clear();
                    string msg = DiscTaskHelper.LoadString("RcsErrorNoFilesToBurnAfterError", (string)TryFindResource("StrDataDisc"));
                    MessageBoxWindow.Show(msg, MessageBoxButton.OK, MessageBoxImage.None);                    
                }                
                else if (_TotalSpanDiscCount == 1)
                {
                    // Everything fits on one disc, so the catalog is released and the job records
                    // normally.
                    _DataTask.UnsetupCatalog();
                }
                else if (_FilesInError.Count > 0)
                {
                    // With more than one disc, any other file errors are shown and No aborts;
                    // without them, spanning is needed.
                    FileListDlgResult yesNo = FileListDlg.Show(null, _FilesInError, FileListDlgButtons.YesNo);
                    if (yesNo == FileListDlgResult.No)
                    {
                        res = false;
                    }
                    else
                    {
                        spanNeeded = true;
                    }
                }
                else
                {
                    spanNeeded = true;
                }
            }

            if (!res)
            {
                // Any failure releases the catalog and the drive lock taken above.
                spanNeeded = false;
                _DataTask.UnsetupCatalog();
                discTask.drive.Lock = false;
            }
            
            if (!spanNeeded)
            {
                // When not spanning, any media is accepted and the count is zeroed, which
                // StartRecord reads as a normal record.
                discTask.mediaType = NeedMediaType.kUseAnyMedia;
                _TotalSpanDiscCount = 0;
            }
            else if (res)
            {
                // The media type for later discs comes from the disc now in the drive:
                // single-layer DVD, DVD9, dual-layer or single-layer BD, and CD-R for anything
                // else.
                DiscPx disc = discTask.drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
                MediaPhysicalType physType = disc.PhysicalType;
                _UsingDVD = disc.DVD;
                _UsingBD = disc.BD;

                NeedMediaType needMediaType;

                if (_UsingDVD && !disc.DVD9)
                {
                    needMediaType = NeedMediaType.kUseDVD;
                }
                else if (disc.DVD9)
                {
                    needMediaType = NeedMediaType.kUseDLMedia;
                }
                else if (_UsingBD && physType == MediaPhysicalType.kBDPhysDL)
                {
                    needMediaType = NeedMediaType.kUseDLBD;
                }
                else if (_UsingBD && physType == MediaPhysicalType.kBDPhysSL)
                {
                    needMediaType = NeedMediaType.kUseBD;
                }
                else
                {
                    needMediaType = NeedMediaType.kUseCDR;
                }

                discTask.mediaType = needMediaType;

                // Spreading is turned on only here, after every check has passed.
                _DataTask.EnableSpreading = true;
            }
            return res;
        }

        private string GetDiscType()
        {
            string msg;

            // Builds the disc label for prompts, checking BD before DVD before CD, with the
            // per-disc size in whole MB. A reported 4505600 KB shows as 4400, since integer
            // division drops any remainder.
            if (_UsingBD)
            {
                msg = string.Format((string)TryFindResource("StrBDSize"), _SpanningMediaKBSize / 1024);
            }
            else if (_UsingDVD)
            {
                msg = string.Format((string)TryFindResource("StrDVDSize"), _SpanningMediaKBSize / 1024);
            }
            else
            {
                msg = string.Format((string)TryFindResource("StrCDSize"), _SpanningMediaKBSize / 1024);
            }

            return msg;
        }

        //-------------------------------------------------------

        private void ConfigureNonSpanningSettings()
        {
            _CancelBurn = false;

            // CD mode combines a method from RecordType (0 SAO, 1 DAO, 2 TAO) with a mode from
            // RecordMode (0 XA, 1 CDXA). Any out-of-range value gets case 0, because default
            // shares it.
            RecordModeType recordTypeCD = RecordModeType.kRecordCD;
            switch (Properties.Settings.Default.RecordType)
            {
                default:
                case 0:
                    recordTypeCD |= RecordModeType.kRecordModeSAO;
                    break;
                case 1:
                    recordTypeCD |= RecordModeType.kRecordModeDAO;
                    break;
                case 2:
                    recordTypeCD |= RecordModeType.kRecordModeTAO;
                    break;
            }

            switch (Properties.Settings.Default.RecordMode)
            {
                default:
                case 0:
                    recordTypeCD |= RecordModeType.kRecordXA;
                    break;
                case 1:
                    recordTypeCD |= RecordModeType.kRecordCDXA;
                    break;
            }

            _DataTask.RecordModeCD = recordTypeCD;
            switch (Properties.Settings.Default.FileSystem)
            {
                default:
                case 0:     // FS_Joliet
                    _DataTask.FileSystemCD = FileSystemTypePx.kFSTypeJoliet |
                                            FileSystemTypePx.kFSOptimize;
                    break;
                case 1:     // FS_Romeo
                    _DataTask.FileSystemCD = FileSystemTypePx.kFSTypeJoliet |
                                            FileSystemTypePx.kFSTypeRomeo |
                                            FileSystemTypePx.kFSOptimize;
                    break;
                case 2:     // FS_ISO9660
                    _DataTask.FileSystemCD = FileSystemTypePx.kFSTypeISO9660;
                    break;
            }

            // CloseDiscs false gives SAO for DVD and true gives TAO; BD always copies the DVD
            // mode.
            if (Properties.Settings.Default.CloseDiscs == false)
            {
                _DataTask.RecordModeDVD = RecordModeType.kRecordModeSAO;
            }
            else
            {
                _DataTask.RecordModeDVD = RecordModeType.kRecordModeTAO;
            }

            // The DVD and BD file systems are fixed here rather than taken from settings.
            _DataTask.FileSystemDVD = FileSystemTypePx.kFSTypeJoliet | FileSystemTypePx.kFSTypeRomeo | FileSystemTypePx.kFSOptimize;
            _DataTask.FileSystemBD = FileSystemTypePx.kFSTypeJoliet | FileSystemTypePx.kFSTypeIsoMax | FileSystemTypePx.kFSOptimize;
            _DataTask.RecordModeBD = _DataTask.RecordModeDVD;
        }	// ConfigureNonSpanningSettings

        //-------------------------------------------------------

        private void ConfigureSpanningSettings()
        {
            // Spanning uses fixed TAO modes and file systems, whatever the user's record and file
            // system settings. Only VerifyDiscs is read, to build the start flags kept for later
            // discs.
            _DataTask.RecordModeCD = RecordModeType.kRecordModeTAO | RecordModeType.kRecordCD | RecordModeType.kRecordXA;
            _DataTask.FileSystemCD = FileSystemTypePx.kFSTypeJoliet | FileSystemTypePx.kFSOptimize;

            _DataTask.FileSystemDVD = FileSystemTypePx.kFSTypeJoliet | FileSystemTypePx.kFSTypeRomeo | FileSystemTypePx.kFSOptimize;
            _DataTask.RecordModeDVD = RecordModeType.kRecordModeTAO;

            _DataTask.FileSystemBD = FileSystemTypePx.kFSTypeJoliet | FileSystemTypePx.kFSTypeIsoMax | FileSystemTypePx.kFSOptimize;
            _DataTask.RecordModeBD = _DataTask.RecordModeDVD;

            if (Properties.Settings.Default.VerifyDiscs)
            {
                _SpanningStartFlags = (StartDiscTaskType.kTaskRecord | StartDiscTaskType.kTaskVerify);
            }
            else
            {
                _SpanningStartFlags = StartDiscTaskType.kTaskRecord;
            }
        }

        //-------------------------------------------------------

        private void ShowErrorInfo(TaskErrorPx Error)
        {
            // Fills the error view for an error raised during the task and ends in TaskState
            // Error. Any error while verifying shows the verify message, whatever its code.
            ErrorData.Reset();

            DiscTaskPx discTask = _DataTask as DiscTaskPx;
            if (discTask.CurrentPhase == StartDiscTaskType.kTaskVerify)
            {
                ErrorData.Text = (string)this.TryFindResource("StrErrorDiscVerify");
            }
            else
            {
                switch (Error.Error)
                {
                    case ProjectResultType.kErrWriteTestFailed:
                        ErrorData.Text = (string)this.TryFindResource("RcsErrorNoPowerIBM");
                        ErrorData.ErrorButtons = ErrorButtons.Retry | ErrorButtons.Cancel;
                        ErrorData.ShowAdvanced = false;
                        break;
                    case ProjectResultType.kErrBufferUnderrun:
                        ErrorData.Text = (string)this.TryFindResource("RcsErrorBUR");
                        // Retry is offered for underruns and general errors only when a disc is
                        // loaded; otherwise only Cancel is offered.
                        if (_DataTask.DiscLoaded)
                        {
                            ErrorData.ErrorButtons = ErrorButtons.Retry | ErrorButtons.Cancel;
                            ErrorData.ShowAdvanced = true;
                        }
                        else
                        {
                            ErrorData.ErrorButtons = ErrorButtons.Cancel;
                            ErrorData.ShowAdvanced = true;
                        }
                        break;
                    case ProjectResultType.kMediaDisallowRecord:
                        ErrorData.Text = (string)this.TryFindResource("StrErrorGIFilesLimitReached");
                        ErrorData.ErrorButtons = ErrorButtons.Retry | ErrorButtons.Cancel;
                        ErrorData.ShowAdvanced = false;
                        break;
                    default:
                        StringBuilder sb = new StringBuilder();
                        sb.Append(DiscTaskHelper.LoadString("RcsErrWriteErrorRetry"));
                        // For codes other than general failure and fatal underrun, the enum name
                        // is appended after a blank line.
                        if (Error.Error != ProjectResultType.kErrGeneralFailure &&
                            Error.Error != ProjectResultType.kErrBufferUnderrunFatal)
                        {
                            sb.AppendLine();
                            sb.AppendLine();
                            sb.Append(Error.Error.ToString());
                        }
                        ErrorData.Text = sb.ToString();
                        if (_DataTask.DiscLoaded)
                        {
                            ErrorData.ErrorButtons = ErrorButtons.Retry | ErrorButtons.Cancel;
                            ErrorData.ShowAdvanced = true;
                        }
                        else
                        {
                            ErrorData.ErrorButtons = ErrorButtons.Cancel;
                            ErrorData.ShowAdvanced = true;
                        }
                        break;
                }
            }
            TaskState = TaskState.Error;
        }

        //----------------------------------------------------------------------

        private void ShowStartupError(ProjectResultType error)
        {
            // Handles a result from starting a record or loading a disc. Most codes show a message
            // in TaskState Warning, while cancel-type results return straight to editing with no
            // message.
            ErrorData.Reset();
            switch (error)
            {
                case ProjectResultType.kErrDestNotLargeEnough:
                    // The size the engine reported is formatted into the message.
                    ErrorData.Text = string.Format((this.TryFindResource("StrErrorDestNotLargeEnough")).ToString(), DiscTaskHelper.FormatKB((long)_DataTask.TaskKBSizeFromTooFullError));
                    ErrorData.ErrorButtons = ErrorButtons.OK;
                    TaskState = TaskState.Warning;
                    break;
                case ProjectResultType.kErrBusy:
                    ErrorData.Text = DiscTaskHelper.CreateDriveBusyString(_DataTask as DiscTaskPx);
                    // A busy drive offers Cancel only.
                    ErrorData.ErrorButtons = ErrorButtons.Cancel;
                    TaskState = TaskState.Warning;
                    break;
                case ProjectResultType.kErrNoMediaDetected:
                case ProjectResultType.kErrNoDriveDetected:
                    ErrorData.Text = (string)this.TryFindResource("RcsNoDriveDetected");
                    ErrorData.ErrorButtons = ErrorButtons.OK;
                    TaskState = TaskState.Warning;
                    break;
                case ProjectResultType.kErrNoFilesToBurn:
                    ErrorData.Text = (string)this.TryFindResource("RcsErrorNoFilesToBurn");
                    ErrorData.ErrorButtons = ErrorButtons.OK;
                    TaskState = TaskState.Warning;
                    break;
                case ProjectResultType.kErrDriveNotAvailable:
                    ErrorData.Text = (string)this.TryFindResource("RcsNoDriveDetected");
                    ErrorData.ErrorButtons = ErrorButtons.OK;
                    TaskState = TaskState.Warning;
                    break;
                case ProjectResultType.kErrCancelled:
                case ProjectResultType.kErrUserCancelled:
                case ProjectResultType.kErrInsertMediaCancelled:
                case ProjectResultType.kErrAborted:
                    EnableControls();
                    break;
                default:
                    StringBuilder sb = new StringBuilder();
                    sb.Append(DiscTaskHelper.LoadString("RcsErrWriteErrorRetry"));
                    if (error != ProjectResultType.kErrGeneralFailure &&
                        error != ProjectResultType.kErrBufferUnderrunFatal)
                    {
                        sb.AppendLine();
                        sb.AppendLine();
                        sb.Append(error.ToString());
                    }

                    ErrorData.ErrorButtons = ErrorButtons.OK;
                    ErrorData.Text = sb.ToString();
                    TaskState = TaskState.Warning;
                   break;
            }
        }	// ShowStartupError

        //----------------------------------------------------------------------

        #region Browsing

        private string GetSavedBrowsePath()
        {
            // Falls back to the Documents folder when no browse path has been saved.
            string savedPath = Properties.Settings.Default.SaveDataAddFilesPath;

            if (string.IsNullOrEmpty(savedPath))
            {
                savedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            return savedPath;
        }

        public static void SetSavedBrowsePath(string browsePath)
        {
                // Stores the path in memory only. It is persisted whenever Settings.Default.Save
                // runs, as in ConfigureJob and QS_Browse.
                Properties.Settings.Default.SaveDataAddFilesPath = browsePath;
        }
        #endregion

        #region Scanning

        //----------------------------------------------------------------------
        private void QS_Initialize()
        {
            // Each category pairs a display name from resources with file extensions and a default
            // folder to scan; several categories share the Documents folder.
            string StrCatEmail = (string)FindResource("StrCatEmail");
            string[] emailExtensions = { ".pst", ".msg", ".att", ".mbx", ".mim", ".mime", ".mlm", ".wcm", ".dbx", ".pfc" };
            string[] emailPaths = { Environment.GetFolderPath(Environment.SpecialFolder.Personal) };
            QS_CategoryItem emailCategory = new QS_CategoryItem(StrCatEmail, emailExtensions, emailPaths);

            string StrCatFinancial = (string)FindResource("StrCatFinancial");
            string[] financialExtensions = { ".qdb", ".qmd", ".mn4", ".mny", ".tax", ".txf", ".qbw" };
            string[] financialPaths = { Environment.GetFolderPath(Environment.SpecialFolder.Personal) };
            QS_CategoryItem financialCategory = new QS_CategoryItem(StrCatFinancial, financialExtensions, financialPaths);

            string StrCatMusic = (string)FindResource("StrCatMusic");
            string[] musicExtensions = { ".wav", ".mp3", ".wma", ".ogg", ".aac", ".m4a", ".m4p", ".wpl", ".asx", ".m3u", ".flac" };
            string[] musicPaths = { Environment.GetFolderPath(Environment.SpecialFolder.MyMusic) };
            QS_CategoryItem musicCategory = new QS_CategoryItem(StrCatMusic, musicExtensions, musicPaths);

            string StrCatPhotos = (string)FindResource("StrCatPhotos");
            string[] photosExtensions = { ".jpg", ".jpeg", ".tif", ".tiff", ".bmp", ".gif" };
            string[] photosPaths = { Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) };
            QS_CategoryItem photosCategory = new QS_CategoryItem(StrCatPhotos, photosExtensions, photosPaths);

            string StrCatProductivity = (string)FindResource("StrCatProductivity");
            string[] productivityExtensions = { ".xls", ".doc", ".ppt", ".pps", ".pdf", ".rtf", ".mpp", ".wps", ".wks", ".wp", ".wpd", ".wp6" };
            string[] productivityPaths = { Environment.GetFolderPath(Environment.SpecialFolder.Personal) };
            QS_CategoryItem productivityCategory = new QS_CategoryItem(StrCatProductivity, productivityExtensions, productivityPaths);

            //The Vista/Win 7 'Videos' folder location is localized; re-blt path (Root is same; Videos is localized string)
            string vidsPath = string.Format("{0}{1}{2}", Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal).TrimEnd(Path.DirectorySeparatorChar)), Path.DirectorySeparatorChar, FindResource("StrVistaVideosFolder"));

            // The path is the parent of Documents plus a folder name from resources, so
            // <profile>\Documents gives <profile>\ followed by that name. Directory.Exists decides
            // whether this path is used.
            if (!Directory.Exists(vidsPath))
            {
                vidsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);		//To handle case where user deleted 'Videos' folder
            }

            string StrCatVideo = (string)FindResource("StrCatVideo");
            string[] videoExtensions = { ".asf", ".avi", ".dv", ".m1p", ".m1v", ".m2p", ".m2v", ".mov", ".mp2", ".mp4", ".mpg", ".mpeg", ".mpv", ".qt", ".vbs", ".wmv", ".xtl" };
            string[] videoPaths = { vidsPath };
            QS_CategoryItem videoCategory = new QS_CategoryItem(StrCatVideo, videoExtensions, videoPaths);

            string StrCatMyRecordedTV = (string)FindResource("StrCatMyRecordedTV");
            string[] recordedTVExtensions = { ".dvr-ms" };
            string[] recordedTVPaths = { Environment.GetFolderPath(Environment.SpecialFolder.Personal) };
            QS_CategoryItem recordedTVCategory = new QS_CategoryItem(StrCatMyRecordedTV, recordedTVExtensions, recordedTVPaths);

            // The categories are listed in this order; the source combo, date picker and selection
            // view are set up next.
            QS_CategoryView.Items.Clear();
            QS_CategoryView.Items.Add(emailCategory);
            QS_CategoryView.Items.Add(financialCategory);
            QS_CategoryView.Items.Add(musicCategory);
            QS_CategoryView.Items.Add(photosCategory);
            QS_CategoryView.Items.Add(productivityCategory);
            QS_CategoryView.Items.Add(videoCategory);
            QS_CategoryView.Items.Add(recordedTVCategory);

            QS_PopulateSearchCombo();

            QS_SetDateTimeVisibility();

            QS_ShowSelection();

            // The handler is attached last and called once by hand, so the Scan button starts in
            // the state that matches the current selection.
            QS_CategoryView.SelectionChanged += new SelectionChangedEventHandler(QS_CategoryView_SelectionChanged);
            QS_CategoryView_SelectionChanged(null, null);
        }   // QS_Initialize

        //----------------------------------------------------------------------
        private void QS_SourceCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo holds the default entry, an optional saved path and a Browse entry.
            // Default clears QuickFindPath, and a saved path is stored as QuickFindPath.
            if ((string)QS_SourceCombo.SelectedItem == (string)FindResource("StrDefaultLocations"))
            {
                Properties.Settings.Default.QuickFindPath = string.Empty;
            }
            else if ((string)QS_SourceCombo.SelectedItem == (string)Application.Current.FindResource("RcsBrowse"))
            {
                // For Browse, the handler is detached and the selection moved back to the default
                // entry without clearing the path. QS_Browse then rebuilds the combo, which
                // attaches the handler again.
                QS_SourceCombo.SelectionChanged -= new SelectionChangedEventHandler(QS_SourceCombo_SelectionChanged);
                QS_SourceCombo.SelectedIndex = 0;
                QS_Browse();
            }
            else if (!string.IsNullOrEmpty((string)QS_SourceCombo.SelectedItem))
            {
                Properties.Settings.Default.QuickFindPath = (string)QS_SourceCombo.SelectedItem;
            }
        }   // QS_SourceCombo_SelectionChanged

        //----------------------------------------------------------------------
        private void QS_CategoryView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Scan is enabled only while at least one category is selected.
            if (QS_CategoryView.SelectedItems.Count == 0)
            {
                QS_ScanBtn.IsEnabled = false;
            }
            else
            {
                QS_ScanBtn.IsEnabled = true;
            }
        }   // QS_CategoryView_SelectionChanged

        //----------------------------------------------------------------------
        private void QS_Browse()
        {
            // A chosen folder becomes QuickFindPath and is saved, while cancelling keeps the old
            // path. The rebuilt combo then selects that path, or the default entry when none is
            // set.
            string logLocation;
            string filePath = Valletra.WPF.Windows.Interop.Win32.SelectFolder(null, out logLocation, Application.Current.MainWindow);
            //If the user cancels, they should be returned to the default 
            if (!string.IsNullOrEmpty(filePath))
            {
                Properties.Settings.Default.QuickFindPath = filePath;
                Properties.Settings.Default.Save();
            }
            QS_PopulateSearchCombo();
        }   // QS_Browse

        //----------------------------------------------------------------------
        private void QS_CancelClick(object sender, RoutedEventArgs e)
        {
            // The flag only asks for a stop. _DataTask_OnScanProgress passes it to the engine, and
            // QS_Scan_Click checks it before each category.
            if (Valletra.WPF.Windows.MessageBoxWindow.Show((string)Application.Current.FindResource("RcsConfirmCancel"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                _QS_Cancel = true;
            }
        }   // QS_CancelClick

        //----------------------------------------------------------------------
        //Execution/Support of "Changed since" CheckBox
        private void QS_ChangedSince_Click(object sender, RoutedEventArgs e)
        {
            QS_SetDateTimeVisibility();
        }   // QS_ChangedSince_Click

        //----------------------------------------------------------------------
        private void QS_PopulateSearchCombo()
        {
            // The handler is detached so that rebuilding and reselecting do not count as user
            // picks. The saved path, when set, goes between the default and Browse entries and is
            // selected.
            QS_SourceCombo.SelectionChanged -= new SelectionChangedEventHandler(QS_SourceCombo_SelectionChanged);

            QS_SourceCombo.Items.Clear();
            QS_SourceCombo.Items.Add((string)FindResource("StrDefaultLocations"));
            QS_SourceCombo.SelectedItem = (string)FindResource("StrDefaultLocations");

            if (!string.IsNullOrEmpty(Properties.Settings.Default.QuickFindPath))
            {
                QS_SourceCombo.Items.Add(Properties.Settings.Default.QuickFindPath);
                QS_SourceCombo.SelectedItem = Properties.Settings.Default.QuickFindPath;
            }

            QS_SourceCombo.Items.Add((string)Application.Current.FindResource("RcsBrowse"));
            QS_SourceCombo.SelectionChanged += new SelectionChangedEventHandler(QS_SourceCombo_SelectionChanged);
        }   // QS_PopulateSearchCombo

        //----------------------------------------------------------------------
        private void QS_SetDateTimeVisibility()
        {
            // The date picker shows only when the checkbox is checked and visible, so
            // QS_ShowProgress hides it by collapsing the checkbox first. An empty picker defaults
            // to today at midnight.
            if ((QS_ChangedSinceCheck.IsChecked == true) && (QS_ChangedSinceCheck.Visibility == System.Windows.Visibility.Visible))
            {
                QS_DateTimeCombo.Visibility = System.Windows.Visibility.Visible;
                QS_DateTimeCombo.IsEnabled = true;

                if (QS_DateTimeCombo.Value == null)
                {
                    DateTime now = DateTime.Now;
                    DateTime past = new DateTime(now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    QS_DateTimeCombo.Value = past;
                }
            }
            else
            {
                QS_DateTimeCombo.Visibility = System.Windows.Visibility.Hidden;
                QS_DateTimeCombo.IsEnabled = false;
            }
        }   // QS_SetDateTimeVisibility

        //----------------------------------------------------------------------
        private void QS_Scan_Click(object sender, RoutedEventArgs e)
        {
            // Scans the selected categories into top-level media folders, each named after its
            // category.
            _QS_Cancel = false;

            if (QS_CategoryView.SelectedItems.Count > 0)
            {
                List<string> removeStrList = new List<string>();
                // A selected category needs a reset when it was scanned before and its folder
                // still exists in the project.
                foreach (string curScanCat in _QSCategoriesScanned)
                {
                    foreach (QS_CategoryItem curSelItem in QS_CategoryView.SelectedItems)
                    {
                        if ((curSelItem.CategoryName == curScanCat) && (_FileItems.Exists(Path.DirectorySeparatorChar + curScanCat)))
                        {
                            removeStrList.Add(curScanCat);
                            break;
                        }
                    }
                }

                if (removeStrList.Count > 0)
                {
                    // Yes removes the old folders and forgets those categories. No leaves
                    // removeStrList non-empty, and the scan below is skipped.
                    if (Valletra.WPF.Windows.MessageBoxWindow.Show((string)this.FindResource("StrResetScanCategories"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        List<string> succStrList = new List<string>();

                        foreach (string rmString in removeStrList)
                        {
                            if (_FileItems.Exists(Path.DirectorySeparatorChar + rmString))
                            {
                                _FileItems.Remove(Path.DirectorySeparatorChar + rmString);
                            }

                            succStrList.Add(rmString);
                        }

                        foreach (string doneRmStr in succStrList)
                        {
                            // Forgotten categories leave removeStrList too, so an emptied list
                            // lets the scan run.
                            _QSCategoriesScanned.Remove(doneRmStr);
                            removeStrList.Remove(doneRmStr);
                        }

                        DisplayPathTreeControl();
                    }
                }

                if (removeStrList.Count == 0)
                {
                    // Categories are registered one at a time, and the registration is cleared
                    // after each scan so the next scan uses only its own category.
                    _DataTask.ClearScanCategories();

                    string[] noTypes = new string[0];
                    string[] includePaths;
                    // With no custom path, each category scans its own default folders; a custom
                    // path is scanned for every category.
                    if (string.IsNullOrEmpty(Properties.Settings.Default.QuickFindPath))
                    {
                        includePaths = new string[] { string.Empty };
                    }
                    else
                    {
                        includePaths = new string[] { Properties.Settings.Default.QuickFindPath };
                    }

                    string[] excludePaths = QS_GetExcludePaths();

                    uint lsb = 0;
                    uint hsb = 0;
                    // The date becomes a Windows FILETIME: the count of 100-nanosecond ticks since
                    // the start of 1601, the same unit as DateTime ticks. It is split into low and
                    // high 32-bit halves, so a value of 0x100000005 gives lsb 5 and hsb 1. Both
                    // halves are cast to int for Scan.
                    if (QS_ChangedSinceCheck.IsChecked == true)
                    {
                        if (QS_DateTimeCombo.Value != null)
                        {
                            DateTime removeTZ = ((DateTime)QS_DateTimeCombo.Value).ToUniversalTime();

                            Int64 ticksMod = removeTZ.Ticks - new System.DateTime(1601, 1, 1).Ticks; //Initial Date 1/1/1601
                            lsb = Convert.ToUInt32(ticksMod % 0x100000000);
                            hsb = Convert.ToUInt32(ticksMod / 0x100000000);
                        }
                    }

                    // _QSCurrentCategory counts the scans started in this run and feeds the
                    // progress bar.
                    _QSCurrentCategory = 0;
                    List<string> doesntExistCatList = new List<string>();
                    foreach (QS_CategoryItem fdItem in QS_CategoryView.SelectedItems)
                    {
                        if (_QS_Cancel)
                        {
                            break;
                        }
                        _QSCategoriesScanned.Add(fdItem.CategoryName);
                        _DataTask.AddScanCategory(fdItem.CategoryName, fdItem.CategoryExtensions, noTypes, excludePaths);
                        // A category is scanned only if its first default folder exists.
                        if (Directory.Exists(fdItem.IncludePaths[0]))
                        {
                            _QSCurrentCategory++;
                            if (string.IsNullOrEmpty(Properties.Settings.Default.QuickFindPath))
                            {
                                _DataTask.Scan(ScanFlagType.kScanFlagNone, fdItem.IncludePaths, (int)lsb, (int)hsb);
                            }
                            else
                            {
                                _DataTask.Scan(ScanFlagType.kScanFlagNone, includePaths, (int)lsb, (int)hsb);
                            }
                            _DataTask.ClearScanCategories();
                        }

                        // A category with no result folder after scanning found nothing. It is
                        // reported and dropped from the scanned list.
                        if (!_FileItems.Exists(Path.DirectorySeparatorChar + fdItem.CategoryName))
                        {
                            doesntExistCatList.Add(fdItem.CategoryName);
                        }
                    }

                    // Reset to 0 so later scan events no longer move the bar.
                    _QSCurrentCategory = 0;

                    if ((_QS_Cancel == false) && (doesntExistCatList.Count > 0))
                    {
                        StringBuilder nfString = new StringBuilder();

                        foreach (string boitem in doesntExistCatList)
                        {
                            nfString.AppendFormat("{0}, ", boitem);
                            _QSCategoriesScanned.Remove(boitem);
                        }

                        string msg = (string)this.FindResource("StrScanCategoriesNotFound");
                        // Names are joined as 'A, B, ', and the trailing space and comma are
                        // trimmed to give 'A, B'.
                        msg = string.Format(msg, nfString.ToString().TrimEnd(new char[] { ' ' }).TrimEnd(new char[] { ',' }));

                        Valletra.WPF.Windows.MessageBoxWindow.Show(msg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }

                    // Returns to the selection view, which also clears Busy.
                    QS_ShowSelection();
                }
            }
        }   // QS_Scan_Click

        //-------------------
        private string[] QS_GetExcludePaths()
        {
            // Excludes the recycle folders on every logical drive: for a root C:\ this adds
            // C:\RECYCLER and C:\RECYCLED.
            Stack<string> slScanExcludePaths = new Stack<string>();
            string[] logicalDrives = System.Environment.GetLogicalDrives();

            foreach (string curDrive in logicalDrives)
            {
                slScanExcludePaths.Push(curDrive + "RECYCLER");
                slScanExcludePaths.Push(curDrive + "RECYCLED");
            }

            return slScanExcludePaths.ToArray();
        }   // QS_GetExcludePaths

        //----------------------------------------------------------------------
        private void QS_ShowProgress()
        {
            // Swaps the selection controls for the progress ones and sets Busy, which makes the
            // burn and new-project actions wait until QS_ShowSelection clears it.
            QS_CategoryView.Visibility = Visibility.Collapsed;
            QS_CategoryView.IsEnabled = false;

            QS_ScanBtn.Visibility = Visibility.Collapsed;
            QS_ScanBtn.IsEnabled = false;

            QS_ChangedSinceCheck.Visibility = Visibility.Collapsed;
            QS_ChangedSinceCheck.IsEnabled = false;

            QS_SourceLabel.Visibility = Visibility.Collapsed;
            QS_SourceLabel.IsEnabled = false;

            QS_SourceCombo.Visibility = Visibility.Collapsed;
            QS_SourceCombo.IsEnabled = false;

            QS_SetDateTimeVisibility();

            QS_ProgressBar.Visibility = Visibility.Visible;
            QS_ProgressStack.Visibility = Visibility.Visible;
            QS_ProgressStatus.Visibility = Visibility.Visible;
            QS_Cancel.Visibility = Visibility.Visible;
            QS_Cancel.IsEnabled = true;

            Busy = true;
        }   // QS_ShowProgress

        //----------------------------------------------------------------------
        private void QS_ShowSelection()
        {
            QS_CategoryView.Visibility = Visibility.Visible;
            QS_CategoryView.IsEnabled = true;

            QS_ScanBtn.Visibility = Visibility.Visible;
            QS_ScanBtn.IsEnabled = true;

            QS_ChangedSinceCheck.Visibility = Visibility.Visible;
            QS_ChangedSinceCheck.IsEnabled = true;

            QS_SourceLabel.Visibility = Visibility.Visible;
            QS_SourceLabel.IsEnabled = true;

            QS_SourceCombo.Visibility = Visibility.Visible;
            QS_SourceCombo.IsEnabled = true;

            QS_SetDateTimeVisibility();

            QS_ProgressBar.Visibility = Visibility.Collapsed;
            QS_ProgressStack.Visibility = Visibility.Collapsed;
            QS_ProgressStatus.Visibility = Visibility.Collapsed;
            QS_Cancel.Visibility = Visibility.Collapsed;
            QS_Cancel.IsEnabled = false;

            Busy = false;
        }   // QS_ShowSelection

        //----------------------------------------------------------------------
        private void _DataTask_OnScanEnd()
        {
            // After a category scan, the bar shows the completed share. With 3 selected categories
            // and the second one done, 2 × 33.3 gives about 66.7. The file list is refreshed to
            // show the new files.
            if (_QSCurrentCategory != 0)
            {
                float eachCatCnt = 0;
                if (QS_CategoryView.SelectedItems.Count > 0)
                {
                    eachCatCnt = 100f / QS_CategoryView.SelectedItems.Count;
                }

                QS_ProgressBar.Value = _QSCurrentCategory * eachCatCnt;
            }
            _FileItems.Refresh();
        }   // _DataTask_OnScanEnd

        //----------------------------------------------------------------------
        private void _DataTask_OnScanStart(bool bHaveProgress)
        {
            // A scan start shows the progress view and clears any earlier cancel request.
            QS_ProgressStatus.Text = (string)this.FindResource("StrScanning");
            _QS_Cancel = false;

            QS_ShowProgress();
        }   // _DataTask_OnScanStart
        //----------------------------------------------------------------------
        private void _DataTask_OnScanProgress(int filesFound, int sizeFoundKB, int Percent, out bool cancel)
        {
            // Progress within a category is scaled into that category's slice of the bar. With 4
            // selected categories, the second one at 50 percent gives 25 + 50 × 0.25 = 37.5.
            if ((_QSCurrentCategory > 0) && (QS_CategoryView.SelectedItems.Count > 0))
            {
                float eachCatCnt = 100f / QS_CategoryView.SelectedItems.Count;
                QS_ProgressBar.Value = (((_QSCurrentCategory - 1) * eachCatCnt) + (Percent * (eachCatCnt / 100)));
            }

            // The cancel out value hands the flag back to the engine on each progress call.
            cancel = _QS_Cancel;
        }   // _DataTask_OnScanProgress

        #endregion


        #region SubClasses

        //----------------------------------------------------------------------

        /// <summary>
        /// Class for sorting folders before files in the file browser
        /// </summary>
        internal class FolderSorter : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                int res = 0;

                FileInfoItem fx = x as FileInfoItem;
                FileInfoItem fy = y as FileInfoItem;
                // if this one, but not the other, is a folder, put this one first
                if (fx.IsDirectory &&
                    !fy.IsDirectory)
                {
                    res = -1;
                }
                // if this one, but not the other, is a file, put the other first
                else if (!fx.IsDirectory && fy.IsDirectory)
                {
                    res = 1;
                }
                // either both are files, or both are folders
                else
                {
                    // Names within the same kind are compared culture-aware and without regard to
                    // case, so 'apple' sorts before 'Banana'.
                    res = StringComparer.CurrentCultureIgnoreCase.Compare(fx.DisplayName, fy.DisplayName);
                }
                return res;
            }
        }

        #endregion
    }	// DataTask
}	// RcData
