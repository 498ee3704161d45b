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
            InitializeComponent();

            // Every binding updates only when UpdateSource is called, so the page can be left
            // without touching the stored settings until OnSave runs.
            Binding myBinding;
            myBinding = new Binding("CloseDiscs");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            DiscOpenCloseRadioList.SetBinding(Selector.SelectedIndexProperty, myBinding);

            // The names do not match the settings: this combo box holds RecordType, and the two
            // below hold RecordMode and FileSystem. Swapping a binding changes which setting a
            // control writes.
            myBinding = new Binding("RecordType");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            FileSystemCombox2.SetBinding(Selector.SelectedIndexProperty, myBinding);

            myBinding = new Binding("RecordMode");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            ModeCombobox2.SetBinding(Selector.SelectedIndexProperty, myBinding);

            myBinding = new Binding("FileSystem");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            TypeCombobox2.SetBinding(Selector.SelectedIndexProperty, myBinding);

            myBinding = new Binding("VerifyDiscs");
            myBinding.Source = RcData.Properties.Settings.Default;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            VerifyDiscsCheckBox.SetBinding(ToggleButton.IsCheckedProperty, myBinding);
        }

        #endregion

        /// <summary>
        /// Pushes each control's value into the settings. A control left out here is never saved,
        /// because its binding only updates on request.
        /// </summary>
        public void OnSave()
        {
            DiscOpenCloseRadioList.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            FileSystemCombox2.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            ModeCombobox2.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            TypeCombobox2.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            VerifyDiscsCheckBox.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateSource();
        }
    }
}
