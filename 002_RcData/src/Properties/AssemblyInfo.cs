using Sonic.PluginFramework;

[assembly: PluginClassType(typeof(RcData.MyPlugin))]
