/*
 * Wraps a WPF ComboBox, the second child of the "popup_list" template Grid, as a DCL list tile.
 * Its items are a StringList bound to the list string through ListConverter. Preview key-up and
 * mouse-up handlers select the item under the event source when one is found, set bUserChanging,
 * and then call fireActionTile. Add and Clear fill items under the same mode and index rules as
 * list_box, using plain strings instead of ItemPresenter objects.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Linq;

namespace HostMgd.DCL
{
    public class popup_list : tile, IListTile
    {
        public static readonly System.Windows.DependencyProperty labelProperty =
        System.Windows.DependencyProperty.Register("label", typeof(string), typeof(popup_list),
            new System.Windows.UIPropertyMetadata(""));

        public static readonly System.Windows.DependencyProperty is_tab_stopProperty =
        System.Windows.DependencyProperty.Register("is_tab_stop", typeof(bool), typeof(popup_list),
            new System.Windows.UIPropertyMetadata(true));

        public static readonly System.Windows.DependencyProperty itemsProperty =
            System.Windows.DependencyProperty.Register("items", typeof(StringList), typeof(popup_list),
                new System.Windows.UIPropertyMetadata(new StringList()));

        public static readonly System.Windows.DependencyProperty listProperty =
            System.Windows.DependencyProperty.Register("list", typeof(string), typeof(popup_list),
                new System.Windows.UIPropertyMetadata(""));

        public static readonly System.Windows.DependencyProperty allow_acceptProperty =
        System.Windows.DependencyProperty.Register("allow_accept", typeof(bool), typeof(popup_list),
            new System.Windows.UIPropertyMetadata(false));

        public static readonly System.Windows.DependencyProperty fixed_width_fontProperty =
        System.Windows.DependencyProperty.Register("fixed_width_font", typeof(bool), typeof(popup_list),
            new System.Windows.UIPropertyMetadata(false));

        public static readonly System.Windows.DependencyProperty edit_widthProperty =
        System.Windows.DependencyProperty.Register("edit_width", typeof(int), typeof(popup_list),
                new System.Windows.UIPropertyMetadata(0));

        /// <summary>
        /// Popup lists keep a fixed height, with a default height of 3.0.
        /// </summary>
        static popup_list()
        {
            tile.fixed_heightProperty.OverrideMetadata(typeof(popup_list),
                new System.Windows.UIPropertyMetadata(true));
            tile.heightProperty.OverrideMetadata(typeof(popup_list),
                new System.Windows.UIPropertyMetadata(3.0));

        }

        public popup_list()
        {
            Content = Templates.CreateFromTemplate<Grid>("popup_list");
            (((Content as Grid).Children[1] as ComboBox) as ComboBox).PreviewKeyUp +=
                new KeyEventHandler(OnPreviewKeyUp);
            (((Content as Grid).Children[1] as ComboBox) as ComboBox).PreviewMouseUp +=
                new MouseButtonEventHandler(OnPreviewMouseUp);
            SetBinding(itemsProperty, new Binding() { Source = this, Path = new PropertyPath("list"), Mode = BindingMode.TwoWay, Converter = new ListConverter() });
            // Starts with bUserChanging cleared; each handler sets it just before firing an
            // action.
            bUserChanging = false;
        }

        /// <summary>
        /// Unlike list_box, this fires on every release of a navigation key or Enter, with no check
        /// that the selection changed. When the drop-down is open, an item containing the key's
        /// source is selected first. Enter is then marked handled if allow_accept is off.
        /// </summary>
        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Up ||
                    e.Key == Key.Down || e.Key == Key.PageUp ||
                    e.Key == Key.PageDown || e.Key == Key.Home || e.Key == Key.End)
            {
                if ((sender as ComboBox).IsDropDownOpen)
                {
                    ComboBoxItem cboItem = ItemsControl.ContainerFromElement(sender as ComboBox,
                        e.OriginalSource as DependencyObject) as ComboBoxItem;
                    // The index is found by looking up the item's content in Items, so duplicate
                    // strings resolve to the first match.
                    if (cboItem != null)
                    {
                        (sender as ComboBox).SelectedIndex = (sender as ComboBox).Items.IndexOf(
                            (cboItem as ComboBoxItem).Content);
                    }
                }
                bUserChanging = true;
                fireActionTile();
                if (e.Key == Key.Enter && !allow_accept)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Acts only when the button is released over a drop-down item; the same first-match
        /// IndexOf lookup picks the index before the action fires.
        /// </summary>
        private void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ComboBoxItem cboItem = ItemsControl.ContainerFromElement(sender as ComboBox,
                e.OriginalSource as DependencyObject) as ComboBoxItem;
            if (cboItem != null)
            {
                bUserChanging = true;
                (sender as ComboBox).SelectedIndex = (sender as ComboBox).Items.IndexOf(
                    (cboItem as ComboBoxItem).Content);
                fireActionTile();
            }
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }

        public bool is_tab_stop
        {
            get { return (bool)GetValue(is_tab_stopProperty); }
            set { SetValue(is_tab_stopProperty, value); }
        }

        public StringList items
        {
            get { return (StringList)GetValue(itemsProperty); }
            set { SetValue(itemsProperty, value); }
        }

        public string list
        {
            get { return (string)GetValue(listProperty); }
            set { SetValue(listProperty, value); }
        }

        public bool allow_accept
        {
            get { return (bool)GetValue(allow_acceptProperty); }
            set { SetValue(allow_acceptProperty, value); }
        }

        public bool fixed_width_font
        {
            get { return (bool)GetValue(fixed_width_fontProperty); }
            set { SetValue(fixed_width_fontProperty, value); }
        }

        public int edit_width
        {
            get { return (int)GetValue(edit_widthProperty); }
            set { SetValue(edit_widthProperty, value); }
        }
        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// Same rules as list_box.Add: mode 1 overwrites or appends at index and always advances
        /// it. Example: with items a and b and index 2, Add("c") appends c and index becomes 3.
        /// Other modes append at the end.
        /// </summary>
        public void Add(string newValue)
        {
            if (m_mode == 1) // append
            {
                if (m_index >= 0 && m_index < items.Count)
                {
                    items.RemoveAt(m_index);
                    items.Insert(m_index, newValue);
                }
                else if (m_index == items.Count)
                {
                    items.Add(newValue);
                }
                ++m_index;
            }
            else             // 0==clear; 2==attribute
            {
                items.Add(newValue);
            }
        }

        /// <summary>
        /// Set by the caller before Add; m_index advances with each mode 1 Add.
        /// </summary>
        private int m_mode;
        private int m_index;
        public int mode { get { return m_mode; } set { m_mode = value; } }
        public int index { get { return m_index; } set { m_index = value; } }
    }
}
