/*
 * Models one Gantt task: its dates, duration, completion and scheduling-error flag, plus its links
 * to other tasks through Dependence lists and parent and child ids. Changes to the
 * schedule-related properties raise a TaskChangedEventArgs that names what changed. Setting
 * IsDelayRaiseEvents to true takes a snapshot of those values and silences the events. Setting it
 * back to false compares against the snapshot and raises one summarizing action, plus Completed
 * and IsSchedulingError if they moved. The static ChangePosition helpers wrap their edits in such
 * a batch and restore the caller's previous batching state.
 */
namespace Pelvira.Wpf.Controls.McGanttChart
{
   using System;
   using System.Collections.Generic;
   using System.Windows;
   using System.Windows.Threading;

   public class Task
   {
      #region Task events

      /// <summary>
      /// Initialized with an empty handler so OnRaiseTaskChanged can invoke it without a null
      /// check.
      /// </summary>
      public event EventHandler<TaskChangedEventArgs> PropertyChanged = (a, b) => { };

      #endregion

      #region Task fields

      /// <summary>
      /// Tolerance for comparing Duration values when a batch is flushed; Completed uses the
      /// coarser CompletedPrecision instead.
      /// </summary>
      private const double Precision = 1e-08;

      private string _name;
      /// <summary>
      /// Each _old* field holds the value captured when batching was switched on.
      /// </summary>
      private DateTime _oldStart, _start;
      private DateTime _oldFinish, _finish;
      private double _oldCompleted, _completed;
      private double _oldDuration, _duration;
      private TaskDurationType _oldDurationType, _durationType;
      private bool _oldIsSchedulingError, _isSchedulingError;
      private TaskSchedulingType _schedulingType;
      private List<Dependence> _fromDependenciesList, _toDependenciesList;
      private bool _isDelayRaiseEvents;

      #endregion

      #region Constructors

      public Task()
      {
         _name = string.Empty;
         _start = DateTime.MinValue;
         _finish = DateTime.MinValue;
         _completed = 0;
         _schedulingType = TaskSchedulingType.Auto;
         _fromDependenciesList = new List<Dependence>();
         _toDependenciesList = new List<Dependence>();
         _isSchedulingError = false;

         this.Id = 0;
         this.Index = -1;
         _isDelayRaiseEvents = false;

         // Duration and DurationType go through their setters, so each raises an event, but only
         // the empty default handler can be attached at this point.
         this.Duration = 50.5;
         this.DurationType = TaskDurationType.NormaHour;
         this.ParentId = 0;
         this.ChildrenIds = new List<uint>();
      }

      #endregion

      #region Task business methods

      /// <summary>
      /// Название задачи.
      /// </summary>
      public string Name
      {
         set
         {
            // Name and SchedulingType change silently; no TaskChangedEventArgs action covers them.
            if (_name != value)
            {
               _name = value;
            }
         }

         get
         {
            return _name;
         }
      }

      public DateTime Start
      {
         set
         {
            if (_start != value)
            {
               _start = value;
               OnRaiseTaskChanged(TaskChangedEventArgsAction.Start);
            }
         }

         get
         {
            return _start;
         }
      }

      public double Duration
      {
         set
         {
            // Exact comparison here, unlike the Precision tolerance used when a batch is flushed.
            if (_duration != value)
            {
               _duration = value;
               OnRaiseTaskChanged(TaskChangedEventArgsAction.Duration);
            }
         }

         get
         {
            return _duration;
         }
      }

      public TaskDurationType DurationType
      {
         set
         {
            if (_durationType != value)
            {
               _durationType = value;
               OnRaiseTaskChanged(TaskChangedEventArgsAction.DurationType);
            }
         }

         get
         {
            return _durationType;
         }
      }

      public DateTime Finish
      {
         set
         {
            if (_finish != value)
            {
               _finish = value;
               OnRaiseTaskChanged(TaskChangedEventArgsAction.Finish);
            }
         }

         get
         {
            return _finish;
         }
      }

