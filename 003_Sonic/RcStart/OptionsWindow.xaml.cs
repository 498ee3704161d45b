/*
 * Builds a tab for each option task whose UI can be created. On OK it commits the pages and the
 * plug-in settings, then closes with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using Sonic.PluginFramework;

namespace RcStart
{
    /// <summary>
    /// Shows every plug-in's option pages. OK saves each page into its settings and then saves each
    /// plug-in's settings; Cancel saves nothing.
    /// </summary>
    public partial class OptionsWindow : Window
    {
        public OptionsWindow()
        {
            InitializeComponent();
            foreach (OptionTask option in PluginMgr.Current.OptionList)
            {
                TaskUI page = PluginMgr.Current.CreateUI(option);
                if (page != null)
                {
                    TabItem tab = new TabItem();
                    tab.Header = option.DisplayName;
                    tab.Content = page;
                    Pages.Items.Add(tab);
                }
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            foreach (TabItem tab in Pages.Items)
            {
                // Pages that do not implement ISettingsCallback are skipped and write nothing
                // back.
                ISettingsCallback page = tab.Content as ISettingsCallback;
                if (page != null)
                {
                    page.OnSave();
                }
            }
            // This loop runs after the pages' OnSave calls, so the values they wrote are included
            // in what is saved.
            foreach (Plugin plugin in PluginMgr.Current.PluginList)
            {
                ISettingsProvider provider = plugin as ISettingsProvider;
                if (provider != null)
                {
                    provider.Settings.Save();
                }
            }
            // Closes the modal dialog and makes ShowDialog return true.
            DialogResult = true;
        }
    }
}
