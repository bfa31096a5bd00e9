/*
 * Tree node for a section whose children are its views. UpdateChildrenOverride rebuilds one
 * ViewTreeItemViewModel per view id, and UpdateStateOverride sets CanHaveItems when at least one
 * view exists.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class SectionTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        public SectionTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
            this.ImageIndex = ImageIndex.TI_Section;
        }

        protected override void UpdateChildrenOverride()
        {
            Section object_ = this.GetObjectOfType<Section>();
            // Returning before clearing keeps the previous children when the node is not bound to
            // a section.
            if (object_ == null)
                return;

            RemoveAllChildren();

            var views = object_.GetViews();
            if (views != null)
                foreach (var viewId in views)
                {
                    var child = new ViewTreeItemViewModel(viewId);
                    if (Add(child))
                        child.UpdateState();
                }
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            Section object_ = this.GetObjectOfType<Section>();
            if (object_ == null)
                return;

            var views = object_.GetViews();
            // A null view list is treated like an empty one.
            CanHaveItems = views != null && views.Count > 0;
        }
    }
}
