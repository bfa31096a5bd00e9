/*
 * Converts numeric measurements (angles, lengths, areas and volumes) into display text and parses
 * text back into numbers. Any argument left at its sentinel (Name.Default, -1, a Default enum
 * value or the default base angle) is filled in from the registered DocumentDefaults object. Each
 * conversion looks up MeasureItem entries in the MeasureItemDB singleton and scales by the ratio
 * of their Multiplier values, then picks a text layout from the mode, precision and
 * zero-suppression setting, formatting numbers with the shared g_Culture. Parsing goes through
 * MeasureItemDB.McStr2Data; angles are then adjusted for direction and base angle. Init,
 * SetDefaultsGetter and SetCulture set the shared state that every later call reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;

namespace Pelvira.Units
{
    public static class UnitUtils
    {
        /// <summary>
        /// Captured from the current thread when the class is first initialised, and changed only
        /// by SetCulture. Every number formatted here uses it, and the DegMinSec branch of Ang2Str
        /// also reads its decimal separator.
        /// </summary>
        internal static CultureInfo g_Culture = Thread.CurrentThread.CurrentCulture;

        /// <summary>
        /// While null, no sentinel argument is resolved. The full Ang2Str and the Lin2Str, Area2Str
        /// and Volume2Str overloads then return false when given sentinels, GetUnitFactor returns
        /// 1.0, and GetUnitString returns "=DEFAULT=".
        /// </summary>
        private static DocumentDefaults g_defaultsGetter = null;
        //+ Setup
        public static bool SetCulture(CultureInfo culture)
        {
            // A null culture is rejected and the previous culture stays in effect, so the return
            // value tells the caller whether the change happened.
            if (culture == null)
                return false;

            g_Culture = culture;
            return true;
        }
        /// <summary>
        /// Passes the XML configuration file name to the MeasureItemDB singleton, which is the
        /// object every lookup in this class goes through.
        /// </summary>
        public static void Init(string xmlConfigFileName)
        {
            MeasureItemDB.Get().Init(xmlConfigFileName);
        }
        /// <summary>
        /// Replaces the shared defaults object for all later calls; passing null turns default
        /// resolution off again.
        /// </summary>
        public static void SetDefaultsGetter(DocumentDefaults defaults)
        {
            g_defaultsGetter = defaults;
        }
        /// <summary>
        /// Delegates entirely to MeasureItemDB; no document defaults are applied here.
        /// </summary>
        public static bool HasValidUnitString(MeasureCategory category, string sInputString)
        {
            return MeasureItemDB.McHasValidUnitString(category, sInputString);
        }
        /// <summary>
        /// Returns the factor that turns a value in aFrom into a value in aTo. A Default name is
        /// resolved to the document's unit for the category, so Default on both sides yields the
        /// same unit and a factor of 1.0.
        /// </summary>
        public static double GetUnitFactor(MeasureCategory aCategory, Name aFrom, Name aTo)
        {
            if (g_defaultsGetter != null)
            {
                if (aFrom == Name.Default)
                    aFrom = g_defaultsGetter.getUnitName(aCategory);

                if (aTo == Name.Default)
                    aTo = g_defaultsGetter.getUnitName(aCategory);
            }

            // When no defaults object is registered, or either side is Undefined, no conversion is
            // attempted. The value 1.0 means "leave the value unchanged" and is indistinguishable
            // from converting between identical units.
            if (aFrom == Name.Default || aTo == Name.Default || aFrom == Name.Undefined || aTo == Name.Undefined)
                return 1.0;

            MeasureItemDB db     = MeasureItemDB.Get();
            MeasureItem   curr   = db.GetItem(aCategory, aFrom);
            MeasureItem   target = db.GetItem(aCategory, aTo);
            // An entry missing for either unit also gives 1.0 rather than an error.
            if (curr == null || target == null)
                return 1.0;

            // Multipliers share a common base, so their ratio converts directly. For example, an
            // aFrom Multiplier of 25.4 and an aTo Multiplier of 1.0 give 25.4, so 2 aFrom units
            // become 50.8 aTo units.
            return curr.Multiplier / target.Multiplier;
        }
        //- Setup

        //+ Unit names
        public static string GetUnitString(MeasureCategory category, Name unit)
        {
            // Defaults to the short form meant for controls.
            return GetUnitString(category, unit, true);
        }
        /// <summary>
        /// Get text of a given unit from a given category. 
        /// </summary>
        /// <param name="category">Category (angular, linear, ...)</param>
        /// <param name="unit">Id of measure unit (inches, feet, ...)</param>
        /// <param name="bForControls">Short name (' instead of feet)?</param>
        /// <returns>String representing the unit</returns>
        public static string GetUnitString(MeasureCategory category, Name unit, bool bForControls)
        {
            // A Default unit is replaced by the document's unit for the category only when a
            // defaults object is registered.
            if (g_defaultsGetter != null && unit == Name.Default)
                unit = g_defaultsGetter.getUnitName(category);

            // Without defaults the marker text "=DEFAULT=" is returned instead of a unit name.
            if (unit == Name.Default)
                return "=DEFAULT=";

            MeasureItem item = MeasureItemDB.Get().GetItem(category, unit, bForControls);
            // An unknown unit yields an empty string, not null.
            if (item == null)
                return "";

            return item.MatchString;
        }
        //- Unit names

        //+ Conversions to text
            /// <summary>
            /// Convert angle value to string using parameters
            /// </summary>
            /// <param name="srcValue">Angle value in inputUnit</param>
            /// <param name="outValue">Angle as string</param>
            /// <param name="baseAngle">Base angle tied to 0 on document level. If default (see DocumentDefaults.isDefaultBaseAngle()), global value is taken.</param>
            /// <param name="direction">1 - clockwise, 0 - counterclockwise, -1 - global</param>
            /// <param name="angularMode">Angular conventions mode</param>
            /// <param name="inputUnit">Unit ID. Name.Default - take global value.</param>
            /// <param name="precision">Precision parameter (-1 for global)</param>
            /// <param name="dimzin">Zero suppression</param>
            /// <param name="displayFormat">Spacing used in surveyor's units</param>
            /// <returns>true for success, false otherwise.</returns>
        /// <summary>
        /// Convert angle value to string with the global (document) settings
        /// </summary>
        public static bool Ang2Str(double srcValue, out string outValue)
        {
            // Every formatting argument is a sentinel, so the result depends entirely on the
            // registered defaults; with none registered the call returns false.
            return Ang2Str(srcValue, out outValue, DocumentDefaults.DEF_BASE_ANGLE, -1, AngularMode.Default, Name.Default, -1, AngularSuppressZero.Default, DisplayFormat.Default);
        }

        /// <summary>
        /// Angle in the units of the dimension style dim: as Lin2Str's dim, every style formats with the document's settings.
        /// </summary>
        public static bool Ang2Str(double srcValue, out string outValue, Name dim)
        {
            return Ang2Str(srcValue, out outValue);
        }

        /// <summary>
        /// Flow: look up the input unit, fill sentinels from the defaults, reject anything still
        /// unresolved, shift by the base angle and apply the direction, then lay out the text
        /// according to the angular mode. Every early exit returns false and leaves a marker string
        /// in outValue.
        /// </summary>
        public static bool Ang2Str(double srcValue, out string outValue, double baseAngle, int direction, AngularMode angularMode, Name inputUnit, int precision, AngularSuppressZero dimzin, DisplayFormat displayFormat)
        {
            // This marker is what callers get back from every early return before a mode branch
            // runs.
            outValue = "*ERROR*NOT*PARSED*";

            MeasureItemDB db = MeasureItemDB.Get();
            // The Multiplier used for scaling below comes from the entry found for inputUnit as
            // passed in. A missing entry fails before any default is consulted.
            MeasureItem mi = db.GetItem(MeasureCategory.Angular, inputUnit);
            if (mi == null)
                return false;

            if (g_defaultsGetter != null)
            {
                if (displayFormat == DisplayFormat.Default)
                    displayFormat = g_defaultsGetter.DisplayFormat;

                if (angularMode == AngularMode.Default)
                    angularMode = g_defaultsGetter.AngularMode;

                if (precision == -1)
                    precision = g_defaultsGetter.AngularPrecision;

                if (direction == -1)
                    direction = g_defaultsGetter.AngleDirection;

                if (dimzin == AngularSuppressZero.Default)
                    dimzin = g_defaultsGetter.AngularSuppressZero;

                if (DocumentDefaults.isDefaultBaseAngle(baseAngle))
                    baseAngle = g_defaultsGetter.BaseAngle;
            }

            if (inputUnit == Name.Default)
            {
                if (angularMode == AngularMode.Radians)
                    inputUnit = Name.Radians;
                else 
                if (angularMode == AngularMode.Gradians)
                    inputUnit = Name.Gradians;
                else
                    inputUnit = Name.Degrees;
            }

            // Reached with a sentinel only when no defaults object exists or when it supplies
            // sentinel values itself. Either way nothing is formatted and the initial marker stays
            // in outValue.
            if (displayFormat == DisplayFormat.Default 
             || angularMode == AngularMode.Default 
             || precision == -1
             || dimzin == AngularSuppressZero.Default
             || DocumentDefaults.isDefaultBaseAngle(baseAngle)
             || direction == -1)
             return false;
             
            // The code below treats val as degrees: it wraps by 360, converts to radians with
            // PI/180 and to gradians with 10/9. The input unit's Multiplier must therefore map
            // that unit to degrees.
            double val = mi.Multiplier * srcValue;
            double bas = baseAngle * mi.Multiplier;
            // The base angle is scaled like the value and subtracted; clockwise (1) then flips the
            // sign. Example with Multiplier 1, value 30 and base 90: counterclockwise gives -60,
            // clockwise gives 60.
            val = ((direction == 1) ? -1 : 1) * (val - bas);
            // Negative results are wrapped into the positive range only when the base angle is
            // non-zero (beyond 0.001) or the direction is clockwise. In the example, -60 becomes
            // 300; with base 0 counterclockwise, -45 stays -45.
            if (Math.Abs(bas) > 0.001 || direction == 1)
                while (val < 0.0) 
                    val += 360.0;

            double dVal = 0.0;
            double dMin = 0.0;
            double dSec = 0.0;
            switch (angularMode)
            {
                case AngularMode.DegMinSec:
                    // Splits the degrees into whole degrees, whole minutes and fractional seconds.
                    // For example, 12.5 gives dVal 12, partialDeg 0.5, dMin 30 and dSec 0.
                    dVal = Math.Floor(val);
                    double partialDeg = val - dVal;
                    dMin = Math.Floor(partialDeg * 60.0);
                    dSec = (partialDeg * 60.0 - dMin) * 60.0;
                    switch (precision)
                    {
                        // Precision 0 rounds the whole angle, so 12.75 prints as "13d".
                        case 0:
                            outValue = String.Format(g_Culture, "{0:F0}d", val);
                            break;
                        // Precisions 1 and 2 print minutes rounded from the fractional degree
                        // rather than the floored dMin, so 12.755 gives "12d45'".
                        case 1:
                        case 2:
                            outValue = String.Format(g_Culture, "{0:F0}d{1:F0}\'", dVal, partialDeg * 60);
                            break;
                        // Precisions 3 and 4 print whole rounded seconds.
                        case 3:
                        case 4:
                            outValue = String.Format(g_Culture, "{0:F0}d{1:F0}\'{2:F0}\"", dVal, dMin, dSec);
                            break;
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                            // Precisions 5 to 8 print seconds with precision-4 decimals, for
                            // example two decimals at precision 6. The closing second mark is
                            // added only after trimming, so the trim acts on digits.
                            outValue = String.Format(g_Culture, "{0:F0}d{1:F0}\'{2:F" + (precision - 4).ToString(g_Culture) + "}", dVal, dMin, dSec);
                            // Trailing zeros are stripped only for the trailing-suppression modes.
                            // Since at least one decimal is always formatted here, the trim stops
                            // at the decimal separator and cannot remove integer digits.
                            if (dimzin == AngularSuppressZero.SuppTrail || dimzin == AngularSuppressZero.SuppLeadAndTrail)
                                outValue = outValue.TrimEnd("0".ToCharArray());

                            // Removes a separator left bare by the trim, so "12d30'15.00" becomes
                            // "12d30'15" before the second mark is added.
                            if (outValue.EndsWith(g_Culture.NumberFormat.NumberDecimalSeparator))
                                outValue = outValue.Remove(outValue.Length - 1, 1);

                            outValue = outValue + "\"";
                            break;
                        // Precision values outside 0 to 8 fail and return an error marker.
                        default:
                            outValue = "*ERROR*01*";
                            return false;
                    }
                    return true;            // DegMinSec

                case AngularMode.DecimalDegrees:
                    // In this mode SuppLead formats exactly like DisplayAll; only the trailing
                    // modes use the MeasureItemDB trimming helpers.
                    switch (dimzin)
                    {
                        case AngularSuppressZero.Default:
                        case AngularSuppressZero.DisplayAll:
                            outValue = String.Format(g_Culture, "{0:F" + precision.ToString(g_Culture) + "}", val); 
                            break;

                        case AngularSuppressZero.SuppLead:
                            outValue = String.Format(g_Culture, "{0:F" + precision.ToString(g_Culture) + "}", val); 
                            break;

                        case AngularSuppressZero.SuppTrail:
                            outValue = MeasureItemDB.McCutTrailingZeroes(val, precision);
                            break;

                        case AngularSuppressZero.SuppLeadAndTrail:
                            outValue = MeasureItemDB.McCutLeadingAndTrailingZeroes(val, precision);
                            break;

                        default:
                            outValue = "*ERROR*02*";
                            return false;
                    }
                    return true;            // DecimalDegrees

                case AngularMode.Radians:
                    // Converts the degree value back to radians. For example, 90 at precision 4 in
                    // DisplayAll gives "1.5708r".
                    dVal = val * Math.PI / 180.0;
                    switch (dimzin)
                    {
                        case AngularSuppressZero.Default:
                        case AngularSuppressZero.DisplayAll:
                            outValue = String.Format(g_Culture, "{0:F" + precision.ToString(g_Culture) + "}r", dVal);
                            break;

                        case AngularSuppressZero.SuppLead:
                            outValue = String.Format(g_Culture, "{0:F" + precision.ToString(g_Culture) + "}r", dVal);
                            break;

                        case AngularSuppressZero.SuppTrail:
                            // The suffix is appended after the helper returns, so the helper only
                            // ever sees the number.
                            outValue = MeasureItemDB.McCutTrailingZeroes(dVal, precision);
                            outValue = outValue + "r";
                            break;

                        case AngularSuppressZero.SuppLeadAndTrail:
                            outValue = MeasureItemDB.McCutLeadingAndTrailingZeroes(dVal, precision);
                            outValue = outValue + "r";
                            break;

                        default:
                            outValue = "*ERROR*03*";
                            return false;
                    }
                    return true;            // Radians

                case AngularMode.Gradians:
                    // 400 gradians make a full turn, so 90 degrees becomes 100; at precision 2 in
                    // DisplayAll that prints "100.00g".
                    dVal = val * 10.0 / 9.0;
                    switch (dimzin)
                    {
                        case AngularSuppressZero.Default:
                        case AngularSuppressZero.DisplayAll:
                            outValue = String.Format(g_Culture, "{0:F" + precision.ToString(g_Culture) + "}g", dVal);
                            break;

                        case AngularSuppressZero.SuppLead:
                            outValue = String.Format(g_Culture, "{0:F" + precision.ToString(g_Culture) + "}g", dVal);
                            break;

                        case AngularSuppressZero.SuppTrail:
                            outValue = MeasureItemDB.McCutTrailingZeroes(dVal, precision);
                            outValue = outValue + "g";
                            break;

                        case AngularSuppressZero.SuppLeadAndTrail:
                            outValue = MeasureItemDB.McCutLeadingAndTrailingZeroes(dVal, precision);
                            outValue = outValue + "g";
                            break;

                        default:
                            outValue = "*ERROR*04*";
                            return false;
                    }

                    return true;            // Gradians

                case AngularMode.Surveyors:
                    // Unlike the other modes, bearings always normalise into [0, 360), whatever
                    // the base angle or direction.
                    while (val < 0.0)
                        val += 360.0;

                    while (val >= 360.0) 
                        val -= 360.0;

                    string sPrefix, sSuffix;

                    // Maps the angle to a quadrant bearing, with 0 pointing east and angles
                    // growing toward north. For example, 30 gives N 60 E, 135 gives N 45 W, 200
                    // gives S 70 W and 300 gives S 30 E.
                    if (val >= 270.0)
                    {
                        val = val - 270.0;
                        sPrefix = "S"; sSuffix = "E";
                    }
                    else
                    if (val >= 180.0)
                    {
                        val = 270.0 - val;
                        sPrefix = "S"; sSuffix = "W";
                    }
                    else 
                    if (val >= 90.0)
                    {
                        val = val - 90.0;
                        sPrefix = "N"; sSuffix = "W";
                    }
                    else
                    {
                        val = 90.0 - val;
                        sPrefix = "N"; sSuffix = "E";
                    }

                    // Same degree, minute and second split as in DegMinSec, applied to the bearing
                    // angle within its quadrant.
                    dVal = Math.Floor(val);
                    double dPartialDeg = val - dVal;
                    dMin = Math.Floor(dPartialDeg * 60.0);
                    dSec = (dPartialDeg * 60.0 - dMin) * 60.0;
                    // WithoutSpaces only changes the padding around the N/S and E/W letters.
                    string sSpace = (displayFormat == DisplayFormat.WithoutSpaces) ? "" : " ";
                    // The precision ranges differ from DegMinSec: 0 prints degrees only, 1 and 2
                    // add minutes, 3 adds whole seconds, and 4 to 8 print seconds with precision-4
                    // decimals. For example, precision 0 with spaces gives "N 60 E".
                    switch (precision)
                    {
                        case 0:
                            outValue = sPrefix + sSpace + dVal.ToString(g_Culture) + sSpace + sSuffix;
                            break;

                        case 1:
                        case 2:
                            outValue = sPrefix + sSpace + dVal.ToString(g_Culture) + "d" + dMin.ToString("F0", g_Culture) + "\'" + sSpace + sSuffix;
                            break;

                        case 3:
                            outValue = sPrefix + sSpace + dVal.ToString(g_Culture) + "d" + dMin.ToString("F0", g_Culture) + "\'" + dSec.ToString("F0", g_Culture) + "\"" + sSpace + sSuffix;
                            break;

                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                            outValue = sPrefix + sSpace + dVal.ToString(g_Culture) + "d" + dMin.ToString("F0", g_Culture) + "\'" + dSec.ToString("F" + (precision - 4).ToString(g_Culture), g_Culture);
                            if (dimzin == AngularSuppressZero.SuppTrail || dimzin == AngularSuppressZero.SuppLeadAndTrail)
                            {
                                outValue.TrimEnd("0".ToCharArray());
                            }
                            // The closing second mark, the padding and the E/W letter are appended
                            // after the seconds in every precision from 4 to 8.
                            outValue = outValue + "\"";
                            outValue = outValue + sSpace;
                            outValue = outValue + sSuffix;
                            break;

                        default:
                            outValue = "*ERROR*05*";
                            return false;
                    }
                    return true;            // Surveyors
                // Any other angular mode is not formatted and returns false with a marker.
                default:
                    outValue = "*ERROR*NOT_IMPLEMENTED*";
                    return false;           // Custom without base angle (or Gon-125, or...)
            }   // switch AngularMode
        }

        /// <summary>
        /// Convert length value to string with the global (document) settings
        /// </summary>
        public static bool Lin2Str(double srcValue, out string outValue)
        {
            // All arguments are sentinels, so the output follows the document settings; with no
            // defaults registered the call returns false with an empty string.
            return Lin2Str(srcValue, out outValue, Name.Default, Name.Default, LinearMode.Default, -1, LinearSuppressZero.Default, DisplayFormat.Default);
        }

        /// <summary>
        /// Length in the units of the dimension style dim (Name.MC_STANDARD, Name.MC_LAST): this library keeps one
        /// set of settings, the document's, so every style formats with them.
        /// </summary>
        public static bool Lin2Str(double srcValue, out string outValue, Name dim)
        {
            return Lin2Str(srcValue, out outValue);
        }

        /// <summary>
        /// Flow: map abstract size names to concrete units, fill sentinels from the defaults,
        /// reject anything unresolved, force feet for the engineering and architectural modes,
        /// convert, split into feet and inches when the output is feet, then format by mode. Early
        /// failures leave outValue empty.
        /// </summary>
        public static bool Lin2Str(double srcValue, out string outValue, Name inputUnit, 
                                   Name outputUnit, LinearMode mode, int precision, 
                                   LinearSuppressZero dimzin, DisplayFormat displayFormat)
        {
            outValue = "";

            // Only the output unit goes through Simplify, and it does so before default
            // resolution. A LinearSmall, LinearMiddle or LinearLarge input unit is looked up as
            // given.
            outputUnit = Simplify(outputUnit);
            if (g_defaultsGetter != null)
            {
                if (inputUnit == Name.Default)
                    inputUnit = g_defaultsGetter.LinearUnitName;

                if (outputUnit == Name.Default)
                    outputUnit = g_defaultsGetter.LinearUnitName;

                if (mode == LinearMode.Default)
                    mode = g_defaultsGetter.LinearMode;

                if (precision == -1)
                    precision = g_defaultsGetter.LinearPrecision;

                if (dimzin == LinearSuppressZero.Default)
                    dimzin = g_defaultsGetter.LinearSuppressZero;
            }

            // With no defaults registered, any sentinel reaching here makes the call fail with an
            // empty string.
            if (mode == LinearMode.Default 
             || precision == -1
             || dimzin == LinearSuppressZero.Default
             || inputUnit == Name.Default
             || outputUnit == Name.Default)
             return false;

            /// Unit displayed for architecural/engineering modes is always Name.Feet in fact
            if (mode == LinearMode.Engineering || mode == LinearMode.Architectural)
            {
                // These two modes always print feet and inches, whatever output unit was
                // requested.
                outputUnit = Name.Feet;
                // An Undefined input unit can fall back to the document's linear unit in this case
                // only; in other modes it stays Undefined and is looked up as such.
                if (inputUnit == Name.Undefined && g_defaultsGetter != null)
                    inputUnit = g_defaultsGetter.LinearUnitName;
            }

            // An Undefined output unit means "keep the input unit", so the factor below becomes 1.
            if (outputUnit == Name.Undefined)
                outputUnit = inputUnit;

            MeasureItemDB db = MeasureItemDB.Get();
            MeasureItem inUnit = db.GetItem(MeasureCategory.Linear, inputUnit);
            MeasureItem outUnit = db.GetItem(MeasureCategory.Linear, outputUnit);
            // An unknown unit on either side fails with an empty outValue.
            if (inUnit == null || outUnit == null)
                return false;

            // The value is converted through the two Multipliers. For example, if an inch's
            // Multiplier is one twelfth of a foot's, 30 inches gives val 2.5 in feet.
            double val = srcValue * inUnit.Multiplier / outUnit.Multiplier;
            double whFeetVal = 0.0;
            double whInchVal = 0.0;
            if (outputUnit == Name.Feet)        // We guess feet are always related width "abstract line inch" multiplier... Hack!!!
            {
                // eps is half a unit of the precision+2 decimal place; at precision 2 it is
                // 0.0005. It stops a value such as 2.99999 from flooring to 2 feet with 11.9999
                // inches: it becomes 3 feet with a tiny negative inch part instead.
                double eps = 5.0 / Math.Pow(10, (precision + 2));
                if (val >= 0.0)
                {
                    // For 2.5 feet this gives whole feet 2 and inches 6.
                    whFeetVal = Math.Floor(val + eps);
                    whInchVal = (val - whFeetVal) * 12;
                }
                else
                {
                    // Negative lengths round toward zero, and the inch part is negated so it stays
                    // positive. The sign is carried by the feet: -2.5 gives -2 feet and 6 inches.
                    whFeetVal = Math.Ceiling(val - eps);
                    whInchVal = (val - whFeetVal) * (-12.0);
                }
            }

            switch (mode)
            {
                case LinearMode.Scientific:
                    // Format "e9" gives nine mantissa decimals and a signed three-digit exponent,
                    // for example "1.234500000e+003", which splits on 'e' into mantissa and
                    // exponent.
                    outValue = val.ToString("e9", g_Culture);
                    List<string> mantissaAndExponent = outValue.Split("e".ToCharArray()).ToList();
                    if (mantissaAndExponent.Count != 2)
                        return false;

                    double mantis = MeasureItemDB.ToDoubleEx(mantissaAndExponent[0]);
                    // Only exponents of the form sign, 0, two digits are accepted, so magnitudes
                    // of 1e100 or more fail. The two remaining digits become the printed exponent.
                    if (mantissaAndExponent[1].Length != 4 || mantissaAndExponent[1][1] != '0')
                        return false;

                    string sgn = mantissaAndExponent[1][0].ToString(g_Culture);
                    if (sgn != "+" && sgn != "-")
                        return false;

                    string exp = mantissaAndExponent[1].Substring(2);
                    switch (dimzin)
                    {
                        case LinearSuppressZero.SuppLead:
                            outValue = MeasureItemDB.McCutLeadingZeroes(mantis, precision);
                            break;
                        case LinearSuppressZero.SuppTrail:
                            outValue = MeasureItemDB.McCutTrailingZeroes(mantis, precision);
                            break;
                        case LinearSuppressZero.SuppLeadAndTrail:
                            outValue = MeasureItemDB.McCutLeadingAndTrailingZeroes(mantis, precision);
                            break;
                        default:
                            // Without a suppression mode, a precision below 9 reformats the parsed
                            // mantissa. For example, 1234.5 at precision 2 gives "1.23E+03"; a
                            // precision of 9 or more keeps the original nine-decimal mantissa
                            // text.
                            if (precision < 9)
                                outValue = String.Format(g_Culture, "{0:F" + precision.ToString(g_Culture) + "}", mantis);
                            else
                                outValue = mantissaAndExponent[0];
                            break;
                    }
                    // The exponent is rebuilt with an upper-case E and only two digits, as in
                    // "E+03".
                    outValue = outValue + "E";
                    outValue = outValue + sgn;
                    outValue = outValue + exp;
                    return true;            // Scientific

                case LinearMode.Decimal:
                    switch (dimzin)
                    {
                        case LinearSuppressZero.SuppLead:
                            outValue = MeasureItemDB.McCutLeadingZeroes(val, precision);
                            break;
                        case LinearSuppressZero.SuppTrail:
                            outValue = MeasureItemDB.McCutTrailingZeroes(val, precision);
                            break;
                        case LinearSuppressZero.SuppLeadAndTrail:
                            outValue = MeasureItemDB.McCutLeadingAndTrailingZeroes(val, precision);
                            break;
                        default:
                            // Without a suppression mode the value is printed with exactly
                            // precision decimals; 2.5 at precision 3 gives "2.500".
                            outValue = val.ToString("F" + precision.ToString(g_Culture), g_Culture);
                            break;
                    }
                    return true;            // Decimal

                case LinearMode.Engineering:
                    outValue = "";
                    bool bInchesWerePrinted = false;

                    // Whole feet are dropped only when they are zero and dimzin is one of the
                    // listed modes; InclFeetSuppInch and the other modes always print them.
                    bool bSuppFeet = (dimzin == LinearSuppressZero.SuppFeetSuppInch || dimzin == LinearSuppressZero.SuppFeetInclInch
                       || dimzin == LinearSuppressZero.SuppLead       || dimzin == LinearSuppressZero.SuppTrail
                       || dimzin == LinearSuppressZero.SuppLeadAndTrail) && whFeetVal == 0.0;
                    if (!bSuppFeet)
                        outValue = outValue + whFeetVal.ToString(g_Culture) + "\'";

                    // The inch text always goes through trailing-zero trimming, whatever dimzin
                    // is. Zero inches are recognised by that text being exactly "0".
                    string inchText = MeasureItemDB.McCutTrailingZeroes(whInchVal, precision);
                    bool bSuppInches = (dimzin == LinearSuppressZero.SuppFeetSuppInch || dimzin == LinearSuppressZero.InclFeetSuppInch
                       || dimzin == LinearSuppressZero.SuppLead       || dimzin == LinearSuppressZero.SuppTrail
                       || dimzin == LinearSuppressZero.SuppLeadAndTrail) && inchText.ToString() == "0";
                    if (!bSuppInches)
                    {
                        // A dash joins feet and inches only when feet were printed. The inch mark
                        // is added only after an inch part, so a value of whole feet alone ends
                        // with the foot mark.
                        if (outValue.Length > 0)
                            outValue = outValue + "-";

                        outValue = outValue + inchText.ToString();
                        bInchesWerePrinted = true;
                    }

                    if (bInchesWerePrinted)
                        outValue = outValue + "\"";

                    // When both parts were suppressed, zero is shown as zero inches instead of an
                    // empty string.
                    if (outValue == "")
                        outValue = "0\"";

                    return true;            // Engineering

                case LinearMode.Fractional:
                    {
                        int t_int = 0, t_num = 0, t_den = 0;

                        // ToPowerOfTwo returns a whole part and a numerator and denominator chosen
                        // by precision. A zero numerator prints the whole part alone; otherwise a
                        // space separates it from the fraction, as in "2 1/2". No unit mark is
                        // added.
                        MeasureItemDB.ToPowerOfTwo(precision, val, out t_int, out t_num, out t_den);
                        if (t_num > 0)
                            outValue = t_int.ToString(g_Culture) + " " + t_num.ToString(g_Culture) + "/" + t_den.ToString(g_Culture); 
                        else
                            outValue = t_int.ToString(g_Culture);

                        return true;            // Fractional
                    }

                case LinearMode.Architectural:
                    {
                        int t_int = 0, t_num = 0, t_den = 0;

                        // Only the inch remainder is turned into a fraction; the whole feet come
                        // from the split above.
                        MeasureItemDB.ToPowerOfTwo(precision, whInchVal, out t_int, out t_num, out t_den);

                        outValue = "";
                        string partText = "";

                        bool bWFeetWasPrinted = false, bWInchesWasPrinted = false;

                        if (!((dimzin == LinearSuppressZero.SuppFeetSuppInch || dimzin == LinearSuppressZero.SuppFeetInclInch 
                          || dimzin == LinearSuppressZero.SuppLead         || dimzin == LinearSuppressZero.SuppTrail    
                          || dimzin == LinearSuppressZero.SuppLeadAndTrail) && whFeetVal == 0.0))
                        {
                            // The custom format "0f" prints the rounded whole feet followed by a
                            // literal f, so 2 feet become "2f".
                            partText = whFeetVal.ToString("0f", g_Culture);
                            outValue = outValue + partText.ToString();
                            bWFeetWasPrinted = true;
                        }

                        // Zero whole inches are dropped under the listed modes. SuppTrail is the
                        // exception: it keeps the "0" when feet were printed and a fraction
                        // follows, giving text like "2f-0 1/2".
                        if (!((dimzin == LinearSuppressZero.SuppFeetSuppInch || dimzin == LinearSuppressZero.InclFeetSuppInch 
                          || dimzin == LinearSuppressZero.SuppLead         
                          || (dimzin == LinearSuppressZero.SuppTrail && !(bWFeetWasPrinted && t_num != 0)) 
                          || dimzin == LinearSuppressZero.SuppLeadAndTrail) && t_int == 0))
                        {
                            if (outValue.Length > 0)
                                outValue = outValue + "-";

                            partText = t_int.ToString(g_Culture);
                            outValue = outValue + partText.ToString();
                            bWInchesWasPrinted = true;
                        }

                        if (t_num > 0)
                        {
                            // The fraction follows whole inches after a space. When only feet
                            // precede it, a dash is used instead, and at the start of the text it
                            // takes no separator.
                            if (outValue.Length > 0)
                            {
                                if (bWInchesWasPrinted)
                                    outValue = outValue + " ";
                                else
                                    outValue = outValue + "-";
                            }
                            partText = t_num.ToString(g_Culture) + "/" + t_den.ToString(g_Culture);
                            outValue = outValue + partText;

                            bWInchesWasPrinted = true;
                        }
                        if (bWInchesWasPrinted)
                            outValue = outValue + "\"";

                        // When every part was suppressed, zero is shown as zero inches.
                        if (outValue == "")
                            outValue = "0\"";
                        return true;            // Architectural
                    }
                // Scientific, Decimal, Engineering, Fractional and Architectural are handled; any
                // other mode fails with a marker.
                default:
                    outValue = "*ERROR*NOT_IMPLEMENTED*";
                    return false;
            }   // switch LinearMode
        }

        /// <summary>
        /// Works like Lin2Str but looks units up in the Areal category, with no feet and inches
        /// split. Units left at Default take the document's linear unit name, which is then looked
        /// up among the areal units. Engineering and Architectural fall through to plain decimal
        /// output.
        /// </summary>
        public static bool Area2Str(double srcValue, out string outValue, Name inputUnit,
                                   Name outputUnit, LinearMode mode, int precision,
                                   LinearSuppressZero dimzin, DisplayFormat displayFormat)
        {
            // Early failures return this marker rather than the empty string Lin2Str leaves.
            outValue = "*ERROR*NOT*CONVERTED*";

            outputUnit = Simplify(outputUnit);
            if (g_defaultsGetter != null)
            {
                if (inputUnit == Name.Default)
                    inputUnit = g_defaultsGetter.LinearUnitName;

                if (outputUnit == Name.Default)
                    outputUnit = g_defaultsGetter.LinearUnitName;

                if (mode == LinearMode.Default)
                    mode = g_defaultsGetter.LinearMode;

                if (precision == -1)
                    precision = g_defaultsGetter.LinearPrecision;

                if (dimzin == LinearSuppressZero.Default)
                    dimzin = g_defaultsGetter.LinearSuppressZero;
            }

            if (mode == LinearMode.Default
             || precision == -1
             || dimzin == LinearSuppressZero.Default
             || inputUnit == Name.Default
             || outputUnit == Name.Default)
             return false;

            MeasureItemDB db = MeasureItemDB.Get();
            MeasureItem inUnit = db.GetItem(MeasureCategory.Areal, inputUnit);
            MeasureItem outUnit = db.GetItem(MeasureCategory.Areal, outputUnit);
            if (inUnit == null || outUnit == null)
                return false;

            // The same ratio of Multipliers as for lengths, taken from the areal entries.
            double val = srcValue * inUnit.Multiplier / outUnit.Multiplier;

            switch (mode)
            {
                case LinearMode.Scientific:
                    outValue = val.ToString("e9", g_Culture);
                    string[] mantissaAndExponent = outValue.Split("e".ToCharArray());
                    // Same exponent checks as Lin2Str. Without a suppression mode, though, the
                    // full nine-decimal mantissa text is kept whatever the precision is.
                    if (mantissaAndExponent.Count() != 2)
                        return false;

                    double mantis = MeasureItemDB.ToDoubleEx(mantissaAndExponent[0]);
                    if (mantissaAndExponent[1].Length != 4 || mantissaAndExponent[1][1] != '0')
                        return false;

                    string sgn = mantissaAndExponent[1][0].ToString(g_Culture);
                    if (sgn != "+" && sgn != "-")
                        return false;

                    string exp = mantissaAndExponent[1].Substring(2);
                    switch (dimzin)
                    {
                        case LinearSuppressZero.SuppLead:
                            outValue = MeasureItemDB.McCutLeadingZeroes(mantis, precision);
                            break;
                        case LinearSuppressZero.SuppTrail:
                            outValue = MeasureItemDB.McCutTrailingZeroes(mantis, precision);
                            break;
                        case LinearSuppressZero.SuppLeadAndTrail:
                            outValue = MeasureItemDB.McCutLeadingAndTrailingZeroes(mantis, precision);
                            break;
                        default:
                            outValue = mantissaAndExponent[0];
                            break;
                    }
                    outValue = outValue + "E";
                    outValue = outValue + sgn;
                    outValue = outValue + exp;
                    return true;            // Scientific

                case LinearMode.Fractional:
                    {
                        int t_int = 0, t_num = 0, t_den = 0;

                        MeasureItemDB.ToPowerOfTwo(precision, val, out t_int, out t_num, out t_den);
                        if (t_num > 0)
                            outValue = t_int.ToString(g_Culture) + " " + t_num.ToString(g_Culture) + "/" + t_den.ToString(g_Culture);
                        else
                            outValue = t_int.ToString(g_Culture);

                        return true;            // Fractional
                    }
                // Every mode other than Scientific and Fractional, including Decimal, Engineering
                // and Architectural, prints a plain decimal number.
                default:
                    switch (dimzin)
                    {
                        case LinearSuppressZero.SuppLead:
                            outValue = MeasureItemDB.McCutLeadingZeroes(val, precision);
                            break;
                        case LinearSuppressZero.SuppTrail:
                            outValue = MeasureItemDB.McCutTrailingZeroes(val, precision);
                            break;
                        case LinearSuppressZero.SuppLeadAndTrail:
                            outValue = MeasureItemDB.McCutLeadingAndTrailingZeroes(val, precision);
                            break;
                        default:
                            outValue = val.ToString("F" + precision.ToString(g_Culture), g_Culture);
                            break;
                    }
                    return true;            // Default decimal
            }   // switch LinearMode
        }
        /// <summary>
        /// Identical in structure to Area2Str, but works on the Volumetric category. Default units
        /// likewise take the document's linear unit name.
        /// </summary>
        public static bool Volume2Str(double srcValue, out string outValue, Name inputUnit,
                                   Name outputUnit, LinearMode mode, int precision,
                                   LinearSuppressZero dimzin, DisplayFormat displayFormat)
        {
            outValue = "*ERROR*NOT*CONVERTED*";

            outputUnit = Simplify(outputUnit);
            if (g_defaultsGetter != null)
            {
                if (inputUnit == Name.Default)
                    inputUnit = g_defaultsGetter.LinearUnitName;

                if (outputUnit == Name.Default)
                    outputUnit = g_defaultsGetter.LinearUnitName;

                if (mode == LinearMode.Default)
                    mode = g_defaultsGetter.LinearMode;

                if (precision == -1)
                    precision = g_defaultsGetter.LinearPrecision;

                if (dimzin == LinearSuppressZero.Default)
                    dimzin = g_defaultsGetter.LinearSuppressZero;
            }

            if (mode == LinearMode.Default
             || precision == -1
             || dimzin == LinearSuppressZero.Default
             || inputUnit == Name.Default
             || outputUnit == Name.Default)
                return false;

            MeasureItemDB db = MeasureItemDB.Get();
            MeasureItem inUnit = db.GetItem(MeasureCategory.Volumetric, inputUnit);
            MeasureItem outUnit = db.GetItem(MeasureCategory.Volumetric, outputUnit);
            if (inUnit == null || outUnit == null)
                return false;

            // Scales through the volumetric Multipliers; the mode branches below match Area2Str's.
            double val = srcValue * inUnit.Multiplier / outUnit.Multiplier;

            switch (mode)
            {
                case LinearMode.Scientific:
                    outValue = val.ToString("e9", g_Culture);
                    string[] mantissaAndExponent = outValue.Split("e".ToCharArray());
                    if (mantissaAndExponent.Count() != 2)
                        return false;

                    double mantis = MeasureItemDB.ToDoubleEx(mantissaAndExponent[0]);
                    if (mantissaAndExponent[1].Length != 4 || mantissaAndExponent[1][1] != '0')
                        return false;

                    string sgn = mantissaAndExponent[1][0].ToString(g_Culture);
                    if (sgn != "+" && sgn != "-")
                        return false;

                    string exp = mantissaAndExponent[1].Substring(2);
                    switch (dimzin)
                    {
                        case LinearSuppressZero.SuppLead:
                            outValue = MeasureItemDB.McCutLeadingZeroes(mantis, precision);
                            break;
                        case LinearSuppressZero.SuppTrail:
                            outValue = MeasureItemDB.McCutTrailingZeroes(mantis, precision);
                            break;
                        case LinearSuppressZero.SuppLeadAndTrail:
                            outValue = MeasureItemDB.McCutLeadingAndTrailingZeroes(mantis, precision);
                            break;
                        default:
                            outValue = mantissaAndExponent[0];
                            break;
                    }
                    outValue = outValue + "E";
                    outValue = outValue + sgn;
                    outValue = outValue + exp;
                    return true;            // Scientific

                case LinearMode.Fractional:
                    {
                        int t_int = 0, t_num = 0, t_den = 0;

                        MeasureItemDB.ToPowerOfTwo(precision, val, out t_int, out t_num, out t_den);
                        if (t_num > 0)
                            outValue = t_int.ToString(g_Culture) + " " + t_num.ToString(g_Culture) + "/" + t_den.ToString(g_Culture);
                        else
                            outValue = t_int.ToString(g_Culture);

                        return true;            // Fractional
                    }
                default:
                    switch (dimzin)
                    {
                        case LinearSuppressZero.SuppLead:
                            outValue = MeasureItemDB.McCutLeadingZeroes(val, precision);
                            break;
                        case LinearSuppressZero.SuppTrail:
                            outValue = MeasureItemDB.McCutTrailingZeroes(val, precision);
                            break;
                        case LinearSuppressZero.SuppLeadAndTrail:
                            outValue = MeasureItemDB.McCutLeadingAndTrailingZeroes(val, precision);
                            break;
                        default:
                            outValue = val.ToString("F" + precision.ToString(g_Culture), g_Culture);
                            break;
                    }
                    return true;            // Default decimal
            }   // switch LinearMode
        }
        //- Conversions to text
        //+ Conversions from text

        /// <summary>
        /// Convert angle from string to double value in document units with the global settings
        /// </summary>
        public static bool Str2Ang(string srcValue, out double outValue)
        {
            // Every setting is a sentinel, so the document defaults decide the parsing unit, the
            // result unit, the direction and the base angle.
            return Str2Ang(srcValue, out outValue, DocumentDefaults.DEF_BASE_ANGLE, -1, Name.Default, Name.Default);
        }

        /// <summary>
        /// Convert angle from string to actual double value in document units 
        /// </summary>
        /// <param name="srcValue">Text to convert from</param>
        /// <param name="outValue">Parsed value, in document units</param>
        /// <param name="baseAngle">Base angle (TiedAngle) in document units</param>
        /// <param name="direction">Angle measure direction. 1 for clockwise, 0 for counterclockwise</param>
        /// <param name="unit">Measure unit used while parsing string</param>
        /// <param name="defUnit">Units to return result as</param>
        /// <returns></returns>
        public static bool Str2Ang(string srcValue, out double outValue, double baseAngle, int direction, Name unit, Name defUnit)
        {
            // Reverses Ang2Str's shift: McStr2Data parses and converts the text, then the
            // direction sign is applied and the base angle is added. For example, "60" with base
            // 90 and clockwise direction gives 90 - 60 = 30.
            if (g_defaultsGetter != null)
            {
                if (direction == -1)
                    direction = g_defaultsGetter.AngleDirection;

                if (unit == Name.Default)
                    unit = g_defaultsGetter.AngularUnitName;

                if (defUnit == Name.Default)
                    defUnit = g_defaultsGetter.AngularUnitName;

                if (DocumentDefaults.isDefaultBaseAngle(baseAngle))
                    baseAngle = g_defaultsGetter.BaseAngle;
            }

            // The out parameter must be assigned before the early return, so failures report 0.0.
            outValue = 0.0;
            // Unlike Str2Lin, any sentinel left unresolved makes parsing fail before the text is
            // examined.
            if (direction == -1 || unit == Name.Default || defUnit == Name.Default || DocumentDefaults.isDefaultBaseAngle(baseAngle))
                return false;

            bool res = MeasureItemDB.McStr2Data(MeasureCategory.Angular, srcValue, out outValue, unit, defUnit);
            if (!res)
                return res;

            // The base angle is added as given, with no unit factor and no wrapping into a single
            // turn, so results can be negative or exceed a full turn.
            outValue = outValue * ((direction == 1) ? -1 : 1);
            outValue = baseAngle + outValue;
            return res;
        }

        /// <summary>
        /// Convert length from string to double value in document units with the global settings
        /// </summary>
        public static bool Str2Lin(string srcValue, out double outValue)
        {
            // Both units are sentinels, so the document's linear unit is used for parsing and for
            // the result.
            return Str2Lin(srcValue, out outValue, Name.Default, Name.Default);
        }

        /// <summary>
        /// Convert length from string to actual double value in document units 
        /// </summary>
        /// <param name="srcValue">Text to convert from</param>
        /// <param name="outValue">Parsed value, in document units</param>
        /// <param name="unit">Measure unit used while parsing string</param>
        /// <param name="defUnit">Units to return result as</param>
        /// <returns></returns>
        public static bool Str2Lin(string srcValue, out double outValue, Name unit, Name defUnit)
        {
            // The result unit is simplified before default resolution; the parsing unit is not.
            defUnit = Simplify(defUnit);
            if (g_defaultsGetter != null)
            {
                if (unit == Name.Default)
                    unit = g_defaultsGetter.LinearUnitName;

                if (defUnit == Name.Default)
                    defUnit = g_defaultsGetter.LinearUnitName;
            }

            // An Undefined result unit keeps the value in the unit used for parsing.
            if (defUnit == Name.Undefined) {
                defUnit = unit;
            }

            // No sentinel check is done here. Without defaults, Default units are passed on to
            // McStr2Data as they are.
            return MeasureItemDB.McStr2Data(MeasureCategory.Linear, srcValue, out outValue, unit, defUnit);
        }

        public static bool Str2Area(string srcValue, out double outValue, Name unit, Name defUnit)
        {
            // Unresolved units take the document's linear unit name, which is then looked up in
            // the Areal category. No sentinel check or Undefined fallback is applied.
            defUnit = Simplify(defUnit);
            if (g_defaultsGetter != null)
            {
                if (unit == Name.Default)
                    unit = g_defaultsGetter.LinearUnitName;            // !!!

                if (defUnit == Name.Default)
                    defUnit = g_defaultsGetter.LinearUnitName;         // !!!
            }

            return MeasureItemDB.McStr2Data(MeasureCategory.Areal, srcValue, out outValue, unit, defUnit);
        }
        public static bool Str2Volume(string srcValue, out double outValue, Name unit, Name defUnit)
        {
            // Same resolution as Str2Area, with the Volumetric category.
            defUnit = Simplify(defUnit);
            if (g_defaultsGetter != null)
            {
                if (unit == Name.Default)
                    unit = g_defaultsGetter.LinearUnitName;            // !!!

                if (defUnit == Name.Default)
                    defUnit = g_defaultsGetter.LinearUnitName;         // !!!
            }

            return MeasureItemDB.McStr2Data(MeasureCategory.Volumetric, srcValue, out outValue, unit, defUnit);
        }
        //- Conversions from text

        //+ Default M.Us
        public static bool GetDefaultMeasureUnitName(MeasureCategory category, Name unit, out string unitName)
        {
            // Always returns true; unitName holds whatever MeasureItemDB returns for the resolved
            // category and unit.
            if (g_defaultsGetter != null && unit == Name.Default)
                unit = g_defaultsGetter.getUnitName(category);

            MeasureItemDB db = MeasureItemDB.Get();
            unitName = db.GetDefaultMatchString(category, unit);
            return true;
        }
        public static bool FindMeasureUnitByDefaultName(string unitName, out MeasureCategory category, out Name unit)
        {
            // The reverse lookup of GetDefaultMeasureUnitName: finds the category and unit whose
            // default text matches unitName.
            MeasureItemDB db = MeasureItemDB.Get();
            return db.GetIdForDefaultMatchString(unitName, out category, out unit);
        }
        private static Name Simplify(Name unit)
        {
            // Maps the three abstract size names to the concrete units MeasureItemDB is configured
            // with; every other name passes through unchanged.
            switch (unit)
            {
                case Name.LinearSmall:
                    return MeasureItemDB.Get().LinearSmall;
                case Name.LinearMiddle:
                    return MeasureItemDB.Get().LinearMiddle;
                case Name.LinearLarge:
                    return MeasureItemDB.Get().LinearLarge;
                default:
                    return unit;
            }
        }
        //- Default M.Us
    }
}
