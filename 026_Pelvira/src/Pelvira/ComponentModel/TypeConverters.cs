/*
 * Supplies property-grid type converters. McTypeConverter refuses every conversion and carries
 * only a NativeControlType number, which LayerConverter, LineTypeConverter and LineWeightConverter
 * each fix to their own constant. McBooleanConverter shows booleans as the localized Yes/No
 * resource strings and reads them back. McDoubleConverter prints doubles rounded to two decimals
 * in the culture from Util.GetCulture().
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Pelvira;
using System.Globalization;

namespace Pelvira.ComponentModel
{
	/// <summary>
	/// Ďóńňîé ęîíâĺđňĺđ, íĺ ńîäĺđćŕůčé âűęëţ÷ŕňĺëĺé.
	/// </summary>
	public abstract class McTypeConverter : TypeConverter
	{
		/// <summary>
		/// Derived converters return a fixed id here, and no conversion logic in these classes
		/// depends on it.
		/// </summary>
		public abstract int NativeControlType
		{
			get;
		}

		/// <summary>Host control ids of the native editors that converters name.</summary>
		public enum McBaseControlType
		{
			ColorControl = 5
		}

		/// <summary>
		/// The Can methods here report false and the Convert methods return null instead of
		/// throwing.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return null;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return null;
		}
	}

	public sealed class LayerConverter : McTypeConverter
	{
		public override int NativeControlType
		{
			get { return 7; }
		}
		public LayerConverter() {}
	}

	public class McBooleanConverter : BooleanConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType != typeof(string))
				throw new ArgumentException("Invalid destination type");

			// A value that is not a bool makes the as-cast yield null, and reading Value then
			// throws InvalidOperationException.
			bool b = (value as Nullable<bool>).Value;

			return b ? Brilelio.Properties.Resources.Yes : Brilelio.Properties.Resources.No;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (!(value is string))
				throw new ArgumentException("Invalid source type");

			// Only an exact, case-sensitive match of the Yes resource gives true; any other
			// string, including an empty one, gives false.
			return value.ToString() == Brilelio.Properties.Resources.Yes ? true : false;
		}
	}

	public sealed class McDoubleConverter : DoubleConverter
	{
		public McDoubleConverter()
		{

		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Example: 3.14159 becomes 3.14. Math.Round with digits rounds midpoints to even, so
			// 2.125 becomes 2.12. Other values and other target types fall through to
			// DoubleConverter.
			if (destinationType == typeof(string) && value is double)
				return Math.Round((double)value, 2).ToString("G", Util.GetCulture());

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(double))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type t)
		{
			if (t == typeof(string) || t == typeof(double))
				return true;

			return base.CanConvertTo(context, t);
		}
	}

	public sealed class LineTypeConverter : McTypeConverter
	{
		public override int NativeControlType
		{
			get { return 45; }
		}
		public LineTypeConverter() {}
	}

	public sealed class LineWeightConverter : McTypeConverter
	{
		public override int NativeControlType
		{
			get { return 6; }
		}	
		public LineWeightConverter() {}
	}
}
