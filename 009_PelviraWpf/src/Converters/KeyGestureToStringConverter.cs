/*
 * Turns a KeyGesture, or the first KeyGesture in an InputGestureCollection, into a display string
 * for a binding, and parses a string back into a KeyGesture. Because it is a MarkupExtension, XAML
 * can create it inline.
 */
using System;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows;
using System.Globalization;

namespace Pelvira.Wpf.Converters
{
    /// <summary>
    /// Конвертер, преобразующий сочетание клавиш <see cref="KeyGesture"/> в его строковое 
    /// представление.
    /// </summary>
    public class KeyGestureToStringConverter : MarkupExtension, IValueConverter
    {
        ///<inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives an empty string, so the target shows no shortcut text.
            if (value == null)
                return String.Empty;

            KeyGesture keyGesture = null;

            if (value is KeyGesture)
            {
                keyGesture = (KeyGesture)value;
            }
            else if (value is InputGestureCollection)
            {
                // A collection may hold other kinds of gesture; only the first KeyGesture counts,
                // and later ones are ignored.
                foreach (InputGesture gesture in (InputGestureCollection)value)
                {
                    if (gesture is KeyGesture)
                    {
                        keyGesture = (KeyGesture)gesture;
                        break;
                    }
                }
            }

            if (keyGesture != null)
            {
                // The binding's culture decides how modifier and key names are shown.
                return keyGesture.GetDisplayStringForCulture(culture);
            }
            else
            {
                // Any other input, or a collection with no KeyGesture, also gives an empty string.
                return String.Empty;
            }
        }

        ///<inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is String))
                return null;

            // The "as" cast gives null when the parsed result is not a KeyGesture.
            return (new KeyGestureConverter()).ConvertFromString((String)value) as KeyGesture;
        }

        /// <summary>
        /// Возвращает конвертер при вызове через расширение интерфейса разметки.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The markup-created instance is itself the converter.
            return this;
        }
    }
}
