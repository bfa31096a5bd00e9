/*
 * Builds and maintains the row of header cells for the Gantt time scale. The static Generate*
 * methods split a start–finish range into cells by hours, days, weeks, months, quarters or years,
 * sizing each cell either from the width argument or with CalcWidth from the timeline's three
 * scale settings. UnionTimelineInterval joins two cell lists and merges the cells at the seam when
 * they fall into the same unit. ReduceStartTimeline and ReduceFinishTimeline trim the Intervals
 * collection in place. ContentToString and UpdateContent produce the label shown in each cell.
 */
namespace Pelvira.Wpf.Controls.McGanttChart
{
   using Pelvira.AplicationServices;
   using Pelvira.Wpf.ViewModels;
   using System;
   using System.Collections.ObjectModel;
   using System.Linq;

   public class Timeline : ViewModelBase
   {
      private ObservableCollection<TimelineInterval> _intervals;

      /// <summary>
      /// The arguments become DaysOfTimelineInterval, SmallInLargeTimelineInterval and
      /// WidthTimelineInterval, in that order; CalcWidth uses all three.
      /// </summary>
      public Timeline(double days, double small, double width)
      {
         Intervals = new ObservableCollection<TimelineInterval>();
         DaysOfTimelineInterval = days;
         SmallInLargeTimelineInterval = small;
         WidthTimelineInterval = width;
      }

      public TimelineType TimelineType { get; set; }

      public ObservableCollection<TimelineInterval> Intervals
      {
         get
         {
            return _intervals;
         }

         set
         {
            if (_intervals != value)
            {
               _intervals = value;
               NotifyPropertyChanged("Intervals");
            }
         }
      }

      public void UpdateContent()
      {
         // Recomputes every label from its cell's start, so call it after changing
         // ScaleContentTextFormat.
         foreach (var interval in Intervals)
         {
            interval.Content = ContentToString(interval.TimeInterval.Start, ScaleContentTextFormat);
         }
      }

      public static string ContentToString(DateTime dateTime, string scaleContentFormat)
      {
         // A null or empty format, or the name CustomQuarter, yields the calendar quarter number
         // of the date, so a date in May gives "2 ". With no format the year is appended;
         // CustomQuarter returns only the number with its trailing space.
         if (string.IsNullOrEmpty(scaleContentFormat) || string.CompareOrdinal(scaleContentFormat, "CustomQuarter") == 0)
         {
            string quarterString = string.Empty;
            var quarter2Start = new DateTime(dateTime.Year, 4, 1);
            var quarter3Start = new DateTime(dateTime.Year, 7, 1);
            var quarter4Start = new DateTime(dateTime.Year, 10, 1);
            var quarter5Start = new DateTime(dateTime.Year + 1, 1, 1);

            if (dateTime < quarter2Start)
            {
               quarterString = "1 ";
            }
            else if (dateTime < quarter3Start)
            {
               quarterString = "2 ";
            }
            else if (dateTime < quarter4Start)
            {
               quarterString = "3 ";
            }
            else if (dateTime < quarter5Start)
            {
               quarterString = "4 ";
            }

            if (string.IsNullOrEmpty(scaleContentFormat))
            {
               return quarterString + dateTime.Year.ToString();
            }
            else
            {
               return quarterString;
            }
         }
         else if (!string.IsNullOrEmpty(scaleContentFormat))
         {
            // These three formats read names from the culture returned by McContext.GetCulture;
            // "ddd" uses the shortest day name, not the abbreviated one.
            var culture = McContext.GetCulture();

            if (scaleContentFormat == "ddd")
            {
               return culture.DateTimeFormat.GetShortestDayName(dateTime.DayOfWeek);
            }
            else if (scaleContentFormat == "MMMM yyyy")
            {
               return culture.DateTimeFormat.GetMonthName(dateTime.Month) + " " + dateTime.Year.ToString();
            }
            else if (scaleContentFormat == "MMMM")
            {
               return culture.DateTimeFormat.GetMonthName(dateTime.Month);
            }
         }

         // Any other format goes to DateTime.ToString, which formats with the current thread
         // culture rather than the one above.
         return dateTime.ToString(scaleContentFormat);
      }

