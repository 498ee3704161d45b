/*
 * Holds the completion screen's result text and four flags that say which actions to offer, and
 * raises PropertyChanged from every setter so a bound view refreshes. The four static routed
 * commands belong to this type, and CommandTarget carries the element those commands are meant to
 * be sent to. All flags start false and Text starts empty, so no action is offered until a caller
 * turns it on.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;

namespace PelvaNia.Framework
{
	/// <summary>
    /// Object used to pass completion output text and available actions
    /// via property change notifications.
    /// </summary>
	public class CompleteInfo : INotifyPropertyChanged
	{
		public CompleteInfo()
		{
		}

		/// <summary>
		/// These command fields are static, so every instance and every view bound to one share the
		/// same four command objects.
		/// </summary>
		public static RoutedCommand DoneCommand = new RoutedCommand("DoneCommand", typeof(CompleteInfo));
		public static RoutedCommand MakeAnotherCommand = new RoutedCommand("MakeAnotherCommand", typeof(CompleteInfo));
		public static RoutedCommand DiscLabelerCommand = new RoutedCommand("DiscLabelerCommand", typeof(CompleteInfo));
		public static RoutedCommand SaveCommand = new RoutedCommand("SaveCommand", typeof(CompleteInfo));

		private bool _ShowDone = false;
		public bool ShowDone
		{
			get { return _ShowDone; }
			// Every setter here raises the event even when the new value equals the old one, so
			// each assignment refreshes its bindings.
			set { _ShowDone = value; NotifyPropertyChanged("ShowDone"); }
		}

		private bool _ShowMakeAnother = false;
		public bool ShowMakeAnother
		{
			get { return _ShowMakeAnother; }
			set { _ShowMakeAnother = value; NotifyPropertyChanged("ShowMakeAnother"); }
		}

		private bool _ShowDiscLabeler = false;
		public bool ShowDiscLabeler
		{
			get { return _ShowDiscLabeler; }
			set { _ShowDiscLabeler = value; NotifyPropertyChanged("ShowDiscLabeler"); }
		}

		private bool _ShowSave = false;
		public bool ShowSave
		{
			get { return _ShowSave; }
			set { _ShowSave = value; NotifyPropertyChanged("ShowSave"); }
		}
		
		/// <summary>
		/// Its backing field is declared further down and starts null.
		/// </summary>
		public UIElement CommandTarget
		{
			get { return _CommandTarget; }
			set { _CommandTarget = value; NotifyPropertyChanged("CommandTarget"); }
		}

		private string _Text = string.Empty;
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
        #endregion
        private UIElement _CommandTarget = null;
        /// <summary>
        /// With no subscriber attached nothing is raised, so values set before a view binds are
        /// only seen when the view first reads them.
        /// </summary>
        private void NotifyPropertyChanged(String strName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(strName));
            }
        }
	}
}
