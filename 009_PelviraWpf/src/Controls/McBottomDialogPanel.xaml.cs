/*
 * Supplies the OK, Cancel, Help and Options buttons at the bottom of a dialog and acts on the
 * window that hosts it, found by walking up the visual tree. OK and Cancel end the dialog through
 * DialogResult while the thread runs a modal loop, and close the window otherwise; OK first flags
 * the window through WindowAttached. Help, reached by its button or by the F1 binding added on
 * Loaded, and Options each pass their ID and the window's native handle to Gate.CallService.
 */
using static Renlelia.Gate.IMGate;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.AttachedProperties;
using Pelvira.Wpf.ViewModels.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for McBottomDialogPanel.xaml
    /// </summary>
    public partial class McBottomDialogPanel : UserControl
    {
        /// <summary>
        /// Help topic ID; the default empty string makes HelpVisibility return Collapsed, hiding
        /// the help button.
        /// </summary>
        public static readonly DependencyProperty HelpIDProperty = DependencyProperty.Register
            (
                nameof(HelpID), typeof(string), typeof(McBottomDialogPanel), new PropertyMetadata(string.Empty)
            );
        /// <summary>
        /// Options page ID; an empty value, the default, makes OptionsVisibility return Collapsed.
        /// </summary>
        public static readonly DependencyProperty OptionsIDProperty = DependencyProperty.Register
            (
                nameof(OptionsID), typeof(string), typeof(McBottomDialogPanel), new PropertyMetadata(string.Empty)
            );
        public static readonly DependencyProperty CancelVisibilityProperty = DependencyProperty.Register
            (
                nameof(CancelVisibility), typeof(Visibility), typeof(McBottomDialogPanel), new PropertyMetadata(Visibility.Visible)
            );
        /// <summary>
        /// Defaults to true, so OK starts enabled unless a host turns it off.
        /// </summary>
        public static readonly DependencyProperty EnableOKProperty = DependencyProperty.Register
            (
                nameof(EnableOK), typeof(bool), typeof(McBottomDialogPanel), new PropertyMetadata(true)
            );
        public McBottomDialogPanel()
        {
            InitializeComponent();
            this.Loaded += McBottomDialogPanel_Loaded;
        }
        /// <summary>
        /// The key binding goes on the owning window rather than on this control, so F1 reaches the
        /// help command wherever focus sits inside the dialog.
        /// </summary>
        private void McBottomDialogPanel_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = this.FindVisualParent<Window>();
            if (window is not null)
            {
                KeyBinding helpBinding = new(new CommandItem(Brilelio.Properties.Resources.Help, HelpCommand_Execute), new KeyGesture(Key.F1));
                window.InputBindings.Add(helpBinding);
            }
        }
        private void HelpCommand_Execute(object? parameter)
        {
            Window? window = this.FindVisualParent<Window>();
            if (window is not null)
            {
                // WindowInteropHelper yields the window's native handle, which the service
                // receives alongside the help ID.
                WindowInteropHelper windowInteropHelper = new(window);
                Gate.CallService(ContextServiceType.Help, this.HelpID, windowInteropHelper.Handle);
            }
        }
        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            Window? window = this.FindVisualParent<Window>();
            if (window is null)
            {
                return;
            }
            // Set before the window closes, so the flag is already readable by anything that runs
            // while the window is closing.
            WindowAttached.SetIsClosedByOKButton(window, true);
            // IsThreadModal is true while a ShowDialog loop runs on this thread; setting
            // DialogResult then closes the window and makes ShowDialog return true.
            if (ComponentDispatcher.IsThreadModal)
            {
                try
                {
                    window.DialogResult = true;
                }
                catch (System.InvalidOperationException)
                {
                    // Setting DialogResult throws InvalidOperationException when this window was
                    // not opened with ShowDialog itself, for example a modeless window while
                    // another dialog is modal, so the window is closed directly instead.
                    window.Close();
                }
            }
            else
            {
                window.Close();
            }
        }
        /// <summary>
        /// Mirrors the OK path with DialogResult false and without the OK flag, so the caller sees
        /// false or a plain close.
        /// </summary>
        private void btnDialogCancel_Click(object sender, RoutedEventArgs e)
        {
            Window? window = this.FindVisualParent<Window>();
            if (window is not null)
            {
                if (ComponentDispatcher.IsThreadModal)
                {
                    try
                    {
                        window.DialogResult = false;
                    }
                    catch (System.InvalidOperationException)
                    {
                        window.Close();
                    }
                }
                else
                {
                    window.Close();
                }
            }
        }
        private void btnCallHelp_Click(object sender, RoutedEventArgs e)
        {
            // Reuses the F1 path; the parameter is not read there.
            HelpCommand_Execute(null);
        }
        /// <summary>
        /// Same pattern as help, with the options ID and the Options service type.
        /// </summary>
        private void btnCallOptions_Click(object sender, RoutedEventArgs e)
        {
            Window? window = this.FindVisualParent<Window>();
            if (window is not null)
            {
                WindowInteropHelper windowInteropHelper = new(window);
                Gate.CallService(ContextServiceType.Options, this.OptionsID, windowInteropHelper.Handle);
            }
        }
        /// <summary>
        /// Computed from HelpID on each read; a null or empty ID hides the help button.
        /// </summary>
        public Visibility HelpVisibility
        {
            get
            {
                return string.IsNullOrEmpty(this.HelpID) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public string? HelpID
        {
            get
            {
                return (string?)GetValue(HelpIDProperty);
            }
            set
            {
                SetValue(HelpIDProperty, value);
            }
        }
        public Visibility OptionsVisibility
        {
            get
            {
                return string.IsNullOrEmpty(this.OptionsID) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public string? OptionsID
        {
            get
            {
                return (string?)GetValue(OptionsIDProperty);
            }
            set
            {
                SetValue(OptionsIDProperty, value);
            }
        }

        public Visibility CancelVisibility
        {
            get
            {
                return (Visibility)GetValue(CancelVisibilityProperty);
            }
            set
            {
                SetValue(CancelVisibilityProperty, value);
            }
        }
        public bool EnableOK
        {
            get
            {
                return (bool)GetValue(EnableOKProperty);
            }
            set
            {
                SetValue(EnableOKProperty, value);
            }
        }
    }
}
