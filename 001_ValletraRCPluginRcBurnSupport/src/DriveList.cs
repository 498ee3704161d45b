using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Data;

using RCEngineLib;

using Sonic.PluginFramework;
using UTrace = Sonic.UTrace.UTrace;



namespace Valletra.RCPlugin.RcBurnSupport
{
    /// <summary>
    /// Drive entries for the UI, built from the engine's drive list plus caller-added custom items.
    /// _View filters it and tracks the current item, so selection lives on the view and not in this
    /// collection.
    /// </summary>
    public class DriveList : ObservableCollection<DriveItem>
    {
        /// <summary>
        /// Lists the drives of the RCEngine service's engine and follows its device changes and
        /// rescans.
        /// </summary>
        public DriveList()
        {
            _EnginePx = PluginMgr.Current.ServiceList["RCEngine"].GetService(typeof(EnginePxClass)) as EnginePx;
            _CustomItems = new List<DriveItem>();
            _View = (CollectionView)CollectionViewSource.GetDefaultView(this);
            _EnginePx.OnDeviceChange += new DeviceChangeEventHandler(_EnginePx_OnDeviceChange);
            _EnginePx.OnRescannedForDrives += new RescannedForDrivesEventHandler(enginePx_OnRescannedForDrives);
            SetupDriveList();
        }

        // tell the engine to scan for drives after inserting or removing media
        private void _EnginePx_OnDeviceChange(bool added, int unitMask)
        {
            // Only a rescan is requested here. The list is rebuilt later in
            // enginePx_OnRescannedForDrives, so it is not yet current when this returns.
            _EnginePx.ScanForDrives();
        }

        // re-setup our drive combobox when the engine is done re-scanning
        private void enginePx_OnRescannedForDrives()
        {
            // A rebuild clears the collection, so anything holding a DriveItem from before has a
            // detached object.
            SetupDriveList();
        }

        // filters out any device that isn't a recorder when ShowOnlyRecorders is true
        private bool ShowOnlyRecordersFilter(object item)
        {
           bool showIt = false;

           DriveItem driveItem = item as DriveItem;
           if( driveItem != null )
           {
               // The no-drive marker passes every filter, so the "no drives" entry stays visible
               // even though it is not a recorder.
               if( driveItem.IsRecorder || driveItem.IsNoDriveMarker )
               {
                   showIt = true;
               }
           }

           return showIt;
        }

        // filters out any device that isn't a recorder when ShowOnlyDvdRecorders is true
        private bool ShowOnlyDVDRecordersFilter(object item)
        {
            bool showIt = false;

            DriveItem driveItem = item as DriveItem;
            if( driveItem != null )
            {
                if( driveItem.IsDVDRecorder || driveItem.IsNoDriveMarker )
                {
                    showIt = true;
                }
            }

            return showIt;
        }

        public bool ShowOnlyRecorders
        {
            set
            {
                // Both filter setters write the same _View.Filter, so the last one set wins.
                // Setting either one to false removes whichever filter is active.
                if( value == true )
                    _View.Filter = ShowOnlyRecordersFilter;
                else
                    _View.Filter = null;
            }
        }

        public bool ShowOnlyDVDRecorders
        {
            set
            {
                if( value == true )
                    _View.Filter = ShowOnlyDVDRecordersFilter;
                else
                    _View.Filter = null;
            }
        }

        // uses the engine to create a list of drives to depict in the UI
        private void SetupDriveList()
        {
            //save currently selected item
            DriveItem activeItem = _View.CurrentItem as DriveItem;
            // Stays null unless a rebuilt engine drive matches the old selection by path, and
            // custom items are never matched. In that case selection falls back to the first item.
            DriveItem itemToSelect = null;

            // Custom items are cleared here too and re-added from _CustomItems below, which keeps
            // them after engine drives.
            this.Clear();

            int drvCount = _EnginePx.DriveCount;
            for (int driveIndex = 0; driveIndex < drvCount; driveIndex++)
            {
                DrivePx oneDrive = _EnginePx.get_drive(driveIndex);
                if (oneDrive == null)
                    continue;

                DriveItem item = new DriveItem();

                item.Description = oneDrive.GetDescription(PluginMgr.Current.Language);
                item.EngineIndex = driveIndex;
                item.IsRecorder = oneDrive.Recorder;
                item.IsDVDRecorder = oneDrive.DVDRecorder;
                item.Path = oneDrive.Path;
                item.IsNoDriveMarker = false;

                this.Add(item);

                // Paths are compared case-insensitively, because items are rebuilt as new objects
                // and reference equality would never match.
                if( activeItem != null && String.Compare(item.Path, activeItem.Path, true)==0 )
                {
                    itemToSelect = item;
                }
            }

            // add in any custom drive items that we may have
            foreach (DriveItem item in _CustomItems)
            {
                this.Add(item);
            }


            // The marker is added only when there are no engine drives and no custom items. Its
            // EngineIndex of -1 is what GetSelectedDrive checks to return null.
            if( this.Count == 0 )
            {
                // no devices at all, so add in a faux device so that the user can see what's happening
                DriveItem item = new DriveItem();
                item.Description = (string)Application.Current.FindResource("RcsNoDrives");
                item.EngineIndex = -1;
                item.IsNoDriveMarker = true;
                this.Add(item);
            }

            // restore the user's selection
            if( itemToSelect!=null )
            {
                _View.MoveCurrentTo(itemToSelect);
            }
            else
            {
                _View.MoveCurrentToFirst();
            }

        }

