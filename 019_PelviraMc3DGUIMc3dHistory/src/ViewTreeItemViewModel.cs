/*
 * Shows a drawing view in the history tree, exposing whether hidden lines are shown and listing
 * the view's cut sketches as children. The state update sets CanHaveItems from the presence of
 * local cuts or an outer cut sketch. It also reads the hidden-line flag from the view's property
 * source. A children refresh lists the local cut sketches first and the outer cut sketch last.
 * Earlier sketch nodes are reused by ID, and other nodes are created through
 * DocumentTreeItemViewModel.CreateItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;

using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ViewTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        bool _hiddenLinesAreVisible;


        public ViewTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            // icon
            ImageIndex = Mc3dHistory.ImageIndex.TI_View;
        }


        /// <summary>
        /// Raises a change notification only when the value actually changes. The setter is private
        /// and is called only from UpdateStateOverride.
        /// </summary>
        public bool HiddenLinesAreVisible
        {
            get { return _hiddenLinesAreVisible; }
            private set
            {
                // check
                if (_hiddenLinesAreVisible != value)
                {
                    _hiddenLinesAreVisible = value;
                    NotifyPropertyChanged(nameof(HiddenLinesAreVisible));
                }
            }
        }


        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            DrawingView view = GetObjectOfType<DrawingView>();
            if (view == null)
                return;

            McObjectId[] localCuts = view.AttachedLocalCuts;
            CanHaveItems = (localCuts != null && localCuts.Length > 0)
                        || !view.OuterCutSketch.IsNull;

            // is base prop. source
            McPropertySource baseSource = view.Cast<McPropertySource>();
            if (baseSource != null)
            {
                try
                {
                    // A missing property or a value that is not a bool throws here; the error is
                    // logged and the previous value is kept.
                    HiddenLinesAreVisible = (bool) baseSource.ObjectProperties["ShowHidLine"];
                }
                catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                }
            }
        }


        protected override void UpdateChildrenOverride()
        {
            // The base refresh runs first, and the list is then cleared and rebuilt below.
            base.UpdateChildrenOverride();

            DrawingView view = GetObjectOfType<DrawingView>();
            if (view == null)
                return;

            List<IItemViewModel> oldItems = Items.ToList();
            RemoveAllChildren();

            List<McObjectId> sketches = new List<McObjectId>();

            McObjectId[] cutSketches = view.AttachedLocalCuts;
            if (cutSketches != null && cutSketches.Length > 0)
                sketches.AddRange(cutSketches);

            McObjectId outerCutSketch = view.OuterCutSketch;
            if (!outerCutSketch.IsNull)
                sketches.Add(outerCutSketch);

            foreach (McObjectId sketchId in sketches)
            {
                PlanarSketchTreeItemViewModel sketchItem = null;

                // old items
                foreach (TreeItemViewModel oldItem in oldItems)
                {
                    // Old nodes are not removed after a match, so a sketch ID listed twice reuses
                    // one node for both entries.
                    if ((oldItem is PlanarSketchTreeItemViewModel)
                        &&
                        ((PlanarSketchTreeItemViewModel) oldItem).ObjectId == sketchId)
                    {
                        sketchItem = (PlanarSketchTreeItemViewModel) oldItem;
                        break;
                    }
                }


                // add to list
                if (sketchItem != null)
                {
                    if (Add(sketchItem))
                        sketchItem.UpdateState();
                }
                else
                {
                    // A null from CreateItem is skipped and adds nothing.
                    TreeItemViewModel newItem = DocumentTreeItemViewModel.CreateItem(sketchId, false);
                    if (newItem != null && Add(newItem))
                        newItem.UpdateState();
                }
            } // foreach
        }
    }
}
