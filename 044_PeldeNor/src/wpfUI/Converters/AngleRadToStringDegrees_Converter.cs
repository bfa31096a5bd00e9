/*
 * Formats an angle value as text for display and parses text back into a number, handing both
 * directions to UnitUtils.Ang2Str and UnitUtils.Str2Ang; PanelProperty_ViewModel picks it for the
 * value rows of an angle-type Mc3dConstraint.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Units;
using System;
using System.Globalization;
using System.Windows.Data;

namespace PeldeNor.wpfUI.Converters
{
    public class AngleRadToStringDegrees_Converter : IValueConverter
    {
        #region IValueConverter members ------------------------------------------------------

        /// <summary>
        /// Преобразует double в строку.
        /// </summary>
        /// <returns> Существует, если конвертация удалась.</returns>
        public object Convert(object value, Type targetType, object parameter,
          CultureInfo culture)
        {
            double fAngInRad = 0;
            if (value != null)
            {
                try
                {
                    fAngInRad = System.Convert.ToDouble(value); // Угол в Радианах
                }
                catch (Exception ex)
                {
                    // The conversion error is only logged; execution goes on with the angle 0.
                    McContext.DebugOutputMessage(ex);
                }
            }

            string strAng = string.Empty;
            UnitUtils.Ang2Str(fAngInRad, out strAng);
            return strAng;
        }

        /// <summary>
        /// Преобразует строку в double.
        /// </summary>
        /// <returns> Существует, если конвертация удалась.</returns>
        public object ConvertBack(object value, Type targetType, object parameter,
          CultureInfo culture)
        {
            double fAngInRad = 0;

            // A non-string value skips parsing and yields 0; for a string, the number Str2Ang
            // writes to its out parameter is returned.
            string strAng = value as string;
            if (strAng != null)
            {
                UnitUtils.Str2Ang(strAng, out fAngInRad);
            }
            return fAngInRad;
        }

        #endregion
    }
}
