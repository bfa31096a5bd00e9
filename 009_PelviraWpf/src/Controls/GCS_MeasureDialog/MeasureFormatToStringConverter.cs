/*
 * Converts a MeasureFormat value to its localized display name and back for a WPF binding,
 * covering eDecimal and eScientific. Both directions use the same two resource strings, so text
 * produced by Convert maps back to the member it came from. Input that cannot be mapped is written
 * to the debug output rather than thrown.
 */
using System;
using System.Globalization;
using Pelvira.AplicationServices;
using Pelvira.Wpf.Controls;
using Pelvira.Wpf.Controls.GCS_MeasureDialog;
using System.Text;
using System.Windows.Data;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
    public class MeasureFormatToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is MeasureFormat)
            {
                MeasureFormat measureFormat = (MeasureFormat)value;
                // Any other value, such as an integer cast to MeasureFormat, is logged and yields
                // an empty string.
                switch (measureFormat)
                {
                    case MeasureFormat.eDecimal:
                        return Talveria.Properties.Resources.Decimal;
                    case MeasureFormat.eScientific:
                        return Talveria.Properties.Resources.Scientific;
                    default:
                        StringBuilder errStringBuilder = new StringBuilder("Error: cant convert MeasureFormat value to string." +
                            " MeasureFormat has unknown value. MeasureFormat value = \"");
                        // Enum.GetName returns null for an undefined value, so the logged name is
                        // then blank.
                        errStringBuilder.Append(Enum.GetName(typeof(MeasureFormat), measureFormat));
                        errStringBuilder.Append("\".");
                        McContext.DebugOutputMessage(errStringBuilder.ToString());
                        break;
                }
            }
            else
            {
                // A value of any other type is logged with its runtime type name and also gives an
                // empty string.
                StringBuilder errStringBuilder = new StringBuilder("Error: cant convert value to MeasureFormat. Value type = \"");
                errStringBuilder.Append(value.GetType().ToString());
                errStringBuilder.Append("\".");
                McContext.DebugOutputMessage(errStringBuilder.ToString());
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string measureFormat = value as string;
            if (measureFormat != null)
            {
                // The text must equal the resource string exactly, case included. For example, the
                // Scientific resource text returns eScientific, while the same word in a different
                // case is logged as incorrect.
                if (Talveria.Properties.Resources.Decimal == measureFormat)
                    return MeasureFormat.eDecimal;
                else if (Talveria.Properties.Resources.Scientific == measureFormat)
                    return MeasureFormat.eScientific;
                else
                {
                    StringBuilder errStringBuilder = new StringBuilder("Error: cant convert string to MeasureFormat." +
                                                                       " String format is incorrect. String = \"");
                    errStringBuilder.Append(measureFormat);
                    errStringBuilder.Append("\".");
                    McContext.DebugOutputMessage(errStringBuilder.ToString());
                }
            }
            else
            {
                StringBuilder errStringBuilder = new StringBuilder("Error: cant convert value to MeasureFormat." +
                                                                   " Value type is not string. Value type = \"");
                errStringBuilder.Append(value.GetType().ToString());
                errStringBuilder.Append("\".");
                McContext.DebugOutputMessage(errStringBuilder.ToString());
            }

            // After logging, unmatched text and non-string input both return the boxed int 0 to
            // the binding.
            return 0;
        }
    }
}
