/*
 * Tests three parts of Pelvira.Wpf: the schedule arithmetic of McGanttScheduleHelper over a
 * weekday calendar, PropertyItem rows built from type descriptors, and the property rules of
 * ValidatingViewModel. Each schedule test builds a fresh helper through CreateHelper, so tests
 * share no calendar state. The property grid test builds rows from a Sample object and writes
 * through one row back to that object. The validation tests subclass the view model to reach its
 * protected rule methods, then read the error state after editing the rule list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pelvira.Wpf.Controls.McGanttChart;
using Pelvira.Wpf.Controls.PropertyGrid;
using Xunit;

namespace PelviraWpf.Tests
{
    public class GanttScheduleTests
    {
        // Working time Monday to Friday 9:00-13:00 and 14:00-18:00; Saturday and Sunday off.
        static McGanttScheduleHelper CreateHelper(IDictionary<uint, Task> tasks)
        {
            // Every DayOfWeek value gets a Day, so all seven weekdays are defined. Saturday and
            // Sunday are added with an empty period array rather than left out.
            var days = new List<Day>();
            foreach (DayOfWeek d in Enum.GetValues(typeof(DayOfWeek)))
            {
                bool working = d != DayOfWeek.Saturday && d != DayOfWeek.Sunday;
                // The one-hour gap between the two periods is the break that the NormaHour tests
                // below must skip.
                days.Add(new Day(d, working
                    ? new[] { new TimePeriod(TimeSpan.FromHours(9), TimeSpan.FromHours(13)), new TimePeriod(TimeSpan.FromHours(14), TimeSpan.FromHours(18)) }
                    : new TimePeriod[0]));
            }
            // The week has the true flag and MinValue bounds, the same arguments as the undated
            // default week in the dated-week test.
            var week = new Week("Default", true, DateTime.MinValue, DateTime.MinValue, days);
            // The value 8 is the sum of the two four-hour periods of a working day.
            var calendar = new Calendar("Standard", new[] { week }, new Day[0]) { HoursInDay = 8 };
            var helper = new McGanttScheduleHelper();
            // The project start is the same Monday midnight that the tests build their times from.
            helper.SetProjectData(tasks, new McCalendarDictionary(calendar), new DateTime(2026, 12, 14));
            return helper;
        }

        [Fact]
        public void WorkingHoursSkipTheBreakAndTheNightButAstronomicTimeDoesNot()
        {
            var helper = CreateHelper(new Dictionary<uint, Task>());
            var monday = new DateTime(2026, 12, 14);

            // Start 11:00 with 4 working hours: 11:00 to 13:00 gives 2, the break is skipped, and
            // 14:00 to 16:00 gives 2 more, so the end is 16:00.
            Assert.Equal(monday.AddHours(16), helper.CalculationEndDateTime(monday.AddHours(11), 4, TaskDurationType.NormaHour));
            // Start 16:00: 16:00 to 18:00 gives 2 hours, the night is skipped, and 9:00 to 11:00
            // on Tuesday gives 2 more, so the end is Tuesday 11:00.
            Assert.Equal(monday.AddDays(1).AddHours(11), helper.CalculationEndDateTime(monday.AddHours(16), 4, TaskDurationType.NormaHour));
            // AstroDay counts clock time: 1.5 days is 36 hours from Monday 16:00, which ends at
            // Wednesday 04:00, outside any working period.
            Assert.Equal(monday.AddHours(16).AddDays(1.5), helper.CalculationEndDateTime(monday.AddHours(16), 1.5, TaskDurationType.AstroDay));
            // From 11:00 to 16:00 is five clock hours but four working hours, because the break
            // hour is dropped. The duration is a double, so it is compared to 6 decimal places.
            Assert.Equal(4, helper.CalcTaskDuration(monday.AddHours(11), monday.AddHours(16), TaskDurationType.NormaHour), 6);
        }

        [Fact]
        public void AStartOrAnEndInsideAPeriodCountsFromThatMoment()
        {
            var helper = CreateHelper(new Dictionary<uint, Task>());
            var monday = new DateTime(2026, 12, 14);

            // A start of 10:00 inside the first period counts from 10:00, not from 9:00, so 2
            // hours end at 12:00 before the break.
            Assert.Equal(monday.AddHours(12), helper.CalculationEndDateTime(monday.AddHours(10), 2, TaskDurationType.NormaHour));
            // Counting backward from 12:00 mirrors the forward case and gives 10:00.
            Assert.Equal(monday.AddHours(10), helper.CalculationStartDateTime(monday.AddHours(12), 2, TaskDurationType.NormaHour));
        }

        [Fact]
        public void NoDurationOrAReversedRangeGivesNoTime()
        {
            var helper = CreateHelper(new Dictionary<uint, Task>());
            var monday = new DateTime(2026, 12, 14, 11, 0, 0);

            // A zero duration returns the start unchanged.
            Assert.Equal(monday, helper.CalculationEndDateTime(monday, 0, TaskDurationType.NormaHour));
            // An end five hours before the start gives 0, not a negative duration.
            Assert.Equal(0, helper.CalcTaskDuration(monday.AddHours(5), monday, TaskDurationType.NormaHour));
        }

        [Fact]
        public void ADatedWeekGivesItsWeekdayAndAnExceptionDayStillWins()
        {
            // Only the Rush week has a working Saturday, with 9:00 to 12:00.
            var rushSaturday = new Day(DayOfWeek.Saturday, new[] { new TimePeriod(TimeSpan.FromHours(9), TimeSpan.FromHours(12)) });
            // An exception day built with a name and a date. Its date is a Monday inside the Rush
            // week's range.
            var holiday = new Day("Holiday", new DateTime(2026, 12, 21), new TimePeriod[0]);
            // Both weeks define Monday as a day off. Only Rush turns Saturday into a working day,
            // and only Rush has a date range.
            var calendar = new Calendar("Standard", new[]
            {
                new Week("Default", true, DateTime.MinValue, DateTime.MinValue, new[] { new Day(DayOfWeek.Saturday, new TimePeriod[0]), new Day(DayOfWeek.Monday, new TimePeriod[0]) }),
                new Week("Rush", false, new DateTime(2026, 12, 14), new DateTime(2026, 12, 27), new[] { rushSaturday, new Day(DayOfWeek.Monday, new TimePeriod[0]) })
            }, new[] { holiday });
            Day day;

            // A Saturday inside the Rush range resolves to Rush's own Day object, not to the
            // default week's day off.
            Assert.True(calendar.TryGetDay(new DateTime(2026, 12, 19), out day));
            Assert.Same(rushSaturday, day);
            // The exception date is a Monday that both weeks also define, yet the exception Day is
            // returned.
            Assert.True(calendar.TryGetDay(new DateTime(2026, 12, 21), out day));
            Assert.Same(holiday, day);
        }
    }

    public class PropertyGridRowTests
    {
        /// <summary>
        /// The attributes shape the rows. DisplayName shows Len as "Length", ReadOnly(true) marks
        /// Id, and Browsable(false) keeps Hidden out of the rows.
        /// </summary>
        public class Sample
        {
            [Category("Size"), DisplayName("Length"), Description("Along the axis")]
            public double Len { get; set; } = 2;
            [Category("General")]
            public string Name { get; set; } = "Wall";
            [Category("General"), ReadOnly(true)]
            public int Id { get; set; } = 7;
            [Browsable(false)]
            public object Hidden { get; set; }
        }

        [Fact]
        public void RowsFollowTheDescriptorsAndTheGridsOptionsAndAnEditReachesTheObject()
        {
            var sample = new Sample();
            List<PropertyItem> rows = PropertyItem.CreateItems(sample, TypeDescriptor.GetProperties(sample), false, true);

            // Hidden has no row. The expected order matches sorting by category and then by
            // display name, which puts Id before Name and General before Size.
            Assert.Equal(new[] { "Id", "Name", "Length" }, rows.Select(r => r.DisplayName));
            Assert.Equal(new[] { "General", "General", "Size" }, rows.Select(r => r.Category));
            Assert.Equal(new[] { true, false, false }, rows.Select(r => r.IsReadOnly));
            Assert.Equal("Along the axis", rows[2].Description);
            // The double 2 is shown as the text "2".
            Assert.Equal("2", rows[2].ValueText);

            // Setting ValueText parses "4" and writes it into Sample.Len. The row's Value then
            // reads back 4.0 as well.
            rows[2].ValueText = "4";
            Assert.Equal(4.0, sample.Len);
            Assert.Equal(4.0, rows[2].Value);

            // With the first flag true, even Name and Length, which have no ReadOnly attribute,
            // become read-only.
            Assert.All(PropertyItem.CreateItems(sample, TypeDescriptor.GetProperties(sample), true, false), r => Assert.True(r.IsReadOnly));
        }
    }

    public class ValidatingViewModelTests
    {
        /// <summary>
        /// Exposes the protected rule methods, all bound to the single property "Name".
        /// </summary>
        class Model : Pelvira.Wpf.ViewModels.ValidatingViewModel
        {
            public void Add(Func<string> rule) => AddPropertyValidationRule("Name", rule);
            public void Insert(Func<string> rule, int position) => InsertPropertyValidationRule("Name", rule, position);
            public void Remove(int position) => RemovePropertyValidationRule("Name", position);
            public void RemoveAll() => RemoveAllPropertyValidationRules();
        }

        [Fact]
        public void RemovingAllRulesMakesTheDataValidAgain()
        {
            var model = new Model();
            // A rule returning a non-null string fails. Removing all rules must also clear the
            // error that this rule produced.
            model.Add(() => "empty");
            model.RemoveAll();
            Assert.True(model.DataIsValid);
        }

        [Fact]
        public void RemovingTheFailingRuleAfterAnInsertBeforeItClearsItsError()
        {
            var model = new Model();
            // After Insert at position 0 the rules are null, null, "empty", so the failing rule
            // has moved from index 1 to index 2. Remove(2) must therefore drop the failing rule
            // and not a passing one.
            model.Add(() => null);
            model.Add(() => "empty");
            model.Insert(() => null, 0);
            model.Remove(2);
            // The indexer gives null for a property when no remaining rule reports an error.
            Assert.Null(model["Name"]);
            Assert.True(model.DataIsValid);
        }
    }
}
