/*
 * A plain start and finish pair with a derived Duration; the second constructor computes Finish
 * from a length. Nothing checks the order, so a Finish before Start gives a negative Duration.
 */
namespace Pelvira.Wpf.Controls.McGanttChart
{
   using System;

   public class TimeInterval
   {
      public TimeInterval(DateTime start, DateTime finish)
      {
         Start = start;
         Finish = finish;
      }

      public TimeInterval(DateTime start, TimeSpan duration)
      {
         Start = start;
         Finish = start + duration;
      }

      public DateTime Start { get; set; }

      public DateTime Finish { get; set; }

      public TimeSpan Duration
      {
         get
         {
            return this.Finish - this.Start;
         }
      }
   }
}
