/*
 * Validation rule that accepts text only when it parses as an Int32 in the current culture and
 * lies within the inclusive Min to Max range, which defaults to the whole Int32 range.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    public class TextBoxIntRangeRule : ValidationRule
    {
        private int _min;
        private int _max;


        public TextBoxIntRangeRule()
        {
            _min = Int32.MinValue;
            _max = Int32.MaxValue;
        }

        public int Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public int Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int enteredValue = 0;

            try
            {
                // Empty text skips parsing and is checked as 0; a null or non-string value throws
                // inside the try and fails with the exception message.
                if (((string)value).Length > 0)
                {
                    enteredValue = Int32.Parse((string)value);
                }
            }
            catch (Exception e)
            {
                return new ValidationResult(false, $"{e.Message}");
            }

            // If value is outside min & max, fail
            if ((enteredValue < Min) || (enteredValue > Max))
            {
                // Out-of-range values fail with no error content; for example, with Min 0 and Max
                // 59, the text 75 fails.
                return new ValidationResult(false, null);
            }

            // Value is OK
            return new ValidationResult(true, null);
        }
    }

}
