using System;

namespace HostMgd.ApplicationServices
{
	public sealed partial class Application
	{
		private static Windows.Window m_mainWindow;

		/// <summary>The application's COM object: the console host has none.</summary>
		private static object HostApplication => null;

		/// <summary>The application's main window; on the console host it wraps no native window (handle zero).</summary>
		public static unsafe Windows.Window MainWindow
		{
			get
			{
				if (m_mainWindow == null)
					m_mainWindow = new Windows.WindowOnHandle(null);
				return m_mainWindow;
			}
		}

		/// <summary>Opens a help topic: the console host has no help viewer.</summary>
		public static void InvokeHelp(string helpFile, string topic)
		{
		}
	}
}
