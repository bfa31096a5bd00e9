using System.Windows;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    ///     Event arguments when selected element
    /// </summary>
    public class SplitItemSelectedEventArgs : RoutedEventArgs
    {
        /// <summary>Получает или задает признак необходимости исполнения предыдущей команды.</summary>
        /// <remarks remarks="Gets or sets the flag, you need to execute the previous command." />
        public bool NeedExecute { get; set; }
    }
}

namespace Pelvira.Wpf.Controls
{
    /// <summary>Handler of the SplitItemSelected routed event.</summary>
    public delegate void SplitItemSelectedEventHandler(object sender, SplitItemSelectedEventArgs e);
}
