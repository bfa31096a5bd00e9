/*
 * Keeps one shared ImageLibrary, created by Initialize and dropped by Uninitialize; repeated calls
 * to either change nothing. GetImage and OnThemeChanged use ImageLib directly, so they need
 * Initialize first.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	using System.Windows.Media;
	using Pelvira.Wpf.Media;

	internal static class Images
	{
		private static bool Initialized { get; set; }
		public static ImageLibrary ImageLib { get; private set; }

		public static void Initialize()
		{
			if (!Initialized)
			{
				ImageLib = new ImageLibrary();
				Initialized = true;
			}
		}

		public static void Uninitialize()
		{
			if (Initialized)
			{
				ImageLib = null;
				Initialized = false;
			}
		}

		public static ImageSource GetImage(ImageIndex imageIndex, bool bGray)
		{
			return ImageLib.GetImage(imageIndex, bGray);
		}

		public static void OnThemeChanged()
		{
			ImageLib.Clear();
		}
	}
}
