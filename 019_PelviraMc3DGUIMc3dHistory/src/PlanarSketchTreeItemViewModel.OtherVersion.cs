/*
 * Shows a planar sketch in the history tree. Its attached 3D constraints become children, and when
 * the tree is in debug mode so do its profiles and projection entities. UpdateStateOverride sets
 * CanHaveItems from the same two sources and copies the local-cut and edit-mode flags.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class PlanarSketchTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        #region Constructors

        /// <summary>
        /// Создает экземпляр класса PlanarSketchTreeItemViewModel.
        /// </summary>
        /// <param name="objectId">Id объекта HistoryItem.</param>
        public PlanarSketchTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
            ImageIndex = 20;  // sketch
        }
        #endregion


        #region Public

        #region Properties

        /// <summary>
        /// Свойство, указывающее, является ли эскиз лок-секущим: true - эскиз лок-секущий, false - эскиз не является лок-секущим.
        /// </summary>
        public bool SketchIsLocalCut
        {
            get => _sketchIsLocalCut;
            private set
            {
                if (_sketchIsLocalCut != value)
                {
                    _sketchIsLocalCut = value;
                    NotifyPropertyChanged("SketchIsLocalCut");
                }
            }
        }

        /// <summary>
        /// Свойство, указывающее, что эскиз находится в режиме редактирования: true - эскиз в режиме редактирования; false - эскиз не в режиме редактирования.
        /// </summary>
        public bool SketchIsInEditMode
        {
            get => _sketchIsInEditMode;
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

        #endregion

        #region Protected
        #region Methods

        protected override void UpdateChildrenOverride()
        {
            // If the sketch cannot be read, the method returns before RemoveAllChildren, so the
            // existing children are left in place.
            var sketch = GetObjectOfType<PlanarSketch>();
            if (sketch == null)
            {
                return;
            }
            RemoveAllChildren();

            // When the IsProVersion flag is set, a sketch hosted in a solid shows no constraint
            // children; without the flag every attached constraint is listed.
            if (!InternalTools.IsProVersion || sketch.HostSolidID.IsNull) // Про-версия
            {
                var childs = sketch.GetAttached3dConstraints();
                foreach (var child in childs)
                {
                    var treeItem = new ConstraintTreeItemViewModel(child.ID);
                    if (Add(treeItem))
                    {
                        treeItem.UpdateState();
                    }
                }
            }
            
            var tree = Tree as TreeViewModel;
            // Profiles and projection entities are added only in debug mode, and only ids of the
            // matching type are turned into items.
            if (tree != null && tree.IsInDebugMode)
            {
                var childs = sketch.GetProfiles();
                foreach (var child in childs)
                {
                    if (child.IdentifiesObjectOfType<SketchProfile>())
                    {
                        var treeItem = new SketchProfileTreeItemViewModel(child);
                        if (Add(treeItem))
                        {
                            treeItem.UpdateState();
                        }
                    }
                }
                var childs2 = sketch.GetContainingObjects();
                foreach (var child in childs2)
                {
                    if (child.IdentifiesObjectOfType<ProjectionSketchEnt>())
                    {
                        var treeItem = new ProjectionSketchTreeItemViewModel(child);
                        if (Add(treeItem))
                        {
                            treeItem.UpdateState();
                        }
                    }
                }
            }
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            var planarSketch = GetObjectOfType<PlanarSketch>();
            if (planarSketch == null)
            {
                return;
            }

            bool canHaveItems = false;
            // Constraints count only if the sketch can be constrained and passes the same
            // host-solid test that UpdateChildrenOverride uses.
            if (planarSketch.CanBeConstrained)
            {
                if (!InternalTools.IsProVersion || planarSketch.HostSolidID.IsNull) // Про-версия
                {
                    canHaveItems = planarSketch.GetAttached3dConstraints().Count > 0;
                }
            }

            // Debug mode alone is enough to allow children, because profiles and projections are
            // listed there.
            if (!canHaveItems)
            {
                var tree = Tree as TreeViewModel;
                canHaveItems = tree != null && tree.IsInDebugMode;
            }
            CanHaveItems = canHaveItems;
            if (!canHaveItems)
            { 
                // An item with no children is collapsed so that it does not stay expanded with
                // nothing under it.
                IsExpanded = false;
            }
            SketchIsLocalCut = planarSketch.IsLocalCutSketch;
            SketchIsInEditMode = planarSketch.IsInEditMode;
        }


        #endregion
        bool _sketchIsLocalCut;

        bool _sketchIsInEditMode;

        #endregion
    }
}
