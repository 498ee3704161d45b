/*
 * Drives the burn-support plug-in the way the plugin framework would. A Service built from the
 * plug-in's assembly and class name hands out the engine. The tests store settings first, then
 * check what reaches the engine, a record task and the drive, and call Stop last to see the engine
 * shut down and the drive locks cleared. The settings are one process-wide object reached by
 * reflection, so each test resets them before use. DiscTaskHelperTests checks helpers that work
 * only on numbers and text for time, paths and file names.
 */
using System;
using System.Configuration;
using System.Reflection;
using RCEngineLib;
using Sonic.PluginFramework;
using Valletra.RCPlugin.RcBurnSupport;
using Xunit;

namespace Rc.Tests
{
    /// <summary>
    /// The burn settings are one store for the process. The plug-in keeps its settings class and
    /// read-only settings internal, so they are reached as the framework reaches them.
    /// </summary>
    [Collection("Settings")]
    public class BurnSupportTests
    {
        /// <summary>
        /// A public type of the plug-in gives its assembly, and the internal types are then looked
        /// up in it by full name.
        /// </summary>
        private static readonly Assembly BurnSupport = typeof(RCEngineService).Assembly;

        private static ApplicationSettingsBase Settings
        {
            get
            {
                Type settings = BurnSupport.GetType("RcBurnSupport.Properties.Settings");
                // Default is a static property, so it is read with a null target.
                return (ApplicationSettingsBase)settings.GetProperty("Default").GetValue(null);
            }
        }

        private static Service StartEngineService(out EnginePx engine)
        {
            Service service = new Service();
            service.Key = "RCEngine";
            service.ClassAssembly = BurnSupport;
            service.ClassName = typeof(RCEngineService).FullName;
            // Asking for EnginePxClass is what starts the service on first request; the as cast
            // leaves engine null if the service hands back something else.
            engine = service.GetService(typeof(EnginePxClass)) as EnginePx;
            return service;
        }

        private static void Stop(Service service)
        {
            // Stop is not public on Service, so it is called by reflection; an exception it throws
            // comes out wrapped in a TargetInvocationException.
            typeof(Service).GetMethod("Stop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);
        }

        [Fact]
        public void EngineServiceStartsWithStoredSettingsAndUnlocksDrivesWhenStopped()
        {
            Settings.Reset();
            // OverBurn is left at its reset value and the engine is expected to get 0, so stored
            // sectors alone do not turn overburn on; the next test sets both.
            Settings["OverBurnSectors"] = 1500;
            EnginePx engine;
            Service service = StartEngineService(out engine);

            Assert.True(service.IsStarted);
            Assert.Equal(0, engine.OverburnCD);
            // With DisableAutorun at its reset value the engine cancels AutoPlay; the next test
            // sets it false and expects the opposite.
            Assert.True(engine.EnableCancelAutoPlay);
            Assert.Equal(1, engine.DriveCount);
            // The service answers only for the engine type; a drive is reached through the
            // engine's indexer.
            Assert.Null(service.GetService(typeof(DrivePx)));
            DrivePx drive = engine[0];
            // Both locks are set so that Stop can be seen to clear them.
            drive.Lock = true;
            drive.LockTray = true;

            Stop(service);

            Assert.False(drive.Lock);
            Assert.False(drive.LockTray);
            Assert.False(engine.Started);
            Assert.False(service.IsStarted);
        }

        [Fact]
        public void OverburnSectorsReachTheEngineOnlyWithOverburnOn()
        {
            Settings.Reset();
            Settings["OverBurn"] = true;
            Settings["OverBurnSectors"] = 1500;
            Settings["DisableAutorun"] = false;
            EnginePx engine;
            Service service = StartEngineService(out engine);

            // With OverBurn on, the 1500 stored sectors reach the engine's CD overburn unchanged.
            Assert.Equal(1500, engine.OverburnCD);
            Assert.False(engine.EnableCancelAutoPlay);

            // A drive that nobody locked is left alone, and the engine still shuts down.
            Stop(service);
            Assert.False(engine.Started);
        }

        [Fact]
        public void RecordTaskTakesTheStoredSpeedsOfItsDrive()
        {
            Settings.Reset();
            EnginePx engine;
            Service service = StartEngineService(out engine);
            DrivePx drive = engine[0];
            ((RecordSpeedSettings)Settings["RecordSpeedCD"]).SetRecordSpeed(drive.StringID.ToLower(), 24);
            ((RecordSpeedSettings)Settings["RecordSpeedDVD"]).SetRecordSpeed(drive.StringID, 800);
            Settings["RecordMemCache"] = 9600;
            RecordDiscTaskPx task = engine.CreateDataDiscTask();
            task.drive = drive;
            // The read-only settings class is internal, so it is built by reflection and used
            // through the framework interface it implements.
            IBurnSettingsConfigHelper readOnlySettings = (IBurnSettingsConfigHelper)Activator.CreateInstance(
                BurnSupport.GetType("Valletra.RCPlugin.RcBurnSupport.ReadOnlySettings"));

            Assert.True(readOnlySettings.ConfigTaskWithSettings(task));

            Assert.Equal(24, task.SpeedCD);
            Assert.Equal(800, task.SpeedDVD);
            // No BD speed was stored for the drive, so the task is expected to get the
            // maximum-speed value.
            Assert.Equal((int)BurnSpeeds.BS_Max, task.SpeedBD);
            Assert.Equal(9600, task.CacheSize);
            // Burnproof is expected on with every burn setting at its reset value.
            Assert.True(task.Burnproof);
            // A null task is refused with false rather than an exception.
            Assert.False(readOnlySettings.ConfigTaskWithSettings(null));
            Stop(service);
        }

        [Fact]
        public void DriveSpeedsAreSavedAndReadBack()
        {
            Settings.Reset();
            RecordSpeedSettings speeds = (RecordSpeedSettings)Settings["RecordSpeedDVD"];
            speeds.SetRecordSpeed("DRIVE_A", 1600);
            // The second call for the same drive in other case replaces the first: the read-back
            // gives 400 and only two drives are counted.
            speeds.SetRecordSpeed("drive_a", 400);
            speeds.SetRecordSpeed("DRIVE_B", 200);
            Settings["RecordSpeedDVD"] = speeds;
            // Save then Reload makes the speeds come back from the stored user settings rather
            // than from the object in memory.
            Settings.Save();

            Settings.Reload();

            speeds = (RecordSpeedSettings)Settings["RecordSpeedDVD"];
            Assert.Equal(400, speeds.GetRecordSpeed("Drive_A"));
            Assert.Equal(200, speeds.GetRecordSpeed("DRIVE_B"));
            Assert.Equal(2, speeds.DriveSpeeds.Count);
            // A drive with no stored speed reads int.MinValue, and speeds stored for DVD do not
            // show under CD.
            Assert.Equal(int.MinValue, ((RecordSpeedSettings)Settings["RecordSpeedCD"]).GetRecordSpeed("DRIVE_A"));
            // Resetting at the end keeps the saved speeds out of later tests.
            Settings.Reset();
        }
    }

