/*
 * One header cell of the time scale: a TimeInterval, its drawn width and its label, each raising
 * PropertyChanged when replaced with a different value. The two-argument constructor leaves Width
 * at 0 and Content null, so the generators set them afterwards.
 */
namespace Pelvira.Wpf.Controls.McGanttChart
{
   using System;
   using System.ComponentModel;

   public class TimelineInterval : INotifyPropertyChanged
   {
      /// <summary>
      /// Starts with an empty handler, so OnPropertyChanged can call Invoke without a null check.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };

      private string _content;
      private TimeInterval _timeInterval;
      private double _width;

      public TimelineInterval(DateTime start, DateTime finish)
      {
         this.TimeInterval = new TimeInterval(start, finish);
      }

      public TimelineInterval(DateTime start, DateTime finish, double width)
         : this(start, finish)
      {
         Width = width;
      }

      public string Content
      {
         get
         {
            return _content;
         }

         set
         {
            // Ordinal comparison, which copes with null on either side.
            if (string.CompareOrdinal(_content, value) != 0)
            {
               _content = value;
               OnPropertyChanged("Content");
            }
         }
      }

      public TimeInterval TimeInterval
      {
         get
         {
            return _timeInterval;
         }

         set
         {
            // Reference comparison: assigning a new TimeInterval with the same dates still
            // notifies, while editing Start or Finish of the current one notifies nothing.
            if (_timeInterval != value)
            {
               _timeInterval = value;
               OnPropertyChanged("TimeInterval");
            }
         }
      }

      public double Width
      {
         get
         {
            return _width;
         }

         set
         {
            // Exact double comparison, so any difference, however small, raises Width.
            if (_width != value)
            {
               _width = value;
               OnPropertyChanged("Width");
            }
         }
      }

      protected virtual void OnPropertyChanged(string propertyName)
      {
         OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
      }

      protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
      {
         PropertyChanged.Invoke(this, args);
      }
   }
}
