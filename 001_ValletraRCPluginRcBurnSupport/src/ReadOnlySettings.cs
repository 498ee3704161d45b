/*
 * Read-only adapter over the application's stored settings that also applies them to a recording
 * task. The typed properties read a named setting and fall back to false or 0 when it is missing
 * or of another type, while the speed lookups cast a stored RecordSpeedSettings and search it for
 * the drive's identifier. ConfigTaskWithSettings combines these, setting Burnproof, the cache size
 * and the CD, DVD and BD speeds on the task.
 */
using System;
using Sonic.PluginFramework;
using RCEngineLib;
using RcBurnSupport.Properties;

namespace Valletra.RCPlugin.RcBurnSupport
{
    class ReadOnlySettings : IReadOnlyBurnSettings, IReadOnlySettings, IBurnSettingsConfigHelper
    {
        public ReadOnlySettings()
        {
        }

        #region IReadOnlyBurnSettings Members

        /// <summary>
        /// Returns the raw stored value with no type check, unlike the typed properties below.
        /// </summary>
        public object this[string property]
        {
            get { return Settings.Default[property]; }
        }

        public bool OverBurn
        {
            get
            {
                bool retVal = false;
                Object obj = Settings.Default["OverBurn"];
                // The is test also rejects null, giving false instead of an exception.
                if (obj is bool)
                {
                    retVal = (bool)obj;
                }
                return retVal;
            }
        }

        public int OverBurnSectors
        {
            get
            {
                int retVal = 0;
                Object obj = Settings.Default["OverBurnSectors"];
                if (obj is int)
                {
                    retVal = (int)obj;
                }
                return retVal;
            }
        }

        public int RecordMemCache
        {
            get
            {
                int retVal = 0;
                Object obj = Settings.Default["RecordMemCache"];
                if (obj is int)
                {
                    retVal = (int)obj;
                }
                return retVal;
            }
        }

        /// <summary>
        /// No type check here: the setting must hold a RecordSpeedSettings, and a drive missing
        /// from it yields Int32.MinValue, the BurnSpeeds.BS_Max value.
        /// </summary>
        public int GetRecordSpeedCD(string id)
        {
            int retVal = 0;

            Object obj = Settings.Default["RecordSpeedCD"];
            RecordSpeedSettings set = (RecordSpeedSettings)obj;
            retVal = set.GetRecordSpeed(id);

            return retVal;
        }

        public int GetRecordSpeedDVD(string id)
        {
            int retVal = 0;

            Object obj = Settings.Default["RecordSpeedDVD"];
            RecordSpeedSettings set = (RecordSpeedSettings)obj;
            retVal = set.GetRecordSpeed(id);

            return retVal;
        }

        /// <summary>
        /// Not declared on IReadOnlyBurnSettings; ConfigTaskWithSettings calls it alongside the CD
        /// and DVD lookups.
        /// </summary>
        public int GetRecordSpeedBD(string id)
        {
            int retVal = 0;

            Object obj = Settings.Default["RecordSpeedBD"];
            RecordSpeedSettings set = (RecordSpeedSettings)obj;
            retVal = set.GetRecordSpeed(id);

            return retVal;
        }
        #endregion

        #region IBurnSettingsConfigHelper Members
        /// <summary>
        /// Configures a recording task with the stored settings, including the drive speeds.
        /// </summary>
        /// <param name="task">The record task to wrap a configuration around.</param>
        /// <returns>True if we were able to configure the task</returns>
        public bool ConfigTaskWithSettings(IRecordDiscTaskPx task)
        {
            bool retVal = false;
            if (task != null)
            {
                // These two are applied before the drive checks, so they stay set even when the
                // method then returns false.
                task.Burnproof = true;
                task.CacheSize = this.RecordMemCache;

                IDiscTaskPx discTask = task as IDiscTaskPx;
                // A task that is not also an IDiscTaskPx gives false; one with no drive gives true
                // but keeps its existing speeds.
                if (discTask != null)
                {
                    IDrivePx drive = discTask.drive;
                    if (drive != null)
                    {
                        // Speeds are keyed by the drive's string identifier, matched without
                        // regard to case.
                        string ID = drive.StringID;
                        task.SpeedCD = GetRecordSpeedCD(ID);
                        task.SpeedDVD = GetRecordSpeedDVD(ID);
                        task.SpeedBD = GetRecordSpeedBD(ID);
                    }
                    retVal = true;
                }
            }

            return retVal;
        }
        #endregion
    }
}
