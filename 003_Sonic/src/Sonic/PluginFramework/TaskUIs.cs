using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace Sonic.PluginFramework
{
	/// <summary>
	/// Observable list of created task UIs, searched linearly.
	/// </summary>
	public class TaskUIs : ObservableCollection<TaskUI>
	{

		/// <summary>
		/// Finds the specified <paramref name="taskItem"/>.
		/// </summary>
		/// <param name="taskItem">The task.</param>
		/// <returns>The task UI.</returns>
		public TaskUI Find(ContentTask taskItem)
		{
			// Returns the first UI bound to this exact task instance (reference equality), or null
			// if none.
			TaskUI taskUI = null;
			foreach (TaskUI ui in this)
			{
				if (ui.TaskInfo == taskItem)
				{
					taskUI = ui;
					break;
				}
			}
			return taskUI;
		}

		/// <summary>
		/// Finds the specified task UI <paramref name="taskUIKey"/>.
		/// </summary>
		/// <param name="taskUIKey">The task reference.</param>
		/// <returns>The task UI.</returns>
		public TaskUI Find(string taskUIKey)
		{
			// Returns the first UI with this key, or null; keys are not checked for uniqueness
			// here.
			TaskUI taskUI = null;
			foreach (TaskUI ui in this)
			{
				if (ui.Key == taskUIKey)
				{
					taskUI = ui;
					break;
				}
			}
			return taskUI;
		}


		private ReadOnlyObservableCollection<TaskUI> _ReadonlyCategory;
		public ReadOnlyObservableCollection<TaskUI> AsReadonly
		{
			get
			{
				// Built once and kept, so every caller shares one read-only view that follows
				// later changes.
				if (_ReadonlyCategory == null)
				{
					_ReadonlyCategory = new ReadOnlyObservableCollection<TaskUI>(this);
				}
				return _ReadonlyCategory;
			}
		}
	}
}
