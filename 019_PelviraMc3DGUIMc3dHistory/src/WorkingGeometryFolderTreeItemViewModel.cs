/*
 * Collects the coordinate-system objects reachable in the document history tree, excluding global
 * ones, shows them as a flat list of CoordSysObjectTreeItemViewModel children, and stays hidden
 * while empty. CollectWorkingObjectIds walks the history depth-first from the root, the null id.
 * It records non-global coordinate systems without descending into them and visits every other
 * node at most once. The IsEmpty handler follows the Items collection when it is replaced, through
 * the NotifyPropertyChanging/Changed overrides.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pelvira.DatabaseServices;
using Pelvira;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class WorkingGeometryFolderTreeItemViewModel : FolderTreeItemViewModel 
    {
        #region Constructors

        public WorkingGeometryFolderTreeItemViewModel()
            : base(Resources.WorkingGeometryFolderTreeItemName)
        {
            // No IsEmpty subscription is made here. It is attached in NotifyPropertyChanged when
            // the Items property changes.
            IsVisible = false;
        }
        #endregion

        #region Protected methods
        protected override void UpdateChildrenOverride()
        {
            DocHistory documentHistory = GetDocumentHistory();

            if (documentHistory == null)
            {
                // Without a history, the early return comes before RemoveAllChildren, so the
                // current children stay.
                return;
            }

            List<IItemViewModel> oldChildren = Items.ToList();

            RemoveAllChildren();

            HashSet<McObjectId> lookedIds = new HashSet<McObjectId>();

            List<McObjectId> workingObjectIds = new List<McObjectId>();

            // lookedIds is shared across the walk, so each non-coordinate-system node is expanded
            // once even if several parents list it, and a cycle ends.
            CollectWorkingObjectIds(documentHistory, McObjectId.Null, lookedIds, workingObjectIds);

            foreach (McObjectId objectId in workingObjectIds)
            {
                CoordSysObjectTreeItemViewModel item = null;

                // Only CoordSysObjectTreeItemViewModel items are candidates for reuse. Taking a
                // match out of the copy gives an id listed twice a fresh item the second time.
                foreach (TreeItemViewModel oldItem in oldChildren)
                {
                    if (oldItem is CoordSysObjectTreeItemViewModel)
                    {
                        if (((CoordSysObjectTreeItemViewModel)oldItem).ObjectId == objectId)
                        {
                            item = (CoordSysObjectTreeItemViewModel)oldItem;
                            break;
                        }
                    }
                }

                if (item != null)
                {
                    oldChildren.Remove(item);
                    if (Add(item))
                    {
                        item.UpdateState();
                    }
                }
                else
                {
                    CoordSysObjectTreeItemViewModel newItem = new CoordSysObjectTreeItemViewModel(objectId);

                    if (newItem != null && Add(newItem))
                    {
                        newItem.UpdateState();
                    }
                }
            }
        }
        #endregion

        #region Auxiliary methods
        /// <summary>
        /// Depth-first, in discovery order. For example, root to feature F, then to local system C1
        /// and global system G, yields [C1]. Every coordinate-system node ends its branch whether
        /// or not it is kept, so nothing below one is searched.
        /// </summary>
        private void CollectWorkingObjectIds(
            DocHistory documentHistory,
            McObjectId parentId,
            HashSet<McObjectId> lookedIds,
            List<McObjectId> workingObjectIds)
        {
            var children = documentHistory.GetChildrenForItem(parentId, false);

            foreach (McObjectId childId in children)
            {
                if (childId.IdentifiesObjectOfTypeID(CoordSysObject.TypeID))
                {
                    CoordSysObject csys = childId.GetObjectOfType<CoordSysObject>();

                    // A coordinate system whose object cannot be opened, or that is a global
                    // element, is left out.
                    if (csys != null && !csys.IsGCSObject)
                    {
                        workingObjectIds.Add(childId);
                    }
                    continue;
                }

                // The parentId comparison stops a node that lists itself from recursing forever.
                if (childId != parentId && !lookedIds.Contains(childId))
                {
                    lookedIds.Add(childId);

                    CollectWorkingObjectIds(documentHistory, childId, lookedIds, workingObjectIds);
                }
            }
        }

        /// <summary>
        /// Detaches the handler from the collection about to be replaced, before the base class
        /// raises the notification.
        /// </summary>
        protected override void NotifyPropertyChanging(string propertyName)
        {
            if (propertyName == "Items")
            {
                IItemsCollection oldCollection = Items;
                if (oldCollection != null)
                {
                    oldCollection.PropertyChanged -= Items_PropertyChanged;
                }
            }

            base.NotifyPropertyChanging(propertyName);
        }

        /// <summary>
        /// After the base call, Items is the new collection, so the handler is attached to it. The
        /// pair keeps the handler only on the current collection.
        /// </summary>
        protected override void NotifyPropertyChanged(string propertyName)
        {
            base.NotifyPropertyChanged(propertyName);

            if (propertyName == "Items")
            {
                IItemsCollection oldCollection = Items;
                if (oldCollection != null)
                {
                    oldCollection.PropertyChanged += Items_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Shows the folder only while it holds at least one working-geometry item.
        /// </summary>
        private void Items_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEmpty")
            {
                IsVisible = !Items.IsEmpty;
            }
        }
        #endregion
    }
}
