/*
 * A text editor for a property row that commits only on request. Typed text stays in the TextBox
 * until Enter or Tab writes it to Value, and leaving the box any other way reloads the text from
 * Value. OnApplyTemplate creates the binding, OnKeyDown commits it and Editor_LostKeyboardFocus
 * refreshes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;

namespace Pelvira.Wpf.Controls
{
    [TemplatePart(Name = "PART_Presenter", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_Editor", Type = typeof(TextBox))]
    public class McPropertyListBoxItemEditor_TextBox : McPropertyListBoxItemEditor
    {
        static McPropertyListBoxItemEditor_TextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McPropertyListBoxItemEditor_TextBox), new FrameworkPropertyMetadata(typeof(McPropertyListBoxItemEditor_TextBox)));
        }

        public McPropertyListBoxItemEditor_TextBox() : base()
        {
        }

        public new TextBox Editor
        {
            get { return base.Editor as TextBox; }
        }

        public new TextBlock Presenter
        {
            get { return base.Presenter as TextBlock; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The Explicit trigger stops keystrokes from reaching Value; only the UpdateSource
            // call in OnKeyDown pushes the text.
            var binding = new Binding("Value") { Converter = McPropertyListBoxItemValueToStringDefaultConverter.Instance, ConverterParameter = DataContext, UpdateSourceTrigger = UpdateSourceTrigger.Explicit };

            var presenter = Presenter;
            if (presenter != null)
            {
                presenter.SetBinding(TextBlock.TextProperty, binding);
            }

            var editor = Editor;
            if(editor != null)
            {
                editor.SetBinding(TextBox.TextProperty, binding);
                editor.LostKeyboardFocus += Editor_LostKeyboardFocus;
            }
        }

        /// <summary>
        /// Enter or Tab inside the editor commits the text, moves focus to this control and marks
        /// the key handled, so Tab does not also move focus onward. UpdateSource must run before
        /// Focus. Taking focus away fires Editor_LostKeyboardFocus, whose UpdateTarget would
        /// otherwise overwrite the typed text with the old value.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Tab)
            {
                var editor = Editor;
                if(editor != null && editor.IsKeyboardFocusWithin)
                {
                    var bindingExpression = editor.GetBindingExpression(TextBox.TextProperty);
                    if(bindingExpression != null)
                    {
                        bindingExpression.UpdateSource();
                    }

                    this.Focus();
                    e.Handled = true;
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Reloading from Value discards any uncommitted text. For example, typing 42 over 10 and
        /// then clicking elsewhere shows 10 again. After a commit, it shows the stored value as the
        /// converter formats it.
        /// </summary>
        private void Editor_LostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            var editor = Editor;
            if(editor != null)
            {
                var bindingExpression = editor.GetBindingExpression(TextBox.TextProperty);
                if(bindingExpression != null)
                {
                    bindingExpression.UpdateTarget();
                }
            }
        }
    }
}
