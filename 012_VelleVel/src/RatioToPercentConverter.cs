using System;
using System.Globalization;
using System.Windows.Data;

namespace VelleVel
{
    using Math = System.Math; // here, so it comes before the native stand-in of the same name in the global namespace
	/// <summary>
	/// Shows a stored ratio as a percentage: 0.25 displays as 25 and typed 12.5 stores 0.125.
	/// </summary>
	class RatioToPercentConverter : IValueConverter
	{
		IValueConverter m_doubleConverter = null;

		public RatioToPercentConverter()
		{
			m_doubleConverter = new ObjectToDoubleConverter();
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The bound value must already be a boxed double; the inner Convert does no parsing.
			double percent = (double)m_doubleConverter.Convert(value, targetType, parameter, culture);
			percent *= 100.0;
			if (parameter is int)
				percent = Math.Round(percent, (int)parameter);
			return percent;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// ObjectToDoubleConverter rounds the typed percentage to the int parameter's digits,
			// before dividing by 100.
			return (double)m_doubleConverter.ConvertBack(value, targetType, parameter, culture) / 100.0;
		}
	}
}
