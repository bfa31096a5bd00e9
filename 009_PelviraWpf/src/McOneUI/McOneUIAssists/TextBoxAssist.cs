/*
 * Adds two opt-in keyboard behaviors to text boxes, along with a set of inheritable brush
 * properties for their styled states. Setting EscEnterTextBindingUpdate to true hooks KeyDown:
 * Escape reloads the Text binding from its source and moves focus away, and Enter pushes the text
 * to the source. Setting SelectAllOnGotKeyboardFocus to true hooks focus and mouse-down so that
 * entering the box selects all its text. Both behavior properties use plain PropertyMetadata, so
 * they do not inherit and must be set on each TextBox; their change callbacks add or remove shared
 * static handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    /// <summary>
	/// TextBox的附加属性。
	/// </summary>
	public static class TextBoxAssist
    {
        /// <summary>
        /// 按下esc键时放弃文本绑定的更改,按下enter键时使文本绑定的源更新。
        /// </summary>
        public static readonly DependencyProperty EscEnterTextBindingUpdateProperty
            = DependencyProperty.RegisterAttached("EscEnterTextBindingUpdate", typeof(bool), typeof(TextBoxAssist),
            new PropertyMetadata(false, EscEnterTextBindingUpdateChanged));

        /// <summary>
        /// 设置 <see cref="EscEnterTextBindingUpdateProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetEscEnterTextBindingUpdate(DependencyObject element, bool value)
        {
            // WPF calls EscEnterTextBindingUpdateChanged only when the value actually changes, so
            // writing true twice subscribes the handler once.
            element.SetValue(EscEnterTextBindingUpdateProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="EscEnterTextBindingUpdateProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        public static bool GetEscEnterTextBindingUpdate(DependencyObject element)
        {
            return (bool)element.GetValue(EscEnterTextBindingUpdateProperty);
        }

        /// <summary>
        /// <see cref="EscEnterTextBindingUpdateProperty"/> 属性更改时的回调。
        /// </summary>
        private static void EscEnterTextBindingUpdateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Non-TextBox targets are ignored: the value is stored, but no handler is attached, so
            // it has no effect.
            if (!(d is TextBox tb))
            {
                return;
            }

            bool useSimpleSourceUpdate = false;

            // The registered type is bool, so NewValue is a bool here; the check only guards the
            // unboxing cast below.
            if (e.NewValue is bool)
            {
                useSimpleSourceUpdate = (bool)e.NewValue;
            }

            // True subscribes and false unsubscribes. Removing a handler that was never added does
            // nothing, so clearing a value that was never set has no effect.
            if (useSimpleSourceUpdate)
            {
                // The handler is static and shared by every TextBox using this behavior; it finds
                // its box through sender.
                tb.KeyDown += TextBox_KeyDown;
            }
            else
            {
                tb.KeyDown -= TextBox_KeyDown;
            }
        }

        /// <summary>
        /// 按键回调。
        /// </summary>
        private static void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Any exception raised by these steps is caught and discarded, so a failing source
            // update or focus move ends the key press silently.
            try
            {
                // Every other key returns early, so ordinary typing reaches the TextBox unchanged.
                if (e.Key != Key.Escape && e.Key != Key.Enter)
                {
                    return;
                }

                if (!(sender is TextBox tb))
                {
                    return;
                }

                // Example: the source holds "abc", the user types "abx" and presses Escape.
                // UpdateTarget rewrites the box to "abc" before focus moves, so a lost-focus
                // source update then writes back "abc", not "abx".
                if (e.Key == Key.Escape)
                {

                    // 放弃更改，用绑定源的值恢复文本
                    BindingExpression bindingExpression = tb.GetBindingExpression(TextBox.TextProperty);
                    // A TextBox with no Text binding has no expression. The typed text is then
                    // kept, but focus still moves and the key is still handled.
                    if (bindingExpression != null)
                    {
                        bindingExpression.UpdateTarget();
                    }

                    // 失去焦点，目标样式会更新成绑定源的值
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    // Marking the key handled keeps ordinary KeyDown handlers on ancestors from
                    // running for this Escape press.
                    e.Handled = true;
                }
                else if (e.Key == Key.Enter)
                {
                    // Enter commits immediately instead of waiting for the binding's own trigger,
                    // such as a lost-focus trigger, and does not move focus.
                    BindingExpression bindingExpression = tb.GetBindingExpression(TextBox.TextProperty);
                    if (bindingExpression != null)
                    {
                        bindingExpression.UpdateSource();
                    }
                    // Enter is marked handled whether or not a binding exists, so both bound and
                    // unbound boxes swallow it.
                    e.Handled = true;
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// TextBox得到焦点时全选文本的属性。
        /// </summary>
        public static readonly DependencyProperty SelectAllOnGotKeyboardFocusProperty
            = DependencyProperty.RegisterAttached("SelectAllOnGotKeyboardFocus", typeof(bool), typeof(TextBoxAssist),
            new PropertyMetadata(false, SelectAllOnGotKeyboardFocusChanged));

        /// <summary>
        /// 设置 <see cref="SelectAllOnGotKeyboardFocusProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetSelectAllOnGotKeyboardFocus(DependencyObject element, bool value)
        {
            // Like the Esc/Enter property, this does not inherit; it must be set on the TextBox
            // itself to take effect.
            element.SetValue(SelectAllOnGotKeyboardFocusProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="SelectAllOnGotKeyboardFocusProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        public static bool GetSelectAllOnGotKeyboardFocus(DependencyObject element)
        {
            return (bool)element.GetValue(SelectAllOnGotKeyboardFocusProperty);
        }

        /// <summary>
        /// <see cref="SelectAllOnGotKeyboardFocusProperty"/> 属性更改时的回调。
        /// </summary>
        private static void SelectAllOnGotKeyboardFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only TextBox targets get the two handlers; on other elements the stored value
            // changes nothing.
            if (!(d is TextBox tb))
            {
                return;
            }

            bool useSimpleSourceUpdate = false;

            if (e.NewValue is bool)
            {
                useSimpleSourceUpdate = (bool)e.NewValue;
            }

            // Both handlers are added or removed together. The focus handler selects the text, and
            // the mouse handler keeps the focusing click from undoing that selection.
            if (useSimpleSourceUpdate)
            {
                tb.GotKeyboardFocus += TextBox_GotKeyboardFocus;
                tb.PreviewMouseLeftButtonDown += TextBox_PreviewMouseLeftButtonDown;
            }
            else
            {
                tb.GotKeyboardFocus -= TextBox_GotKeyboardFocus;
                tb.PreviewMouseLeftButtonDown -= TextBox_PreviewMouseLeftButtonDown;
            }
        }

        /// <summary>
        /// 当TextBox获取键盘焦点时全选文本
        /// </summary>
        static void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Runs for keyboard focus from any source, including Tab and the Focus call in the
            // mouse handler.
            if (sender is TextBox tb)
            {
                tb.SelectAll();
            }
        }

        /// <summary>
        /// 在TextBox获取聚焦前的点击
        /// </summary>
        static void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TextBox tb))
            {
                return;
            }

            // Example: the box is unfocused and the user clicks inside it. The mouse-down is
            // marked handled, so the TextBox never places the caret, and Focus raises
            // GotKeyboardFocus, which selects all. A second click, with focus already inside,
            // passes through and positions the caret normally.
            if (!tb.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                tb.Focus();
            }
        }

        #region 键盘焦点状态时生效

        #region 非焦点鼠标悬停样式

        /// <summary>
        /// 未获得焦点且鼠标悬停时的边框色。
        /// </summary>
        public static readonly DependencyProperty Unfocused_MouseOver_BorderBrushProperty
            = DependencyProperty.RegisterAttached("Unfocused_MouseOver_BorderBrush", typeof(Brush), typeof(TextBoxAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="Unfocused_MouseOver_BorderBrushProperty"/> 属性。
        /// </summary>
        public static void SetUnfocused_MouseOver_BorderBrush(DependencyObject element, Brush value)
        {
            // Because the property inherits, a window or panel can set this once for every text
            // box beneath it.
            element.SetValue(Unfocused_MouseOver_BorderBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="Unfocused_MouseOver_BorderBrushProperty"/> 属性。
        /// </summary>
        public static Brush GetUnfocused_MouseOver_BorderBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(Unfocused_MouseOver_BorderBrushProperty);
        }

        #endregion

        #region Focused状态时边框色

        /// <summary>
        /// 获得焦点时的边框色。
        /// </summary>
        public static readonly DependencyProperty Focused_BorderBrushProperty
            = DependencyProperty.RegisterAttached("Focused_BorderBrush", typeof(Brush), typeof(TextBoxAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0078d7")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="Focused_BorderBrushProperty"/> 属性。
        /// </summary>
        public static void SetFocused_BorderBrush(DependencyObject element, Brush value)
        {
            // The focused border default uses the same hex string as the checked border in
            // ToggleButtonAssist, but the two are independent properties.
            element.SetValue(Focused_BorderBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="Focused_BorderBrushProperty"/> 属性。
        /// </summary>
        public static Brush GetFocused_BorderBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(Focused_BorderBrushProperty);
        }

        #endregion

        #region 禁用样式

        /// <summary>
        /// 禁用时的背景色。
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty
            = DependencyProperty.RegisterAttached("DisabledBackgroundBrush", typeof(Brush), typeof(TextBoxAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="DisabledBackgroundBrushProperty"/> 属性。
        /// </summary>
        public static void SetDisabledBackgroundBrush(DependencyObject element, Brush value)
        {
            // The disabled and read-only backgrounds start from the same hex string but are
            // separate properties, so changing one leaves the other as it was.
            element.SetValue(DisabledBackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="DisabledBackgroundBrushProperty"/> 属性。
        /// </summary>
        public static Brush GetDisabledBackgroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledBackgroundBrushProperty);
        }

        /// <summary>
        /// 禁用时的前景色。
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundBrushProperty
            = DependencyProperty.RegisterAttached("DisabledForegroundBrush", typeof(Brush), typeof(TextBoxAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7a7a7a")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="DisabledForegroundBrushProperty"/> 属性。
        /// </summary>
        public static void SetDisabledForegroundBrush(DependencyObject element, Brush value)
        {
            // This DisabledForegroundBrush is distinct from the same-named properties on the
            // label, text block and toggle button assists, so values set on one are not seen by
            // the others.
            element.SetValue(DisabledForegroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="DisabledForegroundBrushProperty"/> 属性。
        /// </summary>
        public static Brush GetDisabledForegroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledForegroundBrushProperty);
        }

        #endregion

        #region 只读样式

        /// <summary>
        /// 只读时的背景色。
        /// </summary>
        public static readonly DependencyProperty ReadOnlyBackgroundBrushProperty
            = DependencyProperty.RegisterAttached("ReadOnlyBackgroundBrush", typeof(Brush), typeof(TextBoxAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="ReadOnlyBackgroundBrushProperty"/> 属性。
        /// </summary>
        public static void SetReadOnlyBackgroundBrush(DependencyObject element, Brush value)
        {
            // Setting this on a container affects every text box beneath it that lacks its own
            // value.
            element.SetValue(ReadOnlyBackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="ReadOnlyBackgroundBrushProperty"/> 属性。
        /// </summary>
        public static Brush GetReadOnlyBackgroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(ReadOnlyBackgroundBrushProperty);
        }

        /// <summary>
        /// 只读时的前景色。
        /// </summary>
        public static readonly DependencyProperty ReadOnlyForegroundBrushProperty
            = DependencyProperty.RegisterAttached("ReadOnlyForegroundBrush", typeof(Brush), typeof(TextBoxAssist),
                new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="ReadOnlyForegroundBrushProperty"/> 属性。
        /// </summary>
        public static void SetReadOnlyForegroundBrush(DependencyObject element, Brush value)
        {
            // Unlike the other brushes here, the default is the framework's predefined black brush
            // rather than one parsed from a string.
            element.SetValue(ReadOnlyForegroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="ReadOnlyForegroundBrushProperty"/> 属性。
        /// </summary>
        public static Brush GetReadOnlyForegroundBrush(DependencyObject element)
        {
            // A null stored through the setter comes back as null rather than the default brush.
            return (Brush)element.GetValue(ReadOnlyForegroundBrushProperty);
        }

        #endregion

        #endregion 键盘焦点
    }
}
