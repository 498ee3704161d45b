/*
 * TaskUI is the content control that hosts one task's UI. CreateUI builds it from a ContentTask,
 * using the content URI when there is one and otherwise creating the named class from its
 * assembly. It then attaches the task and, when the current language is not the default, merges
 * that language's text dictionary into the control's resources. Failures during creation are
 * traced and return null; a failure loading the language dictionary is traced, but the UI is still
 * returned. The control also exposes a DisplayName dependency property, busy and modified flags, a
 * key, and per-user configuration read by plugin key.
 */
using System.Configuration;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Resources;
using PelvaNia.Framework;
using System.Windows.Controls.Primitives;
using Framework = Sonic.UTrace;

namespace Sonic.PluginFramework
{
    /// <summary>
    /// Content control for each plugin task with its own language resources.
    /// </summary>
    public class TaskUI : ContentControl
    {

        /// <summary>
        /// The associated content task.
        /// </summary>
        public ContentTask TaskInfo
        {

            get { return _TaskInfo; }
        }

        public static TaskUI CreateUI(ContentTask contentTask)
        {
            TaskUI taskUI = null;
            try
            {
                // A content URI takes priority; the class name and assembly are used only when
                // there is no URI.
                if (contentTask.ContentUri != null)
                {
                    // If the loaded root element is not a TaskUI, the as cast leaves null and
                    // CreateUI returns null.
                    taskUI = Application.LoadComponent(contentTask.ContentUri) as TaskUI; // code behind
                }
                else
                    if (contentTask.ClassName != null && contentTask.ClassAssembly != null)
                    {
                        taskUI = contentTask.ClassAssembly.CreateInstance(contentTask.ClassName) as TaskUI;
                    }
            }
            catch (Exception e)
            {
                // An exception is traced and leaves taskUI null, so the method returns null below
                // instead of throwing.
                Framework.UTrace.TraceOut.Error(e);
            }

            if(taskUI != null)
            {
                taskUI._TaskInfo = contentTask; // this and other property values set afterwards
            }
            else
            {
                return null;
            }

            // The languages are compared ignoring case; when they match, no dictionary is merged
            // and the UI keeps its built-in text.
            if(String.Compare ( Sonic.PluginFramework.PluginMgr.Current.DefaultLanguage ,
                                Sonic.PluginFramework.PluginMgr.Current.Language ,
                                StringComparison.CurrentCultureIgnoreCase) != 0)
            { 
                string path;
			    if (contentTask.ClassAssembly != null)
			    {
                    // Pack-style path into the task's own assembly, named by its short name, e.g.
                    // "/Asm;component/Resources/Text_de.xaml".
                    path = String.Format("/{0};component/Resources/Text_{1}.xaml", contentTask.ClassAssembly.GetName().Name ,Sonic.PluginFramework.PluginMgr.Current.Language);
			    }
			    else
			    {
                    path = String.Format("Resources/Text_{0}.xaml", Sonic.PluginFramework.PluginMgr.Current.Language);
			    }

			    try
			    {
                    // A missing dictionary is caught and traced, and the UI is still returned with
                    // its default-language text.
                    taskUI.Resources.MergedDictionaries.Add ( Application.LoadComponent ( new Uri(path,  UriKind.Relative)) as ResourceDictionary);
			    }
                catch (Exception e)
			    {
				    Framework.UTrace.TraceOut.Error ( "Failed to load TaskUI language({0}) resource: \"{1}\"",  Sonic.PluginFramework.PluginMgr.Current.Language,path);
                    Framework.UTrace.TraceOut.Error (e);
			    }
            }
            return taskUI;
        }


        /// <summary>
        /// TaskUI does not implement INotifyPropertyChanged, so this event reaches only code that
        /// subscribes to it directly.
        /// </summary>
        protected void NotifyPropertyChanged(String strName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(strName));
            }
        }

        /// <summary>
        /// Fires when anything updates
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Display name of the task UI.
        /// </summary>
        public static DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName", typeof(string), typeof(TaskUI));
        /// <summary>
        /// DisplayName is backed by the dependency property, so it can be set in XAML and used as a
        /// binding target.
        /// </summary>
        public string DisplayName
        {
            get { return (string)base.GetValue(DisplayNameProperty); }
            set { base.SetValue(DisplayNameProperty, value); }
        }


        /// <summary>
        /// Gets the user config.
        /// </summary>
        public System.Configuration.ConfigurationSection UserConfig
        {
            // Opens the per-user configuration on every read and returns the section named by the
            // task's plugin key; TaskInfo must already be set, as CreateUI does, or this line
            // throws.
            get { return System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).GetSection(TaskInfo.PluginKey); }
        }

        /// <summary>
        /// set to true if the UI is busy.
        /// </summary>
		private bool _Busy;
		/// <summary>
		/// Plain property with no change notification; the flag is only seen by code that reads it.
		/// </summary>
		public bool Busy
		{
			get { return _Busy; }
			set { _Busy = value; }
		}

        /// <summary>
		/// Indicates if UI has been modified.
		/// </summary>
		private bool _Modified;
		public bool Modified
		{
			get { return _Modified; }
			set { _Modified = value; }
		}

        private string _Key;
		/// <summary>
		/// TaskUIs.Find matches task UIs by this key.
		/// </summary>
		public string Key
		{
			get { return _Key; }
			set { _Key = value; }
		}

        private ContentTask _TaskInfo;	
    }
}
