/*
 * Describes a task category with a key, tooltip and icon, raising PropertyChanged when any of
 * those three change. Its display name is looked up from an application resource key each time it
 * is read.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Windows;

namespace Sonic.PluginFramework
{
	public class Category : INotifyPropertyChanged
	{
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Fires when anything updates
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        private string _DisplayNameResource = "";
		private string _Tooltip = "";
		private string _Key = "";
		private object _Icon;

 		public Category()
		{
		}

        /// <summary>
        /// Returns DisplayName, which can be empty or null, so a list showing categories by their
        /// ToString can show blank entries.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }

		public string ToolTip
		{
			get { return _Tooltip; }
			set { _Tooltip = value; NotifyPropertyChanged("ToolTip"); }
		}

		public string Key
		{
			get { return _Key; }
			set { _Key = value; NotifyPropertyChanged("Key"); }
		}

		public object Icon
		{
			get { return _Icon; }
			set { _Icon = value; NotifyPropertyChanged("Icon"); }
		}


        /// <summary>
		/// The resource key of the category display name.
		/// </summary>
		public string DisplayNameResource
		{
			get { return _DisplayNameResource; }
			// Setting the key raises no notification, so a bound DisplayName does not refresh when
			// it changes.
			set { _DisplayNameResource = value; }
		}
		public string DisplayName
		{
			get 
			{
                string name = "";
				// An empty key gives "" without a lookup; a missing resource, or one that is not a
				// string, gives null after the as cast.
				if (DisplayNameResource != System.String.Empty)
				{
					name = Application.Current.TryFindResource(DisplayNameResource) as string;
				}
				return name; 
			}
		}
        private void NotifyPropertyChanged(String strName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(strName));
            }
        }
	}
}
