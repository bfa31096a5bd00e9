using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

using Pelvira.AplicationServices;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
    /// <summary>
    /// Класс-конвертор для отображения значения типа double в текстовом формате
    /// </summary>
    public class DoubleToStringConverter : IValueConverter
    {
        /// <summary>
        /// Конвертация в строку со значением double
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Formats with the application culture rather than the binding's culture argument.
            if (value is double)
                return ((double)value).ToString(McContext.GetCulture());
            StringBuilder errStringBuilder = new StringBuilder("Error: cant convert value to string." +
                                                               " Value is not double. Value type = \"");
            // A null value throws here, because GetType is called on it.
            errStringBuilder.Append(value.GetType().ToString());
            errStringBuilder.Append("\".");
            McContext.DebugOutputMessage(errStringBuilder.ToString());

            return string.Empty;
        }

        /// <summary>
        /// Конвертация из строки в double
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strValue = value as string;
            if (strValue != null)
            {
                try
                {
                    // Dots become the current culture's decimal separator, so "1.5" parses as 1.5
                    // whatever that separator is; the current culture decides the parse.
                    return System.Convert.ToDouble(strValue.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
                }
                catch (Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                    // Unparsable text becomes 0 and is only logged.
                    return 0d;
                }
            }
            else
            {
                StringBuilder errStringBuilder = new StringBuilder("Error: cant convert value to double." +
                                                               " Value is not String. Value type = \"");
                errStringBuilder.Append(value.GetType().ToString());
                errStringBuilder.Append("\".");
                McContext.DebugOutputMessage(errStringBuilder.ToString());

                return 0d;
            }
        }
    }
}
