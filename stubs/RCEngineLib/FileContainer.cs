// Stand-in for the recording engine RCEngineLib: the file container, which keeps the disc layout built
// from the user's real files and folders. Media paths use '\', folders end with '\', "\" is the root.
using System;
using System.Collections.Generic;
using System.IO;

namespace RCEngineLib
{
    public delegate void ReplaceEventHandler(FileInfoPx existingFile, string SourcePath, bool multiFiles, out ReplaceResultType result);

    /// <summary>
    /// A snapshot of one entry of the layout.
    /// </summary>
    public class FileInfoPx
    {
        public string Name { get; set; }
        public string MediaPath { get; set; }
        public string SourcePath { get; set; }
        public FileAttributeType Attributes { get; set; }
        public int FileSizeLo { get; set; }
        public int FileSizeHi { get; set; }
        public int WriteTimeLo { get; set; }
        public int WriteTimeHi { get; set; }

        public int FileSizeKB
        {
            get { return (int)(FileSize / 1024); }
        }

        internal long FileSize
        {
            get { return Join(FileSizeHi, FileSizeLo); }
        }

        /// <summary>
        /// The 64-bit value whose 32-bit halves the engine hands over as two ints.
        /// </summary>
        internal static long Join(int high, int low)
        {
            return (long)(uint)high << 32 | (uint)low;
        }
    }

    public class FileContainerPx
    {
        private class Entry
        {
            public string Name;
            public string Source;
            public bool IsFolder;
            public long Size;
            public long WriteTime;
            public FileAttributeType Attributes;
            public List<Entry> Children = new List<Entry>();

            public Entry Child(string name)
            {
                return Children.Find(delegate(Entry e) { return string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase); });
            }
        }

        private Entry _Root = new Entry();
        private Dictionary<int, Queue<FileInfoPx>> _Finds = new Dictionary<int, Queue<FileInfoPx>>();
        private int _LastHandle;

        public event ReplaceEventHandler OnReplace;

        public FileContainerPx()
        {
            _Root.IsFolder = true;
            _Root.Name = "";
        }