      public double Completed
      {
         set
         {
            // Changes of at most CompletedPrecision are ignored, so from 0.5 setting 0.50005 does
            // nothing. Otherwise the value is clamped to the range 0 to 1: 1.5 stores 1.0 and -0.2
            // stores 0.0.
            if (Math.Abs(_completed - value) > CompletedPrecision)
            {
               if (value > 1.0)
               {
                  _completed = 1.0;
               }
               else if (value < 0)
               {
                  _completed = 0.0;
               }
               else
               {
                  _completed = value;
               }

               OnRaiseTaskChanged(TaskChangedEventArgsAction.Completed);
            }
         }

         get
         {
            return _completed;
         }
      }

      public bool IsSchedulingError
      {
         set
         {
            if (_isSchedulingError != value)
            {
               _isSchedulingError = value;
               OnRaiseTaskChanged(TaskChangedEventArgsAction.IsSchedulingError);
            }
         }

         get
         {
            return _isSchedulingError;
         }
      }

      public TaskSchedulingType SchedulingType
      {
         set
         {
            if (_schedulingType != value)
            {
               _schedulingType = value;
            }
         }

         get
         {
            return _schedulingType;
         }
      }

      public List<Dependence> FromDependencies
      {
         set
         {
            _fromDependenciesList = value;
         }

         get
         {
            return _fromDependenciesList;
         }
      }

      public List<Dependence> ToDependencies
      {
         set
         {
            _toDependenciesList = value;
         }

         get
         {
            return _toDependenciesList;
         }
      }

      public uint ParentId { get; set; }

      public List<uint> ChildrenIds { get; set; }

      public uint Id { get; set; }

      public int Index { get; set; }

      public bool IsComposite
      {
         get
         {
            // Composite means having at least one child id; a null list counts as none.
            if (this.ChildrenIds != null && this.ChildrenIds.Count > 0)
            {
               return true;
            }

            return false;
         }
      }

      public bool IsDelayRaiseEvents
      {
         set
         {
            if (_isDelayRaiseEvents != value)
            {
               // Switching on copies the current values into the _old* fields. Event calls made
               // while the flag is true are dropped by OnRaiseTaskChanged.
               if (value)
               {
                  _isDelayRaiseEvents = true;
                  _oldStart = Start;
                  _oldFinish = Finish;
                  _oldCompleted = Completed;
                  _oldDuration = Duration;
                  _oldDurationType = DurationType;
                  _oldIsSchedulingError = IsSchedulingError;
               }
            }

            // Switching off clears the flag before raising anything, otherwise OnRaiseTaskChanged
            // would still suppress the events. Assigning the current value again does nothing.
            if (_isDelayRaiseEvents != value && !value)
            {
               _isDelayRaiseEvents = false;
               // Position is reported when the duration moved by more than Precision together with
               // a start, finish or duration-type change. Otherwise the first single change in the
               // order Start, Finish, Duration, DurationType is reported, so moving both dates
               // while keeping the duration reports only Start. With none of them changed,
               // ScheduleDone is raised.
               if ((_oldStart != _start && Math.Abs(_duration - _oldDuration) > Precision) ||
                   (_oldFinish != _finish && Math.Abs(_duration - _oldDuration) > Precision) ||
                   (_oldDurationType != _durationType && Math.Abs(_duration - _oldDuration) > Precision))
               {
                  OnRaiseTaskChanged(TaskChangedEventArgsAction.Position);
               }
               else if (_oldStart != _start)
               {
                  OnRaiseTaskChanged(TaskChangedEventArgsAction.Start);
               }
               else if (_oldFinish != _finish)
               {
                  OnRaiseTaskChanged(TaskChangedEventArgsAction.Finish);
               }
               else if (Math.Abs(_oldDuration - _duration) > Precision)
               {
                  OnRaiseTaskChanged(TaskChangedEventArgsAction.Duration);
               }
               else if (_oldDurationType != _durationType)
               {
                  OnRaiseTaskChanged(TaskChangedEventArgsAction.DurationType);
               }
               else
               {
                  OnRaiseTaskChanged(TaskChangedEventArgsAction.ScheduleDone);
               }

               // Completed and IsSchedulingError are checked apart from the chain above, so one
               // flush can raise up to three events.
               if (Math.Abs(_oldCompleted - _completed) > CompletedPrecision)
               {
                  OnRaiseTaskChanged(TaskChangedEventArgsAction.Completed);
               }

               if (_oldIsSchedulingError != IsSchedulingError)
               {
                  OnRaiseTaskChanged(TaskChangedEventArgsAction.IsSchedulingError);
               }
            }
         }

         get
         {
            return _isDelayRaiseEvents;
         }
      }

