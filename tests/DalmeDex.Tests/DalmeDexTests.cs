/*
 * Checks three DalmeDex helpers. The first is the report comparer, which orders string values as
 * numbers. The second is MergeXmlSettings, which is reached by reflection from its type name and
 * overlays the user's IFC import settings on the defaults. The third is TreeViewProgressReporter,
 * whose static Start, DoStep and Stop calls drive the progress object returned by
 * McContext.GetProgress. The reporter's step count lives across tests, so the last test checks
 * that Start discards a count left behind by Stop.
 */
using System.Collections;
using System.Xml;
using DalmeDex.CheckIM;
using DalmeDex.IFC.TreeViewClasses;
using Pelvira.AplicationServices;
using Xunit;

namespace DalmeDex.Tests
{
    public class DalmeDexTests
    {
        /// <summary>
        /// The comparer reads this property through the PropertyInfo it is given.
        /// </summary>
        public class Entry { public string Value { get; set; } }

        [Fact]
        public void ReportColumnsOfNumbersSortAsNumbersWithNonNumbersFirst()
        {
            // ArrayList is used because ArrayList.Sort takes a non-generic IComparer.
            var list = new ArrayList { new Entry { Value = "10" }, new Entry { Value = "abc" }, new Entry { Value = "-3" }, new Entry { Value = "2" } };
            // In ascending order, a value that does not parse ("abc") comes first, then the
            // numbers by value: -3, 2, 10, whereas string order would put "10" before "2".
            list.Sort(new ReportCheckEntryStringAsDoubleComparer(typeof(Entry).GetProperty("Value"), true));
            Assert.Equal(new[] { "abc", "-3", "2", "10" }, System.Array.ConvertAll(list.ToArray(), e => ((Entry)e).Value));
            // Descending reverses the whole order, so "10" is first and the non-number is last.
            list.Sort(new ReportCheckEntryStringAsDoubleComparer(typeof(Entry).GetProperty("Value"), false));
            Assert.Equal("10", ((Entry)list[0]).Value);
            Assert.Equal("abc", ((Entry)list[3]).Value);
        }

        [Fact]
        public void ImportSettingsOfTheUserOverrideTheDefaultClassesAndEmptyValuesGetDefaults()
        {
            // The IFC import settings: the default file's classes, overlaid by the user's file (the dialog's source).
            var defaults = new XmlDocument();
            // IfcWallStandardCase is nested inside IfcWall, and IfcSlab has all of its values
            // empty.
            defaults.LoadXml("<root><IfcClass name='IfcWall' layer='Walls' color='RGB(1,2,3)' visible='true'>"
                + "<IfcClass name='IfcWallStandardCase' layer='Walls' color='ByLayer' visible='true'/></IfcClass>"
                + "<IfcClass name='IfcSlab' layer='' color='' visible=''/></root>");
            var user = new XmlDocument();
            // The user file overrides the nested class and adds IfcDoor, a class the defaults
            // lack.
            user.LoadXml("<root><IfcClass name='IfcWallStandardCase' layer='W2' color='RGB(9,9,9)' visible='false'/>"
                + "<IfcClass name='IfcDoor' layer='Doors' color='ByLayer' visible='true'/></root>");
            var merge = typeof(ReportCheckEntryStringAsDoubleComparer).Assembly.GetType("DalmeDex.IFC.ISD.ImportSettings").GetMethod("MergeXmlSettings");

            // A null target works because MergeXmlSettings is static.
            var merged = (XmlDocument)merge.Invoke(null, new object[] { defaults, user });

            // "//" finds the class at any depth, so the override reaches the nested element.
            var nested = (XmlElement)merged.SelectSingleNode("//IfcClass[@name='IfcWallStandardCase']");
            Assert.Equal(new[] { "W2", "RGB(9,9,9)", "false" }, new[] { nested.GetAttribute("layer"), nested.GetAttribute("color"), nested.GetAttribute("visible") });
            Assert.Null(merged.SelectSingleNode("//IfcClass[@name='IfcDoor']")); // only classes of the defaults
            // Empty values are filled in: color becomes "ByObject", visible becomes "true", and
            // layer is given a non-empty value.
            var slab = (XmlElement)merged.SelectSingleNode("root/IfcClass[@name='IfcSlab']");
            Assert.Equal(new[] { "ByObject", "true" }, new[] { slab.GetAttribute("color"), slab.GetAttribute("visible") });
            Assert.False(string.IsNullOrEmpty(slab.GetAttribute("layer")));
            // The merge does not modify the defaults document, so it must work on a separate copy.
            Assert.Equal("Walls", ((XmlElement)defaults.SelectSingleNode("//IfcClass[@name='IfcWallStandardCase']")).GetAttribute("layer")); // defaults untouched
        }

        [Fact]
        public void TreeProgressRunsFromZeroToFullInTenGradesAndResetsOnStop()
        {
            var progress = McContext.GetProgress();
            // A total of 0 steps shows no bar, so Text keeps its null value.
            TreeViewProgressReporter.Start("IFC", 0, false); // nothing to count: no bar
            Assert.Null(progress.Text);
            TreeViewProgressReporter.Start("IFC", 40, false);
            Assert.Equal("IFC", progress.Text);
            // Max is 100 whatever the count. With 40 steps, the bar moves in ten grades of 4
            // steps, each worth 10.
            Assert.Equal(100, progress.Max);
            for (int i = 0; i < 3; i++) TreeViewProgressReporter.DoStep();
            // Three steps are below one grade, so Position is unchanged. The fourth step draws 10.
            Assert.Equal(0, progress.Position); // drawn every 4th step only
            TreeViewProgressReporter.DoStep();
            Assert.Equal(10, progress.Position, 6);
            for (int i = 0; i < 40; i++) TreeViewProgressReporter.DoStep();
            // After 44 steps, Position stays at 100 and does not go past it.
            Assert.Equal(100, progress.Position, 6); // extra steps stay within the range
            TreeViewProgressReporter.Stop();
            Assert.True(progress.IsStopped);
            // Stop resets Position to 0 and Text to "".
            Assert.Equal(0, progress.Position);
            Assert.Equal("", progress.Text);
        }

        [Fact]
        public void TreeProgressStartedAgainAfterAStopInMidGradeDrawsItsSteps()
        {
            var progress = McContext.GetProgress();
            TreeViewProgressReporter.Start("IFC", 40, false);
            for (int i = 0; i < 3; i++) TreeViewProgressReporter.DoStep(); // stopped before the grade's 4th step
            TreeViewProgressReporter.Stop();
            // Five steps are fewer than ten, so each one is drawn: 100 / 5 = 20. A result of 20,
            // not 0, shows that the three steps left from the stopped run were discarded.
            TreeViewProgressReporter.Start("IFC", 5, false); // fewer than 10 steps: every step is drawn
            TreeViewProgressReporter.DoStep();
            Assert.Equal(20, progress.Position, 6);
            TreeViewProgressReporter.Stop();
        }
    }
}
