/*
 * Carries burn progress (status text, drive, percent, seconds left, and current and target speeds)
 * to a bound dialog through PropertyChanged. It also defines two small argument classes and the
 * routed commands shared between the shell and the plugins. The speed setters also notify the
 * derived SpeedRatio and speed text properties, because those have no setters to raise their own
 * changes. PluginCommands.QueryClose sends QueryCloseCommand to each active task UI in turn and
 * stops at the first one that refuses or is busy.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;

namespace PelvaNia.Framework
{
    /// <summary>
    /// Object used to pass progress output text to the burn dialog
    /// via property change notifications.
    /// </summary>
	public class ProgressInfo : INotifyPropertyChanged
	{
		public ProgressInfo()
		{
		}

		/// <summary>
		/// Cancel is enabled from the start; a caller must set IsCancelEnabled to false for stages
		/// that cannot be interrupted.
		/// </summary>
		public static RoutedCommand CancelCommand = new RoutedCommand("CancelCommand", typeof(ProgressInfo));
		private bool _IsCancelEnabled = true;
		public bool IsCancelEnabled
		{
			get { return _IsCancelEnabled; }
			set { _IsCancelEnabled = value; NotifyPropertyChanged("IsCancelEnabled"); }
		}

		public UIElement CommandTarget
		{
			get { return _CommandTarget; }
			set { _CommandTarget = value; NotifyPropertyChanged("CommandTarget"); }
		}

		public string DriveText
		{
			get { return _DriveText; }
			set { _DriveText = value; NotifyPropertyChanged("DriveText"); }
		}

		public double SpeedRatio
		{
			get
			{
				// A target of zero or less returns 0 instead of dividing, which avoids infinity or
				// NaN; for example, a current speed of 800 against a target of 1600 gives 0.5.
				if (TargetSpeed <= 0)
					return 0;

				return CurrentSpeed / TargetSpeed;
			}
		}

		/// <summary>
		/// Speeds are held in hundredths of "x", so 1600 shows as "16.00x", 1234 as "12.34x" and
		/// 805 as "8.05x"; zero shows as empty.
		/// </summary>
		public string CurrentSpeedText
		{
			get
			{
				// Only exactly zero is blanked; the int casts drop any fraction below a hundredth,
				// so 1234.9 has an integer part of 12, a remainder of 34, and shows as "12.34x".
				if (_CurrentSpeed == 0)
					return "";
				else
					return string.Format("{0:D}.{1:D2}x", (int)(_CurrentSpeed/100), (int)(_CurrentSpeed%100));
			}
		}

		public string TargetSpeedText
		{
			get
			{
				// Uses the same hundredths formatting as CurrentSpeedText, applied to the target
				// speed.
				if (_TargetSpeed == 0)
					return "";
				else
					return string.Format("{0:D}.{1:D2}x", (int)(_TargetSpeed / 100), (int)(_TargetSpeed % 100));
			}
		}

		public double CurrentSpeed
		{
			get { return _CurrentSpeed; }
			set
			{
				_CurrentSpeed = value;
				// SpeedRatio depends on both speeds, so each speed setter raises it; a view
				// showing the ratio would go stale if one of these lines were dropped.
				NotifyPropertyChanged("SpeedRatio");
				NotifyPropertyChanged("CurrentSpeed");
				NotifyPropertyChanged("CurrentSpeedText");
			}
		}

		public double TargetSpeed
		{
			get { return _TargetSpeed; }
			set
			{
				_TargetSpeed = value;
				NotifyPropertyChanged("SpeedRatio");
				NotifyPropertyChanged("TargetSpeed");
				NotifyPropertyChanged("TargetSpeedText");
			}
		}

		public string AdditionalText
		{
			get { return _AdditionalText; }
			set { _AdditionalText = value; NotifyPropertyChanged("AdditionalText"); }
		}

		/// <summary>
		/// The value is passed through as given, with no clamping to a 0 to 100 range.
		/// </summary>
		public int Percent
		{
			get { return _Percent; }
			set { _Percent = value; NotifyPropertyChanged("Percent"); }
		}

		public int SecondsLeft
		{
			get { return _SecondsLeft; }
			set { _SecondsLeft = value; NotifyPropertyChanged("SecondsLeft"); }
		}

		public string Text
		{
			get { return _Text; }
			set { _Text = value; NotifyPropertyChanged("Text"); }
		}

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Fires when anything updates
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// These backing fields sit inside the region next to the event; the two speed fields start
        /// at 0, so both speed texts start empty and SpeedRatio starts at 0.
        /// </summary>
        private string _AdditionalText;
        private int _Percent;
        private int _SecondsLeft;
        private double _CurrentSpeed = 0.0;
        private double _TargetSpeed = 0.0;
        private string _Text;
        private UIElement _CommandTarget = null;
        private string _DriveText;
        private void NotifyPropertyChanged(String strName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(strName));
            }
        }
        #endregion
	}




	/// <summary>
	///	Arguments used to query the active plugins whether they can close.
	/// </summary>
	public class QueryCloseArgs
	{
		/// <summary>
		/// ShowMessage is fixed at construction and is read-only afterwards; CanClose starts false
		/// until the caller sets it.
		/// </summary>
		public QueryCloseArgs(bool showMessage)
		{
			_ShowMessage = showMessage;
		}
		private bool _CanClose;
		public bool CanClose
		{
			get { return _CanClose; }
			set { _CanClose = value; }
		}
		private bool _ShowMessage;
		public bool ShowMessage
		{
			get { return _ShowMessage; }
		}
	}

	/// <summary>
	/// Arguments for the help command.
	/// </summary>
	public class HelpArgs
	{
		public HelpArgs()
		{
			// Handled starts false; a help handler sets it to tell the sender that the request was
			// dealt with.
			_Handled = false;
		}
		private bool _Handled;
		public bool Handled
		{
			get { return _Handled; }
			set { _Handled = value; }
		}
	}

    /// <summary>
    /// Commands shared between the shell and the plugins.
    /// </summary>
	public class PluginCommands
	{
		/// <summary>
		/// Returns true only if every active task UI lets the command keep CanClose true and none
		/// is busy; an empty active list returns true.
		/// </summary>
		public static bool QueryClose(bool showMessage)
		{
			QueryCloseArgs qca = new QueryCloseArgs(showMessage);
			qca.CanClose = true;

			foreach (RcTaskUI taskUi in Sonic.PluginFramework.PluginMgr.Current.ActiveTaskUIList)
			{
				// Runs the command with the shared args as parameter and the task UI as target, so
				// the handler for that UI can clear CanClose on the same object that this loop
				// reads.
				PluginCommands.QueryCloseCommand.Execute(qca, taskUi);
				if (!qca.CanClose)
					break;
				// A busy UI blocks closing even when its handler left CanClose true.
				if (taskUi.Busy)
				{
					qca.CanClose = false;
					break;
				}
			}

			return qca.CanClose;
		}

		public static RoutedCommand QueryCloseCommand = new RoutedCommand("QueryCloseCommand", typeof(PluginCommands));
		public static RoutedCommand HelpCommand = new RoutedCommand("HelpCommand", typeof(PluginCommands));
		public static RoutedCommand TutoralCommand = new RoutedCommand("TutoralCommand", typeof(PluginCommands));
		public static RoutedCommand PreActivateCommand = new RoutedCommand("PreActivateCommand", typeof(PluginCommands));
		public static RoutedCommand ActivateCommand = new RoutedCommand("ActivateCommand", typeof(PluginCommands));
		public static RoutedCommand DeactivateCommand = new RoutedCommand("DeactivateCommand", typeof(PluginCommands));

	}




}
