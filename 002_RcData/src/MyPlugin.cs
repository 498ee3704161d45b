/*
 * The plugin class returns the default settings object through ISettingsProvider, the same
 * instance the option pages bind to.
 */
using Sonic.PluginFramework;
using System.Configuration;
using RcData.Properties;

namespace RcData
{
    public partial class MyPlugin : Plugin, ISettingsProvider
    {
        public MyPlugin()
        {
            InitializeComponent();
        }

        public System.Configuration.ApplicationSettingsBase Settings
        {
            get
            {
                return RcData.Properties.Settings.Default;
            }
        }


    }
}
