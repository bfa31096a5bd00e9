/*
 * Validates text typed into a numeric field: it must parse as a number and pass the Util.FGT check
 * against 0. GCS_MeasureDialog counts the errors this rule raises.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
    public class PositiveNumberValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo ci)
        {
            double parameterValue = 0;
            try
            {
                string textParameterValue = value as string;
                if (textParameterValue != null)
                {
                    // Uses the same dot-to-decimal-separator swap as DoubleToStringConverter, so the
                    // rule and the converter read the same text the same way.
                    textParameterValue = textParameterValue.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                    // Double.Parse uses the current culture; empty text or letters throw and land
                    // in the catch below, which reports UnacceptableSymbols.
                    parameterValue = Double.Parse(textParameterValue);
                }
                else
                    return new ValidationResult(false, Talveria.Properties.Resources.UnacceptableSymbols);
            }
            catch
            {
                return new ValidationResult(false, Talveria.Properties.Resources.UnacceptableSymbols);
            }

            // A value is valid only when Util.FGT(value, 0) returns true; any other number is
            // rejected with the resource message below.
            if (Util.FGT(parameterValue, 0))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                // При несоответствии условиям, выдается false и текст ошибки
                return new ValidationResult(false, Talveria.Properties.Resources.ValueMustBeGreaterThanOrEqualToZero);
            }
        }
    }
}
