using System;
using System.Windows;
using Sonic.PluginFramework;

namespace RcStart
{
    /// <summary>
    /// Loads the plug-ins found beside the program, shows the main window, and stops the started
    /// services on exit.
    /// </summary>
    public partial class App : Application
    {
        private void App_Startup(object sender, StartupEventArgs e)
        {
            PluginMgr.Current.Load(AppDomain.CurrentDomain.BaseDirectory);
            new MainWindow().Show();
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
            PluginMgr.Current.StopServices();
        }
    }
}
