// Stand-in for the recording engine RCEngineLib: disc tasks. A started task records nothing; it reports
// progress worked out from the task's size, then completion.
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
        /// <summary>16x DVD, in KB a second.</summary>
        private const int RATE_KB = 22160;
        private const int SPEED = 1600;
        private const int STEPS = 20;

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
        /// Checks the drive and its disc for a task of this many KB; kSuccess when it may run.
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
            while (!disc.Valid || !(disc.Blank || disc.Erasable))
            {
                bool cancelInsert = true;
                if (OnInsertMedia != null)
                {
                    OnInsertMedia(drive, mediaType, out cancelInsert);
                }
                if (cancelInsert)
                {
                    return ProjectResultType.kErrInsertMediaCancelled;
                }
                disc = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
            }
            return ProjectResultType.kSuccess;
        }

        /// <summary>
        /// Runs the phases the flags ask for over taskKB. Events come on the starting thread's
        /// synchronization context, from a worker thread that paces the steps; without a context
        /// the steps run at once on the calling thread.
        /// </summary>
        internal void Run(StartDiscTaskType flags, long taskKB, TaskEventHandler completed)
        {
            _Cancel = false;
            DiscAtStart = drive.get_Disc(DiscInfoType.kDiscInfoCurrent);
            drive.Owner = this;
            SynchronizationContext context = SynchronizationContext.Current;
            int stepMs = (int)Math.Min(500, Math.Max(50, taskKB * 1000 / RATE_KB / STEPS));
            ThreadStart work = delegate
            {
                bool cancelled = false;
                foreach (StartDiscTaskType phase in new StartDiscTaskType[] { StartDiscTaskType.kTaskRecord, StartDiscTaskType.kTaskVerify })
                {
                    if ((flags & phase) == 0 || cancelled)
                    {
                        continue;
                    }
                    for (int step = 1; step <= STEPS && !cancelled; step++)
                    {
                        if (context != null)
                        {
                            Thread.Sleep(stepMs);
                        }
                        cancelled = _Cancel;
                        TaskProgressPx progress = MakeProgress(phase, step, taskKB, stepMs);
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
                    if (UnlockWhenDone)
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

        private TaskProgressPx MakeProgress(StartDiscTaskType phase, int step, long taskKB, int stepMs)
        {
            TaskProgressPx progress = new TaskProgressPx();
            progress.Phase = phase == StartDiscTaskType.kTaskVerify ? ProgressPhaseType.kProgressVerifying : ProgressPhaseType.kProgressRecording;
            progress.Percent = step * 100 / STEPS;
            progress.TotalKB = taskKB;
            progress.CurrentKB = taskKB * step / STEPS;
            progress.total = (int)(taskKB / 2);
            progress.Current = (int)(progress.CurrentKB / 2);
            progress.TargetSpeed = SPEED;
            progress.CurrentSpeed = SPEED;
            _SecondsLeft = (STEPS - step) * stepMs / 1000;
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
                });
            }
            return result;
        }
    }
}
