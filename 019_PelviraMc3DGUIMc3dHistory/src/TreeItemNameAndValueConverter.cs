/*
 * Combines a tree item's name and optional value into one label. For example, "Length" and "10"
 * give "Length (10)", while a null value gives just the name.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class TreeItemNameAndValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string name = (string)values[0];
                string valueString = (string)values[1];
                if (valueString != null)
                {
                    return name + " (" + valueString + ")";
                }
                else
                {
                    return name;
                }
            }
            catch { }
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
