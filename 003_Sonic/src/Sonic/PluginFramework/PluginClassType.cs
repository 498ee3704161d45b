/*
 * An attribute placed on an assembly to name the Plugin subclass that Plugin.Load creates. Several
 * may be applied, but Load uses only the first one it enumerates.
 */
using System;

namespace Sonic.PluginFramework
{

	/// <summary>
	/// Plugin class type attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.All | AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
	public class PluginClassType : Attribute
	{
		private System.Type _PluginType;
		public PluginClassType(Type pluginType)
		{
			_PluginType = pluginType;
		}
		public Type PluginType
		{
			get { return _PluginType; }
		}
	}


}