        /// <summary>
        /// Each custom item is kept in _CustomItems as well as in the collection, so it survives
        /// SetupDriveList rebuilds.
        /// </summary>
        public void AddCustomItem(DriveItem item)
        {
            _CustomItems.Add(item);
            this.Add(item);
        }

        public void RemoveCustomItem(DriveItem item)
        {
            _CustomItems.Remove(item);
            this.Remove(item);
        }

        /// <summary>
        /// newItem is appended at the end, not placed where oldItem was.
        /// </summary>
        public void ReplaceCustomItem(DriveItem oldItem, DriveItem newItem)
        {
            _CustomItems.Remove(oldItem);
            _CustomItems.Add(newItem);
            this.Remove(oldItem);
            this.Add(newItem);
        }

        public void RemoveAllCustomItems()
        {
            // This removes from this collection while enumerating _CustomItems, which is a
            // different list, so no enumeration conflict occurs.
            foreach (DriveItem item in _CustomItems)
            {
                this.Remove(item);
            }

            _CustomItems.Clear();
        }

        // return the selected item
        public DrivePx GetSelectedDrive()
        {
            DrivePx drvSel = null;

            DriveItem driveItem = _View.CurrentItem as DriveItem;
            // Returns null for custom items or the marker (negative index) and when nothing is
            // selected.
            if (driveItem != null && driveItem.EngineIndex >= 0)
            {
                drvSel = _EnginePx.get_drive(driveItem.EngineIndex);
            }

            return drvSel;
        }

        // return the selected item
        public DriveItem GetSelectedItem()
        {
            return _View.CurrentItem as DriveItem;
        }

        public CollectionView View
        {
            get { return _View; }
        }

        EnginePx _EnginePx;
        List<DriveItem> _CustomItems;
        CollectionView _View;
    }


    /// <summary>
    /// A control that exposes an XmlSource property and raises XmlSourceChanged when it changes.
    /// </summary>
    public class DiscTypeCollection : Control
    {
        // register a dependency property for XML Source
        public static DependencyProperty XmlSourceProperty =
            DependencyProperty.Register("XmlSource", typeof(Object), typeof(DiscTypeCollection),
            new PropertyMetadata(OnXmlSourceChanged));

        // routed event raised when the XmlSource property has changed
        public static readonly RoutedEvent XmlSourceChangedEvent =
            EventManager.RegisterRoutedEvent("XmlSourceChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<Object>), typeof(DiscTypeCollection));

        // Provide CLR accessors for the event
        public event RoutedPropertyChangedEventHandler<Object> XmlSourceChanged
        {
            add { AddHandler(XmlSourceChangedEvent, value); }
            remove { RemoveHandler(XmlSourceChangedEvent, value); }
        }


        // This method is called by the framework when the XmlSource property is changed
        private static void OnXmlSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((DiscTypeCollection)obj).OnXmlSourceChanged(e.OldValue, e.NewValue);
        }


        //
        // This method ensures that the Changed event is raised when XmlSource property is changed.
        //
        protected virtual void OnXmlSourceChanged(Object oldValue, Object newValue)
        {
            // store the value in the member variable
            XmlSource = newValue;

            // Raise XmlSourceChanged when XmlSource changes
            RoutedPropertyChangedEventArgs<Object> e =
                new RoutedPropertyChangedEventArgs<Object>(oldValue, newValue);
            e.RoutedEvent = XmlSourceChangedEvent;
            this.RaiseEvent(e);
        }


        // CLR accessor for the XmlSource dependency property
        public Object XmlSource
        {
            get { return GetValue(XmlSourceProperty); }
            set { SetValue(XmlSourceProperty, value); }
        }
    }
          

    // straight text value converter that takes a number of KB and outputs an appropriate kb, mb, gb, tb string
    public class SizeKBTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            long v = 0;
            if( value is Int64 )
            {
                v = (Int64)value;
            }

            // Anything that is not a boxed Int64 is shown as 0 KB, including an int or null.
            return DiscTaskHelper.FormatKB(v);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way, so a two-way binding that writes back will throw here.
            throw new Exception("ConvertBack should never be called.");
        }
    }
}
