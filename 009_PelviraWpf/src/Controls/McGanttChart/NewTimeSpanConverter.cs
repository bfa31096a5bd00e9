using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>
    /// Converter to convert a TimeSpan to String with two TimeSpan to make correct "From" "To" values
    /// </summary>
    public class NewTimeSpanConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the first ("From") or the second ("To") TimeSpan value to a string in the form hours:minutes
        /// Parameter: "From" or "To"
        /// Returns "-" if the second value is not later than the first
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2 && values[0] is TimeSpan && values[1] is TimeSpan && parameter is string)
            {
                TimeSpan timeSpanFirst = (TimeSpan)values[0];
                TimeSpan timeSpanSecond = (TimeSpan)values[1];
                // сравнивам валидность времен
                // если начало работы меньше конца, то пакаэть
                // иначе показывай тире
                if (timeSpanSecond - timeSpanFirst > TimeSpan.Zero)
                {
                    string param = parameter as string;
                    if (string.CompareOrdinal(param, "From") == 0)
                    {
                        // Days are counted as hours, so a finish past midnight such as 1 day 1 h
                        // reads "25:00".
                        return ((timeSpanFirst.Days * 24) + timeSpanFirst.Hours).ToString("00") + ":" + timeSpanFirst.Minutes.ToString("00");
                    }
                    if (string.CompareOrdinal(param, "To") == 0)
                    {
                        return ((timeSpanSecond.Days * 24) + timeSpanSecond.Hours).ToString("00") + ":" + timeSpanSecond.Minutes.ToString("00");
                    }
                }
                else
                {
                    return "-";
                }
                // A valid pair with a parameter other than "From" or "To" yields null.
                return null;
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; edits made through this converter do not reach the source.
            return null;
        }
    }
}
