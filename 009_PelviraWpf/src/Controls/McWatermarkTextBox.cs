/*
 * A TextBox that adds a WatermarkText property and drives an autocomplete popup taken from its
 * template, the AutoCompletePopup part that holds a Selector named AutoCompleteWordHost. Each text
 * change filters that list by prefix and opens or closes the popup. While the popup is open, Up
 * and Down move the current item, Enter copies it into the text and Escape closes the popup. A
 * preview mouse handler copies a clicked item into the text the same way. The shared
 * m_bSelectCurrentOnDown flag makes the first arrow press after a text change start from an end of
 * the list. A Win32 hook answers WM_GETDLGCODE so that the host window passes arrows and
 * characters to the control.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace Pelvira.Wpf.Controls
{
    public class McWatermarkTextBox : TextBox
    {
        /// <summary>
        /// Set true on every text change and cleared by the first Up or Down after it, so that
        /// press jumps to the last or first item instead of stepping from a stale current position.
        /// </summary>
        private bool m_bSelectCurrentOnDown;
        public McWatermarkTextBox()
            : base()
        {
            // The hook is added on Loaded because the presentation source only exists once the
            // control is in a visual tree.
            this.Loaded += (sender, e) =>
            {
                HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
                if (source != null)
                    source.AddHook(new HwndSourceHook(ChildHwndSourceHook));
                Popup popup = (Popup)GetTemplateChild("AutoCompletePopup");
                if (popup != null)
                {
                    Selector selector = (Selector)popup.FindName("AutoCompleteWordHost");
                    if (selector != null)
                    {
                        // Removing before adding leaves this path with at most one subscription,
                        // even when Loaded fires again or OnApplyTemplate has already attached the
                        // handler.
                        selector.PreviewMouseLeftButtonDown -= OnListPreviewLBDown;
                        selector.PreviewMouseLeftButtonDown += OnListPreviewLBDown;
                    }
                }
            };
            this.TextChanged += OnTextChanged;
            this.PreviewKeyDown += OnPreviewKeyDown;
            this.Unloaded += McWatermarkTextBox_Unloaded;
        }
        /// <summary>
        /// Detaches the list click handler when the control leaves the tree. The next Loaded
        /// attaches it again.
        /// </summary>
        void McWatermarkTextBox_Unloaded(object sender, RoutedEventArgs e)
        {

            Popup popup = (Popup)GetTemplateChild("AutoCompletePopup");
            if (popup != null)
            {
                Selector selector = (Selector)popup.FindName("AutoCompleteWordHost");
                if (selector != null)
                {
                    selector.PreviewMouseLeftButtonDown -= OnListPreviewLBDown;
                }
            }
        }
        ~McWatermarkTextBox()
        {
            this.TextChanged -= OnTextChanged;
            this.PreviewKeyDown -= OnPreviewKeyDown;
            this.Unloaded -= McWatermarkTextBox_Unloaded;
        }
        /// <summary>
        /// Win32 dialog-code flags. The hook returns WANTARROWS, HASSETSEL and WANTCHARS combined,
        /// which is 0x89.
        /// </summary>
        const uint DLGC_WANTARROWS = 0x1;
        const uint DLGC_WANTTAB = 0x2;
        const uint DLGC_WANTALLKEYS = 0x4;
        const uint DLGC_HASSETSEL = 0x8;
        const uint DLGC_WANTCHARS = 0x0080;
        const uint WM_GETDLGCODE = 0x0087;

        // Это фикс для работы Tab. Его надо обязательно вызывать при каждом создании нового TextBox.
        IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The hook sits on the window's HwndSource, so it answers WM_GETDLGCODE for that whole
            // window. The answer leaves out DLGC_WANTTAB, so Tab stays with dialog navigation.
            // Setting handled stops default processing from replacing the answer.
            if (msg == WM_GETDLGCODE)
            {
                handled = true;
                return new IntPtr(DLGC_WANTARROWS | DLGC_HASSETSEL | DLGC_WANTCHARS);
            }
            else
            {
                // Any other message returns zero and leaves handled false, so normal processing
                // goes on.
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// The <see cref="WatermarkText"/> DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty WatermarkTextProperty =
                DependencyProperty.Register(
                        nameof(WatermarkText),
                        typeof(string),
                        typeof(McWatermarkTextBox),
                        new UIPropertyMetadata(string.Empty));

        public string WatermarkText
        {
            get { return (string)GetValue(WatermarkTextProperty); }
            set { SetValue(WatermarkTextProperty, value); }
        }

        /// <summary>
        /// The <see cref="AutoCompleteSource"/> DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty AutoCompleteSourceProperty =
                DependencyProperty.Register(
                        nameof(AutoCompleteSource),
                        typeof(IEnumerable),
                        typeof(McWatermarkTextBox));

        /// <summary>
        /// No default is registered, so the value starts as null. The code here filters the
        /// template list's Items and does not read this property directly.
        /// </summary>
        public IEnumerable AutoCompleteSource
        {
            get { return (IEnumerable)GetValue(AutoCompleteSourceProperty); }
            set { SetValue(AutoCompleteSourceProperty, value); }
        }

        /// <summary>
        /// Отображает, в зависимости от текста, пункты меню автозавершения.
        /// </summary>
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox TB = (TextBox)sender;
            if (TB != null)
            {
                Popup popup = (Popup)GetTemplateChild("AutoCompletePopup");
                if (popup != null)
                {
                    // Empty text closes the popup, clears the highlight and re-arms the flag. It
                    // returns before assigning a filter, so the previous filter stays on the
                    // items.
                    if (TB.Text == null || TB.Text.Length == 0)
                    {
                        popup.IsOpen = false;
                        Selector list = (Selector)popup.FindName("AutoCompleteWordHost");
                        if (list != null && list.Items.CurrentItem != null)
                            SetProperty(list.Items.CurrentItem, "IsSelected", false);
                        m_bSelectCurrentOnDown = true;
                        return;
                    }
                    Selector sel = (Selector)popup.FindName("AutoCompleteWordHost");
                    if (sel != null)
                    {
                        m_bSelectCurrentOnDown = true;
                        // The lambda captures TB and reads its text each time the filter runs.
                        // Matching is a case-insensitive prefix test in the current culture, with
                        // an exact, case-sensitive match left out. For example, "ap" keeps "Apple"
                        // and "apricot", and "Apple" hides "Apple" but keeps "Applesauce". "apple"
                        // still shows "Apple".
                        sel.Items.Filter = (o) => { return (o.ToString().StartsWith(TB.Text, StringComparison.CurrentCultureIgnoreCase) && o.ToString() != TB.Text); };
                        // The popup opens only when at least one item survives the filter. An
                        // empty result closes it.
                        if (sel.Items.IsEmpty)
                            popup.IsOpen = false;
                        else if (!popup.IsOpen)
                            popup.IsOpen = true;
                    }
                }
            }
        }

        void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            Popup popup = (Popup)GetTemplateChild("AutoCompletePopup");
            // Keys are intercepted only while the popup is open. Otherwise they reach the normal
            // TextBox handling.
            if (popup != null && popup.IsOpen)
            {
                if (e.Key == Key.Escape)
                {
                    popup.IsOpen = false;
                    e.Handled = true;
                    return;
                }
                Selector sel = (Selector)popup.FindName("AutoCompleteWordHost");
                if (sel != null)
                {
                    if (e.Key == Key.Up)
                    {
                        // IsSelected is set on the data item through reflection. Items that lack
                        // such a property are ignored.
                        if (sel.Items.CurrentItem != null)
                            SetProperty(sel.Items.CurrentItem, "IsSelected", false);
                        if (!m_bSelectCurrentOnDown)
                        {
                            // The step wraps around. With three items and the first one current,
                            // MoveCurrentToPrevious lands before the first item, so the current
                            // item becomes the third.
                            sel.Items.MoveCurrentToPrevious();
                            if (sel.Items.IsCurrentBeforeFirst)
                                sel.Items.MoveCurrentToLast();
                        }
                        else
                        {
                            sel.Items.MoveCurrentToLast();
                            m_bSelectCurrentOnDown = false;
                        }
                        if (sel.Items.CurrentItem != null)
                            SetProperty(sel.Items.CurrentItem, "IsSelected", true);
                        // Marking the key handled keeps the TextBox from also moving its caret.
                        e.Handled = true;
                        return;
                    }
                    else if (e.Key == Key.Down)
                    {
                        if (sel.Items.CurrentItem != null)
                            SetProperty(sel.Items.CurrentItem, "IsSelected", false);
                        // Down mirrors Up: with the last item current, MoveCurrentToNext passes
                        // the end and wraps to the first item. The first press after a text change
                        // selects the first item.
                        if (!m_bSelectCurrentOnDown)
                        {
                            sel.Items.MoveCurrentToNext();
                            if (sel.Items.IsCurrentAfterLast)
                                sel.Items.MoveCurrentToFirst();
                        }
                        else
                        {
                            sel.Items.MoveCurrentToFirst();
                            m_bSelectCurrentOnDown = false;
                        }
                        if (sel.Items.CurrentItem != null)
                            SetProperty(sel.Items.CurrentItem, "IsSelected", true);
                        e.Handled = true;
                        return;
                    }
                    else if (e.Key == Key.Enter)
                    {
                        // Enter only takes effect when there is a current item; otherwise it falls
                        // through to normal handling. Setting Text raises TextChanged and
                        // re-filters. Because an exact match is filtered out, the popup closes
                        // unless other items start with the chosen text.
                        if (sel.Items.CurrentItem != null)
                        {
                            SetProperty(sel.Items.CurrentItem, "IsSelected", false);
                            Text = Util.ObjectToString(sel.Items.CurrentItem);
                            CaretIndex = Text.Length;
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets a public property by name through reflection and returns true on success. It
        /// returns false for a null object or when no such property exists. The value must suit the
        /// property's type, or SetValue throws.
        /// </summary>
        bool SetProperty(Object obj, string propName, Object val)
        {
            if (obj != null)
            {
                System.Reflection.PropertyInfo prop = obj.GetType().GetProperty(propName);
                if (prop != null) // Проверяем существует ли такое свойство
                {
                    prop.SetValue(obj, val, null);
                    return true;
                }
            }
            return false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // GetTemplateChild only finds parts once the template has been applied, so the first
            // attachment of the click handler happens here.
            Popup popup = (Popup)GetTemplateChild("AutoCompletePopup");
            if (popup != null)
            {
                Selector sel = (Selector)popup.FindName("AutoCompleteWordHost");
                if (sel != null)
                {
                    sel.PreviewMouseLeftButtonDown += OnListPreviewLBDown;
                }
            }
        }

        /// <summary>
        /// A preview handler runs before the list's own click handling. The clicked element's
        /// DataContext is the item's data. The ContainerFromElement check ignores clicks outside
        /// any item container. For example, a scrollbar click can carry the list's non-null
        /// DataContext but has no item container, so it is ignored.
        /// </summary>
        void OnListPreviewLBDown(object sender, MouseButtonEventArgs e)
        {
            var original = (FrameworkElement)e.OriginalSource;
            if (original != null && original.DataContext != null)
            {
                Popup popup = (Popup)GetTemplateChild("AutoCompletePopup");
                if (popup != null)
                {
                    Selector sel = (Selector)popup.FindName("AutoCompleteWordHost");
                    if (sel != null && ItemsControl.ContainerFromElement(sel, original) != null)
                    {
                        if (sel.Items.CurrentItem != null)
                            SetProperty(sel.Items.CurrentItem, "IsSelected", false);
                        // As with Enter, setting Text re-filters through OnTextChanged. Marking
                        // the event handled keeps the list from processing the click.
                        Text = Util.ObjectToString(original.DataContext);
                        CaretIndex = Text.Length;
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
