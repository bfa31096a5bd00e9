using System.Collections;
using DalmeDex.CheckIM;
using DalmeDex.IFC.TreeViewClasses;
using Pelvira.AplicationServices;
using Xunit;

namespace DalmeDex.Tests
{
    public class DalmeDexTests
    {
        public class Entry { public string Value { get; set; } }

        [Fact]
        public void ReportColumnsOfNumbersSortAsNumbersWithNonNumbersFirst()
        {
            var list = new ArrayList { new Entry { Value = "10" }, new Entry { Value = "abc" }, new Entry { Value = "-3" }, new Entry { Value = "2" } };
            list.Sort(new ReportCheckEntryStringAsDoubleComparer(typeof(Entry).GetProperty("Value"), true));
            Assert.Equal(new[] { "abc", "-3", "2", "10" }, System.Array.ConvertAll(list.ToArray(), e => ((Entry)e).Value));
            list.Sort(new ReportCheckEntryStringAsDoubleComparer(typeof(Entry).GetProperty("Value"), false));
            Assert.Equal("10", ((Entry)list[0]).Value);
            Assert.Equal("abc", ((Entry)list[3]).Value);
        }

        [Fact]
        public void TreeProgressRunsFromZeroToFullInTenGradesAndResetsOnStop()
        {
            var progress = McContext.GetProgress();
            TreeViewProgressReporter.Start("IFC", 0, false); // nothing to count: no bar
            Assert.Null(progress.Text);
            TreeViewProgressReporter.Start("IFC", 40, false);
            Assert.Equal("IFC", progress.Text);
            Assert.Equal(100, progress.Max);
            for (int i = 0; i < 3; i++) TreeViewProgressReporter.DoStep();
            Assert.Equal(0, progress.Position); // drawn every 4th step only
            TreeViewProgressReporter.DoStep();
            Assert.Equal(10, progress.Position, 6);
            for (int i = 0; i < 40; i++) TreeViewProgressReporter.DoStep();
            Assert.Equal(100, progress.Position, 6); // extra steps stay within the range
            TreeViewProgressReporter.Stop();
            Assert.True(progress.IsStopped);
            Assert.Equal(0, progress.Position);
            Assert.Equal("", progress.Text);
        }
    }
}
