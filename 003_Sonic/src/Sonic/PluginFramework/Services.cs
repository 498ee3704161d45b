/*
 * Service wraps one plugin service: it records an assembly and class name, creates the
 * IServicePlugin on the first GetService call or on an explicit Start, and forwards GetService
 * requests to it. Stop may only follow a successful Start, and the finalizer stops a service that
 * is still started. Services is a list of Service objects with lookup by key.
 */
using System;
using System.Collections.Generic;
using Sonic.PluginFramework;


namespace Sonic.PluginFramework
{
    /// <summary>
	/// Container representing one plugin service
	/// </summary>
	public class Service : IServiceProvider
    {
		public Service()
		{
			// A new service starts out as on-demand and not yet started.
			this._StartupKind = StartupKind.OnDemand;
			this._IsStarted = false;
		}
		/// <summary>
		/// This runs on the finalizer thread, so the plugin's Stop is called there when a started
		/// service is collected without being stopped.
		/// </summary>
		~Service()
		{
			if (IsStarted)
			{
				Stop();
			}
		}

		private string _Key;
		public string Key
		{
			get { return _Key; }
			set { _Key = value; }
		}

		private StartupKind _StartupKind;
		public StartupKind StartupKind
		{
			get
			{
				return _StartupKind;
			}
			set { _StartupKind = value; }
		}

		private bool _IsStarted;
		public bool IsStarted
		{
			get { return _IsStarted; }
		}

        // The fields used by PluginMgr to setup this service.
        private System.Reflection.Assembly _ClassAssembly;
		[System.ComponentModel.TypeConverter(typeof(ClassAssemblyConverter))]
		public System.Reflection.Assembly ClassAssembly
		{
			get { return _ClassAssembly; }
			set { _ClassAssembly = value; }
		}
		
		private string _ClassName;
		public string ClassName
		{
			get { return _ClassName; }
			set { _ClassName = value; }
		}





		// start and stop the service of this plugin

		internal void Start()
		{
			if (IsStarted)
			{
				// Start throws on a second call instead of creating another instance.
				throw new Exception("Plugin services has already been started!");
			}
			if (ClassAssembly == null)
			{
				throw new Exception("No class assembly defined");
			}
			if (ClassName == null)
			{
				throw new Exception("No class name defined");
			}
			// If the class is missing or does not implement IServicePlugin, _Service stays null
			// and IsStarted stays false with no exception, so each later GetService retries
			// creation and then throws.
			_Service = ClassAssembly.CreateInstance(ClassName) as IServicePlugin;
			if (_Service != null)
			{
				_Service.Start();
				_IsStarted = true;
			}
		}
		internal void Stop()
		{
			// Dereferences _Service directly, so it must only be called after a Start that created
			// an instance.
			_Service.Stop();
			_IsStarted = false;
		}

		private IServicePlugin _Service;
		public object GetService(Type serviceType)
		{
			if (!IsStarted)
			{
				// This is where on-demand startup happens: the first request starts the service.
				Start();
			}
			if (_Service == null)
			{
				throw new Exception("Error Service failed to create, GetService failed");
			}
			return _Service.GetService(serviceType);
		}
    }

	/// <summary>
	/// A service list.
	/// </summary>
	public class Services : List<Service>
	{
		/// <summary>
		/// Searches the list in order and returns the first service whose key matches, or null when
		/// none does.
		/// </summary>
		public Service this[string serviceKey]
		{
			get
			{
				Service service = null;
				foreach (Service s in this)
				{
					if (s.Key == serviceKey)
					{
						service = s;
						break;
					}
				}
				return service;
			}
		}
	}
}
