using System.ComponentModel;
using System.Windows;
using PelvaNia.Framework;
using Sonic.PluginFramework;

namespace RcStart
{
    /// <summary>
    /// Shows the data-disc task, opened through the plug-in manager.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            ContentTask dataTask = PluginMgr.Current.TaskList["RcData.DataTask"] as ContentTask;
            if (dataTask != null)
            {
                Title = dataTask.DisplayName;
                TaskHost.Content = PluginMgr.Current.CreateUI(dataTask);
            }
        }

        private void Options_Click(object sender, RoutedEventArgs e)
        {
            OptionsWindow options = new OptionsWindow();
            options.Owner = this;
            options.ShowDialog();
        }

        /// <summary>
        /// The window closes only when every active task UI allows it.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !PluginCommands.QueryClose(true);
        }
    }
}
