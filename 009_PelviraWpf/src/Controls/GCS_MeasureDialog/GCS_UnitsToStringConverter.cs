/*
 * Turns a GCS_Units length unit into its localized display name and back for a WPF binding.
 * Convert maps millimeters, centimeters, decimeters and meters to resource strings, and
 * ConvertBack compares the text with the same four resources in that order. Failures are written
 * to the debug output, never thrown, and end in an empty string or eMillimeters.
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
    public class GCS_UnitsToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is GCS_Units)
            {
                GCS_Units unitValue = (GCS_Units)value;
                // Any value outside the four named members, such as an integer cast to the enum,
                // goes to the default branch, is logged and yields an empty string.
                switch (unitValue)
                {
                    case GCS_Units.eMillimeters:
                        return Talveria.Properties.Resources.Millimeters;
                    case GCS_Units.eCentimeters:
                        return Talveria.Properties.Resources.Centimeters;
                    case GCS_Units.eDecimeters:
                        return Talveria.Properties.Resources.Decimeters;
                    case GCS_Units.eMeters:
                        return Talveria.Properties.Resources.Meters;
                    default:
                        StringBuilder errStringBuilder = new StringBuilder("Error: cant convert MeasureUnits value to string." +
                            " MeasureUnits has unknown value. MeasureUnits value = \"");
                        // Enum.GetName returns null for a value with no member, so the log then
                        // shows an empty name between the quotes.
                        errStringBuilder.Append(Enum.GetName(typeof(GCS_Units), unitValue));
                        errStringBuilder.Append("\".");
                        McContext.DebugOutputMessage(errStringBuilder.ToString());
                        break;
                }
            }
            else
            {
                // A value of any other type is logged with its runtime type name and also yields
                // an empty string.
                StringBuilder errStringBuilder = new StringBuilder("Error: cant convert value to MeasureUnits. Value type = \"");
                errStringBuilder.Append(value.GetType().ToString());
                errStringBuilder.Append("\".");
                McContext.DebugOutputMessage(errStringBuilder.ToString());
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string unitValue = value as string;
            if (unitValue != null)
            {
                // Comparison is exact and case-sensitive against the current resource text, and
                // the first match wins, so every unit stays reachable only while the four resource
                // strings differ. For example, text equal to the Centimeters resource returns
                // eCentimeters.
                if (Talveria.Properties.Resources.Millimeters == unitValue)
                    return GCS_Units.eMillimeters;
                else if (Talveria.Properties.Resources.Centimeters == unitValue)
                    return GCS_Units.eCentimeters;
                else if (Talveria.Properties.Resources.Decimeters == unitValue)
                    return GCS_Units.eDecimeters;
                else if (Talveria.Properties.Resources.Meters == unitValue)
                    return GCS_Units.eMeters;
                else
                {
                    StringBuilder errStringBuilder = new StringBuilder("Error: cant convert string to MeasureUnits." +
                                                                       " String format is incorrect. String = \"");
                    errStringBuilder.Append(unitValue);
                    errStringBuilder.Append("\".");
                    McContext.DebugOutputMessage(errStringBuilder.ToString());
                }
            }
            else
            {
                StringBuilder errStringBuilder = new StringBuilder("Error: cant convert value to MeasureUnits." +
                                                                       " Value type is not string. Value type = \"");
                errStringBuilder.Append(value.GetType().ToString());
                errStringBuilder.Append("\".");
                McContext.DebugOutputMessage(errStringBuilder.ToString());
            }

            // Unmatched text and non-string input fall back to eMillimeters after logging, so the
            // bound source always gets a defined member.
            return GCS_Units.eMillimeters;
        }
    }
}
