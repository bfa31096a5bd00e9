/*
 * Adds attached properties for ComboBox templates, plus an opt-in keyboard behavior for editable
 * combo boxes. When EscEnterTextBindingUpdate is true, a static handler is attached to
 * PreviewKeyDown or PreviewKeyUp, as chosen by TextBindingUpdateEvent. Enter then pushes the typed
 * text to the Text binding's source and moves focus on, while Escape reloads the text from the
 * source. Each change callback reads the other property on the same ComboBox, so the handler is
 * attached only while the behavior is on and is moved between events when the choice changes. The
 * remaining brushes are inheritable appearance values with hex-parsed defaults, three of which
 * also span into separate trees.
 */
namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// 为 ComboBox 元素增加附加依赖属性
    /// </summary>
    public static class ComboBoxAssist
    {

        #region TextBindingUpdateEvent
        /// <summary>
        /// Chooses which key event carries the Enter/Escape handling: 0 means on key press and 1
        /// means on key release.
        /// </summary>
        public enum eTextBindingUpdateEvent
        {
            ePreviewKeyDown = 0,
            ePreviewKeyUp = 1,
        }

        /// <summary>
        /// The default is ePreviewKeyDown. This uses plain PropertyMetadata, so unlike the brush
        /// properties its value is not inherited and must be set on each ComboBox.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TextBindingUpdateEventProperty =
           System.Windows.DependencyProperty.RegisterAttached("TextBindingUpdateEvent", typeof(eTextBindingUpdateEvent), typeof(ComboBoxAssist),
               new PropertyMetadata(eTextBindingUpdateEvent.ePreviewKeyDown, new PropertyChangedCallback(TextBindingUpdateEventChanged)));

        public static void SetTextBindingUpdateEvent(DependencyObject element, eTextBindingUpdateEvent value) =>
            element.SetValue(TextBindingUpdateEventProperty, value);

        public static eTextBindingUpdateEvent GetTextBindingUpdateEvent(DependencyObject element) =>
            (eTextBindingUpdateEvent)element.GetValue(TextBindingUpdateEventProperty);

        /// <summary>
        /// Moves the handler between events only while EscEnterTextBindingUpdate is already true on
        /// the same ComboBox. When it is false, the new choice is only stored and is picked up
        /// later, when the behavior is switched on.
        /// </summary>
        static void TextBindingUpdateEventChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Setting the property on any other kind of element is accepted but has no effect.
            if (!(d is ComboBox comboBox))
                return;
            if (e.OldValue == e.NewValue)
                return;

            bool bEscEnterTextBindingUpdate = false;
            // For a ComboBox this read always yields a bool, because the property's default is
            // false.
            if (comboBox.GetValue(EscEnterTextBindingUpdateProperty) is bool escEnter)
                bEscEnterTextBindingUpdate = escEnter;

            if (bEscEnterTextBindingUpdate)
            {
                // The old event is unsubscribed before the new one is subscribed. For example, a
                // change from ePreviewKeyDown to ePreviewKeyUp removes the handler from
                // PreviewKeyDown and adds it to PreviewKeyUp.
                if (e.OldValue is eTextBindingUpdateEvent old_value)
                    ChangeTextBindingUpdateEventSubscription(comboBox, old_value, false);

                if (e.NewValue is eTextBindingUpdateEvent new_value)
                    ChangeTextBindingUpdateEventSubscription(comboBox, new_value, true);
            }
        }
        #endregion

        #region EscEnterTextBindingUpdate
        /// <summary>
        /// Off by default. It also uses non-inheriting PropertyMetadata, so it has to be set on the
        /// ComboBox itself.
        /// </summary>
        public static readonly System.Windows.DependencyProperty EscEnterTextBindingUpdateProperty =
           System.Windows.DependencyProperty.RegisterAttached("EscEnterTextBindingUpdate", typeof(bool), typeof(ComboBoxAssist),
               new PropertyMetadata(false, new PropertyChangedCallback(EscEnterTextBindingUpdateChanged)));

        public static void SetEscEnterTextBindingUpdate(DependencyObject element, bool value) =>
            element.SetValue(EscEnterTextBindingUpdateProperty, value);

        public static bool GetEscEnterTextBindingUpdate(DependencyObject element) =>
            (bool)element.GetValue(EscEnterTextBindingUpdateProperty);

        /// <summary>
        /// Turning the behavior on subscribes the handler for the ComboBox's current
        /// TextBindingUpdateEvent, and turning it off unsubscribes that same event. Because each
        /// callback reads the other property, the two properties can be set in either order.
        /// </summary>
        static void EscEnterTextBindingUpdateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ComboBox comboBox))
                return;
            if (e.OldValue == e.NewValue)
                return;

            bool bEscEnterTextBindingUpdate = false;
            if (e.NewValue is bool escEnter)
                bEscEnterTextBindingUpdate = escEnter;

            // GetValue returns the default ePreviewKeyDown when nothing has been set, so this
            // branch runs for every ComboBox.
            if (comboBox.GetValue(TextBindingUpdateEventProperty) is eTextBindingUpdateEvent TextBindingUpdateEvent)
            {
                if (bEscEnterTextBindingUpdate)
                    ChangeTextBindingUpdateEventSubscription(comboBox, TextBindingUpdateEvent, true);
                else
                    ChangeTextBindingUpdateEventSubscription(comboBox, TextBindingUpdateEvent, false);
            }
        }


        /// <summary>
        /// AddHandler passes true for handledEventsToo, so the handler still runs after another
        /// handler has marked the key event handled. RemoveHandler is given a new delegate, which
        /// matches the one added because delegates to the same static method compare equal.
        /// </summary>
        static void ChangeTextBindingUpdateEventSubscription(ComboBox comboBox, eTextBindingUpdateEvent eEvent, bool bSubscribe)
        {
            if (comboBox == null)
                return;

            // Any value other than the two enum members matches neither branch and changes
            // nothing.
            if (eTextBindingUpdateEvent.ePreviewKeyDown == eEvent)
            {
                if (bSubscribe)
                    comboBox.AddHandler(ComboBox.PreviewKeyDownEvent, new KeyEventHandler(ComboBox_PreviewKeyDown), true);
                else
                    comboBox.RemoveHandler(ComboBox.PreviewKeyDownEvent, new KeyEventHandler(ComboBox_PreviewKeyDown));
            }
            else if (eTextBindingUpdateEvent.ePreviewKeyUp == eEvent)
            {
                if (bSubscribe)
                    comboBox.AddHandler(ComboBox.PreviewKeyUpEvent, new KeyEventHandler(ComboBox_PreviewKeyUp), true);
                else
                    comboBox.RemoveHandler(ComboBox.PreviewKeyUpEvent, new KeyEventHandler(ComboBox_PreviewKeyUp));
            }
        }

        /// <summary>
        /// Both key handlers forward to the same routine, so the behavior is the same whichever
        /// event was chosen; only the timing differs, key press versus key release.
        /// </summary>
        static void ComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ComboBox_UpdateTextBindingOnKeyEvent(sender, e);
        }
        
        static void ComboBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ComboBox_UpdateTextBindingOnKeyEvent(sender, e);
        }

        /// <summary>
        /// Ignores every key except Enter and Escape, and ignores any ComboBox that is not
        /// editable. For example, a user types "abc" into an editable ComboBox whose Text is bound
        /// and presses Enter: the binding writes "abc" to its source and focus moves to the next
        /// element. Pressing Escape instead replaces the typed text with the source's current
        /// value.
        /// </summary>
        static void ComboBox_UpdateTextBindingOnKeyEvent(object sender, KeyEventArgs e)
        {
            // Any exception thrown by the binding or focus calls is swallowed, so it does not
            // propagate out of the key event.
            try
            {
                if (Key.Enter != e.Key && Key.Escape != e.Key)
                    return;

                if (!(sender is ComboBox comboBox))
                    return;

                if (!comboBox.IsEditable)
                    return;

                if (e.Key == Key.Enter)
                {
                    // GetBindingExpression returns null when Text has no binding. The update is
                    // then skipped, but focus still moves and the key is still marked handled.
                    System.Windows.Data.BindingExpression bindingExpression = comboBox.GetBindingExpression(ComboBox.TextProperty);
                    bindingExpression?.UpdateSource();
                    comboBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    // Marking Enter handled keeps it from handlers that were registered without
                    // handledEventsToo.
                    e.Handled = true;
                }
                else if (e.Key == Key.Escape)
                {
                    System.Windows.Data.BindingExpression bindingExpression = comboBox.GetBindingExpression(ComboBox.TextProperty);
                    // UpdateTarget copies the source value back into Text, discarding whatever was
                    // typed since the last source update.
                    bindingExpression?.UpdateTarget();
                    e.Handled = true;
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Item_Unselected_MouseOver_Background
        /// <summary>
        /// OverridesInheritanceBehavior lets the inherited value span separated trees. A value set
        /// on the ComboBox or an ancestor can therefore reach elements outside its visual tree that
        /// read this property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty Item_Unselected_MouseOver_BackgroundProperty =
            System.Windows.DependencyProperty.RegisterAttached("Item_Unselected_MouseOver_Background", typeof(Brush), typeof(ComboBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d5d7d8")), FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior));

        public static void SetItem_Unselected_MouseOver_Background(DependencyObject element, Brush value) =>
            element.SetValue(Item_Unselected_MouseOver_BackgroundProperty, value);

        public static Brush GetItem_Unselected_MouseOver_Background(DependencyObject element) =>
            (Brush)element.GetValue(Item_Unselected_MouseOver_BackgroundProperty);
        #endregion

        #region Item_Selected_NotMouseOver_Background
        /// <summary>
        /// Uses the same inheritance options as the other item brushes; this one is for a selected
        /// item while the pointer is not over it.
        /// </summary>
        public static readonly System.Windows.DependencyProperty Item_Selected_NotMouseOver_BackgroundProperty =
            System.Windows.DependencyProperty.RegisterAttached("Item_Selected_NotMouseOver_Background", typeof(Brush), typeof(ComboBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#a6d8ff")), FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior));

        public static void SetItem_Selected_NotMouseOver_Background(DependencyObject element, Brush value) =>
            element.SetValue(Item_Selected_NotMouseOver_BackgroundProperty, value);

        public static Brush GetItem_Selected_NotMouseOver_Background(DependencyObject element) =>
            (Brush)element.GetValue(Item_Selected_NotMouseOver_BackgroundProperty);
        #endregion

        #region Item_Selected_MouseOver_Background
        /// <summary>
        /// Brush for a selected item under the pointer. With the two item brushes above, it covers
        /// three of the four selected/hover combinations.
        /// </summary>
        public static readonly System.Windows.DependencyProperty Item_Selected_MouseOver_BackgroundProperty =
            System.Windows.DependencyProperty.RegisterAttached("Item_Selected_MouseOver_Background", typeof(Brush), typeof(ComboBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#85c0ef")), FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior));

        public static void SetItem_Selected_MouseOver_Background(DependencyObject element, Brush value) =>
            element.SetValue(Item_Selected_MouseOver_BackgroundProperty, value);

        public static Brush GetItem_Selected_MouseOver_Background(DependencyObject element) =>
            (Brush)element.GetValue(Item_Selected_MouseOver_BackgroundProperty);
        #endregion

        #region Unfocused_MouseOver_BorderBrush
        /// <summary>
        /// This and the brushes after it use only Inherits, without the flag that lets the item
        /// brushes span separated trees.
        /// </summary>
        public static readonly System.Windows.DependencyProperty Unfocused_MouseOver_BorderBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("Unfocused_MouseOver_BorderBrush", typeof(Brush), typeof(ComboBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetUnfocused_MouseOver_BorderBrush(DependencyObject element, Brush value) =>
            element.SetValue(Unfocused_MouseOver_BorderBrushProperty, value);

        public static Brush GetUnfocused_MouseOver_BorderBrush(DependencyObject element) =>
            (Brush)element.GetValue(Unfocused_MouseOver_BorderBrushProperty);
        #endregion

        #region Focused_BorderBrush
        public static readonly System.Windows.DependencyProperty Focused_BorderBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("Focused_BorderBrush", typeof(Brush), typeof(ComboBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0078d7")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetFocused_BorderBrush(DependencyObject element, Brush value) =>
            element.SetValue(Focused_BorderBrushProperty, value);

        public static Brush GetFocused_BorderBrush(DependencyObject element) =>
            (Brush)element.GetValue(Focused_BorderBrushProperty);
        #endregion

        #region PopupBackground
        /// <summary>
        /// Background brush for the drop-down popup, used wherever a template binds to it.
        /// </summary>
        public static readonly System.Windows.DependencyProperty PopupBackgroundProperty =
            System.Windows.DependencyProperty.RegisterAttached("PopupBackground", typeof(Brush), typeof(ComboBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e5e5e5")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetPopupBackground(DependencyObject element, Brush value) =>
            element.SetValue(PopupBackgroundProperty, value);

        public static Brush GetPopupBackground(DependencyObject element) =>
            (Brush)element.GetValue(PopupBackgroundProperty);
        #endregion

        #region PopupBorderBrush
        /// <summary>
        /// Border brush for the popup; like the rest, its default is parsed once when the type is
        /// initialized.
        /// </summary>
        public static readonly System.Windows.DependencyProperty PopupBorderBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("PopupBorderBrush", typeof(Brush), typeof(ComboBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetPopupBorderBrush(DependencyObject element, Brush value) =>
            element.SetValue(PopupBorderBrushProperty, value);

        public static Brush GetPopupBorderBrush(DependencyObject element) =>
            (Brush)element.GetValue(PopupBorderBrushProperty);
        #endregion
        
        #region DisabledBackgroundBrush
        public static readonly System.Windows.DependencyProperty DisabledBackgroundBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("DisabledBackgroundBrush", typeof(Brush), typeof(ComboBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetDisabledBackgroundBrush(DependencyObject element, Brush value) =>
            element.SetValue(DisabledBackgroundBrushProperty, value);

        public static Brush GetDisabledBackgroundBrush(DependencyObject element) =>
            (Brush)element.GetValue(DisabledBackgroundBrushProperty);
        #endregion

        #region DisabledForegroundBrush
        /// <summary>
        /// The default disabled foreground is the same hex string used in ButtonAssist and
        /// CheckBoxAssist, but each is a separate registration, so a value set through one class
        /// does not change the others.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DisabledForegroundBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("DisabledForegroundBrush", typeof(Brush), typeof(ComboBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7a7a7a")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetDisabledForegroundBrush(DependencyObject element, Brush value) =>
            element.SetValue(DisabledForegroundBrushProperty, value);

        public static Brush GetDisabledForegroundBrush(DependencyObject element) =>
            (Brush)element.GetValue(DisabledForegroundBrushProperty);
        #endregion

    }
}
