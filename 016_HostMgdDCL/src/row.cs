using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace HostMgd.DCL
{
    /// <summary>
    /// Horizontal cluster; differs from radio_row only in not binding IsTabStop.
    /// </summary>
    public class row : cluster
    {
        public row()
        {
            ItemsPanel = Templates.ItemsPanelTemplate(
                System.Windows.Controls.Orientation.Horizontal);
        }

        /// <summary>
        /// Caption for the row, empty by default.
        /// </summary>
        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }

        // Using a DependencyProperty as the backing store for label.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty labelProperty = DependencyProperty.Register(
            "label",
            typeof(string),
            typeof(row), new UIPropertyMetadata(""));
    }
}
