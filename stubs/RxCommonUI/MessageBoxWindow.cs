// Stand-in for the maker's common UI library RxCommonUI: its message box, handed on to WPF's.
using System.Windows;

namespace Valletra.WPF.Windows
{
    public static class MessageBoxWindow
    {
        /// <summary>
        /// Shows the message over the main window, titled like it.
        /// </summary>
        public static MessageBoxResult Show(string text, MessageBoxButton buttons, MessageBoxImage image)
        {
            Window owner = Application.Current != null ? Application.Current.MainWindow : null;
            if (owner == null)
            {
                return MessageBox.Show(text, "", buttons, image);
            }
            return MessageBox.Show(owner, text, owner.Title, buttons, image);
        }
    }
}
