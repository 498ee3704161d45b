/*
 * Wraps an engine file record for display. The constructor copies the media path, source path,
 * attributes and size, and turns the split write time into a local DateTime. A trailing backslash
 * on the media path marks a directory, which changes the name, icon and size shown. The static
 * constructor builds shared fallback folder and file icons once. The display name and small icon
 * are computed on first read and cached; the type name is asked of the shell on every read.
 */
using System;
using System.Text;
using Valletra.WPF.Windows.Interop;
using Valletra.RCPlugin.RcBurnSupport;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using System.Windows;
using System.IO;
using System.ComponentModel;
using System.Windows.Interop;
using UTrace = Sonic.UTrace.UTrace;



namespace RcData
{
    public class FileInfoItem
    {
        #region Constructor and private data

        // private data:
        private string _DisplayName;
        private string _SourceFilePath;
        private BitmapSource _SmallIcon;
        private bool _IsDirectory;
        private bool _IsEdit;
        private DateTime _WriteDateTime;
        private long _FileSize;
        private string _MediaPath;
        private RCEngineLib.FileAttributeType _Attributes;

        /// <summary>
        /// Shared by all items as fallbacks. Either one stays null if the static constructor fails,
        /// because the error is only traced.
        /// </summary>
        private static BitmapSource _FolderIcon;
        private static BitmapSource _FileIcon;
        
        // constructor

        static FileInfoItem()
        {
            // Any failure is caught and traced so the type can still be constructed; items then
            // get null fallback icons.
            try
            {
                if (_FolderIcon == null)
                {
                    BitmapSizeOptions sizeOptions =
                        BitmapSizeOptions.FromWidthAndHeight(16, 16);
                    SHFILEINFO shellFileInfo = new SHFILEINFO();
                    StringBuilder winMediaPath = new StringBuilder(260);
                    // The Windows directory is a folder, so asking the shell for its small icon
                    // gives the folder icon.
                    Win32.GetWindowsDirectory(winMediaPath, 260);

                    if (Win32.SHGetFileInfo(winMediaPath.ToString(), 0,
                        out shellFileInfo, (uint)Marshal.SizeOf(shellFileInfo),
                        Win32.SHGFI.SHGFI_ICON | Win32.SHGFI.SHGFI_SMALLICON)
                        != 0)
                    {
                        if (shellFileInfo.hIcon != System.IntPtr.Zero)
                        {
                            _FolderIcon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                                shellFileInfo.hIcon, new Int32Rect(0, 0, 16, 16), sizeOptions);
                            // The caller owns the icon handle that SHGetFileInfo returns, so it is
                            // released once it has been converted.
                            Win32.DestroyIcon(shellFileInfo.hIcon);
                        }
                    }
                }

                if (_FileIcon == null)
                {
                    BitmapImage resIcon = new BitmapImage();
                    resIcon.BeginInit();
                    // OnLoad decodes the image during EndInit, and the 16×16 decode size matches
                    // the shell's small icons.
                    resIcon.CacheOption = BitmapCacheOption.OnLoad;
                    resIcon.DecodePixelWidth = 16;
                    resIcon.DecodePixelHeight = 16;
                    resIcon.UriSource = new Uri("pack://application:,,,/RcData;component/Resources/Art/FileIcon.png");
                    resIcon.EndInit();

                    _FileIcon = resIcon;
                }
            }
            catch (Exception ex)
            {
                UTrace.TraceOut.Error(ex);
            }
        }

