/*
 * Converts between a timeline position in seconds and its text form through PeldeNorManager, in
 * both directions. If the input is not a double (or a string when converting back), or the
 * conversion fails, it returns Binding.DoNothing, so the bound value stays unchanged.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Pelvira.Animation3D;
using Pelvira.StringResources;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class TimelinePositionToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value is double val)
			{
				string result = null;
				if(PeldeNorManager.ConvertSecondsToString(val, ref result).IsSuccess())
				{
					return result;
				}
			}

			return Binding.DoNothing;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value is string val)
			{
				double result = 0;
				if(PeldeNorManager.ConvertStringToSeconds(val, ref result).IsSuccess())
				{
					return result;
				}
			}

			return Binding.DoNothing;
		}
	}
}
