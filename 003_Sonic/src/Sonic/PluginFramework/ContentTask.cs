using System;
using System.ComponentModel;
using System.Reflection;

namespace Sonic.PluginFramework
{
	/// <summary>
	/// A task whose UI is loaded from a content uri or created from a class.
	/// </summary>
	public class ContentTask : Task
	{
		/// <summary>
		/// Task whose UI is built by TaskUI.CreateUI, from ContentUri or from ClassName in
		/// ClassAssembly.
		/// </summary>
		public ContentTask()
		{
		}

		private string _ClassName;
		public string ClassName
		{
			get { return _ClassName; }
			set { _ClassName = value; }
		}

		private Assembly _ClassAssembly;
		/// <summary>
		/// Lets the assembly be given as text and converted when the task is described
		/// declaratively.
		/// </summary>
		[TypeConverter(typeof(ClassAssemblyConverter))]
		public Assembly ClassAssembly
		{
			get { return _ClassAssembly; }
			set { _ClassAssembly = value; }
		}

		private Uri _ContentUri;
		public Uri ContentUri
		{
			get { return _ContentUri; }
			set { _ContentUri = value; }
		}
	}
}