      public string ScaleContentTextFormat { get; set; }

      /// <summary>
      /// Length in days of one large scale unit. CalcWidth divides by it, so zero gives an infinite
      /// or NaN width instead of an exception.
      /// </summary>
      public double DaysOfTimelineInterval { get; set; }

      public double SmallInLargeTimelineInterval { get; set; }

      public double WidthTimelineInterval { get; set; }

      public static ObservableCollection<TimelineInterval> GenerateDaysIntervals(Timeline timeline, DateTime start, DateTime finish, double width)
      {
         var intervals = new ObservableCollection<TimelineInterval>();

         // Only whole days are emitted: a cell is added while a full day still fits before finish,
         // so a trailing part-day is dropped. Each cell is SmallInLargeTimelineInterval times
         // width wide.
         for (var currentDateTime = start; currentDateTime.AddDays(1) <= finish; currentDateTime = currentDateTime.AddDays(1))
         {
            var interval = new TimelineInterval(currentDateTime, currentDateTime.AddDays(1));
            interval.Width = timeline.SmallInLargeTimelineInterval * width;
            intervals.Add(interval);
         }

         return intervals;
      }

      public static ObservableCollection<TimelineInterval> GenerateHoursIntervals(Timeline timeline, DateTime start, DateTime finish, double width)
      {
         var intervals = new ObservableCollection<TimelineInterval>();

         // The bound is finish plus one day, so the hours of the finish day itself are included.
         // Every cell gets the width argument unchanged.
         for (var currentDateTime = start; currentDateTime.AddHours(1) <= finish.AddDays(1); currentDateTime = currentDateTime.AddHours(1))
         {
            var interval = new TimelineInterval(currentDateTime, currentDateTime.AddHours(1));
            interval.Width = width;
            intervals.Add(interval);
         }

         return intervals;
      }

      public static ObservableCollection<TimelineInterval> GenerateWeeksIntervals(Timeline timeline, DateTime start, DateTime finish, double width)
      {
         var intervals = new ObservableCollection<TimelineInterval>();
         var currentDateTime = start;

         // Walks forward until the previous day is Sunday, i.e. to the next Monday, or until
         // finish is reached. The first cell covers start to that point, so a start on a Wednesday
         // gives a first cell of five days.
         while (currentDateTime.AddDays(-1).DayOfWeek != DayOfWeek.Sunday && currentDateTime < finish)
         {
            currentDateTime = currentDateTime.AddDays(1);
         }

         var interval = new TimelineInterval(start, currentDateTime);
         interval.Width = CalcWidth(timeline, interval);
         intervals.Add(interval);

         // Full weeks get a fixed width from the width argument; only the partial cells at both
         // ends are sized with CalcWidth.
         for (; currentDateTime.AddDays(7) <= finish; currentDateTime = currentDateTime.AddDays(7))
         {
            intervals.Add(new TimelineInterval(currentDateTime, currentDateTime.AddDays(7), timeline.SmallInLargeTimelineInterval * width));
         }

         // A remainder cell is added only when time is left after the last full week.
         TimeSpan diff = finish - currentDateTime;

         if (diff > TimeSpan.Zero)
         {
            interval = new TimelineInterval(currentDateTime, finish);
            interval.Width = CalcWidth(timeline, interval);
            intervals.Add(interval);
         }

         return intervals;
      }

