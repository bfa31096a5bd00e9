/*
 * Tree item for one editable property of an object. It holds a typed value that is clamped to
 * optional minimum and maximum bounds, and it mirrors that value into the base Value text through
 * an optional converter. Edits go back to the object through a commit callback supplied at
 * construction. Setting PropertyValue is the path from model to display, and CommitValue is the
 * path from an edit back to the object, which is skipped while the item is read only.
 * PropertyValues holds a list of choices copied from the constructor argument.
 */
using System;
using System.Collections.Generic;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class PropertyTreeItemViewModel : TreeItemViewModel
	{
		#region Data Fields

		private Type _propertyValueType;
		private PropertyControlType _propertyValueControl;
		private IComparable _propertyValue;
		private IComparable _propertyMinValue;
		private IComparable _propertyMaxValue;
		private List<IComparable> _propertyValues;
		private Func<object, string> _toStringConverter;
		private Action<PropertyTreeItemViewModel, IComparable> _commitAction;

		#endregion Data Fields

		#region Constructor

		public PropertyTreeItemViewModel(Type propertyValueType, PropertyControlType propertyControl,
			IEnumerable<IComparable> propertyValues,
			Func<object, string> toStringConverter,
			Action<PropertyTreeItemViewModel, IComparable> commitAction)
		{
			CanHaveItems = false;

			_propertyValueType = propertyValueType;
			_propertyValueControl = propertyControl;
			// The choices are copied, so later changes to the caller's sequence do not reach the
			// item; null stays null until PropertyValues is first read.
			_propertyValues = (propertyValues != null) ? new List<IComparable>(propertyValues) : null;
			_toStringConverter = toStringConverter;
			_commitAction = commitAction;
		}

		#endregion Constructor

		/// <summary>
		/// Re-declared with a public setter so callers can lock the property; the base setter is
		/// protected.
		/// </summary>
		public new bool IsReadOnly
		{
			get { return base.IsReadOnly; }
			set { base.IsReadOnly = value; }
		}

		public Type PropertyValueType
		{
			get { return _propertyValueType; }
		}

		public PropertyControlType PropertyValueControl
		{
			get { return _propertyValueControl; }
		}

		public IComparable PropertyValue
		{
			get { return _propertyValue; }
			set
			{
				if (!Object.Equals(_propertyValue, value))
				{
					IComparable temp = _propertyValue;
					try
					{
						// Bounds are read before clamping: with min 1 and max 10, setting 0 stores
						// 1, setting 12 stores 10 and setting 5 stores 5.
						IComparable minv = PropertyMinValue;
						IComparable maxv = PropertyMaxValue;
						if (minv != null && minv.CompareTo(value) > 0)
							_propertyValue = minv;
						else if (maxv != null && maxv.CompareTo(value) < 0)
							_propertyValue = maxv;
						else
							_propertyValue = value;
					}
					catch
					{
						// If a comparison throws, for instance when a bound and the value have
						// different types, the value is stored unclamped.
						_propertyValue = value;
					}
					// Clamping can leave the stored value as it was (with min 1, setting 0 and
					// then -5 stores 1 both times), so notification and the text refresh happen
					// only on a real change.
					if (!Object.Equals(_propertyValue, temp))
					{
						NotifyPropertyChanged(nameof(PropertyValue));

						Value = ConvertValueToString(_propertyValue);
					}
				}
			}
		}

		public IComparable PropertyMinValue
		{
			get { return _propertyMinValue; }
			set
			{
				if (!Object.Equals(_propertyMinValue, value))
				{
					_propertyMinValue = value;
					NotifyPropertyChanged(nameof(PropertyMinValue));
				}
			}
		}

		public IComparable PropertyMaxValue
		{
			get { return _propertyMaxValue; }
			set
			{
				if (!Object.Equals(_propertyMaxValue, value))
				{
					_propertyMaxValue = value;
					NotifyPropertyChanged(nameof(PropertyMaxValue));
				}
			}
		}

		public List<IComparable> PropertyValues
		{
			// Created lazily, so the getter never returns null.
			get { return (_propertyValues ?? (_propertyValues = new List<IComparable>())); }
			set
			{
				_propertyValues = value;
				NotifyPropertyChanged(nameof(PropertyValues));
			}
		}

		/// <summary>
		/// Меняет параметр объекта соответственно с изменением в Value.
		/// </summary>
		/// <param name="value"></param>
		public void CommitValue(IComparable value)
		{
			// The callback receives this item and the value; it is not called while the item is
			// read only.
			if (_commitAction != null && !IsReadOnly)
				_commitAction(this, value);
		}

		public string ConvertValueToString(object value)
		{
			string result = null;
			if (_toStringConverter != null)
				result = _toStringConverter(value);
			else
				result = value?.ToString();
			// A null from the converter, or a null value with no converter, becomes an empty
			// string, so Value is never set to null here.
			if (result == null)
				result = String.Empty;
			return result;
		}
	}
}
