/*
 * Shows a decimal precision, the count of digits after the point, as a zero pattern such as 0.00,
 * and reads such a pattern back into the count, for a WPF binding. Invalid input is logged to the
 * debug output and answered with an empty string or 0 instead of an exception.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

using Pelvira.AplicationServices;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
    public class PrecisionToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is int)
            {
                int precision = (int)value;
                if(precision >= 0)
                {
                    // The pattern always starts with one 0. For precision 3 the loop adds a point
                    // and three zeros, giving 0.000, while precision 0 gives just 0.
                    StringBuilder sb = new StringBuilder("0");
                    if (precision > 0)
                    {
                        sb.Append(".");
                        for (int i = 0; i < precision; i++)
                        {
                            sb.Append("0");
                        }
                    }
                    return sb.ToString();
                }
                else
                {
                    // A negative precision has no pattern, so it is logged and the method returns
                    // an empty string.
                    StringBuilder errStringBuilder = new StringBuilder("Error: cant convert precision to string." +
                        " DisplayPrecision is less than zero. DisplayPrecision value = \"");
                    errStringBuilder.Append(precision);
                    errStringBuilder.Append("\".");
                    McContext.DebugOutputMessage(errStringBuilder.ToString());
                }
            }
            else
            {
                StringBuilder errStringBuilder = new StringBuilder("Error: cant convert precision value to string." +
                        " DisplayPrecision value type is not integer. DisplayPrecision value type = \"");
                errStringBuilder.Append(value.GetType().ToString());
                errStringBuilder.Append("\".");
                McContext.DebugOutputMessage(errStringBuilder.ToString());
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strValue = value as string;
            if(strValue != null)
            {
                if (strValue == "0")
                    return 0;
                // Whitespace and then leading and trailing 0 characters are trimmed. For example,
                // 0.000 becomes a lone point, and the count is taken from the original text as 5 -
                // 2 = 3.
                string processedValue = strValue.Trim();
                processedValue = processedValue.Trim('0');
                // The point is a literal dot, not the culture separator. Text that does not reduce
                // to a lone point, such as 1.00, 0,00 or an empty string, is logged and returns 0.
                if(processedValue == ".")
                    return strValue.Length - 2; 
                else
                {
                    StringBuilder errStringBuilder = new StringBuilder("Error: cant convert string to precision." +
                                                                       " String format is incorrect. String = \"");
                    errStringBuilder.Append(strValue);
                    errStringBuilder.Append("\".");
                    McContext.DebugOutputMessage(errStringBuilder.ToString());
                }
            }
            else
            {
                StringBuilder errStringBuilder = new StringBuilder("Error: cant convert value to precision." +
                                                                       " Value type is not string. Value type = \"");
                errStringBuilder.Append(value.GetType().ToString());
                errStringBuilder.Append("\".");
                McContext.DebugOutputMessage(errStringBuilder.ToString());
            }

            // Every failure path ends here with precision 0.
            return 0;
        }
    }
}
