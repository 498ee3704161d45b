using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Sonic.PluginFramework;

namespace PelvaNia.Framework
{
    /// <summary>
    /// What a task UI shows over its own content.
    /// </summary>
    public enum TaskState
    {
        Undefined,
        Progress,
        Error,
        Warning,
        Done
    }

    /// <summary>
    /// The buttons of the error panel.
    /// </summary>
    [Flags]
    public enum ErrorButtons
    {
        Cancel = 1,
        Retry = 2,
        OK = 4,
        SuccessAfterRetry = 8,
        CancelOnly = Cancel
    }

    /// <summary>
    /// The commands the panels raise at a task UI, the same objects the info classes hold.
    /// </summary>
    public static class TaskCommands
    {
        public static readonly RoutedCommand ProgressCancel = ProgressInfo.CancelCommand;
        public static readonly RoutedCommand Done = CompleteInfo.DoneCommand;
        public static readonly RoutedCommand ErrorRetry = ErrorInfo.RetryCommand;
        public static readonly RoutedCommand ErrorCancel = ErrorInfo.CancelCommand;
        public static readonly RoutedCommand ErrorOk = ErrorInfo.OkCommand;
        public static readonly RoutedCommand QueryClose = PluginCommands.QueryCloseCommand;
        public static readonly RoutedCommand Burn = new RoutedCommand("Burn", typeof(TaskCommands));
    }

    /// <summary>
    /// A task UI that shows a progress, error or done panel over its content as TaskState changes,
    /// and that locks drive paths against other task UIs.
    /// </summary>
    public class RcTaskUI : TaskUI
    {
        private static Dictionary<string, RcTaskUI> _LockedPaths = new Dictionary<string, RcTaskUI>(StringComparer.OrdinalIgnoreCase);

        public static readonly DependencyProperty TaskStateProperty = DependencyProperty.Register("TaskState",
            typeof(TaskState), typeof(RcTaskUI), new PropertyMetadata(TaskState.Undefined));

        private ProgressInfo _ProgressData = new ProgressInfo();
        private ErrorInfo _ErrorData = new ErrorInfo();
        private CompleteInfo _CompleteData = new CompleteInfo();

        static RcTaskUI()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RcTaskUI), new FrameworkPropertyMetadata(typeof(RcTaskUI)));
        }

        public RcTaskUI()
        {
            _ProgressData.CommandTarget = this;
            _ErrorData.CommandTarget = this;
            _CompleteData.CommandTarget = this;
        }

        public TaskState TaskState
        {
            get { return (TaskState)GetValue(TaskStateProperty); }
            set { SetValue(TaskStateProperty, value); }
        }

        public ProgressInfo ProgressData
        {
            get { return _ProgressData; }
        }

        public ErrorInfo ErrorData
        {
            get { return _ErrorData; }
        }

        public CompleteInfo CompleteData
        {
            get { return _CompleteData; }
        }

        /// <summary>
        /// Locks a drive path for this task UI. A path held by another task UI is refused, and
        /// inUseBy names that task UI.
        /// </summary>
        public bool LockPath(string path, out string inUseBy)
        {
            RcTaskUI holder;
            if (_LockedPaths.TryGetValue(path, out holder) && holder != this)
            {
                inUseBy = holder.DisplayName;
                return false;
            }
            _LockedPaths[path] = this;
            inUseBy = null;
            return true;
        }

        public void UnlockPath(string path)
        {
            RcTaskUI holder;
            if (_LockedPaths.TryGetValue(path, out holder) && holder == this)
            {
                _LockedPaths.Remove(path);
            }
        }

        public void UnlockPaths()
        {
            foreach (string path in new List<string>(_LockedPaths.Keys))
            {
                UnlockPath(path);
            }
        }
    }

    /// <summary>
    /// Shows an error panel button when the ErrorButtons value has any of the flags given as
    /// parameter.
    /// </summary>
    public class ErrorButtonsVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ErrorButtons shown = (ErrorButtons)Enum.Parse(typeof(ErrorButtons), (string)parameter);
            return (value is ErrorButtons && ((ErrorButtons)value & shown) != 0) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
