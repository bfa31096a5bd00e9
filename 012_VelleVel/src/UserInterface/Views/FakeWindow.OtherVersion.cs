/*
 * Stands in for a window: Show does nothing, and Close just raises Closed.
 */
using System;

namespace VelleVel.UserInterface.Views
{
    internal class FakeWindow : IWindow
    {
        public event EventHandler Closed = (_, __) => { };

        public void Close()
        {
            Closed(this, EventArgs.Empty);
        }

        public void Show() { }
    }
}
