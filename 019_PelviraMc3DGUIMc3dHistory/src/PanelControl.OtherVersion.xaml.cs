/*
 * Shows the history tree of a 3D model and turns mouse, keyboard and command events on it into
 * calls on the tree's view models and commands. Dragging works in three steps: a left press
 * captures the mouse for items that may move, a mouse move past the system threshold starts a
 * drag, and DragOver picks a drop target that is stored in _treeViewItemToDragDrop for use once
 * DoDragDrop returns. Hovering an item builds its preview geometry, moves it through the block
 * reference transforms of its ancestors, and shows it as transient graphics until the pointer
 * leaves. Other handlers open context and filter menus, rename items, edit values in place, and,
 * when a configuration option allows it, show a debug property grid for the selected item.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.Symbols;
using Pelvira.Wpf.Controls;
using Pelvira.Wpf.Controls.PropertyGrid;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Pelvira.Wpf.Extensions;
using Pelvira.Animation3D;
using Pelvira.Wpf;
using Pelvira.Wpf.Highlight;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary> Панель окна истории 3D модели </summary>
    public partial class PanelControl : UserControl
    {
        /// <summary>
        /// InitializeComponent has to run first, because InitializeDebugContent adds children and
        /// rows to LeftToolPanel and PanelGrid, which are created from the markup.
        /// </summary>
        public PanelControl()
        {
            InitializeComponent();
            InitializeDebugContent();
        }

        #region ======================== Dragging tree items

        /// <summary>
        /// Largest height, in device-independent units, of the bands at the top and bottom of the
        /// tree where a drag scrolls it; HistoryTreeView_MouseMove makes it smaller on short trees.
        /// </summary>
        const double MaxDragScrollRegion = 20;

        /// <summary>
        /// Pointer Y limits in tree coordinates, set when a drag starts: above the top one or below
        /// the bottom one, DragOver scrolls the tree.
        /// </summary>
        double _topDragScrollRegion;
        double _bottomScrollRegion;

        /// <summary>
        /// Where the left button went down; mouse moves are measured from it against the system
        /// drag distance.
        /// </summary>
        Point _leftMouseButtonPressedPosition;
        /// <summary>
        /// Holds the item under the press while the mouse is captured, then the drop target picked
        /// by DragOver while a drag is in progress; LostMouseCapture and the end of a drag set it
        /// back to null.
        /// </summary>
        McTreeViewItem _treeViewItemToDragDrop;

        /// <summary>
        /// Returns the element itself when it is a tree item, or else its nearest tree item
        /// ancestor in the visual tree; returns null for non-visual objects or elements outside any
        /// item.
        /// </summary>
        McTreeViewItem GetTreeViewItemByObject(object obj)
        {
            DependencyObject dObject = obj as DependencyObject;
            if (dObject != null)
            {
                McTreeViewItem treeViewItem = dObject as McTreeViewItem;
                if (treeViewItem == null)
                {
                    treeViewItem = dObject.FindVisualParent<McTreeViewItem>();
                }
                return treeViewItem;
            }
            return null;
        }

        /// <summary>
        /// Always clears the overlay canvas and hides it first, so calling it with null just
        /// removes the marker; the canvas is shown again only once a new line is drawn.
        /// </summary>
        void DrawDragLine(McTreeViewItem treeViewItem)
        {
            HistoryTreeViewDragCanvas.Children.Clear();
            HistoryTreeViewDragCanvas.Visibility = Visibility.Hidden;
            if (treeViewItem == null)
            {
                return;
            }
            // The line sits on the target's bottom edge and is as wide as the item, which marks
            // the drop as "after this item".
            Point point = treeViewItem.GetLocationInVisual(HistoryTreeViewDragCanvas);
            point.Y += treeViewItem.ActualHeight;
            Line line = new Line() { X1 = point.X, Y1 = point.Y, X2 = point.X + treeViewItem.ActualWidth, Y2 = point.Y };
            line.Stroke = HistoryTreeView.Foreground;
            line.StrokeThickness = 2;
            HistoryTreeViewDragCanvas.Children.Add(line);
            HistoryTreeViewDragCanvas.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The handler also checks DragEnter and DragLeave, so it appears to be wired to all three.
        /// It starts by refusing the drop, removing the marker and clearing the target, so every
        /// early return below leaves the pointer showing no drop.
        /// </summary>
        private void HistoryTreeView_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            DrawDragLine(null);
            _treeViewItemToDragDrop = null;
            if (e.RoutedEvent == DragLeaveEvent)
            {
                return;
            }
            // Auto-scroll works on DragOver only, moving three units per event while the pointer
            // stays inside a band; DragEnter skips it.
            if (e.RoutedEvent != DragEnterEvent)
            {
                // Scrolling
                double pos = e.GetPosition(HistoryTreeView).Y;
                if (pos < _topDragScrollRegion)
                {
                    ScrollViewer sv = HistoryTreeView.GetScrollHost();
                    if (sv != null)
                    {
                        sv.ScrollToVerticalOffset(sv.ContentVerticalOffset - 3);
                    }
                }
                else if (pos > _bottomScrollRegion)
                {
                    ScrollViewer sv = HistoryTreeView.GetScrollHost();
                    if (sv != null)
                    {
                        sv.ScrollToVerticalOffset(sv.ContentVerticalOffset + 3);
                    }
                }
            }

            // Drag item
            McTreeViewItem dragItem = e.Data.GetData("HistoryTreeItem") as McTreeViewItem;
            // Only drags started by HistoryTreeView_MouseMove carry data under this format name;
            // other data is refused.
            if (dragItem == null) return;

            // Siblings are the containers of the dragged item's parent tree item, or of the tree
            // itself for top-level items, so a drop can only reorder within one level.
            ItemsControl parent = dragItem.FindVisualParent<McTreeViewItem>();
            if (parent == null) parent = HistoryTreeView;
            double verPos = e.GetPosition(HistoryTreeView).Y;
            int dragItemIndex = -1;
            int nearestIndex = 0;
            ItemContainerGenerator parentGenenerator = parent.ItemContainerGenerator;
            List<McTreeViewItem> visibleChildren = new List<McTreeViewItem>();
            // Goes through the parent's realized, visible containers in order. dragItemIndex is
            // the dragged item's position among them, and nearestIndex is the last sibling whose
            // top lies at or above the pointer. Example: tops at 0, 20 and 40 with the pointer at
            // 25 give nearestIndex 1; a pointer above the first item keeps it at 0.
            foreach (McTreeViewItem child in parentGenenerator.Items.Select(
                i => parentGenenerator.ContainerFromItem(i) as McTreeViewItem))
            {
                if (child != null && child.Visibility == Visibility.Visible)
                {
                    visibleChildren.Add(child);
                    double y = child.GetLocationInVisual(HistoryTreeView).Y;
                    if (child == dragItem)
                    {
                        dragItemIndex = visibleChildren.Count - 1;
                    }
                    if (verPos >= y)
                    {
                        nearestIndex = visibleChildren.Count - 1;
                    }
                }
            }
            // Stops when the dragged item is not a visible sibling, or when the pointer is still
            // over the dragged item itself.
            if (dragItemIndex < 0) return;
            if (dragItemIndex == nearestIndex) return;

            // Each check below works on view models, so containers without a TreeItemViewModel are
            // refused.
            TreeItemViewModel item = dragItem.DataContext as TreeItemViewModel;
            if (item == null) return;

            // Сделать обращение к командам итемов

            if (item is HistoryItemTreeItemViewModel && dragItemIndex - 1 == nearestIndex)
            {
                // The pointer is over the item right above the dragged history item, and placing
                // it after that item would leave the order as it is.
                return;
            }

            // Top-level items with no parent view model cannot be reordered here.
            TreeItemViewModel parentItem = item.Parent;
            if (parentItem == null) return;

            // Walks from the sibling under the pointer back toward the dragged item and takes the
            // first sibling the matching command accepts. Example: dragged at 5 and nearest at 2
            // gives d = 1 and checks 2, 3, 4; dragged at 1 and nearest at 4 gives d = -1 and
            // checks 4, 3, 2. The dragged item itself is never tested.
            McTreeViewItem nearestItem = null;
            int d = dragItemIndex < nearestIndex ? -1 : 1;
            for (int i = nearestIndex; i != dragItemIndex; i += d)
            {
                McTreeViewItem visChild = visibleChildren[i];
                if (visChild.Visibility != Visibility.Visible)
                {
                    continue;
                }
                if (visChild.DataContext is TreeItemViewModel visItem)
                {
                    TreeItemViewModel visItemparent = visItem.Parent;
                    // Only siblings that share the dragged item's parent view model can be
                    // targets.
                    if (visItemparent != null && parentItem == visItemparent)
                    {
                        if (parentItem is PartTreeItemViewModel)
                        {
                            // The end-of-part marker can move only after object items, and never
                            // after the item that is already the part's last one, because that
                            // drop would change nothing.
                            if (item is EndOfPartTreeItemViewModel)
                            {
                                if (!(visItem is ObjectTreeItemViewModel))
                                {
                                    continue;
                                }
                                var id = ((ObjectTreeItemViewModel)visItem).ObjectId;
                                McObjectId lastActivePartItemID = ((PartTreeItemViewModel)visItemparent).LastPartItemID;
                                if (id != lastActivePartItemID &&
                                    SetEndOfPartCommand.Instance.CanExecute(visItem))
                                {
                                    nearestItem = visChild;
                                    break;
                                }
                            }
                            else if (item is HistoryItemTreeItemViewModel
                                    && SetOrderAfterCommand.Instance.CanExecute(visItem))
                            {
                                nearestItem = visChild;
                                break;
                            }
                        }
                        else if (parentItem is TreeViewModel)
                        {
                            // A folder target is passed on as null, the same mapping
                            // HistoryTreeView_MouseMove uses when it runs the command after the
                            // drop.
                            TreeItemViewModel itemToSet = visItem is FolderTreeItemViewModel ? null : visItem;
                            if (SetAssemblyOrderAfterCommand.Instance.CanExecute(itemToSet))
                            {
                                nearestItem = visChild;
                                break;
                            }
                        }
                    }
                }
            }
            // A target is set only when one of the commands accepts it; it stays in the field so
            // HistoryTreeView_MouseMove can read it after DoDragDrop returns.
            if (dragItem == nearestItem) return;
            if (nearestItem != null)
            {
                e.Effects = DragDropEffects.Move;
                DrawDragLine(nearestItem);
                _treeViewItemToDragDrop = nearestItem;
            }
        }

        /// <summary>
        /// Builds preview geometry for the hovered item and shows it highlighted as transient
        /// graphics. Nothing happens while a platform command is running. Each kind of item gathers
        /// its geometry in its own way, and any branch that finds nothing returns before anything
        /// is shown.
        /// </summary>
        private void ItemContent_MouseEnter(object sender, MouseEventArgs e)
        {
            if (McObjectManager.CurrentCommandMode != McObjectManager.CommandMode.MC_COMMAND_OFF)
            {
                return;
            }

            McTreeViewItem treeViewItem = GetTreeViewItemByObject((e.OriginalSource as DependencyObject));
            if (treeViewItem == null)
            {
                return;
            }
            TreeItemViewModel treeItd = treeViewItem.DataContext as TreeItemViewModel;
            if (treeItd == null)
            {
                return;
            }
            List<EntityGeometry> currentItemGeoms = null;

            // Items that are not plain object items, plus sweep paths, documents and constraints,
            // go through the branches below; all other object items use the preview of their
            // history object in the else branch.
            if (!(treeItd is ObjectTreeItemViewModel) ||
                (treeItd is SweepPathTreeItemViewModel) ||
                (treeItd is DocumentTreeItemViewModel) ||
                (treeItd is ConstraintTreeItemViewModel))
            {
                // A selected item in a focused tree is not previewed again on hover.
                if (treeItd.IsSelected && HistoryTreeView.IsKeyboardFocusWithin)
                {
                    return;
                }
                currentItemGeoms = new List<EntityGeometry>();
                if (treeItd is SweepPathTreeItemViewModel)
                {
                    SweepPathTreeItemViewModel sweepPathItemViewModel = treeItd as SweepPathTreeItemViewModel;
                    // A sweep path previews the geometry of each path parameter of its sweep
                    // feature; parameters that give no geometry are skipped.
                    ExtrudeAlongPathFeature sweepFeature = sweepPathItemViewModel.GetSweepFeature();
                    if (sweepFeature == null)
                    {
                        return;
                    }
                    List<McGeomParam> pathGeomParams = sweepFeature.GetPath();
                    if (pathGeomParams == null || pathGeomParams.Count == 0)
                    {
                        return;
                    }
                    foreach (McGeomParam p in pathGeomParams)
                    {
                        EntityGeometry entityGeometry = p.GetGeometry();
                        if (entityGeometry != null)
                        {
                            currentItemGeoms.Add(entityGeometry);
                        }
                    }
                }
                else if (treeItd is LoftGuideRailTreeItemViewModel)
                {
                    LoftGuideRailTreeItemViewModel loftGuideRailTreeItemViewModel = treeItd as LoftGuideRailTreeItemViewModel;
                    LoftFeature loftFeature = loftGuideRailTreeItemViewModel.GetLoftFeature();
                    if (loftFeature == null)
                    {
                        return;
                    }
                    // Takes only the guide rail at this item's GuideRailIndex; a null list leaves
                    // the result empty, and the empty check after the branches then stops.
                    List<McGeomParam> guideRailsParams = loftFeature.GetGuideRailsParams(loftGuideRailTreeItemViewModel.GuideRailIndex);
                    if (guideRailsParams != null)
                    {
                        foreach (McGeomParam p in guideRailsParams)
                        {
                            EntityGeometry entityGeometry = p.GetGeometry();
                            if (entityGeometry != null)
                            {
                                currentItemGeoms.Add(entityGeometry);
                            }
                        }
                    }
                }
                else if (treeItd is LoftPathTreeItemViewModel)
                {
                    LoftPathTreeItemViewModel loftPathTreeItemViewModel = treeItd as LoftPathTreeItemViewModel;
                    LoftFeature loftFeature = loftPathTreeItemViewModel.GetLoftFeature();
                    if (loftFeature == null)
                    {
                        return;
                    }
                    McGeomParam pathGeomParam = loftFeature.Path;
                    if (pathGeomParam == null)
                    {
                        return;
                    }
                    EntityGeometry entityGeometry = pathGeomParam.GetGeometry();
                    if (entityGeometry != null)
                    {
                        currentItemGeoms.Add(entityGeometry);
                    }
                }
                else if (treeItd is LoftSectionTreeItemViewModel)
                {
                    LoftSectionTreeItemViewModel loftSectionTreeItemViewModel = treeItd as LoftSectionTreeItemViewModel;
                    LoftFeature loftFeature = loftSectionTreeItemViewModel.GetLoftFeature();
                    if (loftFeature == null)
                    {
                        return;
                    }
                    int nSection = loftSectionTreeItemViewModel.SectionIndex;
                    // Maps the item's SectionIndex to the index GetSection expects: -2 becomes 0
                    // and every other value goes up by one, so 0 becomes 1 and 3 becomes 4.
                    nSection = (nSection == -2 ? 0 : nSection + 1);
                    SketchProfile sketchProfile = loftFeature.GetSection(nSection);
                    if (sketchProfile == null)
                    {
                        return;
                    }
                    // Only planar profiles give contours; other profile types show nothing.
                    if (sketchProfile.ProfileGeomType != SketchProfile.GeomType.Planar)
                    {
                        return;
                    }
                    // Every contour adds its internal loops and then its external loop, if it has
                    // one, each as its own polyline geometry.
                    List<LocationLoops> ltList = sketchProfile.GetContours(false);
                    for (int i = 0; i < ltList.Count; i++)
                    {
                        foreach (Polyline3d p in ltList[i].Internal)
                        {
                            currentItemGeoms.Add(new EntityGeometry(p));
                        }
                        Polyline3d pl = ltList[i].External;
                        if (pl != null)
                        {
                            currentItemGeoms.Add(new EntityGeometry(pl));
                        }
                    }
                }
                else if (treeItd is OccurrenceTreeItemViewModel)
                {
                    OccurrenceTreeItemViewModel occurrenceViewModel = treeItd as OccurrenceTreeItemViewModel;
                    ArrayFeature arrayFeature = occurrenceViewModel.GetArrayFeature();
                    if (arrayFeature == null)
                    {
                        return;
                    }
                    // Places the preview of each object in the array at this occurrence by
                    // applying the transform for its two indices to every geometry; ids that do
                    // not resolve to a history item are skipped.
                    ArrayFeature.ElementIndex ind = occurrenceViewModel.Index;
                    var occTfm = arrayFeature.GetItemTransform(ind.Index1, ind.Index2);
                    var occColl = arrayFeature.GetObjectList(ArrayFeatureGetObjectListMode.MC_GET_COLLECTION_OFF);
                    if (occColl == null)
                    {
                        return;
                    }
                    foreach (McObjectId oid in occColl)
                    {
                        HistoryItem blRef = oid.GetObjectOfType<HistoryItem>();
                        if (blRef == null)
                        {
                            continue;
                        }
                        var geoms = blRef.GetPreviewGraphics();
                        if (geoms != null && geoms.Count > 0)
                        {
                            foreach (var geom in geoms)
                            {
                                geom.TransformBy(occTfm);
                            }
                            currentItemGeoms.AddRange(geoms);
                        }
                    }
                }
                else if (treeItd is DocumentTreeItemViewModel)
                {
                    DocumentTreeItemViewModel docItemViewModel = treeItd as DocumentTreeItemViewModel;

                    // Only document items that stand for a block reference have a transform to
                    // start from; an erased reference shows nothing.
                    if (!docItemViewModel.ObjectIsBlockReference)
                    {
                        return;
                    }
                    McObjectId oid = docItemViewModel.ObjectId;
                    McBlockRef blRef = oid.GetObjectOfType<McBlockRef>();
                    if (blRef == null)
                    {
                        return;
                    }
                    if ((blRef.DbEntity.StatusFlags & McDbStatus.MC_STATUS_ERASED) != 0)
                    {
                        return;
                    }
                    // Breadth-first walk over the nested documents, using two parallel queues so
                    // each queued item keeps the transform accumulated down to it. A child that is
                    // a block reference gets its own Tfm combined with the parent's through
                    // PreMultiplyBy; any other child document inherits the parent's transform.
                    // Example: a reference R inside the hovered reference H has its geometry moved
                    // by R's Tfm combined with H's.
                    Queue<DocumentTreeItemViewModel> queueIttvm = new Queue<DocumentTreeItemViewModel>();
                    Queue<Matrix3d> queueTfm = new Queue<Matrix3d>();

                    queueIttvm.Enqueue(docItemViewModel);
                    queueTfm.Enqueue(blRef.Tfm);
                    while (queueIttvm.Count > 0)
                    {
                        // Stops if the two queues ever fall out of step, so an item is never
                        // paired with the wrong transform.
                        if (queueTfm.Count == 0)
                        {
                            break;
                        }
                        DocumentTreeItemViewModel runIttvm = queueIttvm.Dequeue();
                        Matrix3d currTfm = queueTfm.Dequeue();
                        List<EntityGeometry> runGeoms = new List<EntityGeometry>();
                        // Children are loaded on demand here, because Items may still be empty for
                        // a collapsed node.
                        runIttvm.LoadChildren();
                        foreach (var item in runIttvm.Items)
                        {
                            if (item is DocumentTreeItemViewModel)
                            {
                                DocumentTreeItemViewModel ittvm = item as DocumentTreeItemViewModel;
                                queueIttvm.Enqueue(ittvm);
                                if (ittvm.ObjectIsBlockReference)
                                {
                                    oid = ittvm.ObjectId;
                                    blRef = oid.GetObjectOfType<McBlockRef>();
                                    queueTfm.Enqueue(blRef.Tfm.PreMultiplyBy(currTfm));
                                }
                                else
                                {
                                    queueTfm.Enqueue(currTfm);
                                }
                            }
                            else
                            {
                                ObjectTreeItemViewModel oitvm = item as ObjectTreeItemViewModel;
                                if (oitvm != null)
                                {
                                    var oid1 = oitvm.ObjectId;
                                    // Part items use the solid's part preview; other object items
                                    // use the preview of their history object, and a null history
                                    // object adds nothing.
                                    if (item is PartTreeItemViewModel)
                                    {
                                        Mc3dSolid s = oid1.GetObjectOfType<Mc3dSolid>();
                                        if (s != null)
                                        {
                                            List<EntityGeometry> eg = s.GetPartPreviewGraphics();
                                            if (eg != null)
                                            {
                                                runGeoms.AddRange(eg);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        HistoryItem hi = oid1.GetObjectOfType<HistoryItem>();
                                        var hiGeoms = hi?.GetPreviewGraphics();
                                        if (hiGeoms != null)
                                        {
                                            runGeoms.AddRange(hiGeoms);
                                        }
                                    }
                                }
                            }
                        }
                        // Only the geometry gathered for this node is moved by its own transform
                        // before it joins the result, so geometry already added is never
                        // transformed twice.
                        if (runGeoms.Count != 0)
                        {
                            foreach (var geom in runGeoms)
                            {
                                geom.TransformBy(currTfm);
                            }
                            currentItemGeoms.AddRange(runGeoms);
                        }
                    }
                }
                else if (treeItd is ConstraintTreeItemViewModel)
                {
                    ConstraintTreeItemViewModel constraintViewModel = treeItd as ConstraintTreeItemViewModel;
                    Mc3dConstraint constr = constraintViewModel.GetObjectOfType<Mc3dConstraint>();
                    if (constr == null)
                    {
                        return;
                    }
                    // A constraint replaces the list outright with its own preview, which may be
                    // null; the empty check below covers that.
                    currentItemGeoms = constr.GetPreviewGraphics();
                }
            }
            else
            {
                // Plain object items: nothing is shown while the entity is being edited, while its
                // sketch is in edit mode, or once it is erased.
                McObjectId oid = (treeItd as ObjectTreeItemViewModel).ObjectId;
                HistoryItem history = oid.GetObjectOfType<HistoryItem>();
                if (history == null)
                {
                    return;
                }
                if (history.DbEntity.IsInEdit)
                {
                    return;
                }
                if (treeItd is PlanarSketchTreeItemViewModel && (treeItd as PlanarSketchTreeItemViewModel).SketchIsInEditMode)
                {
                    return;
                }
                if ((history.DbEntity.StatusFlags & McDbStatus.MC_STATUS_ERASED) != 0)
                {
                    return;
                }
                if (treeItd is PartTreeItemViewModel)
                {
                    Mc3dSolid solidPart = history.Cast<Mc3dSolid>();
                    if (solidPart != null)
                    {
                        currentItemGeoms = solidPart.GetPartPreviewGraphics();
                    }
                }
                else
                {
                    currentItemGeoms = history.GetPreviewGraphics();
                }
            }
            if ((currentItemGeoms == null) || (currentItemGeoms.Count == 0))
            {
                return;
            }
            // Climbs the item's ancestors and combines the Tfm of every document ancestor that
            // resolves to a block reference, so geometry given in a nested document's space shows
            // where that document is placed. It stays null when there is no such ancestor, and
            // then the geometry is left as it is.
            Matrix3d? currentTfm = null;
            for (TreeItemViewModel parent = treeItd.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is ConstraintsFolderTreeItemViewModel)
                {
                    if (parent.Parent is DocumentTreeItemViewModel && (parent as ConstraintsFolderTreeItemViewModel).IsPublic)
                    {
                        // A public constraints folder under a document jumps to its Owner. The
                        // loop step then carries on from the Owner's parent, so the Owner itself
                        // is not checked for a transform.
                        parent = parent.Owner;
                    }
                }
                else if (parent is DocumentTreeItemViewModel)
                {
                    McObjectId oid = (parent as DocumentTreeItemViewModel).ObjectId;
                    McBlockRef blRef = oid.GetObjectOfType<McBlockRef>();
                    if (blRef != null)
                    {
                        Matrix3d bmtx = blRef.Tfm;
                        currentTfm = currentTfm == null ? bmtx : currentTfm?.PreMultiplyBy(bmtx);
                    }
                }
            }
            if (currentTfm.HasValue)
            {
                foreach (var geoms in currentItemGeoms)
                {
                    geoms.TransformBy(currentTfm.Value);
                }
            }
            // The packed colour keeps red in its lowest byte, green in the next and blue in the
            // third; each channel is lightened by 128 and capped at 255. Example: 0x204060 gives
            // red 96, green 64 and blue 32, which become 224, 192 and 160.
            int hlColor = McParamManager.GetInt32Param(4);
            int hlRed = hlColor & 0xFF;
            int hlGreen = (hlColor & 0xFF00) >> 8;
            int hlBlue = (hlColor & 0xFF0000) >> 16;
            hlRed = Math.Min(255, (int)(hlRed + 128.0));
            hlGreen = Math.Min(255, (int)(hlGreen + 128.0));
            hlBlue = Math.Min(255, (int)(hlBlue + 128.0));
            System.Drawing.Color hglClr = System.Drawing.Color.FromArgb(hlRed, hlGreen, hlBlue);
            foreach (var geoms in currentItemGeoms)
            {
                geoms.Color = hglClr;
                geoms.Weight = 50;
            }
            // The transient graphics object is created on first use and reused afterwards; the id
            // returned by Show is kept so ItemContent_MouseLeave can hide this exact set.
            if (TransientGraphics == null)
            {
                TransientGraphics = new McTransientGraphics();
            }
            idGraphics = TransientGraphics.Show(currentItemGeoms);
        }

        /// <summary>
        /// Created lazily by ItemContent_MouseEnter; it stays null until something has been
        /// previewed.
        /// </summary>
        private McTransientGraphics TransientGraphics { get; set; }

        /// <summary>
        /// Id of the preview shown now, or 0 when nothing is shown.
        /// </summary>
        private int idGraphics { get; set; }

        /// <summary>
        /// Hides the preview only when one is shown and resets the id, so a second leave or a leave
        /// without a preview does nothing.
        /// </summary>
        private void ItemContent_MouseLeave(object sender, MouseEventArgs e)
        {
            if (idGraphics != 0)
            {
                TransientGraphics.Hide(idGraphics);
                idGraphics = 0;
            }
        }

        /// <summary>
        /// A drag starts only while the tree holds the mouse capture, which
        /// HistoryTreeView_MouseLeftButtonDown takes just for draggable items, and only once the
        /// pointer has moved past the system minimum drag distance on either axis.
        /// </summary>
        private void HistoryTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.LeftButton == MouseButtonState.Pressed) && HistoryTreeView.IsMouseCaptured)
            {
                Vector posOffset = e.GetPosition(HistoryTreeView) - _leftMouseButtonPressedPosition;
                if ((Math.Abs(posOffset.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                    (Math.Abs(posOffset.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    // Copies the source item first, because releasing the capture raises
                    // LostMouseCapture, and that handler clears the field.
                    McTreeViewItem itemToDrag = _treeViewItemToDragDrop;
                    HistoryTreeView.ReleaseMouseCapture();
                    if (itemToDrag == null) return;
                    TreeItemViewModel draggedItem = itemToDrag.DataContext as TreeItemViewModel;
                    TreeItemViewModel parentItem = draggedItem?.Parent;
                    if (parentItem == null) return;
                    // Sets the command's ItemToSet before the drag, so the CanExecute checks made
                    // during DragOver are judged against the item being dragged; parents other
                    // than a part or the tree cancel the drag.
                    if (parentItem is PartTreeItemViewModel)
                    {
                        SetOrderAfterCommand.Instance.ItemToSet = draggedItem as HistoryItemTreeItemViewModel;
                    }
                    else if (parentItem is TreeViewModel)
                    {
                        SetAssemblyOrderAfterCommand.Instance.ItemToSet = draggedItem as ObjectTreeItemViewModel;
                    }
                    else
                    {
                        return;
                    }
                    // Makes the scroll bands smaller on short trees so the two bands never take
                    // more than two thirds of the height. Example: a height of 45 is under 60, so
                    // the bands are 15 tall and bottom scrolling starts at 30; a height of 300
                    // keeps 20 and 280.
                    double scrollRegion = MaxDragScrollRegion;
                    double height = HistoryTreeView.ActualHeight;
                    if (height < scrollRegion * 3)
                    {
                        scrollRegion = height / 3;
                    }
                    _topDragScrollRegion = scrollRegion;
                    _bottomScrollRegion = height - scrollRegion;
                    DataObject data = new DataObject("HistoryTreeItem", itemToDrag);
                    // DoDragDrop blocks until the drag ends. Move comes back only if the last
                    // DragOver accepted a target, and by then the field holds that target, not the
                    // source.
                    if (DragDrop.DoDragDrop(HistoryTreeView, data, DragDropEffects.Move) == DragDropEffects.Move)
                    {
                        if (parentItem is PartTreeItemViewModel)
                        {
                            if (draggedItem is EndOfPartTreeItemViewModel)
                            {
                                // The target's view model is checked again against the command
                                // just before running it, since the model may have changed while
                                // the drag was going on.
                                TreeItemViewModel itemAfter = _treeViewItemToDragDrop?.DataContext as TreeItemViewModel;
                                if (SetEndOfPartCommand.Instance.CanExecute(itemAfter))
                                {
                                    SetEndOfPartCommand.Instance.Execute(itemAfter);
                                }
                            }
                            else if (draggedItem is HistoryItemTreeItemViewModel)
                            {
                                TreeItemViewModel itemAfter = _treeViewItemToDragDrop?.DataContext as TreeItemViewModel;
                                if (SetOrderAfterCommand.Instance.CanExecute(itemAfter))
                                {
                                    SetOrderAfterCommand.Instance.Execute(itemAfter);
                                }
                            }
                        }
                        else if (parentItem is TreeViewModel)
                        {
                            // At assembly level only documents and history items are reordered,
                            // and a folder target turns into null, the same as in DragOver.
                            if ((draggedItem is DocumentTreeItemViewModel) || (draggedItem is HistoryItemTreeItemViewModel))
                            {
                                TreeItemViewModel itemAfter = _treeViewItemToDragDrop?.DataContext as TreeItemViewModel;
                                if (itemAfter is FolderTreeItemViewModel)
                                {
                                    itemAfter = null;
                                }
                                if (SetAssemblyOrderAfterCommand.Instance.CanExecute(itemAfter))
                                {
                                    SetAssemblyOrderAfterCommand.Instance.Execute(itemAfter);
                                }
                            }
                        }
                    }
                    // The target and the marker line are cleared whether the drop happened or not.
                    _treeViewItemToDragDrop = null;
                    DrawDragLine(null);
                }
            }
        }

        /// <summary>
        /// Records where the press happened and captures the mouse only for draggable items whose
        /// content is under the pointer. Under a part, the end-of-part marker and history items
        /// before it can be dragged; at the top level, documents and history items can. The capture
        /// is what lets HistoryTreeView_MouseMove start a drag.
        /// </summary>
        private void HistoryTreeView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _leftMouseButtonPressedPosition = e.GetPosition(HistoryTreeView);
            McTreeViewItem treeViewItem = GetTreeViewItemByObject((e.OriginalSource as DependencyObject));
            if (treeViewItem == null) return;
            if (treeViewItem.IsMouseOverContent)
            {
                TreeItemViewModel treeItd = treeViewItem.DataContext as TreeItemViewModel;
                if (treeItd == null) return;
                if (treeItd.Owner is TreeViewModel)
                {
                    bool dragDropEnabled = false;
                    TreeItemViewModel parentItem = treeItd.Parent;
                    if (parentItem is PartTreeItemViewModel)
                    {
                        if (treeItd is EndOfPartTreeItemViewModel)
                        {
                            dragDropEnabled = true;
                        }
                        else if (treeItd is HistoryItemTreeItemViewModel)
                        {
                            // History items beyond the end of the part cannot be dragged.
                            dragDropEnabled = !((HistoryItemTreeItemViewModel)treeItd).IsBeyondEndOfPart;
                        }
                    }
                    else if (parentItem is TreeViewModel)
                    {
                        dragDropEnabled = (treeItd is DocumentTreeItemViewModel) || (treeItd is HistoryItemTreeItemViewModel);
                    }
                    if (dragDropEnabled && HistoryTreeView.CaptureMouse())
                    {
                        _treeViewItemToDragDrop = treeViewItem;
                    }
                }
            }
        }

        /// <summary>
        /// Releasing the capture here raises LostMouseCapture, which drops any pending drag source.
        /// </summary>
        private void HistoryTreeView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (HistoryTreeView.IsMouseCaptured)
            {
                HistoryTreeView.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Any loss of capture, whether from a button release, a started drag or focus going
        /// elsewhere, forgets the pending item.
        /// </summary>
        private void HistoryTreeView_LostMouseCapture(object sender, MouseEventArgs e)
        {
            _treeViewItemToDragDrop = null;
        }

        #endregion


        #region ======================== Public methods for plugin

        /// <summary>
        /// Set just before a context menu opens; the next keyboard focus change only clears it and
        /// does not change the highlighting.
        /// </summary>
        private bool TreeItemContextMenuIsOpening { get; set; }

        /// <summary>
        /// While true, clicking empty tree space does not clear the selection; LockClearSelection
        /// sets it for a short time.
        /// </summary>
        private bool ClearSelectionLocked { get; set; }

        /// <summary>
        /// Timer that ends the lock; a new lock stops the current timer and starts another.
        /// </summary>
        private DispatcherTimer LockClearSelectionTimer { get; set; }

        /// <summary>
        /// Cached result shared by all instances: 0 means the option has not been read yet, 1 means
        /// allowed and -1 means not allowed.
        /// </summary>
        static int s_iDbgModeAllowed;

        /// <summary>
        /// Reads the integer option once, with a default of 0; any value above zero allows debug
        /// mode and every later call returns the cached answer.
        /// </summary>
        public static bool IsDebugModeAllowed
        {
            get
            {
                if (s_iDbgModeAllowed == 0)
                {
                    int defVal = 0;
                    s_iDbgModeAllowed = McContext.GetIntOption("DebugHTree", defVal, "Nano3d") > 0 ? 1 : -1;
                }
                return (s_iDbgModeAllowed > 0);
            }
        }

        /// <summary>
        /// Adds a debug toggle button and a splitter with a read-only property grid below the tree,
        /// only when debug mode is allowed. The button and the grid bind by name to properties of
        /// the DataContext, so the panel's view model has to provide ToggleDebugModeCommand,
        /// IsInDebugMode and ActiveHistoryTree.
        /// </summary>
        void InitializeDebugContent()
        {
            if (!IsDebugModeAllowed)
            {
                return;
            }
            LeftToolPanel.Children.Add(new Separator());
            ToggleButton tButton = new ToggleButton();
            tButton.SetBinding(ToggleButton.CommandProperty, "ToggleDebugModeCommand");
            tButton.SetBinding(ToggleButton.IsCheckedProperty, "IsInDebugMode");
            tButton.Checked += DebugModeToggleButton_Checked;
            tButton.Unchecked += DebugModeToggleButton_Checked;
            LeftToolPanel.Children.Add(tButton);

            // Add PropertyGrid control for debugging purposes
            // Add Grid Rows
            int debugPropertyGridRow = PanelGrid.RowDefinitions.Count;
            // The splitter row, 4 pixels high, and a star-sized content row are added after the
            // rows already present; the new rows take the index read before they were added.
            DebugGridSplitterRowDefinition = new RowDefinition() { Height = new GridLength(4, GridUnitType.Pixel) };
            PanelGrid.RowDefinitions.Add(DebugGridSplitterRowDefinition);
            DebugContentRowDefinition = new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) };
            PanelGrid.RowDefinitions.Add(DebugContentRowDefinition);
            // Add Grid splitter
            DebugGridSplitter = new GridSplitter() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            DebugGridSplitter.SetValue(Grid.RowProperty, debugPropertyGridRow);
            // The splitter takes its background from the nearest UserControl ancestor.
            DebugGridSplitter.SetBinding(
                GridSplitter.BackgroundProperty,
                new System.Windows.Data.Binding("Background")
                {
                    RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(UserControl), 1)
                });
            PanelGrid.Children.Add(DebugGridSplitter);
            // Add PropertyGrid
            DebugPropertyGrid = new Pelvira.Wpf.Controls.PropertyGrid.PropertyGrid()
            {
                CachePropertiesBySelectedObjectType = false,
                IsEnabled = false,
                IsReadOnly = true,
                IsSortingEnabled = true,
                ShowDescriptionByTooltip = true,
            };
            DebugPropertyGrid.SetValue(Grid.RowProperty, debugPropertyGridRow + 1);
            // The grid's DataContext is the active history tree;
            // DebugPropertyGrid_DataContextChanged then follows its selection.
            DebugPropertyGrid.SetBinding(FrameworkElement.DataContextProperty, "ActiveHistoryTree");
            DebugPropertyGrid.SetBinding(
                PropertyGrid.BorderBrushProperty,
                new System.Windows.Data.Binding("BorderBrush") { ElementName = "HistoryTreeView" });
            DebugPropertyGrid.SetBinding(
                PropertyGrid.BorderThicknessProperty,
                new System.Windows.Data.Binding("BorderThickness") { ElementName = "HistoryTreeView" });

            DebugPropertyGrid.DataContextChanged += DebugPropertyGrid_DataContextChanged;
            PanelGrid.Children.Add(DebugPropertyGrid);
            // Matches the first state to the button: the debug rows stay only when it starts
            // checked, and an unset or unchecked state removes them again.
            if (tButton.IsChecked.HasValue)
            {
                if (tButton.IsChecked.Value)
                {
                    ShowDebugElements();
                }
                else
                {
                    HideDebugElements();
                }
            }
            else
            {
                HideDebugElements();
            }
        }

        /// <summary>
        /// Kept as fields so the rows can be taken out of PanelGrid and put back in when the debug
        /// view is switched off and on.
        /// </summary>
        RowDefinition DebugGridSplitterRowDefinition;
        RowDefinition DebugContentRowDefinition;
        GridSplitter DebugGridSplitter;
        Pelvira.Wpf.Controls.PropertyGrid.PropertyGrid DebugPropertyGrid;

        /// <summary>
        /// Adds the two saved rows back at the end of the grid and shows the splitter and the
        /// property grid.
        /// </summary>
        private void ShowDebugElements()
        {
            PanelGrid.RowDefinitions.Add(DebugGridSplitterRowDefinition);
            PanelGrid.RowDefinitions.Add(DebugContentRowDefinition);
            DebugGridSplitter.Visibility = Visibility.Visible;
            DebugPropertyGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Collapses both elements and removes their rows, so the tree gets the space back.
        /// </summary>
        private void HideDebugElements()
        {
            DebugPropertyGrid.Visibility = Visibility.Collapsed;
            DebugGridSplitter.Visibility = Visibility.Collapsed;
            PanelGrid.RowDefinitions.Remove(DebugContentRowDefinition);
            PanelGrid.RowDefinitions.Remove(DebugGridSplitterRowDefinition);
        }

        /// <summary>
        /// Used for both Checked and Unchecked; an unset state leaves the layout as it is.
        /// </summary>
        void DebugModeToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton tButton = sender as ToggleButton;
            if (tButton != null)
            {
                if (tButton.IsChecked.HasValue)
                {
                    if (tButton.IsChecked.Value)
                    {
                        ShowDebugElements();
                    }
                    else
                    {
                        HideDebugElements();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the item in the debug grid through a converter, and disables the grid when there
        /// is no item.
        /// </summary>
        void BindItemToPropertyGrid(object item)
        {
            Binding b = new Binding()
            {
                Source = item,
                Converter = new TreeItemToDebugWrapperConverter()
            };
            DebugPropertyGrid.SetBinding(PropertyGrid.SelectedObjectProperty, b);
            DebugPropertyGrid.IsEnabled = item != null;
        }

        /// <summary>
        /// Moves the selection subscription from the old tree to the new one: the grid is cleared
        /// on leaving the old tree and shows the first item already selected in the new one.
        /// </summary>
        private void DebugPropertyGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TreeViewModel oldValue = e.OldValue as TreeViewModel;
            if (oldValue != null && oldValue.SelectedItems != null)
            {
                BindItemToPropertyGrid(null);
                oldValue.SelectedItems.CollectionChanged -= TreeSelectedItems_CollectionChanged;
            }
            TreeViewModel newValue = e.NewValue as TreeViewModel;
            if (newValue != null && newValue.SelectedItems != null)
            {
                newValue.SelectedItems.CollectionChanged += TreeSelectedItems_CollectionChanged;
                if (newValue.SelectedItems.Count > 0)
                {
                    BindItemToPropertyGrid(newValue.SelectedItems[0]);
                }
            }
        }

        /// <summary>
        /// The grid always shows the first selected item, or nothing when the selection is empty or
        /// the sender is not an ItemsCollection.
        /// </summary>
        private void TreeSelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ItemsCollection selectedItems = sender as ItemsCollection;
            var item = (selectedItems?.Count ?? 0) > 0 ? selectedItems[0] : null;
            BindItemToPropertyGrid(item);
        }

        /// <summary>
        /// Оповещение о начале команды, во время ее выполнения может быть создана вложенная команда -3DBEDIT или 3DREFEDIT
        /// В этот момент сохраняем текущий итем для дальнейшего поиска
        /// </summary>
        /// <param name="commandName"></param>
        public void OnPlatformCommandStart(string commandName)
        {
            // Для редактирования сборки
            if (string.Compare(commandName, "3DREFEDIT", true) == 0 || 
                string.Compare(commandName, "-3DBEDIT", true) == 0)
            {
                // The backup is kept on the tree view model so OnPlatformCommandEnd can find the
                // item once the nested edit is closed.
                TreeViewModel treeView = GetTreeViewModel();
                if (treeView != null)
                    treeView.SelectedItemBackup = HistoryTreeView.SelectedItem as TreeItemViewModel;
            }
        }

        /// <summary>
        /// Оповещение о завершении, если ранее сохраняли текущий итем для поиска - пробуем поискать и сделать текущим выбранным
        /// </summary>
        /// <param name="commandName"></param>
        public void OnPlatformCommandEnd(string commandName)
        {
            // The close commands are matched without regard to case, just like the start commands.
            if (string.Compare(commandName, "3DREFCLOSE", true) == 0 ||
                string.Compare(commandName, "3DBCLOSE", true) == 0)
            {
                TreeViewModel treeVM = GetTreeViewModel();
                if (treeVM == null)
                    return;
                var backItem = treeVM.SelectedItemBackup;
                if (backItem == null)
                    return;

                // Поиск и сделать текущим
                Action<TreeItemViewModel> pfSelect =
                    (TreeItemViewModel item) =>
                    {
                        McTreeViewItem treeItem = BringTreeItemIntoView(item);
                        if (treeItem != null)
                        {
                            item.IsSelected = true;
                            treeItem.Focus();
                            Keyboard.Focus(treeItem);
                        }
                    };
                // While an external editor is still active the backup is kept, so a later close
                // command can restore it.
                if (!McNativeGate.IsExternalEditorActive())
                {
                    // Selection runs later at Render priority, after the tree has had a chance to
                    // rebuild, and the item is focused only if its container can be brought into
                    // view.
                    Dispatcher.BeginInvoke(pfSelect, DispatcherPriority.Render, backItem);
                    treeVM.SelectedItemBackup = null;
                }
            }
        }

        /// <summary>
        /// Выделить и пролистнуть окно истории к отстроенному префиксу/узлу и его подтипам
        /// </summary>
        /// <param name="itemId"></param>
        public void TrackHistoryItem(McObjectId itemId)
        {
            // Expands the tree down to the object and gets back the items to blink; blinking is
            // deferred so their containers exist by then.
            TreeViewModel treeVM = (DataContext as PanelViewModel).ActiveHistoryTree;
            if (treeVM == null)
                return;

            // Раскрыть
            List<TreeItemViewModel> itemsToBlink = treeVM.ExpandToObject(itemId);

            // Подсветить
            Action<IEnumerable<TreeItemViewModel>> pfBlink =
                (IEnumerable<TreeItemViewModel> items) =>
                {
                    foreach (var item in items)
                    {
                        McTreeViewItem treeItem = BringTreeItemIntoView(item);
                        if (treeItem != null)
                            treeItem.Blink();
                    }
                };
            Dispatcher.BeginInvoke(pfBlink, DispatcherPriority.Normal, itemsToBlink);
        }

        /// <summary>
        /// Hands the update to the active history tree; does nothing when there is none.
        /// </summary>
        public void Update()
        {
            TreeViewModel treeVM = (DataContext as PanelViewModel).ActiveHistoryTree;
            if (treeVM == null)
                return;

            treeVM.Update();
        }

        /// <summary>
        /// Brings the item's container into view, level by level. It calls itself on the parent
        /// first, so every ancestor container is realized, then scrolls that container's
        /// virtualizing panel to the item's index and returns the generated container. Example: for
        /// a grandchild, the child's container is realized inside the tree before the grandchild is
        /// scrolled to inside it. It returns null when any level has no parent, container or panel.
        /// </summary>
        private McTreeViewItem BringTreeItemIntoView(TreeItemViewModel item)
        {
            if (item == null) return null;
            TreeItemViewModel parentItem = item.Parent;
            if (parentItem == null) return null;

            ItemsControl viewItem = null;
            if (parentItem.Parent != null)
                viewItem = BringTreeItemIntoView(parentItem);
            else
                viewItem = HistoryTreeView;
            if (viewItem == null) return null;

            int itmIndex = parentItem.Items.IndexOf(item);

            var virtPanel = viewItem.FindVisualChild<VirtualizingPanel>();
            if (virtPanel == null) return null;
            virtPanel.BringIndexIntoViewPublic(itmIndex);

            return viewItem.ItemContainerGenerator.ContainerFromIndex(itmIndex) as McTreeViewItem;
        }

        /// <summary>
        /// Builds a context menu from the tree's context commands; a null entry becomes a
        /// separator, and the style follows the command type. Nothing opens when there are no
        /// commands.
        /// </summary>
        private void CallContextMenu(System.Windows.Controls.Primitives.PlacementMode placement, UIElement placementTarget, Point offset)
        {
            TreeViewModel treeVM = GetTreeViewModel();
            if (treeVM == null)
                return;
            IList<ICommand> commands = treeVM.ContextCommands;
            if (commands.Count > 0)
            {
                var menuCommandStyle = HistoryTreeView.TryFindResource("MenuCommandStyleKey") as Style;
                var routedUICommandStyle = HistoryTreeView.TryFindResource("RoutedUICommandStyleKey") as Style;
                McContextMenu contextMenu = new McContextMenu()
                {
                    Placement = placement,
                    PlacementTarget = placementTarget,
                    HorizontalOffset = offset.X,
                    VerticalOffset = offset.Y,
                    DataContext = HistoryTreeView.DataContext,
                };
                var menuItems = contextMenu.Items;
                foreach (ICommand cm in commands)
                {
                    if (cm != null)
                    {
                        McMenuItem item = new McMenuItem() { DataContext = cm };
                        if (cm is MenuCommandBase)
                        {
                            item.Style = menuCommandStyle;
                        }
                        else if (cm is RoutedUICommand)
                        {
                            item.Style = routedUICommandStyle;
                        }
                        menuItems.Add(item);
                    }
                    else
                    {
                        menuItems.Add(new Separator());
                    }
                }

                contextMenu.Closed += ContextMenu_Closed;
                // Set before the menu opens, because opening it moves keyboard focus and
                // OnIsKeyboardFocusWithinChanged has to skip that change.
                TreeItemContextMenuIsOpening = true;
                contextMenu.IsOpen = true;
            }
        }

        private TreeViewModel GetTreeViewModel()
        {
            return HistoryTreeView.DataContext as TreeViewModel;
        }
 
        /// <summary>
        /// Locks selection clearing for 100 milliseconds; restarting the timer stretches the lock
        /// from the latest call, and its tick stops and drops the timer before unlocking.
        /// </summary>
        private void LockClearSelection()
        {
            ClearSelectionLocked = true;

            LockClearSelectionTimer?.Stop();
            LockClearSelectionTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 100), DispatcherPriority.Input, (s, e) =>
            {
                LockClearSelectionTimer.Stop();
                LockClearSelectionTimer = null;

                ClearSelectionLocked = false;

            }, Dispatcher);
        }

        /// <summary>
        /// Highlights the selected objects while focus is inside the panel and removes the
        /// highlight when it leaves, except for the one focus change caused by opening a context
        /// menu.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);

            if (TreeItemContextMenuIsOpening)
            {
                TreeItemContextMenuIsOpening = false;
                return;
            }

            bool hasFocus = (bool)e.NewValue;
            TreeViewModel treeVM = GetTreeViewModel();
            if (treeVM != null)
            {
                treeVM.HighlightSelectedObjects(hasFocus);
            }
        }

        /// <summary>
        /// When the menu closes without focus going back to the tree, the highlight skipped on
        /// opening is removed here.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (!HistoryTreeView.IsKeyboardFocusWithin)
            {
                TreeViewModel treeVM = GetTreeViewModel();
                if (treeVM != null)
                {
                    treeVM.HighlightSelectedObjects(false);
                }
            }
        }

        /// <summary>
        /// The filter menu follows the toggle: checking opens it under the button, unchecking
        /// closes it.
        /// </summary>
        private void FilterButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            if (button == null)
                return;

            McContextMenu filterMenu = button.TryFindResource("FilterMenuKey") as McContextMenu;
            if (filterMenu == null)
                return;

            filterMenu.PlacementTarget = button;
            filterMenu.IsOpen = button.IsChecked ?? false;
        }

        /// <summary>
        /// Unchecks the button when the menu closes by any route, so the next click opens it again.
        /// </summary>
        private void FilterMenu_Closed(object sender, RoutedEventArgs e)
        {
            McContextMenu filterMenu = sender as McContextMenu;
            if (filterMenu == null)
                return;

            ToggleButton button = filterMenu.PlacementTarget as ToggleButton;
            if (button == null)
                return;
            button.IsChecked = false;
        }
        #endregion

        #region ======================== Event handlers for tree item elements

        /// <summary>
        /// Removes any hover preview, then hands the object to the running engine command as input
        /// after this event has finished.
        /// </summary>
        private void ItemContent_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clear highlighting 
            ItemContent_MouseLeave(sender, e);

            // Call command to attach object into input
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            var itemModel = element.DataContext as ObjectTreeItemViewModel;
            if (itemModel != null)
            {
                // just in case use the model as input in egnine cmd
                Dispatcher.BeginInvoke(new Action(itemModel.UseForInput));
            }
        }

        /// <summary>
        /// Keeps IsHighlighted on the view models in line with the container under the pointer: the
        /// old item is cleared before the new one is set.
        /// </summary>
        private void HistoryTreeView_HighlightedItemContainerChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            McTreeViewItem oldTreeViewItem = (McTreeViewItem)e.OldValue;
            if (oldTreeViewItem != null)
            {
                TreeItemViewModel itemOld = oldTreeViewItem.GetItem() as TreeItemViewModel;
                if (itemOld != null)
                {
                    itemOld.IsHighlighted = false;
                }
            }

            McTreeViewItem newTreeViewItem = (McTreeViewItem)e.NewValue;
            if (newTreeViewItem != null)
            {
                TreeItemViewModel itemNew = newTreeViewItem.GetItem() as TreeItemViewModel;
                if (itemNew != null)
                {
                    itemNew.IsHighlighted = true;
                }
            }
        }

        /// <summary>
        /// The Apps key opens the context menu at a point inside the focused item's header, with
        /// the header's height halved for both X and Y.
        /// </summary>
        private void HistoryTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Apps)
            {
                McTreeViewItem selItm = Keyboard.FocusedElement as McTreeViewItem;
                if (selItm == null)
                    return;
                var ce = selItm.GetHeaderElement();
                if (ce == null)
                    return;
                var offset = new Point() { X = ce.ActualHeight / 2, Y = ce.ActualHeight / 2 };
                CallContextMenu(System.Windows.Controls.Primitives.PlacementMode.RelativePoint, ce, offset);
            }
        }

        /// <summary>
        /// A right click opens the menu at the pointer only when the pointer is over an item.
        /// </summary>
        private void HistoryTreeView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (HistoryTreeView.HighlightedItemContainer != null)
            {
                CallContextMenu(System.Windows.Controls.Primitives.PlacementMode.MousePoint, HistoryTreeView, new Point());
            }
        }

        /// <summary>
        /// The first click only gives the tree keyboard focus. Later clicks clear the selection
        /// when they land on empty space inside the viewport, unless a lock set after a rename is
        /// still running.
        /// </summary>
        private void HistoryTreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!HistoryTreeView.IsKeyboardFocusWithin)
            {
                Keyboard.Focus(HistoryTreeView);
            }
            else if (!ClearSelectionLocked)
            {
                // Clear selection if resulting element under mouse is empty tree space
                if (GetTreeViewModel() is TreeViewModel tree)
                {
                    var viewportElement = HistoryTreeView.GetViewportElement();
                    if (viewportElement != null)
                    {
                        Point pos = e.GetPosition(viewportElement);
                        if (new Rect(0, 0, viewportElement.ActualWidth, viewportElement.ActualHeight).Contains(pos))
                        {
                            if (viewportElement.InputHitTest(pos) == null)
                            {
                                tree.SelectedItems.Clear();  // scenario: Empty Tree
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rename is allowed only when the command accepts the tree view model; this cast assumes
        /// the tree's DataContext is a TreeViewModel.
        /// </summary>
        private void RenameRoutedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            TreeViewModel vm = (TreeViewModel)HistoryTreeView.DataContext;
            e.CanExecute = RenameCommand.Instance.CanExecute(vm);
            e.Handled = true;
        }

        /// <summary>
        /// Starts in-place editing on the item the command came from, or on its nearest item
        /// ancestor.
        /// </summary>
        private void RenameRoutedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            McTreeViewItem tvi = e.OriginalSource as McTreeViewItem;
            if (tvi == null)
            {
                DependencyObject origin = e.OriginalSource as DependencyObject;
                if (origin != null)
                {
                    tvi = origin.FindVisualParent<McTreeViewItem>();
                }
            }

            if (tvi != null)
            {
                tvi.BeginEdit();
            }
        }

        /// <summary>
        /// A left double click on an item's content opens a document item in its editor, falling
        /// back to in-place editing when that command is missing; any other item runs the edit
        /// command. The event is marked handled even when nothing runs.
        /// </summary>
        private void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            McTreeViewItem tvi = sender as McTreeViewItem;
            if (tvi == null || !tvi.IsMouseOverContent)
                return;

            TreeItemViewModel item = tvi.DataContext as TreeItemViewModel;
            if (item is DocumentTreeItemViewModel)
            {
                DocumentTreeItemViewModel docModel = (DocumentTreeItemViewModel)item;
                var commands = docModel.ContextCommands;

                // Call OpenInEditorCommand if allowed
                ICommand cmd = commands.Find((c) => c is OpenInEditorCommand);

                // Otherwise call EditInPlaceCommand if allowed
                if (cmd == null)
                {
                    cmd = commands.Find((c) => c is EditInPlaceCommand);
                }

                if (cmd != null && cmd.CanExecute(docModel))
                    cmd.Execute(docModel);
            }
            else if (item != null)
            {
                if (EditCommand.Instance.CanExecute(item))
                    EditCommand.Instance.Execute(item);
            }
            e.Handled = true;
        }

        /// <summary>
        /// The editor stays closed unless the tree may rename, has keyboard focus and the command
        /// accepts this item, which is then stored as the item to rename.
        /// </summary>
        private void TreeViewItemNameEditor_Opening(object sender, InPlaceEditorOpeningEventArgs e)
        {
            e.CanOpen = false;

            TreeViewModel vm = (TreeViewModel)HistoryTreeView.DataContext;
            if (!RenameCommand.Instance.CanExecute(vm))
            {
                return;
            }

            if (HistoryTreeView.IsKeyboardFocusWithin)
            {
                McTreeViewItemEditor editor = sender as McTreeViewItemEditor;
                if (editor == null) return;
                McTreeViewItem item = editor.ItemContainer;
                if (item == null) return;
                e.CanOpen = RenameCommand.Instance.CanExecute(item.DataContext);
                if (e.CanOpen)
                {
                    RenameCommand.Instance.ItemToRename = item.DataContext as TreeItemViewModel;
                }
            }
        }

        private void TreeViewItemNameEditor_Opened(object sender, EventArgs e)
        {
            // Select whole text in the name edit
            var editor = ((McTreeViewItemEditor)sender).ActualContent as TextBox;
            if (editor != null)
            {
                editor.SelectAll();
            }
        }

        /// <summary>
        /// Locks selection clearing first, so the click that ends the edit does not deselect the
        /// renamed item. Nothing is committed when the text matches the current name. After a
        /// rename, focus and selection are set again at Background priority, once the tree has
        /// rebuilt the container.
        /// </summary>
        private void TreeViewItemNameEditor_Closing(object sender, InPlaceEditorClosingEventArgs e)
        {
            // Quickly renamed item weill be deselected if lock is not active!
            LockClearSelection();

            McTreeViewItemEditor editor = (McTreeViewItemEditor)sender;
            if (editor.NeedCommitChanges)
            {
                var tb = editor.ActualContent as TextBox;
                var mitm = editor.ItemContainer;
                if (((TreeItemViewModel)mitm.GetItem()).Name == tb.Text)
                    return;

                if (tb != null)
                {
                    McTreeView treeView = HistoryTreeView;
                    if (RenameCommand.Instance.CanExecute(treeView.DataContext as TreeViewModel))
                    {
                        TreeItemViewModel itemToRename = RenameCommand.Instance.ItemToRename;
                        RenameCommand.Instance.NewName = tb.Text; // # 10366
                        RenameCommand.Instance.Execute(treeView.DataContext as TreeViewModel);

                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var treeViewItem = treeView.FindVisualChild<McTreeViewItem>(delegate (McTreeViewItem c)
                            {
                                return (c.GetItem() == itemToRename);
                            });
                            if (treeViewItem != null)
                            {
                                Keyboard.Focus(treeViewItem);  // make history tree focused
                                TreeItemViewModel tvm = treeViewItem.GetItem() as TreeItemViewModel;
                                if (tvm != null)
                                {
                                    tvm.IsSelected = true;  // select renamed item
                                }
                            }
                        }), DispatcherPriority.Background);
                    }
                }
            }
        }

        /// <summary>
        /// Edit is offered for constraint and property items, and for a constraint value box that
        /// already has focus.
        /// </summary>
        private void EditRoutedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            object origin = e.OriginalSource;
            if (origin is McTreeViewItem)
            {
                var item = ((McTreeViewItem)origin).DataContext;
                e.CanExecute = (item is ConstraintTreeItemViewModel) || (item is PropertyTreeItemViewModel);
                e.Handled = true;
            }
            else if (origin is TextBox && ((TextBox)origin).Name == "ConstraintValueEditor")
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// On an item it moves focus into the value editor; a property checkbox is toggled here
        /// instead, because it does not react to keys while browsing. From the constraint value box
        /// it sends the text to the command only when it differs from the current expression.
        /// </summary>
        private void EditRoutedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            object origin = e.OriginalSource;
            if (origin is McTreeViewItem)
            {
                McTreeViewItem item = (McTreeViewItem)origin;
                var itemModel = item.DataContext;
                IInputElement focusObject = null;
                if (itemModel is ConstraintTreeItemViewModel)
                {
                    focusObject = item.FindVisualChild<TextBox>(tb =>
                    {
                        return tb.Name == "ConstraintValueEditor";
                    });
                }
                else if (itemModel is PropertyTreeItemViewModel)
                {
                    focusObject = item.FindVisualChild<FrameworkElement>(fe =>
                    {
                        return fe.Name == "PropertyEditor";
                    });
                    if (focusObject is CheckBox)
                    {
                        var cb = (CheckBox)focusObject;

                        // CheckBox doesn't handle keyboard events on browsing, so handle here
                        if (cb.IsEnabled)
                        {
                            cb.IsChecked = !cb.IsChecked;
                        }
                        e.Handled = true;
                    }
                }
                if (focusObject != null && !e.Handled)
                {
                    // Focus to insdide parameter editor for user can edit value for user
                    Keyboard.Focus(focusObject);
                    e.Handled = true;
                }
            }
            else if (origin is TextBox)     // Just fix - in case of several click on Edit button editor not updated
            {
                TextBox tB = (TextBox)origin;
                if (tB.Name != "ConstraintValueEditor")
                    return;

                ConstraintTreeItemViewModel itmTree = null;

                BindingExpression btx = tB.GetBindingExpression(TextBox.TextProperty);
                if (btx != null)
                    itmTree = btx.DataItem as ConstraintTreeItemViewModel;
                else
                    itmTree = tB.DataContext as ConstraintTreeItemViewModel;
                if (itmTree != null)
                {
                    // Checking for changed
                    string tBText = tB.Text;
                    if (itmTree.ConstraintValueExpression != tBText)
                    {
                        // Refresh parameter
                        TreeViewModel treeVM = (TreeViewModel)HistoryTreeView.DataContext;
                        var lCmd = SetConstraintValueCommand.Instance;
                        lCmd.ItemToSetValue = itmTree;
                        lCmd.NewValueExpression = tBText;

                        // When the command refuses, its stored item is cleared so the next run
                        // does not pick up a stale one.
                        if (lCmd.CanExecute(treeVM))
                            lCmd.Execute(treeVM);
                        else
                            lCmd.ItemToSetValue = null;
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Cancel is offered only from a constraint or property editor named as in the item
        /// template.
        /// </summary>
        private void CancelEditRoutedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            FrameworkElement fe = e.OriginalSource as FrameworkElement;
            if (fe != null)
            {
                bool z = false;
                var item = fe.DataContext;
                if (item is ConstraintTreeItemViewModel)
                {
                    z = fe.Name == "ConstraintValueEditor";
                }
                else if (item is PropertyTreeItemViewModel)
                {
                    z = fe.Name == "PropertyEditor";
                }
                if (z)
                {
                    e.CanExecute = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Cancelling moves focus back to the item, which leaves the editor without committing.
        /// </summary>
        private void CancelEditRoutedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FrameworkElement fe = e.OriginalSource as FrameworkElement;
            if (fe != null)
            {
                McTreeViewItem item = fe.FindVisualParent<McTreeViewItem>();
                if (item != null)
                {
                    Keyboard.Focus(item);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Tooltips for partly hidden items are turned off while a constraint value is being edited
        /// and back on when focus leaves.
        /// </summary>
        private void ConstraintValueEditor_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            HistoryTreeView.TooltipPartiallyVisibleItems = false;
        }

        private void ConstraintValueEditor_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            HistoryTreeView.TooltipPartiallyVisibleItems = true;
        }

        /// <summary>
        /// Status info is offered when at least one selected object item has some.
        /// </summary>
        private void ShowStatusInfoRoutedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            TreeViewModel vm = (TreeViewModel)HistoryTreeView.DataContext;
            foreach (TreeItemViewModel item in vm.SelectedItems)
            {
                if (item is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)item).HasStatusInfo)
                {
                    e.CanExecute = true;
                    break;
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Checks CanExecute again and collects the ids of all selected object items, including
        /// ones without status info.
        /// </summary>
        private void ShowStatusInfoRoutedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!e.Command.CanExecute(e.Parameter))
            {
                return;
            }

            TreeViewModel vm = (TreeViewModel)HistoryTreeView.DataContext;
            List<McObjectId> objIdList = new List<McObjectId>();
            foreach (TreeItemViewModel item in vm.SelectedItems)
            {
                ObjectTreeItemViewModel objectItem = item as ObjectTreeItemViewModel;
                if (objectItem != null)
                {
                    McObjectId objId = objectItem.ObjectId;
                    objIdList.Add(objId);
                }
            }

            if (objIdList.Count > 0)
            {
                StatusInfoService.ShowStatusInfo(objIdList);
                e.Handled = true;
            }
        }

        /// <summary>
        /// A finished, not cancelled slider drag commits its vertical value to the property; the
        /// event is marked handled either way.
        /// </summary>
        private void SlideThumb_DragCompleted(object sender, McSlideThumbDragEventArgs e)
        {
            McSlideThumb slideThumb = sender as McSlideThumb;
            if (slideThumb == null)
                return;

            if (!e.Canceled)
            {
                PropertyTreeItemViewModel propertyItemViewModel = slideThumb.DataContext as PropertyTreeItemViewModel;
                if (propertyItemViewModel != null)
                {
                    propertyItemViewModel.CommitValue(slideThumb.VerticalValue);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Return parses the text as seconds and commits it only if parsing succeeds; focus goes
        /// back to the item either way.
        /// </summary>
        private void PropertyEditor_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;

            if (e.Key == Key.Return)
            {
                double val = 0;
                if (Animation3D.PeldeNorManager.ConvertStringToSeconds(textBox.Text, ref val).IsSuccess())
                {
                    PropertyTreeItemViewModel propertyItemViewModel = textBox.DataContext as PropertyTreeItemViewModel;
                    if (propertyItemViewModel != null)
                    {
                        propertyItemViewModel.CommitValue(val);
                    }
                }

                McTreeViewItem treeViewItem = textBox.FindVisualParent<McTreeViewItem>();
                if (treeViewItem != null)
                {
                    Keyboard.Focus(treeViewItem);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Commits the checkbox's nullable checked state to the property each time it changes.
        /// </summary>
        private void PropertyEditor_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null)
                return;
            PropertyTreeItemViewModel propertyItemViewModel = checkBox.DataContext as PropertyTreeItemViewModel;
            if (propertyItemViewModel != null)
            {
                propertyItemViewModel.CommitValue(checkBox.IsChecked);
            }
            e.Handled = true;
        }

        #endregion
    }
}
