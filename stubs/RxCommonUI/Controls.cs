// Stand-in for the maker's common UI library RxCommonUI: the title bar of its borderless windows and
// its date picker, handed on to WPF.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Valletra.WPF.Windows.Controls
{
    /// <summary>
    /// A strip that moves its window when dragged.
    /// </summary>
    public class TitleBar : System.Windows.Controls.Border
    {
        public TitleBar()
        {
            Background = Brushes.Transparent;
            MinHeight = 24;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.DragMove();
            }
        }
    }
}

namespace Valletra.WPF.Windows.Controls.Date
{
    /// <summary>
    /// WPF's date picker, with the chosen date as Value.
    /// </summary>
    public class DatePicker : System.Windows.Controls.DatePicker
    {
        public DateTime? Value
        {
            get { return SelectedDate; }
            set { SelectedDate = value; }
        }
    }
}
