/*
 * Adds opt-in TextBox behaviours that are switched on from XAML with boolean attached properties.
 * Each property's change callback subscribes one static handler to a TextBox event when set true,
 * and unsubscribes it when set false. The handlers select all text on focus or on double-click,
 * and convert the decimal separator typed or pasted into the one used by Util.GetCulture(). They
 * also push Text to the binding source, or reload it from the source, when focus leaves. The
 * focus-selection handlers share a private per-TextBox flag: a mouse click that gives focus sets
 * it, and the next focus event consumes it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Pelvira.Wpf.AttachedProperties
{
    /// <summary>
    /// Класс для работы с TextBox из Xaml.
    /// </summary>
    public static class TextBoxAttached
    {
        #region AttachedProperty "FocusedByMouse"
        /// <summary>
        /// A private flag that is set only by TextBox_PreviewMouseLeftButtonDown and cleared by the
        /// next TextBox_GotFocus. Being private, it cannot be set from XAML.
        /// </summary>
        private static readonly DependencyProperty FocusedByMouseProperty =
           DependencyProperty.RegisterAttached("FocusedByMouse", typeof(bool), typeof(TextBoxAttached), new PropertyMetadata(false));


        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        static bool GetFocusedByMouse(TextBox textBox)
        {
            if (textBox != null)
            {
                return (bool)textBox.GetValue(FocusedByMouseProperty);
            }

            return false;
        }


        static void SetFocusedByMouse(TextBox textBox, bool needUnifySeparator)
        {
            if (textBox != null)
            {
                textBox.SetValue(FocusedByMouseProperty, needUnifySeparator);
            }
        }
        #endregion


        #region 自动全选（获取焦点）
        /// <summary>
        /// The same two handlers serve SelectAllOnGetKeyboardFocus. Enabling both properties on one
        /// TextBox subscribes PreviewMouseLeftButtonDown twice.
        /// </summary>
        public static readonly DependencyProperty SelectAllOnGetFocusProperty =
            DependencyProperty.RegisterAttached("SelectAllOnGetFocus", typeof(bool), typeof(TextBoxAttached), new PropertyMetadata(false, SelectAllOnGetFocusChanged));


        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetSelectAllOnGetFocus(TextBox textBox)
        {
            if (textBox != null)
            {
                return (bool)textBox.GetValue(TextBoxAttached.SelectAllOnGetFocusProperty);
            }

            return false;
        }


        public static void SetSelectAllOnGetFocus(TextBox textBox, bool needUnifySeparator)
        {
            if (textBox != null)
            {
                textBox.SetValue(SelectAllOnGetFocusProperty, needUnifySeparator);
            }
        }


        static void SelectAllOnGetFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox)
            {
                if ((bool)e.NewValue)
                {
                    textBox.GotFocus += TextBox_GotFocus;
                    textBox.PreviewMouseLeftButtonDown += TextBox_PreviewMouseLeftButtonDown;
                }
                else
                {
                    textBox.GotFocus -= TextBox_GotFocus;
                    textBox.PreviewMouseLeftButtonDown -= TextBox_PreviewMouseLeftButtonDown;
                }
            }
        }


        /// <summary>
        /// When focus came from the keyboard, for example via Tab, all text is selected. When it
        /// came from a left click, the flag is consumed and selection is left to the mouse.
        /// </summary>
        static void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox textBox))
            {
                return;
            }


            // 如果每次获取焦点的时候都全选内容，会导致鼠标框选文本的功能失效，框选结束鼠标button up的瞬间又被全选了，
            // 所以这里增加判断：如果是获取焦点是由MouseLeftButtonDown引起，则不执行全选操作.
            if (GetFocusedByMouse(textBox))
            {
                SetFocusedByMouse(textBox, false);
                return;
            }


            textBox.SelectAll();
        }


        /// <summary>
        /// Acts only when focus is not already inside the TextBox. A click in a box that is already
        /// focused keeps normal caret placement and drag selection.
        /// </summary>
        static void TextBox_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //获取TextBox
            if (!(sender is TextBox textBox))
            {
                return;
            }


            // If the TextBox is not yet focused give it the focus.
            if (!textBox.IsKeyboardFocusWithin)
            {
                // Must come before Focus() so that the focus handler raised by Focus() sees the
                // flag.
                SetFocusedByMouse(textBox, true);// 标记焦点由鼠标引起
                textBox.SelectionLength = 0;// 清除当前选择
                // The mouse event is not marked handled, so the TextBox still processes the press.
                // The caret lands at the click point and a drag can select text.
                textBox.Focus();
            }                  
        }
        #endregion


        #region 自动全选（获取键盘焦点）
        /// <summary>
        /// Uses GotKeyboardFocus instead of GotFocus. Keyboard focus also returns when the user
        /// switches back to the window, in which case the text is selected again.
        /// </summary>
        public static readonly DependencyProperty SelectAllOnGetKeyboardFocusProperty =
            DependencyProperty.RegisterAttached("SelectAllOnGetKeyboardFocus", typeof(bool), typeof(TextBoxAttached), new PropertyMetadata(false, SelectAllOnGetKeyboardFocusChanged));


        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetSelectAllOnGetKeyboardFocus(TextBox textBox)
        {
            if (textBox != null)
            {
                return (bool)textBox.GetValue(TextBoxAttached.SelectAllOnGetKeyboardFocusProperty);
            }

            return false;
        }


        public static void SetSelectAllOnGetKeyboardFocus(TextBox textBox, bool needUnifySeparator)
        {
            if (textBox != null)
            {
                textBox.SetValue(SelectAllOnGetKeyboardFocusProperty, needUnifySeparator);
            }
        }


        static void SelectAllOnGetKeyboardFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox)
            {
                if ((bool)e.NewValue)
                {
                    // TextBox_GotFocus takes RoutedEventArgs, so it also fits the keyboard-focus
                    // event, whose argument type derives from it.
                    textBox.GotKeyboardFocus += TextBox_GotFocus;
                    textBox.PreviewMouseLeftButtonDown += TextBox_PreviewMouseLeftButtonDown;
                }
                else
                {
                    textBox.GotKeyboardFocus -= TextBox_GotFocus;
                    textBox.PreviewMouseLeftButtonDown -= TextBox_PreviewMouseLeftButtonDown;
                }
            }
        }
        #endregion


        #region 自动全选（鼠标双击）
        /// <summary>
        /// Selects the whole text on double-click, instead of the single word a TextBox selects by
        /// default.
        /// </summary>
        public static readonly DependencyProperty SelectAllOnMouseDoubleClickProperty =
            DependencyProperty.RegisterAttached("SelectAllOnMouseDoubleClick", typeof(bool), typeof(TextBoxAttached), new PropertyMetadata(false, SelectAllOnMouseDoubleClickChanged));


        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetSelectAllOnMouseDoubleClick(TextBox textBox)
        {
            if (textBox != null)
            {
                return (bool)textBox.GetValue(TextBoxAttached.SelectAllOnMouseDoubleClickProperty);
            }

            return false;
        }


        public static void SetSelectAllOnMouseDoubleClick(TextBox textBox, bool needUnifySeparator)
        {
            if (textBox != null)
            {
                textBox.SetValue(SelectAllOnMouseDoubleClickProperty, needUnifySeparator);
            }
        }


        static void SelectAllOnMouseDoubleClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox)
            {
                if ((bool)e.NewValue)
                {
                    textBox.MouseDoubleClick += TextBox_MouseDoubleClick;
                }
                else
                {
                    textBox.MouseDoubleClick -= TextBox_MouseDoubleClick;
                }
            }
        }


        static void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                textBox.SelectAll();
            }
        }
        #endregion


        #region 统一数字小数点分隔符
        /// <summary>
        /// When true, every text insertion is checked, and the separator that does not belong to
        /// the culture is replaced with the one that does.
        /// </summary>
        public static readonly DependencyProperty UnifyDecimalSeparatorProperty =
           DependencyProperty.RegisterAttached("UnifyDecimalSeparator", typeof(bool), typeof(TextBoxAttached), new PropertyMetadata(false, UnifyNumberDecimalSeparatorChanged));


        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetUnifyDecimalSeparator(TextBox textBox)
        {
            if (textBox != null)
            {
                return (bool)textBox.GetValue(TextBoxAttached.UnifyDecimalSeparatorProperty);
            }

            return false;
        }


        public static void SetUnifyDecimalSeparator(TextBox textBox, bool needUnifySeparator)
        {
            if (textBox != null)
            {
                textBox.SetValue(UnifyDecimalSeparatorProperty, needUnifySeparator);
            }
        }


        static void UnifyNumberDecimalSeparatorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;


            bool needUnifySeparator = (bool)e.NewValue;


            if (textBox != null)
            {
                if (needUnifySeparator)
                {
                    textBox.TextChanged += TextBox_TextChanged;
                }
                else
                {
                    textBox.TextChanged -= TextBox_TextChanged;
                }
            }
        }


        /// <summary>
        /// Works on the ranges reported in e.Changes rather than on the whole text, so only freshly
        /// typed or pasted characters are converted.
        /// </summary>
        static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }


            char wrongSeparator = '.';
            char rightSeparator = '.';


            //获取当前系统数字小数点分隔符
            var separator = Util.GetCulture().NumberFormat.NumberDecimalSeparator;
            //输入的小数点分隔符统一替换为当前系统的分隔符
            if (separator == ".")
            {
                // A culture using "." turns each typed "," into ".". With "," the mapping
                // reverses, so typing "3.5" gives "3,5".
                wrongSeparator = ',';
                rightSeparator = '.';
            }
            else if (separator == ",")
            {
                wrongSeparator = '.';
                rightSeparator = ',';
            }
            else//不支持的分隔符
            {
                // Any other separator, such as a multi-character one, leaves the input as typed.
                return;
            }


            // The change block groups the replacements into one edit and one further TextChanged.
            // That later pass finds no wrong separator in the replaced range, so it changes
            // nothing.
            using (textBox.DeclareChangeBlock())
            {
                foreach (TextChange change in e.Changes)
                {
                    // Deletions have AddedLength 0 and are skipped.
                    if (change.AddedLength > 0)
                    {
                        // Selects exactly the inserted range so that SelectedText can read it and
                        // replace it in place.
                        textBox.Select(change.Offset, change.AddedLength);
                        string inputChar = textBox.SelectedText;


                        if (inputChar.Contains(wrongSeparator))
                        {
                            // Each character is swapped for one other character, so the text
                            // length does not change. The offsets of the remaining changes in
                            // e.Changes stay valid. A pasted "1.000.5" becomes "1,000,5" under a
                            // "," culture.
                            textBox.SelectedText = inputChar.Replace(wrongSeparator, rightSeparator);
                        }


                        // Puts the caret just after the inserted text with nothing selected, as if
                        // the user had typed it normally.
                        textBox.Select(change.Offset + change.AddedLength, 0);
                    }
                }
            }
        }
        #endregion


        #region 绑定源文件自动更新（isFocus焦点修改时刷新）
        /// <summary>
        /// On LostFocus, writes the current Text to the binding source, whatever the binding's own
        /// update trigger is.
        /// </summary>
        public static readonly DependencyProperty UpdateSourceOnLoseFocusProperty =
            DependencyProperty.RegisterAttached("UpdateSourceOnLoseFocus", typeof(bool), typeof(TextBoxAttached), new PropertyMetadata(false, UpdateSourceOnLoseFocusChanged));


        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetUpdateSourceOnLoseFocus(TextBox textBox)
        {
            if (textBox != null)
            {
                return (bool)textBox.GetValue(TextBoxAttached.UpdateSourceOnLoseFocusProperty);
            }

            return false;
        }


        public static void SetUpdateSourceOnLoseFocus(TextBox textBox, bool needUpdate)
        {
            if (textBox != null)
            {
                textBox.SetValue(UpdateSourceOnLoseFocusProperty, needUpdate);
            }
        }


        static void UpdateSourceOnLoseFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;


            bool needUpdate = (bool)e.NewValue;


            if (textBox != null)
            {
                if (needUpdate)
                {
                    textBox.LostFocus += TextBox_LostFocus1;
                }
                else
                {
                    textBox.LostFocus -= TextBox_LostFocus1;
                }
            }
        }


        /// <summary>
        /// Shared by UpdateSourceOnLoseFocus and UpdateSourceOnLoseKeyboardFocus.
        /// </summary>
        static void TextBox_LostFocus1(object sender, RoutedEventArgs e)
        {
            // Any exception from the update, such as a converter or source setter throwing, is
            // swallowed so the focus change goes ahead.
            try
            {
                if (sender is TextBox)
                {
                    // With no binding on Text the expression is null and nothing happens.
                    BindingExpression be = ((TextBox)sender).GetBindingExpression(TextBox.TextProperty);
                    if (be != null)
                    {
                        be.UpdateSource();
                    }
                }
            }
            catch
            {
            }
        }
        #endregion


        #region 绑定源文件自动更新（isKeyboardFocus键盘焦点修改时刷新）
        /// <summary>
        /// LostKeyboardFocus also fires when the user switches to another window, where logical
        /// focus may stay on the TextBox and LostFocus does not fire.
        /// </summary>
        public static readonly DependencyProperty UpdateSourceOnLoseKeyboardFocusProperty =
            DependencyProperty.RegisterAttached("UpdateSourceOnLoseKeyboardFocus", typeof(bool), typeof(TextBoxAttached), new PropertyMetadata(false, UpdateSourceOnLoseKeyboardFocusChanged));


        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetUpdateSourceOnLoseKeyboardFocus(TextBox textBox)
        {
            if (textBox != null)
            {
                return (bool)textBox.GetValue(TextBoxAttached.UpdateSourceOnLoseKeyboardFocusProperty);
            }

            return false;
        }


        public static void SetUpdateSourceOnLoseKeyboardFocus(TextBox textBox, bool needUpdate)
        {
            if (textBox != null)
            {
                textBox.SetValue(UpdateSourceOnLoseKeyboardFocusProperty, needUpdate);
            }
        }


        static void UpdateSourceOnLoseKeyboardFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;


            bool needUpdate = (bool)e.NewValue;


            if (textBox != null)
            {
                if (needUpdate)
                {
                    textBox.LostKeyboardFocus += TextBox_LostFocus1; ;
                }
                else
                {
                    textBox.LostKeyboardFocus -= TextBox_LostFocus1;
                }
            }
        }
        #endregion


        #region 绑定目标自动更新（LostFocus焦点修改时刷新）
        /// <summary>
        /// On LostFocus, reloads Text from the binding source. Any edit not yet pushed to the
        /// source is replaced by the source's value.
        /// </summary>
        public static readonly DependencyProperty UpdateTargetOnLoseFocusProperty =
            DependencyProperty.RegisterAttached("UpdateTargetOnLoseFocus", typeof(bool), typeof(TextBoxAttached), new PropertyMetadata(false, UpdateTargetOnLoseFocusChanged));


        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetUpdateTargetOnLoseFocus(TextBox textBox)
        {
            if (textBox != null)
            {
                return (bool)textBox.GetValue(TextBoxAttached.UpdateTargetOnLoseFocusProperty);
            }

            return false;
        }


        public static void SetUpdateTargetOnLoseFocus(TextBox textBox, bool needUpdate)
        {
            if (textBox != null)
            {
                textBox.SetValue(UpdateTargetOnLoseFocusProperty, needUpdate);
            }
        }


        static void UpdateTargetOnLoseFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;


            bool needUpdate = (bool)e.NewValue;


            if (textBox != null)
            {
                if (needUpdate)
                {
                    textBox.LostFocus += TextBox_LostFocus2;
                }
                else
                {
                    textBox.LostFocus -= TextBox_LostFocus2;
                }
            }
        }


        /// <summary>
        /// If this and an UpdateSource property are both set on the same event, the handlers run in
        /// the order they were added. Pushing first and then reloading shows the source's value
        /// after the push.
        /// </summary>
        static void TextBox_LostFocus2(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    BindingExpression be = ((TextBox)sender).GetBindingExpression(TextBox.TextProperty);
                    if (be != null)
                    {
                        // Exceptions thrown here are swallowed in the same way as in
                        // TextBox_LostFocus1.
                        be.UpdateTarget();
                    }
                }
            }
            catch
            {
            }
        }
        #endregion


        #region 绑定目标自动更新（LostKeyboardFocus键盘焦点修改时刷新）
        /// <summary>
        /// The keyboard-focus version of UpdateTargetOnLoseFocus, sharing its handler.
        /// </summary>
        public static readonly DependencyProperty UpdateTargetOnLoseKeyboardFocusProperty =
            DependencyProperty.RegisterAttached("UpdateTargetOnLoseKeyboardFocus", typeof(bool), typeof(TextBoxAttached), new PropertyMetadata(false, UpdateTargetOnLoseKeyboardFocusChanged));


        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetUpdateTargetOnLoseKeyboardFocus(TextBox textBox)
        {
            if (textBox != null)
            {
                return (bool)textBox.GetValue(TextBoxAttached.UpdateTargetOnLoseKeyboardFocusProperty);
            }

            return false;
        }


        public static void SetUpdateTargetOnLoseKeyboardFocus(TextBox textBox, bool needUpdate)
        {
            if (textBox != null)
            {
                textBox.SetValue(UpdateTargetOnLoseKeyboardFocusProperty, needUpdate);
            }
        }


        static void UpdateTargetOnLoseKeyboardFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;


            bool needUpdate = (bool)e.NewValue;


            if (textBox != null)
            {
                if (needUpdate)
                {
                    textBox.LostKeyboardFocus += TextBox_LostFocus2;
                }
                else
                {
                    textBox.LostKeyboardFocus -= TextBox_LostFocus2;
                }
            }
        }
        #endregion
    };
}
