using System.Globalization;
using Pelvira.Units;

/// <summary>
/// The application's unit formatter that alternateGates installs as DefaultUnitFormater's
/// implementation: values are parsed and formatted in the units of the application (UnitUtils).
/// </summary>
internal sealed class McUnitFormater : IUnitFormater
{
    /// <summary>
    /// With no target given, the value is converted to Name.Default.
    /// </summary>
    public double GetUnitFactor(MeasureCategory category, Name from) => GetUnitFactor(category, from, Name.Default);
    public double GetUnitFactor(MeasureCategory category, Name from, Name to) => UnitUtils.GetUnitFactor(category, from, to);
    public string GetUnitString(MeasureCategory category) => GetUnitString(category, Name.Default);
    public string GetUnitString(MeasureCategory category, Name from) => UnitUtils.GetUnitString(category, from);
    public string GetUnitString(MeasureCategory category, Name from, bool forControls) => UnitUtils.GetUnitString(category, from, forControls);
    /// <summary>
    /// UnitUtils takes the category before the string, the reverse of this interface.
    /// </summary>
    public bool HasValidUnitString(string value, MeasureCategory category) => UnitUtils.HasValidUnitString(category, value);
    public double ParseUnit(string value, MeasureCategory category) => ParseUnit(value, category, Name.Default, Name.Default);
    public double ParseUnit(string value, MeasureCategory category, Name inUnit) => ParseUnit(value, category, inUnit, Name.Default);

    public double ParseUnit(string value, MeasureCategory category, Name inUnit, Name outUnit)
    {
        double result;
        bool ok;
        switch (category)
        {
            case MeasureCategory.Linear: ok = UnitUtils.Str2Lin(value, out result, inUnit, outUnit); break;
            case MeasureCategory.Areal: ok = UnitUtils.Str2Area(value, out result, inUnit, outUnit); break;
            case MeasureCategory.Volumetric: ok = UnitUtils.Str2Volume(value, out result, inUnit, outUnit); break;
            case MeasureCategory.Angular:
            // Both angular categories parse with Str2Ang, passing zero for its two extra
            // arguments.
            case MeasureCategory.AngularDif: ok = UnitUtils.Str2Ang(value, out result, 0, 0, inUnit, outUnit); break;
            // Other categories get no unit conversion, only an invariant-culture parse: "1.5"
            // gives 1.5, while "1,5" fails.
            default: ok = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result); break;
        }
        // Failure gives NaN rather than an exception, so callers must test with double.IsNaN.
        return ok ? result : double.NaN;
    }

    public string FormatValue(string value, MeasureCategory category) => FormatValue(value, category, Name.Default, Name.Default);
    public string FormatValue(string value, MeasureCategory category, Name inUnit) => FormatValue(value, category, inUnit, Name.Default);
    /// <summary>
    /// Each shorter overload fills in defaults and ends in the full form, with precision -1 and
    /// angularDirection 0 unless given.
    /// </summary>
    public string FormatValue(string value, MeasureCategory category, Name inUnit, int precision)
        => FormatValue(value, category, inUnit, Name.Default, AngularMode.Default, LinearMode.Default, LinearSuppressZero.Default, AngularSuppressZero.Default, DisplayFormat.Default, precision);
    public string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit)
        => FormatValue(value, category, inUnit, outUnit, AngularMode.Default, LinearMode.Default);
    public string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit, AngularMode angMode, LinearMode linMode)
        => FormatValue(value, category, inUnit, outUnit, angMode, linMode, LinearSuppressZero.Default, AngularSuppressZero.Default);
    public string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit, AngularMode angMode, LinearMode linMode, LinearSuppressZero lsz, AngularSuppressZero asz)
        => FormatValue(value, category, inUnit, outUnit, angMode, linMode, lsz, asz, DisplayFormat.Default);
    public string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit, AngularMode angMode, LinearMode linMode, LinearSuppressZero lsz, AngularSuppressZero asz, DisplayFormat displayFormat)
        => FormatValue(value, category, inUnit, outUnit, angMode, linMode, lsz, asz, displayFormat, -1);
    public string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit, AngularMode angMode, LinearMode linMode, LinearSuppressZero lsz, AngularSuppressZero asz, DisplayFormat displayFormat, int precision)
        => FormatValue(value, category, inUnit, outUnit, angMode, linMode, lsz, asz, displayFormat, precision, 0);

    /// <summary>Formats the number value (invariant culture) in outUnit; a value that is no number comes back as it is.</summary>
    public string FormatValue(string value, MeasureCategory category, Name inUnit, Name outUnit, AngularMode angMode, LinearMode linMode, LinearSuppressZero lsz, AngularSuppressZero asz, DisplayFormat displayFormat, int precision, int angularDirection)
    {
        // The parse uses the invariant culture, so "1,5" is returned unchanged.
        if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            return value;
        string result;
        bool ok;
        switch (category)
        {
            case MeasureCategory.Linear: ok = UnitUtils.Lin2Str(number, out result, inUnit, outUnit, linMode, precision, lsz, displayFormat); break;
            case MeasureCategory.Areal: ok = UnitUtils.Area2Str(number, out result, inUnit, outUnit, linMode, precision, lsz, displayFormat); break;
            case MeasureCategory.Volumetric: ok = UnitUtils.Volume2Str(number, out result, inUnit, outUnit, linMode, precision, lsz, displayFormat); break;
            case MeasureCategory.Angular:
            // Angles are formatted from inUnit only; outUnit is not passed on.
            case MeasureCategory.AngularDif: ok = UnitUtils.Ang2Str(number, out result, 0, angularDirection, angMode, inUnit, precision, asz, displayFormat); break;
            default: return value;
        }
        // A failed conversion returns the input text, not an empty string.
        return ok ? result : value;
    }
}
