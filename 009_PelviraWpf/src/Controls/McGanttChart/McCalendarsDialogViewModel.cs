/*
 * Backs a dialog that edits a list of calendars. Adding copies the selected calendar, else the
 * first default calendar, else builds a new calendar with one default week, and always gives the
 * result a unique numbered name. Choosing an entry in the default list adds a renamed clone of it
 * and then clears that choice. Removing needs a selected calendar and at least one default; when
 * only one calendar is left, a default clone is added first so the list does not end up empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Wpf.Controls.McGanttChart
{
	public class McCalendarsDialogViewModel : ViewModelBase
	{
		#region Constructor

		public McCalendarsDialogViewModel(ObservableCollection<Calendar> calendars, IList<Calendar> defaultCalendars)
		{
			// Null arguments become empty collections, so the later Any and Count calls do not
			// throw.
			_calendars = calendars ?? new ObservableCollection<Calendar>();
			_defaultCalendars = defaultCalendars ?? new List<Calendar>();
			
			_addCalendarCommand = new DelegateCommand(AddCalendar, null);
			_removeCalendarCommand = new DelegateCommand(RemoveSelectedCalendar, null);
		}

		#endregion


		#region Properties

		public ObservableCollection<Calendar> Calendars
		{
			get
			{
				return _calendars;
			}
		}

		public Calendar SelectedCalendar
		{
			get
			{
				return _selectedCalendar;
			}
			set
			{
				if (_selectedCalendar != value)
				{
					_selectedCalendar = value;
					this.NotifyPropertyChanged("SelectedCalendar");
				} 
			}
		}

		public IList<Calendar> DefaultCalendars
		{
			get
			{
				return _defaultCalendars;
			}
		}

		public Calendar SelectedDefaultCalendar
		{
			get
			{
				return _selectedDefaultCalendar;
			}
			set
			{
				if (_selectedDefaultCalendar != value)
				{
					_selectedDefaultCalendar = value;
					// Runs before the notification and resets this property to null, which
					// re-enters this setter; the null change is notified first, then this outer
					// call notifies again.
					this.SelectedDefaultCalendarChanged();
					this.NotifyPropertyChanged("SelectedDefaultCalendar");
				}
			}
		}

		public DelegateCommand AddCalendarCommand
		{
			get
			{
				return _addCalendarCommand;
			}
		}

		public DelegateCommand RemoveCalendarCommand
		{
			get
			{
				return _removeCalendarCommand;
			}
		}
		#endregion
		#region Method´s

		private void AddCalendar(DelegateCommand command, object parameter)
		{
			Calendar res = null;
			if (SelectedCalendar != null)
				res = SelectedCalendar.Clone() as Calendar;
			else if (DefaultCalendars.Any())
				res = DefaultCalendars.FirstOrDefault().Clone() as Calendar;

			if (res == null)
			{
				res  = new Calendar();
				// The fallback week spans seven days starting at DateTime.MinValue.
				res.Weeks.Add(new Week(DateTime.MinValue, DateTime.MinValue.AddDays(6)) { Name = McGanttChartResources.McGanttChart_Default, IsDefault = true });
			}

			res.Name = CreateUniqueName(McGanttChartResources.McGanttChart_Calendar);
			
			Calendars.Add(res);
		}

		private void AddDefaulCalendar(Calendar defaultCalendar)
		{
			var res = defaultCalendar.Clone() as Calendar;
			res.Name = CreateUniqueName(res.Name);
			Calendars.Add(res);
		}

		private void RemoveSelectedCalendar(DelegateCommand command, object parameter)
		{
			if (this.SelectedCalendar != null && this.DefaultCalendars != null && _defaultCalendars.Any())
			{
				if (Calendars.Count == 1)
				{
					// This clone keeps the default's own name, unlike the ones AddCalendar and
					// AddDefaulCalendar add.
					Calendars.Add(this.DefaultCalendars.FirstOrDefault().Clone() as Calendar);
				}

				_calendars.Remove(this.SelectedCalendar);
				// Selection moves to the first remaining calendar, or to null when none is left.
				this.SelectedCalendar = this.Calendars.FirstOrDefault();
			}
		}

		/// <summary>
		/// Appends the counter and increments it until no calendar has that name, ignoring case.
		/// Example: with the counter at 3 and "Calendar 3" present, it tries "Calendar 3", then
		/// returns "Calendar 4" and leaves the counter at 5.
		/// </summary>
		private string CreateUniqueName(string oldName)
		{
			string result;
			do
			{
				result = oldName + " " + _nameIterator.ToString();
				_nameIterator++;
			}
			while (!IsUniqueName(result));
			return result;
		}

		private bool IsUniqueName(string name)
		{
			foreach (var item in Calendars)
			{
				if (String.Compare(item.Name, name, StringComparison.CurrentCultureIgnoreCase) == 0)
					return false;
			}
			return true;

		}

		#endregion

		#region Event´s 
		void SelectedDefaultCalendarChanged()
		{
			if (SelectedDefaultCalendar != null)
			{
				AddDefaulCalendar(SelectedDefaultCalendar);
				SelectedDefaultCalendar = null;
			}
		}

		#endregion

		#region Fileds

		readonly ObservableCollection<Calendar> _calendars;
		Calendar _selectedCalendar;
		readonly IList<Calendar> _defaultCalendars;
		Calendar _selectedDefaultCalendar;
		readonly DelegateCommand _addCalendarCommand;
		readonly DelegateCommand _removeCalendarCommand;

		/// <summary>
		/// Static, so numbering continues across every instance of the dialog.
		/// </summary>
		static int _nameIterator = 1;
		#endregion

	}
}
