/*
 * One-way converter that hands a binding the runtime System.Type of the bound value, so markup can
 * bind to the type or compare against it; ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
    public class InstanceTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.GetType();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
