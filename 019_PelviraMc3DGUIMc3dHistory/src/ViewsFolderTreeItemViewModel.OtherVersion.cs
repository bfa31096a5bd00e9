/*
 * A folder listing drawing views from the document history, kept hidden while it has no children.
 * Only ids that identify DrawingView objects are considered. Of those, a view is listed only if it
 * has no section id or its section lives in a different host document. Existing view items are
 * matched by id and reused; new ones are created for the rest.
 */
using Pelvira;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// View model for a folder containing drawing views.
    /// </summary>
    public class ViewsFolderTreeItemViewModel : FolderTreeItemViewModel
    {
        public ViewsFolderTreeItemViewModel() : base(Resources.ViewsFolderTreeItemName)
        {
            IsVisible = false;
            Items.PropertyChanged += new PropertyChangedEventHandler(Items_PropertyChanged);
        }

        protected override void UpdateChildrenOverride()
        {
            DocHistory docHistory = GetDocumentHistory();
            if (docHistory == null)
                return;

            // The current children are copied before clearing. Views that are no longer listed,
            // including ones that now fail the filter, are not re-added.
            List<Wpf.ViewModels.IItemViewModel> items = Items.ToList();
            RemoveAllChildren();
            foreach (var viewId in docHistory.DrawingViews)
            {
                if (viewId.IdentifiesObjectOfType<DrawingView>())
                {
                    McObjectId sectionId = viewId.GetObjectOfType<DrawingView>().SectionID;
                    // Example: a view with a null SectionID is listed. A view whose section is in
                    // the same host document is skipped.
                    if (sectionId.IsNull || viewId.IdHostDoc != sectionId.IdHostDoc)
                    {
                        ViewTreeItemViewModel item = null;
                        foreach(var i in items)
                        {
                            if (i is ViewTreeItemViewModel && ((ViewTreeItemViewModel)i).ObjectId == viewId)
                            {
                                item = (ViewTreeItemViewModel)i;
                                break;
                            }
                        }

                        if (item != null)
                        {
                            items.Remove(item);
                            if (Add(item))
                                item.UpdateState();
                        }
                        else
                        {
                            item = new ViewTreeItemViewModel(viewId);
                            if (item != null && Add(item))
                                item.UpdateState();
                        }
                    }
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
