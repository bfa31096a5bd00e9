using System;
using System.Windows;
using System.Windows.Interop;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>The calendars of the schedule: choose one, add one from the defaults, remove one, edit its weeks and days.</summary>
    public partial class McCalendarsDialogView : Window
    {
        public McCalendarsDialogView(IntPtr handle, McCalendarsDialogViewModel model)
        {
            InitializeComponent();
            new WindowInteropHelper(this).Owner = handle;
            DataContext = model;
        }

        private void OkButton(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
