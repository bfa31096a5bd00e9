/*
 * Dialog window for creating an entry. The constructor loads the XAML, attaches the window to a
 * native owner handle and binds the supplied view model. When the window has loaded, its own
 * native handle is written back to the view model, so the view model only holds that handle after
 * Loaded. Escape ends the window: as a cancelled dialog when shown modally, and by a plain close
 * otherwise.
 */
using System;
using Pelvira.Wpf;
using Pelvira.Wpf.Extensions;
using McSpec.ViewModels;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using McSpec.Resources;
using Pelvira.Wpf.Controls;

namespace McSpec
{
    /// <summary>
    /// Interaction logic for CreateEntryWindow.xaml
    /// </summary>
    public partial class CreateEntryWindow : McWindow
    {
        private CreateEntryWindow_ViewModel m_VM;

        protected override WindowPersistedParameters PersistedParameters
        {
            get { return WindowPersistedParameters.Position | WindowPersistedParameters.Size; }
        }

        public CreateEntryWindow(IntPtr handle, CreateEntryWindow_ViewModel viewModel)
        {
            InitializeComponent();
            m_VM = viewModel;
            // устанавливаем владельца окна
            WindowInteropHelper helper = new WindowInteropHelper(this);
            // The owner is a native handle rather than a WPF Window, so it is set through
            // WindowInteropHelper, which allows this before the window has a handle of its own.
            helper.Owner = handle;
            // устанавливаем контекст данных
            DataContext = m_VM;

            // Loaded handlers run in subscription order, so the common McWindow handler runs
            // before OnLoaded.
            Loaded += McWindow.CommonWindow_Loaded;
            KeyDown += CreateEntryWindow_KeyDown;
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Handle stays zero until the native window exists, which is why it is read here and
            // not in the constructor.
            var wndHelper = new WindowInteropHelper(this);
            if (m_VM != null)
            {
                m_VM.WindowHandle = wndHelper.Handle;
            }
        }

        private void Mass_TextBox_PreviewMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            if (sender is McWatermarkTextBox textBox)
            {
                textBox.SelectAll();
            }
        }

        private void CreateEntryWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // if the event has been already handled
            if (e.Handled == true)
                return;

            if (e.Key == Key.Escape)
            {
                // DialogResult can only be set on a window opened with ShowDialog and throws
                // otherwise; setting it to false closes the dialog.
                if (ComponentDispatcher.IsThreadModal)
                {
                    DialogResult = false;
                    return;
                }

                Close();
            }
        }
    }
}
