// Stand-in for the recording engine RCEngineLib: the data-disc task. Its layout and the Quick Find scan
// work on the user's real files; recording, like every task of the stand-in, writes no data, and the
// disc keeps the layout of what was recorded.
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
        /// <summary>The files of each disc of a spanned project.</summary>
        private List<List<FileInfoPx>> _Catalog;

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
        /// The KB that the files not yet on the disc and the boot image take on disc.
        /// </summary>
        public long TaskKBSize
        {
            get
            {
                long sizeKB = FileContainerPx.SizeKB(_FileContainer.Files());
                long bootKB = string.IsNullOrEmpty(BootablePath) ? 0 : FileContainerPx.SizeKB(new FileInfo(BootablePath).Length);
                return sizeKB + bootKB;
            }
        }

        internal override bool Appending
        {
            get { return DiscLoaded; }
        }

        public void ClearBootable()
        {
            BootablePath = null;
        }

        /// <summary>
        /// Brings the files and folders recorded on the disc into the layout, marked as on the
        /// disc, so that a burn adds to them.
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
            _FileContainer.AddFromDisc(disc.Content);
            DiscLoaded = true;
            return ProjectResultType.kSuccess;
        }

        public void UnloadDisc()
        {
            DiscLoaded = false;
        }

        /// <summary>
        /// Checks the files, then records the layout, which the disc then holds. Missing sources
        /// are reported one by one, then the check's end, whose handler may cancel. A project
        /// larger than any disc the drive records is refused.
        /// </summary>
        public override ProjectResultType Start(StartDiscTaskType flags)
        {
            ProjectResultType result = CheckFiles();
            long taskKB = TaskKBSize;
            if (result == ProjectResultType.kSuccess && drive != null && taskKB > LargestKB(drive))
            {
                TaskKBSizeFromTooFullError = taskKB;
                return ProjectResultType.kErrDestNotLargeEnough;
            }
            if (result == ProjectResultType.kSuccess)
            {
                result = CheckDrive(taskKB);
            }
            if (result == ProjectResultType.kSuccess)
            {
                DiscPx disc = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
                List<FileInfoPx> content = _FileContainer.Entries();
                Run(flags, taskKB, delegate { disc.Record(content, taskKB); });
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
        /// Splits the files not yet on the disc over discs of the size the media type asks for, or
        /// of the disc in the drive, filling each disc in layout order. A file larger than one disc
        /// is reported and left out.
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
                ProjectResultType result = CheckDrive(0);
                if (result != ProjectResultType.kSuccess)
                {
                    return result;
                }
                DiscPx disc = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
                mediaKBSize = (int)(disc.FreeKB + disc.UsedKB);
            }
            _Catalog = new List<List<FileInfoPx>>();
            long discKB = 0;
            foreach (FileInfoPx file in _FileContainer.Files())
            {
                bool cancel = false;
                long fileKB = FileContainerPx.SizeKB(file.FileSize);
                if (fileKB > mediaKBSize)
                {
                    if (OnCatalogFileError != null)
                    {
                        OnCatalogFileError(FileErrorType.kErrFileTooLarge, file, out cancel);
                    }
                }
                else
                {
                    if (_Catalog.Count == 0 || discKB + fileKB > mediaKBSize)
                    {
                        _Catalog.Add(new List<FileInfoPx>());
                        discKB = 0;
                    }
                    _Catalog[_Catalog.Count - 1].Add(file);
                    discKB += fileKB;
                }
                if (cancel)
                {
                    return ProjectResultType.kErrUserCancelled;
                }
            }
            discCount = _Catalog.Count;
            return ProjectResultType.kSuccess;
        }

        public void UnsetupCatalog()
        {
            _Catalog = null;
        }

        /// <summary>
        /// Records one disc of the catalog, which the disc then holds. From the second disc on, a
        /// disc in the drive that is not blank makes it ask for the next one.
        /// </summary>
        public ProjectResultType RecordDisc(StartDiscTaskType flags, int discIndex)
        {
            if (_Catalog == null)
            {
                return ProjectResultType.kErrGeneralFailure;
            }
            long discKB = FileContainerPx.SizeKB(_Catalog[discIndex]);
            if (discIndex > 0 && !drive.get_Disc(DiscInfoType.kDiscInfoCurrent).Blank && OnInsertNextMedia != null
                && !AskForMedia(OnInsertNextMedia, MediaNeeded(discKB)))
            {
                return ProjectResultType.kErrInsertMediaCancelled;
            }
            ProjectResultType result = CheckDrive(discKB);
            if (result == ProjectResultType.kSuccess)
            {
                DiscPx disc = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
                List<FileInfoPx> content = _Catalog[discIndex];
                Run(flags, discKB, delegate { disc.Record(content, discKB); });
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
        /// (a UTC file time; 0 for any), and adds them below a root folder named after the
        /// category, keeping the folders they were found in.
        /// </summary>
        public void Scan(ScanFlagType flags, string[] includePaths, int changedSinceLow, int changedSinceHigh)
        {
            long changedSince = FileInfoPx.Join(changedSinceHigh, changedSinceLow);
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
                    string extension = Path.GetExtension(file);
                    bool typeMatches = Array.Exists(category.Extensions, delegate(string ext) { return string.Equals(ext, extension, StringComparison.OrdinalIgnoreCase); });
                    if (typeMatches && File.GetLastWriteTimeUtc(file).ToFileTimeUtc() >= changedSince)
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
