/*
 * One-way converter that yields true for a null or empty string. Because the value is read with
 * as, any non-string value, for example the integer 5, also yields true. ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
    public class IsNullOrEmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value as string))
                return true;
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
