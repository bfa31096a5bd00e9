/*
 * Reports as a bool whether a bound value is null or an enumerable with no items; ConvertBack
 * passes the value through unchanged.
 */
using System;
using System.Collections;
using System.Windows.Data;

namespace PeldeNor.wpfUI.Converters
{
    public class IsCollectionNullOrEmpty_Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return true;

            IEnumerable ie = value as IEnumerable;
            if (ie != null)
            {
                // Only the first element is requested; a string is IEnumerable too, so "" counts
                // as empty, while a non-enumerable object counts as not empty.
                if (!ie.GetEnumerator().MoveNext())
                    return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                   System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
