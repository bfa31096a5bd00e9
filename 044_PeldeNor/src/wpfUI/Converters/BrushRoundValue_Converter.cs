/*
 * Picks a contrasting foreground brush for a background colour: a SolidColorBrush is reduced to a
 * weighted grey level, dark ones map to HighValue and light ones to LowValue, and other brushes
 * give null; ConvertBack ignores edits.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using System.Globalization;

#pragma warning disable 1591

namespace PeldeNor.wpfUI.Converters
{
    public class BrushRoundValue_Converter : IValueConverter
    {
        public BrushRoundValue_Converter()
        {
            HighValue = Brushes.White;
            LowValue = Brushes.Black;
        }

        public Brush HighValue { get; set; }
        public Brush LowValue { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush customBrush = value as SolidColorBrush;

            if (customBrush != null)
            {
                Color newColor = customBrush.Color;
                // Weighted brightness on the 0–255 scale: pure red (255,0,0) gives 76.5, below
                // 123, so HighValue; pure green gives 150.45, so LowValue.
                double grey = newColor.R * 0.3 + newColor.G * 0.59 + newColor.B * 0.11;
                return grey < 123 ? HighValue : LowValue;

            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

}
