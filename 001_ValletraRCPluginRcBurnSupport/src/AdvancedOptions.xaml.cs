using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using RCEngineLib;

using Sonic.PluginFramework;
using UTrace = Sonic.UTrace.UTrace;

namespace Valletra.RCPlugin.RcBurnSupport
{
    public partial class AdvancedOptions : TaskUI, ISettingsCallback
    {
        /// <summary>
        /// Per-drive speeds edited in this dialog, keyed by DrivePx.StringID. They are written back
        /// to settings only in OnSave. A drive absent when the dialog opened has no key, so its
        /// speed is never saved.
        /// </summary>
        Dictionary<string, int> _CDSpeeds;
        Dictionary<string, int> _DVDSpeeds;
        Dictionary<string, int> _BDSpeeds;

        // first set the initial values for the UI elements
        public AdvancedOptions()
        {
            try
            {
                InitializeComponent();

                Binding autorunBinding = new Binding("DisableAutorun");
                autorunBinding.Source = global::RcBurnSupport.Properties.Settings.Default;
                autorunBinding.Mode = BindingMode.TwoWay;
                // With Explicit, the setting only changes when OnSave calls UpdateSource, so
                // cancelling leaves settings untouched.
                autorunBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
                DisableAutorunCheckBox.SetBinding(CheckBox.IsCheckedProperty, autorunBinding);

                Binding overburnBinding = new Binding("OverBurn");
                overburnBinding.Source = global::RcBurnSupport.Properties.Settings.Default;
                overburnBinding.Mode = BindingMode.TwoWay;
                overburnBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
                OverburnCheckBox.SetBinding(CheckBox.IsCheckedProperty, overburnBinding);

                Binding overburnSectorsBinding = new Binding("OverBurnSectors");
                overburnSectorsBinding.Source = global::RcBurnSupport.Properties.Settings.Default;
                overburnSectorsBinding.Mode = BindingMode.TwoWay;
                overburnSectorsBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
                OverburnSectorsText.SetBinding(TextBox.TextProperty, overburnSectorsBinding);

                // Offers 7 sizes starting from seed 32 and doubling each step.
                _SetupRecordCache(32, global::RcBurnSupport.Properties.Settings.Default.RecordMemCache);

                _CDSpeeds = new Dictionary<string, int>();
                _DVDSpeeds = new Dictionary<string, int>();
                _BDSpeeds = new Dictionary<string, int>();


                // go through all drive items and store the current speed settings for each drive
                // (so that we can display them in the UI when the user switches drives, well before
                // we have a chance to save the new speed settings)

                // this also prevents us from writing settings for devices that weren't present on the system
                // when the advanced options dialog was opened

                EnginePx _EnginePx = PluginMgr.Current.ServiceList["RCEngine"].GetService(typeof(EnginePxClass)) as EnginePx;

                DriveList items = Resources["MyRecorderList"] as DriveList;
                foreach (DriveItem item in items)
                {
                    // Custom items and the no-drive marker have a negative EngineIndex and no
                    // engine drive, so they are skipped.
                    if (item.EngineIndex >= 0)
                    {
                        DrivePx oneDrive = _EnginePx.get_drive(item.EngineIndex);
                        if (oneDrive != null)
                        {
                            // Add throws on a duplicate StringID, and the outer catch would then
                            // skip the remaining drives and the PropertyChanged hookup.
                            if (oneDrive.CDRecorder)
                                _CDSpeeds.Add(oneDrive.StringID, global::RcBurnSupport.Properties.Settings.Default.RecordSpeedCD.GetRecordSpeed(oneDrive.StringID));

                            if (oneDrive.DVDRecorder)
                                _DVDSpeeds.Add(oneDrive.StringID, global::RcBurnSupport.Properties.Settings.Default.RecordSpeedDVD.GetRecordSpeed(oneDrive.StringID));

                            if (oneDrive.BDRecorder)
                                _BDSpeeds.Add(oneDrive.StringID, global::RcBurnSupport.Properties.Settings.Default.RecordSpeedBD.GetRecordSpeed(oneDrive.StringID));

                        }
                    }
                }

                // This handler keeps the dialog in sync when settings are reset to defaults while
                // it is open. It is held weakly, so the settings do not keep a closed dialog alive.
                PropertyChangedEventManager.AddHandler(global::RcBurnSupport.Properties.Settings.Default, new EventHandler<PropertyChangedEventArgs>(Default_PropertyChanged), String.Empty);
            }
            catch (Exception ex)
            {
                UTrace.TraceOut.Error(ex);
            }

            // select the first drive
            try
            {
                // Setting the index raises _OnDriveSelectionChanged, which fills the speed combos.
                // The binding already selected the first drive, so the selection is cleared first.
                // If that throws, the catch hides all three speed rows.
                DriveCombobox.SelectedIndex = -1;
                DriveCombobox.SelectedIndex = 0;
            }
            catch
            {
                _SetupCDSpeeds(null, 0);
                _SetupDVDSpeeds(null, 0);
                _SetupBDSpeeds(null, 0);
            }
        }


