using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace HostMgd.DCL
{
    /// <summary>
    /// Converts two values, says what the first is if the second is 'fixed'
    /// i.e. a bool causes the first to be displayed, and the second not to be
    /// otherwise don't display
    /// </summary>
    public class FixedConverter : IMultiValueConverter
    {
        private object defValue;
        public FixedConverter()
        {
            this.defValue = DependencyProperty.UnsetValue;
        }

        public FixedConverter(object newDefaultValue)
        {
            this.defValue = newDefaultValue;
        }

        /// <summary>
        /// values[0] is the size and values[1] the flag; the size passes through only when the flag
        /// equals parameter, otherwise defValue (UnsetValue by default, so the binding leaves the
        /// property unset). parameter must not be null.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter,
    System.Globalization.CultureInfo culture)
        {
            // in case of Width and horizontalAlignment
            // parameter = "Stretch", meaning isFixedWidth must be false
            if (!parameter.Equals(values[1]))
                return defValue;

            return values[0];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // An unset size also unsets the flag; any other size sets the flag to the parameter.
            if (value == DependencyProperty.UnsetValue)
                return new object[] { DependencyProperty.UnsetValue, DependencyProperty.UnsetValue };
            else
                return new object[] { value, parameter };
        }

        public object DefaultValue
        {
            get { return this.defValue; }
            set { this.defValue = value; }
        }
    }
}