    public class DiscTaskHelperTests
    {
        [Fact]
        public void SectorsRoundUpToWholeSeconds()
        {
            // 75 sectors make one second and a part-second rounds up: 76 sectors give 2 s, and 0
            // gives 0.
            Assert.Equal(1, DiscTaskHelper.SectorsToSeconds(75));
            Assert.Equal(2, DiscTaskHelper.SectorsToSeconds(76));
            Assert.Equal(0, DiscTaskHelper.SectorsToSeconds(0));
            // 270000 sectors are 3600 s at 75 a second, shown with hours; 76 sectors round up to 2
            // s and show as minutes and seconds with no hours.
            Assert.Equal("1:00:00", DiscTaskHelper.FormatTime(270000L));
            Assert.Equal("0:02", DiscTaskHelper.FormatTime(76));
        }

        [Fact]
        public void TruncatePathReplacesTheMiddleSegment()
        {
            char sep = System.IO.Path.DirectorySeparatorChar;
            // The segment after the first is replaced by "...", and the input's backslashes come
            // out as the platform separator.
            Assert.Equal("a" + sep + "..." + sep + "c" + sep + "d", DiscTaskHelper.TruncatePath(@"a\b\c\d"));
            // A path that already holds "..." loses the next segment instead, so repeated calls
            // keep shortening it.
            Assert.Equal("a" + sep + "..." + sep + "d", DiscTaskHelper.TruncatePath(@"a\...\c\d"));
            // With no separator the front of the text gives way to "...": eight characters keep
            // their last four, three keep none, and text that is only "..." gives null.
            Assert.Equal("...efgh", DiscTaskHelper.TruncatePath("abcdefgh"));
            Assert.Equal("...", DiscTaskHelper.TruncatePath("abc"));
            Assert.Null(DiscTaskHelper.TruncatePath("..."));
        }

        [Fact]
        public void BadCharactersAreTrimmed()
        {
            // Takes whichever character the platform lists first as invalid in a file name, so no
            // character is hard-coded.
            string bad = new string(System.IO.Path.GetInvalidFileNameChars()[0], 1);
            Assert.Equal("ab", DiscTaskHelper.TrimBadFileNameChars("a" + bad + "b"));
            // The path trim removes the null character but keeps the '/' separator.
            Assert.Equal("a/b", DiscTaskHelper.TrimBadPathChars("a/\0b"));
        }
    }
}
