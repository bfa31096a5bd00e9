/*
 * Wraps an editor element and writes its bound value back to the source only once the user has
 * typed a digit or letter into it and keyboard focus has left the whole control. The editor's key
 * handler sets an edited flag, and the focus handler pushes the editor's binding for the target
 * property and then clears the flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelvira.Wpf.Controls.PropertyGrid {
    public class DifferentValuesControl : ContentControl {
        /// <summary>
        /// Property on the editor whose binding expression is pushed to its source; when null, no
        /// update happens.
        /// </summary>
        private DependencyProperty m_TargetProperty;
        private bool m_WasEdited = false;

        #region Свойства зависимости

        /// <summary>
        /// Окно редактирования
        /// </summary>
        public FrameworkElement DefaultEditor
        {
            get
            {
                return (FrameworkElement)this.GetValue(DefaultEditorProperty);
            }

            set
            {
                this.SetValue(DefaultEditorProperty, value);
            }
        }

        /// <summary>
        /// Зависимость для окна редактирования
        /// </summary>
        public static readonly DependencyProperty DefaultEditorProperty;

        #endregion

        #region Конструкторы

        static DifferentValuesControl()
        {
            // Определим зависимость для связывания окна редактирования отдельных свойств элемента с 
            // контентом родительского контрола
            DefaultEditorProperty = DependencyProperty.Register("DefaultEditor", typeof(FrameworkElement), typeof(DifferentValuesControl), new UIPropertyMetadata(null));

            // Определим шаблон по-умолчанию для контрола
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DifferentValuesControl), new FrameworkPropertyMetadata(typeof(DifferentValuesControl)));
        }
        #endregion

        /// <summary>
        /// With a null editor no key handler is attached, so the edited flag never turns on and
        /// nothing is committed.
        /// </summary>
        public DifferentValuesControl(FrameworkElement elem, DependencyProperty TargetProperty) {
            this.DefaultEditor = elem;
            this.m_TargetProperty = TargetProperty;
            this.LostFocus += DifferentValuesControl_LostFocus;

            if(this.DefaultEditor != null) {
                this.DefaultEditor.PreviewKeyDown += DefaultEditor_PreviewKeyDown;
            }
        }

        private void DefaultEditor_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (!this.m_WasEdited) {
                // These Key ranges cover the digit keys, the letters and the numpad digits, so
                // keys such as Backspace or Delete alone never mark the value as edited.
                if ((e.Key >= Key.D0 && e.Key <= Key.Z) ||
                    (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)) {
                    this.m_WasEdited = true;
                }
            }
        }

        private void DifferentValuesControl_LostFocus(object sender, RoutedEventArgs e) {
            // LostFocus also arrives when focus moves between inner elements, so the commit waits
            // until focus has left the control entirely.
            if (!this.IsKeyboardFocusWithin && this.m_WasEdited) {
                if (this.DefaultEditor != null && this.m_TargetProperty != null) {
                    var binding = this.DefaultEditor.GetBindingExpression(this.m_TargetProperty);
                    binding?.UpdateSource();
                }

                // Cleared so the next commit needs new typing.
                this.m_WasEdited = false;
            }
        }
    }
}
