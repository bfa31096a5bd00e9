using System;
using System.Globalization;
using System.Windows.Controls;

namespace Pelvira.Wpf.ValidationRules
{
    // The checks of the two value rules, which their files declare without: the text must be a
    // number of the rule's kind and lie within the limits.

    public partial class IntegerValueValidationRule
    {
        /// <summary>A limit as a long; null stays null, and a value that is no integer keeps the old limit.</summary>
        static object ConvertObjectToLong(object value, object oldValue)
        {
            if (value == null)
                return null;
            try
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return oldValue;
            }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            long number;
            if (value is string text)
            {
                if (!long.TryParse(text.Trim(), NumberStyles.Integer, cultureInfo, out number))
                    return new ValidationResult(false, NotANumberErrorMessage);
            }
            else if (value is int || value is long || value is short || value is byte)
                number = Convert.ToInt64(value);
            else
                return new ValidationResult(false, UnsupportedTypeErrorMessage);

            if ((MinValue != null && number < (long)MinValue) || (MaxValue != null && number > (long)MaxValue))
                return new ValidationResult(false, OutOfRangeErrorMessage);
            return ValidationResult.ValidResult;
        }
    }

    public partial class RealValueValidationRule
    {
        /// <summary>A limit as a double; null stays null, and a value that is no number keeps the old limit.</summary>
        static object ConvertObjectToDouble(object value, object oldValue)
        {
            if (value == null)
                return null;
            try
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return oldValue;
            }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double number;
            if (value is string text)
            {
                if (!double.TryParse(text.Trim(), NumberStyles.Float, cultureInfo, out number))
                    return new ValidationResult(false, NotANumberErrorMessage);
            }
            else if (value is double || value is float || value is int || value is long)
                number = Convert.ToDouble(value);
            else
                return new ValidationResult(false, UnsupportedTypeErrorMessage);

            if (MinValue != null && (MinIsStrict ? number <= (double)MinValue : number < (double)MinValue))
                return new ValidationResult(false, OutOfRangeErrorMessage);
            if (MaxValue != null && (MaxIsStrict ? number >= (double)MaxValue : number > (double)MaxValue))
                return new ValidationResult(false, OutOfRangeErrorMessage);
            return ValidationResult.ValidResult;
        }
    }
}
