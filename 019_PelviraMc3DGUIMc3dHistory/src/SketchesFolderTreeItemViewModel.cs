/*
 * Collects every planar sketch and Mc3dSketch reachable in the document history tree, shows them
 * as a flat child list, and stays hidden while empty. CollectSketchIds walks the history
 * depth-first from the root, the null id. It records sketches without descending into them and
 * visits every other node at most once. UpdateChildrenOverride then reuses earlier sketch items by
 * id or builds new ones through DocumentTreeItemViewModel.CreateItem. The IsEmpty handler is moved
 * from the old collection to the new one whenever Items is replaced.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Wpf.ViewModels;
using System;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class SketchesFolderTreeItemViewModel : FolderTreeItemViewModel 
    {
        #region Constructors
        public SketchesFolderTreeItemViewModel()
            : base(Resources.SketchesFolderTreeItemName)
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
                return;
            }

            List<IItemViewModel> oldChildren = Items.ToList();

            RemoveAllChildren();

            // lookedIds is shared across the whole walk. A node reachable by two paths is
            // therefore walked once, and a cycle in the history ends.
            HashSet<McObjectId> lookedIds = new HashSet<McObjectId>();

            List<McObjectId> sketchIds = new List<McObjectId>();

            CollectSketchIds(documentHistory, McObjectId.Null, lookedIds, sketchIds);

            foreach (McObjectId objectId in sketchIds)
            {
                ObjectTreeItemViewModel item = null;

                // Only PlanarSketchTreeItemViewModel and Sketch3dTreeItemViewModel items are
                // considered for reuse.
                foreach (TreeItemViewModel oldItem in oldChildren)
                {
                    if (oldItem is PlanarSketchTreeItemViewModel ||
                        oldItem is Sketch3dTreeItemViewModel)
                    {
                        if (((ObjectTreeItemViewModel)oldItem).ObjectId == objectId)
                        {
                            item = (ObjectTreeItemViewModel)oldItem;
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
                    TreeItemViewModel newItem = DocumentTreeItemViewModel.CreateItem(objectId, false);

                    if (newItem != null && Add(newItem))
                    {
                        newItem.UpdateState();
                        // Newly created items also build their own children, while reused items
                        // only refresh their state.
                        newItem.UpdateChildren();
                    }
                }
            }
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Depth-first, in discovery order. For example, root to body A, then to sketch S1 and
        /// feature F, with F leading to sketch S2, yields [S1, S2]. Sketches are not descended
        /// into, so anything below a sketch is not searched.
        /// </summary>
        private void CollectSketchIds(
            DocHistory documentHistory,
            McObjectId parentId,
            HashSet<McObjectId> lookedIds,
            List<McObjectId> sketchIds)
        {
            var children = documentHistory.GetChildrenForItem(parentId, false);

            foreach (McObjectId childId in children)
            {
                // The sketch test comes before the lookedIds check. A sketch listed under two
                // parents is therefore added twice, and the update gives the second copy its own
                // item.
                if (childId.IdentifiesObjectOfTypeID(PlanarSketch.TypeID) ||
                    childId.IdentifiesObjectOfTypeID(Mc3dSketch.TypeID))
                {
                    sketchIds.Add(childId);

                    continue;
                }

                // The parentId comparison stops a node that lists itself as its own child from
                // recursing.
                if (childId != parentId && !lookedIds.Contains(childId))
                {
                    lookedIds.Add(childId);

                    CollectSketchIds(documentHistory, childId, lookedIds, sketchIds);
                }
            }
        }

        /// <summary>
        /// Detaches the handler from the collection that is about to be replaced, before the base
        /// class raises the notification.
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
        /// After the base call, Items already refers to the new collection, so the handler is
        /// attached there. Together with NotifyPropertyChanging, this keeps the handler only on the
        /// current collection.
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
