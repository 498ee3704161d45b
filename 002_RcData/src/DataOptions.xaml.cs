/*
 * Five disc-writing choices are bound two-way to the shared default settings object: a radio list,
 * three combo boxes by SelectedIndex, and a check box by IsChecked. Explicit triggers keep edits
 * in the controls until OnSave writes all five back, so leaving without OnSave changes nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using System.Windows.Data;

using RcData.Properties;
using Valletra.RCPlugin.RcBurnSupport;
using Sonic.PluginFramework;


namespace RcData
{
    /// <summary>
    /// Interaction logic for DataOptions.xaml
    /// </summary>
    public partial class DataOptions : Sonic.PluginFramework.TaskUI, ISettingsCallback
    {

        #region Constructor and private data

        // constructor

        public DataOptions()
        {
            // This creates the named controls and must precede the bindings below.
            InitializeComponent();

            Binding myBinding;
            // Each binding reads its setting into the control at attach time, but writes back only
            // when UpdateSource is called.
            myBinding = new Binding("CloseDiscs");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            DiscOpenCloseRadioList.SetBinding(Selector.SelectedIndexProperty, myBinding);

            myBinding = new Binding("RecordType");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            // The setting stores the combo box's selected index, so the order of its items defines
            // the meaning of the stored number. The same holds for the mode and file-system boxes.
            TypeCombobox.SetBinding(Selector.SelectedIndexProperty, myBinding);

            myBinding = new Binding("RecordMode");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            ModeCombobox.SetBinding(Selector.SelectedIndexProperty, myBinding);

            myBinding = new Binding("FileSystem");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            FileSystemCombobox.SetBinding(Selector.SelectedIndexProperty, myBinding);

            myBinding = new Binding("VerifyDiscs");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            VerifyDiscsCheckBox.SetBinding(ToggleButton.IsCheckedProperty, myBinding);
        }

        #endregion

        /// <summary>
        /// The only place these edits reach the settings. Each call relies on the constructor
        /// having set a binding on that exact property.
        /// </summary>
        public void OnSave()
        {
            DiscOpenCloseRadioList.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            TypeCombobox.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            ModeCombobox.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            FileSystemCombobox.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            VerifyDiscsCheckBox.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateSource();
        }
    }
}
