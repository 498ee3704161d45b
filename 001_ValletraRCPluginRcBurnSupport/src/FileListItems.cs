/*
 * Collection type holding the FileListItem entries that FileListDlg takes through its
 * FileListItems property.
 */
using System.Collections.ObjectModel;

namespace Valletra.RCPlugin.RcBurnSupport
{
    public class FileListItems : ObservableCollection<FileListItem>
    {
        public FileListItems()
            : base()
        {
        }
    }
}
