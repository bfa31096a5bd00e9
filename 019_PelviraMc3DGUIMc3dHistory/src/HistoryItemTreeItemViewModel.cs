/*
 * Abstract base for tree nodes bound to history items. UpdateStateOverride copies the item's
 * status icon, order predecessor, end-of-part flag, visibility, name and fix/suppress flags onto
 * the node, and subclasses call it before adding their own state. When the node is not bound to a
 * history item, nothing beyond the base update changes.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Objects;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public abstract class HistoryItemTreeItemViewModel : ObjectTreeItemViewModel
    {
        #region Private fields
        /// <summary>
        /// Mirrors the item's OrderObjBefore. The setter is private and notifies only on change.
        /// </summary>
        private McObjectId _idObjBefore = McObjectId.Null;
        private bool _isBeyondEndOfPart = false;
        #endregion
        #region Constructors
        public HistoryItemTreeItemViewModel(McObjectId objectId) : base(objectId)
        { }
        #endregion
        #region Properties
        public McObjectId IdObjBefore
        {
            get
            {
                return _idObjBefore;
            }

            private set
            {
                if (_idObjBefore != value)
                {
                    _idObjBefore = value;
                    NotifyPropertyChanged("IdObjBefore");
                }
            }
        }
        public bool IsBeyondEndOfPart
        {
            get
            {
                return _isBeyondEndOfPart;
            }

            private set
            {
                if (_isBeyondEndOfPart != value)
                {
                    _isBeyondEndOfPart = value;
                    NotifyPropertyChanged("IsBeyondEndOfPart");
                }
            }
        }
        #endregion
        #region Protected methods
        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            TreeViewModel tree = Tree as TreeViewModel;
            bool debugMode = tree != null && tree.IsInDebugMode;
            HistoryItem item = this.GetObjectOfType<HistoryItem>();
            if (item != null)
            {
                HasStatusInfo = item.StatusInfo.NumRecords > 0;

                var status = item.Status;
                StatusIsNotOk = status != HistoryItemStatus.Ok &&
                    status != HistoryItemStatus.Warn;
                // Reset on every update, so the suppressed look lasts only while the error
                // condition below holds.
                DisplayAsSuppressed = false;
                // An error in an item whose host solid ignores build errors is shown as
                // suppressed. The item must not be the solid itself. Suppressed falls to default
                // and gets no status image, but StatusIsNotOk was computed from the original Error
                // and stays true.
                if (status == HistoryItemStatus.Error)
                {
                    Mc3dSolid solid = item.HostSolid;
                    if (solid != null && solid != item && solid.IsIgnoreBuildErrors)
                    {
                        DisplayAsSuppressed = true;
                        status = HistoryItemStatus.Suppressed;
                    }
                }
                switch (status)
                {
                    case HistoryItemStatus.Unknown: StatusImageIndex = ImageIndex.TIS_Unknown; break;
                    case HistoryItemStatus.Error: StatusImageIndex = ImageIndex.TIS_Error; break;
                    case HistoryItemStatus.NeedUpdate: StatusImageIndex = ImageIndex.TIS_NeedUpdate; break;
                    case HistoryItemStatus.Erased: StatusImageIndex = ImageIndex.TIS_Erased; break;
                    case HistoryItemStatus.Warn: StatusImageIndex = ImageIndex.TIS_Warning; break;
                    default: StatusImageIndex = ImageIndex.None; break;
                }
                IdObjBefore = item.OrderObjBefore;
                IsBeyondEndOfPart = item.IsBeyondEndOfPart;
                McParametricObject obj = this.GetObjectOfType<McParametricObject>();
                // skip reflections, joint owners and m3dh objects
                bool reflection = (obj != null) && obj.IsReflection;
                bool jointOwner = (obj != null) && obj.IsJointOwner;
                bool m3dhObject = (obj != null) && obj.IsM3dhObject;
                bool usefulObject = !reflection && !jointOwner && !m3dhObject;
                // An item not shown in the tree stays hidden even in debug mode. A reflection,
                // joint owner or m3dh object that is shown in the tree becomes visible only in
                // debug mode.
                IsVisible = item.IsShownInTree && (usefulObject || debugMode);
                Name = item.Name;
                ObjectCanBeUnfixed = item.CanBeUnfixed;
                ObjectIsFixed = item.IsFixed;
                ObjectCanBeSafelyUnsuppressed= item.CanBeSafelyUnsuppressed;
                ObjectIsSuppressed = item.IsSuppressed;
            }
        }
        #endregion
    }
}
