/*
 * Classifies a document's content; Standard and Part count alike as parts in the tree's context
 * menu.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public enum DocumentContentType
	{
		Simple,
		Standard,
		Part,
		Assembly,
	}
}
