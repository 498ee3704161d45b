// Stand-in for the recording engine RCEngineLib: the engine, its drives and their discs. The drives
// are a device, so the engine reports one virtual recorder holding a rewritable DVD, which keeps the
// layout of what is recorded on it but no data.
using System;
using System.Collections.Generic;

namespace RCEngineLib
{
    public delegate void DeviceChangeEventHandler(bool added, int unitMask);
    public delegate void RescannedForDrivesEventHandler();
    public delegate void MediaEventHandler(DrivePx drive);

    public class EnginePx
    {
        private List<DrivePx> _Drives = new List<DrivePx>();
        private string _RegistrationKey;

        public event DeviceChangeEventHandler OnDeviceChange;
        public event RescannedForDrivesEventHandler OnRescannedForDrives;
        public event MediaEventHandler OnNewMedia;
        public event MediaEventHandler OnNoMedia;

        public string UserID { get; set; }
        public string WorkingDirectory { get; set; }
        public string AppName { get; set; }
        public DriveDescriptionType DriveDescription { get; set; }
        public Guid CancelAutoPlayID { get; set; }
        public bool EnableCancelAutoPlay { get; set; }
        public int OverburnCD { get; set; }
        public bool EnableMediaMonitor { get; set; }
        public bool DualLayerEnabled { get; private set; }
        public bool InternetLookupEnabled { get; private set; }
        public bool Started { get; private set; }

        public bool GracenoteInstalled
        {
            get { return false; }
        }

        public void EnableDualLayer(bool enable)
        {
            DualLayerEnabled = enable;
        }

        public void EnableInternetLookup(bool enable)
        {
            InternetLookupEnabled = enable;
        }

        public void Start()
        {
            Started = true;
        }

        /// <summary>
        /// Keeps the key; the stand-in checks nothing.
        /// </summary>
        public void Register(string key)
        {
            _RegistrationKey = key;
        }

        public void Shutdown()
        {
            Started = false;
        }

        /// <summary>
        /// Finds the virtual recorder again, then tells listeners the scan is done.
        /// </summary>
        public void ScanForDrives()
        {
            if (_Drives.Count == 0)
            {
                _Drives.Add(new DrivePx(this, 0));
            }
            if (OnRescannedForDrives != null)
            {
                OnRescannedForDrives();
            }
        }

        public int DriveCount
        {
            get { return _Drives.Count; }
        }

        public DrivePx this[int index]
        {
            get { return get_drive(index); }
        }

        /// <summary>
        /// Returns null for an index with no drive.
        /// </summary>
        public DrivePx get_drive(int index)
        {
            return (index >= 0 && index < _Drives.Count) ? _Drives[index] : null;
        }

        public DataDiscTaskPx CreateDataDiscTask()
        {
            return new DataDiscTaskPx();
        }

        public ToolTaskPx CreateToolTask()
        {
            return new ToolTaskPx();
        }

        internal void RaiseMediaChange(DrivePx drive, bool present)
        {
            MediaEventHandler handler = present ? OnNewMedia : OnNoMedia;
            if (EnableMediaMonitor && handler != null)
            {
                handler(drive);
            }
        }
    }

    public class EnginePxClass : EnginePx
    {
    }

    public interface IDrivePx
    {
        string StringID { get; }
    }

    /// <summary>
    /// The virtual recorder: writes CD and DVD, with one single-layer rewritable DVD, blank at
    /// first, that stays in it across Eject and Close.
    /// </summary>
    public class DrivePx : IDrivePx
    {
        private EnginePx _Engine;
        private int _Index;
        private DiscPx _Disc;

        internal DrivePx(EnginePx engine, int index)
        {
            _Engine = engine;
            _Index = index;
            _Disc = DiscPx.BlankDVD();
        }

        public int index
        {
            get { return _Index; }
        }

        public string Description
        {
            get { return "Virtual Recorder " + _Index; }
        }

        public string GetDescription(string language)
        {
            return Description;
        }

        public string Path
        {
            get { return "VirtualRecorder" + _Index; }
        }

        public string StringID
        {
            get { return "VIRTUAL_RECORDER_" + _Index; }
        }

        public bool Recorder { get { return true; } }
        public bool CDRecorder { get { return true; } }
        public bool DVDRecorder { get { return true; } }
        public bool DVD9Recorder { get { return true; } }
        public bool BDRecorder { get { return false; } }

