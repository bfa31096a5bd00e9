/*
 * An IWindow with no visible window: Show does nothing, and Close only raises Closed.
 */
using System;

namespace VelleVel.UserInterface.Views
{
	internal class FakeWindow : IWindow
	{
		public event EventHandler Closed = (a, b) => { };

		public void Close()
		{
			Closed(this, EventArgs.Empty);
		}

		public void Show()
		{
		}
	}
}