        ~AdvancedOptions()
        {
            // The settings hold this dialog's handler only weakly, so nothing keeps it from being
            // finalized; the weak event manager drops the handler once the dialog is collected.
            global::RcBurnSupport.Properties.Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(Default_PropertyChanged);
        }


        // handles evil things coming back from the Settings class that modify our UI behind our back
        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DriveList items = Resources["MyRecorderList"] as DriveList;
            DrivePx selectedDrive = null;
            if (items != null)
            {
                selectedDrive = items.GetSelectedDrive();
            }

            // if one of our settings were restored from default, we need to update
            // our UI to reflect that
            if (e.PropertyName == "RecordMemCache")
            {
                _SetupRecordCache(32, global::RcBurnSupport.Properties.Settings.Default.RecordMemCache);
            }
            else if (e.PropertyName == "RecordSpeedCD")
            {
                if (items != null && selectedDrive != null)
                {
                    int newSpeed = global::RcBurnSupport.Properties.Settings.Default.RecordSpeedCD.GetRecordSpeed(selectedDrive.StringID);
                    // The cache is updated only for capable drives; the CD setup hides the row
                    // for a drive that cannot burn CDs.
                    if (selectedDrive.CDRecorder)
                        _CDSpeeds[selectedDrive.StringID] = newSpeed;
                    _SetupCDSpeeds(selectedDrive, newSpeed);
                }
            }
            else if (e.PropertyName == "RecordSpeedDVD")
            {
                if (items != null && selectedDrive != null)
                {
                    int newSpeed = global::RcBurnSupport.Properties.Settings.Default.RecordSpeedDVD.GetRecordSpeed(selectedDrive.StringID);
                    if (selectedDrive.DVDRecorder)
                        _DVDSpeeds[selectedDrive.StringID] = newSpeed;
                    _SetupDVDSpeeds(selectedDrive, newSpeed);
                }
            }
            else if (e.PropertyName == "RecordSpeedBD")
            {
                if (items != null && selectedDrive != null)
                {
                    int newSpeed = global::RcBurnSupport.Properties.Settings.Default.RecordSpeedBD.GetRecordSpeed(selectedDrive.StringID);
                    if (selectedDrive.BDRecorder)
                        _BDSpeeds[selectedDrive.StringID] = newSpeed;
                    _SetupBDSpeeds(selectedDrive, newSpeed);
                }
            }
        }



        // fill speed combobox
        private void _OnDriveSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;     // can't do anything else

            // InitializeComponent selects the first drive before the speed caches and combos exist;
            // the constructor selects it again once they do.
            if (_CDSpeeds == null)
                return;

            // The marker and custom items have EngineIndex -1, and get_drive is called with it
            // anyway. The result, or a lookup failure, then lands in the catches below.
            DriveItem driveItem = e.AddedItems[0] as DriveItem;

            // ask the engine for our drive
            EnginePx _EnginePx = PluginMgr.Current.ServiceList["RCEngine"].GetService(typeof(EnginePxClass)) as EnginePx;
            DrivePx selectedDrive = _EnginePx.get_drive(driveItem.EngineIndex);

            int cdInitialSpeed = 0;
            int dvdInitialSpeed = 0;
            int bdInitialSpeed = 0;

            // attempt to get our speeds from the modified speed for each drive
            try
            {
                // A missing key throws KeyNotFoundException, which is caught. The speed stays 0,
                // which matches no listed speed, so index 0 ("Max") is selected.
                cdInitialSpeed = _CDSpeeds[selectedDrive.StringID];
            }
            catch
            {
            }

            try
            {
                dvdInitialSpeed = _DVDSpeeds[selectedDrive.StringID];
            }
            catch
            {
            }

            try
            {
                bdInitialSpeed = _BDSpeeds[selectedDrive.StringID];
            }
            catch
            {
            }