        public MediaType SupportedMedia
        {
            get
            {
                return MediaType.MEDIATYPE_CDR | MediaType.MEDIATYPE_CDRW | MediaType.MEDIATYPE_DVDDASHR
                    | MediaType.MEDIATYPE_DVDDASHRW | MediaType.MEDIATYPE_DVDPLUSR | MediaType.MEDIATYPE_DVDPLUSRW
                    | MediaType.MEDIATYPE_DVDDASHR_DL | MediaType.MEDIATYPE_DVDPLUSR_DL;
            }
        }

        /// <summary>
        /// CD speeds in x, DVD speeds in hundredths of x; no BD speeds.
        /// </summary>
        public Array get_DisplayMediaSpeeds(DisplayMediaSpeedsType type)
        {
            switch (type)
            {
                case DisplayMediaSpeedsType.dmsTypeCD:
                    return new int[] { 48, 40, 32, 24, 16 };
                case DisplayMediaSpeedsType.dmsTypeDVD:
                    return new int[] { 1600, 800, 400, 240 };
                default:
                    return new int[0];
            }
        }

        private bool _Lock;
        private bool _LockTray;

        /// <summary>
        /// Unlocking a drive or tray that is not locked throws, as the engine does.
        /// </summary>
        public bool Lock
        {
            get { return _Lock; }
            set { _Lock = CheckUnlock(_Lock, value); }
        }

        public bool LockTray
        {
            get { return _LockTray; }
            set { _LockTray = CheckUnlock(_LockTray, value); }
        }

        private static bool CheckUnlock(bool locked, bool value)
        {
            if (!locked && !value)
            {
                throw new InvalidOperationException("The drive is not locked.");
            }
            return value;
        }

        public TrayStateType TrayState { get; private set; }

        /// <summary>
        /// The task using the drive, which makes it busy.
        /// </summary>
        internal DiscTaskPx Owner { get; set; }

        /// <summary>
        /// The disc, or an empty, invalid one while the tray is open.
        /// </summary>
        public DiscPx get_Disc(DiscInfoType type)
        {
            return TrayState == TrayStateType.TS_NormalOpen ? new DiscPx() : _Disc;
        }

        public bool IsAvailable(out string runningTimeLeft)
        {
            runningTimeLeft = Owner != null ? Owner.TimeLeftText : null;
            return Owner == null;
        }

        public void Eject(bool wait)
        {
            if (!LockTray && TrayState != TrayStateType.TS_NormalOpen)
            {
                TrayState = TrayStateType.TS_NormalOpen;
                _Engine.RaiseMediaChange(this, false);
            }
        }

        public void Close(bool wait)
        {
            if (TrayState != TrayStateType.TS_NormalClosed)
            {
                TrayState = TrayStateType.TS_NormalClosed;
                _Engine.RaiseMediaChange(this, true);
            }
        }
    }

    /// <summary>
    /// What a drive reports of its disc. A new instance is an empty, invalid disc.
    /// </summary>
    public class DiscPx
    {
        public bool Valid { get; set; }
        public bool Blank { get; set; }
        public bool Erasable { get; set; }
        public bool RWCompatible { get; set; }
        public bool CD { get; set; }
        public bool DVD { get; set; }
        public bool DVD9 { get; set; }
        public bool BD { get; set; }
        public bool BDRE { get; set; }
        public MediaPhysicalType PhysicalType { get; set; }
        public MediaLogicalType LogicalType { get; set; }
        /// <summary>Free and used space in 2048-byte sectors.</summary>
        public long Free { get; set; }
        public long Used { get; set; }
        /// <summary>The files and folders recorded on the disc, as the layout held them.</summary>
        internal List<FileInfoPx> Content { get; set; }

        public long FreeKB
        {
            get { return Free * 2; }
        }

        public long UsedKB
        {
            get { return Used * 2; }
        }

        internal static DiscPx BlankDVD()
        {
            DiscPx disc = new DiscPx();
            disc.Valid = true;
            disc.Blank = true;
            disc.Erasable = true;
            disc.RWCompatible = true;
            disc.DVD = true;
            disc.PhysicalType = MediaPhysicalType.Recordable_DVDR;
            disc.LogicalType = MediaLogicalType.MLT_Blank;
            disc.Free = DiscTaskPx.DVD_KB_SIZE / 2;
            return disc;
        }

        /// <summary>
        /// Keeps what a task recorded, content that takes this many KB of the free space.
        /// </summary>
        internal void Record(List<FileInfoPx> content, long kb)
        {
            Content = content;
            Blank = false;
            LogicalType = MediaLogicalType.MLT_Data;
            Used += kb / 2;
            Free -= kb / 2;
        }
    }

    public class DiscPxClass : DiscPx
    {
    }
}
