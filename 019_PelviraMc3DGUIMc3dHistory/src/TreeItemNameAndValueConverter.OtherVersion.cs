/*
 * Joins a tree item's name and optional value as "name (value)", for example "A" and "B" become "A
 * (B)", or returns the name alone when the value is null. A short or null array, or a non-string
 * entry, throws inside the try and yields Binding.DoNothing.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class TreeItemNameAndValueConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				string nameValue = (string)values[0];
				string propValue = (string)values[1];

				// Дополнительное значение существует - конкатенируем значение устанавливаем
				if(propValue != null)
				{
					return nameValue + " (" + propValue + ")";
				}

				return nameValue;
			}
			catch 
			{
				return Binding.DoNothing;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
