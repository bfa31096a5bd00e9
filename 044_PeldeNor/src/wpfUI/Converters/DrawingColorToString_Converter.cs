/*
 * Shows a System.Drawing.Color as text and parses text back to a colour. Both directions first
 * consult the shared static list AnimationDialog_ViewModel.ColorsItemSource, so a colour with an
 * entry there round-trips through its DisplayName. Other colours are written as an HTML hex code
 * and read back with WPF's ColorConverter, then with ColorTranslator.FromHtml. Every failure in
 * ConvertBack ends in white.
 */
using PeldeNor.wpfUI.ViewModels;
using System;
using System.Windows.Data;


namespace PeldeNor.wpfUI.Converters
{
    [ValueConversionAttribute(typeof(System.Drawing.Color), typeof(string))]
    public class DrawingColorToString_Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is System.Drawing.Color)
            {
                System.Drawing.Color color = (System.Drawing.Color)value;

                // Если цвет может редактироваться в комбобоксе, то возвращаем текст, который будет отображаться в комбобоксе
                if (AnimationDialog_ViewModel.ColorsItemSource != null)
                {
                    foreach (ColorItemViewModel colorItem in AnimationDialog_ViewModel.ColorsItemSource)
                    {
                        if (colorItem != null)
                        {
                            // Uses System.Drawing.Color equality, which also compares whether the
                            // colour is named, so a named colour and an unnamed one with the same
                            // ARGB don't match.
                            if (colorItem.Color == color)
                            {
                                return colorItem.DisplayName;
                            }
                        }
                    }
                }

                // Rebuilding the colour from its ARGB integer drops any known-colour name, so
                // ToHtml gives a "#RRGGBB" code instead of a name; alpha isn't part of that code,
                // so a half-transparent red also becomes "#FF0000".
                return System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(color.ToArgb()));
            }
            // Any non-colour input, null included, shows as an empty string.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // White is the result for null, empty or unparsable text.
            System.Drawing.Color convertedColor = System.Drawing.Color.White;
            try
            {
                string strValue = string.Empty;
                if (value is string)
                {
                    strValue = (string)value;
                }
                else if (value != null)
                {
                    // Non-string values are parsed through their ToString text.
                    strValue = value.ToString();
                }

                if (!string.IsNullOrEmpty(strValue))
                {
                    bool bIsColorShouldHaveOnlyHTML4_or_CGACodes = false;

                    // Проверка, может ли быть выбрано значение цвета из выпадающего списка
                    if (AnimationDialog_ViewModel.ColorsItemSource != null)
                    {
                        foreach (ColorItemViewModel colorItem in AnimationDialog_ViewModel.ColorsItemSource)
                        {
                            if (colorItem != null)
                            {
                                if (colorItem.DisplayName == strValue)
                                {
                                    // A display-name match wins and skips both parsers; the
                                    // matched colour is returned at the end of the method.
                                    bIsColorShouldHaveOnlyHTML4_or_CGACodes = true;
                                    convertedColor = colorItem.Color;
                                    break;
                                }
                            }
                        }
                    }

                    if (!bIsColorShouldHaveOnlyHTML4_or_CGACodes)
                    {
                        // ConvertFromString accepts WPF colour names and hex forms such as
                        // "#AARRGGBB"; if it throws, the text goes on to the next parser.
                        try
                        {
                            // Попробуем преобразовать цвет из Html
                            System.Windows.Media.Color converterMediaColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(strValue);
                            // All four channels are copied, so an alpha given in the text is kept.
                            convertedColor = System.Drawing.Color.FromArgb(converterMediaColor.A, converterMediaColor.R, converterMediaColor.G, converterMediaColor.B);
                            return convertedColor;
                        }
                        catch { }

                        // Second attempt with ColorTranslator.FromHtml for text the WPF converter
                        // rejected; if this also throws, white remains.
                        try
                        {
                            // Попробуем преобразовать из строки цвета C-Формата("#RRGGBB")                                
                            convertedColor = System.Drawing.ColorTranslator.FromHtml(strValue);
                            return convertedColor;
                        }
                        catch { }
                    }
                }
            }
            catch { }

            return convertedColor;
        }
    }
}
