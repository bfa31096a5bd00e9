/*
 * Keeps one child for each of the seven GCSElementType values in GcsElementsOrder, in that order.
 * Each child is either bound to the existing coordinate-system object or is a placeholder built
 * from the element type alone. A full update passes the whole order list to UpdateGcsElements.
 * When coordinate-system children are removed by other code, their types are queued through the
 * dispatcher so their slots are restored later. The InternalOperation counter keeps the folder's
 * own Remove/Insert calls from triggering that restore. Visibility follows the owner's
 * WorkObjectsAreVisible flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Windows.Threading;
using Pelvira.DatabaseServices;
using Pelvira;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Папка элементов глобальной СК для дерева истории.
    /// </summary>
    public class GcsFolderTreeItemViewModel : FolderTreeItemViewModel
    {
        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        public GcsFolderTreeItemViewModel()
            : base(Resources.GcsFolderTreeItemName)
        {
            Items.CollectionChanged += OnChildrenCollectionChanged;
        }

        #endregion

        #region Protected methods

        protected override void AddObjectOverride(McObjectId objectId)
        {
            // Raising the counter makes OnChildrenCollectionChanged ignore the Remove/Insert
            // below. It is lowered again at the end on every path.
            ++InternalOperation;

            CoordSysObject csys = objectId.GetObjectOfType<CoordSysObject>();

            if (csys != null && csys.IsGCSObject)
            {
                // The type's position in GcsElementsOrder is used directly as the child index,
                // which assumes the children hold the seven types in that order, as
                // UpdateGcsElements arranges. For example, the third listed type maps to Items[2].
                // A type not in the list, or an index past Items.Count, is ignored.
                int index = GcsElementsOrder.IndexOf(csys.GCSItemType);

                if (index >= 0 && index < Items.Count)
                {
                    CoordSysObjectTreeItemViewModel item = (CoordSysObjectTreeItemViewModel)Items[index];

                    // Only a placeholder, whose ObjectId is null, is swapped for an item bound to
                    // the new object at the same position. An already bound item is just
                    // refreshed.
                    if (item.ObjectId.IsNull)
                    {
                        Remove(item);

                        item = new CoordSysObjectTreeItemViewModel(objectId);

                        Insert(index, item);
                    }

                    item.UpdateState();
                }
            }

            --InternalOperation;
        }

        /// <summary>
        /// Виртуал, вызываемый при обновлении состояния элемента в дереве.
        /// </summary>
        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            // Without an owner the folder stays visible.
            IsVisible = (Owner != null) ? Owner.WorkObjectsAreVisible : true;
        }

        protected override void UpdateChildrenOverride()
        {
            // Passing null makes UpdateGcsElements look up the document history itself.
            UpdateGcsElements(GcsElementsOrder, null);
        }
        #endregion

        #region Auxiliry Methods

        private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes the folder makes itself are skipped, and only removals lead to a restore.
            if (InternalOperation > 0)
            {
                return;
            }

            if (e.Action != NotifyCollectionChangedAction.Remove)
            {
                return;
            }

            // Collects the element types of the removed coordinate-system items. Other removed
            // items are ignored.
            List<GCSElementType> gcsElementTypes = new List<GCSElementType>();

            foreach (object item in e.OldItems)
            {
                if (item is CoordSysObjectTreeItemViewModel)
                {
                    gcsElementTypes.Add(((CoordSysObjectTreeItemViewModel)item).GcsElementType);
                }
            }

            // BeginInvoke on the current thread's dispatcher defers the restore until after this
            // removal notification has finished. The null argument makes the history be fetched at
            // that later time.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                new Action<IEnumerable<GCSElementType>, DocHistory>(UpdateGcsElements), gcsElementTypes, null);

        }

        /// <summary>
        /// For each requested type, this finds the child showing that type and asks the document
        /// history whether the element exists. It then rebinds the child, turns it into a
        /// placeholder, or inserts a missing one in order. If no history can be found, it does
        /// nothing.
        /// </summary>
        private void UpdateGcsElements(IEnumerable<GCSElementType> gcsElementTypes, DocHistory documentHistory)
        {
            if (documentHistory == null)
            {
                documentHistory = GetDocumentHistory();

                if (documentHistory == null)
                {
                    return;
                }
            }

            ++InternalOperation;

            foreach (GCSElementType gcsElement in gcsElementTypes)
            {
                CoordSysObjectTreeItemViewModel item = null;

                foreach (IItemViewModel tmp in Items)
                {
                    CoordSysObjectTreeItemViewModel csysItem = tmp as CoordSysObjectTreeItemViewModel;
                    if (csysItem != null && csysItem.GcsElementType == gcsElement)
                    {
                        item = csysItem;
                        break;
                    }
                }

                bool exists = documentHistory.DoesGCSElementExist(gcsElement);
                McObjectId objectId = McObjectId.Null;
                if (exists)
                {
                    objectId = documentHistory.GetGCSElement(gcsElement).ID;
                }

                if (item != null)
                {
                    // Case by case: if the element exists and the child is a placeholder or is
                    // bound to another id, the child is replaced by one bound to the current id at
                    // the same index. If the child is bound but the element no longer exists, it
                    // is replaced by a placeholder for the type. Otherwise the child is kept. In
                    // each case the resulting child is refreshed.
                    if ((item.ObjectId.IsNull || item.ObjectId != objectId) && exists)
                    {
                        int index = Items.IndexOf(item);
                        Remove(item);
                        Insert(index, item = new CoordSysObjectTreeItemViewModel(objectId));
                    }
                    else if (!item.ObjectId.IsNull && !exists)
                    {
                        int index = Items.IndexOf(item);
                        Remove(item);
                        Insert(index, item = new CoordSysObjectTreeItemViewModel(gcsElement));
                    }

                    item.UpdateState();
                }
                else
                {
                    {
                        CoordSysObjectTreeItemViewModel newItem = exists ?
                            new CoordSysObjectTreeItemViewModel(objectId) :
                            new CoordSysObjectTreeItemViewModel(gcsElement);

                        // The new item goes before the first coordinate-system child whose type
                        // comes later in GcsElementsOrder, or at the end if there is none. For
                        // example, inserting the fourth type while the children hold types 1, 2, 3
                        // and 5 stops at index 3, just before type 5. Non-coordinate-system
                        // children are passed over in the comparison.
                        int orederIndex = GcsElementsOrder.IndexOf(gcsElement);

                        int containerIndex = 0;

                        for (; containerIndex < Items.Count; ++containerIndex)
                        {
                            CoordSysObjectTreeItemViewModel otherItem = Items[containerIndex] as CoordSysObjectTreeItemViewModel;
                            if (otherItem != null)
                            {
                                int otherOrderIndex = GcsElementsOrder.IndexOf(otherItem.GcsElementType);
                                if (orederIndex < otherOrderIndex)
                                {
                                    break;
                                }
                            }
                        }

                        Insert(containerIndex, newItem);

                        newItem.UpdateState();
                    }
                }
            }

            --InternalOperation;
        }
        #endregion

        #region Data

        /// <summary>
        /// This static list, shared by all instances, fixes both the set of elements shown and
        /// their order.
        /// </summary>
        private static List<GCSElementType> GcsElementsOrder =
            new List<GCSElementType>()
        {
                GCSElementType.WPL_XY, GCSElementType.WPL_ZX, GCSElementType.WPL_YZ,
                GCSElementType.WA_OX, GCSElementType.WA_OY, GCSElementType.WA_OZ, GCSElementType.WPT_Origin
        };

        /// <summary>
        /// A nesting counter rather than a flag, so an internal operation started inside another
        /// one keeps the suppression until the outer one ends.
        /// </summary>
        private int InternalOperation
        {
            get;
            set;
        }
        #endregion
    }
}
