/*
 * Origin of a selection; None is 0 and therefore the default value.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	enum SelectionSource
	{
		None,
		Tree,
		Document,
	}
}
