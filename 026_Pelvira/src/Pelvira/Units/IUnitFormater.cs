/*
 * Declares conversion, parsing and formatting of measured values, each scoped to a
 * MeasureCategory, with units given as Name values. The overloads of each method extend the
 * shorter ones by appending parameters: first units, then angular and linear modes, then zero
 * suppression, display format, precision and finally an angular direction.
 */
using System.ComponentModel;

namespace Pelvira.Units;

[DesignTimeVisible(false)]
public interface IUnitFormater
{
	/// <summary>
	/// Returns a double factor for the category starting from unit from; the next overload also
	/// takes a target unit to.
	/// </summary>
	double GetUnitFactor(MeasureCategory category, Name from);

	double GetUnitFactor(MeasureCategory category, Name from, Name to);

	string GetUnitString(MeasureCategory category);

	string GetUnitString(MeasureCategory category, Name from);

	string GetUnitString(MeasureCategory category, Name from, bool forControls);

	/// <summary>
	///   Определяет могут ли быть допустимы строчки из цифр и единиц измерения в данной категории, например: "34.5 м", "23 дюйм"
	/// </summary>
	bool HasValidUnitString(string value, MeasureCategory category);

	/// <summary>
	/// Reads a string value into a double for the category; the longer overloads add inUnit and
	/// then outUnit.
	/// </summary>
	double ParseUnit(string value, MeasureCategory category);

	double ParseUnit(string value, MeasureCategory category, Name inUnit);

	double ParseUnit(string value, MeasureCategory category, Name inUnit, Name outUnit);

	string FormatValue(string value, MeasureCategory category);

	string FormatValue(string value, MeasureCategory category, Name inUnit);

	/// <summary>
	/// This overload puts an int precision straight after inUnit, with no outUnit.
	/// </summary>
	string FormatValue(string value, MeasureCategory category, Name inUnit, int precision);

	string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit);

	/// <summary>
	/// From here on every overload needs both an AngularMode and a LinearMode; the longer ones add
	/// the two zero-suppression settings, then DisplayFormat, precision and angularDirection in
	/// that order.
	/// </summary>
	string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit, AngularMode angMode,
		LinearMode linMode);

	string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit, AngularMode angMode,
		LinearMode linMode, LinearSuppressZero lsz, AngularSuppressZero asz);

	string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit, AngularMode angMode,
		LinearMode linMode, LinearSuppressZero lsz, AngularSuppressZero asz, DisplayFormat displayFormat);

	string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit, AngularMode angMode,
		LinearMode linMode, LinearSuppressZero lsz, AngularSuppressZero asz, DisplayFormat displayFormat, int precision);

	string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit, AngularMode angMode,
		LinearMode linMode, LinearSuppressZero lsz, AngularSuppressZero asz, DisplayFormat displayFormat, int precision,
		int angularDirection);
}
