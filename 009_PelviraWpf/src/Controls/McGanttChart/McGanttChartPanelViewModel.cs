/*
 * Holds the state behind a Gantt chart panel: schedule variants, calendars, the timeline scale,
 * the visible task rows and their dependency links. It passes edits back and forth between the
 * host and a GanttChartView. The host loads data with SetProjectData and SetTasks. Every task is
 * kept in one id-to-task dictionary that is shared by reference with the chart view, the schedule
 * helper and the resolver. Chart edits arrive as events, are applied to tasks, are re-solved
 * through the resolver and are reported as panel events. Three flags gate outward events, internal
 * recalculation and selection notices. GanttChartViewModel must be assigned before data is loaded,
 * because the loading methods dereference it without a null check.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.AplicationServices;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>
    /// Виртуальная модель панели графика, формирующая данные для отображения в графическом интерфейсе.
    /// </summary>
    public class McGanttChartPanelViewModel : ViewModelBase
    {
        /* boolean */
        private bool _isEnableEvents;                  // Включение или выключение событий вью модели панели
        /// <summary>
        /// When false, the setters of CurrentVariant, CurrentCalendar, CurrentScaleType and
        /// StartVariantDate only store the value and notify. They skip the recalculation methods,
        /// which lets bulk updates set several properties and recalculate once.
        /// </summary>
        private bool _isEnableGeneralEventHandlers;    // Включение или выключение обработчиков событий вью модели
        /// <summary>
        /// Read only by OnRaiseSelectTasksChanged. It is turned off while rows are rebuilt, so
        /// selections made by code are not reported to the host as user selections.
        /// </summary>
        private bool _isEnableSelectEvent;             // Включение или выключение событий выделения задач
        /// <summary>
        /// When false, CurrentVariantScheduleCalculating re-solves every root branch before it
        /// attaches the links. It is set from the reset argument and cleared whenever the variant,
        /// calendar or start date changes.
        /// </summary>
        private bool _isScheduleCalculated;            // Флаг вычисления расписания
        /// <summary>
        /// Cached copy of the last value written to VisibleRowScroll. It reaches the chart only at
        /// the moment that setter runs.
        /// </summary>
        private bool _visibleRowScroll;                // Флаг видимости скролл-бара для выбора строки таблицы
        /* ~boolean */

        /* collections */
        private ObservableCollection<ScheduleVariant> _variants; // Коллекция вариантов расписаний
        /// <summary>
        /// Fixed to four scale types in the constructor. The collection is readonly and is never
        /// modified afterwards.
        /// </summary>
        private readonly ObservableCollection<ScaleType> _scaleTypes; // Коллекция типов масштабных линеек таймлайна
        /// <summary>
        /// Fallback source for SearchCalendar and for the calendars dialog. SetProjectData stores
        /// the project's list by reference, so ClearData empties that same list object.
        /// </summary>
        private IList<Calendar> _defaultCalendars; // Коллекция календарей по умолчанию

        // Коллекция видимых задач
        private readonly ObservableCollection<Task> _visibleTasks;
        // Коллекция видимых связей задач
        private readonly ObservableCollection<Dependence> _visibleDependencies;
        /* ~collections */

        /* delegate commands */
        // Делегат команд вызова диалогового окна управления списком вариантов расписаний 
        private readonly ICommand _showVariantsDialogCommand;
        // Делегат команд вызова диалогового окна управления календарем
        private readonly ICommand _showCalendarsDialogCommand;
        // Делегат команд удаления связей у выделенных задач
        private readonly ICommand _deleteDependenciesSelectedTasksCommand;
        /* ~delegate commands */

        /* GantChart */
        private readonly IMcGanttScheduleResolver _scheduleResolver; // Интерфейс для расчета графика задач
        /// <summary>
        /// The same helper instance is passed into the resolver's constructor. Both still receive
        /// SetProjectData separately and are kept in step by calling them together.
        /// </summary>
        private readonly IMcGanttScheduleHelper _scheduleHelper;     // Интерфейс обработки расписания
        /// <summary>
        /// Receives the shared task dictionary, the window handle and each rebuilt calendar
        /// dictionary. Most public methods call it without a null check.
        /// </summary>
        private GanttChartView _ganttChartViewModel;                 // Вью модель графика
        /// <summary>
        /// Keyed by task id and never reassigned after construction. The chart view therefore keeps
        /// seeing the same instance that this class fills, replaces entries in and empties.
        /// </summary>
        private IDictionary<uint, Task> _taskDictionary;             // Словарь задач
        /// <summary>
        /// Rebuilt from CurrentCalendar whenever the variant or calendar changes. It is null until
        /// SetProjectData or a change handler runs, which CalcDuration checks for.
        /// </summary>
        private McCalendarDictionary _calendarDictionary;            // Календарь

        /// <summary>
        /// Stays zero until the host sets it. Both dialog commands do nothing while it is zero.
        /// </summary>
        private nint _parentWindowHandle;  // Адрес родительского окна
        #region Конструкторы
        /// <summary>
        /// Builds empty collections and the schedule services, then enables the event flags last.
        /// </summary>
        public McGanttChartPanelViewModel()
        {
            // Assigning through the setter subscribes to the new collection's CollectionChanged.
            // This happens while all flags are still false.
            Variants = new ObservableCollection<ScheduleVariant>();
            // Null equals the initial field value, so the setter returns at once and raises
            // nothing.
            CurrentVariant = null;

            Calendars = new ObservableCollection<Calendar>();
            CurrentCalendar = null;
            _defaultCalendars = new List<Calendar>();

            // Only these four scales are offered, in this order, for binding.
            _scaleTypes = new ObservableCollection<ScaleType>()
            {
                ScaleType.WeeksDays,
                ScaleType.MonthsWeeks,
                ScaleType.QuartersMonths,
                ScaleType.YearsQuarters
            };

            // If this differs from the field's default, the setter runs with handlers off. It then
            // skips OnCurrentScaleTypeChanged, which would dereference the still-null chart view.
            CurrentScaleType = ScaleType.WeeksDays;

            _scheduleHelper = new McGanttScheduleHelper();
            // The resolver wraps the helper, so solving and helper checks work on the same project
            // data once SetProjectData has been called on both.
            _scheduleResolver = new McGanttSheduleResolver(_scheduleHelper);

            _visibleTasks = new ObservableCollection<Task>();
            _visibleDependencies = new ObservableCollection<Dependence>();

            ParentWindowHandle = IntPtr.Zero;

            _taskDictionary = new Dictionary<uint, Task>();

            // The flags are enabled only after every property setter above has run. This keeps
            // those setters from reaching handlers that touch GanttChartViewModel, which is still
            // null here.
            EnableEvents();
            EnableGeneralEventHandlers();
            EnableSelectedEvent();
            // The three command delegates are created last and all point at private methods of
            // this class.
            _showVariantsDialogCommand = new DelegateCommand(ShowVariantsDialog);
            _showCalendarsDialogCommand = new DelegateCommand(ShowCalendarsDialog);
            _deleteDependenciesSelectedTasksCommand = new DelegateCommand(DeleteDependenciesSelectedTasks);
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Коллекция вариантов расписаний
        /// </summary>
        public ObservableCollection<ScheduleVariant> Variants
        {
            get { return _variants; }
            private set
            {
                // Assigning the same instance does nothing. A different instance moves the
                // collection handler and every per-item PropertyChanged handler from the old
                // collection to the new one.
                if (_variants == value) return;
                if (_variants != null)
                {
                    _variants.CollectionChanged -= Variants_OnCollectionChanged;
                    // Handlers are removed from the old variants before the field is replaced, so
                    // edits to a detached collection no longer raise VariantDataChanged.
                    UnsubscribeVariants(_variants);
                }
                _variants = value;
                if (_variants != null)
                {
                    _variants.CollectionChanged += Variants_OnCollectionChanged;
                    SubscribeVariants(_variants);
                }
                NotifyPropertyChanged();
            }
        }

        private ScheduleVariant _currentVariant;
        /// <summary>
        /// Текущий вариант расписания
        /// </summary>
        public ScheduleVariant CurrentVariant
        {
            get { return _currentVariant; }
            set
            {
                if (_currentVariant == value) return;
                _currentVariant = value;
                // The internal recalculation runs before the outward event. Listeners of
                // CurrentVariantChanged therefore already see the new calendar, start date and
                // solved schedule.
                if (_isEnableGeneralEventHandlers)
                {
                    OnCurrentVariantChanged();
                }
                // Raised even while general handlers are off, as during SetProjectData. Only
                // _isEnableEvents can suppress it.
                OnRaiseCurrentVariantChanged(_currentVariant);
                NotifyPropertyChanged();
            }
        }

        private ObservableCollection<Calendar> _calendars; // Коллекция календарей
        /// <summary>
        /// Коллекция календарей
        /// </summary>
        public ObservableCollection<Calendar> Calendars
        {
            get { return _calendars; }
            private set
            {
                // Same swap pattern as Variants. It unsubscribes the old collection and its items,
                // then subscribes the new ones.
                if (_calendars == value) return;
                if (_calendars != null)
                {
                    _calendars.CollectionChanged -= Calendars_OnCollectionChanged;
                    UnsubscribeCalendars(_calendars);
                }
                _calendars = value;
                if (_calendars != null)
                {
                    _calendars.CollectionChanged += Calendars_OnCollectionChanged;
                    SubscribeCalendars(_calendars);
                }
                NotifyPropertyChanged();
            }
        }

        private Calendar _currentCalendar;
        /// <summary>
        /// Текущий календарь
        /// </summary>
        public Calendar CurrentCalendar
        {
            get { return _currentCalendar; }
            set
            {
                if (_currentCalendar == value) return;
                _currentCalendar = value;
                // During SetProjectData and OnCurrentVariantChanged this is false. The calendar is
                // then just stored, and the caller rebuilds the calendar dictionary itself.
                if (_isEnableGeneralEventHandlers)
                {
                    OnCurrentCalendarChanged();
                }
                // Not affected by the general handler flag. ChangeCalendarData turns off
                // _isEnableEvents to keep this event silent during a calendar replacement.
                OnRaiseCurrentCalendarChanged(_currentCalendar);
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Коллекция типов масшатбных линеек
        /// </summary>
        public ObservableCollection<ScaleType> ScaleTypes
        {
            get { return _scaleTypes; }
        }

        private ScaleType _currentScaleType;
        /// <summary>
        /// Текущий тип масштабной линейки
        /// </summary>
        public ScaleType CurrentScaleType
        {
            get
            {
                return _currentScaleType;
            }
            set
            {
                // Only a real change reaches the chart via SetScale and raises
                // CurrentScaleTypeChanged.
                if (_currentScaleType != value)
                {
                    _currentScaleType = value;
                    if (_isEnableGeneralEventHandlers)
                    {
                        OnCurrentScaleTypeChanged();
                    }
                    OnRaiseCurrentScaleTypeChanged(_currentScaleType);
                    NotifyPropertyChanged();
                }
            }
        }

        private DateTime _startVariantDate;
        /// <summary>
        /// Дата стартового варианта расписания
        /// </summary>
        public DateTime StartVariantDate
        {
            get { return _startVariantDate; }
            set
            {
                // No outward event exists for this property. A change reaches listeners only
                // through NotifyPropertyChanged, and through the recalculation done in
                // OnStartVariantDateChanged.
                if (_startVariantDate != value)
                {
                    _startVariantDate = value;
                    // Setting the date from ShowVariantsDialog or by binding runs a full
                    // recalculation. SetProjectData and OnCurrentVariantChanged set it with
                    // handlers off.
                    if (_isEnableGeneralEventHandlers)
                    {
                        OnStartVariantDateChanged();
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Вызов команды диалогового окна управления вариантами расписаний
        /// </summary>
        public ICommand ShowVariantsDialogCommand
        {
            get { return _showVariantsDialogCommand; }
        }

        /// <summary>
        /// Вызов команды диалогового окна управления календарем
        /// </summary>
        public ICommand ShowCalendarsDialogCommand
        {
            get { return _showCalendarsDialogCommand; }
        }

        /// <summary>
        /// Удаление связей у выделенных задач
        /// </summary>
        public ICommand DeleteDependenciesSelectedTasksCommand
        {
            get { return _deleteDependenciesSelectedTasksCommand; }
        }

        /// <summary>
        /// Дескриптор родительского окна
        /// </summary>
        public nint ParentWindowHandle
        {
            get { return _parentWindowHandle; }
            set
            {
                // The new handle is not pushed to an already assigned chart view. The chart
                // receives the handle only when GanttChartViewModel is assigned.
                if (_parentWindowHandle != value)
                {
                    _parentWindowHandle = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Коллекция видимых задач
        /// </summary>
        public ObservableCollection<Task> VisibleTasks
        {
            // Rows shown in the chart, in display order. Each task's Index is expected to match
            // its position here, and CopyTaskFromTreeProject and SetTasksErase keep them aligned.
            get { return _visibleTasks; }
        }

        /// <summary>
        /// Коллекция связей задач
        /// </summary>
        public ObservableCollection<Dependence> VisibleDependencies
        {
            // Links currently drawn. Every entry is also held in the FromDependencies of its
            // source task and the ToDependencies of its target task.
            get { return _visibleDependencies; }
        }

        /// <summary>
        /// Вью модель графика
        /// </summary>
        public GanttChartView GanttChartViewModel
        {
            get
            {
                return _ganttChartViewModel;
            }
            set
            {
                // There is no equality check, so assigning the same instance again unsubscribes
                // and then resubscribes it.
                if (_ganttChartViewModel != null) UnsubscribeGanttChartViewModel(_ganttChartViewModel);
                _ganttChartViewModel = value;
                if (_ganttChartViewModel != null)
                {
                    // The handle and the shared task dictionary are copied into the chart at
                    // assignment time, so it works on the same task objects as this class.
                    _ganttChartViewModel.ParentWindowHandel = _parentWindowHandle;
                    _ganttChartViewModel.TaskDictionary = _taskDictionary;
                    SubscribeGanttChartViewModel(_ganttChartViewModel);
                }
            }
        }

        /// <summary>
        /// Флаг видимости скролл-бара для выделения строки таблицы графика
        /// </summary>
        public bool VisibleRowScroll
        {
            get { return _visibleRowScroll; }
            set
            {
                // Always stored, with no change check or property notification. It is forwarded
                // only when a chart view is already assigned.
                _visibleRowScroll = value;
                if (GanttChartViewModel != null)
                {
                    GanttChartViewModel.VisibleRowScroll = _visibleRowScroll;
                }
            }
        }
        #endregion

        #region Методы публичные

        /// <summary>
        /// Установка проекта
        /// </summary>
        /// <param name="projectData"></param>
        /// <returns></returns>
        public bool SetProjectData(McGanttProjectData projectData)
        {
            // A null project returns false before any state changes.
            if (projectData == null) return false;

            // Handlers stay off for the whole load, so each setter below only stores its value.
            // The finally block turns them back on even after the early returns.
            DisableGeneralEventHandlers();
            try
            {
                _defaultCalendars = projectData.DefaultCalendars;

                // Wraps the project's variants in a new collection. The Variants setter then
                // subscribes to the new collection and to each variant in it.
                Variants = new ObservableCollection<ScheduleVariant>(projectData.Variants);

                Calendars = new ObservableCollection<Calendar>(projectData.Calendars);

                // The scale setter runs with handlers off here. The chart is not given SetScale on
                // load, but CurrentScaleTypeChanged is still raised.
                CurrentScaleType = projectData.ChartScaleType;

                // SearchVariant falls back to the first variant, or creates one when the list is
                // empty. A missing or mistyped active name therefore still yields a variant.
                CurrentVariant = SearchVariant(projectData.ActiveVariantName);
                if (CurrentVariant == null) return false;

                StartVariantDate = CurrentVariant.Date;

                CurrentCalendar = SearchCalendar(CurrentVariant.CalendarName);
                // Null only when the project has no calendars and no default calendars. The method
                // then returns false, leaving variants and calendars loaded but no schedule
                // computed.
                if (CurrentCalendar == null) return false;

                // Writes the chosen name back. A variant whose calendar name was not found now
                // refers to the fallback calendar that was actually used.
                CurrentVariant.CalendarName = CurrentCalendar.Name;

                _calendarDictionary = new McCalendarDictionary(CurrentCalendar);
                GanttChartViewModel.CalendarDictionary = _calendarDictionary;

                // Helper and resolver receive the same dictionary, calendar dictionary and start
                // date. CurrentVariantScheduleCalculating refreshes only the resolver.
                _scheduleHelper.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
                _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);

                // Even if the last reset marked the schedule as calculated, one task whose stored
                // finish differs from the end date recomputed under the current calendar forces a
                // full re-solve.
                if (_isScheduleCalculated)
                {
                    if (!CheckScheduleTask())
                    {
                        _isScheduleCalculated = false;
                    }
                }

                // Attaches the variant's links to the tasks. It also re-solves every root branch
                // when the schedule was not already calculated.
                CurrentVariantScheduleCalculating();
                GanttChartViewModel.SetStartDate(StartVariantDate);
            }
            finally
            {
                EnableGeneralEventHandlers();
            }
            return true;
        }

        /// <summary>
        /// Установка задач
        /// </summary>
        /// <param name="tasks">Список задач</param>
        /// <param name="taskDictionary">Словарь задач</param>
        /// <param name="args">Параметры действия</param>
        /// <returns></returns>
        public bool SetTasks(IList<Task> tasks, IDictionary<uint, Task> taskDictionary, IList<GanttChartSetTasksArgs> args)
        {
            // Selection notices are muted while rows are replaced, so intermediate selection
            // changes in the chart are not reported to the host.
            DisableSelectedEvent();
            // Actions are applied in list order, each against the same source task list. Any
            // handler returning false stops the loop and the method returns false.
            foreach (var arg in args)
            {
                switch (arg.ActionType)
                {
                    case GanttChartSetTasksActionType.Reset:
                        if (!SetTasksReset(tasks, taskDictionary, arg)) return false;
                        // After a reset, ids in the caller's dictionary that the row copy did not
                        // register are added directly, without subscribing to them. This runs only
                        // when the two dictionary sizes differ.
                        if (_taskDictionary.Count != taskDictionary.Count)
                        {
                            foreach (var key in taskDictionary.Keys)
                            {
                                if (!_taskDictionary.ContainsKey(key))
                                {
                                    _taskDictionary[key] = taskDictionary[key];
                                }
                            }
                        }
                        break;
                    case GanttChartSetTasksActionType.Add:
                        if (!SetTasksAdd(tasks, taskDictionary, arg)) return false;
                        break;
                    case GanttChartSetTasksActionType.Collapse:
                        if (!SetTasksCollapse(tasks, taskDictionary, arg)) return false;
                        break;
                    case GanttChartSetTasksActionType.Expand:
                        if (!SetTasksExpand(tasks, taskDictionary, arg)) return false;
                        break;
                    case GanttChartSetTasksActionType.SelectionErase:
                        if (!SetTasksErase(tasks, taskDictionary, arg)) return false;
                        break;
                    case GanttChartSetTasksActionType.SelectionMoveLeft:
                        if (!SetTasksMoveLeft(tasks, taskDictionary, arg)) return false;
                        break;
                    case GanttChartSetTasksActionType.SelectionMoveRight:
                        if (!SetTasksMoveRight(tasks, taskDictionary, arg)) return false;
                        break;
                    case GanttChartSetTasksActionType.SelectionMoveUp:
                    // Moving rows up or down is handled the same way: the rows are recopied from
                    // the parent's index.
                    case GanttChartSetTasksActionType.SelectionMoveDown:
                        if (!SetTasksMoveUpDown(tasks, taskDictionary, arg)) return false;
                        break;
                }
            }

            EnableSelectedEvent();

            // Only the last action's selection is restored. An empty selection list leaves the
            // chart's selection as the handlers left it.
            var lastArg = args.LastOrDefault();
            if (lastArg != null && lastArg.SelectedIds.Count != 0)
            {
                SelectTasks(lastArg.SelectedIds);
            }

            // The host is told to refresh its task tree before the chart redraws its layout.
            OnRaiseTaskTreeUpdate();

            // Перерисовка графической части
            GanttChartViewModel.LayoutRedraw(false, false, true);

            return true;
        }

        /// <summary>
        /// Очистка всех данных
        /// </summary>
        /// <returns></returns>
        public bool ClearData()
        {
            // With handlers off, nulling the current variant and calendar triggers no
            // recalculation. The outward change events still fire because _isEnableEvents is
            // untouched.
            DisableGeneralEventHandlers();

            CurrentVariant = null;
            CurrentCalendar = null;
            Variants.Clear();
            Calendars.Clear();

            _defaultCalendars.Clear();

            // Handlers are detached from every task before the dictionary is emptied, so removed
            // tasks stop raising TaskChanged.
            foreach (var task in _taskDictionary.Values)
            {
                UnsubscribeTask(task);
            }
            _taskDictionary.Clear();

            VisibleTasks.Clear();

            // Empties the drawn links and every task's link lists. By this point the dictionary is
            // already empty, so only the visible link list is affected.
            ClearDependencies();

            EnableGeneralEventHandlers();

            return true;
        }

        /// <summary>
        /// Изменение задачи
        /// </summary>
        /// <param name="newTask">Задача</param>
        /// <returns></returns>
        public bool ChangeTask(Task newTask)
        {
            // An unknown id returns false with nothing changed and selection events left on.
            var task = GetTask(newTask.Id); // Находим измененную задачу в списке
            if (task == null) return false;
            DisableSelectedEvent(); // Отключаем выделение задач

            var oldTask = GetTask(newTask.Id);

            // When only the name differs, the existing task is renamed in place and every other
            // field of newTask is ignored. A rename and another edit together therefore apply only
            // the rename.
            if (string.CompareOrdinal(oldTask.Name, newTask.Name) != 0)
            {
                oldTask.Name = newTask.Name; // Вносим изменения в задачу
            }
            else
            {
                // Completion counts as changed only beyond 0.0001. For example, 0.5 against
                // 0.50005 is treated as unchanged, so SolveCompleted is skipped.
                var isCompletedChanged = Math.Abs(oldTask.Completed - newTask.Completed) > 0.0001;
                // The replacement goes into the row given by newTask.Index, so the incoming task
                // must carry the same row index as the one it replaces.
                VisibleTasks[newTask.Index] = newTask; // Заменяем задачу в списке
                SelectTasks(new List<uint>()); // Очищаем выделение

                // Moves the PropertyChanged handler from the old instance to the new one before
                // the dictionary entry is replaced, so only the live instance reports changes.
                UnsubscribeTask(_taskDictionary[newTask.Id]);
                _taskDictionary[newTask.Id] = newTask;
                SubscribeTask(newTask);

                // Копируем зависимости в измененной задачи
                newTask.FromDependencies = oldTask.FromDependencies;
                // The new instance takes over the old link list objects rather than copies. Links
                // already drawn stay attached to whichever instance is in the dictionary.
                newTask.ToDependencies = oldTask.ToDependencies;

                // Проверяем на срочность, если задача составная 
                if (newTask.IsComposite)
                {
                    // У составной задачи длительность не меняется, синхронизиуем данные для того чтобы небыло перезаписи
                    newTask.Duration = oldTask.Duration;
                    // A composite task's duration, duration type and completion are kept from the
                    // old instance, so an incoming value cannot overwrite what is derived from its
                    // children.
                    newTask.DurationType = oldTask.DurationType;
                    newTask.Completed = oldTask.Completed;
                }
                else
                {
                    // Проверяем на срочность или простая задача
                    if (newTask.ParentId == 0)
                    {
                        // A root task is solved from itself. A child is solved from the top
                        // ancestor returned by the helper, so the whole branch containing it is
                        // repositioned.
                        _scheduleResolver.SolvePosition(newTask.Id);
                    }
                    else
                    {
                        _scheduleResolver.SolvePosition(_scheduleHelper.GetTopParenTask(newTask.Id));
                    }

                    if (isCompletedChanged)
                    {
                        // Completion is recalculated only for a non-composite task whose
                        // completion actually changed.
                        _scheduleResolver.SolveCompleted(newTask.Id);
                    }
                }

                OnRaiseTaskTreeUpdate();
                GanttChartViewModel.LayoutRedraw(false, false, true);
            }

            // Selection events are enabled again before the edited task is selected. The final
            // SelectTask call therefore goes through with notices on.
            EnableSelectedEvent(); // Включаем выделение задач
            // Runs for both the rename path and the full replacement path.
            GanttChartViewModel.UpdateScaleTimeline(); // Обновление все видимых элементов для таймлайна
            SelectTask(newTask.Id); // Выделяем изменный элемент

            return true;
        }

        /// <summary>
        /// Выделение задач по переданным Id, сначала очищаем список выделенных
        /// </summary>
        /// <param name="selectTaskIds"></param>
        /// <returns></returns>
        public bool SelectTasks(IList<uint> selectTaskIds)
        {
            // Replaces the chart's whole selection with these ids. An empty list clears it, as
            // ChangeTask uses.
            return GanttChartViewModel.SetSelectedIds(selectTaskIds);
        }

        /// <summary>
        /// Выделение одной задачи
        /// </summary>
        /// <param name="selectId"></param>
        /// <returns></returns>
        public bool SelectTask(uint selectId)
        {
            return SelectTasks(new List<uint> { selectId });
        }

        /// <summary>
        /// Вычисление длительности задачи
        /// </summary>
        /// <param name="start">Дата старта</param>
        /// <param name="finish">Дата окончания</param>
        /// <param name="duration">Длительность</param>
        /// <param name="durationType">Тип длительности</param>
        /// <returns></returns>
        public bool CalcDuration(DateTime start, DateTime finish, TaskDurationType durationType, out double duration)
        {
            // The resolver is refreshed with the current dictionary, calendar dictionary and start
            // date before the inputs are checked.
            _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);

            // Without a calendar dictionary, a current calendar and a real start date, no duration
            // can be computed. The method then returns false and duration is -1.
            if (_calendarDictionary == null || _currentCalendar == null || _startVariantDate == DateTime.MinValue || _startVariantDate == DateTime.MaxValue)
            {
                duration = -1;
                return false;
            }

            // The raw duration from the helper is then rounded according to the requested duration
            // type before being returned.
            var calcDuration = _scheduleHelper.CalcTaskDuration(start, finish, durationType);
            duration = _scheduleHelper.RoundTaskDuration(calcDuration, durationType);
            return true;
        }

        /// <summary>
        /// Получение выходных дней
        /// </summary>
        /// <param name="start">Дата начала</param>
        /// <param name="finish">Дата окончания</param>
        /// <param name="durationType">Тип длительности</param>
        /// <returns></returns>
        public DateTime[] GetNonWorkingDays(DateTime start, DateTime finish, TaskDurationType durationType)
        {
            // Copies the helper's result into an array for the caller.
            return _scheduleHelper.GetNonWorkingDays(start, finish, durationType).ToArray();
        }

        /// <summary>
        /// Изменение данных календаря
        /// </summary>
        /// <param name="calendar"></param>
        /// <returns></returns>
        public bool ChangeCalendarData(Calendar calendar, bool isDateTimeChanged)
        {
            // The incoming calendar is matched to an existing one by exact ordinal name. An
            // unknown name returns false.
            if (calendar == null || Calendars == null) return false;

            Calendar curCalendar = Calendars.FirstOrDefault(item => string.CompareOrdinal(item.Name, calendar.Name) == 0);
            if (curCalendar == null) return false;

            // Both flags are turned off, so the replacement below raises neither
            // CalendarCollectionChanged nor any recalculation.
            DisableEvents();
            DisableGeneralEventHandlers();
            // A clone is stored, so later edits to the caller's object do not reach the panel's
            // calendar list.
            var newCalendar = calendar.Clone() as Calendar;
            
            // Replacing by index raises a Replace action. Calendars_OnCollectionChanged then moves
            // the PropertyChanged handler from the old calendar to the clone.
            Calendars[Calendars.IndexOf(curCalendar)] = newCalendar;
            
            EnableGeneralEventHandlers();
            // General handlers are already back on, so replacing the current calendar runs
            // OnCurrentCalendarChanged and a full re-solve. CurrentCalendarChanged stays silent
            // because _isEnableEvents is still off.
            if (curCalendar == CurrentCalendar) CurrentCalendar = newCalendar;
            EnableEvents();

            return true;
        }
        #endregion

        #region Методы закрытые

        /// <summary>
        /// Получение задачи по уникальному идентификатору, поиск в списке всех задач, чтобы получить актульные версии задач.
        /// </summary>
        /// <param name="id">Уникальный идентификатор задачи</param>
        /// <returns></returns>
        private Task GetTask(uint id)
        {
            // Returns null for an unknown id. Callers use null as the sign that a task is absent.
            if (_taskDictionary != null && _taskDictionary.TryGetValue(id, out var task))
            {
                return task;
            }
            return null;
        }

        /// <summary>
        /// Поиск варианта расписания, если такого варианта нет, берем первый вариант из списка, если список пуст, то добаляем новый вариант.
        /// </summary>
        /// <param name="variantName"></param>
        /// <returns></returns>
        private ScheduleVariant SearchVariant(string variantName)
        {
            // Looks for a variant whose name matches without regard to case, using current culture
            // rules. If there is none it takes the first variant; for example, "plan" matches a
            // variant named "Plan".
            ScheduleVariant searchVariant = null;

            if (Variants != null)
            {
                searchVariant = Variants.FirstOrDefault(variant => string.Compare(variant.Name, variantName, StringComparison.CurrentCultureIgnoreCase) == 0);

                if (searchVariant == null) searchVariant = Variants.FirstOrDefault();

                if (searchVariant == null)
                {
                    // The new variant is dated today, has an empty link list and an empty calendar
                    // name. Adding it raises a collection Add, which subscribes to it and notifies
                    // listeners.
                    searchVariant = new ScheduleVariant(McGanttChartResources.McGanttChart_Variant, DateTime.Today, new List<Dependence>(), string.Empty);
                    Variants.Add(searchVariant);
                }
            }

            // Null only when Variants itself is null.
            return searchVariant;
        }

        /// <summary>
        /// Поиск календаря в списке, если нет такого календаря, берем первый в списке, если список пуст, то добавляем первый из календарей по умолчанию.
        /// </summary>
        /// <param name="calendarName"></param>
        /// <returns></returns>
        private Calendar SearchCalendar(string calendarName)
        {
            Calendar searchCalendar = null;

            if (Calendars != null)
            {
                // Uses the same case-insensitive name match as SearchVariant, then falls back to
                // the first calendar.
                searchCalendar = Calendars.FirstOrDefault(calendar => string.Compare(calendar.Name, calendarName, StringComparison.CurrentCultureIgnoreCase) == 0);

                if (searchCalendar == null) searchCalendar = Calendars.FirstOrDefault();

                if (searchCalendar == null && _defaultCalendars != null && _defaultCalendars.Any())
                {
                    // A clone of the first default calendar is added rather than the default
                    // itself, so edits to it leave _defaultCalendars unchanged.
                    searchCalendar = _defaultCalendars.FirstOrDefault().Clone() as Calendar;
                    Calendars.Add(searchCalendar);
                }
            }

            return searchCalendar;
        }

        /// <summary>
        /// Rebuilds all links from the current variant's stored list. When the schedule is not
        /// marked as calculated, it first re-solves every root branch and checks each link.
        /// </summary>
        private void CurrentVariantScheduleCalculating()
        {
            _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);

            // With no visible rows, the existing links are left as they are and only
            // TaskTreeUpdate is raised.
            if (VisibleTasks.Count != 0)
            {
                // Удаляем все зависимости (чтобы на проекте была переиенная связь)
                ClearDependencies();

                if (!_isScheduleCalculated) //изменилась дата начала расписания проекта или календаря. 
                {
                    _isScheduleCalculated = true;

                    // Only roots, with ParentId 0, are solved downward. Their branches cover all
                    // nested rows.
                    foreach (var task in VisibleTasks)
                    {
                        if (task.ParentId == 0)
                        {
                            _scheduleResolver.SolveBranchDown(task.Id);
                        }
                    }

                    // Each stored link the helper accepts goes through SetDependence. That also
                    // runs scheduling-error checks and re-solves the target's position, one link
                    // at a time.
                    foreach (var depend in CurrentVariant.Depends)
                    {
                        string message;
                        // The refusal message is discarded. Rejected links stay in the variant's
                        // list but are not drawn.
                        if (_scheduleHelper.CheckCreateDependence(depend.From, depend.To, depend.DependenceType, out message))
                        {
                            SetDependence(depend);
                        }
                    }
                }
                else // если календарь или дата начала проекта не менялись, то связи просто назначаем.
                {
                    // The schedule is already valid here, so accepted links are only attached and
                    // drawn, with no error checks or re-solving.
                    foreach (var depend in CurrentVariant.Depends)
                    {
                        string message;
                        if (_scheduleHelper.CheckCreateDependence(depend.From, depend.To, depend.DependenceType, out message))
                        {
                            var fromTask = GetTask(depend.From);
                            var toTask = GetTask(depend.To);

                            // Links that point to ids missing from the dictionary are skipped
                            // silently.
                            if (fromTask != null && toTask != null)
                            {
                                fromTask.FromDependencies.Add(depend);
                                toTask.ToDependencies.Add(depend);
                                VisibleDependencies.Add(depend);
                            }
                        }
                    }
                }
            }

            OnRaiseTaskTreeUpdate();
        }

        /// <summary>
        /// Установка вязи
        /// </summary>
        /// <param name="fromId"></param>
        /// <param name="toId"></param>
        /// <param name="dependenceType"></param>
        /// <param name="delayDuration"></param>
        /// <param name="delayDurationUnit"></param>
        /// <returns></returns>
        private bool SetDependence(uint fromId, uint toId, DependenceType dependenceType, double delayDuration, TaskDurationType delayDurationUnit)
        {
            // Used for links drawn in the chart. Both tasks must exist and the helper must accept
            // the link; otherwise the method returns false.
            var fromTask = GetTask(fromId);
            var toTask = GetTask(toId);

            if (fromTask == null || toTask == null) return false;

            string message;
            if (!_scheduleHelper.CheckCreateDependence(fromId, toId, dependenceType, out message))
            {
                // A refused link is shown to the user via McContext with the helper's message.
                // Nothing is created.
                McContext.PopupNotification(message);
                return false;
            }

            // Создаем связь в списке видимых связей и добавляем связи задачам
            var dependence = CreateDependence(fromTask, toTask, dependenceType, delayDuration, delayDurationUnit);

            // Raised only after the link is attached and the target re-solved. Listeners therefore
            // see the link together with the updated positions.
            OnRaiseDependenceChanged(GanttChartPanelViewDependenceChangedType.Create, dependence);

            // Добавляем в список вариантов расписаний
            if (CurrentVariant != null && CurrentVariant.Depends != null)
            {
                // Stored in the variant, so it is re-created whenever the variant is recalculated.
                CurrentVariant.Depends.Add(dependence);
            }
            return true;
        }

        /// <summary>
        /// Создание связи в списке видимых связей и добавляем связи задачам
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="dependenceType"></param>
        /// <param name="delayDuration"></param>
        /// <param name="delayDurationUnit"></param>
        /// <returns></returns>
        private Dependence CreateDependence(Task from, Task to, DependenceType dependenceType, double delayDuration, TaskDurationType delayDurationUnit)
        {
            // The link is attached to both task lists before solving. The resolver then sees it
            // when positioning the target.
            Dependence dependence = new Dependence(
               from.Id,
               to.Id,
               dependenceType,
               delayDuration,
               delayDurationUnit
           );

            // Добавля зависимости обеим задачам
            from.FromDependencies.Add(dependence);
            to.ToDependencies.Add(dependence);
            // Both ends are checked for scheduling errors with the same flag values used elsewhere
            // when links are added or removed.
            _scheduleHelper.CheckSchedulingError(dependence.From, true, false);
            _scheduleHelper.CheckSchedulingError(dependence.To, true, false);
            VisibleDependencies.Add(dependence);

            // The resolver is refreshed before solving the target's position, so it uses the
            // current dictionary and calendar.
            _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
            _scheduleResolver.SolvePosition(to.Id);
            return dependence;
        }
        /// <summary>
        /// Attaches an existing link object without raising DependenceChanged or touching the
        /// variant. It serves the recalculation path, where the link already comes from the
        /// variant.
        /// </summary>
        private void SetDependence(Dependence dependence)
        {
            var fromTask = GetTask(dependence.From);
            var toTask = GetTask(dependence.To);

            // A link whose end is missing is ignored without any error.
            if (fromTask == null || toTask == null) return;

            fromTask.FromDependencies.Add(dependence);
            toTask.ToDependencies.Add(dependence);
            VisibleDependencies.Add(dependence);
            _scheduleHelper.CheckSchedulingError(dependence.From, true, false);
            _scheduleHelper.CheckSchedulingError(dependence.To, true, false);

            _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
            _scheduleResolver.SolvePosition(toTask.Id);
        }

        /// <summary>
        /// Удаление всех связей
        /// </summary>
        private void ClearDependencies()
        {
            // Only the drawn links and the per-task lists are emptied. The current variant's
            // Depends list is untouched.
            VisibleDependencies.Clear();
            foreach (var task in _taskDictionary.Values)
            {
                if (task != null)
                {
                    task.FromDependencies.Clear();
                    task.ToDependencies.Clear();
                }
            }
        }
        #endregion

        #region Команды удаления связей у выделенной задачи
        /// <summary>
        /// The set removes duplicate ids from the chart's selection.
        /// </summary>
        private void DeleteDependenciesSelectedTasks(DelegateCommand command, object parameter)
        {
            HashSet<uint> selectedTasksId = new HashSet<uint>(GanttChartViewModel.GetSelectedTaskIds());

            if (selectedTasksId.Count == 0) return;

            // With one task selected, every link of that task is removed, whatever is at the other
            // end. With several selected, only links whose both ends are selected are removed.
            if (selectedTasksId.Count == 1)
            {
                var task = GetTask(selectedTasksId.FirstOrDefault());

                RemoveTaskDependencies(task, true);

                GanttChartViewModel.LayoutRedraw(false, false, true);
            }
            else
            {
                // For example, with tasks 1 and 2 selected and links 1→2 and 2→5, only 1→2 is
                // collected. The set keeps a link seen from both ends only once.
                HashSet<Dependence> depends = new HashSet<Dependence>();
                foreach (uint id in selectedTasksId)
                {
                    var task = GetTask(id);

                    if (task != null)
                    {
                        foreach (var depend in task.FromDependencies)
                        {
                            if (selectedTasksId.Contains(depend.To) && !depends.Contains(depend)) depends.Add(depend);
                        }
                        foreach (var depend in task.ToDependencies)
                        {
                            if (selectedTasksId.Contains(depend.From) && !depends.Contains(depend)) depends.Add(depend);
                        }
                    }
                }

                foreach (var depend in depends)
                {
                    var fromTask = GetTask(depend.From);
                    var toTask = GetTask(depend.To);
                    // The link is taken out of the variant by its pair of ends first, and then out
                    // of both tasks and the drawing.
                    RemoveDependenceInCurrentVariant(depend);
                    RemoveDependence(fromTask, toTask, true);
                }

                // The chart is redrawn only when something was actually removed.
                if (depends.Count != 0)
                {
                    GanttChartViewModel.LayoutRedraw(false, false, true);
                }
            }


            // The tree update is raised in every case except an empty selection.
            OnRaiseTaskTreeUpdate();
        }

        /// <summary>
        /// Searches the shorter of the two lists for a link between the pair. With several links
        /// between the same two tasks, only the first one found is removed.
        /// </summary>
        private void RemoveDependence(Task from, Task to, bool isRaiseCallBack)
        {
            Dependence removeDependence = null;
            if (from.FromDependencies.Count < to.ToDependencies.Count)
            {
                removeDependence = from.FromDependencies.FirstOrDefault(item => item.To == to.Id);
            }
            else
            {
                removeDependence = to.ToDependencies.FirstOrDefault(item => item.From == from.Id);
            }

            // Nothing happens, not even an event, when the two tasks are not linked.
            if (removeDependence != null)
            {
                VisibleDependencies.Remove(removeDependence);
                from.FromDependencies.Remove(removeDependence);
                to.ToDependencies.Remove(removeDependence);
                // Only the target is checked and re-solved, because only its position depended on
                // the removed link.
                _scheduleHelper.CheckSchedulingError(to.Id, true, false);

                _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
                _scheduleResolver.SolvePosition(to.Id);
                if (isRaiseCallBack)
                {
                    OnRaiseDependenceChanged(GanttChartPanelViewDependenceChangedType.Remove, removeDependence);
                }
            }
        }

        /// <summary>
        /// Удаление всех связей задачи
        /// </summary>
        /// <param name="task"></param>
        /// <param name="isRaiseCallBack"></param>
        private void RemoveTaskDependencies(Task task, bool isRaiseCallBack)
        {
            // Removes every link of one task in both directions and also deletes those links from
            // the current variant.
            if (task == null) return;

            // The task's own list is not changed inside this loop; it is cleared afterwards. Each
            // target is detached, checked and re-solved separately.
            foreach (var depend in task.FromDependencies)
            {
                VisibleDependencies.Remove(depend);
                var toTask = GetTask(depend.To);
                if (toTask != null)
                {
                    toTask.ToDependencies.Remove(depend);
                    _scheduleHelper.CheckSchedulingError(toTask.Id, true, false);
                }

                _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
                _scheduleResolver.SolvePosition(depend.To);
                if (isRaiseCallBack)
                {
                    OnRaiseDependenceChanged(GanttChartPanelViewDependenceChangedType.Remove, depend);
                }
            }

            // Whether the task had incoming links is recorded first, because the list is cleared
            // before the final solve.
            bool isSetScheduleSolveDown = task.ToDependencies.Any();
            // For incoming links, only the source's list is updated. Sources are not re-solved,
            // since their positions did not depend on these links.
            foreach (var depend in task.ToDependencies)
            {
                VisibleDependencies.Remove(depend);
                var fromTask = GetTask(depend.From);
                if (fromTask != null)
                {
                    fromTask.FromDependencies.Remove(depend);
                }

                if (isRaiseCallBack)
                {
                    OnRaiseDependenceChanged(GanttChartPanelViewDependenceChangedType.Remove, depend);
                }
            }

            task.FromDependencies.Clear();
            task.ToDependencies.Clear();

            if (CurrentVariant != null)
            {
                // The matches are copied with ToList before removal, so the variant's list is not
                // modified while it is being enumerated.
                foreach (var removeItem in CurrentVariant.Depends.Where(item => item.From == task.Id || item.To == task.Id).ToList())
                {
                    CurrentVariant.Depends.Remove(removeItem);
                }
            }

            // The task's own position is re-solved only if it had incoming links.
            if (isSetScheduleSolveDown)
            {
                _scheduleHelper.CheckSchedulingError(task.Id, true, false);

                _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
                _scheduleResolver.SolvePosition(task.Id);
            }
        }

        /// <summary>
        /// Removes every variant entry with the same ends, whatever its link type.
        /// </summary>
        private void RemoveDependenceInCurrentVariant(Dependence dependence)
        {
            if (CurrentVariant != null && dependence != null)
            {
                foreach (var removeItem in CurrentVariant.Depends.Where(item => item.From == dependence.From && item.To == dependence.To).ToList())
                {
                    CurrentVariant.Depends.Remove(removeItem);
                }
            }
        }
        #endregion

        #region Методы закрытые

        /// <summary>
        /// The flags are plain switches with no nesting count, so an inner Enable call turns a flag
        /// back on even when an outer caller disabled it.
        /// </summary>
        private void DisableEvents()
        {
            _isEnableEvents = false;
        }
        private void EnableEvents()
        {
            _isEnableEvents = true;
        }
        private void DisableGeneralEventHandlers()
        {
            _isEnableGeneralEventHandlers = false;
        }
        private void EnableGeneralEventHandlers()
        {
            _isEnableGeneralEventHandlers = true;
        }
        private void DisableSelectedEvent()
        {
            _isEnableSelectEvent = false;
        }
        private void EnableSelectedEvent()
        {
            _isEnableSelectEvent = true;
        }

        /// <summary>
        /// Подписка на события вью модели графика
        /// </summary>
        private void SubscribeGanttChartViewModel(GanttChartView ganttChartViewModel)
        {
            // These six chart events are the only path by which edits in the chart reach this
            // class.
            ganttChartViewModel.TaskDateChanged += GanttChartViewModelOnTaskDateChanged;
            ganttChartViewModel.DependenceCreated += GanttChartViewModelOnDependenceCreated;
            ganttChartViewModel.DependenceDelayChaged += GanttChartViewModelOnDependenceDelayChaged;
            ganttChartViewModel.TaskCompletedChanged += GanttChartViewModelOnTaskCompletedChanged;
            ganttChartViewModel.SelectedItemsIdsChanged += GanttChartViewModelOnSelectedItemsIdsChanged;
            ganttChartViewModel.RemoveDependenciesSelectedTasks += GanttChartViewModelOnRemoveDependenciesSelectedTasks;
        }

        /// <summary>
        /// Отметка подписки у вью моделей графика на события
        /// </summary>
        /// <param name="ganttChartViewModel"></param>
        private void UnsubscribeGanttChartViewModel(GanttChartView ganttChartViewModel)
        {
            // Mirrors SubscribeGanttChartViewModel exactly. It runs before the chart view is
            // replaced, so the old view no longer calls into this class.
            ganttChartViewModel.TaskDateChanged -= GanttChartViewModelOnTaskDateChanged;
            ganttChartViewModel.DependenceCreated -= GanttChartViewModelOnDependenceCreated;
            ganttChartViewModel.DependenceDelayChaged -= GanttChartViewModelOnDependenceDelayChaged;
            ganttChartViewModel.TaskCompletedChanged -= GanttChartViewModelOnTaskCompletedChanged;
            ganttChartViewModel.SelectedItemsIdsChanged -= GanttChartViewModelOnSelectedItemsIdsChanged;
            ganttChartViewModel.RemoveDependenciesSelectedTasks -= GanttChartViewModelOnRemoveDependenciesSelectedTasks;
        }

        /// <summary>
        /// Callers always unsubscribe the outgoing instance when they subscribe its replacement, so
        /// one task id has one live handler.
        /// </summary>
        private void SubscribeTask(Task task)
        {
            task.PropertyChanged += TaskOnPropertyChangedEvent;
        }

        private void UnsubscribeTask(Task task)
        {
            task.PropertyChanged -= TaskOnPropertyChangedEvent;
        }

        private void SubscribeVariant(ScheduleVariant variant)
        {
            variant.PropertyChanged += Variant_OnPropertyChanged;
        }

        private void UnsubscribeVariant(ScheduleVariant variant)
        {
            variant.PropertyChanged -= Variant_OnPropertyChanged;
        }

        /// <summary>
        /// Called by the Variants setter. Variants added later are subscribed in
        /// Variants_OnCollectionChanged.
        /// </summary>
        private void SubscribeVariants(IList<ScheduleVariant> variants)
        {
            foreach (var variant in variants)
            {
                SubscribeVariant(variant);
            }
        }

        private void UnsubscribeVariants(IList<ScheduleVariant> variants)
        {
            foreach (var variant in variants)
            {
                UnsubscribeVariant(variant);
            }
        }

        private void SubscribeCalendar(Calendar calendar)
        {
            calendar.PropertyChanged += Calendar_OnPropertyChanged;
        }

        private void UnsubscribeCalendar(Calendar calendar)
        {
            calendar.PropertyChanged -= Calendar_OnPropertyChanged;
        }

        /// <summary>
        /// Called by the Calendars setter. Calendars added or replaced later are handled in
        /// Calendars_OnCollectionChanged.
        /// </summary>
        private void SubscribeCalendars(IList<Calendar> calendars)
        {
            foreach (var calendar in calendars)
            {
                SubscribeCalendar(calendar);
            }
        }

        private void UnsubscribeCalendars(IList<Calendar> calendars)
        {
            foreach (var calendar in calendars)
            {
                UnsubscribeCalendar(calendar);
            }
        }
        private void ShowVariantsDialog(DelegateCommand command, object parameter)
        {
            // Without a parent window handle, the dialog is not shown.
            if (ParentWindowHandle != IntPtr.Zero)
            {
                // The dialog works on the live Variants collection, so its adds, removes and edits
                // go through this class's collection and property handlers.
                var variantsDialogViewModel = new McVariantsDialogViewModel(Variants);
                McsGanttChartVariantDialog variantDialog = new McsGanttChartVariantDialog(ParentWindowHandle, variantsDialogViewModel);
                GanttWpfHelper.SetWindowToCenterParent(_parentWindowHandle, variantDialog);
                variantDialog.ShowDialog();
                // After the modal dialog closes, the start date is taken from the current variant.
                // A different date runs OnStartVariantDateChanged and a full re-solve.
                if (CurrentVariant != null)
                {
                    StartVariantDate = CurrentVariant.Date;
                }
            }
        }

        private void ShowCalendarsDialog(DelegateCommand command, object parameter)
        {
            if (ParentWindowHandle != IntPtr.Zero)
            {
                // The dialog receives the live calendar list and the default calendars. Changes
                // appear through the collection and calendar property handlers.
                var calendarsDialogViewModel = new McCalendarsDialogViewModel(Calendars, _defaultCalendars);
                McCalendarsDialogView calendarsDialog = new McCalendarsDialogView(ParentWindowHandle, calendarsDialogViewModel);
                GanttWpfHelper.SetWindowToCenterParent(_parentWindowHandle, calendarsDialog);
                calendarsDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Проверка расчитанных задач
        /// </summary>
        /// <returns></returns>
        private bool CheckScheduleTask()
        {
            // Returns false at the first task whose stored finish differs exactly from the end
            // date computed from its start, duration and type. An empty dictionary returns true.
            foreach (var task in _taskDictionary.Values)
            {
                if (task.Finish !=
                    _scheduleHelper.CalculationEndDateTime(task.Start, task.Duration, task.DurationType))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region События

        #region События ViewModel

        /// <summary>
        /// Событие изменения данных задачи на графике.
        /// </summary>
        public event EventHandler<GanttChartPanelViewTaskChangedEventArgs> TaskChanged;

        /// <summary>
        /// Событие создания или удаления зависимости у задачи.
        /// </summary>
        public event EventHandler<GanttChartPanelViewDependenceChangedEventArgs> DependenceChanged;

        /// <summary>
        /// Событие выделения задач в контроле GanttChart.
        /// </summary>
        public event EventHandler<GanttChartPanelViewSelectedItemIdsChangedEventArgs> SelectTasksChanged;

        /// <summary>
        /// Событие изменения коллекии вариантов расписаний
        /// </summary>
        public event NotifyCollectionChangedEventHandler VariantCollectionChanged;

        /// <summary>
        /// Событие изменения текущего варианта расписания
        /// </summary>
        public event EventHandler<GanttChartVariantChangedEventArgs> CurrentVariantChanged;

        /// <summary>
        /// Событие изменения данных варианта расписания
        /// </summary>
        public event EventHandler<VariantDataChangedEventArgs> VariantDataChanged;

        /// <summary>
        /// Событие изменения коллекций календарей
        /// </summary>
        public event NotifyCollectionChangedEventHandler CalendarCollectionChanged;

        /// <summary>
        /// Событие изменения текущего календаря
        /// </summary>
        public event EventHandler<CalendarChangedEventArgs> CurrentCalendarChanged;

        /// <summary>
        /// Событие изменения данных календаря
        /// </summary>
        public event EventHandler<CalendarChangedEventArgs> CalendarDataChanged;

        /// <summary>
        /// Событие изменения масштабной линейки графика
        /// </summary>
        public event EventHandler<GanttChartScaleTypeChangedEventArgs> CurrentScaleTypeChanged;

        /// <summary>
        /// Событие изменения отображаемого дерева задач
        /// </summary>
        public event EventHandler TaskTreeUpdate;
        /// <summary>
        /// Not gated by any flag, so every mapped task property change is forwarded.
        /// </summary>
        private void OnRaiseTaskChanged(GanttChartPanelViewTaskChangedType changedType, Task task)
        {
            if (TaskChanged != null)
            {
                TaskChanged(
                    this,
                    new GanttChartPanelViewTaskChangedEventArgs
                    {
                        ChangedType = changedType,
                        Task = task
                    });
            }
        }

        /// <summary>
        /// Not gated by any flag. The event arguments carry the link's ends, type and delay copied
        /// from the link object.
        /// </summary>
        private void OnRaiseDependenceChanged(GanttChartPanelViewDependenceChangedType changedType, Dependence dependence)
        {
            if (DependenceChanged != null)
            {
                DependenceChanged(
                    this,
                    new GanttChartPanelViewDependenceChangedEventArgs
                    {
                        ChangedType = changedType,
                        FromId = dependence.From,
                        ToId = dependence.To,
                        DependenceType = dependence.DependenceType,
                        Duration = dependence.DelayDuration,
                        DurationUnit = dependence.DelayDurationUnit
                    });
            }
        }

        /// <summary>
        /// The only event gated by _isEnableSelectEvent.
        /// </summary>
        private void OnRaiseSelectTasksChanged(IList<uint> selectedTasksIds)
        {
            if (SelectTasksChanged != null && _isEnableSelectEvent)
            {
                SelectTasksChanged(
                    this,
                    new GanttChartPanelViewSelectedItemIdsChangedEventArgs
                    {
                        SelectedTasksIds = selectedTasksIds
                    });
            }
        }

        /// <summary>
        /// These event raisers are all silenced by _isEnableEvents, which only ChangeCalendarData
        /// turns off.
        /// </summary>
        private void OnRaiseVariantCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (VariantCollectionChanged != null && _isEnableEvents)
            {
                VariantCollectionChanged(this, e);
            }
        }

        private void OnRaiseCurrentVariantChanged(ScheduleVariant variant)
        {
            if (CurrentVariantChanged != null && _isEnableEvents)
            {
                CurrentVariantChanged(this, new GanttChartVariantChangedEventArgs(variant));
            }
        }

        private void OnRaiseVariantDataChanged(VariantDataChangedEventArgs e)
        {
            if (VariantDataChanged != null && _isEnableEvents)
            {
                VariantDataChanged(this, e);
            }
        }

        private void OnRaiseCalendarCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CalendarCollectionChanged != null && _isEnableEvents)
            {
                CalendarCollectionChanged(this, e);
            }
        }

        private void OnRaiseCurrentCalendarChanged(Calendar calendar)
        {
            if (CurrentCalendarChanged != null && _isEnableEvents)
            {
                CurrentCalendarChanged(this, new CalendarChangedEventArgs(calendar));
            }
        }

        private void OnRaiseCalendarDataChanged(CalendarChangedEventArgs e)
        {
            if (CalendarDataChanged != null && _isEnableEvents)
            {
                CalendarDataChanged(this, e);
            }
        }

        private void OnRaiseCurrentScaleTypeChanged(ScaleType scaleType)
        {
            if (CurrentScaleTypeChanged != null && _isEnableEvents)
            {
                CurrentScaleTypeChanged(this, new GanttChartScaleTypeChangedEventArgs(scaleType));
            }
        }

        /// <summary>
        /// Not gated, so every caller's tree refresh reaches the host.
        /// </summary>
        private void OnRaiseTaskTreeUpdate()
        {
            if (TaskTreeUpdate != null)
            {
                TaskTreeUpdate(this, EventArgs.Empty);
            }
        }
        #endregion

        #region События GantChartViewModel
        /// <summary>
        /// Событие изменения выделенных задач на графике
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void GanttChartViewModelOnSelectedItemsIdsChanged(object sender, GanttChartViewSelectedItemIdsChangedEventArgs arg)
        {
            // Passes the chart's selection through as is, subject only to the selection flag.
            OnRaiseSelectTasksChanged(arg.SelectedItemIds);
        }

        /// <summary>
        /// Sets the task's completion and then walks up the parent chain, solving completion for
        /// each ancestor. For task 7 under 3 under root 1, it calls SolveCompleted for 3 and then
        /// 1.
        /// </summary>
        private void GanttChartViewModelOnTaskCompletedChanged(object sender, GanttChartViewTaskCompletedChangedArgs arg)
        {
            _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
            var task = GetTask(arg.TaskId);
            if (task != null)
            {
                task.Completed = arg.NewCompleted;

                var parentTask = GetTask(task.ParentId);
                while (parentTask != null)
                {
                    _scheduleResolver.SolveCompleted(parentTask.Id);
                    // The walk stops when the parent lookup returns null, which happens at a root
                    // whose ParentId is 0.
                    parentTask = GetTask(parentTask.ParentId);
                }

                OnRaiseTaskTreeUpdate();
            }
        }

        /// <summary>
        /// A new delay changes only where the target can start, so only the target is re-solved.
        /// </summary>
        private void GanttChartViewModelOnDependenceDelayChaged(object sender, GanttChartViewDependenceDelayChangedEventArgs arg)
        {
            if (arg.Dependence != null)
            {
                _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
                _scheduleResolver.SolvePosition(arg.Dependence.To);
                OnRaiseTaskTreeUpdate();

                OnRaiseDependenceChanged(GanttChartPanelViewDependenceChangedType.DelayChanged, arg.Dependence);
            }
        }

        private void GanttChartViewModelOnDependenceCreated(object sender, GanttCahrtViewDependenceCreatedArgs arg)
        {
            // Links drawn in the chart start with zero delay measured in NormaDay units.
            SetDependence(arg.FromId, arg.ToId, arg.DependenceType, 0, TaskDurationType.NormaDay);
            OnRaiseTaskTreeUpdate();
        }

        /// <summary>
        /// Start and finish edits change the duration. A position edit moves the task and keeps its
        /// duration.
        /// </summary>
        private void GanttChartViewModelOnTaskDateChanged(object sender, GanttChartViewTaskDateChangedArgs arg)
        {
            switch (arg.Type)
            {
                case GanttChartViewTaskDateChangedType.Start:
                    var taskStart = GetTask(arg.TaskId);
                    if (taskStart != null)
                    {
                        taskStart.Start = arg.NewDate;
                        _scheduleResolver.SolveDuration(arg.TaskId);
                    }
                    break;
                case GanttChartViewTaskDateChangedType.Finish:
                    var taskFinish = GetTask(arg.TaskId);
                    if (taskFinish != null)
                    {
                        taskFinish.Finish = arg.NewDate;
                        _scheduleResolver.SolveDuration(arg.TaskId);
                    }
                    break;
                case GanttChartViewTaskDateChangedType.Position:
                    var task = GetTask(arg.TaskId);
                    if (task != null)
                    {
                        // Both ends move by the same amount. For example, a task from day 10 to
                        // day 15 dragged to start on day 12 is shifted by 2 days and now ends on
                        // day 17.
                        var shift = arg.NewDate - task.Start;
                        Task.ChangePosition(task, task.Start + shift, task.Finish + shift);
                        _scheduleResolver.SolvePosition(arg.TaskId);
                    }
                    break;
            }

            // Completion is re-solved after every date change kind, even when the task id was not
            // found.
            _scheduleResolver.SolveCompleted(arg.TaskId);
            OnRaiseTaskTreeUpdate();
        }

        private void GanttChartViewModelOnRemoveDependenciesSelectedTasks(object sender, RoutedEventArgs routedEventArgs)
        {
            // The chart's request goes through the same command as the UI button, so both use one
            // removal path.
            if(DeleteDependenciesSelectedTasksCommand.CanExecute(null))
                DeleteDependenciesSelectedTasksCommand.Execute(null);
        }
        #endregion

        #region События коллекции вариантов

        /// <summary>
        /// Add subscribes the new variants and Remove unsubscribes the old ones. Any other action
        /// is only forwarded to listeners.
        /// </summary>
        private void Variants_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            var newVariant = item as ScheduleVariant;
                            if (newVariant != null)
                            {
                                SubscribeVariant(newVariant);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            var oldVariant = item as ScheduleVariant;
                            if (oldVariant != null)
                            {
                                UnsubscribeVariant(oldVariant);
                            }
                        }

                        // Removing the current variant switches to the first remaining one, or to
                        // null when the list is empty. Through the setter this runs a full
                        // recalculation.
                        if (e.OldItems.Contains(CurrentVariant))
                        {
                            CurrentVariant = Variants.FirstOrDefault();
                        }
                    }
                    break;
            }
            OnRaiseVariantCollectionChanged(e);
        }

        private void Variant_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var variant = sender as ScheduleVariant;
            if (variant != null)
            {
                // On a rename the variant's previous name is sent, so listeners can find the entry
                // under its old key. Other edits send the current name.
                if (e.PropertyName == "Name")
                {
                    OnRaiseVariantDataChanged(new VariantDataChangedEventArgs(variant.OldName, variant));
                }
                else
                {
                    OnRaiseVariantDataChanged(new VariantDataChangedEventArgs(variant.Name, variant));
                }
            }
        }
        #endregion

        #region События коллекции календарей

        /// <summary>
        /// Unlike variants, Replace is handled too, since ChangeCalendarData replaces calendars by
        /// index.
        /// </summary>
        private void Calendars_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            var newCalendar = item as Calendar;
                            if (newCalendar != null)
                            {
                                SubscribeCalendar(newCalendar);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            var oldCalendar = item as Calendar;
                            if (oldCalendar != null)
                            {
                                UnsubscribeCalendar(oldCalendar);
                            }
                        }
                        // Removing the current calendar switches to the first remaining one
                        // through the setter, which rebuilds the calendar dictionary and
                        // re-solves.
                        if (e.OldItems.Contains(CurrentCalendar))
                        {
                            CurrentCalendar = Calendars.FirstOrDefault();
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            var oldCalendar = item as Calendar;
                            if (oldCalendar != null)
                            {
                                UnsubscribeCalendar(oldCalendar);
                            }
                        }
                    }
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            var newCalendar = item as Calendar;
                            if (newCalendar != null)
                            {
                                SubscribeCalendar(newCalendar);
                            }
                        }
                    }
                    break;
            }
            OnRaiseCalendarCollectionChanged(e);
        }

        private void Calendar_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var calendar = sender as Calendar;
            if (calendar != null)
            {
                OnRaiseCalendarDataChanged(new CalendarChangedEventArgs(calendar));
            }
        }
        #endregion

        /// <summary>
        /// Событие изменения данных задачи в проекте.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskOnPropertyChangedEvent(object sender, TaskChangedEventArgs e)
        {
            // Each task change is mapped to the panel's change type. Any action not listed is
            // reported as ScheduleDone.
            Task task = sender as Task;
            if (task != null)
            {
                GanttChartPanelViewTaskChangedType actionType;
                switch (e.Action)
                {
                    case TaskChangedEventArgsAction.Start:
                        actionType = GanttChartPanelViewTaskChangedType.Start;
                        break;
                    case TaskChangedEventArgsAction.Finish:
                        actionType = GanttChartPanelViewTaskChangedType.Finish;
                        break;
                    case TaskChangedEventArgsAction.Position:
                        actionType = GanttChartPanelViewTaskChangedType.Position;
                        break;
                    case TaskChangedEventArgsAction.Duration:
                        actionType = GanttChartPanelViewTaskChangedType.Duration;
                        break;
                    case TaskChangedEventArgsAction.DurationType:
                        actionType = GanttChartPanelViewTaskChangedType.DurationType;
                        break;
                    case TaskChangedEventArgsAction.Completed:
                        actionType = GanttChartPanelViewTaskChangedType.Completed;
                        break;
                    default:
                        actionType = GanttChartPanelViewTaskChangedType.ScheduleDone;
                        break;
                }
                OnRaiseTaskChanged(actionType, task);
            }
        }

        /// <summary>
        /// Handlers are off here, so the StartVariantDate and CurrentCalendar setters below do not
        /// call back into this method or OnCurrentCalendarChanged.
        /// </summary>
        private void OnCurrentVariantChanged()
        {
            DisableGeneralEventHandlers();

            if (CurrentVariant != null)
            {
                StartVariantDate = CurrentVariant.Date;
                // The variant's calendar is looked up with the same fallbacks as on load.
                // CurrentCalendarChanged is still raised to listeners.
                CurrentCalendar = SearchCalendar(CurrentVariant.CalendarName);
                _calendarDictionary = new McCalendarDictionary(CurrentCalendar);
                GanttChartViewModel.CalendarDictionary = _calendarDictionary;
                _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
                _scheduleHelper.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
                // Switching variants always forces a full re-solve, because the new start date and
                // calendar invalidate every computed date.
                _isScheduleCalculated = false;

                CurrentVariantScheduleCalculating();
                GanttChartViewModel.SetStartDate(StartVariantDate);

                GanttChartViewModel.UpdateScaleTimeline();
                GanttChartViewModel.LayoutRedraw(true, false, false);
            }

            EnableGeneralEventHandlers();
        }

        /// <summary>
        /// Writes the calendar name into the variant, rebuilds the calendar dictionary, refreshes
        /// both services and forces a full re-solve.
        /// </summary>
        private void OnCurrentCalendarChanged()
        {
            DisableGeneralEventHandlers();

            if (CurrentVariant != null && CurrentCalendar != null) { CurrentVariant.CalendarName = CurrentCalendar.Name; }
            _isScheduleCalculated = false;

            _calendarDictionary = new McCalendarDictionary(CurrentCalendar);
            GanttChartViewModel.CalendarDictionary = _calendarDictionary;
            _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
            _scheduleHelper.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);

            CurrentVariantScheduleCalculating();

            GanttChartViewModel.UpdateScaleTimeline();
            EnableGeneralEventHandlers();
        }

        private void OnCurrentScaleTypeChanged()
        {
            GanttChartViewModel.SetScale(CurrentScaleType);
        }

        /// <summary>
        /// Runs only when a chart view is assigned. The variant stores the date part only, so a
        /// value with a time of day is kept as midnight of that day.
        /// </summary>
        public void OnStartVariantDateChanged()
        {
            if (GanttChartViewModel != null)
            {
                DisableGeneralEventHandlers();

                CurrentVariant.Date = StartVariantDate.Date;

                _isScheduleCalculated = false;
                CurrentVariantScheduleCalculating();
                GanttChartViewModel.SetStartDate(StartVariantDate.Date);
                EnableGeneralEventHandlers();
            }
        }

        /// <summary>
        /// Recopies all rows from index 0. It also takes from the argument whether the incoming
        /// schedule counts as already calculated.
        /// </summary>
        private bool SetTasksReset(IList<Task> tasks, IDictionary<uint, Task> taskDictionary, GanttChartSetTasksArgs arg)
        {
            CopyTaskFromTreeProject(0, tasks);

            _isScheduleCalculated = arg.ScheduleCalculate;
            return true;
        }

        /// <summary>
        /// The new task must already be in the caller's dictionary. Rows are recopied from its
        /// index, it is linked to its parent, and it is checked and solved for position and
        /// completion.
        /// </summary>
        private bool SetTasksAdd(IList<Task> tasks, IDictionary<uint, Task> taskDictionary, GanttChartSetTasksArgs arg)
        {
            Task addTask;
            if (!taskDictionary.TryGetValue(arg.ActionId, out addTask))
            {
                return false;
            }

            var startCopyIndex = addTask.Index;

            CopyTaskFromTreeProject(startCopyIndex, tasks);
            SetNewParent(arg.ActionId, arg.ParentId);

            _scheduleHelper.CheckSchedulingError(arg.ActionId, true, true);
            _scheduleResolver.SolvePosition(arg.ActionId);
            _scheduleResolver.SolveCompleted(arg.ActionId);

            return true;
        }

        /// <summary>
        /// Rows are recopied from the parent's index, or from 0 when there is no parent. Rows above
        /// the parent stay as they are.
        /// </summary>
        private bool SetTasksMoveUpDown(IList<Task> tasks, IDictionary<uint, Task> taskDictionary, GanttChartSetTasksArgs arg)
        {
            Task parentTask;
            taskDictionary.TryGetValue(arg.ParentId, out parentTask);

            var startCopyIndex = 0;

            if (parentTask == null) { startCopyIndex = 0; }
            else { startCopyIndex = parentTask.Index; }

            CopyTaskFromTreeProject(startCopyIndex, tasks);
            return true;
        }

        /// <summary>
        /// Rows are recopied from the new parent's index, or from 0 for a move to root level.
        /// </summary>
        private bool SetTasksMoveLeft(IList<Task> tasks, IDictionary<uint, Task> taskDictionary, GanttChartSetTasksArgs arg)
        {
            var startCopyIndex = 0;
            Task parentTask;
            if (taskDictionary.TryGetValue(arg.ParentId, out parentTask))
            {
                startCopyIndex = parentTask.Index;
            }

            var selectedTask = GetTask(arg.SelectedIds.FirstOrDefault());
            if (selectedTask == null) return false;

            // The old parent is read from the task instance held before the copy, since the copy
            // replaces dictionary entries with instances that may carry a new ParentId.
            var oldParentTask = GetTask(selectedTask.ParentId);

            CopyTaskFromTreeProject(startCopyIndex, tasks);

            _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
            _scheduleHelper.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);

            Task solveTask;
            var isSolveTaskCompleted = false;

            // For a move to root level, each selected task is solved as its own root and the old
            // parent is re-solved. Otherwise only the top ancestor of the new parent is solved.
            if (parentTask == null)
            {
                var selectedTasks = new List<Task>(arg.SelectedIds.Count);
                foreach (var id in arg.SelectedIds)
                {
                    var task = GetTask(id);
                    if (task == null) return false;
                    selectedTasks.Add(task);
                    // Completion is re-solved only when at least one moved task has nonzero
                    // completion.
                    if (task.Completed != 0)
                    {
                        isSolveTaskCompleted = true;
                    }
                }
                foreach (var task in selectedTasks)
                {
                    _scheduleResolver.SolvePosition(task.Id);
                }
                _scheduleResolver.SolvePosition(oldParentTask.Id);

                if (isSolveTaskCompleted)
                {
                    _scheduleResolver.SolveCompleted(oldParentTask.Id);
                }
            }
            else
            {
                foreach (var id in arg.SelectedIds)
                {
                    var task = GetTask(id);
                    if (task != null && task.Completed != 0)
                    {
                        isSolveTaskCompleted = true;
                    }
                }

                if (parentTask.ParentId == 0)
                {
                    solveTask = parentTask;
                }
                else
                {
                    solveTask = GetTask(_scheduleHelper.GetTopParenTask(parentTask.Id));
                }

                _scheduleResolver.SolvePosition(solveTask.Id);
                if (isSolveTaskCompleted)
                {
                    _scheduleResolver.SolveCompleted(solveTask.Id);
                }
            }
            return true;
        }

        /// <summary>
        /// The parent given in the argument must exist in the caller's dictionary. Rows are
        /// recopied from the grandparent's index, or from 0 when there is no grandparent.
        /// </summary>
        private bool SetTasksMoveRight(IList<Task> tasks, IDictionary<uint, Task> taskDictionary, GanttChartSetTasksArgs arg)
        {
            Task parentTask;
            if (!taskDictionary.TryGetValue(arg.ParentId, out parentTask))
            {
                return false;
            }

            var gradParentTask = GetTask(parentTask.ParentId);

            var startCopyIndex = 0;
            if (gradParentTask == null) { startCopyIndex = 0; }
            else { startCopyIndex = gradParentTask.Index; }
            CopyTaskFromTreeProject(startCopyIndex, tasks);

            // Re-read after the copy, so the fresh instance and its current Index are used.
            Task movingTask = GetTask(parentTask.Id);
            Task selectedTask = GetTask(arg.SelectedIds.FirstOrDefault());

            _scheduleResolver.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);
            _scheduleHelper.SetProjectData(_taskDictionary, _calendarDictionary, StartVariantDate);

            // Проверяем, что перемещаемая задача и задача, перед которой мы вставляем задачу, не равны null.
            if (movingTask != null && selectedTask != null)
            {
                // Получаем количество детей перемещаемой задачи с учетам того, что дети с Collapsed=true тоже перемещаются
                int countChildren = GetChildrenCount(movingTask, false);

                // Получения индекса перемещаемой задачи
                int movingTaskIndex = movingTask.Index;

                // Получаем индекс последнего ребенка задачи, который входит в группировку у перемещаемой задачи
                int lastMovingChildInGroupTaskIndex = movingTaskIndex + countChildren; // На случай если есть дети с Collapsed=true

                // Создаем список связей у задач, которые необходимо удалить после перемещения
                List<Dependence> removeDependencies = new List<Dependence>();

                // Находим все связи перемещаемой задачи детей внутри группировки, которые нужно удалить после перемещения.
                foreach (var dependence in movingTask.FromDependencies)
                {
                    // Links between this task and rows within its counted range are collected. For
                    // example, at index 4 with 3 counted descendants, a link to row 6 is removed.
                    var toTask = GetTask(dependence.To);
                    if (toTask != null)
                    {
                        if (toTask.Index > movingTaskIndex && toTask.Index <= lastMovingChildInGroupTaskIndex)
                        {
                            removeDependencies.Add(dependence);
                        }
                    }
                }
                foreach (var dependence in movingTask.ToDependencies)
                {
                    var fromTask = GetTask(dependence.From);
                    if (fromTask != null)
                    {
                        if (fromTask.Index > movingTaskIndex && fromTask.Index <= lastMovingChildInGroupTaskIndex)
                        {
                            removeDependencies.Add(dependence);
                        }
                    }
                }

                // Если у перемещаемой задачи есть связь с выбранной задачи, перед которой будет перемещена задача, то ее нужно удалить
                if (_scheduleHelper.DependenceExists(movingTask.Id, selectedTask.Id, false) || _scheduleHelper.DependenceExists(selectedTask.Id, movingTask.Id, false))
                {
                    foreach (var dependence in selectedTask.FromDependencies)
                    {
                        if (_scheduleHelper.DependenceExists(movingTask.Id, dependence.To, false) || _scheduleHelper.DependenceExists(dependence.To, movingTask.Id, false))
                        {
                            removeDependencies.Add(dependence);
                        }
                    }
                    foreach (var dependence in selectedTask.ToDependencies)
                    {
                        if (_scheduleHelper.DependenceExists(movingTask.Id, dependence.From, false) || _scheduleHelper.DependenceExists(dependence.From, movingTask.Id, false))
                        {
                            removeDependencies.Add(dependence);
                        }
                    }
                }
                // Если у перемещаемой задачи есть дети, которые имеют связь с выбранной задачей, то эти связи нужно удалить
                foreach (uint childrenId in selectedTask.ChildrenIds)
                {
                    Task child = GetTask(childrenId);
                    if (child != null)
                    {
                        foreach (Dependence dependence in child.FromDependencies)
                        {
                            if (_scheduleHelper.DependenceExists(movingTask.Id, dependence.To, false) || _scheduleHelper.DependenceExists(dependence.To, movingTask.Id, false))
                            {
                                removeDependencies.Add(dependence);
                            }
                        }
                        foreach (Dependence dependence in child.ToDependencies)
                        {
                            if (_scheduleHelper.DependenceExists(movingTask.Id, dependence.From, false) || _scheduleHelper.DependenceExists(dependence.From, movingTask.Id, false))
                            {
                                removeDependencies.Add(dependence);
                            }
                        }
                    }
                }

                // Удаление всех связей, созданы после выполнения перемещения
                foreach (var dependence in removeDependencies)
                {
                    RemoveDependenceInCurrentVariant(dependence);
                    // Each collected link is removed from the variant and then from the tasks,
                    // raising DependenceChanged per link.
                    RemoveDependence(GetTask(dependence.From), GetTask(dependence.To), true);
                }
            }

            // Назначем задача для вычисления расписания
            Task setScheduleTask = parentTask;
            // The parent is solved directly, unless the grandparent is itself nested; then the
            // grandparent's top ancestor is solved instead.
            if (gradParentTask != null && gradParentTask.ParentId != 0)
            {
                setScheduleTask = GetTask(_scheduleHelper.GetTopParenTask(gradParentTask.Id));
            }

            _scheduleResolver.SolvePosition(setScheduleTask.Id);
            // Completion is solved at most once, as soon as any moved task has nonzero completion.
            foreach (var id in arg.SelectedIds)
            {
                var task = GetTask(id);
                if (task != null && task.Completed != 0)
                {
                    _scheduleResolver.SolveCompleted(setScheduleTask.Id);
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Marks every descendant collapsed, but not the task itself. Rows are then recopied from
        /// the task's own index.
        /// </summary>
        private bool SetTasksCollapse(IList<Task> tasks, IDictionary<uint, Task> taskDictionary, GanttChartSetTasksArgs arg)
        {
            var collapseTask = GetTask(arg.ActionId);
            if (collapseTask == null) return false;
            CallDelegateForChildrenInBranch(collapseTask, CollapseTask);
            CopyTaskFromTreeProject(collapseTask.Index, tasks);
            return true;
        }

        /// <summary>
        /// The mirror of collapse: every descendant is marked expanded, then rows are recopied from
        /// the task's index.
        /// </summary>
        private bool SetTasksExpand(IList<Task> tasks, IDictionary<uint, Task> taskDictionary, GanttChartSetTasksArgs arg)
        {
            var expandTask = GetTask(arg.ActionId);
            if (expandTask == null) return false;
            CallDelegateForChildrenInBranch(expandTask, ExpandTask);
            CopyTaskFromTreeProject(expandTask.Index, tasks);
            return true;
        }

        private bool SetTasksErase(IList<Task> tasks, IDictionary<uint, Task> taskDictionary, GanttChartSetTasksArgs arg)
        {
            // Tracks the lowest removed row index. If no ids are given it stays at int.MaxValue,
            // and the renumbering loop below does nothing.
            var startCopyIndex = int.MaxValue;
            var changedTasks = new HashSet<uint>();
            var checkLinkedTasksIds = new HashSet<uint>();
            foreach (var id in arg.SelectedIds)
            {
                var task = GetTask(id);
                // An unknown id returns false, possibly after earlier ids in the list were already
                // removed.
                if (task == null) return false;

                if (task.Index < startCopyIndex) { startCopyIndex = task.Index; }

                // Link targets are saved before RemoveTaskDependencies clears the lists, so those
                // tasks can be re-solved afterwards.
                foreach (var dependence in task.FromDependencies)
                {
                    checkLinkedTasksIds.Add(dependence.To);
                }

                RemoveTaskDependencies(task, true);

                // The top ancestor is read while the task is still attached to its parent, because
                // SetNewParent below cuts that chain.
                changedTasks.Add(_scheduleHelper.GetTopParenTask(id));

                SetNewParent(task, null);

                VisibleTasks.Remove(task);
                _taskDictionary.Remove(task.Id);
                UnsubscribeTask(task);
            }

            // Each affected branch and each former successor is re-checked and solved once, thanks
            // to the sets.
            foreach (var taskId in changedTasks)
            {
                _scheduleHelper.CheckSchedulingError(taskId, true, true);
                _scheduleResolver.SolvePosition(taskId);
                _scheduleResolver.SolveCompleted(taskId);
            }
            foreach (var taskId in checkLinkedTasksIds)
            {
                _scheduleHelper.CheckSchedulingError(taskId, true, true);
                _scheduleResolver.SolvePosition(taskId);
                _scheduleResolver.SolveCompleted(taskId);
            }

            // Indices are renumbered from the lowest removed row. For example, removing rows 2 and
            // 5 out of 8 leaves 6 rows, and rows 2 to 5 get Index 2 to 5.
            for (int i = startCopyIndex; i < _visibleTasks.Count; i++)
            {
                VisibleTasks[i].Index = i;
            }

            return true;
        }

        /// <summary>
        /// Copies rows from the source list starting at startCopyIndex. Each task goes into the
        /// slot given by its own Index, or is appended when that Index is out of range.
        /// </summary>
        private void CopyTaskFromTreeProject(int startCopyIndex, IList<Task> taskTreeProjectList)
        {
            var copyIndex = startCopyIndex;
            for (var treeId = copyIndex; treeId < taskTreeProjectList.Count; treeId++)
            {
                var currentTask = taskTreeProjectList[treeId];

                if (currentTask.Index < 0 || currentTask.Index >= VisibleTasks.Count)
                {
                    VisibleTasks.Add(currentTask);
                }
                else
                {
                    VisibleTasks[currentTask.Index] = currentTask;
                }

                // A known id keeps its existing link lists on the new instance, and its
                // subscription moves over. A new id is added and subscribed.
                if (_taskDictionary.ContainsKey(currentTask.Id))
                {
                    Task selectedTask = _taskDictionary[currentTask.Id];
                    _taskDictionary[currentTask.Id] = currentTask;
                    currentTask.FromDependencies = selectedTask.FromDependencies;
                    currentTask.ToDependencies = selectedTask.ToDependencies;

                    UnsubscribeTask(selectedTask);
                    SubscribeTask(currentTask);
                }
                else
                {
                    _taskDictionary.Add(currentTask.Id, currentTask);
                    SubscribeTask(currentTask);
                }
                copyIndex++;
            }

            // Rows are trimmed to the copied length. For example, with 10 rows and a 7-item source
            // copied from index 3, rows 7 to 9 are removed.
            while (VisibleTasks.Count > copyIndex)
            {
                VisibleTasks.RemoveAt(copyIndex);
            }
        }

        /// <summary>
        /// Установка нового родителя для задачи
        /// </summary>
        /// <param name="childTask">Задача</param>
        /// <param name="newParentTask">Новый родитель</param>
        private void SetNewParent(Task childTask, Task newParentTask)
        {
            // A null new parent turns the task into a root with ParentId 0 after it is detached
            // from its old parent.
            if (childTask == null) return;
            var oldParentTask = GetTask(childTask.ParentId);
            if (oldParentTask != null)
            {
                oldParentTask.ChildrenIds.Remove(childTask.Id);
            }

            childTask.ParentId = 0;
            if (newParentTask != null)
            {
                childTask.ParentId = newParentTask.Id;
                newParentTask.ChildrenIds.Add(childTask.Id);
            }
        }

        /// <summary>
        /// Установка нового родителя для задачи
        /// </summary>
        /// <param name="childTaskId">Id задачи</param>
        /// <param name="newParentTaskId">Id нового родителя</param>
        private void SetNewParent(uint childTaskId, uint newParentTaskId)
        {
            // Does nothing unless both tasks exist, so this overload cannot turn a task into a
            // root.
            var childTask = GetTask(childTaskId);
            var newParentTask = GetTask(newParentTaskId);

            if (childTask != null && newParentTask != null)
            {
                var oldParentTask = GetTask(childTask.ParentId);
                if (oldParentTask != null)
                {
                    oldParentTask.ChildrenIds.Remove(childTaskId);
                }

                childTask.ParentId = newParentTaskId;
                newParentTask.ChildrenIds.Add(childTaskId);
            }
        }

        /// <summary>
        /// Вызов делегата для детей внутри ветви
        /// </summary>
        /// <param name="parentTask"></param>
        /// <param name="callDelegate"></param>
        private void CallDelegateForChildrenInBranch(Task parentTask, Action<Task> callDelegate)
        {
            // Visits descendants depth first. A composite child's own descendants are handled
            // before the delegate runs on that child.
            foreach (var childId in parentTask.ChildrenIds)
            {
                Task child = GetTask(childId);
                if (child != null)
                {
                    if (child.IsComposite)
                    {
                        CallDelegateForChildrenInBranch(child, callDelegate);
                    }
                    callDelegate(child);
                }
            }
        }

        /// <summary>
        /// Сворачивание задачи
        /// </summary>
        private void CollapseTask(Task task)
        {
            if (task != null)
            {
                task.Collapsed = true;
            }
        }

        /// <summary>
        /// Разворачивания задачи
        /// </summary>
        private void ExpandTask(Task task)
        {
            if (task != null)
            {
                task.Collapsed = false;
            }
        }

        /// <summary>
        /// Получение количества детей
        /// </summary>
        /// <param name="parentTask">Родительская задача</param>
        /// <param name="withCollapse">c признаком Свернутости=true</param>
        /// <returns></returns>
        private int GetChildrenCount(Task parentTask, bool withCollapse)
        {
            // A null parent counts 0.
            if (parentTask == null) return 0;
            int count = 0;
            RecurChildreCount(parentTask, ref count, withCollapse);
            return count;
        }

        /// <summary>
        /// Рекурсия по детям считающая количество детей
        /// </summary>
        /// <param name="parentTask"></param>
        /// <param name="count"></param>
        /// <param name="withCollapse"></param>
        private void RecurChildreCount(Task parentTask, ref int count, bool withCollapse)
        {
            if (parentTask == null) return;

            foreach (var childId in parentTask.ChildrenIds)
            {
                Task child = GetTask(childId);
                if (child != null)
                {
                    if (child.IsComposite)
                    {
                        RecurChildreCount(child, ref count, withCollapse);
                    }

                    // Composite children are always searched, but a collapsed child is counted
                    // only when withCollapse is true. For example, with child A holding x
                    // (collapsed) and y, a count without collapsed tasks returns 2, for A and y.
                    if (child.Collapsed == false || withCollapse == true)
                    {
                        count++;
                    }
                }
            }
        }
        #endregion
    }
}
