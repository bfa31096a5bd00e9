using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Pelvira.Wpf.Converters
{
    /// <summary>
    /// The panel's tree item padding: the item's level shifts it right by one 16-pixel tree image
    /// per level.
    /// </summary>
    public class TreeItemOffsetConverter : IValueConverter
    {
        public const double Offset = 16;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double level = value == null ? 0 : System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return new Thickness(level * Offset, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