      public static ObservableCollection<TimelineInterval> GenerateMonthsIntervals(Timeline timeline, DateTime start, DateTime finish, double width)
      {
         var intervals = new ObservableCollection<TimelineInterval>();
         TimelineInterval interval = null;

         // Computes the first day of the month after start: the division carries December into the
         // next year and the modulo wraps the month. So 15 December gives 1 January of the next
         // year, and 10 March gives 1 April.
         var yearPreviousEndMonth = start.Year + start.Month / 12;
         var monthPreviousEndMonth = (start.Month % 12) + 1;
         var previousEndMonth = new DateTime(yearPreviousEndMonth, monthPreviousEndMonth, 1);

         // If finish comes before that boundary, the whole range is one cell.
         if ((finish - start) < (previousEndMonth - start))
         {
            interval = new TimelineInterval(start, finish);
            interval.Width = CalcWidth(timeline, interval);
            intervals.Add(interval);
            return intervals;
         }
         else
         {
            var date = previousEndMonth;
            interval = new TimelineInterval(start, date);
            interval.Width = CalcWidth(timeline, interval);
            intervals.Add(interval);

            // Whole months follow, then a final cell from the last boundary to finish, all sized
            // with CalcWidth.
            for (; date.AddMonths(1) <= finish; date = date.AddMonths(1))
            {
               interval = new TimelineInterval(date, date.AddMonths(1));
               interval.Width = CalcWidth(timeline, interval);
               intervals.Add(interval);
            }

            interval = new TimelineInterval(date, finish);
            interval.Width = CalcWidth(timeline, interval);
            intervals.Add(interval);

            return intervals;
         }
      }

      public static ObservableCollection<TimelineInterval> GenerateQuarterIntervals(Timeline timeline, DateTime start, DateTime finish, double width)
      {
         var intervals = new ObservableCollection<TimelineInterval>();
         var currentDateTime = start;

         DateTime quarter2Start;
         DateTime quarter3Start;
         DateTime quarter4Start;
         DateTime quarter5Start;

         quarter2Start = new DateTime(currentDateTime.Year, 4, 1);
         quarter3Start = new DateTime(currentDateTime.Year, 7, 1);
         quarter4Start = new DateTime(currentDateTime.Year, 10, 1);
         quarter5Start = new DateTime(currentDateTime.Year + 1, 1, 1);

         // Moves to the next quarter start; a date exactly on a boundary stays where it is. For
         // example, 20 May becomes 1 July.
         if (currentDateTime <= quarter2Start)
         {
            currentDateTime = quarter2Start;
         }
         else if (currentDateTime <= quarter3Start)
         {
            currentDateTime = quarter3Start;
         }
         else if (currentDateTime <= quarter4Start)
         {
            currentDateTime = quarter4Start;
         }
         else if (currentDateTime <= quarter5Start)
         {
            currentDateTime = quarter5Start;
         }

         // Clamped so the first cell never runs past finish when the range ends inside the first
         // quarter.
         if (currentDateTime > finish)
         {
            currentDateTime = finish;
         }

         var interval = new TimelineInterval(start, currentDateTime);
         interval.Width = CalcWidth(timeline, interval);
         intervals.Add(interval);

         // Steps of three whole months follow; any remainder is added the same way as in the week
         // generator.
         for (; currentDateTime.AddMonths(3) <= finish; currentDateTime = currentDateTime.AddMonths(3))
         {
            interval = new TimelineInterval(currentDateTime, currentDateTime.AddMonths(3));
            interval.Width = CalcWidth(timeline, interval);
            intervals.Add(interval);
         }

         TimeSpan diff = finish - currentDateTime;

         if (diff > TimeSpan.Zero)
         {
            interval = new TimelineInterval(currentDateTime, finish);
            interval.Width = CalcWidth(timeline, interval);
            intervals.Add(interval);
         }

         return intervals;
      }

      public static ObservableCollection<TimelineInterval> GenerateYearsIntervals(Timeline timeline, DateTime start, DateTime finish, double width)
      {
         var intervals = new ObservableCollection<TimelineInterval>();
         TimelineInterval interval = null;

         // First day of the next year
         var date = new DateTime(start.Year + 1, 1, 1);

         // A range that ends before the next new year yields a single cell. Otherwise the result
         // is a leading partial year, then whole years, then a last cell up to finish.
         if (date > finish)
         {
            interval = new TimelineInterval(start, finish);
            interval.Width = CalcWidth(timeline, interval);
            intervals.Add(interval);
         }
         else
         {
            interval = new TimelineInterval(start, date);
            interval.Width = CalcWidth(timeline, interval);
            intervals.Add(interval);

            for (; date.AddYears(1) <= finish; date = date.AddYears(1))
            {
               interval = new TimelineInterval(date, date.AddYears(1));
               interval.Width = CalcWidth(timeline, interval);
               intervals.Add(interval);
            }

            interval = new TimelineInterval(date, finish);
            interval.Width = CalcWidth(timeline, interval);
            intervals.Add(interval);
         }

         return intervals;
      }

