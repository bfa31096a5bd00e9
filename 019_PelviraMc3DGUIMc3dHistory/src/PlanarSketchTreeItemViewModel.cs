/*
 * Tree node for a planar sketch. Its children are its attached 3D constraints and, in debug mode,
 * its profiles and projection entities. UpdateStateOverride works out whether such children exist
 * to set CanHaveItems, collapses the node when there are none, and copies the local-cut and
 * edit-mode flags.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class PlanarSketchTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        #region Private fields
        private bool _sketchIsLocalCut = false;
        private bool _sketchIsInEditMode = false;
        #endregion
        #region Constructors
        public PlanarSketchTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
            ImageIndex = ImageIndex.TI_Sketch;
        }
        #endregion
        #region Properties
        public bool SketchIsLocalCut
        {
            get
            {
                return _sketchIsLocalCut;
            }

            private set
            {
                if (_sketchIsLocalCut != value)
                {
                    _sketchIsLocalCut = value;
                    NotifyPropertyChanged("SketchIsLocalCut");
                }
            }
        }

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
            // Returning before RemoveAllChildren keeps the existing children when the node is not
            // bound to a sketch.
            PlanarSketch sketch = this.GetObjectOfType<PlanarSketch>();
            if (sketch == null)
                return;

            RemoveAllChildren();
            // In the Pro version, sketches hosted in a solid list no constraints. The same
            // condition gates the constraint count in UpdateStateOverride.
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
                // Only profile ids of type SketchProfile become children, and other ids are
                // skipped.
                var profiles = sketch.GetProfiles();
                foreach (var profile in profiles)
                {
                    if (profile.IdentifiesObjectOfType<SketchProfile>())
                    {
                        var child = new SketchProfileTreeItemViewModel(profile);
                        if (Add(child))
                            child.UpdateState();
                    }
                }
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
            PlanarSketch sketch = this.GetObjectOfType<PlanarSketch>();
            if (sketch == null)
                return;
            
            bool canHaveItems = false;
            // Constraints are counted only for sketches that can be constrained. Otherwise the
            // debug-mode checks below decide.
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
                canHaveItems = tree != null && tree.IsInDebugMode;
                if (canHaveItems)
                {
                    var profiles = sketch.Profiles;
                    // Any profile counts here. Without profiles, the containing objects are
                    // searched for a projection entity.
                    canHaveItems = profiles != null && profiles.Count > 0;
                    if (!canHaveItems)
                    {
                        var contObjects = sketch.ContainingObjects;
                        if (contObjects != null && contObjects.Count > 0)
                        {
                            // The lambda keeps canHaveItems true once any id is a
                            // ProjectionSketchEnt. Example: ids [line, projection] give true.
                            contObjects.ForEach(id => canHaveItems = canHaveItems || id.IdentifiesObjectOfTypeID(ProjectionSketchEnt.TypeID));
                        }
                    }
                }
            }

            CanHaveItems = canHaveItems;

            // A node left with nothing to show is collapsed, so it does not stay open.
            if (!canHaveItems)
                IsExpanded = false;

            SketchIsLocalCut = sketch.IsLocalCutSketch;
            SketchIsInEditMode = sketch.IsInEditMode;
        }
        #endregion
    }
}
