/*
 * Moves keyboard focus to a WPF element and forces its focus rectangle to show, by using
 * reflection to reach non-public static members of KeyboardNavigation. Focus queues the work on
 * the element's dispatcher, turns the always-show flag on, focuses the element and asks for the
 * visual, then restores the earlier flag in a finally block.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace HostMgd.DCL
{
    public sealed class KeyboardNavigationHack : IDisposable
    {
        private PropertyInfo alwaysShowFocusVisual;
        private MethodInfo showFocusVisual;

        public KeyboardNavigationHack()
        {
            var type = typeof(KeyboardNavigation);
            // Both lookups yield null when no member with that name and binding exists, and later
            // calls through them would then throw NullReferenceException.
            this.alwaysShowFocusVisual = 
                type.GetProperty("AlwaysShowFocusVisual", BindingFlags.Static | BindingFlags.NonPublic);
            this.showFocusVisual = 
                type.GetMethod("ShowFocusVisual", BindingFlags.Static | BindingFlags.NonPublic);
        }

        public void ShowFocusVisual()
        {
            this.showFocusVisual.Invoke(null, null);
        }

        public bool AlwaysShowFocusVisual
        {
            get
            {
                return (bool)this.alwaysShowFocusVisual.GetValue(null, null);
            }
            set
            {
                this.alwaysShowFocusVisual.SetValue(null, value, null);
            }
        }

        public void Dispose()
        {
            // Only drops the reflection handles; the flag changed through them is restored by
            // Focus, not here.
            this.alwaysShowFocusVisual = null;
            this.showFocusVisual = null;
        }

        static public void Focus(UIElement element)
        {
            if (element != null)
            {
                // Background priority runs the work after higher-priority dispatcher work such as
                // layout, so Focus returns before focus actually moves.
                element.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    using (var hack = new KeyboardNavigationHack())
                    {
                        bool before = hack.AlwaysShowFocusVisual;
                        hack.AlwaysShowFocusVisual = true;
                        try
                        {
                            Keyboard.Focus(element);
                            hack.ShowFocusVisual();
                        }
                        finally
                        {
                            hack.AlwaysShowFocusVisual = before;
                        }
                    }
                }));
            }
        }
    }
}
