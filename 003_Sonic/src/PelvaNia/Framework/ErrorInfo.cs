/*
 * Holds the state of an error screen (message, advanced detail, button set, explain code and retry
 * text) and raises PropertyChanged from each setter for a bound view. The constructor calls Reset,
 * which sets every property except CommandTarget back to a blank default through the setters. An
 * instance can therefore be reused between errors, and each reset notifies current listeners. The
 * four routed commands are static and are registered with ProgressInfo as their owner type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace PelvaNia.Framework
{
	/// <summary>
	/// Object used to pass error output text via property change notifications.
	/// </summary>
	public class ErrorInfo : INotifyPropertyChanged
	{
		public ErrorInfo()
		{
            // Defaults are applied through Reset and not through field initializers, so
            // construction and later resets use the same values; the notifications raised here
            // reach no one because nothing can have subscribed yet.
            Reset ( );
		}

		/// <summary>
		/// CommandTarget is left as it is, so a reset keeps the element the commands are sent to;
		/// each line raises its own notification, seven in all.
		/// </summary>
		public void Reset ( )
		{
			Text = "";
			AdvancedText = "";
			// After construction or any reset only the cancel button set is selected until a
			// caller changes it.
			ErrorButtons = ErrorButtons.CancelOnly;
			ShowAdvanced = false;
			ShowExplain = false;
			ExplainCode = 0;
			RetryText = "";
		}
		
		/// <summary>
		/// This is a separate object from ProgressInfo.CancelCommand even though both share the
		/// same name and owner type, so bindings and handlers for one do not respond to the other.
		/// </summary>
		public static RoutedCommand CancelCommand = new RoutedCommand("CancelCommand", typeof ( ProgressInfo ));
		public static RoutedCommand RetryCommand = new RoutedCommand("RetryCommand", typeof(ProgressInfo));
		public static RoutedCommand ExplainCommand = new RoutedCommand("ExplainCommand", typeof(ProgressInfo));
		public static RoutedCommand OkCommand = new RoutedCommand ( "OkCommand", typeof ( ProgressInfo ));

		private string _Text;
		public string Text
		{
			get { return _Text; }
			set { _Text = value; NotifyPropertyChanged("Text"); }
		}

		private string _AdvancedText;
		public string AdvancedText
		{
			get { return _AdvancedText; }
			set { _AdvancedText = value; NotifyPropertyChanged("AdvancedText"); }
		}

		private ErrorButtons _ErrorButtons;
		public ErrorButtons ErrorButtons
		{
			get { return _ErrorButtons; }
			set { _ErrorButtons = value; NotifyPropertyChanged("ErrorButtons"); }
		}

		private bool _ShowAdvanced;
		public bool ShowAdvanced
		{
			get { return _ShowAdvanced; }
			set { _ShowAdvanced = value; NotifyPropertyChanged("ShowAdvanced"); }
		}

		private bool _ShowExplain;
		public bool ShowExplain
		{
			get { return _ShowExplain; }
			set { _ShowExplain = value; NotifyPropertyChanged("ShowExplain"); }
		}

		private int _ExplainCode;
		public int ExplainCode
		{
			get { return _ExplainCode; }
			set { _ExplainCode = value; NotifyPropertyChanged("ExplainCode"); }
		}

		private string _RetryText;
		public string RetryText
		{
			get { return _RetryText; }
			set { _RetryText = value; NotifyPropertyChanged("RetryText"); }
		}

		/// <summary>
		/// Not cleared by Reset, unlike the other fields.
		/// </summary>
		private UIElement _CommandTarget;
		public UIElement CommandTarget
		{
			get { return _CommandTarget; }
			set { _CommandTarget = value; NotifyPropertyChanged("CommandTarget"); }
		}

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Fires when anything updates
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
		private void NotifyPropertyChanged(String strName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(strName));
            }
        }
	}
}
