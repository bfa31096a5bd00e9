/*
 * One-way converter that shows a GCS_UnitsDegree member as its exponent digit, 2, 3 or 4. An
 * undefined member gives an empty string, a value of any other type passes through unchanged, and
 * ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using Pelvira.AplicationServices;
using Pelvira.Wpf.Controls;
using Pelvira.Wpf.Controls.GCS_MeasureDialog;
using System.Windows.Data;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
    public class UnitsDegreeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is GCS_UnitsDegree)
            {
                GCS_UnitsDegree degreeNumber = (GCS_UnitsDegree)value;
                switch (degreeNumber)
                {
                    case GCS_UnitsDegree.eDegree2:
                        return "2";
                    case GCS_UnitsDegree.eDegree3:
                        return "3";
                    case GCS_UnitsDegree.eDegree4:
                        return "4";
                    default:
                        return string.Empty;
                }
            }
            // Non-enum values, including null, are returned as they are, so the binding displays
            // them by its own rules.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
