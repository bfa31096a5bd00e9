/*
 * Turns property values into display text for a property list and parses edited text back into the
 * property's own type. Both directions take an IPropertyItemViewModel as the binding parameter,
 * which supplies the measure category, units and precision for reals, and the value type for
 * parsing. Reals go through the Units.UnitUtils formatters and parsers chosen by category, and
 * points and vectors reuse the real formatter for each component. Any parse failure yields
 * Binding.DoNothing, so the bound source keeps its old value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pelvira.Wpf.Controls
{
	class McPropertyListBoxItemValueToStringDefaultConverter : IValueConverter
	{
		static McPropertyListBoxItemValueToStringDefaultConverter _instance;
		public static McPropertyListBoxItemValueToStringDefaultConverter Instance
		{
			// Created on first access, then reused for every later access.
			get => _instance ?? (_instance = new McPropertyListBoxItemValueToStringDefaultConverter());
		}
		/// <summary>The value as the text shown: reals in the item's units, points and vectors as "(x; y; z)".</summary>
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var propertyItem = parameter as ViewModels.IPropertyItemViewModel;
			// Floats are widened to double so one unit-aware path handles both.
			if (value is double || value is float)
				return ConvertRealToString(System.Convert.ToDouble(value), propertyItem, culture);
			if (IsGeometry(value))
				return ConvertGeometryToString(value, propertyItem, culture);
			// Null shows as an empty string rather than as a null text.
			return value != null ? System.Convert.ToString(value, culture) : string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (targetType == null)
				return Binding.DoNothing;

			string text = value as string;
			if (targetType == typeof(string))
			{
				// A null or non-string value becomes an empty string here.
				if (!string.IsNullOrEmpty(text))
					return text;
				return string.Empty;
			}

			var propertyItem = parameter as ViewModels.IPropertyItemViewModel;
			// The item's ValueType takes precedence over the binding's target type.
			Type finalTargetType = propertyItem != null ? propertyItem.ValueType : targetType;
			if (finalTargetType == null)
				return Binding.DoNothing;

			if (finalTargetType.IsEnum)
			{
				var enumConverter = new EnumConverter(finalTargetType);
				if (enumConverter.CanConvertFrom(typeof(string)))
				{
					try
					{
						// The raw value is passed here, not the string cast, and a parse failure
						// falls through to Binding.DoNothing.
						return enumConverter.ConvertFrom(null, culture, value);
					}
					catch
					{
					}
				}
			}
			else if ((finalTargetType == typeof(double)) || (finalTargetType == typeof(float)))
			{
				var asDouble = ConvertStringToReal(text, propertyItem, culture);
				// ConvertStringToReal returns a boxed double on success and Binding.DoNothing
				// otherwise, so this type test separates the two.
				if (asDouble is double)
					return finalTargetType == typeof(float) ? unchecked((float)(double)asDouble) : asDouble;
			}
			else
			{
				try
				{
					// Unparsable or null text for a value type throws, and the exception is
					// swallowed so the result becomes Binding.DoNothing.
					return Convert.ChangeType(text, finalTargetType, culture);
				}
				catch
				{
				}
			}
			return Binding.DoNothing;
		}

		string ConvertRealToString(double rValue, ViewModels.IPropertyItemViewModel propertyItem, CultureInfo culture)
		{
			string text = string.Empty;
			bool bConv = false;
			// Without a property item the category is -1, which matches no case, so the value
			// falls back to plain ToString.
			Units.MeasureCategory category = propertyItem?.UnitsCategory ?? (Units.MeasureCategory)(-1);
			Units.Name units = propertyItem?.Units ?? (Units.Name)0;
			int precision = propertyItem?.Precision ?? (-1);
			switch (category)
			{
				case Units.MeasureCategory.Linear:
				case Units.MeasureCategory.Perimeter:
					{
						// The same units are passed as both source and target, so no unit
						// conversion is requested, only formatting.
						bConv = Units.UnitUtils.Lin2Str(rValue, out text, units, units, (Units.LinearMode)(-1), precision, (Units.LinearSuppressZero)(-1), (Units.DisplayFormat)(-1));
						break;
					}
				case Units.MeasureCategory.Areal:
					bConv = Units.UnitUtils.Area2Str(rValue, out text, units, units, (Units.LinearMode)(-1), precision, (Units.LinearSuppressZero)(-1), (Units.DisplayFormat)(-1));
					break;
				case Units.MeasureCategory.Volumetric:
					bConv = Units.UnitUtils.Volume2Str(rValue, out text, units, units, (Units.LinearMode)(-1), precision, (Units.LinearSuppressZero)(-1), (Units.DisplayFormat)(-1));
					break;
				case Units.MeasureCategory.Angular:
					// Angular uses the document default base angle, while AngularAcceleration
					// below passes 0 for both angle arguments.
					bConv = Units.UnitUtils.Ang2Str(rValue, out text, Units.DocumentDefaults.DEF_BASE_ANGLE, (-1), (Units.AngularMode)(-1), units, precision, (Units.AngularSuppressZero)(-1), (Units.DisplayFormat)(-1));
					break;
				case Units.MeasureCategory.AngularAcceleration:
					bConv = Units.UnitUtils.Ang2Str(rValue, out text, 0, 0, (Units.AngularMode)(-1), units, precision, (Units.AngularSuppressZero)(-1), (Units.DisplayFormat)(-1));
					break;
			}
			// The fallback formats with the current culture, not with the culture argument.
			return bConv ? text : rValue.ToString();
		}

		/// <summary>
		/// Returns object rather than double so that a failure can be reported as
		/// Binding.DoNothing.
		/// </summary>
		object ConvertStringToReal(string text, ViewModels.IPropertyItemViewModel propertyItem, CultureInfo culture)
		{
			double rVal = 0.0D;
			bool converted = false;
			Units.MeasureCategory category = propertyItem?.UnitsCategory ?? (Units.MeasureCategory)(-1);
			Units.Name units = propertyItem?.Units ?? (Units.Name)0;
			int precision = propertyItem?.Precision ?? (-1);
			switch (category)
			{
				case Units.MeasureCategory.Linear:
				case Units.MeasureCategory.Perimeter:
					converted = Units.UnitUtils.Str2Lin(text, out rVal, units, units);
					break;
				case Units.MeasureCategory.Areal:
					converted = Units.UnitUtils.Str2Area(text, out rVal, units, units);
					break;
				case Units.MeasureCategory.Volumetric:
					converted = Units.UnitUtils.Str2Volume(text, out rVal, units, units);
					break;
				case Units.MeasureCategory.Angular:
					converted = Units.UnitUtils.Str2Ang(text, out rVal, Units.DocumentDefaults.DEF_BASE_ANGLE, (-1), units, units);
					break;
				case Units.MeasureCategory.AngularAcceleration:
					converted = Units.UnitUtils.Str2Ang(text, out rVal, 0, 0, units, units);
					break;
				default:
					// Uncategorised text such as "2.5" parses as a plain number in the current
					// culture, with no units applied.
					converted = double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out rVal);
					break;
			}
			return converted ? rVal : Binding.DoNothing;
		}
		bool IsGeometry(object value) => value is Geometry.Point3d || value is Geometry.Vector3d;
		/// <summary>
		/// Each component is formatted separately with the same property item, so a point (1, 2, 3)
		/// with no item becomes "(1; 2; 3)"; any other type returns null.
		/// </summary>
		string ConvertGeometryToString(object geometry, ViewModels.IPropertyItemViewModel propertyItem, CultureInfo culture)
		{
			string text = null;
			if (geometry is Geometry.Point3d pnt)
			{
				string x = ConvertRealToString(pnt.X, propertyItem, culture);
				string y = ConvertRealToString(pnt.Y, propertyItem, culture);
				string z = ConvertRealToString(pnt.Z, propertyItem, culture);
				text = "(" + x + "; " + y + "; " + z + ")";
			}
			else if (geometry is Geometry.Vector3d vec)
			{
				string x = ConvertRealToString(vec.X, propertyItem, culture);
				string y = ConvertRealToString(vec.Y, propertyItem, culture);
				string z = ConvertRealToString(vec.Z, propertyItem, culture);
				text = "(" + x + "; " + y + "; " + z + ")";
			}
			return text;
		}
	}
}