      public static ObservableCollection<TimelineInterval> UnionTimelineInterval(
          ObservableCollection<TimelineInterval> firstCollection,
          ObservableCollection<TimelineInterval> secondCollection,
          TimelineType type)
      {
         ObservableCollection<TimelineInterval> resultCollection = null;
         ObservableCollection<TimelineInterval> adjunctCollection = null;

         // An empty input returns the other collection itself, not a copy.
         if (firstCollection.Count == 0)
         {
            return secondCollection;
         }
         else if (secondCollection.Count == 0)
         {
            return firstCollection;
         }

         // The longer collection receives the cells, is modified in place and is returned; on
         // equal counts the second one is used.
         if (firstCollection.Count > secondCollection.Count)
         {
            resultCollection = firstCollection;
            adjunctCollection = secondCollection;
         }
         else
         {
            resultCollection = secondCollection;
            adjunctCollection = firstCollection;
         }

         var firstElementInResult = resultCollection.FirstOrDefault();
         var lastElementInAdjunct = adjunctCollection.LastOrDefault();

         if (firstElementInResult != null && lastElementInAdjunct != null)
         {
            // If the larger list starts at or after the end of the smaller one, the smaller one is
            // prepended, and inserting its cells in reverse at index 0 keeps their order.
            // Otherwise it is appended. In both branches the two variables are repointed to the
            // earlier and later cells at the join.
            if (adjunctCollection.Count > 0 && firstElementInResult.TimeInterval.Start >= lastElementInAdjunct.TimeInterval.Finish)
            {
               firstElementInResult = adjunctCollection.LastOrDefault();
               lastElementInAdjunct = resultCollection.FirstOrDefault();

               foreach (var cell in adjunctCollection.Reverse())
               {
                  resultCollection.Insert(0, cell);
               }
            }
            else
            {
               firstElementInResult = resultCollection.LastOrDefault();
               lastElementInAdjunct = adjunctCollection.FirstOrDefault();

               foreach (var cell in adjunctCollection)
               {
                  resultCollection.Add(cell);
               }
            }

            // The seam cells merge when the earlier one starts no sooner than the first date of
            // the unit holding the later one. For Weeks, an earlier cell starting on a Wednesday
            // and a later one starting that Friday share the same Monday, so the later cell is
            // removed and its width and finish are folded into the earlier one.
            if (firstElementInResult != null && lastElementInAdjunct != null && firstElementInResult.TimeInterval.Start >= FirstDateOfTimelineInterval(type, lastElementInAdjunct.TimeInterval.Start))
            {
               resultCollection.Remove(lastElementInAdjunct);

               firstElementInResult.Width += lastElementInAdjunct.Width;
               // Finish is set on the TimeInterval object, which has no change notification; only
               // the Width change is announced.
               firstElementInResult.TimeInterval.Finish = lastElementInAdjunct.TimeInterval.Finish;
            }
         }

         return resultCollection;
      }

