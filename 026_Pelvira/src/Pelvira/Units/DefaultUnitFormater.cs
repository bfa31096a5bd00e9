/*
 * Exposes a process-wide IUnitFormater whose default implementation does no unit work. Factors are
 * 1, unit strings are empty, formatting returns its input unchanged, and parsing reads a plain
 * double while ignoring category and units.
 */
using Pelvira.Units;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

namespace Pelvira.Units
{
	public static class DefaultUnitFormater
	{
		/// <summary>
		/// Assigned once by the static constructor, and no setter is shown, so Implementation
		/// returns the same instance for the life of the process.
		/// </summary>
		private static IUnitFormater implementation;

		public static IUnitFormater Implementation => implementation;

		static DefaultUnitFormater()
		{
			implementation = new DefaultImplementation();
		}

        /// <summary>
        /// These attributes keep the class out of the designer and out of DataGridView column
        /// pickers.
        /// </summary>
        [DesignTimeVisible(false)]
        [System.Windows.Forms.DataGridViewColumnDesignTimeVisible(false)]
        private class DefaultImplementation : IUnitFormater
        {
            /// <summary>
            /// Each conversion factor is 1, so multiplying by it leaves values unchanged whatever
            /// the category or units.
            /// </summary>
            public double GetUnitFactor(MeasureCategory category, Name from)
                => 1;

            public double GetUnitFactor(MeasureCategory category, Name from, Name to)
                => 1;

            /// <summary>
            /// Empty unit strings for every overload, so labels built from them carry no unit
            /// suffix.
            /// </summary>
            public string GetUnitString(MeasureCategory category)
                => "";

            public string GetUnitString(MeasureCategory category, Name from)
                => "";

            public string GetUnitString(MeasureCategory category, Name from, bool forControls)
                => "";

            /// <summary>
            /// No unit string is ever accepted as valid, even an empty one.
            /// </summary>
            public bool HasValidUnitString(string value, MeasureCategory category)
                => false;

            /// <summary>
            /// Tries the current culture first, then the invariant culture, so "1.5" still parses
            /// where the culture uses a comma. If both fail, double.Parse is called with the culture's
            /// default styles (allowing group separators) and otherwise throws its normal
            /// FormatException or ArgumentNullException; the category is ignored.
            /// </summary>
            public double ParseUnit(string value, MeasureCategory category)
            {
                // NumberStyles.Float allows a sign, an exponent and white space but not group
                // separators. In a culture that uses a comma, "1.5" fails the first attempt and
                // gives 1.5 through the invariant culture.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out double result) ||
                    double.TryParse(value,
                                    NumberStyles.Float,
                                    CultureInfo.InvariantCulture,
                                    out result))
                    return result;
                else
                    return double.Parse(value);
            }

            /// <summary>
            /// Both overloads ignore inUnit and outUnit, so "2.5" comes back as 2.5 without
            /// conversion.
            /// </summary>
            public double ParseUnit(string value, MeasureCategory category, Name inUnit)
                => ParseUnit(value, category);

            public double ParseUnit(string value,
                                    MeasureCategory category,
                                    Name inUnit,
                                    Name outUnit)
                => ParseUnit(value, category);

            /// <summary>
            /// Every FormatValue overload returns its value argument unchanged. A null input
            /// returns null, and category and units have no effect.
            /// </summary>
            public string FormatValue(string value,
                                        MeasureCategory category)
                => value;

            public string FormatValue(string value,
                                        MeasureCategory category,
                                        Name inUnit)
                => value;

            /// <summary>
            /// The precision argument is ignored, so "3.14159" with precision 2 still returns
            /// "3.14159".
            /// </summary>
            public string FormatValue(string value,
                                        MeasureCategory category,
                                        Name inUnit,
                                        int precision)
                => value;

            public string FormatValue(string value,
                                        MeasureCategory category,
                                        Name inUnit,
                                        Name outUnit)
                => value;

            /// <summary>
            /// The angular and linear modes are ignored as well, so nothing is converted or
            /// reformatted.
            /// </summary>
            public string FormatValue(string value,
                                        MeasureCategory category,
                                        Name inUnit,
                                        Name outUnit,
                                        AngularMode angMode,
                                        LinearMode linMode)
                => value;

            public string FormatValue(string value,
                                      MeasureCategory category,
                                      Name inUnit,
                                      Name outUnit,
                                      AngularMode angMode,
                                      LinearMode linMode,
                                      LinearSuppressZero lsz,
                                      AngularSuppressZero asz)
                => value;

            public string FormatValue(string value,
                                      MeasureCategory category,
                                      Name inUnit,
                                      Name outUnit,
                                      AngularMode angMode,
                                      LinearMode linMode,
                                      LinearSuppressZero lsz,
                                      AngularSuppressZero asz,
                                      DisplayFormat displayFormat)
                => value;

            /// <summary>
            /// Zero suppression, display format and precision are ignored, so "0.50" keeps its
            /// leading and trailing zeros.
            /// </summary>
            public string FormatValue(string value,
                                      MeasureCategory category,
                                      Name inUnit,
                                      Name outUnit,
                                      AngularMode angMode,
                                      LinearMode linMode,
                                      LinearSuppressZero lsz,
                                      AngularSuppressZero asz,
                                      DisplayFormat displayFormat,
                                      int precision)
                => value;

            /// <summary>
            /// The extra integer is ignored too; this overload still returns value as given.
            /// </summary>
            public string FormatValue(string value,
                                      MeasureCategory category,
                                      Name inUnit,
                                      Name outUnit,
                                      AngularMode angMode,
                                      LinearMode linMode,
                                      LinearSuppressZero lsz,
                                      AngularSuppressZero asz,
                                      DisplayFormat displayFormat,
                                      int precision,
                                      int ad)
                => value;
        }
    }
}
