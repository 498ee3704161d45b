// Stand-in for the recording engine RCEngineLib: the data-disc task. Its layout and the Quick Find scan
// work on the user's real files; recording, like every task of the stand-in, records nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace RCEngineLib
{
    public delegate void FileErrorEventHandler(FileErrorType reason, FileInfoPx file, out bool cancel);
    public delegate void FileCheckEndEventHandler(out bool cancel);
    public delegate void ScanStartEventHandler(bool haveProgress);
    public delegate void ScanProgressEventHandler(int filesFound, int sizeFoundKB, int percent, out bool cancel);

    public class DataDiscTaskPx : RecordDiscTaskPx
    {
        private class ScanCategory
        {
            public string Name;
            public string[] Extensions;
            public string[] ExcludePaths;
        }

        private FileContainerPx _FileContainer = new FileContainerPx();
        private List<ScanCategory> _ScanCategories = new List<ScanCategory>();
        private List<FileInfoPx> _Catalog;
        private int _CatalogDiscKB;
        private long _CatalogKB;

        public event InsertMediaEventHandler OnInsertNextMedia;
        public event FileErrorEventHandler OnFileError;
        public event FileErrorEventHandler OnCatalogFileError;
        public event FileCheckEndEventHandler OnFileCheckEnd;
        public event ScanStartEventHandler OnScanStart;
        public event ScanProgressEventHandler OnScanProgress;
        public event TaskEventHandler OnScanEnd;

        public FileContainerPx fileContainer
        {
            get { return _FileContainer; }
        }

        public string VolumeLabel { get; set; }
        public string ApplicationID { get; set; }
        public string DataPreparer { get; set; }
        public string Publisher { get; set; }
        public bool UseMasteringDate { get; set; }
        public RecordModeType RecordModeCD { get; set; }
        public RecordModeType RecordModeDVD { get; set; }
        public RecordModeType RecordModeBD { get; set; }
        public FileSystemTypePx FileSystemCD { get; set; }
        public FileSystemTypePx FileSystemDVD { get; set; }
        public FileSystemTypePx FileSystemBD { get; set; }
        public string BootablePath { get; set; }
        public BootImageType BootableType { get; set; }
        public bool EnableSpreading { get; set; }
        public bool DiscLoaded { get; private set; }
        public long TaskKBSizeFromTooFullError { get; private set; }

        /// <summary>
        /// The KB the layout and the boot image take on disc.
        /// </summary>
        public long TaskKBSize
        {
            get
            {
                int files, folders, sizeKB;
                _FileContainer.GetCounts(out files, out folders, out sizeKB);
                long bootKB = string.IsNullOrEmpty(BootablePath) ? 0 : FileContainerPx.SizeKB(new FileInfo(BootablePath).Length);
                return sizeKB + bootKB;
            }
        }

        public void ClearBootable()
        {
            BootablePath = null;
        }

        /// <summary>
        /// The disc in the virtual recorder is blank, so there is no session to load.
        /// </summary>
        public ProjectResultType LoadDisc()
        {
            if (drive == null)
            {
                return ProjectResultType.kErrNoDriveDetected;
            }
            DiscPx disc = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
            if (!disc.Valid || disc.Blank)
            {
                return ProjectResultType.kErrNoMediaDetected;
            }
            DiscLoaded = true;
            return ProjectResultType.kSuccess;
        }

        public void UnloadDisc()
        {
            DiscLoaded = false;
        }

        /// <summary>
        /// Checks the files, then records the layout. Missing sources are reported one by one, then
        /// the check's end, whose handler may cancel.
        /// </summary>
        public override ProjectResultType Start(StartDiscTaskType flags)
        {
            ProjectResultType result = CheckFiles();
            if (result == ProjectResultType.kSuccess)
            {
                result = CheckDrive(TaskKBSize);
            }
            if (result == ProjectResultType.kSuccess)
            {
                long freeKB = drive.get_Disc(DiscInfoType.kDiscInfoCurrent).FreeKB;
                if (TaskKBSize > freeKB)
                {
                    TaskKBSizeFromTooFullError = TaskKBSize;
                    return ProjectResultType.kErrDestNotLargeEnough;
                }
                Run(flags, TaskKBSize, null);
            }
            return result;
        }

        private ProjectResultType CheckFiles()
        {
            List<FileInfoPx> files = _FileContainer.Files();
            if (files.Count == 0 && string.IsNullOrEmpty(BootablePath))
            {
                return ProjectResultType.kErrNoFilesToBurn;
            }
            bool cancel = false;
            foreach (FileInfoPx file in files)
            {
                if (!File.Exists(file.SourcePath) && OnFileError != null)
                {
                    OnFileError(FileErrorType.FET_FileMissing, file, out cancel);
                    if (cancel)
                    {
                        return ProjectResultType.kErrUserCancelled;
                    }
                }
            }
            if (OnFileCheckEnd != null)
            {
                OnFileCheckEnd(out cancel);
            }
            return cancel ? ProjectResultType.kErrUserCancelled : ProjectResultType.kSuccess;
        }

        /// <summary>
        /// Splits the layout over discs of the size the media type asks for, or of the disc in the
        /// drive. A file larger than one disc is reported and left out.
        /// </summary>
        public ProjectResultType SetupCatalog(out int mediaKBSize, out int discCount)
        {
            mediaKBSize = 0;
            discCount = 0;
            if (drive == null)
            {
                return ProjectResultType.kErrNoDriveDetected;
            }
            if ((mediaType & (NeedMediaType.kUseBD | NeedMediaType.kUseDLBD)) != 0)
                mediaKBSize = BD_KB_SIZE;
            else if ((mediaType & NeedMediaType.kUseDLMedia) != 0)
                mediaKBSize = DVD9_KB_SIZE;
            else if ((mediaType & NeedMediaType.kUseDVD) != 0)
                mediaKBSize = DVD_KB_SIZE;
            else if ((mediaType & NeedMediaType.kUseCDR) != 0)
                mediaKBSize = CD_KB_SIZE;
            else
            {
                DiscPx disc = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
                mediaKBSize = (int)(disc.FreeKB + disc.UsedKB);
            }
            _Catalog = new List<FileInfoPx>();
            long totalKB = 0;
            foreach (FileInfoPx file in _FileContainer.Files())
            {
                bool cancel = false;
                if (file.FileSizeKB >= mediaKBSize)
                {
                    if (OnCatalogFileError != null)
                    {
                        OnCatalogFileError(FileErrorType.kErrFileTooLarge, file, out cancel);
                    }
                }
                else
                {
                    _Catalog.Add(file);
                    totalKB += FileContainerPx.SizeKB((long)file.FileSizeKB * 1024);
                }
                if (cancel)
                {
                    return ProjectResultType.kErrUserCancelled;
                }
            }
            _CatalogDiscKB = mediaKBSize;
            _CatalogKB = totalKB;
            discCount = mediaKBSize > 0 ? (int)((totalKB + mediaKBSize - 1) / mediaKBSize) : 0;
            return ProjectResultType.kSuccess;
        }

        public void UnsetupCatalog()
        {
            _Catalog = null;
        }

        /// <summary>
        /// Records one disc of the catalog. From the second disc on, a disc in the drive that is not
        /// blank makes it ask for the next one.
        /// </summary>
        public ProjectResultType RecordDisc(StartDiscTaskType flags, int discIndex)
        {
            if (_Catalog == null)
            {
                return ProjectResultType.kErrGeneralFailure;
            }
            if (discIndex > 0 && !drive.get_Disc(DiscInfoType.kDiscInfoCurrent).Blank && OnInsertNextMedia != null)
            {
                bool cancel;
                OnInsertNextMedia(drive, mediaType, out cancel);
                if (cancel)
                {
                    return ProjectResultType.kErrInsertMediaCancelled;
                }
            }
            long discKB = Math.Min(_CatalogDiscKB, _CatalogKB - (long)discIndex * _CatalogDiscKB);
            ProjectResultType result = CheckDrive(discKB);
            if (result == ProjectResultType.kSuccess)
            {
                Run(flags, discKB, null);
            }
            return result;
        }

        public void ClearScanCategories()
        {
            _ScanCategories.Clear();
        }

        public void AddScanCategory(string name, string[] extensions, string[] types, string[] excludePaths)
        {
            ScanCategory category = new ScanCategory();
            category.Name = name;
            category.Extensions = extensions;
            category.ExcludePaths = excludePaths;
            _ScanCategories.Add(category);
        }

        /// <summary>
        /// Walks the folders for files of each category's extensions changed since the given time
        /// (a local file time; 0 for any), and adds them below a root folder named after the
        /// category, keeping the folders they were found in.
        /// </summary>
        public void Scan(ScanFlagType flags, string[] includePaths, int changedSinceLow, int changedSinceHigh)
        {
            long changedSince = (long)(uint)changedSinceHigh << 32 | (uint)changedSinceLow;
            if (OnScanStart != null)
            {
                OnScanStart(true);
            }
            foreach (ScanCategory category in _ScanCategories)
            {
                List<string[]> found = new List<string[]>();
                foreach (string root in includePaths)
                {
                    if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
                    {
                        Walk(category, root, root, changedSince, found);
                    }
                }
                int sizeKB = 0;
                for (int i = 0; i < found.Count; i++)
                {
                    string[] match = found[i];
                    List<string> folders = new List<string>();
                    folders.Add(category.Name);
                    for (int k = match.Length - 1; k > 0; k--)
                    {
                        folders.Add(match[k]);
                    }
                    string source = match[0];
                    if (_FileContainer.AddFound(folders.ToArray(), source))
                    {
                        sizeKB += (int)(new FileInfo(source).Length / 1024);
                    }
                    bool cancel = false;
                    if (OnScanProgress != null)
                    {
                        OnScanProgress(i + 1, sizeKB, (i + 1) * 100 / found.Count, out cancel);
                    }
                    if (cancel)
                    {
                        break;
                    }
                }
            }
            if (OnScanEnd != null)
            {
                OnScanEnd();
            }
        }

        /// <summary>
        /// Collects each match as its path, then its folders below the root, innermost first.
        /// </summary>
        private static void Walk(ScanCategory category, string root, string folder, long changedSince, List<string[]> found)
        {
            foreach (string exclude in category.ExcludePaths)
            {
                if (string.Equals(folder.TrimEnd('\\', '/'), exclude.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }
            try
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    bool typeMatches = Array.Exists(category.Extensions, delegate(string ext) { return string.Equals(ext, Path.GetExtension(file), StringComparison.OrdinalIgnoreCase); });
                    long written = File.GetLastWriteTime(file).Ticks - new DateTime(1601, 1, 1).Ticks;
                    if (typeMatches && written >= changedSince)
                    {
                        List<string> parts = new List<string>();
                        parts.Add(file);
                        for (string dir = folder; dir.Length > root.Length; dir = Path.GetDirectoryName(dir))
                        {
                            parts.Add(Path.GetFileName(dir));
                        }
                        found.Add(parts.ToArray());
                    }
                }
                foreach (string sub in Directory.GetDirectories(folder))
                {
                    Walk(category, root, sub, changedSince, found);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // A folder the user may not read is passed over.
            }
        }
    }
}
