/*
 * TextBox that, while loaded, hooks its window's message processing to answer one window message
 * with a fixed value when it has keyboard focus. Loaded adds the hook and Unloaded removes it.
 * When keyboard focus leaves and the Text binding uses a LostFocus trigger, it also raises
 * LostFocus.
 */
using System;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;

namespace Pelvira.Wpf.Controls
{
    public class McTextBox : System.Windows.Controls.TextBox
    {
        public McTextBox()
        {
            Loaded += McTextBox_Loaded;
            Unloaded += McTextBox_Unloaded;
        }

        /// <summary>
        /// Kept so Unloaded removes the hook from the same source that Loaded added it to.
        /// </summary>
        HwndSource _hwndSource;
        
        void McTextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if(_hwndSource == null)
                _hwndSource = System.Windows.PresentationSource.FromVisual(sender as System.Windows.Media.Visual) as HwndSource;

            // The lookup can give null, and then no hook is added.
            if(_hwndSource != null)
                _hwndSource.AddHook(ChildHwndSourceHook);
        }

        void McTextBox_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_hwndSource != null)
                _hwndSource.RemoveHook(ChildHwndSourceHook);

            // Cleared so the next Loaded looks up the source again.
            _hwndSource = null;
        }

        private IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Any other message, or this one without keyboard focus, returns zero and leaves
            // handled false.
            if (msg == 0x0087)
            {
                if (IsKeyboardFocused)
                {
                    handled = true;
                    return new IntPtr(0x8D);
                }
            }
            return IntPtr.Zero;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            BindingExpression be = GetBindingExpression(TextProperty);
            if (be != null && be.ParentBinding != null)
            {
                // Other triggers are left alone. Only a LostFocus-triggered binding gets the event
                // raised on loss of keyboard focus.
                if (be.ParentBinding.UpdateSourceTrigger == UpdateSourceTrigger.LostFocus)
                {
                    this.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.UIElement.LostFocusEvent));
                }
            }
        }
    }
}
