/*
 * Runs one engine tool task on a drive and closes itself with the outcome. The constructor creates
 * the task and hooks its progress, complete, cancelled and error events, and the Loaded handler
 * starts it. Every outcome goes through Finish, which stores the result and closes: a failed Start
 * and each of the task's end events alike. _Running marks the span between Start and Finish; while
 * it is set, both the Cancel button and closing ask the task to cancel rather than close the
 * window.
 */
using System.ComponentModel;
using System.Windows;
using RCEngineLib;
using Sonic.PluginFramework;

namespace Valletra.RCPlugin.RcBurnSupport
{
    /// <summary>
    /// Erases or formats the disc in a drive with the engine's tool task, showing its progress.
    /// Closing the window before the task ends counts as a user cancel.
    /// </summary>
    public partial class DiscToolsDlg : Window
    {
        private ToolTaskPx _ToolTask;
        private ToolTaskType _ToolType;
        private bool _Running;
        private DiscToolsDlgResult _Result = DiscToolsDlgResult.UserCancelled;

        public DiscToolsDlg(DrivePx drive, ToolTaskType toolType)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            _ToolType = toolType;
            _StatusText.Text = (string)FindResource(toolType == ToolTaskType.TT_Format ? "StrFormatting" : "StrErasing");

            EnginePx engine = PluginMgr.Current.ServiceList["RCEngine"].GetService(typeof(EnginePxClass)) as EnginePx;
            _ToolTask = engine.CreateToolTask();
            _ToolTask.drive = drive;
            _ToolTask.OnProgress += new ProgressEventHandler(_ToolTask_OnProgress);
            _ToolTask.OnComplete += new TaskEventHandler(_ToolTask_OnComplete);
            _ToolTask.OnCancelled += new TaskEventHandler(_ToolTask_OnCancelled);
            _ToolTask.OnError += new TaskErrorEventHandler(_ToolTask_OnError);
        }

        private void _ToolTask_OnProgress(TaskProgressPx progress)
        {
            _Progress.Value = progress.Percent;
        }

        private void _ToolTask_OnComplete()
        {
            Finish(DiscToolsDlgResult.Success);
        }

        private void _ToolTask_OnCancelled()
        {
            Finish(DiscToolsDlgResult.UserCancelled);
        }

        private void _ToolTask_OnError(TaskErrorPx error)
        {
            // Only incompatible media gets its own result; any other error code becomes
            // GenericError.
            Finish(error.Error == ProjectResultType.kErrIncompatibleMedia ? DiscToolsDlgResult.IncompatibleMedia : DiscToolsDlgResult.GenericError);
        }

        public DiscToolsDlgResult DiscToolsDlgResult
        {
            get { return _Result; }
        }

        private void DiscToolsDlg_Loaded(object sender, RoutedEventArgs e)
        {
            _Running = true;
            // When Start succeeds, the window stays open until a task event calls Finish. A
            // failing Start closes it at once, mapping incompatible media, a declined insert-media
            // prompt and any other failure to separate results.
            ProjectResultType result = _ToolTask.Start(_ToolType);
            if (result == ProjectResultType.kErrIncompatibleMedia)
            {
                Finish(DiscToolsDlgResult.IncompatibleMedia);
            }
            else if (result == ProjectResultType.kErrInsertMediaCancelled)
            {
                Finish(DiscToolsDlgResult.UserCancelled);
            }
            else if (result != ProjectResultType.kSuccess)
            {
                Finish(DiscToolsDlgResult.StartupError);
            }
        }

        private void Finish(DiscToolsDlgResult result)
        {
            // Cleared before Close so that the Closing handler lets the window close instead of
            // cancelling again.
            _Running = false;
            _Result = result;
            Close();
        }

        private void _CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (_Running)
            {
                // The window stays open until the task reports its end; the disabled button keeps
                // cancel from being sent twice.
                _CancelButton.IsEnabled = false;
                _ToolTask.cancel();
            }
            else
            {
                Close();
            }
        }

        private void DiscToolsDlg_Closing(object sender, CancelEventArgs e)
        {
            // A running task is cancelled first; its end closes the window.
            if (_Running)
            {
                e.Cancel = true;
                _ToolTask.cancel();
            }
        }
    }
}
