/*
 * Adds Escape/Enter handling for text boxes in a WPF window, turned on per window by
 * SpecialCloseBehaviorEnabled. While enabled, the window follows keyboard focus and stores the
 * focused TextBox and a snapshot of its text in private attached properties. The first Escape
 * restores the snapshot and the first Enter commits the text and makes it the new snapshot; both
 * push the value to the binding source, select all text and mark the key handled. A flag then lets
 * the next Escape or Enter pass through unhandled until the text, the selection or the focused
 * text box changes. Each text box holds only a weak reference back to its window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Pelvira.Wpf.AttachedProperties
{
    public static class WindowAttached
    {
        /// <summary>
        /// A plain flag with default false; nothing in this class reads it, and its getter returns
        /// false for a null window.
        /// </summary>
        public static readonly DependencyProperty IsClosedByOKButtonProperty = DependencyProperty.RegisterAttached(
            "IsClosedByOKButton",
            typeof(bool),
            typeof(WindowAttached),
            new PropertyMetadata(false));

        [System.Windows.AttachedPropertyBrowsableForType(typeof(Window))]
        public static bool GetIsClosedByOKButton(Window window)
        {
            return window != null && (bool)window.GetValue(IsClosedByOKButtonProperty);
        }

        public static void SetIsClosedByOKButton(Window window, bool isClosedByOKButton)
        {
            if (window != null)
            {
                window.SetValue(IsClosedByOKButtonProperty, isClosedByOKButton);
            }
        }

        public static readonly DependencyProperty SpecialCloseBehaviorEnabledProperty = DependencyProperty.RegisterAttached(
            "SpecialCloseBehaviorEnabled",
            typeof(bool),
            typeof(WindowAttached),
            new PropertyMetadata(false, SpecialCloseBehaviorEnabledPropertyChanged));

        [System.Windows.AttachedPropertyBrowsableForType(typeof(Window))]
        public static bool GetSpecialCloseBehaviorEnabled(Window window)
        {
            return window != null && (bool)window.GetValue(SpecialCloseBehaviorEnabledProperty);
        }

        public static void SetSpecialCloseBehaviorEnabled(Window window, bool enabled)
        {
            if (window != null)
            {
                window.SetValue(SpecialCloseBehaviorEnabledProperty, enabled);
            }
        }

        private static void SpecialCloseBehaviorEnabledPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is Window window))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                window.KeyDown += Window_KeyDown;
                window.PreviewGotKeyboardFocus += Window_PreviewGotKeyboardFocus;

                // Focus events only report later changes, so the element focused at the moment of
                // enabling is recorded now; it is null if that element is not a TextBox.
                SetFocusedTextBox(window, Keyboard.FocusedElement as System.Windows.Controls.TextBox);
            }
            else
            {
                // Clearing the focused text box first lets its change handler detach the text
                // box's events and drop the snapshot before the window handlers go.
                window.ClearValue(FocusedTextBoxProperty);

                window.KeyDown -= Window_KeyDown;
                window.PreviewGotKeyboardFocus -= Window_PreviewGotKeyboardFocus;
            }
        }

        private static readonly DependencyProperty FocusedTextBoxProperty = DependencyProperty.RegisterAttached(
            "FocusedTextBox",
            typeof(System.Windows.Controls.TextBox),
            typeof(WindowAttached),
            new PropertyMetadata(null, FocusedTextBoxPropertyChanged));

        [System.Windows.AttachedPropertyBrowsableForType(typeof(Window))]
        private static System.Windows.Controls.TextBox GetFocusedTextBox(Window window)
        {
            return window != null ? (System.Windows.Controls.TextBox)window.GetValue(FocusedTextBoxProperty) : null;
        }

        private static void SetFocusedTextBox(Window window, System.Windows.Controls.TextBox textBox)
        {
            if (window != null)
            {
                window.SetValue(FocusedTextBoxProperty, textBox);
            }
        }

        private static void FocusedTextBoxPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is Window window))
            {
                return;
            }

            var oldTextBox = e.OldValue as System.Windows.Controls.TextBox;
            var newTextBox = e.NewValue as System.Windows.Controls.TextBox;

            // Runs only when the focused text box actually changes, so reassigning the same box
            // keeps its snapshot and its pending flag.
            if (!ReferenceEquals(oldTextBox, newTextBox))
            {
                if (oldTextBox != null)
                {
                    oldTextBox.ClearValue(OwningWindowReferenceProperty);
                    window.ClearValue(FocusedTextBoxBackupTextProperty);

                    oldTextBox.SelectionChanged -= FocusedTextBox_SelectionChanged;
                    oldTextBox.TextChanged -= FocusedTextBox_TextChanged;
                }

                if (newTextBox != null)
                {
                    // The text box keeps only a weak reference to its window, so the box's event
                    // handlers can find the window without holding it alive.
                    newTextBox.SetValue(OwningWindowReferenceProperty, new System.WeakReference(obj));
                    // The snapshot is taken when the box gains tracking, and Escape restores
                    // exactly this text.
                    window.SetValue(FocusedTextBoxBackupTextProperty, newTextBox.Text);

                    newTextBox.SelectionChanged += FocusedTextBox_SelectionChanged;
                    newTextBox.TextChanged += FocusedTextBox_TextChanged;
                }
                else
                {
                    obj.SetValue(FocusedTextBoxBackupTextProperty, null);
                }

                // A newly focused box always starts with its first Escape or Enter being handled.
                obj.SetValue(EscapeOrEnterPressedProperty, false);
            }
        }

        /// <summary>
        /// Text to restore on Escape; replaced after each Enter and cleared when no text box is
        /// tracked.
        /// </summary>
        private static readonly DependencyProperty FocusedTextBoxBackupTextProperty = DependencyProperty.RegisterAttached(
            "FocusedTextBoxBackupText",
            typeof(string),
            typeof(WindowAttached),
            new PropertyMetadata(null));

        [System.Windows.AttachedPropertyBrowsableForType(typeof(Window))]
        private static string GetFocusedTextBoxBackupText(Window window)
        {
            return window != null ? (string)window.GetValue(FocusedTextBoxBackupTextProperty) : null;
        }

        private static void SetFocusedTextBoxBackupText(Window window, string text)
        {
            if (window != null)
            {
                window.SetValue(FocusedTextBoxBackupTextProperty, text);
            }
        }

        /// <summary>
        /// True after an Escape or Enter has been handled and nothing has changed since; while
        /// true, further Escape/Enter presses are not handled here.
        /// </summary>
        private static readonly DependencyProperty EscapeOrEnterPressedProperty = DependencyProperty.RegisterAttached(
            "EscapeOrEnterPressed",
            typeof(bool),
            typeof(WindowAttached),
            new PropertyMetadata(false));

        [System.Windows.AttachedPropertyBrowsableForType(typeof(Window))]
        private static bool GetEscapeOrEnterPressed(Window window)
        {
            return window != null && (bool)window.GetValue(EscapeOrEnterPressedProperty);
        }

        private static void SetEscapeOrEnterPressed(Window window, bool pressed)
        {
            if (window != null)
            {
                window.SetValue(EscapeOrEnterPressedProperty, pressed);
            }
        }

        private static readonly DependencyProperty OwningWindowReferenceProperty = DependencyProperty.RegisterAttached(
            "OwningWindowReference",
            typeof(System.WeakReference),
            typeof(WindowAttached),
            new PropertyMetadata(null));

        [System.Windows.AttachedPropertyBrowsableForType(typeof(System.Windows.Controls.TextBox))]
        private static System.WeakReference GetOwningWindowReference(System.Windows.Controls.TextBox textBox)
        {
            return textBox != null ? (System.WeakReference)textBox.GetValue(OwningWindowReferenceProperty) : null;
        }

        private static void SetOwningWindowReference(System.Windows.Controls.TextBox textBox, System.WeakReference reference)
        {
            if (textBox != null)
            {
                textBox.SetValue(OwningWindowReferenceProperty, reference);
            }
        }

        private static Window GetOwningWindow(System.Windows.Controls.TextBox textBox)
        {
            if (textBox == null)
            {
                return null;
            }

            var windowReference = textBox.GetValue(OwningWindowReferenceProperty) as System.WeakReference;

            // Returns null when no reference was stored or the window has been collected.
            if (windowReference == null || !windowReference.IsAlive)
            {
                return null;
            }

            return windowReference.Target as Window;
        }

        /// <summary>
        /// Any caret or selection move re-arms the handling, so the next Escape or Enter is handled
        /// again.
        /// </summary>
        private static void FocusedTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.TextBox textBox))
            {
                return;
            }

            var window = GetOwningWindow(textBox);
            window?.SetValue(EscapeOrEnterPressedProperty, false);
        }

        private static void FocusedTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.TextBox textBox) || e == null)
            {
                return;
            }

            var window = GetOwningWindow(textBox);
            window?.SetValue(EscapeOrEnterPressedProperty, false);
        }

        private static void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is Window window) || e == null)
            {
                return;
            }

            if (e.Key == Key.Escape || e.Key == Key.Enter)
            {
                var specialCloseBehaviorEnabled = GetSpecialCloseBehaviorEnabled(window);
                var focusedTextBox = GetFocusedTextBox(window);
                var escapeOrEnterPressed = GetEscapeOrEnterPressed(window);

                // The handler is attached only while the behavior is on, but the flag is still
                // checked here; with no tracked text box, or after a press already handled, the
                // key goes on unhandled.
                if (specialCloseBehaviorEnabled && focusedTextBox != null && !escapeOrEnterPressed)
                {
                    BindingExpression textBoxExpression = focusedTextBox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);

                    // A TextBox inside a ComboBox template usually has no Text binding of its own,
                    // so the ComboBox.Text binding is used instead; otherwise no source is
                    // updated.
                    if (textBoxExpression == null)
                    {
                        var parentControl = focusedTextBox.TemplatedParent as FrameworkElement;

                        if (parentControl is ComboBox)
                        {
                            textBoxExpression = parentControl.GetBindingExpression(ComboBox.TextProperty);
                        }
                    }

                    if (e.Key == Key.Escape)
                    {
                        // Restoring the text first and then calling UpdateSource writes the
                        // snapshot back to the bound source as well.
                        focusedTextBox.Text = GetFocusedTextBoxBackupText(window);

                        // Errors raised while writing to the source are discarded, and the key is
                        // still handled.
                        try
                        {
                            textBoxExpression?.UpdateSource();
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            textBoxExpression?.UpdateSource();
                        }
                        catch
                        {
                        }

                        // The committed text becomes the new snapshot, so a later Escape goes back
                        // to it rather than to the text the box had when it got focus.
                        SetFocusedTextBoxBackupText(window, focusedTextBox.Text);
                    }

                    // Setting Text and SelectAll raise TextChanged and SelectionChanged, which
                    // clear the flag; setting it only after them keeps it true.
                    focusedTextBox.SelectAll();

                    SetEscapeOrEnterPressed(window, true);

                    // Marking the key handled keeps this press from reaching other handlers; the
                    // next Escape or Enter with nothing changed is not handled and goes on.
                    e.Handled = true;
                }
            }
        }

        private static void Window_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!(sender is Window window) || e == null)
            {
                return;
            }

            // With no previous focus the tracked box is left as it is; otherwise focus moving to
            // anything that is not a TextBox clears the tracking and the snapshot.
            if (e.OldFocus != null)
            {
                window.SetValue(FocusedTextBoxProperty, e.NewFocus as System.Windows.Controls.TextBox);
            }
        }
    }
}
