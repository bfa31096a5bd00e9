/*
 * Defines a DCL radio button and a vertical radio column. radio_button wraps the RadioButton from
 * its template, starts with tile value "0", and fires its tile action on each click. It binds its
 * group_name to the group_name of the nearest enclosing cluster, so buttons under one cluster
 * share a group name. RadioPool hands out increasing group numbers as strings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace HostMgd.DCL
{
    /// <summary>
    /// The counter is shared process-wide; Generate returns "0" on its first call, then "1", "2"
    /// and so on.
    /// </summary>
    public static class RadioPool
    {
        private static int current;

        static RadioPool()
        {
            current = 0;
        }

        public static string Generate()
        {
            int groupNumber = current++;
            return groupNumber.ToString();
        }
    }

    public class radio_button : tile
    {
        public static readonly System.Windows.DependencyProperty is_tab_stopProperty =
        System.Windows.DependencyProperty.Register("is_tab_stop", typeof(bool), typeof(radio_button),
            new System.Windows.UIPropertyMetadata(true));

        public static readonly System.Windows.DependencyProperty labelProperty =
            System.Windows.DependencyProperty.Register("label", typeof(string), typeof(radio_button),
                new System.Windows.UIPropertyMetadata(""));

        public static readonly System.Windows.DependencyProperty group_nameProperty =
            System.Windows.DependencyProperty.Register("group_name", typeof(string), typeof(radio_button),
                new System.Windows.UIPropertyMetadata(""));

        static radio_button()
        {
            tile.fixed_heightProperty.OverrideMetadata(typeof(radio_button),
                new System.Windows.UIPropertyMetadata(true));
            tile.heightProperty.OverrideMetadata(typeof(radio_button),
                new System.Windows.UIPropertyMetadata(3.0));

        }

        public radio_button()
        {
            Content = Templates.CreateFromTemplate<RadioButton>("radio_button");
            (Content as RadioButton).Click += new RoutedEventHandler(radio_button_Click);
            SetTile("0");
            // FindAncestor at level 1 takes group_name from the closest cluster above this button
            // in the element tree; with no such ancestor, the binding has no source and group_name
            // keeps its "" default.
            SetBinding(group_nameProperty,
                new Binding() { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(cluster), 1), Path = new PropertyPath("group_name"), Mode = BindingMode.Default });
        }

        /// <summary>
        /// Every click marks the change as user-made and fires the action, including a click on a
        /// button that is already checked.
        /// </summary>
        void radio_button_Click(object sender, RoutedEventArgs e)
        {
            bUserChanging = true;
            fireActionTile();
        }

        public bool is_tab_stop
        {
            get { return (bool)GetValue(is_tab_stopProperty); }
            set { SetValue(is_tab_stopProperty, value); }
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }

        public string group_name
        {
            get { return (string)GetValue(group_nameProperty); }
            set { SetValue(group_nameProperty, value); }
        }
    }

    public class radio_column : cluster
    {
        public static readonly System.Windows.DependencyProperty labelProperty =
        System.Windows.DependencyProperty.Register("label", typeof(string), typeof(radio_column),
            new System.Windows.UIPropertyMetadata(""));

        /// <summary>
        /// IsTabStop follows the is_tab_stop property in both directions, and children are laid out
        /// in a vertical items panel.
        /// </summary>
        public radio_column()
        {
            SetBinding(IsTabStopProperty, new Binding() { Source = this, Path = new PropertyPath("is_tab_stop"), Mode = BindingMode.TwoWay });
            ItemsPanel = Templates.ItemsPanelTemplate(
                System.Windows.Controls.Orientation.Vertical);
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }
    }
}
