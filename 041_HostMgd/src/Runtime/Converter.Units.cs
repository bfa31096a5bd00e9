/*
 * Converts angles in radians and distances in drawing units to and from command-line text. The
 * formatting methods first replace Current and a negative precision with the AUNITS/AUPREC or
 * LUNITS/LUPREC system variables read through SysInt, then choose a text form by unit type.
 * AreaToString reuses DistanceToString, and both inch-fraction forms go through Fraction. The
 * parsing methods try explicit forms first (d'" angles, plain numbers, feet-inch distances) and
 * throw InvalidInput on text they cannot read.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using HostMgd.ApplicationServices;

namespace HostMgd.Runtime;

/// <summary>
/// Unit conversions of the command line: angles are radians, distances drawing units; Current
/// reads AUNITS/AUPREC and LUNITS/LUPREC, and a negative precision takes the current one.
/// </summary>
public sealed partial class Converter
{
	/// <summary>
	/// The invariant culture keeps "." as the decimal separator whatever the machine's locale is.
	/// </summary>
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	/// <summary>
	/// Reads a system variable and converts it to int with the invariant culture.
	/// </summary>
	static int SysInt(string name) => Convert.ToInt32(Application.GetSystemVariable(name), Inv);

	public static string AngleToString(double value, AngularUnitFormat unitType, int precision)
	{
		if (unitType == AngularUnitFormat.Current) unitType = (AngularUnitFormat)SysInt("AUNITS");
		if (precision < 0) precision = SysInt("AUPREC");
		// Degrees are computed once for all degree-based forms, e.g. π/2 gives 90.
		double deg = value * 180.0 / Math.PI;
		switch (unitType)
		{
			// Radians print the raw value with an "r" suffix, e.g. 1.5708 at precision 4 gives
			// "1.5708r".
			case AngularUnitFormat.Radians: return value.ToString("F" + precision, Inv) + "r";
			// 360 degrees are 400 grads, so 90 degrees at precision 1 gives "100.0g".
			case AngularUnitFormat.Grads: return (deg * 400.0 / 360.0).ToString("F" + precision, Inv) + "g";
			case AngularUnitFormat.DegreesMinutesSeconds:
				// This form rounds to whole seconds and ignores precision; the sign is kept apart,
				// so -0.5 degrees gives 1800 seconds and "-0d30'0"".
				long seconds = (long)Math.Round(Math.Abs(deg) * 3600.0);
				return (deg < 0 ? "-" : "") + (seconds / 3600) + "d" + (seconds / 60 % 60) + "'" + (seconds % 60) + "\"";
			// Degrees and any other unit type print decimal degrees with no suffix.
			default: return deg.ToString("F" + precision, Inv);
		}
	}

	/// <summary>Reads degrees, or a value ending in d/r/g, or d'" form; text that is no angle throws.</summary>
	public static double StringToAngle(string value, AngularUnitFormat unitType)
	{
		// Null reads as empty text; lower-casing lets "D", "R" and "G" suffixes match.
		string s = (value ?? "").Trim().ToLowerInvariant();
		// Optional minus, degrees ending in d, then optional minutes with ' and seconds with ",
		// e.g. "10d30'" is 10.5 degrees; a bare "45d" also matches here.
		Match m = Regex.Match(s, @"^(-?)(\d+(?:\.\d+)?)d(?:(\d+(?:\.\d+)?)')?(?:(\d+(?:\.\d+)?)"")?$");
		double deg;
		if (m.Success)
			deg = double.Parse(m.Groups[2].Value, Inv) + (m.Groups[3].Success ? double.Parse(m.Groups[3].Value, Inv) / 60.0 : 0) + (m.Groups[4].Success ? double.Parse(m.Groups[4].Value, Inv) / 3600.0 : 0);
		else
		{
			// Outside the d'" form, a trailing r or g picks the unit regardless of unitType.
			char unit = s.Length > 0 && "rg".IndexOf(s[s.Length - 1]) >= 0 ? s[s.Length - 1] : '\0';
			if (unit == '\0' && unitType == AngularUnitFormat.Current) unitType = (AngularUnitFormat)SysInt("AUNITS");
			// Without a suffix, every type other than Radians and Grads reads the number as
			// decimal degrees.
			if (unit == '\0') unit = unitType == AngularUnitFormat.Radians ? 'r' : unitType == AngularUnitFormat.Grads ? 'g' : 'd';
			// The suffix is cut off only when it is present; text such as "abc" fails TryParse and
			// throws.
			if (!double.TryParse(unit == 'd' ? s : s.Substring(0, s.Length - (s.EndsWith("r") || s.EndsWith("g") ? 1 : 0)), NumberStyles.Float, Inv, out double v))
				throw new Teigha.Runtime.Exception(Teigha.Runtime.ErrorStatus.InvalidInput);
			// 200 grads are π radians, so "100g" gives π/2.
			return unit == 'r' ? v : unit == 'g' ? v * Math.PI / 200.0 : v * Math.PI / 180.0;
		}
		// The sign is applied after minutes and seconds are added, so "-10d30'" is -10.5 degrees.
		return (m.Groups[1].Value == "-" ? -deg : deg) * Math.PI / 180.0;
	}

	public static string DistanceToString(double value, DistanceUnitFormat unitType, int precision)
	{
		if (unitType == DistanceUnitFormat.Current) unitType = (DistanceUnitFormat)SysInt("LUNITS");
		if (precision < 0) precision = SysInt("LUPREC");
		// Sign and absolute value are split so the feet and inch parts are worked out on a
		// positive value, e.g. -30 in Engineering gives "-2'-6.00"" at precision 2.
		string sign = value < 0 ? "-" : "";
		double a = Math.Abs(value);
		switch (unitType)
		{
			// Uses the signed value directly; precision 3 builds the format "0.000E+00", so 1500
			// gives "1.500E+03".
			case DistanceUnitFormat.Scientific: return value.ToString((precision > 0 ? "0." + new string('0', precision) : "0") + "E+00", Inv);
			case DistanceUnitFormat.Engineering:
				// Whole feet are floor(a / 12) and the remainder is decimal inches: 30 gives
				// "2'-6.00"" at precision 2.
				return sign + Math.Floor(a / 12.0) + "'-" + (a - 12.0 * Math.Floor(a / 12.0)).ToString("F" + precision, Inv) + "\"";
			// The same split with the inches as a fraction: 30.5 at precision 2 gives "2'-6 1/2"".
			case DistanceUnitFormat.Architectural: return sign + Math.Floor(a / 12.0) + "'-" + Fraction(a - 12.0 * Math.Floor(a / 12.0), precision) + "\"";
			case DistanceUnitFormat.Fractional: return sign + Fraction(a, precision);
			default: return value.ToString("F" + precision, Inv);
		}
	}

	/// <summary>
	/// Rounds to the nearest 1/2^precision, capped at 1/256, then reduces: 2.375 at precision 4
	/// gives n = 38, whole 2, remainder 6/16, reduced to "2 3/8"; 0.999 at precision 2 rounds up to
	/// "1", and 0.5 gives "1/2".
	/// </summary>
	static string Fraction(double a, int precision)
	{
		int den = 1 << Math.Min(precision, 8);
		long n = (long)Math.Round(a * den);
		long whole = n / den, num = n % den;
		if (num == 0) return whole.ToString(Inv);
		while (num % 2 == 0) { num /= 2; den /= 2; }
		return (whole != 0 ? whole + " " : "") + num + "/" + den;
	}

	/// <summary>
	/// Every form except Scientific prints the area as a plain decimal; " sq in" is added for every
	/// unit type whose enum value is at least Engineering's, e.g. 144 in Architectural at precision
	/// 4 gives "144.0000 sq in".
	/// </summary>
	public static string AreaToString(double value, DistanceUnitFormat unitType, int precision)
	{
		if (unitType == DistanceUnitFormat.Current) unitType = (DistanceUnitFormat)SysInt("LUNITS");
		if (precision < 0) precision = SysInt("LUPREC");
		// Areas of the feet-and-inch formats are given in square inches.
		return DistanceToString(value, unitType == DistanceUnitFormat.Scientific ? unitType : DistanceUnitFormat.Decimal, precision)
			+ (unitType >= DistanceUnitFormat.Engineering ? " sq in" : "");
	}

	/// <summary>Reads a decimal or scientific number, or feet'-inches" with an optional fraction; other text throws.</summary>
	public static double StringToDistance(string value, DistanceUnitFormat unitType)
	{
		// Null reads as empty, and empty text is rejected by the length check below.
		string s = (value ?? "").Trim();
		// Decimal and scientific text such as "1.5E+3" is returned unchanged, with no unit
		// conversion.
		if (double.TryParse(s, NumberStyles.Float, Inv, out double d)) return d;
		// Optional minus, optional feet ending in ', an optional dash, then inches with an
		// optional fraction and an optional closing ".
		Match m = Regex.Match(s, @"^(-?)(?:(\d+(?:\.\d+)?)')?-?\s*(?:(\d+(?:\.\d+)?)?\s*(?:(\d+)/(\d+))?)""?$");
		// At least one of feet, whole inches or fraction numerator must be present, so "-" or """
		// alone throws.
		if (!m.Success || s.Length == 0 || (!m.Groups[2].Success && !m.Groups[3].Success && !m.Groups[4].Success))
			throw new Teigha.Runtime.Exception(Teigha.Runtime.ErrorStatus.InvalidInput);
		// Feet times 12, plus inches, plus the fraction: "2'-6 1/2"" gives 24 + 6 + 0.5 = 30.5.
		double inches = (m.Groups[2].Success ? 12.0 * double.Parse(m.Groups[2].Value, Inv) : 0)
			+ (m.Groups[3].Success ? double.Parse(m.Groups[3].Value, Inv) : 0)
			+ (m.Groups[4].Success ? double.Parse(m.Groups[4].Value, Inv) / double.Parse(m.Groups[5].Value, Inv) : 0);
		// The leading minus negates the whole sum, not only the feet.
		return m.Groups[1].Value == "-" ? -inches : inches;
	}
}
