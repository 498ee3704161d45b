using System.Windows;
using Sonic.PluginFramework;

[assembly: PluginClassType(typeof(Valletra.RCPlugin.RcBurnSupport.MyPlugin))]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
