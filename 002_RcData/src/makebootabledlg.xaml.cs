/*
 * Dialog that chooses a boot image, either an image file picked with Browse or a copy of the first
 * removable drive read into a temporary image. The two settings LastImageFile and BootImageFromHD
 * carry the choice between runs and are restored in the constructor. ShowProgress and
 * ShowImageSelection switch between the read-progress view and the selection view. With the floppy
 * option, OK works in two steps: the first click reads the drive, and the second click closes the
 * dialog with Result set to OK. Three flags tell the OK and Cancel handlers whether a read is
 * running, should stop, or has finished.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using Valletra.RCPlugin.RcBurnSupport;
using Microsoft.Win32;
using RCPlugin;
using Valletra.WPF.Windows;

namespace  RcData
{
    /// <summary>
    /// Interaction logic for MakeBootableDlg.xaml
    /// </summary>
    public partial class MakeBootableDlg : Window
    {
        
        /// <summary>
        /// The owner is set before InitializeComponent so the dialog centres on the main window.
        /// The saved image path and the saved radio choice are then restored.
        /// </summary>
        public MakeBootableDlg()
        {
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            InitializeComponent();

            // Adjust size of file path display
            ImagePath.LayoutUpdated += new EventHandler(ImagePath_LayoutUpdated);
            // The path is assigned after the LayoutUpdated handler is attached, so a long restored
            // path is truncated on the first layout pass.
            ImagePath.Text = Properties.Settings.Default.LastImageFile;

            if (Properties.Settings.Default.BootImageFromHD)
                BootableImage.IsChecked = true;
            else
                BootableFloppy.IsChecked = true;

            // Besides showing the selection view, this detects the removable drive and can
            // override the restored floppy choice when none is found.
            ShowImageSelection();

        }


        /// <summary>
        /// Stays Cancel unless OKBtn_Click reaches its closing path.
        /// </summary>
        private MessageBoxResult _Result = MessageBoxResult.Cancel;
        public MessageBoxResult Result { get { return _Result; } }

        /// <summary>
        /// The text is replaced by its truncated form whenever the measured width exceeds MinWidth,
        /// so ImagePath.Text is only a display copy. The real path is the one stored in settings.
        /// </summary>
        void ImagePath_LayoutUpdated(object sender, EventArgs e)
        {
            
            if (ImagePath.IsMeasureValid)
            {
                if (ImagePath.DesiredSize.Width > ImagePath.MinWidth)
                {
                    ImagePath.Text = DiscTaskHelper.TruncatePath(ImagePath.Text);
                }

            }

        }


 // Event handler for the Browse ... button
        private void BrowseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Browsing implies the image option, so the radio button is switched before the file
            // dialog opens.
            BootableImage.IsChecked = true;
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.ValidateNames = true;
            ofd.Multiselect = false;
            
            ofd.Filter = this.FindResource("StrBootFilesFilter").ToString();
            ofd.FilterIndex = 1;
            ofd.RestoreDirectory = true;

            // With no previous image, the dialog starts in the Personal folder. Otherwise it opens
            // in the last image's folder with that file preselected.
            string initialDir;
            if (string.IsNullOrEmpty(Properties.Settings.Default.LastImageFile))
                initialDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            else
            {
                initialDir = System.IO.Path.GetDirectoryName(Properties.Settings.Default.LastImageFile);
                ofd.FileName = Properties.Settings.Default.LastImageFile;
            }

            ofd.InitialDirectory = initialDir;
            bool? result = ofd.ShowDialog(Application.Current.MainWindow);
            if (result.HasValue && result.Value)
            {
                // Stored and saved at once, even if this dialog is later cancelled.
                Properties.Settings.Default.LastImageFile = ofd.FileName;
                Properties.Settings.Default.Save();
                ImagePath.Text = ofd.FileName;

            }

        }


        /// <summary>
        /// Shown after a successful floppy read. Only OK remains, and because _ImageRead is now
        /// set, the next OK click closes instead of reading again.
        /// </summary>
        private void DisplayOKSuccess()
        {
            OKButton.IsEnabled = true;
            OKButton.Visibility = System.Windows.Visibility.Visible;
            CancelButton.IsEnabled = false;
            CancelButton.Visibility = System.Windows.Visibility.Collapsed;
        }


        /// <summary>
        /// Builds the temp folder, a separator, the year, then two-digit month and day, a dash, and
        /// two-digit hour and minute, plus .img. For example, month 3 and minute 7 become 03 and
        /// 07.
        /// </summary>
        private string GetTempImageName()
        {
            return string.Format("{0}{6}{1:D2}{2:D2}{3:D2}-{4:D2}{5:D2}.img",
                System.IO.Path.GetTempPath().TrimEnd(System.IO.Path.DirectorySeparatorChar), DateTime.Now.Year, DateTime.Now.Month,
                DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, System.IO.Path.DirectorySeparatorChar);

        }

        // Get the first removable drive.  We can use this to set the default boot disk destination
        private bool GetFirstRemovableDrive(out string drive)
        {
            // Returns the Name of the first drive, in enumeration order, that reports
            // DriveType.Removable. This is not necessarily a floppy drive.
            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach (System.IO.DriveInfo drive_item in drives)
            {
                if (drive_item.DriveType == System.IO.DriveType.Removable)
                {
                    drive = drive_item.Name;
                    return true;
                }
            }
            drive = null;
            return false;
        }

        /// <summary>
        /// Uses integer percentages, so 720 of 2880 sectors gives 25. The cancel output is the only
        /// way the Cancel button's flag reaches the reader.
        /// </summary>
        private void floppyReader_OnProgress(int currentSector, int totalSector, out bool cancel)
        {
            SelectCaption.Text = this.FindResource("StrReadingDisc").ToString();
            _TaskProgress.Value = (100 * currentSector) / totalSector;
            _ProgressStatus.Text = string.Format(this.FindResource("StrSectorsRead").ToString(), currentSector, totalSector);
            cancel = _CancelImageJob;


        }

        /// <summary>
        /// _RunningImageJob makes Cancel ask for confirmation instead of closing, and _ImageRead
        /// makes the second OK click close the dialog.
        /// </summary>
        private bool _RunningImageJob = false;
        private bool _CancelImageJob = false;
        private bool _ImageRead = false;

// Event handler for the OK button
        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            // With the floppy option the first removable drive is read into a temp image, which
            // becomes the last image file; only OK is then shown, and it closes the dialog.
            if (BootableFloppy.IsChecked == true && !_ImageRead)
            {
                string imageName = GetTempImageName();
                FloppyReader floppyReader = new FloppyReader();
                floppyReader.OnProgress += new FloppyProgressEventHandler(floppyReader_OnProgress);
                // Reset before each read so an earlier cancellation does not stop a new read.
                _CancelImageJob = false;
                _RunningImageJob = true;
                ShowProgress();
                bool read = floppyReader.ReadImage(_FirstFloppy, imageName);
                _RunningImageJob = false;
                // When ReadImage returns false, the selection view returns and the dialog stays
                // open.
                if (!read)
                {
                    ShowImageSelection();
                    return;
                }
                // Not saved here; the Save call on the closing path below persists it together
                // with BootImageFromHD.
                Properties.Settings.Default.LastImageFile = imageName;
                _ImageRead = true;
                DisplayOKSuccess();
                return;
            }

            // Reached with the image option, or with the floppy option once the read has finished.
            _Result = MessageBoxResult.OK;
            Properties.Settings.Default.BootImageFromHD = (BootableImage.IsChecked == true);
            Properties.Settings.Default.Save();
            Close();
        }
// Event handler for the Cancel button
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no read running, Cancel simply closes the dialog and Result ends as Cancel.
            if (!_RunningImageJob)
            {
                Close();
                _Result = MessageBoxResult.Cancel;
                return;
            }

            // During a read, the user must confirm before cancellation is requested.
            MessageBoxResult result = MessageBoxWindow.Show((string)System.Windows.Application.Current.FindResource("RcsCancelConfirm"),
                MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // This only sets a flag. The job stops when it next polls the flag through
                // floppyReader_OnProgress.
                _CancelImageJob = true;
            }

        }


        #region Display Controls

        /// <summary>
        /// Cancel is left visible and enabled here, so a running read can still be cancelled.
        /// </summary>
        private void ShowProgress()
        {
            _TaskProgress.Visibility = Visibility.Visible;
            _ProgressStatus.Visibility = Visibility.Visible;
            BrowseImage.Visibility = Visibility.Collapsed;
            OKButton.Visibility = Visibility.Collapsed;
            BootableFloppy.Visibility = Visibility.Collapsed;
            BootableImage.Visibility = Visibility.Collapsed;
            SelectCaption.Text = "";
            ImagePath.Visibility = Visibility.Collapsed;

            _TaskProgress.IsEnabled = true;
            _ProgressStatus.IsEnabled = true;
            BrowseImage.IsEnabled = false;
            OKButton.IsEnabled = false;
            BootableFloppy.IsEnabled = false;
            BootableImage.IsEnabled = false;
            SelectCaption.IsEnabled = false;
            ImagePath.IsEnabled = false;
        }

        private string _FirstFloppy;
        
        /// <summary>
        /// Runs on open and after a failed read, redetecting the removable drive each time.
        /// </summary>
        private void ShowImageSelection()
        {
            _TaskProgress.Visibility = Visibility.Collapsed;
            _ProgressStatus.Visibility = Visibility.Collapsed;
            SelectCaption.Text = this.FindResource("StrSelectMakeBootable").ToString();
            BrowseImage.Visibility = Visibility.Visible;
            OKButton.Visibility = Visibility.Visible;
            CancelButton.Visibility = Visibility.Visible;
            BootableFloppy.Visibility = Visibility.Visible;
            BootableImage.Visibility = Visibility.Visible;
            SelectCaption.Visibility = System.Windows.Visibility.Visible;
            ImagePath.Visibility = Visibility.Visible;

            _TaskProgress.IsEnabled = false;
            _ProgressStatus.IsEnabled = false;
            BrowseImage.IsEnabled = true;
            OKButton.IsEnabled = true;
            CancelButton.IsEnabled = true;
            BootableFloppy.IsEnabled = true;
            BootableImage.IsEnabled = true;
            SelectCaption.IsEnabled = true;
            ImagePath.IsEnabled = true;

            // Fills _FirstFloppy, which OKBtn_Click later passes to the reader.
            if (GetFirstRemovableDrive(out _FirstFloppy))
            {
                BootableFloppy.Content = string.Format(this.FindResource("StrBootableFloppy").ToString(), _FirstFloppy);
                return;

            }

            // With no removable drive, the floppy option is disabled and the image option is
            // forced on, overriding the saved BootImageFromHD.
            BootableFloppy.Content = this.FindResource("StrNoFloppy").ToString();
            BootableFloppy.IsChecked = false;
            BootableImage.IsChecked = true;
            BootableFloppy.IsEnabled = false;

        }

        #endregion

   }
}
