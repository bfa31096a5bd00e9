/*
 * Passes the source value to the target unchanged and, on the way back, turns what the user typed
 * into a double, rounded when the parameter is an int.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VelleVel
{
    using Math = System.Math; // here, so it comes before the native stand-in of the same name in the global namespace
	class ObjectToDoubleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value is read as 0.0 rather than failing the parse.
			if (value == null)
			{
				value = 0.0;
			}
			// Only under the invariant culture are commas turned into dots, so "2,5" parses as 2.5
			// there.
			string text = (object)culture == (object)CultureInfo.InvariantCulture ? value.ToString().Replace(',', '.') : value.ToString();
			try
			{
				double parsed = double.Parse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, culture);
				if (parameter is int)
				{
					parsed = Math.Round(parsed, (int)parameter);
				}
				return parsed;
			}
			catch
			{
				throw new FormatException();
			}
		}
	}
}
