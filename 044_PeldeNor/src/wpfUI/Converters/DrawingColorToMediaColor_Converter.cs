using System;
using System.Windows.Data;
using System.Windows.Media;

namespace PeldeNor.wpfUI.Converters
{
    [ValueConversionAttribute(typeof(System.Drawing.Color), typeof(System.Windows.Media.Color))]
    public class DrawingColorToMediaColor_Converter : IValueConverter
    {
        #region IValueConverter members ------------------------------------------------------

        /// <summary>
        /// Преобразует цвет (System.Drawing.Color) в цвет (System.Windows.Media.Color).
        /// </summary>
        /// <returns> Существует, если конвертация удалась.</returns>
        public object Convert(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            // Copies all four channels, so alpha is kept in both directions.
            if (value is System.Drawing.Color)
            {
                System.Drawing.Color drawingColor = (System.Drawing.Color)value;
                return Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
            }

            // Если цвет не указан, используем белый
            return Colors.White;
        }

        /// <summary>
        /// Преобразует цвет (System.Windows.Media.Color) в цвет (System.Drawing.Color).
        /// </summary>
        /// <returns> Существует, если конвертация удалась.</returns>
        public object ConvertBack(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            if (value is Color)
            {
                Color mediaColor = (Color)value;
                return System.Drawing.Color.FromArgb(mediaColor.A, mediaColor.R, mediaColor.G, mediaColor.B);
            }

            // Если цвет не указан, используем белый
            return System.Drawing.Color.White;
        }

        #endregion
    }
}