        private static string[] Split(string mediaPath)
        {
            return mediaPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private Entry Find(string mediaPath, out Entry parent)
        {
            parent = null;
            Entry entry = _Root;
            foreach (string name in Split(mediaPath))
            {
                parent = entry;
                entry = entry.IsFolder ? entry.Child(name) : null;
                if (entry == null)
                {
                    return null;
                }
            }
            return entry;
        }

        private Entry Find(string mediaPath)
        {
            Entry parent;
            return Find(mediaPath, out parent);
        }

        private Entry FindFolder(string mediaPath)
        {
            Entry folder = Find(mediaPath);
            if (folder == null || !folder.IsFolder)
            {
                throw new DirectoryNotFoundException(mediaPath);
            }
            return folder;
        }

        private static FileInfoPx Snapshot(Entry entry, string parentPath)
        {
            FileInfoPx info = new FileInfoPx();
            info.Name = entry.Name;
            info.MediaPath = parentPath + entry.Name + (entry.IsFolder ? "\\" : "");
            info.SourcePath = entry.Source;
            info.Attributes = entry.Attributes | (entry.IsFolder ? FileAttributeType.kFileAttrDirectory : 0);
            info.FileSizeLo = (int)(entry.Size & 0xFFFFFFFF);
            info.FileSizeHi = (int)(entry.Size >> 32);
            info.WriteTimeLo = (int)(entry.WriteTime & 0xFFFFFFFF);
            info.WriteTimeHi = (int)(entry.WriteTime >> 32);
            return info;
        }

        private static string FolderPath(string mediaPath)
        {
            string[] names = Split(mediaPath);
            return names.Length == 0 ? "\\" : "\\" + string.Join("\\", names) + "\\";
        }

        private static Entry FromDisk(string source)
        {
            Entry entry = new Entry();
            entry.Name = Path.GetFileName(source.TrimEnd('\\', '/'));
            entry.Source = source;
            entry.IsFolder = Directory.Exists(source);
            if (entry.IsFolder)
            {
                entry.WriteTime = Directory.GetLastWriteTimeUtc(source).ToFileTimeUtc();
                foreach (string child in Directory.GetFileSystemEntries(source))
                {
                    try
                    {
                        entry.Children.Add(FromDisk(child));
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // A folder the user may not read is passed over.
                    }
                }
            }
            else
            {
                FileInfo file = new FileInfo(source);
                entry.Size = file.Length;
                entry.WriteTime = file.LastWriteTimeUtc.ToFileTimeUtc();
            }
            return entry;
        }

        /// <summary>
        /// Adds files and folders from disk, folders with all they hold, into a folder of the
        /// layout. An entry of the same name is replaced only when OnReplace allows it.
        /// </summary>
        public void AddFiles(string mediaPath, string[] sourceFiles)
        {
            Entry folder = FindFolder(mediaPath);
            bool replaceAll = false;
            foreach (string source in sourceFiles)
            {
                if (!Directory.Exists(source) && !File.Exists(source))
                {
                    throw new FileNotFoundException("Source not found", source);
                }
                Entry entry = FromDisk(source);
                Entry existing = folder.Child(entry.Name);
                if (existing != null && !replaceAll)
                {
                    ReplaceResultType result = ReplaceResultType.kReplaceSkip;
                    if (OnReplace != null)
                    {
                        OnReplace(Snapshot(existing, FolderPath(mediaPath)), source, sourceFiles.Length > 1, out result);
                    }
                    if (result == ReplaceResultType.kReplaceCancel)
                    {
                        return;
                    }
                    if (result == ReplaceResultType.kReplaceSkip)
                    {
                        continue;
                    }
                    replaceAll = result == ReplaceResultType.kReplaceAll;
                }
                folder.Children.Remove(existing);
                folder.Children.Add(entry);
            }
        }

        /// <summary>
        /// Adds an empty folder; mediaPath is the new folder's own path.
        /// </summary>
        public void AddFolder(string mediaPath, int attributes, int dateLow, int dateHigh)
        {
            string[] names = Split(mediaPath);
            Entry parent = FindFolder(string.Join("\\", names, 0, names.Length - 1));
            Entry folder = new Entry();
            folder.Name = names[names.Length - 1];
            folder.IsFolder = true;
            folder.Attributes = (FileAttributeType)attributes;
            folder.WriteTime = FileInfoPx.Join(dateHigh, dateLow);
            parent.Children.Remove(parent.Child(folder.Name));
            parent.Children.Add(folder);
        }

        /// <summary>
        /// Adds a file from disk below the root, creating the folders of the path; an entry already
        /// there is kept.
        /// </summary>
        internal bool AddFound(string[] folders, string source)
        {
            Entry folder = _Root;
            foreach (string name in folders)
            {
                Entry child = folder.Child(name);
                if (child == null)
                {
                    child = new Entry();
                    child.Name = name;
                    child.IsFolder = true;
                    child.WriteTime = DateTime.UtcNow.ToFileTimeUtc();
                    folder.Children.Add(child);
                }
                folder = child;
            }
            Entry file = FromDisk(source);
            if (folder.Child(file.Name) != null)
            {
                return false;
            }
            folder.Children.Add(file);
            return true;
        }

        /// <summary>
        /// Adds the entries recorded on a disc below the root, creating their folders, each marked
        /// as on the disc; an entry already there is kept.
        /// </summary>
        internal void AddFromDisc(List<FileInfoPx> entries)
        {
            foreach (FileInfoPx info in entries)
            {
                string[] names = Split(info.MediaPath);
                Entry folder = _Root;
                for (int i = 0; i < names.Length; i++)
                {
                    Entry child = folder.Child(names[i]);
                    if (child == null)
                    {
                        bool last = i == names.Length - 1;
                        child = new Entry();
                        child.Name = names[i];
                        child.IsFolder = !last || (info.Attributes & FileAttributeType.kFileAttrDirectory) != 0;
                        child.Source = child.IsFolder ? null : info.SourcePath;
                        child.Size = child.IsFolder ? 0 : info.FileSize;
                        child.WriteTime = FileInfoPx.Join(info.WriteTimeHi, info.WriteTimeLo);
                        child.Attributes = (last ? info.Attributes : 0) | FileAttributeType.FAT_ON_DISC;
                        folder.Children.Add(child);
                    }
                    folder = child;
                }
            }
        }

        /// <summary>
        /// Tells whether an entry exists; a missing one gives an info with an empty name.
        /// </summary>
        public bool GetFileInfo(string mediaPath, out FileInfoPx info)
        {
            Entry entry = Find(mediaPath);
            string[] names = Split(mediaPath);
            info = entry != null && names.Length > 0
                ? Snapshot(entry, FolderPath(string.Join("\\", names, 0, names.Length - 1)))
                : new FileInfoPx();
            return info.Name != null;
        }

        public bool FindFirstFile(string mediaPath, out FileInfoPx info, out int handle)
        {
            info = null;
            handle = 0;
            Entry folder = Find(mediaPath);
            if (folder == null || !folder.IsFolder || folder.Children.Count == 0)
            {
                return false;
            }
            Queue<FileInfoPx> found = new Queue<FileInfoPx>();
            string folderPath = FolderPath(mediaPath);
            foreach (Entry child in folder.Children)
            {
                found.Enqueue(Snapshot(child, folderPath));
            }
            handle = ++_LastHandle;
            _Finds[handle] = found;
            info = found.Dequeue();
            return true;
        }

        public bool FindNextFile(int handle, out FileInfoPx info)
        {
            Queue<FileInfoPx> found;
            info = _Finds.TryGetValue(handle, out found) && found.Count > 0 ? found.Dequeue() : null;
            return info != null;
        }

        public void FindClose(int handle)
        {
            _Finds.Remove(handle);
        }

        public void RenameFile(string mediaPath, string newName)
        {
            Entry entry = Find(mediaPath);
            if (entry == null || entry == _Root)
            {
                throw new FileNotFoundException("Not in the layout", mediaPath);
            }
            entry.Name = newName;
        }

        public void RemoveFile(string mediaPath)
        {
            Entry parent;
            Entry entry = Find(mediaPath, out parent);
            if (parent != null)
            {
                parent.Children.Remove(entry);
            }
        }

        public void RemoveAllFiles()
        {
            _Root.Children.Clear();
        }

        /// <summary>
        /// Counts files and folders, and the KB they take on disc in whole 2 KB sectors.
        /// </summary>
        public void GetCounts(out int fileCount, out int folderCount, out int sizeKB)
        {
            fileCount = 0;
            folderCount = 0;
            long kb = 0;
            Count(_Root, ref fileCount, ref folderCount, ref kb);
            sizeKB = (int)kb;
        }

        private static void Count(Entry folder, ref int fileCount, ref int folderCount, ref long kb)
        {
            foreach (Entry entry in folder.Children)
            {
                if (entry.IsFolder)
                {
                    folderCount++;
                    Count(entry, ref fileCount, ref folderCount, ref kb);
                }
                else
                {
                    fileCount++;
                    kb += SizeKB(entry.Size);
                }
            }
        }

        internal static long SizeKB(long bytes)
        {
            return (bytes + 2047) / 2048 * 2;
        }

        internal static long SizeKB(List<FileInfoPx> files)
        {
            long kb = 0;
            foreach (FileInfoPx file in files)
            {
                kb += SizeKB(file.FileSize);
            }
            return kb;
        }

        /// <summary>
        /// Every file of the layout not yet on the disc, in layout order.
        /// </summary>
        internal List<FileInfoPx> Files()
        {
            List<FileInfoPx> files = new List<FileInfoPx>();
            Collect(_Root, "\\", files, false);
            return files;
        }

        /// <summary>
        /// Every folder and file of the layout, each folder before what it holds.
        /// </summary>
        internal List<FileInfoPx> Entries()
        {
            List<FileInfoPx> entries = new List<FileInfoPx>();
            Collect(_Root, "\\", entries, true);
            return entries;
        }

        private static void Collect(Entry folder, string path, List<FileInfoPx> found, bool all)
        {
            foreach (Entry entry in folder.Children)
            {
                if (entry.IsFolder)
                {
                    if (all)
                    {
                        found.Add(Snapshot(entry, path));
                    }
                    Collect(entry, path + entry.Name + "\\", found, all);
                }
                else if (all || (entry.Attributes & FileAttributeType.FAT_ON_DISC) == 0)
                {
                    found.Add(Snapshot(entry, path));
                }
            }
        }
    }
}
