using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Sonic.PluginFramework
{
    /// <summary>
    /// Loads the plug-ins of a folder and keeps their tasks, options and services, and the task UIs
    /// it opened.
    /// </summary>
    public class PluginMgr
    {
        private static PluginMgr _Current = new PluginMgr();

        private List<Plugin> _PluginList = new List<Plugin>();
        private Tasks _TaskList = new Tasks();
        private List<OptionTask> _OptionList = new List<OptionTask>();
        private Services _ServiceList = new Services();
        private Categories _CategoryList = new Categories();
        private ReadOnlySettingsList _ReadOnlySettings = new ReadOnlySettingsList();
        private TaskUIs _ActiveTaskUIList = new TaskUIs();
        private TaskUIs _CreatedTaskUIList = new TaskUIs();
        private string _Language = "en";

        public static PluginMgr Current
        {
            get { return _Current; }
        }

        public List<Plugin> PluginList
        {
            get { return _PluginList; }
        }

        public Tasks TaskList
        {
            get { return _TaskList; }
        }

        public List<OptionTask> OptionList
        {
            get { return _OptionList; }
        }

        public Services ServiceList
        {
            get { return _ServiceList; }
        }

        public Categories CategoryList
        {
            get { return _CategoryList; }
        }

        /// <summary>
        /// The read-only settings of a plug-in, by the plug-in's Key.
        /// </summary>
        public ReadOnlySettingsList ReadOnlySettings
        {
            get { return _ReadOnlySettings; }
        }

        public TaskUIs ActiveTaskUIList
        {
            get { return _ActiveTaskUIList; }
        }

        public string DefaultLanguage
        {
            get { return "en"; }
        }

        public string Language
        {
            get { return _Language; }
            set { _Language = value; }
        }

        /// <summary>
        /// Loads every assembly of the folder that names a plug-in class, and collects the tasks,
        /// options and services each plug-in declares, marked with the plug-in's key.
        /// </summary>
        public void Load(string folder)
        {
            foreach (string path in Directory.GetFiles(folder, "*.dll"))
            {
                // Loaded by name first, into the context where the plug-ins' references to each
                // other bind, so that a plug-in and the code using it share one copy of it.
                try
                {
                    Assembly.Load(AssemblyName.GetAssemblyName(path));
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                Plugin plugin = Plugin.Load(path);
                if (plugin == null)
                {
                    continue;
                }
                _PluginList.Add(plugin);
                foreach (Task task in plugin.TaskItems)
                {
                    task._PluginKey = plugin.Key;
                    _TaskList.Add(task);
                }
                foreach (OptionTask option in plugin.OptionItems)
                {
                    option._PluginKey = plugin.Key;
                    _OptionList.Add(option);
                }
                _ServiceList.AddRange(plugin.ServiceItems);
            }
        }

        /// <summary>
        /// Opens the UI of a task. An embedded task created only once gets back the UI made before,
        /// and one that asks for it is listed in ActiveTaskUIList.
        /// </summary>
        public TaskUI CreateUI(ContentTask task)
        {
            EmbeddedTask embeddedTask = task as EmbeddedTask;
            TaskUI taskUI = null;
            if (embeddedTask != null && embeddedTask.CreateKind == CreateKind.OnlyOnce)
            {
                taskUI = _CreatedTaskUIList.Find(task);
            }
            if (taskUI == null)
            {
                taskUI = TaskUI.CreateUI(task);
                if (taskUI != null)
                {
                    taskUI.Key = task.Key;
                    taskUI.DisplayName = task.DisplayName;
                    _CreatedTaskUIList.Add(taskUI);
                    if (embeddedTask != null && embeddedTask.AddToActiveList)
                    {
                        _ActiveTaskUIList.Add(taskUI);
                    }
                }
            }
            return taskUI;
        }

        /// <summary>
        /// Stops every service that was started.
        /// </summary>
        public void StopServices()
        {
            foreach (Service service in _ServiceList)
            {
                if (service.IsStarted)
                {
                    service.Stop();
                }
            }
        }
    }

    /// <summary>
    /// A category list, looked up by key.
    /// </summary>
    public class Categories : List<Category>
    {
        /// <summary>
        /// Returns the category with this key, or null.
        /// </summary>
        public Category this[string key]
        {
            get { return Find(delegate(Category c) { return c.Key == key; }); }
        }
    }

    /// <summary>
    /// The plug-ins' read-only settings, by plug-in key.
    /// </summary>
    public class ReadOnlySettingsList
    {
        /// <summary>
        /// Returns the read-only settings of the plug-in with this key, or null when no such
        /// plug-in provides them.
        /// </summary>
        public IReadOnlySettings this[string pluginKey]
        {
            get
            {
                foreach (Plugin plugin in PluginMgr.Current.PluginList)
                {
                    IReadOnlySettingsProvider provider = plugin as IReadOnlySettingsProvider;
                    if (provider != null && plugin.Key == pluginKey)
                    {
                        return provider.ReadOnlySettings;
                    }
                }
                return null;
            }
        }
    }
}
