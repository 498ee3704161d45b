/*
 * A plugin is a WPF UserControl that owns the lists of its tasks, services and options, along with
 * its display name and key. Load opens an assembly from a file path and creates the plugin from
 * the first PluginClassType attribute it finds on that assembly. When the current language differs
 * from the default language, Load also merges that language's text dictionary from the assembly
 * into the plugin's resources. Failures while loading or creating the plugin are traced and yield
 * null; a failure loading the language dictionary is traced, but the plugin is still returned.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Sonic.PluginFramework;
using Framework = Sonic.UTrace;

namespace Sonic.PluginFramework
{
    /// <summary>
    /// A Plugin is the main container for plugin data and components.
    /// </summary>
    /// <remarks>
    ///		A plugin is loaded from an assembly that names its plugin class
    ///		with the PluginClassType attribute.
    /// </remarks>
    public class Plugin : UserControl
    {
        /// <summary>
        /// The three lists are created once here and exposed only through getters, so callers fill
        /// them in place.
        /// </summary>
        public Plugin()
        {
            _TaskItems = new List<Task>();
            _ServiceItems = new List<Service>();
            _OptionItems = new List<OptionTask>();
        }

        public override string ToString()
        {
            return this.DisplayName;
        }


        internal static Plugin Load(string assemblyPath)
        {
            Plugin plugin = null;
            try
            {
                Assembly pluginAssembly = Assembly.LoadFile(assemblyPath);
                // Reads only the attributes applied to the assembly itself.
                object[] attrList = pluginAssembly.GetCustomAttributes(false);
                foreach (object attr in attrList)
                {
                    if (attr is PluginClassType)
                    {
                        PluginClassType pluginTypeAttr = attr as PluginClassType;
                        // Assembly.CreateInstance returns null when the type is not found, and the
                        // as cast gives null when the type is not a Plugin; in both cases the loop
                        // still ends at this first attribute.
                        plugin = pluginAssembly.CreateInstance(pluginTypeAttr.PluginType.FullName) as Plugin;
                        break;
                    }
                }

                // Failure to acquire the plugin can happen with out exception
                if (plugin != null && String.Compare(PluginMgr.Current.DefaultLanguage, PluginMgr.Current.Language, StringComparison.CurrentCultureIgnoreCase) != 0)
                {
					// The languages are compared ignoring case, so "EN" and "en" count as the same
					// language and no dictionary is merged.
					string path;
					if (pluginAssembly != null)
					{
						// Builds a pack-style path into the plugin's own assembly, for example
						// "/Asm;component/Resources/Text_fr.xaml" for the language "fr".
						path = String.Format("/{0};component/Resources/Text_{1}.xaml", pluginAssembly.GetName().Name, PluginMgr.Current.Language);
					}
					else
					{
						path = String.Format("Resources/Text_{0}.xaml", PluginMgr.Current.Language);
					}

					try
					{
						// If the dictionary is missing, the error is caught and traced, and the
						// plugin keeps only its default-language resources.
						plugin.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(path, UriKind.Relative)) as ResourceDictionary);
					}

					catch (Exception e)
					{
						Framework.UTrace.TraceOut.Error("Failed to load Plugin language({0}) resource: \"{1}\"", PluginMgr.Current.Language, path);
						Framework.UTrace.TraceOut.Error(e);
					}
				}
            }
            catch (Exception e)
            {
				Framework.UTrace.TraceOut.Error(e);
				// Any exception, whether from LoadFile, reading attributes or creating the
				// instance, discards the plugin and returns null to the caller.
				plugin = null;
            }


            return plugin;
        }
        /// <summary>
        /// Gets the path of the plugin assembly.
        /// </summary>
        public string AssemblyPath
        {
            get { return _AssemblyPath; }
        }

        private string _AssemblyPath;
        private string _TaskAssemblyPath;
        private string _Name;
        private string _Key;
        private string _ClassName;
        private List<Task> _TaskItems;
        private List<Service> _ServiceItems;
        private List<OptionTask> _OptionItems;

        public string TaskAssemblyPath
        {
            get { return _TaskAssemblyPath; }
            set { _TaskAssemblyPath = value; }
        }

        public string DisplayName
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers are seen by every other
        /// holder.
        /// </summary>
        public List<Task> TaskItems
        {
            get { return _TaskItems; }
        }

        public List<OptionTask> OptionItems
        {
            get { return _OptionItems; }
        }

        public List<Service> ServiceItems
        {
            get { return _ServiceItems; }
        }
    }
}
