using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Pelvira;
using Pelvira.Units;

namespace Brilelio.Interfaces;

/// <summary>
///   Property interface.
/// </summary>
public interface IMcProperty
{
	#region Public Properties

	/// <summary>
	///   The component type.
	/// </summary>
	Type ComponentType { get; }

	/// <summary>
	///   The type converter of the property.
	/// </summary>
	TypeConverter Converter { get; }

	/// <summary>
	///   Extended attributes properties.
	/// </summary>
	ExAttributesProperties ExtendedAtributes { get; }

	/// <summary>
	///   Whether the property is read-only.
	/// </summary>
	bool IsReadOnly { get; }

	/// <summary>
	///   The property type.
	/// </summary>
	Type PropertyType { get; }

	/// <summary>
	///   Source.
	/// </summary>
	object Source { get; }

	/// <summary>
	///   Measure category.
	/// </summary>
	MeasureCategory UnitCategory { get; }

	/// <summary>
	///   <c>Units.Name</c> value.
	/// </summary>
	Name UnitName { get; }

	#endregion

	#region Public Methods

	/// <summary>
	///   Adds a custom attribute to the System.ComponentModel.PropertyDescriptor.
	/// </summary>
	void AddAttribute(Attribute attr);

	/// <summary>
	///   Determines a value indicating whether resetting a component changes its value.
	/// </summary>
	bool CanResetValue(object component);

	/// <summary>
	///   Gets an editor of the specified type for the property.
	/// </summary>
	object GetEditor(Type editorBaseType);

	/// <summary>
	/// Standard values of the property as display strings, used by the property grid.
	/// </summary>
	List<string> GetStandardStringValues();

	/// <summary>
	///   Gets a collection of standard values for the property.
	/// </summary>
	ICollection GetStandardValues();

	/// <summary>
	/// The overloads without a component act on Source. The overloads with a component act on the
	/// given object.
	/// </summary>
	object GetValue();

	/// <summary>
	/// Reads the value from the given component instead of Source.
	/// </summary>
	object GetValue(object component);

	/// <summary>
	/// Restores the default value on the given component. Check CanResetValue first.
	/// </summary>
	void ResetValue(object component);

	/// <summary>
	/// Writes the value to Source.
	/// </summary>
	void SetValue(object val);

	/// <summary>
	/// Writes the value to the given component instead of Source.
	/// </summary>
	void SetValue(object component, object val);

	/// <summary>
	///   Determines a value indicating whether the value of this property needs to be persisted.
	/// </summary>
	bool ShouldSerializeValue(object component);
	#endregion
}
