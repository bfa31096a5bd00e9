/*
 * Implements a text block that switches into an in-place editor. Text holds the committed value
 * and ChangingText holds the value being edited, and OnTextChanged copies every new Text into
 * ChangingText. Setting IsInEditMode to true snapshots Text into oldText. Setting it to false
 * writes ChangingText back to Text, then rereads the bound source through reflection so the shown
 * text follows what the source kept. A middle click or double click enters edit mode; Enter,
 * Escape or losing focus in the edit box leaves it, and Escape first restores the snapshot.
 */
using Pelvira.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Customizable control for data entry
    /// </summary>
    public partial class McEditableTextBlock
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(McEditableTextBlock),
            new PropertyMetadata("", new PropertyChangedCallback(OnTextChanged))
            );

        /// <summary>
        /// Text as it was when edit mode was entered; Escape copies it back into ChangingText so
        /// the pending edit is dropped.
        /// </summary>
        string oldText = null;

        public static readonly DependencyProperty ChangingTextProperty =
            DependencyProperty.Register(
            "ChangingText",
            typeof(string),
            typeof(McEditableTextBlock),
            new PropertyMetadata("")
            );

        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register(
            "IsEditable",
            typeof(bool),
            typeof(McEditableTextBlock),
            new PropertyMetadata(true)
            );

        /// <summary>
        /// Reflection handle to BindingExpression's non-public SourceValue property, looked up once
        /// for the type and read after each commit to learn what the source actually holds.
        /// </summary>
        static System.Reflection.PropertyInfo m_sourceValueInfo =
            typeof(BindingExpression).GetProperty(
            "SourceValue",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        public static readonly DependencyProperty IsInEditModeProperty =
            DependencyProperty.Register(
            "IsInEditMode",
            typeof(bool),
            typeof(McEditableTextBlock),
            new PropertyMetadata(false)
            );

        public static readonly DependencyProperty TextFormatProperty =
            DependencyProperty.Register(
            "TextFormat",
            typeof(string),
            typeof(McEditableTextBlock),
            new PropertyMetadata("{0}"));

        public McEditableTextBlock()
        {
            InitializeComponent();

            // Lets the control itself take keyboard focus; clearing FocusVisualStyle stops WPF
            // drawing a focus rectangle around it.
            Focusable = true;
            FocusVisualStyle = null;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static void OnTextChanged(DependencyObject element, DependencyPropertyChangedEventArgs arg)
        {
            if (element is McEditableTextBlock)
            {
                McEditableTextBlock obj = element as McEditableTextBlock;
                obj.ChangingText = obj.Text;
            }
        }

        public string ChangingText
        {
            get { return (string)GetValue(ChangingTextProperty); }
            set { SetValue(ChangingTextProperty, value); }
        }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public bool IsInEditMode
        {
            // Reads false whenever IsEditable is false, even if the stored flag is still true.
            get { return IsEditable && (bool)GetValue(IsInEditModeProperty); }
            set
            {
                if (IsEditable)
                {
                    // Compares against the getter, so a second request to leave, such as LostFocus
                    // followed by LostKeyboardFocus, returns here and commits nothing twice.
                    if (value == IsInEditMode)
                        return;

                    if (value)
                    {
                        oldText = Text;
                        ChangingText = Text;
                    }
                    else if (Text != ChangingText)
                    {
                        Text = ChangingText;//Без этого не срабатывает binding из вида в модель

                        BindingExpression bex = GetBindingExpression(McEditableTextBlock.TextProperty);
                        if (bex != null)
                        {
                            // If a string source holds a different value after the write, Text is
                            // set to that value so view and model agree.
                            object sourceValue = m_sourceValueInfo.GetGetMethod(true).Invoke(bex, null);
                            string oldValue = sourceValue as string;

                            // A null source counts too: with Text "abc" and a source that kept
                            // null, Text becomes null. A non-null, non-string source leaves Text
                            // as written.
                            if ((sourceValue == null || oldValue != null) && Text != oldValue)
                                Text = oldValue;//Чтобы менять не только вид, но и модель
                        }
                    }
                    // The stored flag flips only after the commit above, so while Text is being
                    // written the control still reports edit mode.
                    SetValue(IsInEditModeProperty, value);
                }
            }
        }

        public string TextFormat
        {
            get { return (string)GetValue(TextFormatProperty); }
            set
            {
                // Only this CLR setter maps an empty format to "{0}"; values arriving through
                // SetValue or a binding are stored unchanged.
                if (value == "")
                    value = "{0}";
                SetValue(TextFormatProperty, value);
            }
        }

        public string FormattedText
        {
            // Example: TextFormat "{0} mm" with Text "12" gives "12 mm". As a plain property it
            // raises no change notification when Text or TextFormat changes.
            get { return String.Format(Util.GetCulture(), TextFormat, Text); }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var tb = (sender as TextBox);
            tb.Focus();
            // Selecting everything on load means the first keystroke replaces the whole value.
            tb.SelectAll();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsInEditMode = false;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                IsInEditMode = false;
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                ChangingText = oldText;//Без этого при нжатии Esc текст не восстановится в Textbox
                IsInEditMode = false;
                e.Handled = true;
                return;
            }

        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (e.MiddleButton == MouseButtonState.Pressed)
            {
                // The middle button enters edit mode without marking the event handled; a double
                // click (ClickCount 2) does mark it handled.
                IsInEditMode = true;
            }
            else if (e.ClickCount == 2)
            {
                IsInEditMode = true;
                e.Handled = true;
            }
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            IsInEditMode = false;
        }
    }
}
