using System;
using System.Runtime.InteropServices;
using Sonic.PluginFramework;
using RCEngineLib;
using System.IO;
using RcBurnSupport.Properties;
using UTrace = Sonic.UTrace.UTrace;

namespace Valletra.RCPlugin.RcBurnSupport
{
    // This class encapsulates one PX engine object
    public class RCEngineService : IServicePlugin, IServiceProvider
    {
        EnginePx _PxEngine;

        public RCEngineService()
        {
        }

        #region IServicePlugin Members

        /// <summary>
        /// Creates and configures the engine. All settings before Start are applied first, and the
        /// drive scan runs after registration. Returns false and clears the engine on any failure,
        /// shutting it down first if it was started, so Stop and GetService then see null.
        /// </summary>
        public bool Start()
        {
            try
            {
                _PxEngine = new EnginePxClass();
                _PxEngine.UserID = "{00000000-0000-0000-0000-000000000000}";
                _PxEngine.WorkingDirectory = Path.GetTempPath();
                _PxEngine.EnableDualLayer(true);
                _PxEngine.DriveDescription = DriveDescriptionType.DDT_VENDORPRODUCTREVISION;

                if (_PxEngine.GracenoteInstalled)
                {
                    _PxEngine.EnableInternetLookup(true);
                }
                
                _PxEngine.Start();
                _PxEngine.Register("YOUR_REGISTRATION_KEY");
                _PxEngine.ScanForDrives();

                _PxEngine.AppName = "Valletra Central Fx";

                _PxEngine.CancelAutoPlayID = new Guid("{694BBFB3-D32A-4F41-A0BE-479A07D69614}");
                // Values come from the saved user settings at start time; later changes do not
                // reach a running engine.
                _PxEngine.EnableCancelAutoPlay = Settings.Default.DisableAutorun;
                if (Settings.Default.OverBurn)
                {
                    // Overburn sectors are applied only when overburn is enabled; otherwise the CD
                    // overburn is set to zero.
                    _PxEngine.OverburnCD = Settings.Default.OverBurnSectors;
                }
                else
                {
                    _PxEngine.OverburnCD = 0;
                }
                _PxEngine.EnableMediaMonitor = true;

                return true;
            }
            catch (Exception e)
            {
                UTrace.TraceOut.Error(e);
                if (_PxEngine != null && _PxEngine.Started)
                    _PxEngine.Shutdown();
                _PxEngine = null;
                return false;
            }
        }

        /// <summary>
        /// Unlocks every drive before shutdown so no tray stays locked after the plugin exits.
        /// </summary>
        public void Stop()
        {
            if (_PxEngine != null)
            {
                for (int index = 0; index < _PxEngine.DriveCount; ++index)
                {
                    DrivePx drive = _PxEngine[index];

                    // The plugin (and certain parts of the engine) may have
                    // locked the tray (drive). Ensure that we unlock the drive
                    // if it is still locked (if it isn't an exception is thrown).
                    if (drive != null)
                    {
                        if (drive.Lock)
                            drive.Lock = false;
                        if (drive.LockTray)
                            drive.LockTray = false;
                    }
                }

                _PxEngine.Shutdown();
            }
        }
        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Only EnginePxClass is served, and it is null if Start failed; any other type gives null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            object o = null;
            if (serviceType.Equals(typeof(EnginePxClass)))
            {
                o = this._PxEngine;
            }

            return o;
        }

        #endregion
    }
}
