/*
 * Six controls are bound two-way to properties of the shared default settings object: three text
 * boxes to Text, a radio list to SelectedIndex, and two check boxes to IsChecked. Every binding
 * uses an explicit update trigger, so the controls load their values from the settings, but edits
 * stay in the controls until OnSave pushes them back. If the page is left without calling OnSave,
 * the settings keep their earlier values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;

using RcData.Properties;
using Valletra.RCPlugin.RcBurnSupport;
using Sonic.PluginFramework;

namespace RcData
{
    /// <summary>
    /// Interaction logic for DataAdvancedOptions.xaml
    /// </summary>
    public partial class DataAdvancedOptions : Sonic.PluginFramework.TaskUI, ISettingsCallback
    {
        #region Constructor and private data

        // constructor

        public DataAdvancedOptions()
        {
            // This must run first, because it creates the named controls from the XAML that the
            // SetBinding calls below use.
            InitializeComponent();

            Binding myBinding;
            // Two-way fills the control from the setting when the binding attaches. The explicit
            // trigger means the control-to-setting direction runs only on an UpdateSource call.
            myBinding = new Binding("ApplicationID");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            ApplicationIDTextBox.SetBinding(TextBox.TextProperty, myBinding);

            myBinding = new Binding("PublisherID");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            PublisherTextBox.SetBinding(TextBox.TextProperty, myBinding);

            myBinding = new Binding("DataPreparer");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            DataPreparerTextBox.SetBinding(TextBox.TextProperty, myBinding);

            // The setting holds the selected position in the radio list, not a value of its own,
            // so reordering the list items changes what a stored number means.
            myBinding = new Binding("MasteringDateTime");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            MasteringRadioList.SetBinding(Selector.SelectedIndexProperty, myBinding);

            myBinding = new Binding("AutoLoadAppendable");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            AutoLoadAppendableCheckBox.SetBinding(ToggleButton.IsCheckedProperty, myBinding);

            myBinding = new Binding("EnableSpanning");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            EnableSpanningCheckBox.SetBinding(ToggleButton.IsCheckedProperty, myBinding);
        }

        /// <summary>
        /// Copies each control's current value into its setting. Each line needs the matching
        /// binding from the constructor, or GetBindingExpression returns null and the call throws.
        /// A binding added to the constructor without a line here is never saved.
        /// </summary>
        public void OnSave()
        {
            ApplicationIDTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            PublisherTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            DataPreparerTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            MasteringRadioList.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            AutoLoadAppendableCheckBox.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateSource();
            EnableSpanningCheckBox.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateSource();
        }
        #endregion
    }
}