            _SetupCDSpeeds(selectedDrive, cdInitialSpeed);
            _SetupDVDSpeeds(selectedDrive, dvdInitialSpeed);
            _SetupBDSpeeds(selectedDrive, bdInitialSpeed);
        }

        // when a user changes the speed, update our settings previous to saving the settings file
        private void _OnSpeedSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the combo that changed is stored, so while drives are switched the other combos,
            // still showing the previous drive's speeds, are not stored under the new drive.
            EnginePx _EnginePx = PluginMgr.Current.ServiceList["RCEngine"].GetService(typeof(EnginePxClass)) as EnginePx;

            DriveItem driveItem = (DriveItem)DriveCombobox.SelectedItem;
            if (driveItem != null)
            {
                DrivePx selectedDrive = _EnginePx.get_drive(driveItem.EngineIndex);

                try
                {
                    // SelectedValue is null while a combo is being cleared or repopulated.
                    // Unboxing it into the struct throws, and the catch skips that media type.
                    KeyValuePair<string, int> speedPair = (KeyValuePair<string, int>)CDCombobox.SelectedValue;

                    if (sender == CDCombobox)
                        _CDSpeeds[selectedDrive.StringID] = speedPair.Value;
                }
                catch
                { }

                try
                {
                    KeyValuePair<string, int> speedPair = (KeyValuePair<string, int>)DVDCombobox.SelectedValue;

                    if (sender == DVDCombobox)
                        _DVDSpeeds[selectedDrive.StringID] = speedPair.Value;
                }
                catch
                { }

                try
                {
                    KeyValuePair<string, int> speedPair = (KeyValuePair<string, int>)BDCombobox.SelectedValue;

                    if (sender == BDCombobox)
                        _BDSpeeds[selectedDrive.StringID] = speedPair.Value;
                }
                catch
                { }

            }
        }

        // part of the settings callback contract
        public void OnSave()
        {
            // update binding source (for some reason the binding doesn't update automatically on our dialog)
            DisableAutorunCheckBox.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();

            OverburnCheckBox.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();

            OverburnSectorsText.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // update the engine immediately so that future copy tasks will use the correct settings
            EnginePx _EnginePx = PluginMgr.Current.ServiceList["RCEngine"].GetService(typeof(EnginePxClass)) as EnginePx;
            if (_EnginePx != null)
            {
                // Only these engine values are pushed immediately. The cache size and speeds go
                // into settings only and are not sent to the engine here.
                _EnginePx.EnableCancelAutoPlay = global::RcBurnSupport.Properties.Settings.Default.DisableAutorun;
                if (global::RcBurnSupport.Properties.Settings.Default.OverBurn)
                    _EnginePx.OverburnCD = global::RcBurnSupport.Properties.Settings.Default.OverBurnSectors;
                else
                    _EnginePx.OverburnCD = 0;
            }

            // This assumes a cache item is selected. _SetupRecordCache always sets an index, so
            // the cast has a value.
            KeyValuePair<string, int> pair = (KeyValuePair<string, int>)RecordCacheCombo.SelectedValue;
            global::RcBurnSupport.Properties.Settings.Default["RecordMemCache"] = pair.Value;

            foreach (KeyValuePair<string, int> keyPair in _CDSpeeds)
            {
                // SetRecordSpeed mutates the stored object in place, so Settings.Default sees no
                // assignment and raises no PropertyChanged for it.
                RecordSpeedSettings Speeds = (RecordSpeedSettings)global::RcBurnSupport.Properties.Settings.Default["RecordSpeedCD"];
                Speeds.SetRecordSpeed(keyPair.Key, keyPair.Value);
            }

            foreach (KeyValuePair<string, int> keyPair in _DVDSpeeds)
            {
                RecordSpeedSettings Speeds = (RecordSpeedSettings)global::RcBurnSupport.Properties.Settings.Default["RecordSpeedDVD"];
                Speeds.SetRecordSpeed(keyPair.Key, keyPair.Value);
            }

            foreach (KeyValuePair<string, int> keyPair in _BDSpeeds)
            {
                RecordSpeedSettings Speeds = (RecordSpeedSettings)global::RcBurnSupport.Properties.Settings.Default["RecordSpeedBD"];
                Speeds.SetRecordSpeed(keyPair.Key, keyPair.Value);
            }
        }



        void _SetupRecordCache(int cacheSeed, int targetCache)
        {
            RecordCacheCombo.Items.Clear();
            RecordCacheCombo.DisplayMemberPath = "Key";

            int targetIndex = 0;
            for (int i = 0; i < 7; i++)
            {
                // The seed is scaled by 38400/1024 = 37.5, with integer math applied left to
                // right. For example, seed 32 gives 32*38400=1228800, divided by 1024 is 1200. The
                // seven values run 1200, 2400 and so on up to 76800.
                int value = cacheSeed * 38400/1024;

                KeyValuePair<string, int> pair = new KeyValuePair<string, int>(DiscTaskHelper.FormatKB(value), value);

                int curIndex = RecordCacheCombo.Items.Add(pair);

                // If the stored value is not one of the seven, index 0 (the smallest) is selected.
                if (targetCache == value)
                    targetIndex = curIndex;

                cacheSeed *= 2;
            }

            RecordCacheCombo.SelectedIndex = targetIndex;
        }

        void _SetupCDSpeeds(DrivePx drive, int targetSpeed)
        {
            if (drive != null && drive.CDRecorder == false)
            {
                drive = null;
            }

            if (drive != null)
            {

                int targetIndex = 0;

                CDCombobox.Items.Clear();
                CDCombobox.DisplayMemberPath = "Key";

                // add a max item
                {
                    // int.MinValue stands for "Max" and never equals a real drive speed. A saved
                    // int.MinValue therefore selects this entry only through the index-0 default.
                    KeyValuePair<string, int> pair = new KeyValuePair<string, int>("Max", int.MinValue);
                    CDCombobox.Items.Add(pair);
                }

                Array speedArray = drive.get_DisplayMediaSpeeds(DisplayMediaSpeedsType.dmsTypeCD);
                foreach (int speed in speedArray)
                {
                    string label = String.Format("{0}x", speed);

                    KeyValuePair<string, int> pair = new KeyValuePair<string, int>(label, speed);
                    int curIndex = CDCombobox.Items.Add(pair);

                    if (speed == targetSpeed)
                        targetIndex = curIndex;
                }

                CDCombobox.SelectedIndex = targetIndex;
            }

            // When drive is null the items are left as they were and only hidden.
            CDLabel.Visibility = (drive == null) ? Visibility.Collapsed : Visibility.Visible;
            CDCombobox.Visibility = (drive == null) ? Visibility.Collapsed : Visibility.Visible;
        }

        void _SetupDVDSpeeds(DrivePx drive, int targetSpeed)
        {
            if (drive != null && drive.DVDRecorder == false)
            {
                drive = null;
            }

            if (drive != null)
            {
                int targetIndex = 0;

                DVDCombobox.Items.Clear();
                DVDCombobox.DisplayMemberPath = "Key";

                // add a max item
                {
                    KeyValuePair<string, int> pair = new KeyValuePair<string, int>("Max", int.MinValue);
                    DVDCombobox.Items.Add(pair);
                }

                Array speedArray = drive.get_DisplayMediaSpeeds(DisplayMediaSpeedsType.dmsTypeDVD);

                System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
                format.NumberDecimalDigits = 1;
                
                foreach (int speed in speedArray)
                {
                    // DVD and BD speeds are shown divided by 100 with one decimal. For example,
                    // 1600 shows as "16.0x" and 240 as "2.4x". A new NumberFormatInfo uses
                    // invariant symbols, so the decimal point is "." whatever the user's culture.
                    string label = String.Format(format, "{0:N}x", (float)speed/100);

                    KeyValuePair<string, int> pair = new KeyValuePair<string, int>(label, speed);
                    int curIndex = DVDCombobox.Items.Add(pair);

                    if (speed == targetSpeed)
                        targetIndex = curIndex;
                }

                DVDCombobox.SelectedIndex = targetIndex;
            }

            DVDLabel.Visibility = (drive == null) ? Visibility.Collapsed : Visibility.Visible;
            DVDCombobox.Visibility = (drive == null) ? Visibility.Collapsed : Visibility.Visible;
        }

        void _SetupBDSpeeds(DrivePx drive, int targetSpeed)
        {
            if (drive != null && drive.BDRecorder == false)
            {
                drive = null;
            }

            if (drive != null)
            {
                int targetIndex = 0;

                BDCombobox.Items.Clear();
                BDCombobox.DisplayMemberPath = "Key";

                // add a max item
                {
                    KeyValuePair<string, int> pair = new KeyValuePair<string, int>("Max", int.MinValue);
                    BDCombobox.Items.Add(pair);
                }

                Array speedArray = drive.get_DisplayMediaSpeeds(DisplayMediaSpeedsType.dmsTypeBD);

                System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
                format.NumberDecimalDigits = 1;

                foreach (int speed in speedArray)
                {
                    string label = String.Format(format, "{0:N}x", (float)speed / 100);

                    KeyValuePair<string, int> pair = new KeyValuePair<string, int>(label, speed);
                    int curIndex = BDCombobox.Items.Add(pair);

                    if (speed == targetSpeed)
                        targetIndex = curIndex;
                }

                BDCombobox.SelectedIndex = targetIndex;
            }

            BDLabel.Visibility = (drive == null) ? Visibility.Collapsed : Visibility.Visible;
            BDCombobox.Visibility = (drive == null) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