      public bool IsVisiable { get; set; }

      public bool Collapsed { get; set; }

      #endregion

      #region Business methods

      private void OnRaiseTaskChanged(TaskChangedEventArgsAction taskAction)
      {
         // While batching, changes are not queued; the flush rebuilds them by comparing with the
         // snapshot.
         if (!_isDelayRaiseEvents)
         {
            PropertyChanged(this, new TaskChangedEventArgs(taskAction));
         }
      }

      public static void ChangePosition(Task task, DateTime newStartDateTime, DateTime newFinishDateTime)
      {
         // A null task, or a start later than the finish, is ignored without raising anything.
         if (task == null || newStartDateTime > newFinishDateTime)
         {
            return;
         }

         // Restoring the previous flag keeps an enclosing batch intact: if the caller already had
         // batching on, the events stay pending until the caller flushes.
         var previousIsDelay = task.IsDelayRaiseEvents;

         task.IsDelayRaiseEvents = true;
         // The assignment order keeps Start no later than Finish after each step. When the task
         // moves past its current finish, Finish moves first; otherwise Start does. For example, a
         // task spanning days 1 to 3 moved to days 5 to 6 gets Finish 6 before Start 5.
         if (newStartDateTime > task.Finish)
         {
            task.Finish = newFinishDateTime;
            task.Start = newStartDateTime;
         }
         else
         {
            task.Start = newStartDateTime;
            task.Finish = newFinishDateTime;
         }
         task.IsDelayRaiseEvents = previousIsDelay;
      }

      public static void ChangePosition(Task task, TimeSpan delta)
      {
         if (task == null)
         {
            return;
         }

         var previousIsDelay = task.IsDelayRaiseEvents;

         task.IsDelayRaiseEvents = true;
         // The same ordering rule applies to a shift: a positive delta moves Finish first, and
         // zero or a negative delta moves Start first. The duration is untouched, so if this call
         // ends the batch it reports Start, or ScheduleDone for a zero delta.
         if (delta > TimeSpan.Zero)
         {
            task.Finish += delta;
            task.Start += delta;
         }
         else
         {
            task.Start += delta;
            task.Finish += delta;
         }
         task.IsDelayRaiseEvents = previousIsDelay;
      }

      public static double CompletedPrecision
      {
         get
         {
            // Completion values closer than this are treated as equal.
            return 0.0001;
         }
      }

      public static int CompletedDigitDecimal
      {
         get
         {
            // Four decimal places, the same resolution as CompletedPrecision.
            return 4;
         }
      }

      public static bool IsNormaDurationType(TaskDurationType durationType)
      {
         // Returns false only for Hour, Day, Week, Month and Quarter; every other value, including
         // the Norma* members, yields true.
         switch (durationType)
         {
            case TaskDurationType.Hour:
            case TaskDurationType.Day:
            case TaskDurationType.Week:
            case TaskDurationType.Month:
            case TaskDurationType.Quarter:
               return false;

            default:
               break;
         }

         return true;
      }

      public static void CopyProperties(ref Task oldTask, Task newTask)
      {
      }

      public static TaskDurationType GetDurationType(ScaleType scaleType)
      {
         // Maps each listed scale to the Norma type named after its second unit; any other scale
         // falls back to NormaDay.
         switch (scaleType)
         {
            case ScaleType.WeeksDays:
               return TaskDurationType.NormaDay;
            case ScaleType.MonthsWeeks:
               return TaskDurationType.NormaWeek;
            case ScaleType.QuartersMonths:
               return TaskDurationType.NormaMonth;
            case ScaleType.YearsQuarters:
               return TaskDurationType.NormaQuarter;
            default:
               return TaskDurationType.NormaDay;
         }
      }

      #endregion
   }
}