        public FileInfoItem(RCEngineLib.FileInfoPx info)
        {
            _MediaPath = info.MediaPath;
            // A media path such as "\Docs\Photos\" is treated as a directory; "\Docs\a.txt" is
            // treated as a file.
            _IsDirectory = _MediaPath.EndsWith("\\");
            _SourceFilePath = info.SourcePath;
            _Attributes = info.Attributes;

            System.Runtime.InteropServices.ComTypes.FILETIME tmpFt;
            tmpFt.dwHighDateTime = info.WriteTimeHi;
            tmpFt.dwLowDateTime = info.WriteTimeLo;

            // Joins the low size field with the high field shifted 32 bits up.
            _FileSize = info.FileSizeLo & 0xFFFFFFFF | ( info.FileSizeHi & 0xFFFFFFFF) << 32;

            System.Runtime.InteropServices.ComTypes.FILETIME localFileTime;
            SYSTEMTIME sysTime;

            // First converts the file time to local time, then to calendar fields. If either step
            // fails, _WriteDateTime stays DateTime.MinValue. Milliseconds are dropped.
            if (Win32.FileTimeToLocalFileTime(ref tmpFt, out localFileTime)
                && Win32.FileTimeToSystemTime(ref localFileTime, out sysTime))
			{
				_WriteDateTime = new DateTime(
					(int)sysTime.Year, (int)sysTime.Month, (int)sysTime.Day,
					(int)sysTime.Hour, (int)sysTime.Minute, (int)sysTime.Second);
			}
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// The trailing backslash is removed first; otherwise GetFileName would return an empty
        /// name. For example, "\Docs\Photos\" gives "Photos".
        /// </summary>
        public void UseDefaultName()
        {
            string fileName = _MediaPath;
            if (this.IsDirectory)
            {
                fileName = fileName.Substring(0, fileName.Length - 1);
            }
            _DisplayName = Path.GetFileName(fileName);
        }

        public string DisplayName
        {
            get
            {
                // Setting the name to null brings back the default on the next read.
                if (_DisplayName == null)
                {
                    this.UseDefaultName();
                }
                return _DisplayName;
            }
            set
            {
                _DisplayName = value;
            }
        }

        public override string ToString()
        {
            return this.DisplayName;
        }

        public string SourceFilePath
        {
            get
            {
                // Items flagged as already on disc show a text from the application resources
                // instead of a path. If that resource is missing, null is returned.
                if( (_Attributes & RCEngineLib.FileAttributeType.FAT_ON_DISC ) == RCEngineLib.FileAttributeType.FAT_ON_DISC )
                {
                    return (string)System.Windows.Application.Current.TryFindResource("RcsOnDisc");
                }
                return _SourceFilePath;
            }
        }

        public DateTime WriteDateTime
        {
            get { return _WriteDateTime; }
        }

        public string MediaPath
        {
            get { return _MediaPath; }
            set { _MediaPath = value; }
        }

        public BitmapSource SmallIcon
        {
            get
            {
                // Items with a source path get their icon from the shell. Others get the shared
                // folder or file icon. If the shell call fails, the result stays null and the
                // lookup runs again on the next read.
                if (_SmallIcon == null)
                {
                    if (!String.IsNullOrEmpty(_SourceFilePath))
                    {
                        BitmapSizeOptions sizeOptions =
                            BitmapSizeOptions.FromWidthAndHeight(16, 16);
                        SHFILEINFO shellFileInfo = new SHFILEINFO();

                        if (Win32.SHGetFileInfo(_SourceFilePath, 0,
                            out shellFileInfo, (uint)Marshal.SizeOf(shellFileInfo),
                            Win32.SHGFI.SHGFI_ICON | Win32.SHGFI.SHGFI_SMALLICON)
                            != 0)
                        {
                            if (shellFileInfo.hIcon != System.IntPtr.Zero)
                            {
                                _SmallIcon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                                    shellFileInfo.hIcon, new Int32Rect(0, 0, 16, 16), sizeOptions);
                                Win32.DestroyIcon(shellFileInfo.hIcon);
                            }
                        }
                    }
                    else if (this.IsDirectory)
                    {
                        _SmallIcon = _FolderIcon;
                    }
                    else
                    {
                        _SmallIcon = _FileIcon;
                    }
                }
                return _SmallIcon;
            }
        }

        public bool IsDirectory
        {
            get { return _IsDirectory; }
        }

        public String FileSize
        {
            get
            {
                if (this.IsDirectory)
                {
                    return null;
                }
                // Directories give null. Files are first cut to whole kilobytes by integer
                // division, so 1,500 bytes becomes 1 before formatting.
                return DiscTaskHelper.FormatKB(_FileSize / 1024);
            }
        }

        public bool IsEdit
        {
            get { return _IsEdit; }
            set { _IsEdit = value; }
        }

        public string TypeName
        {
            get
            {
                string tp = "";

                // Not cached. An empty string is returned when the shell call fails.
                Valletra.WPF.Windows.Interop.SHFILEINFO shellFileInfo = new Valletra.WPF.Windows.Interop.SHFILEINFO();

                if (Valletra.WPF.Windows.Interop.Win32.SHGetFileInfo(_SourceFilePath, 0,
                    out shellFileInfo, (uint)Marshal.SizeOf(shellFileInfo),
                    Valletra.WPF.Windows.Interop.Win32.SHGFI.SHGFI_TYPENAME)
                    != 0)
                {
                    tp = shellFileInfo.szTypeName;
                }

                  
                return tp;
            }

        }

        public RCEngineLib.FileAttributeType Attributes
        {
            get { return _Attributes; }
        }

        #endregion

    }
}
