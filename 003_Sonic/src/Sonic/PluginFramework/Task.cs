/*
 * Describes a plugin task: resource keys for its name, a category key, a priority, a state, a
 * trial feature name and an opaque tag. The display name and category name are worked out on each
 * read. The name comes from the resources of the plugin whose Key equals PluginKey, and the
 * category name comes from PluginMgr's category list. Only the category key, priority and state
 * setters raise PropertyChanged.
 */
using System;
using System.ComponentModel;

namespace Sonic.PluginFramework
{
	/// <summary>
	/// A plugin task.
	/// </summary>
    public class Task : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Fires when anything updates
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// The explicit values keep the numbers fixed if states are reordered.
        /// </summary>
        public enum TaskState
		{
			Unknown = 0,
			Normal = 1,
			Hidden = 2,
			Trial = 3,
			TrialOver = 4
		}

		public Task()
		{
		}
		public override string ToString()
		{
			return this.DisplayName;
		}

		private string	_DisplayNameResource	= "";
		public string DisplayNameResource
		{
			get { return _DisplayNameResource; }
			set { _DisplayNameResource = value; }
		}
		public string DisplayName
		{
			get
			{
                string name = "";
				// An empty key, or no plugin with a matching key, gives ""; a matching plugin that
				// lacks the resource gives null.
				if (DisplayNameResource != System.String.Empty)
				{
					foreach (Plugin plugin in PluginMgr.Current.PluginList)
					{
						if (plugin.Key == PluginKey)
						{
							name = plugin.TryFindResource(DisplayNameResource) as string;
							break;
						}
					}
				}
				return name; 
			}
		}

		private string _CategoryKey   		   = "";
		public string Category
		{
			get 
			{
				// Falls back to the raw key when the category lookup returns null, so an unknown
				// category shows its key instead of a blank.
				string name = CategoryKey;
				Category category = PluginMgr.Current.CategoryList[CategoryKey];
				if (category != null)
				{
					name = category.DisplayName;
				}
				return name; 
			}
		}
		public string CategoryKey
		{
			get { return _CategoryKey; }
			set { _CategoryKey = value; NotifyPropertyChanged("CategoryKey"); }
		}

		private int _Priority;
		public int Priority
		{
			get 
			{ 
				return _Priority; 
			}
			set 
			{ 
				_Priority = value;
                NotifyPropertyChanged("Priority");
			}
		}

		private string _Key = "";
		public string Key
		{
			get { return _Key; }
            // Changing the key raises no notification, and Tasks looks tasks up by this value.
            set { _Key = value; }
		}

		private TaskState _State;
		public TaskState State
		{
			get { return _State; }
			set { _State = value; NotifyPropertyChanged("State"); }
		}

		private string _TrialFeatureName = "";
		public string TrialFeatureName
		{
            get { return _TrialFeatureName; }
            set { _TrialFeatureName = value; }
		}

        /// <summary>
        /// The field is internal so that code in this assembly can set the owning plugin's key,
        /// while other assemblies can only read it.
        /// </summary>
        internal string _PluginKey = "";
        public string PluginKey
		{
			get { return _PluginKey; }
		}

        private bool _Is3rdParty;
		public bool Is3rdParty
		{
			get { return _Is3rdParty;}
		}

		private Object _Tag;
		public Object Tag
		{
			get
			{
				return _Tag;
			}
			set
			{
				_Tag = value;
			}
		}



        /// <summary>
        /// This is protected so that subclasses such as EmbeddedTask raise the same event from
        /// their own setters.
        /// </summary>
        protected void NotifyPropertyChanged(String strName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(strName));
            }
        }
    }
}
