using System;
using System.Windows;
using System.Windows.Controls;

using Valletra.WPF.Windows;
using UTrace = Sonic.UTrace.UTrace;

namespace Valletra.RCPlugin.RcBurnSupport
{
    /// <summary>
    /// This class provides a simple list UI.
    /// </summary>
    public partial class FileListDlg : Window
    {
        private FileListDlgResult _MessageResult;
        private bool _ShowErrorColumn;

        /// <summary>
        /// DependencyProperty for FileListItems
        /// </summary>
        public static DependencyProperty FileListItemsProperty;

        /// <summary>
        /// DependencyProperty for CustomButtonText, a custom string to be applied to a single button.  Optionally
        /// set this to a valid string when calling Show() in order to overwrite the default.
        /// </summary>
        public static DependencyProperty CustomButtonTextProperty;

        /// <summary>
        /// DependencyProperty for FileListDlgButtons
        /// </summary>
        public static DependencyProperty FileListDlgButtonsProperty;

        /// <summary>
        /// Registers the dependency properties of the FileListDlg class.
        /// </summary>
        static FileListDlg()
        {
            // These are registered in the static constructor so they exist before the XAML
            // bindings in any instance look them up.
            FileListItemsProperty = DependencyProperty.Register( "FileListItems", typeof( FileListItems ), typeof( FileListDlg ) );
            FileListDlgButtonsProperty = DependencyProperty.Register( "FileListDlgButtons", typeof( FileListDlgButtons ), typeof( FileListDlg ) );
            CustomButtonTextProperty = DependencyProperty.Register( "CustomButtonText", typeof( String ), typeof( FileListDlg ) );
        }
        /// <summary>
        /// Constructs an instance of the FileListDlg class.
        /// </summary>
        public FileListDlg() : base()
        {
            // Because of this placeholder TextBlock, Show can still set message text even if
            // InitializeComponent throws and only logs the error.
            _MessageText = new TextBlock();
            _ShowErrorColumn = false;
            try
            {
                // A failure while loading the XAML is only logged, so the dialog can still open
                // with the placeholder text and no list.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                UTrace.TraceOut.Error(ex);
            }
        }

        /// <summary>
        /// Gets or sets the collection of items to be displayed in the list,
        /// </summary>
        public FileListItems FileListItems
        {
            get { return (FileListItems)GetValue( FileListItemsProperty ); }
            set { SetValue( FileListItemsProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the text to be displayed when showing a single OK button to acknowledge the message.
        /// </summary>
        public String CustomButtonText
        {
            get { return (String) GetValue( CustomButtonTextProperty ); }
            set { SetValue( CustomButtonTextProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the set of buttons to be displayed on the dialog.
        /// </summary>
        public FileListDlgButtons FileListDlgButtons
        {
            get { return (FileListDlgButtons)GetValue( FileListDlgButtonsProperty ); }
            set { SetValue( FileListDlgButtonsProperty, value ); }
        }

        /// <summary>
        /// Gets or sets whether or not to show the error column.  Turn it off
        /// for tasks where there is no error text available.
        /// </summary>
        public bool ShowErrorColumn
        {
            get { return _ShowErrorColumn; }
            set
            {
                _ShowErrorColumn = value;
                // Turning the column off removes it permanently; setting the property to true
                // later does not restore it, and setting false twice removes whatever is then at
                // index 1.
                if (!_ShowErrorColumn)
                {
                    GridView gridView = _FilesListView.View as GridView;
                    gridView.Columns.Remove(gridView.Columns[1]);
                }

            }
        }

        /// <summary>
        /// Gets the most recent result of a dialog result choice.
        /// </summary>
        public FileListDlgResult MessageResult
        {
            // Closing the window without a button leaves the default value of the enum here.
            get { return _MessageResult; }
        }

        /// <summary>
        /// This is a static method version of this class that can be used for a one-time display of
        /// a dialog with custom text.
        /// </summary>
        /// <param name="messageText">The text to display to the user.</param>
        /// <param name="dlgButtons">Which combination of OK/Yes/No are used.</param>
        /// <returns>The FileListDlgResult returned</returns>
        public static FileListDlgResult Show( String messageText, FileListItems items, FileListDlgButtons dlgButtons )
        {
            return Show( messageText, items, dlgButtons, null, true );
        }

        /// <summary>
        /// This is a static method version of this class that can be used for a one-time display of
        /// a dialog with custom text.
        /// </summary>
        /// <param name="messageText">The text to display to the user.</param>
        /// <param name="items">The list of items to display.</param>
        /// <param name="dlgButtons">Which combination of OK/Yes/No are used.</param>
        /// <param name="customButtonText">Custom text for a single button.</param>
        /// <param name="showErrorColumn">Shows the column with the error so the user can see.</param>
        /// <returns></returns>
        public static FileListDlgResult Show( String messageText, FileListItems items, FileListDlgButtons dlgButtons, String customButtonText, bool showErrorColumn )
        {
            FileListDlg dlg = new FileListDlg();
            dlg._MessageText.Text = messageText;

            // Set the MainWindow as owner
            dlg.Owner = Application.Current.MainWindow;

            dlg.FileListItems = items;
            dlg.FileListDlgButtons = dlgButtons;
            // This must come after the window is built, because hiding the column removes it from
            // the list view's GridView.
            dlg.ShowErrorColumn = showErrorColumn;           

            // A null or empty argument falls back to the localised OK text, so the custom button
            // never appears blank.
            if ( !String.IsNullOrEmpty( customButtonText ) )
            {
                dlg.CustomButtonText = customButtonText;
            }
            else
            {
                // Set to default string we get from our common localized resource dll
                dlg.CustomButtonText = DiscTaskHelper.LoadString( "RcsOK" );
            }

            // ShowDialog blocks until one of the button handlers closes the window and stores the
            // result.
            dlg.ShowDialog();
            return dlg.MessageResult;
        }

        /// <summary>
        /// Handles the Yes button click in the dialog.
        /// </summary>
        /// <param name="sender">Yes button.</param>
        /// <param name="e">The event arguments.</param>
        private void _ButtonYes_Click( object sender, RoutedEventArgs e )
        {
            _MessageResult = FileListDlgResult.Yes;
            this.Close();
        }

        /// <summary>
        /// Handles the No button click in the dialog.
        /// </summary>
        /// <param name="sender">No button.</param>
        /// <param name="e">The event arguments.</param>
        private void _ButtonNo_Click( object sender, RoutedEventArgs e )
        {
            _MessageResult = FileListDlgResult.No;
            this.Close();
        }

        /// <summary>
        /// Handles the OK button click in the dialog.
        /// </summary>
        /// <param name="sender">OK button.</param>
        /// <param name="e">The event arguments.</param>
        private void _ButtonOK_Click( object sender, RoutedEventArgs e )
        {
            // In CustomYesNo the OK button is the custom third choice, so it reports Custom rather
            // than OK.
            if ( FileListDlgButtons == FileListDlgButtons.CustomYesNo )
            {
                _MessageResult = FileListDlgResult.Custom;
            }
            else
            {
                _MessageResult = FileListDlgResult.OK;
            }
            this.Close();
        }

    }
}
