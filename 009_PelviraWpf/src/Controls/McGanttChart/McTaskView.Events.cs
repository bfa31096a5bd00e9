namespace Pelvira.Wpf.Controls.McGanttChart
{
    using System.Windows;


    /// <summary>
    /// Класс аргументов события изменения начала или окончания задачи.
    /// </summary>
    public class TaskViewLocationThumbDragChangedArgs : RoutedEventArgs
    {
        /// <summary>
        /// This carries the routed event it is raised for. One argument type serves the started,
        /// delta and completed location events.
        /// </summary>
        public TaskViewLocationThumbDragChangedArgs(RoutedEvent e)
            : base(e)
        {
        }

        /// <summary>
        /// тип перетаскиваемого трека.
        /// </summary>
        public TaskViewLocationThumbType ThumbType { get; set; }

        /// <summary>
        /// старое положение трека.
        /// </summary>
        public double OldValue { get; set; }

        /// <summary>
        /// новое положение трека.
        /// </summary>
        public double NewValue { get; set; }
    }

    /// <summary>
    /// Делегат события изменения начала или окончания задачи.
    /// </summary>
    /// <param name="sender">источник события.</param>
    /// <param name="e">аргументы события.</param>
    public delegate void TaskViewLocationThumbDragChangedEventHandler(object sender, TaskViewLocationThumbDragChangedArgs e);

    /// <summary>
    /// Класс аргунентов события изменения процента завершения задачи.
    /// </summary>
    public class TaskViewCompletedChangedArgs : RoutedEventArgs
    {
        /// <summary>
        /// The values are fractions of the bar's width, from 0 to 1, not percentages.
        /// </summary>
        public TaskViewCompletedChangedArgs(RoutedEvent e)
            : base(e)
        {
        }

        /// <summary>
        /// старое значение процента завершения.
        /// </summary>
        public double OldValue { get; set; }

        /// <summary>
        /// новое значение процента завершения.
        /// </summary>
        public double NewValue { get; set; }
    }

    /// <summary>
    /// Делегат события изменения процента завершения задачи.
    /// </summary>
    /// <param name="sender">источник события.</param>
    /// <param name="e">аргументы события.</param>
    public delegate void TaskViewCompletedChangedEventHandler(object sender, TaskViewCompletedChangedArgs e);

    /// <summary>
    /// Тип расположения треков изменения начала и окончания задачи.
    /// </summary>
    public enum TaskViewLocationThumbType
    {
        /// <summary>
        /// Start and Finish are the two end thumbs. Position is the thumb that moves the whole bar,
        /// and for it the reported values are start positions.
        /// </summary>
        Start, // Начало
        Position, // Ползунок перемещения
        Finish // Окончание
    }
}
