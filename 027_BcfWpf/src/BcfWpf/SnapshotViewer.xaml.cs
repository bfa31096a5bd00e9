using LorraLix.Properties;
using System.Windows;
using System.Windows.Input;

namespace BcfWpf
{
	public partial class SnapshotViewer : Window
	{
		// CONSTRUCTOR
		public SnapshotViewer(SnapshotView snapshotView)
		{
			InitializeComponent();
			// Opens maximized with a localized title and shows the image SnapshotView already
			// decoded.
			this.Title = LorraLix.Properties.Resources.IDS_FULLSCREEN_VIEW;
			this.WindowState = WindowState.Maximized;
			this.image.Source = snapshotView.Image;
			this.KeyDown += new KeyEventHandler(SnapshotViewer_KeyDown);
		}

		/// <summary>
		/// Escape closes the window; other keys are ignored.
		/// </summary>
		private void SnapshotViewer_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				this.Close();
			}
		}
	}
}
