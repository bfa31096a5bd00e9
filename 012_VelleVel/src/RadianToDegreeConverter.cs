using System;
using System.Globalization;
using System.Windows.Data;
using Pelvira;

namespace VelleVel
{
    using Math = System.Math; // here, so it comes before the native stand-in of the same name in the global namespace
	/// <summary>
	/// Shows an angle stored in radians as degrees and converts typed degrees back to radians.
	/// </summary>
	class RadianToDegreeConverter : IValueConverter
	{
		IValueConverter m_doubleConverter = null;

		public RadianToDegreeConverter()
		{
			m_doubleConverter = new ObjectToDoubleConverter();
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Relies on the inner converter passing the value through unchanged, so the bound
			// value must already be a boxed double.
			double degrees = Util.R2A((double)m_doubleConverter.Convert(value, targetType, parameter, culture));
			if (parameter is int)
				degrees = Math.Round(degrees, (int)parameter);
			return degrees;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Typed text is parsed first and then converted, so "90" becomes about 1.5708.
			// ObjectToDoubleConverter rounds the typed degrees to the int parameter's digits,
			// before conversion to radians.
			return Util.A2R((double)m_doubleConverter.ConvertBack(value, targetType, parameter, culture));
		}
	}
}
