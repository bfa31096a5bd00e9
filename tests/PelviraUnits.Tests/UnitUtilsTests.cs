/*
 * Checks unit conversion to and from text for lengths, angles, areas and volumes, and the unit
 * names read from units.xml. xUnit builds a new instance for every test, so the constructor sets
 * up the shared static UnitUtils state again each time. That includes the defaults getter, which
 * one test clears. The results assume invariant formatting and the document defaults set there.
 */
using System;
using System.Globalization;
using System.IO;
using Pelvira.Units;
using Xunit;

namespace PelviraUnits.Tests
{
    // UnitUtils as the document uses it: units.xml read once, the document's defaults set.
    public class UnitUtilsTests
    {
        public UnitUtilsTests()
        {
            // The invariant culture fixes '.' as the decimal separator that the expected texts
            // use.
            UnitUtils.SetCulture(CultureInfo.InvariantCulture);
            // units.xml must be copied next to the test assembly; the path is built from the
            // application base directory.
            UnitUtils.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "units.xml"));
            UnitUtils.SetDefaultsGetter(new DocumentDefaults());
        }

        [Fact]
        public void LengthFormatsAndParsesInDocumentUnits()
        {
            // 1500 in the document unit is written in metres with three decimals, "1.500". Parsing
            // "1.5m" at 283 gives 1500 back, so the document unit is the thousandth of a metre.
            Assert.True(UnitUtils.Lin2Str(1500, out string text, Name.Default, Name.Meters, LinearMode.Default, 3, LinearSuppressZero.Default, DisplayFormat.Default));
            Assert.Equal("1.500", text);
            // Trailing-zero suppression turns the two-decimal "1.50" into "1.5".
            Assert.True(UnitUtils.Lin2Str(1500, out text, Name.Default, Name.LinearMiddle, LinearMode.Default, 2, LinearSuppressZero.SuppTrail, DisplayFormat.Default));
            Assert.Equal("1.5", text);
            Assert.True(UnitUtils.Str2Lin("1.5m", out double mm, Name.Default, Name.Default));
            Assert.Equal(1500, mm, 6);
            // 5 feet plus 6 inches is 5 + 6/12 = 5.5 feet.
            Assert.True(UnitUtils.Str2Lin("5'-6\"", out double feet, Name.Default, Name.Feet));
            Assert.Equal(5.5, feet, 6);
            Assert.Equal(12.0, UnitUtils.GetUnitFactor(MeasureCategory.Linear, Name.Feet, Name.Inches), 9);
        }

        [Fact]
        public void EngineeringLengthOfNoUnitWithoutDocumentDefaultsIsNotFormatted()
        {
            // Without document defaults an Undefined source unit cannot be resolved, so the
            // engineering format fails.
            UnitUtils.SetDefaultsGetter(null);
            Assert.False(UnitUtils.Lin2Str(66, out _, Name.Undefined, Name.Feet, LinearMode.Engineering, 2, LinearSuppressZero.SuppTrail, DisplayFormat.Default));
        }

        [Fact]
        public void AngleFormatsAndParses()
        {
            // 90° is π/2 ≈ 1.5708 rad; at four decimals this gets the "r" suffix.
            Assert.True(UnitUtils.Ang2Str(90, out string text, DocumentDefaults.DEF_BASE_ANGLE, -1, AngularMode.Radians, Name.Degrees, 4, AngularSuppressZero.Default, DisplayFormat.Default));
            Assert.Equal("1.5708r", text);
            // 0.5125° is 30.75 minutes, that is 30' plus 0.75·60 = 45".
            Assert.True(UnitUtils.Ang2Str(12.5125, out text, DocumentDefaults.DEF_BASE_ANGLE, -1, AngularMode.DegMinSec, Name.Degrees, 3, AngularSuppressZero.Default, DisplayFormat.Default));
            Assert.Equal("12d30'45\"", text);
            Assert.True(UnitUtils.Str2Ang("12d30'45\"", out double deg, DocumentDefaults.DEF_BASE_ANGLE, -1, Name.Default, Name.Default));
            Assert.Equal(12.5125, deg, 9);
            // Clockwise from a base angle of 90: 60 on the dial is 30 in the document.
            Assert.True(UnitUtils.Str2Ang("60", out deg, 90, 1, Name.Default, Name.Default));
            Assert.Equal(30, deg, 9);
        }

        [Fact]
        public void AreaAndVolumeFormatInTheirOwnUnits()
        {
            // The metre factor is squared for area and cubed for volume: 2,500,000 / 1e6 = 2.50
            // and 1.5e9 / 1e9 = 1.5.
            Assert.True(UnitUtils.Area2Str(2500000, out string area, Name.Default, Name.Meters, LinearMode.Default, 2, LinearSuppressZero.Default, DisplayFormat.Default));
            Assert.Equal("2.50", area);
            Assert.True(UnitUtils.Volume2Str(1.5e9, out string volume, Name.Default, Name.Meters, LinearMode.Default, 1, LinearSuppressZero.Default, DisplayFormat.Default));
            Assert.Equal("1.5", volume);
        }

        [Fact]
        public void ConfigGivesUnitTextsAndDefaultNames()
        {
            // The flag picks the symbol "'"; without it the name "ft" comes back.
            Assert.Equal("'", UnitUtils.GetUnitString(MeasureCategory.Linear, Name.Feet, true));
            Assert.Equal("ft", UnitUtils.GetUnitString(MeasureCategory.Linear, Name.Feet, false));
            // A default name such as "cm2" gives both the category and the unit.
            Assert.True(UnitUtils.FindMeasureUnitByDefaultName("cm2", out MeasureCategory category, out Name unit));
            Assert.Equal(MeasureCategory.Areal, category);
            Assert.Equal(Name.Centimeters, unit);
            // Only a unit text known for the given category is accepted.
            Assert.True(UnitUtils.HasValidUnitString(MeasureCategory.Volumetric, "3 m3"));
            Assert.False(UnitUtils.HasValidUnitString(MeasureCategory.Volumetric, "3 parsec"));
        }

        [Fact]
        public void MalformedTextIsRejected()
        {
            // A failed parse leaves the value at 0, and a unit with no number fails too.
            Assert.False(UnitUtils.Str2Lin("12 bananas", out double value, Name.Default, Name.Default));
            Assert.Equal(0, value);
            Assert.False(UnitUtils.Str2Lin("m", out value, Name.Default, Name.Default));
            // Parsecs is no angular unit, so formatting fails and the text is set to the error
            // marker.
            Assert.False(UnitUtils.Ang2Str(10, out string text, 0, 0, AngularMode.DecimalDegrees, Name.Parsecs, 2, AngularSuppressZero.Default, DisplayFormat.Default));
            Assert.Equal("*ERROR*NOT*PARSED*", text);
        }
    }
}
