/*
 * A horizontal group tile that inherits cluster behaviour, lays out its children in a
 * DistributedPanel and adds a label property.
 */
using System.Windows;
using System.Windows.Data;

namespace HostMgd.DCL
{
    public class radio_row : cluster
    {
        public radio_row()
        {
            // This is a OneWay binding from the source path is_tab_stop on this instance, so
            // IsTabStop follows that source and is never written back.
            SetBinding(IsTabStopProperty, new Binding()
            {
                Source=this,
                Path = new PropertyPath("is_tab_stop"),
                Mode = BindingMode.OneWay
            });

            ItemsPanel = Templates.ItemsPanelTemplate(
                System.Windows.Controls.Orientation.Horizontal);
        }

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
            typeof(radio_row), new UIPropertyMetadata(""));
    }
}
