/*
 * Declares this module's image library and the pack URI of its Resources folder.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	using Pelvira.Wpf.Media;

	public partial class ImageLibrary : McImageLibrary
	{
		private const string ResourceFolderPath = "pack://application:,,,/"
			+ "Mc3dGUI;"
			+ "component/"
			+ "Mc3dHistory/Resources/";

		public ImageLibrary()
		{
		}
	}
}
