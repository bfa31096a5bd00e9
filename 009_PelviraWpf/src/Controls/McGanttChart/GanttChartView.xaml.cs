/*
 * Implements a WPF Gantt chart control that places task bars on a date scale, draws dependency
 * arrows and a non-working-time background, and reports user edits through bubbling routed events.
 * A cached Scale converts dates to X pixels: SetScale, SetStartDate and UpdateScaleTimeline reset
 * its range, then LayoutRedraw recomputes the area size, background, list rows and arrow geometry.
 * The timeline scroll bar drives the header, background, dependency and list viewers together. The
 * row scroll bar, the list's own scrolling and SetScrollInfo all share _topItemIndex so rows and
 * arrows stay aligned. GetTask reads TaskDictionary and GetPoints takes row positions from Items,
 * so both must describe the same tasks for bars and arrows to match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pelvira.Wpf.Commands;
using Pelvira.Wpf.Controls.McGanttChart.Events;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels.Commands;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using ScrollBar = System.Windows.Controls.Primitives.ScrollBar;
using ScrollEventArgs = System.Windows.Controls.Primitives.ScrollEventArgs;
using ScrollViewer = System.Windows.Controls.ScrollViewer;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>
    /// Логика взаимодействия для GanttChartView.xaml
    /// </summary>
    public partial class GanttChartView : UserControl, INotifyPropertyChanged
    {
        #region DependencyProperty - Свойства зависимостей

        /// <summary>
        /// Высота заполнителя внутри строки (от 0 до RowHeight)
        /// </summary>
        public static readonly DependencyProperty TaskHeightProperty = DependencyProperty.Register(
            "TaskHeight", typeof (double), typeof (GanttChartView), new PropertyMetadata(11.0));

        /// <summary>
        /// Used by GetPoints to attach an arrow's end to the top or bottom edge of a bar. The bar
        /// is centred in its row, so the gap above and below it is (RowHeight - TaskHeight) / 2;
        /// with the defaults 17 and 11 that gap is 3 pixels.
        /// </summary>
        public double TaskHeight
        {
            get
            {
                return (double) GetValue(TaskHeightProperty);
            }

            set
            {
                SetValue(TaskHeightProperty, value);
            }
        }

        /// <summary>
        /// Высота контрола для дата.
        /// [8-21]---------(---)
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register(
            "HeaderHeight", typeof (double), typeof (GanttChartView), new PropertyMetadata(23.0));

        public double HeaderHeight
        {
            get
            {
                return (double) GetValue(HeaderHeightProperty);
            }

            set
            {
                SetValue(HeaderHeightProperty, value);
            }
        }

        /// <summary>
        /// Высота строки в списке задач
        /// </summary>
        public static readonly DependencyProperty RowHeightProperty = DependencyProperty.Register(
            "RowHeight", typeof (double), typeof (GanttChartView), new PropertyMetadata(17.0));

        /// <summary>
        /// Vertical pitch of one task row in pixels, shared by the list and the dependency canvas.
        /// Row i spans i*RowHeight to (i+1)*RowHeight. GetPoints, RecalcAreaExtent,
        /// ScrollVerticalDependencies and the link-drag coordinate maths all depend on this.
        /// </summary>
        public double RowHeight
        {
            get
            {
                return (double) GetValue(RowHeightProperty);
            }

            set
            {
                SetValue(RowHeightProperty, value);
            }
        }

        /// <summary>
        /// Ширина контрола представления дней
        /// </summary>
        public static readonly DependencyProperty WeeksDaysWidthProperty = DependencyProperty.Register(
            "DaysHoursWidth", typeof (double), typeof (GanttChartView), new PropertyMetadata(24.0));


        /// <summary>
        /// Read only when SetScale first builds the WeeksDays scale. The built scale is kept in
        /// _scaleStorage and reused, so changing this value afterwards does not resize a scale that
        /// already exists.
        /// </summary>
        public double WeeksDaysWidth
        {
            get
            {
                return (double) GetValue(WeeksDaysWidthProperty);
            }

            set
            {
                SetValue(WeeksDaysWidthProperty, value);
            }
        }

        /// <summary>
        /// Ширина контрола представления недели
        /// </summary>
        public static readonly DependencyProperty MonthsWeeksWidthProperty = DependencyProperty.Register(
            "MonthsWeeksWidth", typeof (double), typeof (GanttChartView), new PropertyMetadata(45.0));

        /// <summary>
        /// Interval width for the MonthsWeeks scale, read once when SetScale first builds and
        /// caches that scale.
        /// </summary>
        public double MonthsWeeksWidth
        {
            get
            {
                return (double) GetValue(MonthsWeeksWidthProperty);
            }

            set
            {
                SetValue(MonthsWeeksWidthProperty, value);
            }
        }

        /// <summary>
        /// Ширина контрола представления месяца
        /// </summary>
        public static readonly DependencyProperty QuartersMonthsWidthProperty = DependencyProperty.Register(
            "QuartersMonthsWidth", typeof (double), typeof (GanttChartView), new PropertyMetadata(60.0));

        /// <summary>
        /// Interval width for the QuartersMonths scale, read once when SetScale first builds and
        /// caches that scale.
        /// </summary>
        public double QuartersMonthsWidth
        {
            get
            {
                return (double) GetValue(QuartersMonthsWidthProperty);
            }

            set
            {
                SetValue(QuartersMonthsWidthProperty, value);
            }
        }

        /// <summary>
        /// Ширина контрола представления квартала.
        /// 1 кв  |          | 2 кв
        /// -------*1-2-3-4-| 1-2
        /// </summary>
        public static readonly DependencyProperty YearsQuartersWidthProperty = DependencyProperty.Register(
            "YearsQuartersWidth", typeof (double), typeof (GanttChartView), new PropertyMetadata(80.0));

        /// <summary>
        /// Interval width for the YearsQuarters scale, read once when SetScale first builds and
        /// caches that scale.
        /// </summary>
        public double YearsQuartersWidth
        {
            get
            {
                return (double) GetValue(YearsQuartersWidthProperty);
            }

            set
            {
                SetValue(YearsQuartersWidthProperty, value);
            }
        }

        /// <summary>
        /// Список заданий для отрисовки
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
            "Items", typeof (ObservableCollection<Task>), typeof (GanttChartView),
            new PropertyMetadata(new ObservableCollection<Task>()));

        /// <summary>
        /// Коллекция представляющая список задач, и привязанною к нему
        /// </summary>
        public ObservableCollection<Task> Items
        {
            get
            {
                return (ObservableCollection<Task>) GetValue(ItemsProperty);
            }

            set
            {
                // The wrapper raises PropertyChanged only when a different collection instance is
                // assigned. WPF bindings and SetCurrentValue write through SetValue directly,
                // bypass this setter and raise no PropertyChanged here.
                if (Items != value)
                {
                    SetValue(ItemsProperty, value);
                    OnPropertyChanged("Items");
                }
            }
        }

        /// <summary>
        /// Список зависимостей между заданиями
        /// </summary>
        public static readonly DependencyProperty DependenciesProperty = DependencyProperty.Register(
            "Dependencies", typeof (ObservableCollection<Dependence>), typeof (GanttChartView),
            new PropertyMetadata(null, DependenciesChangedCallback));

        /// <summary>
        /// Обработчик изменения списка зависимостей.
        /// </summary>
        /// <param name="sender">Контрол, у которого изменился список.</param>
        /// <param name="e">Аргументы события.</param>
        private static void DependenciesChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Moves the CollectionChanged subscription from the old collection to the new one, so
            // later adds and removes reach Dependencies_OnCollectionChanged. A non-null collection
            // rebuilds every arrow view model; null only empties VirtualDependencies.
            var view = sender as GanttChartView;
            if (view != null)
            {
                // Unsubscribing here stops a collection that is no longer assigned from feeding
                // changes into this view.
                var oldDependencies = e.OldValue as ObservableCollection<Dependence>;
                if (oldDependencies != null)
                {
                    oldDependencies.CollectionChanged -= view.Dependencies_OnCollectionChanged;
                }

                var newDependencies = e.NewValue as ObservableCollection<Dependence>;
                if (newDependencies != null)
                {
                    newDependencies.CollectionChanged += view.Dependencies_OnCollectionChanged;
                    // InitVirtualDependencies clears and refills the collection itself, and it
                    // also puts the arrow line back first.
                    view.VirtualDependencies.Clear();
                    view.InitVirtualDependencies();
                    return;
                }

                view.VirtualDependencies.Clear();
            }
        }

        /// <summary>
        /// Зависимости
        /// </summary>
        public ObservableCollection<Dependence> Dependencies
        {
            get
            {
                return (ObservableCollection<Dependence>) GetValue(DependenciesProperty);
            }

            set
            {
                SetValue(DependenciesProperty, value);
            }
        }

        /// <summary>
        /// Флаг отображения контекстного меню при создании зависимости.
        /// </summary>
        public static readonly DependencyProperty IsShowCreateDependenceContextMenuProperty =
            DependencyProperty.Register("IsShowCreateDependenceContextMenu", typeof(bool), typeof(GanttChartView), 
            new PropertyMetadata(false));

        /// <summary>
        /// Set to true exactly when two list items are selected, by SetSelectedIds and by the
        /// selection handler. CreateTaskDependence has the same two-item precondition.
        /// </summary>
        public bool IsShowCreateDependenceContextMenu
        {
            get { return (bool) (GetValue(IsShowCreateDependenceContextMenuProperty)); }
            set { SetValue(IsShowCreateDependenceContextMenuProperty, value); }
        }

        /// <summary>
        /// Флаг отображения контектного меню для переноса зависимостей.
        /// </summary>
        public static readonly DependencyProperty IsShowDelayDependenceContextMenuProperty =
            DependencyProperty.Register("IsShowDelayDependenceContextMenu", typeof(bool), typeof(GanttChartView), 
            new PropertyMetadata(false));

        /// <summary>
        /// Raised to true by the right-click handler when the single selected task has at least one
        /// dependency whose other task resolves through TaskDictionary.
        /// </summary>
        public bool IsShowDelayDependenceContextMenu
        {
            get { return (bool) (GetValue(IsShowDelayDependenceContextMenuProperty)); }
            set { SetValue(IsShowDelayDependenceContextMenuProperty, value); }
        }

        /// <summary>
        /// Список задач ДЛЯ отображения в контектном меню при переносе времени истечения зависимости.
        /// </summary>
        public static readonly DependencyProperty DelayDependenceSelectTaskIdsProperty =
            DependencyProperty.Register("DelayDependenceSelectTaskIds", 
            typeof(ObservableCollection<DelayDependenceEntry>), typeof(GanttChartView), 
            new PropertyMetadata(null));

        /// <summary>
        /// Rebuilt on each right-click that does not hit an arrow. It holds one entry per outgoing
        /// and incoming dependency of the single selected task.
        /// </summary>
        public ObservableCollection<DelayDependenceEntry> DelayDependenceSelectTaskIds
        {
            get { return (ObservableCollection<DelayDependenceEntry>) (GetValue(DelayDependenceSelectTaskIdsProperty)); }
            set { SetValue(DelayDependenceSelectTaskIdsProperty, value); }
        }

        /// <summary>
        /// Список объектов для подложки.
        /// </summary>
        public static readonly DependencyProperty BackgroundItemsProperty = DependencyProperty.Register(
            "BackgroundItems", typeof (ObservableCollection<IMcVirtualCanvasChild>), typeof (GanttChartView), 
            new PropertyMetadata(default(ObservableCollection<IMcVirtualCanvasChild>)));

        /// <summary>
        /// Filled by BackgroundRedraw with one TimeIntervalViewModel per visible non-working
        /// period, followed by a StartDateViewModel.
        /// </summary>
        public ObservableCollection<IMcVirtualCanvasChild> BackgroundItems
        {
            get
            {
                return (ObservableCollection<IMcVirtualCanvasChild>) (GetValue(BackgroundItemsProperty));
            }

            set
            {
                SetValue(BackgroundItemsProperty, value);
            }
        }

        /// <summary>
        /// Ширина секции.
        /// </summary>
        public static readonly DependencyProperty AreaExtentWidthProperty = DependencyProperty.Register(
            "AreaExtentWidth", typeof (double), typeof (GanttChartView), new PropertyMetadata(0.0));

        /// <summary>
        /// Written by RecalcAreaExtent as the larger of the root grid's width and the scale's full
        /// timeline width. It is also the horizontal bound handed to the arrow line.
        /// </summary>
        public double AreaExtentWidth
        {
            get
            {
                return (double) (GetValue(AreaExtentWidthProperty));
            }

            set
            {
                SetValue(AreaExtentWidthProperty, value);
            }
        }

        /// <summary>
        /// Высота секции
        /// </summary>
        public static readonly DependencyProperty AreaExtentHeightProperty = DependencyProperty.Register(
            "AreaExtentHeight", typeof (double), typeof (GanttChartView), new PropertyMetadata(0.0));

        /// <summary>
        /// Written by RecalcAreaExtent as the larger of the root grid's height and the height of
        /// all rows plus two spare rows.
        /// </summary>
        public double AreaExtentHeight
        {
            get
            {
                return (double) (GetValue(AreaExtentHeightProperty));
            }

            set
            {
                SetValue(AreaExtentHeightProperty, value);
            }
        }

        /// <summary>
        /// Флаг отображения контекстного меню для управления зависимостями.
        /// </summary>
        public static readonly DependencyProperty IsDependenceContextMenuProperty = DependencyProperty.Register(
            "IsDependenceContextMenu", typeof (bool), typeof (GanttChartView), new PropertyMetadata(false));

        /// <summary>
        /// True only after a right-click lands on a dependency arrow. That same click stores the
        /// arrow's Dependence in _dependenceTemp, which the delay dialog command then edits.
        /// </summary>
        public bool IsDependenceContextMenu
        {
            get
            {
                return (bool) (GetValue(IsDependenceContextMenuProperty));
            }

            set
            {
                SetValue(IsDependenceContextMenuProperty, value);
            }
        }

        #endregion

        #region RoutedEvents - Роутинговые события

        /// <summary>
        /// Событие вызывается при изменения даты у задачи одиночным перемещением или изменения размера.
        /// </summary>
        public static readonly RoutedEvent TaskDateChangedEvent = EventManager.RegisterRoutedEvent("TaskDateChanged",
            RoutingStrategy.Bubble, typeof (GanttChartViewTaskDataChangedEventHandler), typeof (GanttChartView));

        /// <summary>
        /// Событие изменения даты у задачи.
        /// </summary>
        public event GanttChartViewTaskDataChangedEventHandler TaskDateChanged
        {
            // Raised when a start, finish or whole-bar drag completes, carrying the dropped date.
            // The control does not write Task.Start or Task.Finish itself. After raising it, it
            // redraws arrows from whatever dates the task holds by then.
            add
            {
                AddHandler(TaskDateChangedEvent, value);
            }

            remove
            {
                RemoveHandler(TaskDateChangedEvent, value);
            }
        }

        /// <summary>
        /// Событие вызывается при изменении процента выполнения.
        /// </summary>
        public static readonly RoutedEvent TaskCompletedChangedEvent = EventManager.RegisterRoutedEvent(
            "TaskCompletedChanged", RoutingStrategy.Bubble, typeof (GanttChartViewTaskCompletedChangedEventHandler),
            typeof (GanttChartView));

        /// <summary>
        /// Событие при изменение прогресса задачи.
        /// </summary>
        public event GanttChartViewTaskCompletedChangedEventHandler TaskCompletedChanged
        {
            // Raised from TaskViewOnCompletedChanged after the task under the pointer has been
            // made the selection if it was not already selected.
            add
            {
                AddHandler(TaskCompletedChangedEvent, value);
            }

            remove
            {
                RemoveHandler(TaskCompletedChangedEvent, value);
            }
        }

        /// <summary>
        /// Событие вызывается при создании зависимости.
        /// </summary>
        public static readonly RoutedEvent DependenceCreatedEvent = EventManager.RegisterRoutedEvent(
            "DependenceCreated", RoutingStrategy.Bubble, typeof (GanttChartViewDependenceCreatedEventHandler),
            typeof (GanttChartView));

        /// <summary>
        /// Событие при создании зависимости.
        /// </summary>
        public event GanttChartViewDependenceCreatedEventHandler DependenceCreated
        {
            // Raised by a completed link drag onto another bar and by the create-dependence
            // command. Nothing is added to Dependencies here; an arrow appears only once that
            // collection receives a Dependence and its Add notification arrives.
            add
            {
                AddHandler(DependenceCreatedEvent, value);
            }

            remove
            {
                RemoveHandler(DependenceCreatedEvent, value);
            }
        }

        /// <summary>
        /// Событие вызывается при перемещении зависимости.
        /// </summary>
        public static readonly RoutedEvent DependenceDelayChagedEvent = EventManager.RegisterRoutedEvent(
            "DependenceDelayChaged", RoutingStrategy.Bubble, typeof (GanttChartViewDependenceDelayChangedEventHandler),
            typeof (GanttChartView));

        /// <summary>
        /// Событие при перемещении зависимости.
        /// </summary>
        public event GanttChartViewDependenceDelayChangedEventHandler DependenceDelayChaged
        {
            // Raised after the delay dialog has already written the new duration into the
            // Dependence object itself, so handlers see the updated values.
            add
            {
                AddHandler(DependenceDelayChagedEvent, value);
            }

            remove
            {
                RemoveHandler(DependenceDelayChagedEvent, value);
            }
        }


        /// <summary>
        /// Событие вызывается при выборе задачи.
        /// </summary>
        public static readonly RoutedEvent SelectedItemsIdsChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedItemsIdsChanged", RoutingStrategy.Bubble, typeof (GanttChartViewSelectedItemIdsChangedEventHandler),
            typeof (GanttChartView));
        
        /// <summary>
        /// Событие при выборе задачи.
        /// </summary>
        public event GanttChartViewSelectedItemIdsChangedEventHandler SelectedItemsIdsChanged
        {
            // Not raised while SetSelectedIds applies a selection from outside, so external
            // selection changes are not echoed back as user changes.
            add
            {
                AddHandler(SelectedItemsIdsChangedEvent, value);
            }

            remove
            {
                RemoveHandler(SelectedItemsIdsChangedEvent, value);
            }
        }

        /// <summary>
        /// Событие вызывается при прокрутке видимой области списка задач.
        /// </summary>
        public static readonly RoutedEvent ItemScrollChangedEvent = EventManager.RegisterRoutedEvent(
            "ItemScrollChanged", RoutingStrategy.Bubble, typeof (GanttHCartViewScrollChangedEventHandler),
            typeof (GanttChartView));

        /// <summary>
        /// Событие при прокрутке видимой области списка задач.
        /// </summary>
        public event GanttHCartViewScrollChangedEventHandler ItemScrollChanged
        {
            // Carries the new top row index when the user scrolls the row bar or the list.
            // SetScrollInfo moves the view without raising it.
            add
            {
                AddHandler(ItemScrollChangedEvent, value);
            }

            remove
            {
                RemoveHandler(ItemScrollChangedEvent, value);
            }
        }

        /// <summary>
        /// Событие включение требования по удалению выбранных зависимостей.
        /// </summary>
        public static readonly RoutedEvent RemoveDependenciesSelectedTasksEvent = EventManager.RegisterRoutedEvent(
            "RemoveDependenciesSelectedTasks", RoutingStrategy.Bubble, typeof (RoutedEventHandler),
            typeof (GanttChartView));

        /// <summary>
        /// Событие включение требования по удалению выбранных зависимостей.
        /// </summary>
        public event RoutedEventHandler RemoveDependenciesSelectedTasks
        {
            // Carries no data of its own. This control removes nothing; it only raises the
            // request.
            add
            {
                AddHandler(RemoveDependenciesSelectedTasksEvent, value);
            }

            remove
            {
                RemoveHandler(RemoveDependenciesSelectedTasksEvent, value);
            }
        }

        #endregion

        #region Inernal вспомагательные классы и структуры

        /// <summary>
        /// Класс для хранения зависимости и имени связанной с ней задачи.
        /// </summary>
        public class DelayDependenceEntry
        {
            /// <summary>
            /// For an entry built from an outgoing dependency, TaskName is the target task's name.
            /// For an incoming one, it is the source task's name.
            /// </summary>
            public Dependence Dependence { get; set; }

            public string TaskName { get; set; }

        }

        #endregion

        #region Fields - Поля, локальные перемнные

        /// <summary>
        /// Backing field for Scale; it always holds one of the instances kept in _scaleStorage.
        /// </summary>
        private Scale _scale;
        /// <summary>
        /// One scale per ScaleType, built lazily. Switching back to a type reuses the earlier
        /// instance, and SetStartDate then resets its timeline range.
        /// </summary>
        private readonly List<Scale> _scaleStorage; //Список заготовнных шкал для масштабов

        /// <summary>
        /// Last value accepted by SetScrollInfo; only its nPos, nPage and nMax fields are read.
        /// </summary>
        private ScrollInfo _scrollInfo; //Информация для вертикальной прокрутки
        /// <summary>
        /// Task ids mirroring the ListView selection. Kept in step by the selection handler and by
        /// the drag handlers that force a selection; GetSelectedTaskIds hands out a copy.
        /// </summary>
        private readonly HashSet<uint> _selectedIds;

        /// <summary>
        /// Maps each Dependence to its view model in VirtualDependencies, so removal and drag
        /// lookups need no scan. Dependencies whose points could not be resolved have no entry.
        /// </summary>
        private readonly IDictionary<Dependence, IMcVirtualCanvasChild> _dependenceCache;
        private ObservableCollection<IMcVirtualCanvasChild> _virtualDependencies;
        /// <summary>
        /// View models whose attached end moves with the bar being dragged. Filled at drag start,
        /// repositioned on each delta and emptied at drag completion.
        /// </summary>
        private readonly IList<DependenceViewModel> _tempViewModelDependencies;

        private DateTime _startVariantDate;
        /// <summary>
        /// Index of the first visible row, shared by every scroll source. Handlers compare against
        /// it before acting, which stops one scroll source from re-triggering another in a loop.
        /// </summary>
        private int _topItemIndex;

        /// <summary>
        /// Dependence thumb currently shown with Opacity 1 as the link target during a link drag,
        /// or null when no target is highlighted.
        /// </summary>
        private Thumb _lastThumbTaskView;
        /// <summary>
        /// Link type being built. The grabbed end fixes its first (source) half at drag start, and
        /// the target bar half chosen during the drag fixes the second.
        /// </summary>
        private DependenceType _tempDependenceType;
        /// <summary>
        /// Id of the highlighted link target. It is 0 when there is none, which GetTask also treats
        /// as no task.
        /// </summary>
        private uint _tempToTaskId;

        /// <summary>
        /// Rubber-band line shown while a link is dragged. InitVirtualDependencies puts it first in
        /// VirtualDependencies, and it is parked at (0,0)-(0,0) when idle.
        /// </summary>
        private readonly ArrowLineViewModel _arrowLine;
        private DispatcherTimer _mouseLeaveDispatcherTimer;

        /// <summary>
        /// True between the start and the completion of a link drag. The auto-scroll timer stops
        /// itself on its first tick after this turns false.
        /// </summary>
        private bool _isCreateDependenceState;

        private McCalendarDictionary _calendarDictionary;
        /// <summary>
        /// Built from CalendarDictionary. While it is null, LayoutRedraw skips BackgroundRedraw and
        /// the background is not repainted.
        /// </summary>
        private NonWorkDateTimePeriodCollection _nonWorkPeriods;

        /// <summary>
        /// Dependency taken from the last right-clicked arrow. CreateDelayDependenceDialog prefers
        /// it over the command parameter.
        /// </summary>
        private Dependence _dependenceTemp;
        /// <summary>
        /// Gates OnRaiseSelectedItemIdsChanged. A bool field starts false and only SetSelectedIds
        /// calls EnableSelectedTaskEvent, so no selection event is raised before SetSelectedIds has
        /// run once.
        /// </summary>
        private bool _isEnableSelectedTaskEvent;

        #endregion

        #region Constructors - Конструкторы

        public GanttChartView()
        {
            // Must run first: SetScale below sets TimelineScrollBar, and the last step hooks
            // ItemsListView, both named parts created by InitializeComponent.
            InitializeComponent();
            // Gives this instance its own collection. The metadata default is one collection
            // object shared by every GanttChartView.
            SetCurrentValue(ItemsProperty, new ObservableCollection<Task>());
            _dependenceCache = new Dictionary<Dependence, IMcVirtualCanvasChild>();
            _tempViewModelDependencies = new List<DependenceViewModel>();

            // Created before any Dependencies value can arrive, because the change callback clears
            // and fills this collection.
            VirtualDependencies = new ObservableCollection<IMcVirtualCanvasChild>();
            BackgroundItems = new ObservableCollection<IMcVirtualCanvasChild>();
            _scaleStorage = new List<Scale>();
            _selectedIds = new HashSet<uint>();

            // The extent properties still hold 0 here. InitVirtualDependencies and
            // DependenceRedraw give the line its real bounds later.
            _arrowLine = new ArrowLineViewModel(AreaExtentWidth, AreaExtentHeight);
            DelayDependenceSelectTaskIds = new ObservableCollection<DelayDependenceEntry>();


            // Today becomes the left reference date. SetScale then builds the WeeksDays scale and
            // runs a full layout; with no items the timeline covers only the scale's default
            // window, and the background is skipped because no calendar is set yet.
            StartVariantDate = DateTime.Today;
            SetScale(ScaleType.WeeksDays);
            _scrollInfo = null;
            // Stays null until OnLoaded finds the ScrollViewer inside the list's template. Several
            // handlers test it for null before use.
            ItemsScrollViewer = null;
            VisibleRowScroll = false;

            Loaded += OnLoaded;

            // Each command runs one of the private handlers in the Events region.
            // CreateTaskDependence expects a DependenceType parameter.
            CreateTaskDependenceCommandItem = new CommandItem("Create dependence.")
            {
                ExecuteEvent = CreateTaskDependence
            };

            RemovetaskDependenciesCommandItem = new CommandItem("Remove dependence.")
            {
                ExecuteEvent = RemoveTaskDependence
            };

            CreateDelayDependenceCommandItem = new CommandItem("Create delay dependence dia;og")
            {
                ExecuteEvent = CreateDelayDependenceDialog
            };

            // Runs in the tunnelling phase, before the list's own right-button handling. This lets
            // the row under the pointer be selected and the menu flags set first.
            ItemsListView.PreviewMouseRightButtonDown += ItemsListViewOnPreviewMouseRightButtonDown;
        }

        #endregion

        #region Properties - Свойства

        /// <summary>
        /// Метки для линии заголовка
        /// </summary>
        public ObservableCollection<Timeline> Timelines
        {
            get
            {
                // Null until the first scale exists. The Scale setter raises a change for this
                // property too, since it is derived from Scale.
                return Scale != null ? Scale.Collection : null;
            }
        }

        /// <summary>
        /// Объекты для отображения на текущем таймлайне.
        /// </summary>
        public ObservableCollection<IMcVirtualCanvasChild> VirtualDependencies
        {
            get
            {
                return _virtualDependencies;
            }
            private set
            {
                _virtualDependencies = value;
                OnPropertyChanged("VirtualDependencies");
            }
        }

        /// <summary>
        /// Текущая шкала.
        /// </summary>
        public Scale Scale
        {
            get
            {
                return _scale;
            }
            // Raises change notifications for Timelines as well as Scale, because bindings to
            // Timelines read through the current scale.
            private set
            {
                if (_scale != value)
                {
                    _scale = value;
                    OnPropertyChanged("Scale");
                    OnPropertyChanged("Timelines");
                }
            }
        }

        /// <summary>
        /// Ширина одного интервала в Timeline.
        /// </summary>
        public double TimelineIntervalWidth
        {
            get
            {
                // Pixel width of one timeline interval on the current scale. The arrow keys and
                // SmallChange scroll by this amount.
                return Scale.WidthTimelineInterval;
            }
        }

        /// <summary>
        /// Начальное смещение по оси X для отображения линии от startVariantDate
        /// </summary>
        public double StartLineOffset
        {
            get
            {
                // X position of StartVariantDate on the current scale. BackgroundRedraw uses it to
                // place the start-date marker, and it is 0 before a scale exists.
                return Scale != null ? Scale.DateTimeToDouble(StartVariantDate) : 0.0;
            }
        }

        /// <summary>
        /// Дата соответствующая началу слева.
        /// </summary>
        public DateTime StartVariantDate
        {
            get
            {
                return _startVariantDate;
            }
            private set
            {
                // StartLineOffset is raised as well because it is derived from this date.
                _startVariantDate = value;
                OnPropertyChanged("StartLineOffset");
                OnPropertyChanged("StartVariantDate");
            }
        }


        /// <summary>
        /// Словарь, для быстрого определения задачи по Id
        /// </summary>
        public IDictionary<uint, Task> TaskDictionary { get; set; }

        /// <summary>
        /// Список задача.
        /// </summary>
        public ScrollViewer ItemsScrollViewer { get; private set; }

        /// <summary>
        /// Словарь календарей.
        /// </summary>
        public McCalendarDictionary CalendarDictionary
        {
            get
            {
                return _calendarDictionary;
            }

            set
            {
                // Replacing the calendar rebuilds the non-working period source but does not
                // redraw. The background changes on the next LayoutRedraw that asks for the
                // background.
                _calendarDictionary = value;

                if (_calendarDictionary != null)
                {
                    _nonWorkPeriods = new NonWorkDateTimePeriodCollection(_calendarDictionary);
                }
                else
                {
                    _nonWorkPeriods = null;
                }
            }
        }

        /// <summary>
        /// Отображать или нет вертикальную прокрутку в контроле списка.
        /// </summary>
        public bool VisibleRowScroll { get; set; }

        /// <summary>
        /// Команда для создания зависимости.
        /// </summary>
        public CommandItem CreateTaskDependenceCommandItem { get; set; }

        /// <summary>
        /// Команда для удаления зависимости.
        /// </summary>
        public CommandItem RemovetaskDependenciesCommandItem { get; set; }


        /// <summary>
        /// Команда для создания зависимости с задержкой.
        /// </summary>
        public CommandItem CreateDelayDependenceCommandItem { get; set; }

        /// <summary>
        /// Handel родительского окна.
        /// </summary>
        public IntPtr ParentWindowHandel { get; set; }

        #endregion

        #region Methods - Методы

        /// <summary>
        /// Установка нового масштаба отображения таймлайна.
        /// </summary>
        /// <param name="newScaleType">Новый масштаб</param>
        public void SetScale(ScaleType newScaleType)
        {
            // Selecting the scale already in use does nothing, so no timeline reset or redraw
            // happens.
            if (Scale != null && Scale.ScaleType == newScaleType)
            {
                return;
            }

            // Reuses a scale built earlier for this type, keeping the interval width it was
            // created with.
            Scale scale = _scaleStorage.Find(item => item.ScaleType == newScaleType);

            // Если нет шкалы с таким масштабом, то создаем новую.
            if (scale == null)
            {
                // Stays 0 for any ScaleType not listed in the switch.
                double intervalWidth = 0;
                switch (newScaleType)
                {
                    case ScaleType.WeeksDays:
                        intervalWidth = WeeksDaysWidth;
                        break;
                    case ScaleType.MonthsWeeks:
                        intervalWidth = MonthsWeeksWidth;
                        break;
                    case ScaleType.QuartersMonths:
                        intervalWidth = QuartersMonthsWidth;
                        break;
                    case ScaleType.YearsQuarters:
                        intervalWidth = YearsQuartersWidth;
                        break;
                }

                scale = Scale.GetScaleCollection(newScaleType, intervalWidth);
                _scaleStorage.Add(scale);
            }

            // Scale must be assigned before SetStartDate, because UpdateScaleTimeline and the
            // layout read the current scale.
            Scale = scale;
            SetStartDate(StartVariantDate);

            // One click moves one interval and a page moves a natural group of intervals. For
            // example, if the WeeksDays interval width is 24, SmallChange is 24 and LargeChange is
            // 168, a week.
            switch (newScaleType)
            {
                case ScaleType.WeeksDays:
                    TimelineScrollBar.SmallChange = Scale.WidthTimelineInterval;
                    TimelineScrollBar.LargeChange = Scale.WidthTimelineInterval * 7;
                    break;
                case ScaleType.MonthsWeeks:
                    TimelineScrollBar.SmallChange = Scale.WidthTimelineInterval;
                    TimelineScrollBar.LargeChange = Scale.WidthTimelineInterval * 4;
                    break;
                case ScaleType.QuartersMonths:
                    TimelineScrollBar.SmallChange = Scale.WidthTimelineInterval;
                    TimelineScrollBar.LargeChange = Scale.WidthTimelineInterval * 3;
                    break;
                case ScaleType.YearsQuarters:
                    TimelineScrollBar.SmallChange = Scale.WidthTimelineInterval;
                    TimelineScrollBar.LargeChange = Scale.WidthTimelineInterval * 4;
                    break;
            }
        }

        /// <summary>
        /// Установить новую начальную дату.
        /// </summary>
        /// <param name="newStartDate">Новая дата.</param>
        public void SetStartDate(DateTime newStartDate)
        {
            // The date is stored first, then the range is rebuilt, because UpdateScaleTimeline
            // derives its default window from StartVariantDate.
            StartVariantDate = newStartDate;
            UpdateScaleTimeline();
        }

        /// <summary>
        /// Обновление шкалы таймлайн.
        /// </summary>
        public void UpdateScaleTimeline()
        {
            // The default window starts a scale-specific prefix before midnight of the start date
            // and lasts DefaultDuration. The task range can then only widen this window, never
            // shrink it.
            DateTime start = StartVariantDate.Date - Scale.PrefixStartTimeline(Scale.ScaleType);
            DateTime finish = start + Scale.DefaultDuration;

            DateTime minTaskDateTime;
            DateTime maxTaskDateTime;

            // With no items this returns false, and the timeline keeps only the default window.
            if (GetTasksDateRange(out minTaskDateTime, out maxTaskDateTime))
            {
                // Padding is applied before comparing, so the earliest start and latest finish
                // keep a margin. A task finishing ten days past the default finish moves finish to
                // that finish plus the padding, cut to midnight.
                minTaskDateTime -= Scale.PrefixStartTimeline(Scale.ScaleType);
                maxTaskDateTime += Scale.PrefixFinishTimeline(Scale.ScaleType);

                if (minTaskDateTime.Date < start)
                {
                    start = minTaskDateTime.Date;
                }

                if (maxTaskDateTime.Date > finish)
                {
                    finish = maxTaskDateTime.Date;
                }
            }

            // Runs before LayoutRedraw, which reads the new FullTimelineWidth and timeline bounds.
            SetTimeline(start, finish);

            OnPropertyChanged("Timeline");
            OnPropertyChanged("StartLineOffset");

            // A new range shifts every X position, so the background, rows and arrows are all
            // redrawn.
            LayoutRedraw(true, true, true);
        }

        /// <summary>
        /// Установить новую информацию для вертикальной прокрутки.
        /// </summary>
        /// <param name="scrollInfo">Информация для вертикальной прокрутки</param>
        public void SetScrollInfo(ScrollInfo scrollInfo)
        {
            // A null argument is ignored and the previous scroll state is kept.
            if (scrollInfo == null)
            {
                return;
            }

            _scrollInfo = scrollInfo;
            _topItemIndex = _scrollInfo.nPos;

            //Настройка полосы прокурутки
            if (RowScrollBar != null)
            {
                RowScrollBar.Minimum = 0;
                // The top index can go as far as the last full page. With nMax 99 and nPage 20 the
                // maximum is 80, which shows rows 80 to 99.
                RowScrollBar.Maximum = _scrollInfo.nMax - _scrollInfo.nPage + 1;
                RowScrollBar.ViewportSize = _scrollInfo.nPage;
                // Setting Value in code does not raise ScrollBar.Scroll, so RowScrollBarOnScroll
                // does not run and no ItemScrollChanged is raised.
                RowScrollBar.Value = _topItemIndex;
                RowScrollBar.SmallChange = 1.0;
                RowScrollBar.LargeChange = 3.0;
            }

            // The dependency viewer receives a pixel offset, while the list viewer receives the
            // row index itself, unscaled.
            ScrollVerticalDependencies(_topItemIndex);
            ScrollVerticalListView(_topItemIndex);
        }

        /// <summary>
        /// Установить новые выделенные позиции.
        /// </summary>
        /// <param name="newSelectItemIds"> Новые выделенные позиции.</param>
        /// <returns></returns>
        public bool SetSelectedIds(IList<uint> newSelectItemIds)
        {
            // A null list returns false and leaves the current selection untouched.
            if (newSelectItemIds == null)
            {
                return false;
            }

            // Clearing and adding below fire SelectionChanged, which still updates _selectedIds.
            // The gate only keeps SelectedItemsIdsChanged from being raised back to the caller.
            DisableSelectedTaskEvent();

            ItemsListView.SelectedItems.Clear();
            foreach (uint id in newSelectItemIds)
            {
                // Ids of 0 and ids missing from TaskDictionary are skipped without error.
                Task task = GetTask(id);

                if (task != null)
                {
                    ItemsListView.SelectedItems.Add(task);
                }
            }
            // A single selected task brings its bar into view, but only when the bar lies
            // completely outside the viewport.
            if (_selectedIds.Count == 1 && ItemsScrollViewer != null)
            {
                SetHorizontalScrollToTask(_selectedIds.FirstOrDefault(), false);
            }

            // From here on the gate stays open, so later user selections raise the event.
            EnableSelectedTaskEvent();

            IsShowCreateDependenceContextMenu = ItemsListView.SelectedItems.Count == 2;

            return true;
        }


        /// <summary>
        /// Получить выделенные позиции
        /// </summary>
        /// <returns></returns>
        public IList<uint> GetSelectedTaskIds()
        {
            // Returns a copy, so callers cannot change the internal set. Its order is HashSet
            // enumeration order, not selection order.
            return new List<uint>(_selectedIds);
        }


        /// <summary>
        /// Обновление отображения.
        /// </summary>
        /// <param name="backgroundLayout">Обносить ли подложку.</param>
        /// <param name="itemsLayout">Обновить ли задачи.</param>
        /// <param name="dependenciesLayout">Обновить ли зависимости.</param>
        public void LayoutRedraw(bool backgroundLayout, bool itemsLayout, bool dependenciesLayout)
        {
            // Always recomputed first, because the background heights and the arrow-line bounds
            // read the extent.
            RecalcAreaExtent();

            // Without a calendar there is no period source, so the background is left as it is.
            if (backgroundLayout && _nonWorkPeriods != null)
            {
                BackgroundRedraw();
            }

            if (itemsLayout)
            {
                ItemsRedraw();
            }

            if (dependenciesLayout)
            {
                DependenceRedraw();
            }
        }

        #endregion

        #region Utility - Вспомагательные методы класса (часто используемые)

        /// <summary>
        /// Получить задачу по ее id.
        /// </summary>
        /// <param name="id">Id требуемой задачи.</param>
        /// <returns></returns>
        private Task GetTask(uint id)
        {
            // Id 0 is reserved for no task, for example in _tempToTaskId. A missing dictionary
            // also yields null.
            if (id == 0 || TaskDictionary == null)
            {
                return null;
            }

            Task retTask;

            if (TaskDictionary.TryGetValue(id, out retTask))
            {
                return retTask;
            }

            return null;
        }

        /// <summary>
        /// Получить виртуальную зависимость по объекту зависимости.
        /// </summary>
        /// <param name="dependence">Объект зависимости</param>
        /// <returns></returns>
        private DependenceViewModel GetVirtualDependence(Dependence dependence)
        {
            // Returns null for a dependency that never got a view model, for example because its
            // tasks did not resolve when it was added, so callers check the result.
            if (dependence == null || _dependenceCache == null)
            {
                return null;
            }

            IMcVirtualCanvasChild cachedChild;

            if (_dependenceCache.TryGetValue(dependence, out cachedChild))
            {
                return cachedChild as DependenceViewModel;
            }

            return null;
        }

        /// <summary>
        /// Задать новый таймлайн.
        /// </summary>
        /// <param name="start">Начало таймлайна.</param>
        /// <param name="finish">Конец таймлайна.</param>
        private void SetTimeline(DateTime start, DateTime finish)
        {
            Scale.SetTimelineRange(start, finish);
        }

        /// <summary>
        /// Создание виртуальных зависимостей на основе объектов зависимостей.
        /// </summary>
        private void InitVirtualDependencies()
        {
            // Both collections are needed. If Dependencies is null, the existing view models are
            // left in place.
            if (VirtualDependencies != null && Dependencies != null)
            {
                _dependenceCache.Clear();
                VirtualDependencies.Clear();

                if (_arrowLine != null)
                {
                    // The arrow line is re-added first after the clear so it survives rebuilds,
                    // and its bounds follow the current extent.
                    _arrowLine.SetNewBound(AreaExtentWidth, AreaExtentHeight);
                    VirtualDependencies.Add(_arrowLine);
                }

                foreach (Dependence dependence in Dependencies)
                {
                    Point from;
                    Point to;

                    // A dependency whose tasks are missing from TaskDictionary or Items gets no
                    // view model or cache entry. Later DependenceRedraw calls skip it until the
                    // next full rebuild.
                    if (GetPoints(dependence, out from, out to))
                    {
                        var newVm = new DependenceViewModel(dependence, from, to) { OnlyRedraw = false };
                        VirtualDependencies.Add(newVm);
                        // Uses the indexer, so a Dependence that appears twice replaces its
                        // earlier cache entry, while both view models stay in the list.
                        _dependenceCache[dependence] = newVm;
                    }
                }
            }
        }

        /// <summary>
        /// Получить координаты начала и конца отрисовывемой зависимости.
        /// </summary>
        /// <param name="dependence">Зависимость.</param>
        /// <param name="startPoint">Начальная точка отрисовки.</param>
        /// <param name="endPoint">Конечная точка отрисовки.</param>
        /// <returns></returns>
        private bool GetPoints(Dependence dependence, out Point startPoint, out Point endPoint)
        {
            // The out points are zeroed first, so every failure path returns false with both
            // points at the origin.
            startPoint = new Point();
            endPoint = new Point();

            if (dependence == null)
            {
                return false;
            }

            // Both ends must resolve through TaskDictionary and also be present in Items. The row
            // index, and therefore the Y coordinate, is the task's position in Items.
            Task fromTask = GetTask(dependence.From);
            Task toTask = GetTask(dependence.To);

            if (fromTask == null || toTask == null)
            {
                return false;
            }

            int fromIndex = Items.IndexOf(fromTask);
            int toIndex = Items.IndexOf(toTask);

            if (fromIndex == -1 || toIndex == -1)
            {
                return false;
            }

            double leftFrom = 0.0, leftTo = 0.0;

            // The first word of the type picks the source edge and the second picks the target
            // edge; Start is the bar's left X and Finish is left plus width. A type not listed
            // leaves both X values at 0.
            switch (dependence.DependenceType)
            {
                case DependenceType.StartStart:
                    leftFrom = Scale.GetLeftTask(fromTask);
                    leftTo = Scale.GetLeftTask(toTask);
                    break;
                case DependenceType.StartFinish:
                    leftFrom = Scale.GetLeftTask(fromTask);
                    leftTo = Scale.GetLeftTask(toTask) + Scale.GetWidthTask(toTask);
                    break;
                case DependenceType.FinishStart:
                    leftFrom = Scale.GetLeftTask(fromTask) + Scale.GetWidthTask(fromTask);
                    leftTo = Scale.GetLeftTask(toTask);
                    break;
                case DependenceType.FinishFinish:
                    leftFrom = Scale.GetLeftTask(fromTask) + Scale.GetWidthTask(fromTask);
                    leftTo = Scale.GetLeftTask(toTask) + Scale.GetWidthTask(toTask);
                    break;
            }

            // Starts at the vertical middle of the source row. Source row 2 with RowHeight 17
            // gives Y = 34 + 8.5 = 42.5.
            startPoint = new Point(leftFrom, fromIndex*RowHeight + RowHeight/2.0);

            // A target above the source is met at its bar's bottom edge; otherwise at its top
            // edge. With RowHeight 17 and TaskHeight 11, target row 1 gives 2*17 - 3 = 31, and
            // target row 4 gives 68 + 3 = 71.
            if (fromIndex > toIndex)
            {
                endPoint = new Point(leftTo, (toIndex += 1) * RowHeight - (RowHeight - TaskHeight) / 2.0);
            }
            else
            {
                endPoint = new Point(leftTo, toIndex*RowHeight + (RowHeight - TaskHeight) / 2.0);
            }

            return true;
        }

        /// <summary>
        /// Вертикальная прокрутка масштаба зависимостей.
        /// </summary>
        /// <param name="newTopItemIndex">Новый индекс задачи, которая должна быть первой видимой в вертиальном скролле.</param>
        private void ScrollVerticalDependencies(int newTopItemIndex)
        {
            if (DependenciesScrollViewer != null)
            {
                // Converts rows to pixels: top row 5 with RowHeight 17 scrolls to 85.
                DependenciesScrollViewer.ScrollToVerticalOffset(newTopItemIndex*RowHeight);
            }
        }

        /// <summary>
        /// Вертикальная прокутка полосы вертикальной прокрутки.
        /// </summary>
        /// <param name="newTopItemIndex">Новый индекс задачи, которая должна быть первой видимой в вертиальном скролле.</param>
        private void ScrollRowScrollBar(int newTopItemIndex)
        {
            if (RowScrollBar != null)
            {
                // Setting Value in code raises no Scroll event, so this does not loop back into
                // RowScrollBarOnScroll.
                RowScrollBar.Value = newTopItemIndex;
            }
        }

        /// <summary>
        /// Вертикальная прокрутка задачи ListView.
        /// </summary>
        /// <param name="newTopItemIndex">Новый индекс задачи, которая должна быть первой видимой в вертиальном скролле.</param>
        private void ScrollVerticalListView(int newTopItemIndex)
        {
            if (ItemsScrollViewer != null)
            {
                // Passes the row index unscaled, matching ItemsListViewOnScrollChanged, which
                // reads VerticalOffset back as a row index.
                ItemsScrollViewer.ScrollToVerticalOffset(newTopItemIndex);
            }
        }

        /// <summary>
        /// Получить диапазон от минимального старта задачи до максимального конца.
        /// </summary>
        /// <param name="minDateTime">Минимальная дата и время.</param>
        /// <param name="maxDateTime">Максимальная дата и время.</param>
        /// <returns></returns>
        private bool GetTasksDateRange(out DateTime minDateTime, out DateTime maxDateTime)
        {
            // Both outputs are DateTime.MinValue and the result is false when there are no items.
            minDateTime = DateTime.MinValue;
            maxDateTime = DateTime.MinValue;

            if (Items == null || Items.Count == 0)
            {
                return false;
            }

            // Seeds the range from the first task, then widens it with every task's start and
            // finish.
            Task firstTask = Items.FirstOrDefault();

            minDateTime = firstTask.Start;
            maxDateTime = firstTask.Finish;

            foreach (Task task in Items)
            {
                if (task.Start < minDateTime)
                {
                    minDateTime = task.Start;
                }

                if (task.Finish > maxDateTime)
                {
                    maxDateTime = task.Finish;
                }
            }

            return true;
        }

        /// <summary>
        /// Перейти к задаче в видимой области таймлайна.
        /// </summary>
        /// <param name="taskId">Id задачи.</param>
        /// <param name="scrollIfTaskVisible">Прокручивать ли в случае, если задача уже в видимой облаасти.</param>
        private void SetHorizontalScrollToTask(uint taskId, bool scrollIfTaskVisible)
        {
            // Callers check ItemsScrollViewer for null first, because the viewport values below
            // are read from it without a check.
            Task task = GetTask(taskId);

            if (task != null && Scale != null)
            {
                double viewportSpotX;

                // In the keep-visible mode a bar that overlaps the viewport at all counts as
                // visible. With viewport 1000–1600, a bar spanning 1550–1700 causes no scroll.
                if (!scrollIfTaskVisible)
                {
                    double leftTask = Scale.GetLeftTask(task);
                    double rightTask = leftTask + Scale.GetWidthTask(task);

                    double localViewportOffsetX = ItemsScrollViewer.HorizontalOffset;
                    double localViewportRightX = localViewportOffsetX + ItemsScrollViewer.ViewportWidth;

                    if (leftTask > localViewportRightX || rightTask < localViewportOffsetX)
                    {
                        // Places the bar's left edge at the viewport centre: left 3000 with a
                        // 600-wide viewport scrolls to 2700.
                        viewportSpotX = Scale.GetLeftTask(task) - ItemsScrollViewer.ViewportWidth/2;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    viewportSpotX = Scale.GetLeftTask(task) - ItemsScrollViewer.ViewportWidth/2;
                }

                // Negative targets are clamped to 0. The synthetic ThumbTrack Scroll event runs
                // TimelineScrollBarOnScroll, which sets Value and moves all four viewers.
                if (viewportSpotX > 0)
                {
                    TimelineScrollBar.RaiseEvent(new ScrollEventArgs(ScrollEventType.ThumbTrack, viewportSpotX));
                }
                else
                {
                    TimelineScrollBar.RaiseEvent(new ScrollEventArgs(ScrollEventType.ThumbTrack, 0));
                }
            }
        }

        /// <summary>
        /// Выделенние задачи на таймлайне.
        /// </summary>
        /// <param name="task">Выделляемая задача</param>
        /// <returns></returns>
        private bool SelectTask(Task task)
        {
            //Нужно именно так а не ItemsCo..[task]
            var listItem = ItemsListView.ItemContainerGenerator.ContainerFromItem(task) as ListViewItem;
            // ContainerFromItem returns null for an item with no generated row, for example one
            // virtualized off screen. The task is then not selected and false is returned.
            if (listItem != null)
            {
                listItem.IsSelected = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Перерисовка Зависимостей.
        /// </summary>
        private void DependenceRedraw()
        {
            // The previous DelayUpdate value is saved and restored rather than reset to false, so
            // a caller that has already suspended canvas updates keeps them suspended.
            bool oldDependenciesRedrawFlag = DependenciesVirtualCanvas.DelayUpdate;
            DependenciesVirtualCanvas.DelayUpdate = true;

            foreach (IMcVirtualCanvasChild child in VirtualDependencies)
            {
                var vm = child as DependenceViewModel;

                if (vm != null)
                {
                    // An arrow whose tasks no longer resolve is collapsed to the origin instead of
                    // being removed, so it can reappear on a later redraw.
                    Point from, to;
                    if (GetPoints(vm.Dependence, out from, out to))
                    {
                        vm.SetNewGlobalPoints(from, to);
                    }
                    else
                    {
                        vm.SetNewGlobalPoints(new Point(), new Point());
                    }
                    vm.Redraw();
                }
            }
            // The extent may have changed in RecalcAreaExtent, so the drag line's bounds are
            // refreshed to match.
            _arrowLine.SetNewBound(AreaExtentWidth, AreaExtentHeight);

            DependenciesVirtualCanvas.DelayUpdate = oldDependenciesRedrawFlag;
        }

        /// <summary>
        /// Перерисовка заданий.
        /// </summary>
        private void ItemsRedraw()
        {
            //Обновляем список и отображения
            var view = CollectionViewSource.GetDefaultView(Items);
            // Refreshing the default view rebuilds the view over Items. The list then regenerates
            // its rows, and bars are laid out again against the current scale.
            if (view != null)
            {
                view.Refresh();
            }
        }

        /// <summary>
        /// Перерисовка фона таймлайна.
        /// </summary>
        private void BackgroundRedraw()
        {
            //Отключить перерисовку чтобы не было воздействия от BackgroundItems после установки _scaleStorage
            //Включить перерисовку в конце
            bool oldBackgroundDelayUpdate = BackgroundVirtualCanvas.DelayUpdate;
            // Updates are suspended while the collection is cleared and refilled, and the earlier
            // setting is restored at the end.
            BackgroundVirtualCanvas.DelayUpdate = true;

            BackgroundItems.Clear();
            // Only periods that intersect the current timeline range are fetched.
            IList<DateTimePeriod> periods = _nonWorkPeriods.GetRange(Scale.StartTimeline, Scale.FinishTimeline);

            foreach (DateTimePeriod period in periods)
            {
                double periodLeft = Scale.DateTimeToDouble(period.From);
                double periodRigth = Scale.DateTimeToDouble(period.To);

                // Periods narrower than 4 pixels are not drawn. On a scale where a day is 24
                // pixels wide, a one-hour break spans 1 pixel and is skipped.
                if ((periodRigth - periodLeft) < 4.0)
                {
                    continue;
                }

                // Each period rectangle is as tall as the background viewer currently is, which is
                // why OnSizeChanged redraws the background when the height changes.
                var vm = new TimeIntervalViewModel(periodLeft,
                    periodRigth - periodLeft,
                    BackgroundScrollViewer.ActualHeight, period);

                BackgroundItems.Add(vm);
            }
            // The start-date marker is added after the periods, even when there are no periods.
            BackgroundItems.Add(new StartDateViewModel(StartLineOffset, BackgroundScrollViewer.ActualWidth));

            BackgroundVirtualCanvas.DelayUpdate = oldBackgroundDelayUpdate;
        }

        /// <summary>
        /// Пересчет размера области
        /// </summary>
        private void RecalcAreaExtent()
        {
            // Does nothing until the template's root grid exists.
            if (AreaRootGrid != null)
            {
                // Width: a 2400-pixel timeline in an 800-pixel grid gives 2400; a 500-pixel
                // timeline in the same grid gives 800.
                if (AreaRootGrid.ActualWidth > Scale.FullTimelineWidth)
                {
                    AreaExtentWidth = AreaRootGrid.ActualWidth;
                }
                else
                {
                    AreaExtentWidth = Scale.FullTimelineWidth;
                }

                // Two spare rows are added below the last task. Ten tasks at 17 pixels give 204,
                // so a 300-pixel grid sets the height to 300.
                double listViewHeight = Items.Count*RowHeight + RowHeight*2;
                if (listViewHeight < AreaRootGrid.ActualHeight)
                {
                    AreaExtentHeight = AreaRootGrid.ActualHeight;
                }
                else
                {
                    AreaExtentHeight = listViewHeight;
                }
            }
        }

        /// <summary>
        /// Отключение события о выделенных задачах.
        /// </summary>
        private void DisableSelectedTaskEvent()
        {
            // Closes the gate read by OnRaiseSelectedItemIdsChanged; SetSelectedIds reopens it
            // when it finishes.
            _isEnableSelectedTaskEvent = false;
        }

        /// <summary>
        /// Включение события о выделенных задачах.
        /// </summary>
        private void EnableSelectedTaskEvent()
        {
            _isEnableSelectedTaskEvent = true;
        }

        #endregion

        #region OnRaiseEvent - Метод для событий связанных с Raise

        /// <summary>
        /// Событие из-за изменения даты начала или окончания у задачи.
        /// </summary>
        /// <param name="type">Тип изменения (начало/конец/Весь интервал).</param>
        /// <param name="id">Id задачи.</param>
        /// <param name="newDate">Новое значение даты.</param>
        private void OnRaiseTaskDateChanged(GanttChartViewTaskDateChangedType type, uint id, DateTime newDate)
        {
            // The event is routed and bubbles, so handlers on ancestor elements receive it
            // synchronously before this method returns.
            RaiseEvent(new GanttChartViewTaskDateChangedArgs(TaskDateChangedEvent)
            {
                Type = type,
                TaskId = id,
                NewDate = newDate
            });
        }

        /// <summary>
        /// Событие при изменении процента выполнения задачи
        /// </summary>
        /// <param name="id">Id задачи.</param>
        /// <param name="newCompleted">Новый процент выполнения.</param>
        private void OnRaiseTaskCompletedChanged(uint id, double newCompleted)
        {
            RaiseEvent(new GanttChartViewTaskCompletedChangedArgs(TaskCompletedChangedEvent)
            {
                TaskId = id,
                NewCompleted = newCompleted
            });
        }

        /// <summary>
        /// Событие при создании новой зависимости.
        /// </summary>
        /// <param name="fromId">Источник.</param>
        /// <param name="toId">Приемник.</param>
        /// <param name="dependenceType">Тип деендентности.</param>
        private void OnRaiseDependenceCreated(uint fromId, uint toId, DependenceType dependenceType)
        {
            RaiseEvent(new GanttCahrtViewDependenceCreatedArgs(DependenceCreatedEvent)
            {
                FromId = fromId,
                ToId = toId,
                DependenceType = dependenceType
            });
        }

        /// <summary>
        /// Событие после из меения зависимости.
        /// </summary>
        /// <param name="dependence">Измененная зависимость.</param>
        private void OnRaiseDependenceDelayChanged(Dependence dependence)
        {
            RaiseEvent(new GanttChartViewDependenceDelayChangedEventArgs(DependenceDelayChagedEvent)
            {
                Dependence = dependence
            });
        }

        /// <summary>
        /// Событие при изменении выделенных заданий.
        /// </summary>
        /// <param name="selectedItemIds">Выделенные задания.</param>
        private void OnRaiseSelectedItemIdsChanged(IList<uint> selectedItemIds)
        {
            // Selection changes made while the gate is closed, or before SetSelectedIds first
            // opened it, are not reported.
            if (_isEnableSelectedTaskEvent)
            {
                RaiseEvent(new GanttChartViewSelectedItemIdsChangedEventArgs(SelectedItemsIdsChangedEvent)
                {
                    SelectedItemIds = selectedItemIds
                });
            }
        }

        /// <summary>
        /// Событие при прокрутке видимой области
        /// </summary>
        /// <param name="topItemIndex">Новый самый вверх видимый индекс задачи.</param>
        private void OnRaiseItemScrollChanged(int topItemIndex)
        {
            RaiseEvent(new GanttChartViewItemScrollChangedEventArgs(ItemScrollChangedEvent)
            {
                TopItemIndex = topItemIndex
            });
        }

        /// <summary>
        /// Срабатывает событие запроса на удаление выбранных зависимостей.
        /// </summary>
        private void OnRaiseRemoveDependenciesSelectedTasks()
        {
            RaiseEvent(new RoutedEventArgs(RemoveDependenciesSelectedTasksEvent));
        }

        #endregion

        #region OnEventInner - Метод для событий связанных с новыми нативными событиями

        /// <summary>
        /// Событие нативной полосы прокрутки TIMELINE.
        /// </summary>
        /// <param name="sender">Объект посылающий вызов.</param>
        /// <param name="e">Аргументы события прокрутки полосы.</param>
        private void TimelineScrollBarOnScroll(object sender, ScrollEventArgs e)
        {
            // Value is set only if it differs by more than the tolerance. A thumb drag has already
            // moved Value, but the synthetic events from the arrow keys and
            // SetHorizontalScrollToTask rely on this assignment.
            if (Math.Abs(TimelineScrollBar.Value - e.NewValue) > 0.0001)
            {
                TimelineScrollBar.Value = e.NewValue;
            }

            // All horizontal viewers get the same offset, so header, background, arrows and bars
            // stay in line. The list viewer is skipped until OnLoaded has found it.
            HeaderScrollViewer.ScrollToHorizontalOffset(e.NewValue);
            BackgroundScrollViewer.ScrollToHorizontalOffset(e.NewValue);
            DependenciesScrollViewer.ScrollToHorizontalOffset(e.NewValue);

            if (ItemsScrollViewer != null)
            {
                ItemsScrollViewer.ScrollToHorizontalOffset(e.NewValue);
            }
           
        }

        /// <summary>
        /// Событие нативной полосы прокрутки List.
        /// </summary>
        /// <param name="sender">Объект посылающий вызов.</param>
        /// <param name="e">Аргументы события прокрутки полосы.</param>
        private void RowScrollBarOnScroll(object sender, ScrollEventArgs e)
        {
            // Rounds to a whole row, so 2.6 becomes 3, and acts only when the row index actually
            // changes.
            double newValue = Math.Round(e.NewValue);

            if (_topItemIndex != Convert.ToInt32(newValue))
            {
                _topItemIndex = Convert.ToInt32(newValue);
                // When VisibleRowScroll is true, the list and arrows follow at once, queued at
                // Background priority after pending work. Otherwise they follow on mouse-up.
                // ItemScrollChanged is raised either way.
                if (VisibleRowScroll)
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        ItemsScrollViewer.ScrollToVerticalOffset(_topItemIndex);
                        ScrollVerticalDependencies(_topItemIndex);
                    }));
                }
                OnRaiseItemScrollChanged(_topItemIndex);
            }
        }

        /// <summary>
        /// Событие при прокутке видимой области ListView.
        /// </summary>
        /// <param name="sender">Объект посылающий вызов.</param>
        /// <param name="e">Аргументы события прокрутки таймлайна.</param>
        private void ItemsListViewOnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Any change in content size, for example added rows, re-derives the area extent.
            if (Math.Abs(e.ExtentHeightChange) > 0 || Math.Abs(e.ExtentWidthChange) > 0)
            {
                RecalcAreaExtent();
            }

            // Changes smaller than one unit are ignored, and the offset is truncated to a row
            // index. A scroll started from the row bar arrives here with _topItemIndex already
            // equal, so it is not raised twice.
            if (Math.Abs(e.VerticalChange) >= 1)
            {
                var newValue = (int)e.VerticalOffset;

                if (_topItemIndex != newValue)
                {
                    _topItemIndex = newValue;
                    ScrollVerticalDependencies(_topItemIndex);
                    ScrollRowScrollBar(_topItemIndex);
                    OnRaiseItemScrollChanged(_topItemIndex);
                }
            }
        }

        /// <summary>
        /// Событие при поптыке некликабельной прокрутки вертикального ScrollBarRow
        /// </summary>
        /// <param name="sender">Исходный элемент.</param>
        /// <param name="e">Аргументы события.</param>
        private void RowScrollBar_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Completes the deferred follow-up of RowScrollBarOnScroll: when VisibleRowScroll is
            // false, the list and arrows catch up only once the button is released.
            if (!VisibleRowScroll)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    ItemsScrollViewer.ScrollToVerticalOffset(_topItemIndex); 
                    ScrollVerticalDependencies(_topItemIndex); 
                }));
            }
        }

        /// <summary>
        /// Событие при начале перемещения ползунка задачи.
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="e">Аргументы события.</param>
        private void TaskViewOnLocationThumbDragStarted(object sender, TaskViewLocationThumbDragChangedArgs e)
        {
            // Collects the arrows whose attached end moves with the dragged edge, so only those
            // are repositioned during the drag. A Position drag moves the whole bar and keeps
            // every arrow.
            var taskView = sender as McTaskView;

            if (taskView != null && taskView.Task != null)
            {
                foreach (Dependence dependence in taskView.Task.FromDependencies)
                {
                    switch (e.ThumbType)
                    {
                        // This task is the source, so the first word of the type names its edge. A
                        // Start drag skips Finish-sourced links, whose start point stays put.
                        case TaskViewLocationThumbType.Start:
                        {
                            if (dependence.DependenceType == DependenceType.FinishFinish ||
                                dependence.DependenceType == DependenceType.FinishStart)
                            {
                                continue;
                            }
                            break;
                        }
                        // A Finish drag skips Start-sourced links, since their source point is the
                        // bar's left edge, which does not move.
                        case TaskViewLocationThumbType.Finish:
                        {
                            if (dependence.DependenceType == DependenceType.StartFinish ||
                                dependence.DependenceType == DependenceType.StartStart)
                            {
                                continue;
                            }
                            break;
                        }
                    }

                    DependenceViewModel vm = GetVirtualDependence(dependence);

                    if (vm != null)
                    {
                        _tempViewModelDependencies.Add(vm);
                        // The flag stays set for the rest of the drag; DragCompleted resets it on
                        // every collected model.
                        vm.OnlyRedraw = true;
                    }
                }

                foreach (Dependence dependence in taskView.Task.ToDependencies)
                {
                    // This task is the target, so the second word of the type names its edge. A
                    // Start drag skips links ending at a finish, and a Finish drag skips links
                    // ending at a start.
                    switch (e.ThumbType)
                    {
                        case TaskViewLocationThumbType.Start:
                        {
                            if (dependence.DependenceType == DependenceType.StartFinish ||
                                dependence.DependenceType == DependenceType.FinishFinish)
                            {
                                continue;
                            }
                            break;
                        }
                        case TaskViewLocationThumbType.Finish:
                        {
                            if (dependence.DependenceType == DependenceType.FinishStart ||
                                dependence.DependenceType == DependenceType.StartStart)
                            {
                                continue;
                            }
                            break;
                        }
                    }

                    DependenceViewModel vm = GetVirtualDependence(dependence);

                    if (vm != null)
                    {
                        _tempViewModelDependencies.Add(vm);
                        vm.OnlyRedraw = true;
                    }
                }

                // Dragging a bar that is not selected replaces the selection with it. If its row
                // has no container, the id set is left empty.
                if (!_selectedIds.Contains(taskView.Task.Id))
                {
                    ItemsListView.SelectedItem = null;
                    _selectedIds.Clear();

                    if (SelectTask(taskView.Task))
                    {
                        _selectedIds.Add(taskView.Task.Id);
                    }
                }
            }
        }


        /// <summary>
        /// Событие при начперемещении ползунка задачи.
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="e">Аргументы события.</param>
        private void TaskViewOnLocationThumbDragDelta(object sender, TaskViewLocationThumbDragChangedArgs e)
        {
            var taskView = sender as McTaskView;

            if (taskView != null && taskView.Task != null)
            {
                // diff is the old X of the dragged edge minus the new X, with Start standing in
                // for a whole-bar move. A start at 480 dragged to 520 gives -40, so attached arrow
                // ends shift 40 pixels to the right.
                double diff = 0;

                switch (e.ThumbType)
                {
                    case TaskViewLocationThumbType.Start:
                        diff = Scale.DateTimeToDouble(taskView.Task.Start) - e.NewValue;
                        break;
                    case TaskViewLocationThumbType.Finish:
                        diff = Scale.DateTimeToDouble(taskView.Task.Finish) - e.NewValue;
                        break;
                    case TaskViewLocationThumbType.Position:
                        diff = Scale.DateTimeToDouble(taskView.Task.Start) - e.NewValue;
                        break;
                }

                foreach (DependenceViewModel vm in _tempViewModelDependencies)
                {
                    Point from, to;
                    // Task dates are unchanged during the drag, so GetPoints returns the original
                    // geometry and only the end belonging to this task is offset.
                    if (GetPoints(vm.Dependence, out from, out to))
                    {
                        if (vm.Dependence.From == taskView.Task.Id)
                        {
                            from.X = from.X - diff;
                        }

                        if (vm.Dependence.To == taskView.Task.Id)
                        {
                            to.X = to.X - diff;
                        }

                        vm.SetNewGlobalPoints(from, to);
                        vm.Redraw();
                    }
                }
            }
        }

        /// <summary>
        /// Событие при перемещении ползунка задачи.
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="e">Аргументы события.</param>
        private void TaskViewOnLocationThumbDragCompleted(object sender, TaskViewLocationThumbDragChangedArgs e)
        {
            // Drag state is reset first, so redraws below treat every arrow normally again.
            foreach (DependenceViewModel vm in _tempViewModelDependencies)
            {
                vm.OnlyRedraw = false;
            }
            _tempViewModelDependencies.Clear();


            var taskView = sender as McTaskView;

            if (taskView != null && taskView.Task != null)
            {
                // Canvas updates stay suspended across the event and the redraw, and are set to
                // false afterwards rather than restored to an earlier value.
                DependenciesVirtualCanvas.DelayUpdate = true;
                // The pixel value is converted back to a date. For a Position drag it is the bar's
                // new left edge, and therefore the new start.
                DateTime newValueDateTime = Scale.DoubleToDateTime(e.NewValue);

                switch (e.ThumbType)
                {


                    case TaskViewLocationThumbType.Start:
                        OnRaiseTaskDateChanged(GanttChartViewTaskDateChangedType.Start, taskView.Task.Id, newValueDateTime);
                        break;
                    case TaskViewLocationThumbType.Finish:
                        OnRaiseTaskDateChanged(GanttChartViewTaskDateChangedType.Finish, taskView.Task.Id, newValueDateTime);
                        break;
                    case TaskViewLocationThumbType.Position:
                        OnRaiseTaskDateChanged(GanttChartViewTaskDateChangedType.Position, taskView.Task.Id, newValueDateTime);
                        break;
                }

                // Routed events are synchronous, so a handler that updated the task's dates has
                // already done so. Otherwise the arrows return to the old dates.
                LayoutRedraw(false, false, true);
                DependenciesVirtualCanvas.DelayUpdate = false;
            }
        }

        /// <summary>
        /// Событие после изменения выполнения задачи на указанную велечину.
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="e">Аргументы события.</param>
        private void TaskViewOnCompletedChanged(object sender, TaskViewCompletedChangedArgs e)
        {
            var taskView = sender as McTaskView;

            if (taskView != null && taskView.Task != null)
            {
                // Changing progress on a bar that is not selected makes it the only selection
                // before the event is raised.
                if (!_selectedIds.Contains(taskView.Task.Id))
                {
                    ItemsListView.SelectedItem = null;
                    _selectedIds.Clear();

                    if (SelectTask(taskView.Task))
                    {
                        _selectedIds.Add(taskView.Task.Id);
                    }
                }

                OnRaiseTaskCompletedChanged(taskView.Task.Id, e.NewValue);
            }
        }

        /// <summary>
        /// Событие при начале Drag-Drop зависимости.
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="e">Аргументы события.</param>
        private void TaskViewOnDependenceThumbDragStarted(object sender, RoutedEventArgs e)
        {
            var taskView = sender as McTaskView;

            if (taskView != null && taskView.Task != null)
            {
                // Grabbing to the right of the bar's end makes this bar's finish the link source;
                // otherwise its start is the source. Only the first word of the placeholder type
                // matters until a target is chosen.
                if (Mouse.GetPosition(taskView).X > taskView.Start + taskView.DurationWidth)
                {
                    _tempDependenceType = DependenceType.FinishFinish;
                }
                else
                {
                    _tempDependenceType = DependenceType.StartStart;
                }

                if (_arrowLine != null)
                {
                    // Converts the pointer to global canvas coordinates. Scroll offset 300,
                    // pointer (50, 40), top row 5 and RowHeight 17 give (350, 125).
                    Point relativePoint = Mouse.GetPosition(DependenciesVirtualCanvas);
                    Point globalPoint = new Point(DependenciesScrollViewer.HorizontalOffset + relativePoint.X,
                        _topItemIndex*RowHeight + relativePoint.Y);
                    _arrowLine.SetNewPoints(globalPoint, globalPoint);
                }

                // Starts the edge auto-scroll timer, which runs until the flag is cleared at drag
                // completion.
                _isCreateDependenceState = true;
                StartScrollItemsListViewTimer();
            }
        }

        /// <summary>
        /// Событие при Drag-Drop зависимости.
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="e">Аргументы события.</param>
        private void TaskViewOnDependenceThumbDragDelta(object sender, RoutedEventArgs e)
        {
            var taskView = sender as McTaskView;

            if (taskView != null && taskView.Task != null)
            {
                if (_arrowLine != null)
                {
                    Point relativePoint = Mouse.GetPosition(DependenciesVirtualCanvas);
                    Point globalPoint = new Point(DependenciesScrollViewer.HorizontalOffset + relativePoint.X,
                        _topItemIndex*RowHeight + relativePoint.Y);
                    // The start point stays fixed and only the end follows the pointer.
                    _arrowLine.SetNewPoints(_arrowLine.StartPoint, globalPoint);
                    _arrowLine.Redraw();
                }

                // Hit-tests the list to find the bar under the pointer, if any.
                Point hitPoint = Mouse.GetPosition(ItemsListView);
                HitTestResult hit = VisualTreeHelper.HitTest(ItemsListView, hitPoint);

                if (hit != null)
                {
                    var localTaskView = hit.VisualHit.FindVisualParent<McTaskView>();

                    if (localTaskView != null && localTaskView.Task != null)
                    {
                        // Hovering over the dragged bar itself changes nothing and keeps any
                        // earlier highlight.
                        if (localTaskView.Task.Id == taskView.Task.Id)
                        {
                            return;
                        }

                        Point localHitPoint = Mouse.GetPosition(localTaskView);
                        // The pointer left of the bar's midpoint picks its start thumb. A bar
                        // starting at 100 and 60 wide has its midpoint at 130, so a pointer at 120
                        // selects the start.
                        bool startHalf = localTaskView.Start + localTaskView.DurationWidth/2 > localHitPoint.X;
                        Thumb curThumb = startHalf
                            ? localTaskView.StartDependenceThumb
                            : localTaskView.EndDependenceThumb;

                        // The type and highlight are recomputed only when the pointed-at thumb
                        // changes.
                        if (_lastThumbTaskView != curThumb)
                        {
                            if (_lastThumbTaskView != null)
                            {
                                _lastThumbTaskView.Opacity = 0;
                            }
                            _tempToTaskId = localTaskView.Task.Id;

                            _lastThumbTaskView = curThumb;
                            _lastThumbTaskView.Opacity = 1;

                            // The source word is kept from the current type and the target word
                            // comes from the half. A Finish source over a start half gives
                            // FinishStart, and over an end half gives FinishFinish.
                            if (startHalf)
                            {
                                if (_tempDependenceType == DependenceType.StartFinish ||
                                    _tempDependenceType == DependenceType.StartStart)
                                {
                                    _tempDependenceType = DependenceType.StartStart;
                                }
                                else
                                {
                                    _tempDependenceType = DependenceType.FinishStart;
                                }
                            }
                            else
                            {
                                if (_tempDependenceType == DependenceType.StartFinish ||
                                    _tempDependenceType == DependenceType.StartStart)
                                {
                                    _tempDependenceType = DependenceType.StartFinish;
                                }
                                else
                                {
                                    _tempDependenceType = DependenceType.FinishFinish;
                                }
                            }
                        }


                        return;
                    }
                }
            }

            // The pointer is not over another bar, so the highlight and target are cleared and
            // releasing now creates nothing.
            if (_lastThumbTaskView != null)
            {
                _lastThumbTaskView.Opacity = 0;
                _lastThumbTaskView = null;
                _tempToTaskId = 0;
            }
        }

        /// <summary>
        /// Событие при завершения Drag-Drop зависимости.
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="e">Аргументы события.</param>
        private void TaskViewOnDependenceThumbDragCompleted(object sender, RoutedEventArgs e)
        {
            var taskView = sender as McTaskView;
            if (taskView != null)
            {
                // A link is requested only when a target thumb is highlighted and a target id is
                // set. The redraw afterwards picks up any dependency the handler added.
                if (_lastThumbTaskView != null && _tempToTaskId != 0)
                {
                    _lastThumbTaskView.Opacity = 0;
                    _lastThumbTaskView = null;
                    OnRaiseDependenceCreated(taskView.Task.Id, _tempToTaskId, _tempDependenceType);
                    LayoutRedraw(false, false, true);
                }

                _tempToTaskId = 0;
            }

            // The drag line is hidden by collapsing it to the origin.
            if (_arrowLine != null)
            {
                _arrowLine.SetNewPoints(new Point(0, 0), new Point(0, 0));
                _arrowLine.Redraw();
            }

            // The auto-scroll timer sees this on its next tick, stops, and detaches itself.
            _isCreateDependenceState = false;
        }

        /// <summary>
        /// Событие при Добавлнии или удалении зависимости в список.
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="e">Аргументы события.</param>
        private void Dependencies_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each new dependency gets a view model only if both tasks resolve to rows
                    // now. Unresolved ones get no model and stay undrawn until a reset.
                    if (e.NewItems != null)
                    {
                        foreach (Dependence dependence in e.NewItems)
                        {
                            Point from, to;
                            if (GetPoints(dependence, out from, out to))
                            {
                                var newVm = new DependenceViewModel(dependence, from, to) { OnlyRedraw = false };
                                VirtualDependencies.Add(newVm);
                                // Dictionary.Add throws ArgumentException if this Dependence is
                                // already cached.
                                _dependenceCache.Add(dependence, newVm);
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (Dependence dependence in e.OldItems)
                        {
                            // Removal goes through the cache, so dependencies that never got a
                            // view model are skipped.
                            DependenceViewModel remVm = GetVirtualDependence(dependence);

                            if (remVm != null)
                            {
                                VirtualDependencies.Remove(remVm);
                                _dependenceCache.Remove(dependence);
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A Reset, such as Clear on the collection, rebuilds every view model from the
                    // current contents.
                    InitVirtualDependencies();
                    break;
            }

        }

        /// <summary>
        /// Событие при изменении выделенной задачи на ListView
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="e">Аргументы события.</param>
        private void ItemsListViewOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps _selectedIds in step with the ListView's own add and remove notifications.
            if (e.AddedItems != null)
            {
                foreach (Task item in e.AddedItems)
                {
                    if (item != null && !_selectedIds.Contains(item.Id))
                    {
                        _selectedIds.Add(item.Id);
                    }
                }
            }

            if (e.RemovedItems != null)
            {
                foreach (Task item in e.RemovedItems)
                {
                    if (item != null && _selectedIds.Contains(item.Id))
                    {
                        _selectedIds.Remove(item.Id);
                    }
                }
            }

            // With exactly one selection, its bar is scrolled into view if it is entirely off
            // screen.
            if (_selectedIds.Count == 1 && ItemsScrollViewer != null)
            {
                SetHorizontalScrollToTask(_selectedIds.FirstOrDefault(), false);
            }
            IsShowCreateDependenceContextMenu = ItemsListView.SelectedItems.Count == 2;

            // A fresh list is passed to the event, so handlers cannot alter the internal set.
            OnRaiseSelectedItemIdsChanged(_selectedIds.ToList());

        }

        /// <summary>
        /// Событие при нажатии на стрелку влево или вправо для прокрутки таймлайна на один интервал масштаба.
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="e">Аргументы события.</param>
        private void ItemsListView_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Left and Right scroll the timeline by one interval. Marking the event handled keeps
            // the ListView from handling these keys itself.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                e.Handled = true;

                double viewportSpotX = 0.0;
                switch (e.Key)
                {
                    case Key.Right:
                        // Right with offset 480 and interval 24 targets 504.
                        viewportSpotX = ItemsScrollViewer.HorizontalOffset + Scale.WidthTimelineInterval;
                        break;
                    case Key.Left:
                        viewportSpotX = ItemsScrollViewer.HorizontalOffset - Scale.WidthTimelineInterval;
                        break;
                }

                // Value is set, then a ThumbTrack event is raised so TimelineScrollBarOnScroll
                // moves all four viewers.
                TimelineScrollBar.Value = viewportSpotX;

                var args = new ScrollEventArgs(ScrollEventType.ThumbTrack, viewportSpotX);
                TimelineScrollBar.RaiseEvent(args);
            }
        }

        /// <summary>
        /// Создание таймера для перерисовки при создании зависимости.
        /// </summary>
        private void StartScrollItemsListViewTimer()
        {
            // A new 150 ms timer is created at each link-drag start and ticks at Render priority
            // on the current dispatcher.
            _mouseLeaveDispatcherTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 150),
                    DispatcherPriority.Render, ItemsListViewMouseOverTimerHandler, Dispatcher.CurrentDispatcher);

            _mouseLeaveDispatcherTimer.Start();
        }

        /// <summary>
        /// Событие при перерисовке при создании зависимости.
        /// </summary>
        /// <param name="sender">Иходный объект.</param>
        /// <param name="eventArgs">Аргументы события.</param>
        private void ItemsListViewMouseOverTimerHandler(object sender, EventArgs eventArgs)
        {
            if (_isCreateDependenceState)
            {
                Point point = Mouse.GetPosition(ItemsListView);
                // Pointer left of the list: a synthetic Left key press is sent through the list's
                // PreviewKeyDown, which reuses the one-interval scroll handler.
                if (point.X < 0)
                {
                    var horizontalArgs = new KeyEventArgs(Keyboard.PrimaryDevice,
                        PresentationSource.FromDependencyObject(ItemsListView), 0, Key.Left)
                    {
                        RoutedEvent = PreviewKeyDownEvent
                    };
                    Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => ItemsListView.RaiseEvent(horizontalArgs)));
                }
                  
                // Pointer above or below the list scrolls the list viewer by one unit per tick.
                if (point.Y < 0 && ItemsScrollViewer != null)
                {
                    ItemsScrollViewer.ScrollToVerticalOffset(ItemsScrollViewer.VerticalOffset - 1);
                }

                if (point.X > ItemsListView.ActualWidth)
                {
                    var horizontalArgs = new KeyEventArgs(Keyboard.PrimaryDevice,
                        PresentationSource.FromDependencyObject(ItemsListView), 0, Key.Right)
                    {
                        RoutedEvent = PreviewKeyDownEvent
                    };
                    Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => ItemsListView.RaiseEvent(horizontalArgs)));
                }
                    
                if (point.Y > ItemsListView.ActualHeight && ItemsScrollViewer != null)
                {
                    ItemsScrollViewer.ScrollToVerticalOffset(ItemsScrollViewer.VerticalOffset + 1);
                }
            }
            else if (_mouseLeaveDispatcherTimer != null)
            {
                // Once the drag has ended, the first tick stops the timer, detaches the handler
                // and drops the reference.
                _mouseLeaveDispatcherTimer.Stop();
                _mouseLeaveDispatcherTimer.Tick -= ItemsListViewMouseOverTimerHandler;
                _mouseLeaveDispatcherTimer = null;
            }
        }

        /// <summary>
        /// Обработка контекстного меню зависимости.
        /// </summary>
        /// <param name="sender">Исходный объект.</param>
        /// <param name="mouseButtonEventArgs">Аргументы события.</param>
        private void ItemsListViewOnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Right-clicking a row that is not selected selects it. Clicking inside an existing
            // multi-selection keeps that selection.
            Point mouseInListPoint = Mouse.GetPosition(ItemsListView);
            HitTestResult hit = VisualTreeHelper.HitTest(ItemsListView, mouseInListPoint);

            if (hit != null)
            {
                var localTaskView = hit.VisualHit.FindVisualParent<ListViewItem>();
                if (localTaskView != null)
                {
                    var task = localTaskView.DataContext as Task;

                    if (task != null && !_selectedIds.Contains(task.Id))
                    {
                        ItemsListView.SelectedItem = task;
                    }
                }
            }

            // List coordinates are moved by the dependency viewer's content offsets, so the hit
            // test runs in canvas space.
            var mosPoint = new Point(mouseInListPoint.X + DependenciesScrollViewer.ContentHorizontalOffset,
                            mouseInListPoint.Y + DependenciesScrollViewer.ContentVerticalOffset);
            HitTestResult hitDepViewModel = VisualTreeHelper.HitTest(DependenciesVirtualCanvas, mosPoint);

            if (hitDepViewModel != null)
            {
                // A hit on an arrow switches to the dependency menu and stores the arrow for the
                // delay dialog. It returns early, so the delay list and its flag keep their
                // previous values.
                var localDepView = hitDepViewModel.VisualHit.FindVisualParent<DependenceView>();
                if (localDepView != null)
                {
                    IsDependenceContextMenu = true;
                    _dependenceTemp = localDepView.Dependence;
                    return;
                }
            }


            // Not on an arrow: the delay menu list is rebuilt from scratch, and stays empty unless
            // exactly one task is selected.
            DelayDependenceSelectTaskIds.Clear();
            IsShowDelayDependenceContextMenu = false;
            if (_selectedIds.Count == 1)
            {
                Task selTask = GetTask(_selectedIds.ToArray()[0]);

                if (selTask != null)
                {
                    // Outgoing links are named by their target task, incoming ones by their source
                    // task. Links whose other task does not resolve are left out.
                    foreach (Dependence fromDep in selTask.FromDependencies)
                    {
                        Task task = GetTask(fromDep.To);
                        if (task != null)
                        {
                            DelayDependenceSelectTaskIds.Add(new DelayDependenceEntry { Dependence = fromDep, TaskName = task.Name });
                        }
                    }

                    foreach (Dependence toDep in selTask.ToDependencies)
                    {
                        Task task = GetTask(toDep.From);
                        if (task != null)
                        {
                            DelayDependenceSelectTaskIds.Add(new DelayDependenceEntry { Dependence = toDep, TaskName = task.Name });
                        }
                    }
                }
            }

            if (DelayDependenceSelectTaskIds.Any())
            {
                IsShowDelayDependenceContextMenu = true;
            }


            // Clears the arrow menu mode and the stored arrow, so the delay command will fall back
            // to its parameter.
            IsDependenceContextMenu = false;
            _dependenceTemp = null;
        }

        #endregion

        #region Handlers - Методы обработчики

        /// <summary>
        /// Обработчик события "Load" - определение неоходимых ссылок на объекты и измерение зависимых параметров.
        /// </summary>
        /// <param name="sender">Объект который послал событие.</param>
        /// <param name="routedEventArgs">Агрументы cобытия «Load».</param>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // The list's inner ScrollViewer comes from its template and can be found once the
            // control is loaded. SizeChanged is hooked only from this point on.
            ItemsScrollViewer = ItemsListView.FindVisualChild<ScrollViewer>();
            SizeChanged += OnSizeChanged;

        }

        /// <summary>
        /// Обработчик события "SizeChanged" - В этом случае, необходимо размер шаблонов заголовка и основного тела.
        /// </summary>
        /// <param name="sender">Объект который послал событие.</param>
        /// <param name="eventArgs">Агрументы события «SizeChanged».</param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs eventArgs)
        {
            // Only height changes redraw, because the period rectangles take the background
            // viewer's height. Width changes trigger no redraw here.
            if (eventArgs.HeightChanged)
            {
                LayoutRedraw(true, false, false);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Событие при создании зависимписи для команды.
        /// </summary>
        /// <param name="parameter">Объект с командой.</param>
        private void CreateTaskDependence(object parameter)
        {
            // Acts only when the parameter is a DependenceType and exactly two tasks are selected.
            // The first SelectedItems entry becomes the source and the second the target.
            if (parameter is DependenceType && ItemsListView != null && ItemsListView.SelectedItems.Count == 2)
            {
                var dependenceType = (DependenceType)parameter;

                var selTask1 = ItemsListView.SelectedItems[0] as Task;
                var selTask2 = ItemsListView.SelectedItems[1] as Task;

                if (selTask1 != null && selTask2 != null)
                {
                    OnRaiseDependenceCreated(selTask1.Id, selTask2.Id, dependenceType);
                    LayoutRedraw(false, false, true);
                }
            }
        }

        /// <summary>
        /// Событие при вызове команды для удаления зависимации.
        /// </summary>
        /// <param name="parameter">Объект с командой.</param>
        private void RemoveTaskDependence(object parameter)
        {
            // The parameter is ignored; this only raises the removal request.
            OnRaiseRemoveDependenciesSelectedTasks();
        }


        /// <summary>
        /// Событие для инициализации диаложка с переносом даты времени.
        /// </summary>
        /// <param name="parameter">Объект с командой.</param>
        private void CreateDelayDependenceDialog(object parameter)
        {
            // The command parameter is used only when no arrow was right-clicked, so a stored
            // right-clicked arrow takes precedence.
            var dependence = parameter as Dependence;

            if (dependence != null && _dependenceTemp == null)
            {
                _dependenceTemp = dependence;
            }

            if (_dependenceTemp != null)
            {
                // The current delay is formatted once, both to seed the dialog and to detect a
                // change afterwards.
                string strDuaration = ScheduleDurationHelper.Instance.GetDurationString(_dependenceTemp.DelayDuration, _dependenceTemp.DelayDurationUnit);

                var viewModel = new McsDelayDependenceDialogViewModel();
                viewModel.SetDurationString(strDuaration);

                // The dialog is modal, centred on the parent window handle, and blocks until
                // closed.
                var dialog = new McsDelayDependenceDialog(ParentWindowHandel, viewModel);
                GanttWpfHelper.SetWindowToCenterParent(ParentWindowHandel, dialog);
                dialog.ShowDialog();

                // Only a true result, the confirm outcome, applies changes; cancel or close leaves
                // the dependency untouched.
                if (dialog.DialogResult.HasValue)
                {
                    if (dialog.DialogResult.Value)
                    {
                        string strNewDuaration = ScheduleDurationHelper.Instance.GetDurationString(viewModel.Duration, viewModel.DurationUnit);
                        // Changes are compared as formatted strings, so a new value that formats
                        // the same as the old one is not applied.
                        if (string.CompareOrdinal(strDuaration, strNewDuaration) != 0)
                        {
                            // The Dependence is edited in place before the event is raised, then
                            // arrows are redrawn.
                            _dependenceTemp.DelayDuration = viewModel.Duration;
                            _dependenceTemp.DelayDurationUnit = viewModel.DurationUnit;
                            OnRaiseDependenceDelayChanged(_dependenceTemp);
                            LayoutRedraw(false, false, true);
                        }
                    }
                }
            }
        }

        #endregion

        #region Реализация INotifyPropertyChanged

        /// <summary>
        /// Наступает, когда изменение значения свойства
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Вызывает событие PropertyChanged
        /// </summary>
        /// <param name="propertyName">Имя свойства</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Вызывает событие PropertyChanged
        /// </summary>
        /// <param name="args">Аргументы события</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion 
    }
}
