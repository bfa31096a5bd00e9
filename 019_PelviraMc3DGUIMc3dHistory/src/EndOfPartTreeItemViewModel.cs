/*
 * Leaf tree item that, on each state update, forbids children and sets its fixed name and icon.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class EndOfPartTreeItemViewModel : TreeItemViewModel
	{
		protected override void UpdateStateOverride()
		{
			base.UpdateStateOverride();
			CanHaveItems = false;
			Name = Resources.EndOfPart;
			ImageIndex = ImageIndex.TI_EndOfPart;
		}
	}
}
