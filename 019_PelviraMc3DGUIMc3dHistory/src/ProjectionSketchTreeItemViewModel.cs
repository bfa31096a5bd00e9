/*
 * Leaf node for a projection entity inside a sketch. After the base update it forces itself
 * visible, overriding the base rule that hides items not shown in the tree.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ProjectionSketchTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        #region Constructors
        public ProjectionSketchTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_Projection;
        }
        #endregion
        #region Protected methods
        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            
            IsVisible = true;
        }
        #endregion
    }
}
