// Stand-in for the maker's common UI library RxCommonUI: the Win32 calls the program makes, handed on
// to the Windows API, and its folder picker, handed on to Windows Forms.
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace Valletra.WPF.Windows.Interop
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        public ushort Year;
        public ushort Month;
        public ushort DayOfWeek;
        public ushort Day;
        public ushort Hour;
        public ushort Minute;
        public ushort Second;
        public ushort Milliseconds;
    }

    public static class Win32
    {
        [Flags]
        public enum SHGFI : uint
        {
            SHGFI_SMALLICON = 0x1,
            SHGFI_ICON = 0x100,
            SHGFI_TYPENAME = 0x400
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetWindowsDirectory(StringBuilder buffer, uint size);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern int SHGetFileInfo(string path, uint fileAttributes, out SHFILEINFO info, uint infoSize, SHGFI flags);

        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(IntPtr icon);

        [DllImport("kernel32.dll")]
        public static extern bool FileTimeToLocalFileTime(ref FILETIME fileTime, out FILETIME localFileTime);

        [DllImport("kernel32.dll")]
        public static extern bool FileTimeToSystemTime(ref FILETIME fileTime, out SYSTEMTIME systemTime);

        /// <summary>
        /// Lets the user pick a folder, starting at initialPath when given. Returns the folder, also
        /// given as displayName, or null when cancelled.
        /// </summary>
        public static string SelectFolder(string initialPath, out string displayName, Window owner)
        {
            displayName = null;
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (initialPath != null)
                {
                    dialog.SelectedPath = initialPath;
                }
                System.Windows.Forms.NativeWindow parent = new System.Windows.Forms.NativeWindow();
                parent.AssignHandle(owner != null ? new WindowInteropHelper(owner).Handle : IntPtr.Zero);
                try
                {
                    if (dialog.ShowDialog(parent) != System.Windows.Forms.DialogResult.OK)
                    {
                        return null;
                    }
                }
                finally
                {
                    parent.ReleaseHandle();
                }
                displayName = dialog.SelectedPath;
                return dialog.SelectedPath;
            }
        }
    }
}
