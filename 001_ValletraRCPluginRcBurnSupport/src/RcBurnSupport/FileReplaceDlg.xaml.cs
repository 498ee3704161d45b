/*
 * Modal borderless WPF prompt about replacing a file, offering yes, yes to all, no and cancel.
 * Show builds the dialog, takes the main window's title and ownership, blocks in ShowDialog, and
 * then reads the result that the clicked button stored before closing. Closing the window by any
 * other means leaves the result at None.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valletra.WPF.Windows.Controls;

namespace RcBurnSupport
{
    public enum FileReplaceDlgResult
    {
        None,
        Yes,
        YesToAll,
        No,
        Cancel
    }

    /// <summary>
    /// Interaction logic for FileReplaceDlg.xaml
    /// </summary>
    public partial class FileReplaceDlg : Window
    {
        /// <summary>
        /// the routed command for our file replace dialog.
        /// </summary>
        public static RoutedCommand FileReplaceDlgCommand;
        
        /// <summary>
        /// Holds None, the enum's default, until a button handler assigns it.
        /// </summary>
        private FileReplaceDlgResult _MessageResult;

        public FileReplaceDlg(string messageText)
        {
            InitializeComponent();

            _MessageText.Text = messageText;

            // Fixup the width to a slightly better looking one.
            SizeToContent = SizeToContent.WidthAndHeight;

            // WPF requires WindowStyle None whenever AllowsTransparency is true, and both must be
            // set before the window is shown.
            AllowsTransparency = true;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;

            ResizeMode = ResizeMode.NoResize;

        }

        private void _ButtonYesToAll_Click(object sender, RoutedEventArgs e)
        {
            _MessageResult = FileReplaceDlgResult.YesToAll;
            Close();
        }

        private void _ButtonYes_Click(object sender, RoutedEventArgs e)
        {
            _MessageResult = FileReplaceDlgResult.Yes;
            Close();
        }

        private void _ButtonNo_Click(object sender, RoutedEventArgs e)
        {
            _MessageResult = FileReplaceDlgResult.No;
            Close();
        }

        private void _ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            _MessageResult = FileReplaceDlgResult.Cancel;
            Close();
        }

        /// <summary>
        /// Requires Application.Current.MainWindow to be set, since its title and ownership are
        /// taken, and centring on the owner depends on it.
        /// </summary>
        public static FileReplaceDlgResult Show(string messageText)
        {
            FileReplaceDlg dlg = new FileReplaceDlg(messageText);
            dlg._Title.Text = Application.Current.MainWindow.Title;

            // Fixup the width to a slightly better looking one.
            dlg.SizeToContent = SizeToContent.WidthAndHeight;

            dlg.Owner = Application.Current.MainWindow; 
            // Blocks until a button handler or some other close ends the dialog.
            dlg.ShowDialog();

            return dlg.MessageBoxResult;
        }

        public FileReplaceDlgResult MessageBoxResult
        {
            get { return _MessageResult; }
        }

    }
}
