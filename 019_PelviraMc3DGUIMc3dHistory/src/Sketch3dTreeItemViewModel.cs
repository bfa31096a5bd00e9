/*
 * Tree node for a 3D sketch. Its children are its attached 3D constraints, unless the Pro version
 * hosts it in a solid, and in debug mode its projection entities. UpdateStateOverride sets
 * CanHaveItems from the same conditions, collapses the node when it is false, and copies the
 * edit-mode flag.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class Sketch3dTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        #region Private fields
        private bool _sketchIsInEditMode = false;
        #endregion
        #region Constructors
        public Sketch3dTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
            ImageIndex = ImageIndex.TI_Sketch;
        }
        #endregion
        #region Properties

        public bool SketchIsInEditMode
        {
            get
            {
                return _sketchIsInEditMode;
            }

            private set
            {
                if (_sketchIsInEditMode != value)
                {
                    _sketchIsInEditMode = value;
                    NotifyPropertyChanged("SketchIsInEditMode");
                }
            }
        }
        #endregion
        #region Protected methods
        protected override void UpdateChildrenOverride()
        {
            Mc3dSketch sketch = this.GetObjectOfType<Mc3dSketch>();
            // Returning before RemoveAllChildren keeps the existing children when the node is not
            // bound to a 3D sketch.
            if (sketch == null)
                return;

            RemoveAllChildren();
            // In the Pro version, sketches hosted in a solid list no constraints.
            // UpdateStateOverride applies the same condition when counting.
            if (!InternalTools.IsProVersion || ((HistoryItem)sketch).HostSolidID.IsNull)
            {
                var constraints = sketch.GetAttached3dConstraints();
                foreach (var constraint in constraints)
                {
                    var child = new ConstraintTreeItemViewModel(constraint.ID);
                    if (Add(child))
                        child.UpdateState();
                }
            }

            var tree = Tree as TreeViewModel;
            if (tree != null && tree.IsInDebugMode)
            {
                // Only ids of type ProjectionSketchEnt become children, and other containing
                // objects are skipped.
                var contObjs = sketch.GetContainingObjects();
                foreach (var contObj in contObjs)
                {
                    if (contObj.IdentifiesObjectOfType<ProjectionSketchEnt>())
                    {
                        var child = new ProjectionSketchTreeItemViewModel(contObj);
                        if (Add(child))
                            child.UpdateState();
                    }
                }
            }
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            Mc3dSketch sketch = this.GetObjectOfType<Mc3dSketch>();
            if (sketch == null)
                return;

            bool canHaveItems = false;
            // Constraints are counted only for sketches that can be constrained. Otherwise debug
            // mode alone decides below.
            if (sketch.CanBeConstrained)
            {
                if (!InternalTools.IsProVersion || ((HistoryItem)sketch).HostSolidID.IsNull)
                {
                    var constraints = sketch.GetAttached3dConstraints();
                    canHaveItems = constraints.Count > 0;
                }
            }

            if (!canHaveItems)
            {
                var tree = Tree as TreeViewModel;
                // Debug mode alone sets CanHaveItems, without checking whether any projection
                // entity exists.
                canHaveItems = tree != null && tree.IsInDebugMode;
            }

            CanHaveItems = canHaveItems;

            // A node with nothing to show is collapsed, so it does not stay open.
            if (!canHaveItems)
                IsExpanded = false;

            SketchIsInEditMode = sketch.IsInEditMode;
        }
        #endregion
    }
}
