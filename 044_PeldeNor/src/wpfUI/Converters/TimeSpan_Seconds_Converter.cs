/*
 * Lets a binding show a TimeSpan as a number of seconds and edit it back.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;


namespace PeldeNor.wpfUI.Converters
{
    [ValueConversion(typeof(TimeSpan), typeof(double))]
    public class TimeSpan_Seconds_Converter : IValueConverter
    {
        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if (value is TimeSpan)
            {
                TimeSpan ts = (TimeSpan)value;
                return ts.TotalSeconds;
            }
            // Anything other than a TimeSpan, including null, is shown as 0 seconds.
            return 0.0;
        }

        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            double seconds = 0.0;
            // Fractions are kept, so 90.5 becomes 1 minute 30.5 seconds; input that
            // ConvertToDouble rejects gives TimeSpan.Zero.
            if (AnimationApp.AnimationUtils.ConvertToDouble(value, out seconds))
            {
                return TimeSpan.FromSeconds(seconds);
            }
            return TimeSpan.Zero;
        }
    }
}
