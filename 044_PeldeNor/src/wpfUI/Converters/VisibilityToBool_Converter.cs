/*
 * Maps a number to a bool, or null, and maps a bool back to 1.0 or 0.0.
 */
using System;
using System.Windows.Data;

using Pelvira;
using Pelvira.AplicationServices;

namespace PeldeNor.wpfUI.Converters
{
    public class VisibilityToBool_Converter : IValueConverter
    {
        public object Convert ( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            double doubleVal = 0.0;
            // Null or unconvertible values stay 0.0; conversion errors are logged through
            // McContext, not thrown.
            if (value != null)
            {
                try
                {
                    doubleVal = System.Convert.ToDouble(value);
                }
                catch (Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                }
            }

            if (Pelvira.Util.FGE(doubleVal, 1))
                return true;
            else if (Pelvira.Util.FLE(doubleVal, 0))
                return false;
            // Values that fail both the FGE check against 1 and the FLE check against 0 return
            // null.
            return null;
        }

        public object ConvertBack ( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // Only false gives 0.0; true and non-bool values give 1.0.
            double doubleVal = 1.0;
            if (value is bool)
            {
                if ((bool)value == false)
                    doubleVal = 0.0;
            }
            return doubleVal;
        }
    }
}
