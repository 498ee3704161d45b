using System.Configuration;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Automation;

using Sonic.PluginFramework;
using RCEngineLib;

namespace Valletra.RCPlugin.RcBurnSupport
{
    public partial class MyPlugin : Plugin, IReadOnlySettingsProvider,  ISettingsProvider
    {
        public MyPlugin()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Hands the framework the shared Settings.Default that AdvancedOptions binds to and
        /// writes, so both work on the same object.
        /// </summary>
        public ApplicationSettingsBase Settings
        {
            // This is the only required member to the ISettingsProvider interface. It
            // provides access to the settings object for the current context.  
            get 
            {
                return global::RcBurnSupport.Properties.Settings.Default;
            }
        }

        public IReadOnlySettings ReadOnlySettings
        {
            get 
            {
                // A new ReadOnlySettings instance is created on every access.
                return new ReadOnlySettings();
            }
        }
    }
}
