/*
 * Bindable description of one drive for list controls: each property setter stores its value and
 * raises PropertyChanged with the property's name so bound WPF controls refresh, and ToString
 * returns the description so the item displays as text without a template.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Valletra.RCPlugin.RcBurnSupport
{
    public class DriveItem : INotifyPropertyChanged
    {
        private String _Description;
        private int _EngineIndex;
        private bool _IsRecorder;
        private bool _IsDVDRecorder;
        private string _Path;
        private bool _IsNoDriveMarker;
        /// <summary>
        /// Returns null until Description has been set.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        public string Description
        {
            get { return _Description; }
            set
            {
                // Raises the event on every assignment, even when the value is unchanged; the
                // other setters behave the same way.
                _Description = value;
                OnPropertyChanged("Description");
            }
        }
        public int EngineIndex
        {
            get { return _EngineIndex; }
            set
            {
                _EngineIndex = value;
                OnPropertyChanged("EngineIndex");
            }
        }
        public bool IsRecorder
        {
            get { return _IsRecorder; }
            set
            {
                _IsRecorder = value;
                OnPropertyChanged("IsRecorder");
            }
        }
        public bool IsDVDRecorder
        {
            get { return _IsDVDRecorder; }
            set
            {
                _IsDVDRecorder = value;
                OnPropertyChanged("IsDVDRecorder");
            }
        }
        public string Path
        {
            get { return _Path; }
            set
            {
                _Path = value;
                OnPropertyChanged("Path");
            }
        }
        public bool IsNoDriveMarker
        {
            get { return _IsNoDriveMarker; }
            set
            {
                _IsNoDriveMarker = value;
                OnPropertyChanged("IsNoDriveMarker");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name passed must match the property name exactly for bindings to refresh; with no
        /// subscribers nothing is raised.
        /// </summary>
        protected void OnPropertyChanged(string property)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
