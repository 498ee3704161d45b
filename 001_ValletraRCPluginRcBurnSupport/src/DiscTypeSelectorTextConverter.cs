using System;
using System.Windows.Data;

namespace Valletra.RCPlugin.RcBurnSupport
{
    /// <summary>
    /// Gives the text of the disc type button from a disc category's display name.
    /// </summary>
    public class DiscTypeSelectorTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value as string ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("ConvertBack should never be called.");
        }
    }
}
