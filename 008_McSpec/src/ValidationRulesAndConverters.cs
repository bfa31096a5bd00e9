/*
 * Binding helpers for numeric text fields: two validation rules that reject negative or
 * unconvertible input, and a converter between doubles and text.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using McSpec.Resources;
using Pelvira.AplicationServices;
using Pelvira.Wpf.Extensions;

namespace McSpec
{
    public class NonNegativeDoubleNumberValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo ci)
        {
            try
            {
                var correctVal = value;
                if (value is string strVal)
                    correctVal = strVal.Replace('.', ',');

                if (System.Convert.ToDouble(correctVal) < 0)
                {
                    return new ValidationResult(false, Strings.ValueMustBeNonNegative);
                }
            }
            catch (Exception ex)
            {
                // Conversion failures, such as unparsable text, are reported with the exception's
                // own message.
                return new ValidationResult(false, ex.Message);
            }

            return new ValidationResult(true, null);
        }
    }

    public class NonNegativeIntNumberValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo ci)
        {
            try
            {
                // Separators are not rewritten here, so text such as "1.5" fails the integer
                // conversion and ends in the catch.
                if (System.Convert.ToInt32(value) < 0)
                {
                    return new ValidationResult(false, Strings.ValueMustBeNonNegative);
                }
            }
            catch (Exception ex)
            {
                return new ValidationResult(false, ex.Message);
            }

            return new ValidationResult(true, null);
        }
    }

    public class DoubleToStringConverter : System.Windows.Data.IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var strVal = value as string;
            if(strVal != null)
            {
                double res;
                try
                {
                    // Dots are swapped for the current culture's decimal separator, so "2.5"
                    // parses as 2.5 in both dot and comma cultures; a parse failure is logged and
                    // gives 0.0, as does a non-string value.
                    res = System.Convert.ToDouble(strVal.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                }
                catch(Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                    res = 0.0;
                }
                return res;
            }
            else
                return 0.0;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is double dblVal)
            {
                // Formats with McContext.GetCulture() rather than the culture argument; a
                // non-double value shows as an empty string.
                return dblVal.ToString(McContext.GetCulture());
            }
            else
            {
                return String.Empty;
            }
        }
    }
}
