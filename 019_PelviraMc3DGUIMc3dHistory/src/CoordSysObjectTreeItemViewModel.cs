/*
 * Tree node for work points, work axes and work planes, including the global coordinate system
 * elements: origin, three axes and three planes. One constructor wraps an existing object and
 * takes the icon and element type from its class. The other builds a placeholder with a null id,
 * named from GcsElementNames. EnsureGcsElement resolves a placeholder to a node bound to the
 * document's real element, swapping it into the parent folder while a command runs. The state and
 * children updates list the 3D constraints that reference the object as
 * ConstraintTreeItemViewModel children.
 */
using System;
using System.Collections.Generic;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class CoordSysObjectTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        #region Private fields
        /// <summary>
        /// Unknown means the node is not a coordinate system element, and ObjectIsGcsElement tests
        /// exactly this.
        /// </summary>
        private GCSElementType _gcsElementType = GCSElementType.Unknown;
        /// <summary>
        /// The placeholder constructor indexes this directly, so an element type missing here
        /// throws KeyNotFoundException. Unknown maps to an empty name.
        /// </summary>
        private static Dictionary<GCSElementType, string> GcsElementNames = new Dictionary<GCSElementType, string>()
        {
            { GCSElementType.Unknown, String.Empty },
            { GCSElementType.WPT_Origin, Resources.OriginTreeItemName },
            { GCSElementType.WA_OX, "oX" },
            { GCSElementType.WA_OY, "oY" },
            { GCSElementType.WA_OZ, "oZ" },
            { GCSElementType.WPL_XY, "XY" },
            { GCSElementType.WPL_YZ, "YZ" },
            { GCSElementType.WPL_ZX, "ZX" }
        };
        #endregion
        #region Constructors
        public CoordSysObjectTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            // Any exception while reading the object is only logged. The node then keeps Unknown
            // type and no icon, and the fixed flags below are still set.
            try
            {
                if (this.IsObjectOfType<WorkPoint>())
                {
                    ImageIndex = ImageIndex.TI_WorkPoint;
                    var ws = this.GetObjectOfType<WorkPoint>();
                    _gcsElementType = ws.GCSItemType;
                }
                else if (this.IsObjectOfType<WorkAxis>())
                {
                    ImageIndex = ImageIndex.TI_WorkAxis;
                    WorkAxis wa = this.GetObjectOfType<WorkAxis>();
                    _gcsElementType = wa.GCSItemType;
                }
                else if (this.IsObjectOfType<WorkPlane>())
                {
                    ImageIndex = ImageIndex.TI_WorkPlane;
                    WorkPlane wp = this.GetObjectOfType<WorkPlane>();
                    _gcsElementType = wp.GCSItemType;
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            // Nodes built by either constructor are always shown as fixed and cannot be unfixed.
            ObjectCanBeUnfixed = false;
            ObjectIsFixed = true;
        }

        public CoordSysObjectTreeItemViewModel(GCSElementType gcsElementType)
            : base(McObjectId.Null)
        {
            _gcsElementType = gcsElementType;
            Name = GcsElementNames[gcsElementType];
            // Unknown has no case, so a placeholder of that type gets no icon.
            switch(gcsElementType)
            {
                case GCSElementType.WPL_XY: 
                case GCSElementType.WPL_ZX:
                case GCSElementType.WPL_YZ: ImageIndex = ImageIndex.TI_WorkPlane; break;
                case GCSElementType.WA_OX: 
                case GCSElementType.WA_OY:
                case GCSElementType.WA_OZ: ImageIndex = ImageIndex.TI_WorkAxis; break;
                case GCSElementType.WPT_Origin: ImageIndex = ImageIndex.TI_WorkPoint; break;
            }
            ObjectCanBeUnfixed = false;
            ObjectIsFixed = true;
        }
        #endregion
        #region Properties
        public GCSElementType GcsElementType
        {
            get
            {
                return _gcsElementType;
            }
        }
        public bool ObjectIsGcsElement
        {
            get 
            {
                return GcsElementType != GCSElementType.Unknown ;
            }
        }
        /// <summary>
        /// These three tests rely on the icon picked in the constructors, so a node whose type
        /// could not be read answers false to all of them.
        /// </summary>
        public bool ObjectIsAxis
        {
            get
            {
                return ImageIndex == ImageIndex.TI_WorkAxis;
            }
        }
        public bool ObjectIsPlane
        {
            get
            {
                return ImageIndex == ImageIndex.TI_WorkPlane;
            }
        }
        public bool ObjectIsPoint
        {
            get
            {
                return ImageIndex == ImageIndex.TI_WorkPoint;
            }
        }
        #endregion
        ///<summary>
        ///Ensure that this view model wraps a gcs element even if the item is not in the model tree.
        ///</summary>
        ///<returns>
        ///Sender in the case it already wraps a gcs element, an "actual" element view model otherwise or null.
        ///</returns>
        public CoordSysObjectTreeItemViewModel EnsureGcsElement()
        {
            // The checks run in order. A non-element gives null, an already bound node gives
            // itself, and a placeholder is resolved through its GCS folder and the document
            // history, with null if either is missing.
            if (!ObjectIsGcsElement)
                return null;
            if (!ObjectId.IsNull)
                return this;

            var parent = (Parent as GcsFolderTreeItemViewModel);
            if (parent == null)
                return null;

            var history = GetDocumentHistory();
            if (history == null)
                return null;
            var gcsElement = history.GetGCSElement(GcsElementType);
            if (gcsElement == null)
                return null;

            // The tree is changed only while a command runs. Otherwise the first sibling bound to
            // an object with the same element type is returned as it is.
            if (McObjectManager.IsInCommand)
            {
                // The scan stops at the first child with the same element type and puts the new
                // node at that index, so the folder keeps its order. The casts throw if an earlier
                // child is of another type, and indexing throws if no child matches.
                var newViewModel = new CoordSysObjectTreeItemViewModel(gcsElement.ID);

                var allchildren = parent.Items;
                int index = 0;
                var oldViewModel = (CoordSysObjectTreeItemViewModel)allchildren[index];
                while (oldViewModel.GcsElementType != GcsElementType)
                {
                    ++index;
                    oldViewModel = (CoordSysObjectTreeItemViewModel)allchildren[index];
                }
                parent.Remove(oldViewModel);
                parent.Insert(index, newViewModel);

                return newViewModel;
            }
            else
            {
                // Outside a command the tree is left alone, and only a sibling already bound to an
                // object is returned. Null comes back if the placeholder has not yet been
                // replaced.
                foreach (CoordSysObjectTreeItemViewModel item in parent.Items)
                    if (item.GcsElementType == GcsElementType && !item.ObjectId.IsNull)
                        return item;

                return null;
            }
        }

        protected override bool IsUsefulForInputOverride()
        {
            // A placeholder answers with the bound node's result. If none can be found, it falls
            // back to the base answer for itself.
            if (ObjectIsGcsElement && ObjectId.IsNull)
            {
                var item = EnsureGcsElement();
                if (item != null)
                    return item.IsUsefulForInputOverride();
            }
            return base.IsUsefulForInputOverride();
        }

        #region Protected methods
        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            McObjectId itemId = ObjectId;
            // A placeholder has no object, so it is marked as not visible.
            if (itemId.IsNull)
                ObjectIsVisible = false;
            // Work objects are not visible in the tree while the owner solid is not updated,
            // and they will become visible after its owner updating.
            if (!ObjectIsGcsElement && Owner != null)
                IsVisible = Owner.WorkObjectsAreVisible;
            bool hasConstraints = false;
            // In the Pro version, items hosted in a solid get no constraint children. The same
            // rule sits in UpdateChildrenOverride, so CanHaveItems matches the children actually
            // built.
            var item = itemId.GetObjectOfType<CoordSysObject>();
            if (item != null &&
                (!InternalTools.IsProVersion || ((HistoryItem)item).HostSolidID.IsNull))
            {
                // A constraint counts only if this item fills its first, second or third slot. One
                // match is enough.
                var constraints = item.GetAttached3dConstraints();
                if (constraints != null && constraints.Count > 0)
                    foreach (var constraint in constraints)
                        if (itemId == constraint.FirstObjectId ||
                            itemId == constraint.SecondObjectId ||
                            itemId == constraint.ThirdObjectId)
                        {
                            hasConstraints = true;
                            break;
                        }
            }
            CanHaveItems = hasConstraints;
        }

        protected override void UpdateChildrenOverride()
        {
            base.UpdateChildrenOverride();
            // Children are rebuilt from scratch each time. Because clearing comes first, every
            // early return below leaves the node empty.
            RemoveAllChildren();

            var item = this.GetObjectOfType<CoordSysObject>();
            if (item == null)
                return;

            var constraints = item.GetAttached3dConstraints();
            if (constraints == null)
                return;

            if (InternalTools.IsProVersion && !((HistoryItem)item).HostSolidID.IsNull)
                return;

            McObjectId itemId = ObjectId;
            foreach (var constraint in constraints)
            {
                if (constraint.FirstObjectId == itemId ||
                    constraint.SecondObjectId == itemId ||
                    constraint.ThirdObjectId == itemId)
                {
                    var child = new ConstraintTreeItemViewModel(constraint.ID);
                    // UpdateState runs only for children that Add accepted.
                    if (Add(child))
                        child.UpdateState();
                }
            }
        }
        #endregion
    }
}
