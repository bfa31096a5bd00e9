/*
 * Window contract with Show, Close and a Closed event.
 */
using System;

namespace VelleVel.UserInterface.Views
{
    public interface IWindow
    {
        event EventHandler Closed;

        void Show();

        void Close();
    }
}