      public static DateTime FirstDateOfTimelineInterval(TimelineType type, DateTime dateTime)
      {
         DateTime result = dateTime;

         switch (type)
         {
            // Days and Hours return the input unchanged. Weeks steps back to Monday and keeps the
            // time of day, while Months, Quarters and Years return midnight on the unit's first
            // day.
            case TimelineType.Days:
               break;
            case TimelineType.Hours:
               break;
            case TimelineType.Weeks:
               while (result.DayOfWeek != DayOfWeek.Monday)
               {
                  result = result.AddDays(-1);
               }

               break;
            case TimelineType.Months:

               result = new DateTime(dateTime.Year, dateTime.Month, 1);
               break;
            case TimelineType.Quarters:
               if (dateTime.Month <= 3)
               {
                  result = new DateTime(dateTime.Year, 1, 1);
               }
               else if (dateTime.Month <= 6)
               {
                  result = new DateTime(dateTime.Year, 4, 1);
               }
               else if (dateTime.Month <= 9)
               {
                  result = new DateTime(dateTime.Year, 7, 1);
               }
               else
               {
                  result = new DateTime(dateTime.Year, 10, 1);
               }

               break;
            case TimelineType.Years:
               result = new DateTime(dateTime.Year, 1, 1);
               break;
         }

         return result;
      }

      public static void ReduceStartTimeline(Timeline timeline, DateTime start)
      {
         var intervalsToDelete = new System.Collections.Generic.List<TimelineInterval>();
         TimelineInterval intervalToChange = null;

         // Collects cells that end before start and stops at the first cell that starts before
         // start but reaches it; cells starting at or after start are passed over.
         foreach (var interval in timeline.Intervals)
         {
            if (interval.TimeInterval.Start < start)
            {
               if (interval.TimeInterval.Finish < start)
               {
                  intervalsToDelete.Add(interval);
               }
               else
               {
                  intervalToChange = interval;
                  break;
               }
            }
         }

         if (intervalToChange != null)
         {
            var index = timeline.Intervals.IndexOf(intervalToChange);
            // The straddling cell is replaced by a new one rather than edited, so the collection
            // reports a replacement; its width and label are recomputed for the shorter span.
            timeline.Intervals[index] = new TimelineInterval(start, intervalToChange.TimeInterval.Finish);
            timeline.Intervals[index].Width = CalcWidth(timeline, timeline.Intervals[index]);
            timeline.Intervals[index].Content = ContentToString(start, timeline.ScaleContentTextFormat);
         }

         // Removal happens after the loop because changing an ObservableCollection while
         // enumerating it throws InvalidOperationException.
         foreach (var intervalToDelete in intervalsToDelete)
         {
            timeline.Intervals.Remove(intervalToDelete);
         }
      }

      public static void ReduceFinishTimeline(Timeline timeline, DateTime finish)
      {
         var intervalsToDelete = new System.Collections.Generic.List<TimelineInterval>();
         TimelineInterval intervalToChange = null;

         // Walks from the end: cells starting at or after finish are marked for deletion, and the
         // first cell that begins before finish but ends after it is cut back.
         foreach (var interval in timeline.Intervals.Reverse())
         {
            if (interval.TimeInterval.Finish > finish)
            {
               if (interval.TimeInterval.Start >= finish)
               {
                  intervalsToDelete.Add(interval);
               }
               else
               {
                  intervalToChange = interval;
                  break;
               }
            }
         }

         if (intervalToChange != null)
         {
            var index = timeline.Intervals.IndexOf(intervalToChange);
            timeline.Intervals[index] = new TimelineInterval(intervalToChange.TimeInterval.Start, finish);
            timeline.Intervals[index].Width = CalcWidth(timeline, timeline.Intervals[index]);
            // The label is copied because the start date it was made from is unchanged.
            timeline.Intervals[index].Content = intervalToChange.Content;
         }

         foreach (var intervalToDelete in intervalsToDelete)
         {
            timeline.Intervals.Remove(intervalToDelete);
         }
      }

      public static double CalcWidth(Timeline timeline, TimelineInterval interval)
      {
         // The cell's share of the large unit times the scale factors. With DaysOfTimelineInterval
         // 7, SmallInLargeTimelineInterval 1 and WidthTimelineInterval 20, a 3.5-day cell is 3.5 /
         // 7 × 1 × 20 = 10 wide.
         return (interval.TimeInterval.Duration.TotalDays / timeline.DaysOfTimelineInterval) * timeline.SmallInLargeTimelineInterval * timeline.WidthTimelineInterval;
      }
   }
}
