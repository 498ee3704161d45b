// Stand-in for the recording engine RCEngineLib: disc tasks. A started task records no data; it reports
// progress worked out from the task's size and speed, then completion.
using System;
using System.Threading;

namespace RCEngineLib
{
    public delegate void ProgressEventHandler(TaskProgressPx progress);
    public delegate void TaskEventHandler();
    public delegate void TaskErrorEventHandler(TaskErrorPx error);
    public delegate void InsertMediaEventHandler(DrivePx drive, NeedMediaType mediaType, out bool cancel);

    public class TaskProgressPx
    {
        public ProgressPhaseType Phase { get; set; }
        public int Percent { get; set; }
        public int TimeLeft { get; set; }
        public int CurrentSpeed { get; set; }
        public int TargetSpeed { get; set; }
        public long CurrentKB { get; set; }
        public long TotalKB { get; set; }
        /// <summary>Sectors written and to write.</summary>
        public int Current { get; set; }
        public int total { get; set; }
    }

    public class TaskErrorPx
    {
        public ProjectResultType Error { get; set; }
    }

    public interface IDiscTaskPx
    {
        DrivePx drive { get; set; }
    }

    public interface IRecordDiscTaskPx
    {
        bool Burnproof { get; set; }
        int CacheSize { get; set; }
        int SpeedCD { get; set; }
        int SpeedDVD { get; set; }
        int SpeedBD { get; set; }
    }

    /// <summary>
    /// A task on one drive. While it runs the drive is busy; cancel stops it at the next step.
    /// </summary>
    public class DiscTaskPx : IDiscTaskPx
    {
        internal const int CD_KB_SIZE = 716800;
        internal const int DVD_KB_SIZE = 4505600;
        internal const int DVD9_KB_SIZE = 8499200;
        internal const int BD_KB_SIZE = 24431616;
        /// <summary>KB a second at 1x.</summary>
        private const int CD_RATE_KB = 150;
        private const int DVD_RATE_KB = 1385;
        private const int BD_RATE_KB = 4500;
        private const int STEPS = 20;
        /// <summary>The longest time between two progress reports, in ms.</summary>
        private const int STEP_MS = 500;

        private volatile bool _Cancel;
        private int _SecondsLeft;

        public event ProgressEventHandler OnProgress;
        public event TaskEventHandler OnComplete;
        public event TaskEventHandler OnCancelled;
        public event TaskErrorEventHandler OnError;
        public event InsertMediaEventHandler OnInsertMedia;

        public DrivePx drive { get; set; }
        public bool EjectWhenDone { get; set; }
        public bool UnlockWhenDone { get; set; }
        public NeedMediaType mediaType { get; set; }
        public StartDiscTaskType CurrentPhase { get; private set; }
        public DiscPx DiscAtStart { get; private set; }

        internal string TimeLeftText
        {
            get { return string.Format("{0}:{1:D2}", _SecondsLeft / 60, _SecondsLeft % 60); }
        }

        public void cancel()
        {
            _Cancel = true;
        }

        /// <summary>
        /// Starts the task on its drive; kSuccess when it runs.
        /// </summary>
        public virtual ProjectResultType Start(StartDiscTaskType flags)
        {
            ProjectResultType result = CheckDrive(0);
            if (result == ProjectResultType.kSuccess)
            {
                Run(flags, 0, null);
            }
            return result;
        }

        /// <summary>
        /// Checks the drive and its disc for a task of this many KB, asking for media until the
        /// disc will do; kSuccess when it may run.
        /// </summary>
        internal ProjectResultType CheckDrive(long taskKB)
        {
            string timeLeft;
            if (drive == null)
            {
                return ProjectResultType.kErrNoDriveDetected;
            }
            if (!drive.IsAvailable(out timeLeft))
            {
                return ProjectResultType.kErrBusy;
            }
            DiscPx disc = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
            while (!Accepts(disc, taskKB))
            {
                if (!AskForMedia(OnInsertMedia, MediaNeeded(taskKB)))
                {
                    return ProjectResultType.kErrInsertMediaCancelled;
                }
                disc = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
            }
            return ProjectResultType.kSuccess;
        }

