/*
 * Validation rule for time text: the text must parse with TimeSpan.Parse and lie within the
 * inclusive MinTime to MaxTime bounds of its TimeSpanRangeChecker, which defaults to 0 through 24
 * hours.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    public class TextBoxTimeRangeRule : ValidationRule
    {
        private TimeSpanRangeChecker _validRange;

        public TimeSpanRangeChecker ValidRange
        {
            get { return _validRange; }
            set { _validRange = value; }
        }

        public TextBoxTimeRangeRule()
        {
            this._validRange = new TimeSpanRangeChecker();
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var time = TimeSpan.Zero;

            // Convert value to TimeSpan
            try
            {
                // Empty text is checked as TimeSpan.Zero, while a null or non-string value throws
                // here and fails with the exception message.
                if (((string)value).Length > 0)
                {
                    time = TimeSpan.Parse((string)value);
                }
            }
            catch (Exception ex)
            {
                return new ValidationResult(false, $"{ex.Message}");
            }

            // Value is OK only when a range is set and value is inside min & max
            if (_validRange != null && time >= _validRange.MinTime && time <= _validRange.MaxTime)
            {
                return new ValidationResult(true, null);
            }

            // Reached when ValidRange is null or the time is out of range. For example, 23:30
            // passes the default range, but 1.01:00, one day and one hour, does not.
            return new ValidationResult(false, null);
        }
    }

}
