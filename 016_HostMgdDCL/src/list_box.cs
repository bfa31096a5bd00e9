/*
 * Wraps a WPF ListBox, the second child of the "list_box" template Grid, as a DCL list tile. Its
 * value is a space-separated string of selected zero-based indices. The items collection is bound
 * to the list string through ListItemsConverter, while Add fills items one string at a time under
 * the mode and index a caller sets first. Preview key and mouse handlers set reason first: 1 for a
 * selection, and 4 for a double click or for Enter when allow_accept is off. fireActionTile runs
 * later, on key-up or mouse-up. m_selIndex, captured on key-down, suppresses the action when a key
 * leaves the selection unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace HostMgd.DCL
{
    public class list_box : tile, IListTile
    {
        public static readonly System.Windows.DependencyProperty is_tab_stopProperty =
        System.Windows.DependencyProperty.Register("is_tab_stop", typeof(bool), typeof(list_box),
            new System.Windows.UIPropertyMetadata(true));

        public static readonly System.Windows.DependencyProperty labelProperty =
            System.Windows.DependencyProperty.Register("label", typeof(string), typeof(list_box),
                new System.Windows.UIPropertyMetadata(""));

        public static readonly System.Windows.DependencyProperty itemsProperty =
            System.Windows.DependencyProperty.Register("items", typeof(ItemPresenterList), typeof(list_box),
                new System.Windows.UIPropertyMetadata(new ItemPresenterList()));

        public static readonly System.Windows.DependencyProperty listProperty =
            System.Windows.DependencyProperty.Register("list", typeof(string), typeof(list_box),
                new System.Windows.UIPropertyMetadata(""));

        public static readonly System.Windows.DependencyProperty tabsProperty =
            System.Windows.DependencyProperty.Register("tabs", typeof(string), typeof(list_box),
                new System.Windows.UIPropertyMetadata(""));

        public static readonly System.Windows.DependencyProperty allow_acceptProperty =
        System.Windows.DependencyProperty.Register("allow_accept", typeof(bool), typeof(list_box),
            new System.Windows.UIPropertyMetadata(false));

        public static readonly System.Windows.DependencyProperty multiple_selectProperty =
        System.Windows.DependencyProperty.Register("multiple_select", typeof(bool), typeof(list_box),
            new System.Windows.UIPropertyMetadata(false));

        public static readonly System.Windows.DependencyProperty fixed_width_fontProperty =
        System.Windows.DependencyProperty.Register("fixed_width_font", typeof(bool), typeof(list_box),
            new System.Windows.UIPropertyMetadata(false));

        /// <summary>
        /// Overrides the inherited width and height defaults to 10.0 for list_box only.
        /// </summary>
        static list_box()
        {
            tile.widthProperty.OverrideMetadata(typeof(list_box),
                new System.Windows.UIPropertyMetadata(10.0));

            tile.heightProperty.OverrideMetadata(typeof(list_box),
                new System.Windows.UIPropertyMetadata(10.0));
        }

        public list_box()
        {
            Content = Templates.CreateFromTemplate<Grid>("list_box");
            (((Content as Grid).Children[1] as ListBox) as ListBox).PreviewKeyUp +=
                new KeyEventHandler(OnPreviewKeyUp);
            (((Content as Grid).Children[1] as ListBox) as ListBox).PreviewKeyDown +=
                new KeyEventHandler(OnPreviewKeyDown);
            (((Content as Grid).Children[1] as ListBox) as ListBox).PreviewMouseUp +=
                new MouseButtonEventHandler(OnPreviewMouseUp);
            (((Content as Grid).Children[1] as ListBox) as ListBox).PreviewMouseDown +=
                new MouseButtonEventHandler(OnPreviewMouseDown);
            // items is bound to this instance's own list property in TwoWay mode, with
            // ListItemsConverter translating between the string and the item collection.
            SetBinding(itemsProperty, new Binding() { Source = this, Path = new PropertyPath("list"), Mode = BindingMode.TwoWay, Converter = new ListItemsConverter() });
            // -1 stands for no recorded selection.
            m_selIndex = -1;
        }

        /// <summary>
        /// Runs after OnPreviewKeyDown stored the selection; if the key did not move it, nothing
        /// fires. Otherwise the navigation keys and Enter fire the tile action, and Enter is also
        /// marked handled here when allow_accept is off.
        /// </summary>
        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (m_selIndex == (sender as ListBox).SelectedIndex)
                return;
            if (e.Key == Key.Enter || e.Key == Key.Up ||
                    e.Key == Key.Down || e.Key == Key.PageUp ||
                    e.Key == Key.PageDown || e.Key == Key.Home || e.Key == Key.End)
            {
                bUserChanging = true;
                fireActionTile();
                if (e.Key == Key.Enter && !allow_accept)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Enter without allow_accept is marked handled so the ListBox never acts on it, and
        /// m_selIndex is left untouched. Every other key records reason 1 and stores the selection
        /// as it stands before the key takes effect.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && !allow_accept)
            {
                reason = 4;     // CHD_DBLCLICKED
                e.Handled = true;
                return;
            }
            reason = 1;     // CHD_SELECTED            
            m_selIndex = (sender as ListBox).SelectedIndex;
        }

        /// <summary>
        /// Fires the action only when the release lands inside a list item, not elsewhere in the
        /// ListBox.
        /// </summary>
        private void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ItemsControl.ContainerFromElement(sender as ItemsControl, e.OriginalSource as DependencyObject)
                is ListBoxItem)
            {
                bUserChanging = true;
                fireActionTile();
            }
        }

        /// <summary>
        /// Only sets reason for presses on an item; the action itself fires on mouse-up. On a
        /// double click with allow_accept set and an item selected, a synthetic Enter key-down is
        /// pushed through InputManager to the current keyboard source.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ItemsControl.ContainerFromElement(sender as ItemsControl, e.OriginalSource as DependencyObject)
                is ListBoxItem)
            {
                if (e.ClickCount > 1)
                {
                    reason = 4;     // CHD_DBLCLICKED
                    m_selIndex = (sender as ListBox).SelectedIndex;
                    if (allow_accept && m_selIndex >= 0)
                    {
                        KeyEventArgs eArg = new KeyEventArgs(Keyboard.PrimaryDevice,
                            Keyboard.PrimaryDevice.ActiveSource, 0, System.Windows.Input.Key.Enter);
                        eArg.RoutedEvent = Keyboard.KeyDownEvent;
                        InputManager.Current.ProcessInput(eArg);
                    }
                }
                else
                {
                    reason = 1;     // CHD_SELECTED
                }
            }
        }

        /// <summary>
        /// Reports MinHeight as the desired height whatever the content asks for, so the item count
        /// does not drive the measured height.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            Size newSize = base.MeasureOverride(constraint);
            newSize.Height = MinHeight;
            return newSize;
        }

        /// <summary>
        /// Writes the arranged height back into the Height property after each arrange pass.
        /// </summary>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds)
        {
            System.Windows.Size finalSize = base.ArrangeOverride(arrangeBounds);
            Height = finalSize.Height;
            return finalSize;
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

        public ItemPresenterList items
        {
            get { return (ItemPresenterList)GetValue(itemsProperty); }
            set { SetValue(itemsProperty, value); }
        }

        public string list
        {
            get { return (string)GetValue(listProperty); }
            set { SetValue(listProperty, value); }
        }

        public string tabs
        {
            get { return (string)GetValue(tabsProperty); }
            set { SetValue(tabsProperty, value); }
        }

        public bool allow_accept
        {
            get { return (bool)GetValue(allow_acceptProperty); }
            set { SetValue(allow_acceptProperty, value); }
        }

        public bool multiple_select
        {
            get { return (bool)GetValue(multiple_selectProperty); }
            set { SetValue(multiple_selectProperty, value); }
        }

        public bool fixed_width_font
        {
            get { return (bool)GetValue(fixed_width_fontProperty); }
            set { SetValue(fixed_width_fontProperty, value); }
        }

        /// <summary>
        /// Rebuilds value from the current selection. With items 0 to 3 and items 1 and 3 selected,
        /// the result is "1 3"; with nothing selected, it is an empty string.
        /// </summary>
        public override string GetTile()
        {
            StringBuilder sb = new StringBuilder();
            int n = 0;
            foreach (ItemPresenter o in items)
            {
                if (o.IsSelected)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" ");
                    }
                    sb.Append(n);
                }
                ++n;
            }
            value = sb.ToString();
            return value;
        }

        /// <summary>
        /// Selects each item whose index appears in the space-separated list, e.g. "0 2". Items not
        /// listed keep their current selection state. Tokens are compared as text, so "02" or "-1"
        /// select nothing, and a null newValue throws at Split.
        /// </summary>
        public override void SetTile(string newValue)
        {
            value = newValue;
            string[] list = value.Split(new string[] { " " },
                 StringSplitOptions.RemoveEmptyEntries);
            int n = 0;
            foreach (ItemPresenter o in items)
            {
                if (list.Contains(n.ToString()))
                {
                    o.IsSelected = true;
                }
                ++n;
            }
        }

        /// <summary>
        /// Empties items; mode and index keep their values.
        /// </summary>
        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// In mode 1 the item at index is replaced, or a new item is appended when index equals the
        /// count. Index then advances by one even when it was out of range and nothing was added.
        /// Example: with 3 items and index 1, the call replaces item 1 and leaves index at 2. Any
        /// other mode appends at the end.
        /// </summary>
        public void Add(string newValue)
        {
            if (m_mode == 1) // append
            {
                if (m_index >= 0 && m_index < items.Count)
                {
                    items.RemoveAt(m_index);
                    items.Insert(m_index, new ItemPresenter(newValue, false));
                }
                else if (m_index == items.Count)
                {
                    items.Add(new ItemPresenter(newValue, false));
                }
                ++m_index;
            }
            else             // 0==clear; 2==attribute
            {
                items.Add(new ItemPresenter(newValue, false));
            }
        }

        /// <summary>
        /// Set through mode and index before a run of Add calls; m_index is the next slot a mode 1
        /// Add writes.
        /// </summary>
        private int m_mode;
        private int m_index;
        /// <summary>
        /// Selection seen at the last key-down or double click, compared against the ListBox's
        /// selection on key-up.
        /// </summary>
        private int m_selIndex;
        public int mode { get { return m_mode; } set { m_mode = value; } }
        public int index { get { return m_index; } set { m_index = value; } }
    }
}
