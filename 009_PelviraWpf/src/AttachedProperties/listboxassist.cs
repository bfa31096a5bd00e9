/*
 * Keeps a ListBox's selected item scrolled into view while the ScrollToSelectedItem attached
 * property is true. It scrolls when the property is enabled, whenever the selection changes and
 * each time the list loads. Values set on anything other than a ListBox are ignored.
 */
using Pelvira;
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.AttachedProperties
{
    public static class ListBoxAssist
    {

        public static readonly DependencyProperty ScrollToSelectedItemProperty =
            DependencyProperty.RegisterAttached("ScrollToSelectedItem",
               typeof(bool), typeof(ListBoxAssist),
               new FrameworkPropertyMetadata(
                 false,
                 ScrollToSelectedItem_Changed));

        public static void SetScrollToSelectedItem(DependencyObject element, bool value)
        {
            element.SetValue(ScrollToSelectedItemProperty, value);
        }

        public static bool GetScrollToSelectedItem(DependencyObject element)
        {
            return (bool)element.GetValue(ScrollToSelectedItemProperty);
        }

        private static void ScrollToSelectedItem_Changed(DependencyObject target,
                    DependencyPropertyChangedEventArgs e)
        {
            var listBox = target as ListBox;
            if (listBox == null) return;

            var enabled = false;
            // A new value that is not a bool counts as disabled.
            if (e.NewValue is bool == true)
            {
                enabled = (bool)e.NewValue;
            }

            if (enabled == true)
            {
                // With virtualization off, item containers are generated for all items; disabling
                // the property later only detaches handlers and leaves this false.
                listBox.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, false);
                listBox.SelectionChanged += ListView_SelectionChanged;
                listBox.Loaded += ListBox_Loaded;
                // Scrolls at once so an existing selection is shown without waiting for a change.
                ScrollIntoView(listBox);
            }
            else
            {
                listBox.SelectionChanged -= ListView_SelectionChanged;
                listBox.Loaded -= ListBox_Loaded;
            }
        }

        private static void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox == null) return;

            ScrollIntoView(listBox);
        }
        private static void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox == null) return;
            
            // Scrolls on load only while the property is still true.
            if ((bool)listBox.GetValue(ListBoxAssist.ScrollToSelectedItemProperty) == true)
            {
                ScrollIntoView(listBox);
            }
        }

        private static void ScrollIntoView(ListBox listBox)
        {
            if (listBox == null) return;
            // Passes SelectedItem as it stands, which is null when nothing is selected.
            listBox.ScrollIntoView(listBox.SelectedItem);
        }

    }
}
