/*
 * Holds the settings of a real-number validation rule: optional bounds passed through
 * ConvertObjectToDouble when assigned, flags that make either bound strict, and error messages
 * that fall back to localized resource strings.
 */
using System.Windows.Controls;
using Pelvira.Wpf.Controls;

namespace Pelvira.Wpf.ValidationRules {
	public partial class RealValueValidationRule : ValidationRule {
		object _maxValue;
		object _minValue;
		string _notANumberErrorMessage;
		string _outOfRangeErrorMessage;
		string _unsupportedTypeErrorMessage;

		#region Public properties
		/// <summary>
		/// In this code the flag only changes wording: the built message uses LessThan instead of
		/// LessThanOrEqualTo.
		/// </summary>
		public bool MaxIsStrict { get; set; }

		public object MaxValue {
			get { return _maxValue; }
			set { _maxValue = ConvertObjectToDouble(value, _maxValue); }
		}

		public bool MinIsStrict { get; set; }

		public object MinValue {
			get { return _minValue; }
			set { _minValue = ConvertObjectToDouble(value, _minValue); }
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

				// The bounds are read once, so the checks and the text use the same values. For
				// example, MinValue 0 with MinIsStrict and no maximum gives ValueMustBe followed
				// by " GreaterThan 0".
				object minValue = MinValue;
				object maxValue = MaxValue;
				if (minValue != null || maxValue != null) {
					string rangeMessage = ValidationRulesResources.ValueMustBe;
					if (minValue != null) {
						rangeMessage += string.Format(" {0} {1}", MinIsStrict ? ValidationRulesResources.GreaterThan : ValidationRulesResources.GreaterThanOrEqualTo, minValue);
						if (maxValue != null)
							rangeMessage += " " + ValidationRulesResources.And;
					}
					if (maxValue != null)
						rangeMessage += string.Format(" {0} {1}", MaxIsStrict ? ValidationRulesResources.LessThan : ValidationRulesResources.LessThanOrEqualTo, maxValue);
					return rangeMessage;
				}
				// Null when there is neither a custom message nor any bound.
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
