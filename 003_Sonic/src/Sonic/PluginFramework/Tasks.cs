/*
 * An observable list of tasks with lookup by key and a cached read-only view. It refuses any
 * removal, and clearing is allowed only while the list is already empty, so a task stays once it
 * is added.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;

namespace Sonic.PluginFramework
{
	/// <summary>
	/// A task list.
	/// </summary>
    public class Tasks : ObservableCollection<Task>
    {
        /// <summary>
        /// Searches the list in order and returns the first task whose key matches, or null.
        /// </summary>
        public Task this[string taskKey]
		{
			get
			{
				Task task = null;
				foreach (Task t in this)
				{
					if (t.Key == taskKey)
					{
						task = t;
						break;
					}
				}
				return task;
			}
		}

		private ReadOnlyObservableCollection<Task> _ReadonlyTasks;
		public ReadOnlyObservableCollection<Task> AsReadonly
		{
			get
			{
				// The wrapper is created once and stays live, so it reflects tasks added after it
				// was first read.
				if (_ReadonlyTasks == null)
				{
					_ReadonlyTasks = new ReadOnlyObservableCollection<Task>(this);
				}
				return _ReadonlyTasks;
			}
		}

        // Task items are never removed
		protected override void RemoveItem(int index)
		{
			// Remove and RemoveAt both reach this override, so either one throws.
			throw new Exception("Task items can never be removed");
		}
		protected override void InsertItem(int index, Task item)
		{
			base.InsertItem(index, item);
		}
		protected override void ClearItems()
		{
			// Clearing an empty list is a no-op; clearing a list that has items throws.
			if (base.Count != 0)
			{
				throw new Exception("Task items cannot be cleared");
			}
		}
    }
}
