/*
 * Shows the document history's drawing views as children and stays hidden while empty. Ids that
 * are not DrawingView objects are skipped, as are views whose section lies in the same host
 * document. Each remaining view reuses an earlier ViewTreeItemViewModel with the same ObjectId, or
 * gets a new one.
 */
using System.ComponentModel;
using System.Linq;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D.GUI.Mc3dHistory;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ViewsFolderTreeItemViewModel : FolderTreeItemViewModel
    {
        #region Constructors

        public ViewsFolderTreeItemViewModel()
            : base(Resources.ViewsFolderTreeItemName)
        {
            // Starts hidden. Items_PropertyChanged sets IsVisible from the collection's IsEmpty
            // flag.
            IsVisible = false;

            Items.PropertyChanged += Items_PropertyChanged;
        }
        #endregion

        #region Protected methods

        protected override void UpdateChildrenOverride()
        {
            DocHistory documentHistory = GetDocumentHistory();

            // Without a history, the early return leaves the current children untouched.
            if (documentHistory == null)
            {
                return;
            }

            var oldChildren = Items.ToList();

            RemoveAllChildren();

            foreach (var objectId in documentHistory.DrawingViews)
            {
                if (objectId.IdentifiesObjectOfType<DrawingView>())
                {
                    McObjectId sectionId = objectId.GetObjectOfType<DrawingView>().SectionID;

                    // A view with no section, or with a section held in another host document, is
                    // still listed. Only views whose section shares their host document are left
                    // out here.
                    if (!sectionId.IsNull && objectId.IdHostDoc == sectionId.IdHostDoc)
                        continue;

                    ViewTreeItemViewModel item = null;
                    foreach (var oldItem in oldChildren)
                    {
                        if (oldItem is ViewTreeItemViewModel && ((ViewTreeItemViewModel)oldItem).ObjectId == objectId)
                        {
                            item = (ViewTreeItemViewModel)oldItem;
                            break;
                        }
                    }

                    if (item != null)
                    {
                        // Taking the match out of the copy means a view id listed twice gets a
                        // fresh item the second time.
                        oldChildren.Remove(item);
                        if (Add(item))
                        {
                            item.UpdateState();
                        }
                    }
                    else
                    {
                        ViewTreeItemViewModel newItem = new ViewTreeItemViewModel(objectId);

                        if (newItem != null && Add(newItem))
                        {
                            newItem.UpdateState();
                        }
                    }
                }

            }
        }
        #endregion

        #region Event handlers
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
