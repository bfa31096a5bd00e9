/*
 * Turns a scale factor into a percentage string for display and parses such strings back, reading
 * numbers through AnimationUtils.ConvertToDouble.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows;

using PeldeNor.AnimationApp;

namespace PeldeNor.wpfUI.Converters
{
    public class ScaleToString_Converter : IValueConverter
    {
        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Unreadable values fall back to 1.0, shown as 100%.
            double dblScale = 1.0;

            // окрость просмотра в процентах
            double scalePercentes = 100.0;
            double dblVal = 0;
            if (AnimationUtils.ConvertToDouble(value, out dblVal))
                dblScale = dblVal;

            scalePercentes *= dblScale;
            // Uses the current thread culture, not the culture argument, so the separator may be
            // '.' or ','.
            string scaleStr = string.Format("{0:F2}", scalePercentes);

            // убираем лишнее после разделителя ,/.
            if (scaleStr.Contains(".") || scaleStr.Contains(","))
            {
                scaleStr = scaleStr.TrimEnd('0');
                scaleStr = scaleStr.TrimEnd('.');
                scaleStr = scaleStr.TrimEnd(',');
            }

            scaleStr += "%";
            return scaleStr;
        }

        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // A null, empty or unparsable string yields 1.0; "150%" becomes 150, then 1.5.
            double dblScale = 1.0;

            string valStr = string.Empty;
            if(value is string)
                valStr = (string)value;

            if (!string.IsNullOrEmpty(valStr))
            {
                // окрость просмотра в процентах
                valStr = valStr.TrimEnd('%');

                double doubleVal = 0.0;
                if (AnimationUtils.ConvertToDouble(valStr, out doubleVal))
                {
                    dblScale = doubleVal;
                    dblScale /= 100.0;
                }
            }
            // Results that FLT flags against 1.0 are replaced by 1.0.
            if ( Pelvira.Util.FLT(dblScale, 1.0) )
                dblScale = 1.0;

            return dblScale;
        }
    }
}
