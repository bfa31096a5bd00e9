/*
 * Lists the weld objects of the owner's document as children and stays hidden while empty. The
 * welds are found with an ObjectFilter restricted to Owner.DocumentId and the weld class id.
 * Earlier Weld3dTreeItemViewModel items with the same id are reused, and new ones are created for
 * the rest.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class WeldsFolderTreeItemViewModel : FolderTreeItemViewModel 
    {
        public WeldsFolderTreeItemViewModel(): base(Resources.Welds)
        {
            IsVisible = false;
            ((INotifyPropertyChanged)Items).PropertyChanged += Items_PropertyChanged;
        }

        protected override void UpdateChildrenOverride()
        {
            base.UpdateChildrenOverride();

            List<IItemViewModel> oldChildren = Items.ToList();

            // The children are cleared before Owner is checked. With no owner, or a null result
            // from the filter, the folder ends up empty.
            RemoveAllChildren();

            if( Owner == null )
            {
                return;
            }

            ObjectFilter filter = new ObjectFilter();
            filter.AddDocId(Owner.DocumentId);
            filter.AddTypes(new Guid[] { Weld3dTreeItemViewModel.KmWeld3dClassId });

            List<McObjectId> weldIds = filter.GetObjects();

            if (weldIds == null)
            {
                return;
            }

            foreach (McObjectId weld3dId in weldIds)
            {
                // The cast relies on every earlier child being a Weld3dTreeItemViewModel, as this
                // method adds only those. A weld id found twice gets a new item the second time,
                // because the match is removed from the copy.
                int index = oldChildren.FindIndex(
                    it => ((Weld3dTreeItemViewModel)it).ObjectId == weld3dId);

                Weld3dTreeItemViewModel newItem 
                    = (index >= 0) ? (Weld3dTreeItemViewModel)oldChildren[index] : new Weld3dTreeItemViewModel(weld3dId);                    
                    
                if (index >= 0)
                {
                    oldChildren.RemoveAt(index);
                }

                if (Add(newItem))
                {
                    newItem.UpdateState();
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
    }
}
