/*
 * Extends ContentTask with settings for a task hosted inside the shell: how its UI is created, a
 * long name, an icon, busy text, and whether it joins the active list. Its description is looked
 * up in the resources of the loaded plugin whose Key equals the task's PluginKey.
 */
using System.ComponentModel;

namespace Sonic.PluginFramework
{
	/// <summary>
	/// A task embedded in the shell.
	/// </summary>
	public class EmbeddedTask : ContentTask
	{
        public EmbeddedTask ( )
        {
        }

		/// <summary>
		/// Defaults to OnlyOnce unless the task definition sets it.
		/// </summary>
		private CreateKind _CreateKind = CreateKind.OnlyOnce;
		public CreateKind CreateKind
		{
			get { return _CreateKind; }
			set { _CreateKind = value; }
		}




		private string _LongName = "";
		public string LongName
		{
			get { return _LongName; }
			set { _LongName = value; NotifyPropertyChanged("LongName"); }
		}

		private string _DescriptionResource = "";
		public string DescriptionResource
		{
			get { return _DescriptionResource; }
			set { _DescriptionResource = value; }
		}
		public string Description
		{
			get
			{
                string description = "";
				// An empty key, or no plugin with a matching key, gives ""; a matching plugin
				// without that resource gives null. The search stops at the first plugin with a
				// matching key.
				if (DescriptionResource != System.String.Empty)
				{
					foreach (Plugin plugin in PluginMgr.Current.PluginList)
					{
						if (plugin.Key == PluginKey)
						{
							description = plugin.TryFindResource(DescriptionResource) as string;
							break;
						}
					}
				}
				return description;
			}
		}

		private object _Icon;
		public object Icon
		{
			get { return _Icon; }
			set { _Icon = value; NotifyPropertyChanged("Icon"); }
		}

        private string _ClassName = "";
		private string _BusyText = "";
		/// <summary>
		/// New tasks join the active list unless this is set to false.
		/// </summary>
		private bool _AddToActiveList = true;




		public string BusyText
		{
			get { return _BusyText; }
			set { _BusyText = value; }
		}

		public bool AddToActiveList
		{
			get { return _AddToActiveList; }
			set { _AddToActiveList = value; }
		}
	}

}
