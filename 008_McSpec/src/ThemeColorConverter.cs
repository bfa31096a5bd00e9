/*
 * WPF value converter that shades a colour by multiplying each channel by a factor given as the
 * binding parameter.
 */
using System;
using System.Globalization;
using Pelvira.Wpf.ThemesSupport;
using System.Windows.Data;
using System.Windows.Media;

namespace McSpec
{
    public class ThemeColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isColorObtained = false;
            Color themeBaseColor = default(Color);
            // Only a Color or a colour string is shaded. Any other value is returned unchanged.
            if(value is Color)
            {
                themeBaseColor = (Color)value;
                isColorObtained = true;
            }
            else if(value is string)
            {
                // A string value is parsed into a colour and then shaded like a Color value.
                themeBaseColor = (Color)(ColorConverter.ConvertFromString((string)value));
                isColorObtained = true;
            }

            if(isColorObtained)
            {
                // If an exception occurs while shading, the original value is returned instead.
                try
                {
                    double coeficient = 1;
                    string parameterValue = string.Empty;

                    //Обработка параметров
                    if (parameter != null && parameter is string)
                    {
                        parameterValue = (string)parameter;
                    }
                    if (!string.IsNullOrEmpty(parameterValue))
                    {
                        // A decimal comma becomes a point, so 0,8 and 0.8 both parse under the
                        // invariant culture. Signs aren't allowed, so a negative factor falls back
                        // to 1.
                        if (parameterValue.Contains(","))
                        {
                            parameterValue = parameterValue.Replace(",", ".");
                        }

                        if (!string.IsNullOrEmpty(parameterValue))
                        {
                            if (!double.TryParse(
                                    parameterValue, 
                                    NumberStyles.AllowDecimalPoint, 
                                    NumberFormatInfo.InvariantInfo, 
                                    out coeficient))
                            {
                                coeficient = 1;
                            }
                        }
                    }

                    // Each channel is rounded up and clamped to 0–255. With R at 101, a factor of
                    // 0.5 gives 51 and a factor of 3 gives 255. Alpha is not carried over, because
                    // FromRgb makes the result opaque.
                    byte r = (byte)Math.Max(0, Math.Min(Math.Ceiling(themeBaseColor.R * coeficient),255));
                    byte g = (byte)Math.Max(0, Math.Min(Math.Ceiling(themeBaseColor.G * coeficient),255));
                    byte b = (byte)Math.Max(0, Math.Min(Math.Ceiling(themeBaseColor.B * coeficient),255));

                    return Color.FromRgb(r, g, b);
                }
                catch{}

            }
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source untouched, so a two-way binding never writes a
            // colour back.
            return Binding.DoNothing;
        }
    }
}
