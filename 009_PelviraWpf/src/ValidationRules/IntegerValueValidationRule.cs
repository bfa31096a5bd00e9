/*
 * Holds the settings of an integer validation rule: optional bounds, passed through
 * ConvertObjectToLong when assigned, and three error messages. Each message falls back to a
 * localized resource string when none is set, and the out-of-range message is built from whichever
 * bounds exist.
 */
using System.Windows.Controls;
using Pelvira.Wpf.Controls;

namespace Pelvira.Wpf.ValidationRules {
	public partial class IntegerValueValidationRule : ValidationRule {
		#region Fields
		object _maxValue;
		object _minValue;
		string _notANumberErrorMessage;
		string _outOfRangeErrorMessage;
		string _unsupportedTypeErrorMessage;
		#endregion

		#region Public properties
		public object MaxValue {
			get {
				return _maxValue;
			}
			set {
				// Stores the conversion result, not the raw value, and passes both the new value
				// and the current bound.
				_maxValue = ConvertObjectToLong(value, _maxValue);
			}
		}

		public object MinValue {
			get {
				return _minValue;
			}
			set {
				_minValue = ConvertObjectToLong(value, _minValue);
			}
		}

		public string NotANumberErrorMessage {
			get {
				if (_notANumberErrorMessage != null)
					return _notANumberErrorMessage;
				return ValidationRulesResources.NotANumber;
			}
			set { _notANumberErrorMessage = value; }
		}

		public string OutOfRangeErrorMessage {
			get {
				if (_outOfRangeErrorMessage != null)
					return _outOfRangeErrorMessage;
				// Without a custom message, the text is built from the bounds that are set. For
				// example, MinValue 1 and MaxValue 10 give ValueMustBe followed by "
				// GreaterThanOrEqualTo 1", " And" and " LessThanOrEqualTo 10". With neither bound
				// the result is null.
				if (MinValue != null || MaxValue != null) {
                    string rangeMessage = ValidationRulesResources.ValueMustBe;
					if (MinValue != null) {
                        rangeMessage += string.Format(" {0} {1}", ValidationRulesResources.GreaterThanOrEqualTo, MinValue);
						if (MaxValue != null)
                            rangeMessage += " " + ValidationRulesResources.And;
					}
					if (MaxValue != null)
                        rangeMessage += string.Format(" {0} {1}", ValidationRulesResources.LessThanOrEqualTo, MaxValue);
					return rangeMessage;
				}
				return null;
			}
			set { _outOfRangeErrorMessage = value; }
		}

		public string UnsupportedTypeErrorMessage {
			get {
				if (_unsupportedTypeErrorMessage != null)
					return _unsupportedTypeErrorMessage;
				return ValidationRulesResources.UnsupportedType;
			}
			set { _unsupportedTypeErrorMessage = value; }
		}
		#endregion
	}
}
