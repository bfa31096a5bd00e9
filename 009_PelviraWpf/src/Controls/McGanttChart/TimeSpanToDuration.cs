/*
 * Formats a non-negative TimeSpan as duration text made of days, hours and minutes, each followed
 * by a short unit name from the resources. Parts equal to zero are left out. ConvertBack always
 * returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelvira.AplicationServices;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    public class TimeSpanToDuration : IValueConverter
    {
        /// <summary>
        /// Converts TimeSpan 5D0H20m to 5d. 20m(Англ) or 5 д. 20 м.(Рус)
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TimeSpan)
            {
                McContext.GetCulture();
                TimeSpan timeSpan = (TimeSpan)value;
                // A negative span produces null, so nothing is shown for it.
                if (timeSpan < TimeSpan.Zero)
                    return null;
                // For example, 5 days, 0 hours and 20 minutes gives "5 <day>. 20 <minute>. " with
                // a trailing space. A span under one minute gives an empty string, and seconds are
                // always dropped.
                string timeString = string.Empty;
                if (timeSpan.Days > 0)
                    timeString = timeSpan.Days.ToString("") + " " + McGanttChartResources.McGanttChart_ShortDay + ". ";
                if (timeSpan.Hours > 0)
                    timeString = timeString + timeSpan.Hours + " " + McGanttChartResources.McGanttChart_ShortHour + ". ";
                if (timeSpan.Minutes > 0)
                    timeString = timeString + timeSpan.Minutes + " " + McGanttChartResources.McGanttChart_ShortMinute + ". ";

                return timeString;
            }
            // Any value that is not a TimeSpan, including null, also gives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
