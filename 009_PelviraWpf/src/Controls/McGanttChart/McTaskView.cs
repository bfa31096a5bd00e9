/*
 * Draws one Gantt-chart task bar, takes its Task from the DataContext, and turns the user's drags
 * on template thumbs into layout changes and bubbling routed events. When the DataContext changes,
 * the view subscribes to the new Task's PropertyChanged and unsubscribes from the old one. Recalc
 * then turns the task's dates into x-coordinates through Scale, and UpdateTaskProperty fills the
 * display strings. OnApplyTemplate finds the template parts and wires their drag handlers. Those
 * handlers rewrite Start, Finish, DurationWidth and CompletedWidth locally. The view never writes
 * back to the Task; new values leave only as routed events for ancestors to handle.
 */
namespace Pelvira.Wpf.Controls.McGanttChart
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;


    /// <summary>
    /// These attributes declare the named parts a template should supply. OnApplyTemplate checks
    /// each lookup for null, so a template that leaves a part out still loads. That part's
    /// interaction is then simply absent.
    /// </summary>
    [TemplatePart(Name = PARTRootCanvas, Type = typeof(Canvas))]
    [TemplatePart(Name = PARTStartDependenceThumb, Type = typeof(Thumb))]
    [TemplatePart(Name = PARTStartMoveThumb, Type = typeof(Thumb))]
    [TemplatePart(Name = PARTPositionMoveThumb, Type = typeof(Thumb))]
    [TemplatePart(Name = PARTEndMoveThumb, Type = typeof(Thumb))]
    [TemplatePart(Name = PARTEndDependenceThumb, Type = typeof(Thumb))]
    [TemplatePart(Name = PARTCompletedMoveThumb, Type = typeof(Thumb))]
    public class McTaskView : Control
    {
        /// <summary>
        /// These strings must match the x:Name values in the control template, because
        /// OnApplyTemplate looks each part up with Template.FindName using exactly these names.
        /// </summary>
        public const string PARTRootCanvas = "PART_RootCanvas";
        public const string PARTStartDependenceThumb = "PART_StartDependenceThumb";
        public const string PARTStartMoveThumb = "PART_StartMoveThumb";
        public const string PARTPositionMoveThumb = "PART_PositionMoveThumb";
        public const string PARTEndMoveThumb = "PART_EndMoveThumb";
        public const string PARTEndDependenceThumb = "PART_EndDependenceThumb";
        public const string PARTCompletedMoveThumb = "PART_CompletedMoveThumb";

        /// <summary>
        /// Масштаб.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty;

        /// <summary>
        /// Высота строки.
        /// </summary>
        public static readonly DependencyProperty RowHeightProperty;
        /// <summary>
        /// Defaults to 11.0. It is registered without a change callback, so setting it causes no
        /// recalculation in this class.
        /// </summary>
        public static readonly DependencyProperty TaskHeightProperty;

        /// <summary>
        /// Start and Finish are x-coordinates in RootCanvas space. Recalc computes them from the
        /// Task through Scale, and the drag handlers overwrite them directly by comparing them with
        /// Mouse.GetPosition(RootCanvas).X.
        /// </summary>
        public static readonly DependencyProperty StartProperty;
        public static readonly DependencyProperty FinishProperty;
        /// <summary>
        /// DurationWidth is the bar length and CompletedWidth the filled part of it. The code keeps
        /// CompletedWidth between 0 and DurationWidth in both Recalc and the drag handlers.
        /// </summary>
        public static readonly DependencyProperty DurationWidthProperty;
        public static readonly DependencyProperty CompletedWidthProperty;
        /// <summary>
        /// These flags are derived from the Task in Recalc. IsMilestone is also switched on and off
        /// while the start or finish thumb is dragged.
        /// </summary>
        public static readonly DependencyProperty IsMilestoneProperty;
        public static readonly DependencyProperty IsCompositeProperty;
        public static readonly DependencyProperty IsScheduleErrorProperty;
        public static readonly DependencyProperty IsManualSchedulingProperty;

        /// <summary>
        /// Set from the DataContext in OnDataContextChanged. It has no change callback, so
        /// assigning Task directly neither recalculates coordinates nor subscribes to the task.
        /// </summary>
        public static readonly DependencyProperty TaskProperty;
        /// <summary>
        /// The five string properties hold display text only. UpdateTaskProperty writes them from
        /// the Task, or clears them to empty strings when there is none.
        /// </summary>
        public static readonly DependencyProperty TaskNameProperty;
        public static readonly DependencyProperty TaskStartStringProperty;
        public static readonly DependencyProperty TaskFinishStringProperty;
        public static readonly DependencyProperty TaskDurationStringProperty;
        public static readonly DependencyProperty TaskCompletedStringProperty;

        /// <summary>
        /// Минимальная ширина задачи.
        /// </summary>
        public static readonly DependencyProperty MinCommonTaskWidthProperty;

        /// <summary>
        /// Runs once per type. It registers every dependency property and routed event, then
        /// overrides the default style key. The static readonly event fields declared further down
        /// get their values here, not at their declarations.
        /// </summary>
        static McTaskView()
        {
            // Scale is the only property with a change callback. Swapping the scale therefore
            // recomputes every coordinate and string for the current task.
            ScaleProperty = DependencyProperty.Register(
                "Scale",
                typeof(Scale),
                typeof(McTaskView),
                new PropertyMetadata(null, OnScaleChangedCallback));

            // Defaults to 17.0. The view only stores it and registers no callback.
            RowHeightProperty = DependencyProperty.Register(
                "RowHeight",
                typeof(double),
                typeof(McTaskView),
                new PropertyMetadata(17.0));

            TaskHeightProperty = DependencyProperty.Register(
                "TaskHeight",
                typeof(double),
                typeof(McTaskView),
                new PropertyMetadata(11.0));

            StartProperty = DependencyProperty.Register(
                "Start",
                typeof(double),
                typeof(McTaskView),
                new PropertyMetadata(0.0));

            FinishProperty = DependencyProperty.Register(
                "Finish",
                typeof(double),
                typeof(McTaskView),
                new PropertyMetadata(0.0));

            DurationWidthProperty = DependencyProperty.Register(
                "DurationWidth",
                typeof(double),
                typeof(McTaskView),
                new PropertyMetadata(0.0));

            CompletedWidthProperty = DependencyProperty.Register(
                "CompletedWidth",
                typeof(double),
                typeof(McTaskView),
                new PropertyMetadata(0.0));

            IsMilestoneProperty = DependencyProperty.Register(
                "IsMilestone",
                typeof(bool),
                typeof(McTaskView),
                new PropertyMetadata(false));

            IsCompositeProperty = DependencyProperty.Register(
                "IsComposite",
                typeof(bool),
                typeof(McTaskView),
                new PropertyMetadata(false));

            IsScheduleErrorProperty = DependencyProperty.Register(
                "IsScheduleError",
                typeof(bool),
                typeof(McTaskView),
                new PropertyMetadata(false));

            IsManualSchedulingProperty = DependencyProperty.Register(
                "IsManualScheduling",
                typeof(bool),
                typeof(McTaskView),
                new PropertyMetadata(false));

            // No callback is registered here. Recalc and subscription happen through the
            // DataContext path, not through this property.
            TaskProperty = DependencyProperty.Register(
                "Task",
                typeof(Task),
                typeof(McTaskView),
                new PropertyMetadata(null));

            TaskNameProperty = DependencyProperty.Register(
                "TaskName",
                typeof(string),
                typeof(McTaskView),
                new PropertyMetadata(string.Empty));

            TaskStartStringProperty = DependencyProperty.Register(
                "TaskStartString",
                typeof(string),
                typeof(McTaskView),
                new PropertyMetadata(string.Empty));

            TaskFinishStringProperty = DependencyProperty.Register(
                "TaskFinishString",
                typeof(string),
                typeof(McTaskView),
                new PropertyMetadata(string.Empty));

            TaskDurationStringProperty = DependencyProperty.Register(
                "TaskDurationString",
                typeof(string),
                typeof(McTaskView),
                new PropertyMetadata(string.Empty));

            TaskCompletedStringProperty = DependencyProperty.Register(
                "TaskCompletedString",
                typeof(string),
                typeof(McTaskView),
                new PropertyMetadata(string.Empty));

            // Defaults to 16.0 and has no change callback.
            MinCommonTaskWidthProperty = DependencyProperty.Register(
                "MinCommonTaskWidth",
                typeof(double),
                typeof(McTaskView),
                new PropertyMetadata(16.0));

            // The three location events bubble, so any ancestor can handle them with AddHandler.
            // They carry TaskViewLocationThumbDragChangedArgs, which say which thumb moved and
            // give an old value and a new value.
            LocationThumbDragStartedEvent = EventManager.RegisterRoutedEvent(
                "LocationThumbDragStarted",
                RoutingStrategy.Bubble,
                typeof(TaskViewLocationThumbDragChangedEventHandler),
                typeof(McTaskView));

            LocationThumbDragDeltaEvent = EventManager.RegisterRoutedEvent(
                "LocationThumbDragDelta",
                RoutingStrategy.Bubble,
                typeof(TaskViewLocationThumbDragChangedEventHandler),
                typeof(McTaskView));

            LocationThumbDragCompletedEvent = EventManager.RegisterRoutedEvent(
                "LocationThumbDragCompleted",
                RoutingStrategy.Bubble,
                typeof(TaskViewLocationThumbDragChangedEventHandler),
                typeof(McTaskView));

            // Raised once per completion-thumb drag, on DragCompleted. It carries the final
            // completion fraction as NewValue.
            CompletedChangedEvent = EventManager.RegisterRoutedEvent(
                "CompletedChanged",
                RoutingStrategy.Bubble,
                typeof(TaskViewCompletedChangedEventHandler),
                typeof(McTaskView));

            // The dependence events use plain RoutedEventArgs with no position or thumb type. A
            // handler can tell only which view raised them, not which of the two dependence thumbs
            // was dragged.
            DependenceThumbDragStartedEvent = EventManager.RegisterRoutedEvent(
                "DependenceThumbDragStarted",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(McTaskView));

            DependenceThumbDragDeltaEvent = EventManager.RegisterRoutedEvent(
                "DependenceThumbDragDelta",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(McTaskView));

            DependenceThumbDragCompletedEvent = EventManager.RegisterRoutedEvent(
                "DependenceThumbDragCompleted",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(McTaskView));

            // Makes WPF look up the default style keyed by McTaskView in the theme resources. That
            // style is where the template with the PART_ elements comes from.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(McTaskView), 
                new FrameworkPropertyMetadata(typeof(McTaskView)));
        }

        /// <summary>
        /// Only subscribes to DataContextChanged. Task, Scale and the template may then arrive in
        /// any order, because both OnApplyTemplate and the DataContext handler call Recalc.
        /// </summary>
        public McTaskView()
        {
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Масштаб.
        /// </summary>
        public Scale Scale
        {
            get { return (Scale)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        /// <summary>
        /// Высота строки.
        /// </summary>
        public double RowHeight
        {
            get { return (double)GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }

        /// <summary>
        /// Высота задачи.
        /// </summary>
        public double TaskHeight
        {
            get { return (double)GetValue(TaskHeightProperty); }
            set { SetValue(TaskHeightProperty, value); }
        }

        /// <summary>
        /// The left edge of the bar in RootCanvas coordinates. Recalc sets it, and the start and
        /// position thumbs overwrite it while dragging.
        /// </summary>
        public double Start
        {
            get { return (double)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        /// <summary>
        /// The right edge in RootCanvas coordinates. Recalc sets it, and the finish and position
        /// thumbs overwrite it while dragging.
        /// </summary>
        public double Finish
        {
            get { return (double)GetValue(FinishProperty); }
            set { SetValue(FinishProperty, value); }
        }

        /// <summary>
        /// During start or finish drags it is recomputed as Finish − Start. In Recalc it comes from
        /// Scale.GetWidthTask instead.
        /// </summary>
        public double DurationWidth
        {
            get { return (double)GetValue(DurationWidthProperty); }
            set { SetValue(DurationWidthProperty, value); }
        }

        /// <summary>
        /// In Recalc it equals DurationWidth multiplied by the task's completion fraction. The
        /// completion thumb sets it directly, clamped to the range 0 to DurationWidth.
        /// </summary>
        public double CompletedWidth
        {
            get { return (double)GetValue(CompletedWidthProperty); }
            set { SetValue(CompletedWidthProperty, value); }
        }

        public bool IsMilestone
        {
            get { return (bool)GetValue(IsMilestoneProperty); }
            set { SetValue(IsMilestoneProperty, value); }
        }

        public bool IsComposite
        {
            get { return (bool)GetValue(IsCompositeProperty); }
            set { SetValue(IsCompositeProperty, value); }
        }

        public bool IsScheduleError
        {
            get { return (bool)GetValue(IsScheduleErrorProperty); }
            set { SetValue(IsScheduleErrorProperty, value); }
        }

        public bool IsManualScheduling
        {
            get { return (bool)GetValue(IsManualSchedulingProperty); }
            set { SetValue(IsManualSchedulingProperty, value); }
        }

        /// <summary>
        /// The model object this view draws. Its PropertyChanged event drives Recalc and
        /// UpdateTaskProperty while it is subscribed.
        /// </summary>
        public Task Task
        {
            get { return (Task)GetValue(TaskProperty); }
            set { SetValue(TaskProperty, value); }
        }

        public string TaskName
        {
            get { return (string)GetValue(TaskNameProperty); }
            set { SetValue(TaskNameProperty, value); }
        }

        public string TaskStartString
        {
            get { return (string)GetValue(TaskStartStringProperty); }
            set { SetValue(TaskStartStringProperty, value); }
        }

        public string TaskFinishString
        {
            get { return (string)GetValue(TaskFinishStringProperty); }
            set { SetValue(TaskFinishStringProperty, value); }
        }

        public string TaskDurationString
        {
            get { return (string)GetValue(TaskDurationStringProperty); }
            set { SetValue(TaskDurationStringProperty, value); }
        }

        public string TaskCompletedString
        {
            get { return (string)GetValue(TaskCompletedStringProperty); }
            set { SetValue(TaskCompletedStringProperty, value); }
        }

        /// <summary>
        /// Минимальная ширина задачи.
        /// </summary>
        public double MinCommonTaskWidth
        {
            get { return (double)GetValue(MinCommonTaskWidthProperty); }
            set { SetValue(MinCommonTaskWidthProperty, value); }
        }

        /// <summary>
        /// Called when the template is applied. It finds the parts, attaches their handlers, and
        /// then calls Recalc so coordinates exist even if the DataContext arrived before the
        /// template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If there is no template, the part properties keep their current values and only
            // Recalc runs.
            if (Template != null)
            {
                // RootCanvas is the coordinate reference for every Mouse.GetPosition call in the
                // drag handlers.
                RootCanvas = Template.FindName(PARTRootCanvas, this) as Canvas;

                // The start and end dependence thumbs share the same three drag handlers. That is
                // why the dependence events cannot tell the two apart.
                StartDependenceThumb = Template.FindName(PARTStartDependenceThumb, this) as Thumb;
                if (StartDependenceThumb != null)
                {
                    StartDependenceThumb.DragStarted += DependencyThumb_DragStarted;
                    StartDependenceThumb.DragDelta += DependencyThumb_DragDelta;
                    StartDependenceThumb.DragCompleted += DependencyThumb_DragCompleted;

                    // Hover handlers switch the thumb's opacity between 0 and 1, so a dependence
                    // thumb shows only while the pointer is over it.
                    StartDependenceThumb.MouseLeave += CreateDependenceThumb_MouseLeave;
                    StartDependenceThumb.MouseEnter += CreateDependenceThumb_MouseEnterEvent;
                }

                // Dragging this thumb moves only Start. Finish stays fixed, and the bar length and
                // completed width follow.
                StartMoveThumb = Template.FindName(PARTStartMoveThumb, this) as Thumb;
                if (StartMoveThumb != null)
                {
                    StartMoveThumb.DragStarted += StartThumb_DragStarted;
                    StartMoveThumb.DragDelta += StartThumb_DragDelta;
                    StartMoveThumb.DragCompleted += StartThumb_DragCompleted;
                }

                // Dragging this thumb shifts Start and Finish by the same amount, which moves the
                // whole bar without changing its length.
                PositionMoveThumb = Template.FindName(PARTPositionMoveThumb, this) as Thumb;
                if (PositionMoveThumb != null)
                {
                    PositionMoveThumb.DragStarted += DragAndDropThumb_DragStarted;
                    PositionMoveThumb.DragDelta += DargAndDropThumb_DragDelta;
                    PositionMoveThumb.DragCompleted += DragAndDropThumb_DragCompleted;
                }
                // Dragging this thumb moves only Finish. Start stays fixed.
                EndMoveThumb = Template.FindName(PARTEndMoveThumb, this) as Thumb;
                if (EndMoveThumb != null)
                {
                    EndMoveThumb.DragStarted += FinishThumb_DragStarted;
                    EndMoveThumb.DragDelta += FinishThumb_DragDelta;
                    EndMoveThumb.DragCompleted += FinishThumb_DragCompleted;
                }

                EndDependenceThumb = Template.FindName(PARTEndDependenceThumb, this) as Thumb;
                if (EndDependenceThumb != null)
                {
                    EndDependenceThumb.DragStarted += DependencyThumb_DragStarted;
                    EndDependenceThumb.DragDelta += DependencyThumb_DragDelta;
                    EndDependenceThumb.DragCompleted += DependencyThumb_DragCompleted;

                    EndDependenceThumb.MouseLeave += CreateDependenceThumb_MouseLeave;
                    EndDependenceThumb.MouseEnter += CreateDependenceThumb_MouseEnterEvent;
                }

                // Only DragDelta and DragCompleted are wired for this thumb. No started event is
                // raised for completion drags.
                CompletedMoveThumb = Template.FindName(PARTCompletedMoveThumb, this) as Thumb;
                if (CompletedMoveThumb != null)
                {
                    CompletedMoveThumb.DragDelta += CompletedThumb_DragDelata;
                    CompletedMoveThumb.DragCompleted += CompletedThumb_DragCompleted;
                }
            }

            // Runs even without a template, so the computed properties always match the current
            // Task and Scale after a template change.
            Recalc();
        }

        /// <summary>
        /// Контейнер, в котором создается иконка задачи.
        /// </summary>
        public Canvas RootCanvas { get; private set; }

        /// <summary>
        /// All the thumb properties are set only in OnApplyTemplate. Each stays null when the
        /// template has no part of that name or the part is not a Thumb.
        /// </summary>
        public Thumb StartDependenceThumb { get; private set; }

        public Thumb StartMoveThumb { get; private set; }

        public Thumb PositionMoveThumb { get; private set; }

        public Thumb EndMoveThumb { get; private set; }

        public Thumb EndDependenceThumb { get; private set; }

        public Thumb CompletedMoveThumb { get; private set; }

        /// <summary>
        /// Метод перерасчетов начала, окончания, ширины и завершенности задачи.
        /// </summary>
        private void Recalc()
        {
            // Both a Task and a Scale are needed to place the bar. If either is missing, every
            // computed value is reset to zero or false.
            if (Task != null && Scale != null)
            {
                IsComposite = Task.IsComposite;
                // A task counts as a milestone only when its Start and Finish are exactly equal.
                IsMilestone = Task.Start == Task.Finish;
                IsScheduleError = Task.IsSchedulingError;

                // Scale.DateTimeToDouble maps each date to an x-coordinate in the same space as
                // RootCanvas mouse positions.
                Start = Scale.DateTimeToDouble(Task.Start);
                Finish = Scale.DateTimeToDouble(Task.Finish);
                DurationWidth = Scale.GetWidthTask(Task);
                // Task.Completed is used as a fraction. For example, Completed 0.25 with
                // DurationWidth 80 gives CompletedWidth 20.
                CompletedWidth = DurationWidth * Task.Completed;

                // Only TaskSchedulingType.Manual sets the flag. Every other scheduling type clears
                // it.
                if (Task.SchedulingType == TaskSchedulingType.Manual)
                {
                    IsManualScheduling = true;
                }
                else
                {
                    IsManualScheduling = false;
                }
            }
            else
            {
                // This fallback keeps the bar collapsed at the origin while the view has no task
                // or no scale.
                IsComposite = false;
                IsMilestone = false;
                IsScheduleError = false;

                Start = 0.0;
                Finish = 0.0;
                DurationWidth = 0.0;
                CompletedWidth = 0.0;
                IsManualScheduling = false;
            }
        }

        /// <summary>
        /// Обновление свойств задачи.
        /// </summary>
        private void UpdateTaskProperty()
        {
            // Rebuilds the display strings from the Task. It runs after Recalc in each path that
            // reacts to task, scale or DataContext changes.
            if (Task != null)
            {
                TaskName = Task.Name;
                // The "g" format is the general short date and short time pattern of the current
                // culture.
                TaskStartString = Task.Start.ToString("g");
                TaskFinishString = Task.Finish.ToString("g");
                // The duration text is built by ScheduleDurationHelper.Instance from the duration
                // value together with its DurationType.
                TaskDurationString = ScheduleDurationHelper.Instance.GetDurationString(Task.Duration, Task.DurationType);
                // The "P" format multiplies by 100 and appends the culture's percent symbol. For
                // example, 0.25 is shown as 25.00 % in the invariant culture.
                TaskCompletedString = Task.Completed.ToString("P");
            }
            else
            {
                TaskName = string.Empty;
                TaskStartString = string.Empty;
                TaskFinishString = string.Empty;
                TaskDurationString = string.Empty;
                TaskCompletedString = string.Empty;
            }
        }

        /// <summary>
        /// Подписка на события задачи.
        /// </summary>
        /// <param name="task">задача.</param>
        private void Subscribe(Task task)
        {
            // Paired with Unsubscribe in OnDataContextChanged, so the view listens to at most the
            // task it currently shows.
            if (task != null)
            {
                task.PropertyChanged += TaskPropertyChanged;
            }
        }

        /// <summary>
        /// Отписка от событий задачи.
        /// </summary>
        /// <param name="task">задача.</param>
        private void Unsubscribe(Task task)
        {
            if (task != null)
            {
                task.PropertyChanged -= TaskPropertyChanged;
            }
        }

        /// <summary>
        /// Вызывает событие начала перетаскивания треков задачи.
        /// </summary>
        /// <param name="thumbType">тип изменяемого показателя (начала/окончания).</param>
        /// <param name="oldValue">старое значение данных.</param>
        /// <param name="newValue">новое значение данных.</param>
        private void OnRaiseLocationThumbDragStarted(TaskViewLocationThumbType thumbType, double oldValue, double newValue)
        {
            // Callers at drag start pass 0.0 or 0 as newValue. Only OldValue holds a position in
            // this event.
            TaskViewLocationThumbDragChangedArgs args = new TaskViewLocationThumbDragChangedArgs(LocationThumbDragStartedEvent);
            args.ThumbType = thumbType;
            args.OldValue = oldValue;
            args.NewValue = newValue;
            RaiseEvent(args);
        }

        /// <summary>
        /// Вызывает событие перетаскивания треков задачи.
        /// </summary>
        /// <param name="thumbType">тип перетаскиваемого трека.</param>
        /// <param name="oldValue">положение трека до изменения.</param>
        /// <param name="newValue">положение трека после изменения.</param>
        private void OnRaiseLocationThumbDragDelta(TaskViewLocationThumbType thumbType, double oldValue, double newValue)
        {
            // Raised on every mouse move of a location thumb. OldValue and NewValue are the edge
            // position before and after that single step.
            TaskViewLocationThumbDragChangedArgs args = new TaskViewLocationThumbDragChangedArgs(LocationThumbDragDeltaEvent);
            args.ThumbType = thumbType;
            args.OldValue = oldValue;
            args.NewValue = newValue;

            RaiseEvent(args);
        }

        /// <summary>
        /// Вызывает событие окончания перетаскивание треков задачи.
        /// </summary>
        /// <param name="thumbType">тип изменяемого показателя (начала/окончания).</param>
        /// <param name="oldValue">старое значение данных.</param>
        /// <param name="newValue">новое значение данных.</param>
        private void OnRaiseLocationThumbDragCompleted(TaskViewLocationThumbType thumbType, double oldValue, double newValue)
        {
            // Callers pass 0.0 as oldValue here. NewValue is the final Start or Finish reached by
            // the drag.
            TaskViewLocationThumbDragChangedArgs args = new TaskViewLocationThumbDragChangedArgs(LocationThumbDragCompletedEvent);
            args.ThumbType = thumbType;
            args.OldValue = oldValue;
            args.NewValue = newValue;
            RaiseEvent(args);
        }

        /// <summary>
        /// Вызывает событие изменения завершенности задачи.
        /// </summary>
        /// <param name="oldValue">старое значение показателя завершенности.</param>
        /// <param name="newValue">новое значение показателя завершенности.</param>
        private void OnRaiseCompletedChanged(double oldValue, double newValue)
        {
            // The only caller passes 0 as oldValue. NewValue is a fraction between 0 and 1, not a
            // width.
            TaskViewCompletedChangedArgs args = new TaskViewCompletedChangedArgs(CompletedChangedEvent);
            args.OldValue = oldValue;
            args.NewValue = newValue;

            RaiseEvent(args);
        }

        /// <summary>
        /// Вызывает событие, уведомляющее о начале изменения трека создания зависимости.
        /// </summary>
        private void OnRaiseDependenceThumbDragStarted()
        {
            // The three dependence raisers send argument objects with no extra data. Handlers must
            // find the pointer position themselves if they need it.
            RaiseEvent(new RoutedEventArgs(DependenceThumbDragStartedEvent));
        }
        
        /// <summary>
        /// Вызывает событие, уведомляющее об изменении трека создания зависимости.
        /// </summary>
        private void OnRaiseDependenceThumbDragDelta()
        {
            RaiseEvent(new RoutedEventArgs(DependenceThumbDragDeltaEvent));
        }

        /// <summary>
        /// Вызывает событие, уведомляющее об окончании изменения трека создания зависимости.
        /// </summary>
        private void OnRaiseDependenceThumbDragCompleted()
        {
            RaiseEvent(new RoutedEventArgs(DependenceThumbDragCompletedEvent));
        }

        /// <summary>
        /// Событие, уведомляющее о начале изменения начала или окончания задачи.
        /// </summary>
        public static readonly RoutedEvent LocationThumbDragStartedEvent;

        /// <summary>
        /// Событие, уведомляющее о перетаскивании начала или окончания задачи.
        /// </summary>
        public static readonly RoutedEvent LocationThumbDragDeltaEvent;

        /// <summary>
        /// Событие, уведомляющее о завершении изменения начала или окончания задачи.
        /// </summary>
        public static readonly RoutedEvent LocationThumbDragCompletedEvent;

        /// <summary>
        /// Событие изменения процента завершения задачи.
        /// </summary>
        public static readonly RoutedEvent CompletedChangedEvent;

        /// <summary>
        /// Событие начала создания зависимости.
        /// </summary>
        public static readonly RoutedEvent DependenceThumbDragStartedEvent;

        /// <summary>
        /// Событие изменения зависимости.
        /// </summary>
        public static readonly RoutedEvent DependenceThumbDragDeltaEvent;

        /// <summary>
        /// Событие завершения создания зависимости.
        /// </summary>
        public static readonly RoutedEvent DependenceThumbDragCompletedEvent;

        /// <summary>
        /// _lastDragPointerX holds the pointer x from the previous position-thumb step.
        /// _tempCompleted holds the completion fraction captured when a start or finish drag
        /// begins. _tempIsMilestone holds the IsMilestone value captured at that same moment.
        /// </summary>
        private double _lastDragPointerX;
        private double _tempCompleted;
        private bool _tempIsMilestone;

        /// <summary>
        /// Событие, уведомляющее о начале изменения начала или окончания задачи.
        /// </summary>
        public event TaskViewLocationThumbDragChangedEventHandler LocationThumbDragStarted
        {
            // Each CLR event wrapper forwards to AddHandler and RemoveHandler, so handlers
            // attached here also receive events bubbled from this view.
            add { AddHandler(LocationThumbDragStartedEvent, value); }
            remove { RemoveHandler(LocationThumbDragStartedEvent, value); }
        }

        /// <summary>
        /// Событие, уведомляющее о перетаскивании начала или окончания задачи.
        /// </summary>
        public event TaskViewLocationThumbDragChangedEventHandler LocationThumbDragDelta
        {
            add { AddHandler(LocationThumbDragDeltaEvent, value); }
            remove { RemoveHandler(LocationThumbDragDeltaEvent, value); }
        }

        /// <summary>
        /// Событие, уведомляющее о завершении изменения начала или окончания задачи.
        /// </summary>
        public event TaskViewLocationThumbDragChangedEventHandler LocationThumbDragCompleted
        {
            add { AddHandler(LocationThumbDragCompletedEvent, value); }
            remove { RemoveHandler(LocationThumbDragCompletedEvent, value); }
        }

        /// <summary>
        /// Событие изменения процента завершения задачи.
        /// </summary>
        public event TaskViewCompletedChangedEventHandler CompletedChanged
        {
            add { AddHandler(CompletedChangedEvent, value); }
            remove { RemoveHandler(CompletedChangedEvent, value); }
        }

        /// <summary>
        /// Событие начала создания зависимости.
        /// </summary>
        public event RoutedEventHandler DependenceThumbDragStarted
        {
            add { AddHandler(DependenceThumbDragStartedEvent, value); }
            remove { RemoveHandler(DependenceThumbDragStartedEvent, value); }
        }

        /// <summary>
        /// Событие изменения зависимости.
        /// </summary>
        public event RoutedEventHandler DependenceThumbDragDelta
        {
            add { AddHandler(DependenceThumbDragDeltaEvent, value); }
            remove { RemoveHandler(DependenceThumbDragDeltaEvent, value); }
        }

        /// <summary>
        /// Событие завершения создания зависимости.
        /// </summary>
        public event RoutedEventHandler DependenceThumbDragCompleted
        {
            add { AddHandler(DependenceThumbDragCompletedEvent, value); }
            remove { RemoveHandler(DependenceThumbDragCompletedEvent, value); }
        }

        /// <summary>
        /// Обработчик изменения масштаба.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private static void OnScaleChangedCallback(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback runs only while a Task is set. With no task, a new scale changes
            // nothing until a task arrives. Setting Scale to null with a task present resets all
            // values through Recalc.
            McTaskView view = sender as McTaskView;
            if (view != null && view.Task != null)
            {
                view.Recalc();
                view.UpdateTaskProperty();
            }
        }

        /// <summary>
        /// Обработчик смены контекста данных.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The sender is the view itself, because the constructor subscribes this handler to
            // its own DataContextChanged.
            McTaskView view = sender as McTaskView;
            if (view != null)
            {
                // The old task is taken from e.OldValue, which is the previous DataContext. Its
                // handler is detached so stale tasks no longer trigger Recalc.
                Task oldTask = e.OldValue as Task;
                Unsubscribe(oldTask);

                Task = view.DataContext as Task;

                // A DataContext that is not a Task gives null here. Recalc and UpdateTaskProperty
                // then zero the geometry and clear the strings.
                Task newTask = e.NewValue as Task;
                view.Task = newTask;
                Subscribe(newTask);

                view.Recalc();
                view.UpdateTaskProperty();
            }
        }

        /// <summary>
        /// Обработчик изменения свойств задачи.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="taskChangedEventArgs">аргументы события.</param>
        private void TaskPropertyChanged(object sender, TaskChangedEventArgs taskChangedEventArgs)
        {
            // Any task property change rebuilds both geometry and text. Values changed by an
            // unfinished drag are overwritten if the task raises a change meanwhile.
            Recalc();
            UpdateTaskProperty();
        }

        /// <summary>
        /// Обработчик изменения начала задачи - начала перетаскивания трека.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void StartThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Captures the completion ratio so it can be reapplied to each new width during the
            // drag. For example, CompletedWidth 30 over DurationWidth 120 gives 0.25.
            _tempCompleted = CompletedWidth / DurationWidth; // (!) здесь исключительно DurationWidth, потому что
            _tempIsMilestone = IsMilestone; // CompletedWidth будет включен в DurationWidth

            // The started event reports the current Start as OldValue and 0.0 as NewValue.
            OnRaiseLocationThumbDragStarted(
                TaskViewLocationThumbType.Start,
                Start,
                0.0);
        }

        /// <summary>
        /// Обработчик изменения начала задачи - перетаскивания трека.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void StartThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The pointer is read relative to RootCanvas so its X can be compared directly with
            // Start and Finish.
            Point mousePosition = Mouse.GetPosition(RootCanvas);

            double oldValue = Start;
            
            // Start may not pass Finish. With Finish 200 and the pointer at 230, Start becomes
            // 200, DurationWidth 0, and the bar shows as a milestone.
            if (mousePosition.X > Finish)
            {
                Start = Finish;
                DurationWidth = 0;
                IsMilestone = true;
            }
            else
            {
                // Pointer at 150 with Finish 200 gives Start 150 and DurationWidth 50.
                Start = mousePosition.X;
                DurationWidth = Finish - Start;
                IsMilestone = false;
            }
            
            // Keeps the captured ratio. With _tempCompleted 0.25 and DurationWidth 50,
            // CompletedWidth becomes 12.5.
            CompletedWidth = _tempCompleted * DurationWidth;

            OnRaiseLocationThumbDragDelta(
                TaskViewLocationThumbType.Start,
                oldValue,
                Start);
        }

        /// <summary>
        /// Обработчик изменения начала задачи - окончания перетаскивания трека.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void StartThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // OldValue is 0.0 and NewValue is the final Start, for handlers to act on.
            OnRaiseLocationThumbDragCompleted(
                TaskViewLocationThumbType.Start, 
                0.0, 
                Start);
        }

        /// <summary>
        /// Обработчик изменения окончания задачи - начала перетаскивания трека.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void FinishThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // The same ratio capture as for the start thumb, taken from the bar as it is when the
            // finish drag begins.
            _tempCompleted = CompletedWidth / DurationWidth; // (!) здесь исключительно DurationWidth, потому что
            _tempIsMilestone = IsMilestone; // CompletedWidth будет включен в DurationWidth

            // This call reports Start as OldValue for the finish thumb, with 0.0 as NewValue.
            OnRaiseLocationThumbDragStarted(
                TaskViewLocationThumbType.Finish, 
                Start, 
                0.0);
        }

        /// <summary>
        /// Обработчик изменения окончания задачи - перетаскивания трека.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void FinishThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Point mousePosition = Mouse.GetPosition(RootCanvas);

            double oldValue = Finish;
            
            // Finish may not fall below Start. With Start 100 and the pointer at 80, Finish
            // becomes 100, DurationWidth 0, and the bar is a milestone.
            if (mousePosition.X < Start)
            {
                Finish = Start;
                DurationWidth = 0;
                IsMilestone = true;
            }
            else
            {
                // Pointer at 180 with Start 100 gives DurationWidth 80. With a ratio of 0.25,
                // CompletedWidth becomes 20.
                Finish = mousePosition.X;
                DurationWidth = Finish - Start;
                IsMilestone = false;
            }

            CompletedWidth = _tempCompleted * DurationWidth;

            // Reports the Finish from before this step as OldValue and the new Finish as NewValue.
            OnRaiseLocationThumbDragDelta(
                TaskViewLocationThumbType.Finish,
                oldValue,
                Finish);
        }

        /// <summary>
        /// Обработчик изменения окончания задачи - окончания перетаскивания трека.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void FinishThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // OldValue is 0.0 and NewValue is the final Finish position.
            OnRaiseLocationThumbDragCompleted(
                TaskViewLocationThumbType.Finish, 
                0.0,
                Finish);
        }

        /// <summary>
        /// Обработчик изменения начала и окончания задачи - начала перетаскивания трека.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void DragAndDropThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Records the starting pointer x, so the first DragDelta measures movement from here
            // rather than from the bar's edge.
            Point mousePosition = Mouse.GetPosition(RootCanvas);
            _lastDragPointerX = mousePosition.X;

            // Reports the current Start as OldValue and 0 as NewValue.
            OnRaiseLocationThumbDragStarted(
                TaskViewLocationThumbType.Position, 
                Start, 
                0);
        }

        /// <summary>
        /// Обработчик изменения начала и окончания задачи - перетаскивания трека.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void DargAndDropThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Point mousePosition = Mouse.GetPosition(RootCanvas);
            // The offset is measured from the pointer position of the previous delta, not from
            // where the drag began. _lastDragPointerX is moved forward below, so each step adds only the
            // new movement. For example, pointer positions 100, 104 and 110 give steps of 4 and 6.
            double delta = mousePosition.X - _lastDragPointerX;

            double oldValue = Start;

            // Start and Finish move by the same delta. DurationWidth and CompletedWidth are left
            // unchanged because the bar keeps its length.
            Start += delta;
            Finish += delta;
            // Updated only after the shift is applied, so the next step measures movement from
            // this pointer position.
            _lastDragPointerX = mousePosition.X;

            // Reports Start before and after this step. For example, Start 100 with a delta of 4
            // gives OldValue 100 and NewValue 104.
            OnRaiseLocationThumbDragDelta(
                TaskViewLocationThumbType.Position, 
                oldValue, 
                Start);
        }

        /// <summary>
        /// Обработчик изменения начала и окончания задачи - окончания перетаскивания трека.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void DragAndDropThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Reports 0 as OldValue and the final Start as NewValue. Finish has moved by the same
            // total amount.
            OnRaiseLocationThumbDragCompleted(
                TaskViewLocationThumbType.Position, 
                0, 
                Start);
        }

        /// <summary>
        /// Обработчик перетаскивания трека завершенности задачи - перетаскивания трека завершенности задачи.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void CompletedThumb_DragDelata(object sender, DragDeltaEventArgs e)
        {
            // The completion width is measured from the bar's left edge, using the pointer in
            // RootCanvas coordinates.
            Point mousePoint = Mouse.GetPosition(RootCanvas);

            double width = mousePoint.X - Start;

            // Clamps to the bar. With Start 100 and DurationWidth 80, pointer 90 gives 0, pointer
            // 200 gives 80, and pointer 130 gives 30. No event is raised during the drag.
            if (width < 0)
            {
                CompletedWidth = 0;
                return;
            }

            if (width > DurationWidth)
            {
                CompletedWidth = DurationWidth;
                return;
            }

            CompletedWidth = width;
        }

        /// <summary>
        /// Обработчик изменения завершенности задачи - окончания перетаскивания трека.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void CompletedThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Converts the final width back to a fraction. For example, 30 over 80 gives 0.375.
            // This value is reported as NewValue, with 0 as OldValue.
            OnRaiseCompletedChanged(0, CompletedWidth / DurationWidth);
        }

        /// <summary>
        /// Обработчик начала изменения зависимости задачи.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void DependencyThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Forwards the thumb drag start as DependenceThumbDragStarted, without position data.
            OnRaiseDependenceThumbDragStarted();
        }

        /// <summary>
        /// Обработчик изменения зависимости задачи.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void DependencyThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Raised on each mouse move of either dependence thumb.
            OnRaiseDependenceThumbDragDelta();
        }

        /// <summary>
        /// Обработчик окончания изменения зависимости задачи.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void DependencyThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Marks the end of a dependence drag. Handlers get only the source view.
            OnRaiseDependenceThumbDragCompleted();
        }

        /// <summary>
        /// Обработчик наведения мыши на трек создания зависимости.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void CreateDependenceThumb_MouseEnterEvent(object sender, MouseEventArgs e)
        {
            // Makes the hovered dependence thumb fully visible. The sender check ignores sources
            // that are not thumbs.
            if (sender is Thumb thumb)
            {
                thumb.Opacity = 1.0;
            }
        }

        /// <summary>
        /// Обработчик ухода мыши с трека создания зависимости.
        /// </summary>
        /// <param name="sender">источник события.</param>
        /// <param name="e">аргументы события.</param>
        private void CreateDependenceThumb_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hides the thumb again by setting its opacity to 0. In WPF, an element with zero
            // opacity still takes hit tests, so the thumb can still be found and dragged.
            if (sender is Thumb thumb)
            {
                thumb.Opacity = 0.0;
            }
        }
    }
}