        /// <summary>
        /// Asks the handler for media. Any answer but cancel stands for a disc put in, so the tray
        /// is closed; false when there is no handler or it cancels.
        /// </summary>
        internal bool AskForMedia(InsertMediaEventHandler handler, NeedMediaType need)
        {
            bool cancel = true;
            if (handler != null)
            {
                handler(drive, need, out cancel);
            }
            if (!cancel)
            {
                drive.Close(true);
            }
            return !cancel;
        }

        /// <summary>
        /// Whether the task adds to the disc in the drive rather than needing a blank one.
        /// </summary>
        internal virtual bool Appending
        {
            get { return false; }
        }

        /// <summary>
        /// A recording takes a valid disc with room for it, blank unless the task appends.
        /// </summary>
        internal virtual bool Accepts(DiscPx disc, long taskKB)
        {
            return disc.Valid && (disc.Blank || Appending) && disc.FreeKB >= taskKB;
        }

        /// <summary>
        /// What the media prompt is told: a disc to append to, or a blank disc of the task's media
        /// type or of a size that holds the task.
        /// </summary>
        internal virtual NeedMediaType MediaNeeded(long taskKB)
        {
            if (Appending)
                return NeedMediaType.NEED_MEDIA_APPENDABLE;
            NeedMediaType kind;
            if ((mediaType & (NeedMediaType.kUseBD | NeedMediaType.kUseDLBD)) != 0 || taskKB > DVD9_KB_SIZE)
                kind = NeedMediaType.NEED_MEDIA_BLANK_BD | NeedMediaType.NEED_MEDIA_BLANK_BDRW;
            else if ((mediaType & NeedMediaType.kUseDLMedia) != 0 || taskKB > DVD_KB_SIZE)
                kind = NeedMediaType.NEED_MEDIA_BLANK_DVD9;
            else if ((mediaType & NeedMediaType.kUseDVD) != 0)
                kind = NeedMediaType.NEED_MEDIA_BLANK_DVD;
            else if ((mediaType & NeedMediaType.kUseCDR) != 0)
                kind = NeedMediaType.NEED_MEDIA_BLANK_CD;
            else
                kind = NeedMediaType.NEED_MEDIA_BLANK_ANYALL;
            return NeedMediaType.NEED_MEDIA_BLANK | kind;
        }

        /// <summary>
        /// The KB of the largest disc the drive records.
        /// </summary>
        internal static long LargestKB(DrivePx drive)
        {
            return drive.BDRecorder ? BD_KB_SIZE : drive.DVD9Recorder ? DVD9_KB_SIZE : drive.DVDRecorder ? DVD_KB_SIZE : CD_KB_SIZE;
        }

        /// <summary>
        /// The speed for the disc's type in hundredths of x: the one a record task was given, or
        /// the drive's highest listed one when it asks for the maximum.
        /// </summary>
        private int Speed(DiscPx disc)
        {
            IRecordDiscTaskPx record = this as IRecordDiscTaskPx;
            int speed = record == null ? 0 : disc.CD ? record.SpeedCD : disc.BD ? record.SpeedBD : record.SpeedDVD;
            if (speed <= 0)
            {
                DisplayMediaSpeedsType type = disc.CD ? DisplayMediaSpeedsType.dmsTypeCD : disc.BD ? DisplayMediaSpeedsType.dmsTypeBD : DisplayMediaSpeedsType.dmsTypeDVD;
                foreach (int listed in drive.get_DisplayMediaSpeeds(type))
                {
                    speed = Math.Max(speed, listed);
                }
            }
            // CD speeds are listed in x.
            return disc.CD ? speed * 100 : speed;
        }

