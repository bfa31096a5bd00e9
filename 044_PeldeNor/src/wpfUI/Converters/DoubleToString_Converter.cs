/*
 * Formats a linear value as text for display and parses text back into a number, handing both
 * directions to UnitUtils.Lin2Str and UnitUtils.Str2Lin; PanelProperty_ViewModel uses it as the
 * fallback for double-valued rows.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelvira.Units;
using Pelvira;
using Pelvira.AplicationServices;

namespace PeldeNor.wpfUI.Converters
{
    public class DoubleToString_Converter : IValueConverter
    {
        #region IValueConverter members ------------------------------------------------------

        /// <summary>
        /// Преобразует число с плавающей точкой в строку.
        /// </summary>
        /// <returns> Существует, если конвертация удалась.</returns>
        public object Convert(object value, Type targetType, object parameter,
          CultureInfo culture)
        {
            // Null or an unconvertible value leaves 0, which is then formatted, so the target
            // still receives a string.
            double fLen = 0;
            if (value != null)
            {
                try
                {
                    fLen = System.Convert.ToDouble(value);
                }
                catch (Exception ex)
                {
                    // Logged only; the length stays 0.
                    McContext.DebugOutputMessage(ex);
                }
            }

            string strLen = string.Empty;
            UnitUtils.Lin2Str(fLen, out strLen);
            return strLen;
        }

        /// <summary>
        /// Преобразует строку в число с плавающей точкой.
        /// </summary>
        /// <returns> Существует, если конвертация удалась.</returns>
        public object ConvertBack(object value, Type targetType, object parameter,
          CultureInfo culture)
        {
            double fLen = 0;

            // Anything other than a string skips parsing and returns 0.
            string strLen = value as string;
            if (strLen != null)
            {
                UnitUtils.Str2Lin(strLen, out fLen);
            }
            return fLen;
        }

        #endregion
    }
}
