/*
 * Turns a GCS_MassUnits value into its localized display name and back for a WPF binding. Convert
 * picks a resource string for each enum member, and ConvertBack matches the text against the same
 * resources. Any case that cannot be mapped is written to the debug output instead of being
 * thrown, so a bad value never breaks the binding.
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
    public class GCS_MassUnitsToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is GCS_MassUnits)
            {
                GCS_MassUnits unitValue = (GCS_MassUnits)value;
                // Only eKilogram and eTon have names; any other value, such as an integer cast to
                // the enum, falls to the default branch and ends as an empty string.
                switch (unitValue)
                {
                    case GCS_MassUnits.eKilogram:
                        return Talveria.Properties.Resources.Kilogram;
                    case GCS_MassUnits.eTon:
                        return Talveria.Properties.Resources.Ton;
                    default:
                        StringBuilder errStringBuilder = new StringBuilder("Error: cant convert MassUnits value to string." +
                            " MassUnits has unknown value. MassUnits value = \"");
                        // Enum.GetName returns null for a value that has no enum member, and
                        // appending null adds nothing, so the logged name is then blank.
                        errStringBuilder.Append(Enum.GetName(typeof(GCS_MassUnits), unitValue));
                        errStringBuilder.Append("\".");
                        McContext.DebugOutputMessage(errStringBuilder.ToString());
                        break;
                }
            }
            else
            {
                // A value of any other type is logged with its runtime type name and also yields
                // an empty string.
                StringBuilder errStringBuilder = new StringBuilder("Error: cant convert value to MassUnits. Value type = \"");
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
                // Matching is exact, case-sensitive string equality against the current resource
                // text, so only strings produced by Convert round-trip. The round trip also relies
                // on the two resource strings being different.
                if (Talveria.Properties.Resources.Kilogram == unitValue)
                    return GCS_MassUnits.eKilogram;
                else if (Talveria.Properties.Resources.Ton == unitValue)
                    return GCS_MassUnits.eTon;
                else
                {
                    StringBuilder errStringBuilder = new StringBuilder("Error: cant convert string to MassUnits." +
                                                                       " String format is incorrect. String = \"");
                    errStringBuilder.Append(unitValue);
                    errStringBuilder.Append("\".");
                    McContext.DebugOutputMessage(errStringBuilder.ToString());
                }
            }
            else
            {
                StringBuilder errStringBuilder = new StringBuilder("Error: cant convert value to MassUnits." +
                                                                       " Value type is not string. Value type = \"");
                errStringBuilder.Append(value.GetType().ToString());
                errStringBuilder.Append("\".");
                McContext.DebugOutputMessage(errStringBuilder.ToString());
            }

            // Unmatched text and non-string input both fall back to eKilogram after logging, so
            // the bound source always receives a defined member.
            return GCS_MassUnits.eKilogram;
        }
    }
}
