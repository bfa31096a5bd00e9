/*
 * Leaf tree item for a projection sketch entity that is kept visible after every state update.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class ProjectionSketchTreeItemViewModel : HistoryItemTreeItemViewModel
	{
		#region Constructors

		/// <summary/>
		public ProjectionSketchTreeItemViewModel(McObjectId objectId) : base(objectId)
		{
			CanHaveItems = false;
			ImageIndex = 22;
		}

		#endregion


		#region Protected

		#region Methods

		protected override void UpdateStateOverride()
		{
			base.UpdateStateOverride();

			// Overrides the visibility the base update took from IsShownInTree.
			IsVisible = true;
		}

		#endregion

		#endregion
	}
}
