/*
 * A folder listing the sections from the document history, kept hidden while it has no children.
 * Children are rebuilt in the order GetSections returns. Existing section items are matched by
 * object id and reused, new ones are created for the rest, and each added item's state is
 * refreshed.
 */
using Pelvira;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// View model for a folder containing sections.
    /// </summary>
    public class SectionsFolderTreeItemViewModel : FolderTreeItemViewModel
    {
        public SectionsFolderTreeItemViewModel() : base(Resources.SectionsFolderTreeItemName)
        {
            IsVisible = false;
            Items.PropertyChanged += new PropertyChangedEventHandler(Items_PropertyChanged);
        }

        protected override void UpdateChildrenOverride()
        {
            // Without a document history the current children are kept unchanged.
            DocHistory docHistory = GetDocumentHistory();
            if ( docHistory == null)
                return;

            // The current children are copied before clearing so matching items can be re-added.
            // Unmatched leftovers are not re-added.
            List<Wpf.ViewModels.IItemViewModel> items = Items.ToList();
            RemoveAllChildren();
            foreach (var sectionId in docHistory.GetSections())
            {
                SectionTreeItemViewModel item = null;
                foreach (var i in items)
                {
                    if (i is SectionTreeItemViewModel && ((SectionTreeItemViewModel)i).ObjectId == sectionId)
                    {
                        item = (SectionTreeItemViewModel)i;
                        break;
                    }
                }

                if (item != null)
                {
                    // Removing the reused item from the copy keeps a repeated section id from
                    // claiming it twice.
                    items.Remove(item);
                    if (Add(item))
                        item.UpdateState();
                }
                else
                {
                    item = new SectionTreeItemViewModel(sectionId);
                    if (item != null && Add(item))
                        item.UpdateState();
                }
            }
        }

        private void Items_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Items.IsEmpty))
            {
                IsVisible = !Items.IsEmpty;
            }
        }
    }
}
