/*
 * A WPF dialog for setting delays and overlaps between works. The constructor that takes a handle
 * makes that native window the owner, binds to the given model or to the dialog itself, and
 * removes the maximize and minimize buttons once the window has loaded. Pressing Enter or F2 in a
 * text box writes its text to the binding source right away. The OK handler accepts the dialog and
 * closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using Pelvira.Wpf.Extensions;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>
    /// Interaction logic for McsDelayDependenceDialog.xaml
    /// </summary>
    public partial class McsDelayDependenceDialog
    {
        /// <summary>
        /// Создание нового окна назначения задержек/перекрытий работ
        /// </summary>
        public McsDelayDependenceDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Создание нового окна назначения задержек/перекрытий работ
        /// </summary>
        /// <param name="handle">Хэндл владельца</param>
        /// <param name="model">Временная модель задержек/перекрытий</param>
        public McsDelayDependenceDialog(IntPtr handle, object model)
            : this()
        {
            // Setting the owner through WindowInteropHelper lets a window that is known only by
            // its native handle own this dialog.
            new WindowInteropHelper(this).Owner = handle;

            // If no model is passed, bindings resolve against the dialog's own properties.
            DataContext = model != null ? model : this;

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            this.RemoveMaxMinButtons();
        }

        private void TextBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;

            switch (e.Key)
            {
                case Key.Enter:
                case Key.F2:
                    // Writing the text on Enter or F2 updates the model without waiting for the
                    // box to lose focus. The event is not marked handled, so the key still reaches
                    // the box.
                    BindingExpression be =
                      BindingOperations.GetBindingExpression(tb, TextBox.TextProperty);
                    if (be != null)
                    {
                        be.UpdateSource();
                    }
                    break;
            }
        }

        private void OkButton(object sender, RoutedEventArgs e)
        {
            // DialogResult can be set only when the window was shown with ShowDialog, and then
            // ShowDialog returns true.
            DialogResult = true;
            Close();
        }
    }
}