        /// <summary>
        /// Runs the phases the flags ask for over taskKB, each taking the time the task's speed
        /// gives. Events come on the starting thread's synchronization context, from a worker
        /// thread that paces the steps; without a context the steps run at once on the calling
        /// thread.
        /// </summary>
        internal void Run(StartDiscTaskType flags, long taskKB, TaskEventHandler completed)
        {
            _Cancel = false;
            DiscAtStart = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
            drive.Owner = this;
            SynchronizationContext context = SynchronizationContext.Current;
            int speed = Speed(DiscAtStart);
            long rateKB = Math.Max(1, (long)speed * (DiscAtStart.CD ? CD_RATE_KB : DiscAtStart.BD ? BD_RATE_KB : DVD_RATE_KB) / 100);
            long phaseMs = taskKB * 1000 / rateKB;
            int steps = (int)Math.Max(STEPS, phaseMs / STEP_MS);
            int stepMs = (int)Math.Max(50, phaseMs / steps);
            ThreadStart work = delegate
            {
                bool cancelled = false;
                foreach (StartDiscTaskType phase in new StartDiscTaskType[] { StartDiscTaskType.kTaskRecord, StartDiscTaskType.kTaskVerify })
                {
                    if ((flags & phase) == 0 || cancelled)
                    {
                        continue;
                    }
                    for (int step = 1; step <= steps && !cancelled; step++)
                    {
                        if (context != null)
                        {
                            Thread.Sleep(stepMs);
                        }
                        cancelled = _Cancel;
                        TaskProgressPx progress = MakeProgress(phase, step, steps, taskKB, stepMs, speed);
                        Raise(context, delegate
                        {
                            CurrentPhase = phase;
                            if (OnProgress != null)
                            {
                                OnProgress(progress);
                            }
                        });
                    }
                }
                Raise(context, delegate
                {
                    drive.Owner = null;
                    if (UnlockWhenDone && drive.Lock)
                    {
                        drive.Lock = false;
                    }
                    if (!cancelled && EjectWhenDone)
                    {
                        drive.Eject(false);
                    }
                    CurrentPhase = StartDiscTaskType.kTaskNone;
                    if (!cancelled && completed != null)
                    {
                        completed();
                    }
                    TaskEventHandler done = cancelled ? OnCancelled : OnComplete;
                    if (done != null)
                    {
                        done();
                    }
                });
            };
            if (context == null)
            {
                work();
            }
            else
            {
                Thread worker = new Thread(work);
                worker.IsBackground = true;
                worker.Start();
            }
        }

        private TaskProgressPx MakeProgress(StartDiscTaskType phase, int step, int steps, long taskKB, int stepMs, int speed)
        {
            TaskProgressPx progress = new TaskProgressPx();
            progress.Phase = phase == StartDiscTaskType.kTaskVerify ? ProgressPhaseType.kProgressVerifying : ProgressPhaseType.kProgressRecording;
            progress.Percent = step * 100 / steps;
            progress.TotalKB = taskKB;
            progress.CurrentKB = taskKB * step / steps;
            progress.total = (int)(taskKB / 2);
            progress.Current = (int)(progress.CurrentKB / 2);
            progress.TargetSpeed = speed;
            progress.CurrentSpeed = speed;
            _SecondsLeft = (int)((long)(steps - step) * stepMs / 1000);
            progress.TimeLeft = _SecondsLeft;
            return progress;
        }

        private static void Raise(SynchronizationContext context, SendOrPostCallback callback)
        {
            if (context == null)
            {
                callback(null);
            }
            else
            {
                context.Send(callback, null);
            }
        }
    }

    public class RecordDiscTaskPx : DiscTaskPx, IRecordDiscTaskPx
    {
        public bool Burnproof { get; set; }
        public int CacheSize { get; set; }
        public int SpeedCD { get; set; }
        public int SpeedDVD { get; set; }
        public int SpeedBD { get; set; }
    }

    /// <summary>
    /// Erases or formats the disc in the drive; only a rewritable disc can be.
    /// </summary>
    public class ToolTaskPx : DiscTaskPx
    {
        /// <summary>
        /// Any disc in the drive will do; one that is not rewritable is refused after the check.
        /// </summary>
        internal override bool Accepts(DiscPx disc, long taskKB)
        {
            return disc.Valid;
        }

        internal override NeedMediaType MediaNeeded(long taskKB)
        {
            return NeedMediaType.NEED_MEDIA_ERASE;
        }

        public ProjectResultType Start(ToolTaskType type)
        {
            ProjectResultType result = CheckDrive(0);
            if (result == ProjectResultType.kSuccess && !drive.get_Disc(DiscInfoType.kDiscInfoCurrent).Erasable)
            {
                result = ProjectResultType.kErrIncompatibleMedia;
            }
            if (result == ProjectResultType.kSuccess)
            {
                DiscPx disc = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
                Run(StartDiscTaskType.kTaskRecord, disc.UsedKB + disc.FreeKB, delegate
                {
                    disc.Free += disc.Used;
                    disc.Used = 0;
                    disc.Blank = true;
                    disc.LogicalType = MediaLogicalType.MLT_Blank;
                    disc.Content = null;
                });
            }
            return result;
        }
    }
}
