/*
 * Base window that chains dialogs: each new window takes the top of the shared WindowStack as its
 * Owner and pushes itself, and OnClosed pops the top entry.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using VelveNix.Helpers;

namespace VelveNix.Views
{
    public class WindowBase : Window
    {
        private readonly WindowStack _stack;

        public WindowBase()
        {
            // Requires WindowStack to be registered in SimpleIoc before any window is constructed.
            _stack = SimpleIoc.Default.GetInstance<WindowStack>();
            if (_stack.Count > 0)
                Owner = _stack.Peek();
            _stack.Push(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            _stack.Pop();
            base.OnClosed(e);
        }
    }
}
