/*
 * Leaf node for a sketch profile. After the base update it forces itself visible, overriding the
 * base rule that hides items not shown in the tree.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class SketchProfileTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        #region Constructors
        public SketchProfileTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_SketchProfile;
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
