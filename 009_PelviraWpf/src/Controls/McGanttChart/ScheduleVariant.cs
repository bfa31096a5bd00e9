/*
 * Holds one named schedule variant (a date, a list of Dependence items and a calendar name) and
 * reports changes to Name, Date and CalendarName through INotifyPropertyChanged so bound views can
 * refresh. Each notifying setter compares first, so assigning the current value raises nothing.
 */
namespace Pelvira.Wpf.Controls.McGanttChart
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;

   public class ScheduleVariant : INotifyPropertyChanged
   {
      private string _name;
      private DateTime _date;
      private List<Dependence> _depends;
      /// <summary>
      /// Previous value of Name, kept by the Name setter; stays empty until the first real rename.
      /// </summary>
      private string _oldName;
      private string _calendarName;

      public ScheduleVariant()
      {
         _oldName = "";
         _name = "";
         // Date defaults to the local current time, and this constructor leaves _calendarName
         // null.
         _date = DateTime.Now;
         _depends = new List<Dependence>();
      }

      public ScheduleVariant(string name, DateTime date, List<Dependence> depends, string calendarName)
      {
         _oldName = "";
         _name = name;
         _date = date;
         // The caller's list instance is stored as given, so later edits to that list show through
         // Depends.
         _depends = depends;
         _calendarName = calendarName;
      }

      public string Name
      {
         get
         {
            return _name;
         }

         set
         {
            if (_name != value)
            {
               // The old value is saved before it is overwritten: renaming "A" to "B" leaves
               // OldName as "A" and then raises the Name notification.
               _oldName = _name;
               _name = value;
               OnPropertyChanged("Name");
            }
         }
      }

      public DateTime Date
      {
         get
         {
            return _date;
         }

         set
         {
            if (_date != value)
            {
               _date = value;
               OnPropertyChanged("Date");
            }
         }
      }

      public List<Dependence> Depends
      {
         get
         {
            return _depends;
         }

         set
         {
            // Replacing the list raises no notification.
            _depends = value;
         }
      }

      public string OldName
      {
         get
         {
            return _oldName;
         }
      }

      public string CalendarName
      {
         get
         {
            return _calendarName;
         }

         set
         {
            // Ordinal comparison copes with null on either side, so setting null over null does
            // nothing.
            if (string.CompareOrdinal(_calendarName, value) != 0)
            {
               _calendarName = value;
               OnPropertyChanged("CalendarName");
            }
         }
      }

      #region INotifyPropertyChanged implementation

      public event PropertyChangedEventHandler PropertyChanged;

      protected virtual void OnPropertyChanged(string propertyName)
      {
         OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
      }

      protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
      {
         // The event has no default handler here, so it stays null until someone subscribes and
         // must be checked.
         if (PropertyChanged != null)
         {
            PropertyChanged(this, args);
         }
      }

      #endregion INotifyPropertyChanged implementation
   }
}
