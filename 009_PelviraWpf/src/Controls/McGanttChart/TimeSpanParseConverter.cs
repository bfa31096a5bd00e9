using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>
    /// Converter to convert a TimeSpan to String
    /// </summary>
    public class TimeSpanParseConverter : IValueConverter
    {
        /// <summary>
        /// Converts a TimeSpan value to a string in the form hours:minutes,
        /// where days are counted as hours
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TimeSpan)
            {
                TimeSpan span = (TimeSpan)value;
                // Days are folded into hours so spans over a day stay readable, e.g. 1 day 2 h 5
                // min gives "26:05"; seconds are dropped and negative spans give minus signs in
                // both parts.
                return ((span.Days * 24) + span.Hours).ToString("00") + ":" + span.Minutes.ToString("00");
            }
            return value;
        }

        /// <summary>
        /// Converts a value to a TimeSpan
        /// if we have digits only ("12", "1230", "1800", "0115") we will parse with custom code,
        /// where up to two digits are hours and 2400 or more gives the maximum time
        /// otherwise using standart TimeSpanParser ("24:00" is read as one day)
        /// if nothing could be parsed, Binding.DoNothing is returned
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TimeSpan minDate = TimeSpan.MinValue;
            string time = value as string;
            if (!string.IsNullOrEmpty(time))
            {
                // One or two digits mean whole hours: "9" becomes "900" and then 9:00, "12"
                // becomes "1200" and then 12:00.
                if (time.Length <= 2)
                {
                    time += "00";
                }

                int timeInt;
                if (Int32.TryParse(time, out timeInt))
                {
                    // Any number of 2400 or more maps to TimePeriod.MaxTime instead of a day or
                    // more of hours.
                    if (timeInt >= 2400)
                        minDate = TimePeriod.MaxTime;
                    else minDate = new TimeSpan(timeInt / 100, timeInt % 100, 0);
                }
                else
                {
                    // TimeSpan.TryParse rejects "24:00", so it is rewritten as one day; on failure
                    // the out value is TimeSpan.Zero, so it is reset to MinValue and unparsable
                    // text yields DoNothing.
                    if (!TimeSpan.TryParse(time == "24:00" ? "1.00:00" : time, out minDate))
                        minDate = TimeSpan.MinValue;
                }
            }
            // MinValue marks that nothing was read, as with null or empty input, and the bound
            // source is then left unchanged.
            return minDate != TimeSpan.MinValue ? minDate : Binding.DoNothing;
        }
    }
}
