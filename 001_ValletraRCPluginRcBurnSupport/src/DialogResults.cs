/*
 * Result and button-set codes for the plugin's disc tool and file list dialogs; the two file list
 * enums start at one.
 */
namespace Valletra.RCPlugin.RcBurnSupport
{
    public enum DiscToolsDlgResult
    {
        Success,
        GenericError,
        IncompatibleMedia,
        StartupError,
        UserCancelled
    }

    public enum FileListDlgButtons
    {
        OKOnly = 1,
        YesNo = 2,
        CustomYesNo = 3
    }

    public enum FileListDlgResult
    {
        Yes = 1,
        No = 2,
        OK = 3,
        Custom = 4
    }
}
