using System;
using System.Windows;
using System.Windows.Controls;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.Extensions.Collections;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Редактор для добавления/редактирования элементов дерева.
    /// </summary>
    public class McTreeViewItemEditor : InPlaceEditor
    {
        #region Data members
        /// <summary>
        /// Key of the item container the editor is associated with.
        /// </summary>
        protected static readonly DependencyPropertyKey ItemContainerPropertyKey;
        /// <summary>
        /// Identifies the read-only ItemContainer property.
        /// </summary>
        public static readonly DependencyProperty ItemContainerProperty;
        /// <summary>
        /// Key of the attached property ActiveItemEditor, set on the tree view while an editor is open.
        /// </summary>
        protected static readonly DependencyPropertyKey ActiveItemEditorPropertyKey;
        /// <summary>
        /// Identifies the ActiveItemEditor attached property.
        /// </summary>
        public static readonly DependencyProperty ActiveItemEditorProperty;
        /// <summary>
        /// Key of the attached property that marks whether the item is being edited.
        /// </summary>
        internal static readonly DependencyPropertyKey IsEditingPropertyKey;
        /// <summary>
        /// Identifies the IsEditing attached property.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty;

        /// <summary>
        /// Identifies the IsPlacementTarget attached property.
        /// </summary>
        public static readonly DependencyProperty IsPlacementTargetProperty;
        #endregion

        /// <summary>
        /// Registers the editor's properties. The override of PlacementTargetProperty adds a change
        /// callback, so the LayoutUpdated subscription always follows the current placement target.
        /// </summary>
        static McTreeViewItemEditor()
        {
            ItemContainerPropertyKey = DependencyProperty.RegisterReadOnly("ItemContainer", typeof(McTreeViewItem), typeof(McTreeViewItemEditor), new FrameworkPropertyMetadata(propertyChangedCallback: new PropertyChangedCallback(ItemContainerPropertyChanged)));
            ItemContainerProperty = ItemContainerPropertyKey.DependencyProperty;

            ActiveItemEditorPropertyKey = DependencyProperty.RegisterAttachedReadOnly("ActiveItemEditor", typeof(McTreeViewItemEditor), typeof(McTreeViewItemEditor), new FrameworkPropertyMetadata());
            ActiveItemEditorProperty = ActiveItemEditorPropertyKey.DependencyProperty;

            IsEditingPropertyKey = DependencyProperty.RegisterAttachedReadOnly("IsEditing", typeof(bool), typeof(McTreeViewItemEditor), new FrameworkPropertyMetadata());
            IsEditingProperty = IsEditingPropertyKey.DependencyProperty;

            IsPlacementTargetProperty = DependencyProperty.RegisterAttached("IsPlacementTarget", typeof(bool), typeof(McTreeViewItemEditor));

            PlacementTargetProperty.OverrideMetadata(typeof(McTreeViewItemEditor), new FrameworkPropertyMetadata(propertyChangedCallback: PlacementTargetPropertyChanged));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="McTreeViewItemEditor"/> class.
        /// </summary>
        public McTreeViewItemEditor()
        {
        }

        /// <summary>
        /// Derives the header, the tree view and, for a popup, the viewport from the item
        /// container. A null container clears all three so no stale references remain between
        /// edits.
        /// </summary>
        private static void ItemContainerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            McTreeViewItemEditor editor = (McTreeViewItemEditor)d;

            McTreeViewItem newValue = (McTreeViewItem)e.NewValue;
            if (newValue != null)
            {
                editor.ItemContainerHeader = newValue.GetHeaderElement();
                editor.TreeView = newValue.GetTreeView();

                // If the editor is hosted in a popup, the viewport is taken from the tree view here.
                if (editor.IsPopup)
                {
                    // A non-popup editor finds its viewport in OnPlacementTargetChanged instead.
                    editor.TreeViewViewport = editor.TreeView != null ? editor.TreeView.GetViewportElement() : null;
                }
            }
            else
            {
                editor.ItemContainerHeader = null;
                editor.TreeView = null;
                editor.TreeViewViewport = null;
            }
        }

        /// <summary>
        /// The item container the editor is associated with.
        /// </summary>
        public McTreeViewItem ItemContainer
        {
            get { return (McTreeViewItem)GetValue(ItemContainerProperty); }
        }

        #region InPlaceEditor overrides

        /// <summary>
        /// Unsubscribes from the old target before subscribing to the new one. Without this, a
        /// former target would keep the editor alive and keep recalculating MaxWidth.
        /// </summary>
        private static void PlacementTargetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                ((UIElement)e.OldValue).LayoutUpdated -= ((McTreeViewItemEditor)d).PlacementTarget_LayoutUpdated;
            }

            if (e.NewValue != null)
            {
                ((UIElement)e.NewValue).LayoutUpdated += ((McTreeViewItemEditor)d).PlacementTarget_LayoutUpdated;
            }
        }

        /// <summary>
        /// Gets the active item editor control associated with the given tree.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(McTreeView))]
        public static McTreeViewItemEditor GetActiveItemEditor(McTreeView treeView)
        {
            if (treeView != null)
            {
                return (McTreeViewItemEditor)treeView.GetValue(ActiveItemEditorProperty);
            }
            return null;
        }
        
        /// <summary>
        /// Gets if the item is being edited or not.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(McTreeViewItem))]
        public static bool GetIsEditing(McTreeViewItem itemContainer)
        {
            return (itemContainer != null) && (bool)itemContainer.GetValue(IsEditingProperty);
        }

        /// <summary>
        /// Gets a value that determines if the element is the placement target for the InPlaceEditor attached to the given tree view item.
        /// </summary>
        /// <param name="element">The element to get the property from.</param>
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static bool GetIsPlacementTarget(UIElement element)
        {
            return element != null && (bool)element.GetValue(IsPlacementTargetProperty);
        }

        /// <summary>
        /// Sets a value that determines if the element is the placement target to an associated InPlaceEditor of a TreeViewItem.
        /// </summary>
        /// <param name="element">The element to set the property on.</param>
        /// <param name="value">The value to set on the attached property.</param>
        public static void SetIsPlacementTarget(UIElement element, bool value)
        {
            if (element != null)
            {
                element.SetValue(IsPlacementTargetProperty, value);
            }
        }

        /// <summary>
        /// Returns the header element of the associated item container.
        /// </summary>
        protected ContentPresenter ItemContainerHeader { get; set; }

        /// <summary>
        /// Returns the tree view component the associated item container belongs to.
        /// </summary>
        protected McTreeView TreeView { get; set; }

        /// <summary>
        /// Returns the viewport element of the tree within its scroll viewer parent.
        /// </summary>
        protected FrameworkElement TreeViewViewport { get; set; }

        /// <summary>
        /// Associates the inplace editor with an item container and marks the editor open.
        /// </summary>
        /// <param name="itemContainer">The item container.</param>
        /// <returns>A value that indicates if the BeginEdit succeeded.</returns>
        public virtual bool BeginEdit(McTreeViewItem itemContainer)
        {
            // A null or non-editable item fails without touching the editor's state.
            if (itemContainer == null || !itemContainer.IsEditable)
            {
                return false;
            }

            // An item already in edit counts as success and is not reopened.
            if (itemContainer.IsEditing)
            {
                return true;
            }

            // Any session this editor already has is ended without committing before it moves to
            // the new item.
            if (IsOpen) EndEdit();

            base.SetValue(ItemContainerPropertyKey, itemContainer);
            // Setting ItemContainer runs ItemContainerPropertyChanged, which fills TreeView. A
            // null TreeView means the item has no tree, so the association is undone and BeginEdit
            // fails.
            if (TreeView == null)
            {
                base.SetValue(ItemContainerPropertyKey, null);
                return false;
            }

            // End editing on the active item editor
            McTreeViewItemEditor activeItemEditor = TreeView.ActiveItemEditor;
            // Another editor open on the same tree is ended without committing, so a tree has at
            // most one active editor.
            if (activeItemEditor != null)
            {
                activeItemEditor.EndEdit();
            }

            // Pick a new placement target
            PlacementTarget = PickPlacementTarget();

            // Bring the placement target into view
            if (PlacementTarget != null)
            {
                // This runs before IsOpen is set, so the editor opens over a target that has
                // already been scrolled into view and laid out.
                BringPlacementTargetIntoView();
            }

            // Open the editor
            IsOpen = true;
            // IsOpen is read back because the base editor may refuse to open. On failure the item
            // and placement target are released, which also drops the LayoutUpdated handler.
            bool returnValue = IsOpen;
            if (!returnValue)
            {
                base.SetValue(ItemContainerPropertyKey, null);
                PlacementTarget = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Commits any pending changes before ending editing.
        /// </summary>
        /// <remarks>
        /// The CommitEdit will set the IsOpen to false.  At this point the internal logic in InPlaceEditor will raise the Closed event.  Any code that requires the updated value (i.e. IsOpen false), must occur in an override of
        /// <see cref="InPlaceEditor.OnClosed" /> or in an event handler for the <see cref="InPlaceEditor.Closed" /> event.
        /// </remarks>
        public virtual void CommitEdit()
        {
            if (IsOpen)
            {
                // The flag must be set before IsOpen goes false, because closing is driven by that
                // change and reads the flag then.
                NeedCommitChanges = true;
                IsOpen = false;
            }
        }

        /// <summary>
        /// Ends editing without committing changes.
        /// </summary>
        public virtual void EndEdit()
        {
            if (IsOpen)
            {
                // Cleared before closing so that a flag left from an earlier CommitEdit cannot
                // commit this session.
                NeedCommitChanges = false;
                IsOpen = false;
            }
        }

        /// <summary>
        /// Updates the viewport element and the maximum width when the placement target changes.
        /// </summary>
        /// <param name="oldElement">The old placement target.</param>
        /// <param name="newElement">The new placement target.</param>
        protected override void OnPlacementTargetChanged(UIElement oldElement, UIElement newElement)
        {
            base.OnPlacementTargetChanged(oldElement, newElement);

            if (!IsPopup)
            {
                // If not popup, find the viewport element when the placement target has changed
                // If popup, then it is already known from when the editor was bound to the item container
                TreeViewViewport = FindViewportElement();
            }

            // This comes after the viewport update because CalculateMaxWidth reads
            // TreeViewViewport.
            MaxWidth = CalculateMaxWidth();
        }

        /// <summary>
        /// Picks the element the editor is placed over: a header child marked as placement target, else the header, else the item container.
        /// </summary>
        protected virtual UIElement PickPlacementTarget()
        {
            if (ItemContainer == null)
            {
                return null;
            }

            if (ItemContainerHeader != null)
            {
                // Takes the first visual descendant of the header that has IsPlacementTarget set
                // to true.
                var pt = ItemContainerHeader.FindVisualChild<UIElement>(uie => McTreeViewItemEditor.GetIsPlacementTarget(uie));

                return pt ?? ItemContainerHeader;
            }

            return ItemContainer;
        }

        /// <summary>
        /// Performs logic such that the placement target is completely visible in the viewport.
        /// </summary>
        protected virtual void BringPlacementTargetIntoView()
        {
            FrameworkElement placementTargetElement = PlacementTarget as FrameworkElement;

            if (placementTargetElement == null || TreeViewViewport == null)
            {
                return;
            }

            // The rectangle is clamped to the viewport size. For example, a target 500 wide in a
            // viewport 300 wide gives a 300 wide rectangle from 0, so the target's left part is
            // shown.
            Rect rcTarget = new Rect(0, 0, Math.Min(placementTargetElement.ActualWidth, TreeViewViewport.ActualWidth), Math.Min(placementTargetElement.ActualHeight, TreeViewViewport.ActualHeight));

            placementTargetElement.BringIntoView(rcTarget);
            // Forces layout now so that positions are current before the editor opens and measures
            // its width.
            placementTargetElement.UpdateLayout();
        }

        /// <summary>
        /// Raises the <see cref="InPlaceEditor.E:Opened" /> event.
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            // The state is set before base raises Opened, so Opened handlers already see
            // ActiveItemEditor and IsEditing.
            if (TreeView != null)
            {
                TreeView.SetValue(ActiveItemEditorPropertyKey, this);
            }
            if (ItemContainer != null)
            {
                ItemContainer.SetValue(IsEditingPropertyKey, true);
            }
            if (PlacementTarget != null)
            {
                // Hidden keeps the target's layout space, so the item does not shift and the width
                // calculation stays valid under the editor.
                PlacementTarget.Visibility = Visibility.Hidden;
            }

            base.OnOpened(e);
        }

        /// <summary>
        /// Raises the <see cref="InPlaceEditor.E:Closed" /> event.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // Base runs first, so Closed handlers still see ItemContainer, TreeView and
            // PlacementTarget before they are cleared.
            base.OnClosed(e);

            if (PlacementTarget != null)
            {
                PlacementTarget.Visibility = Visibility.Visible;
            }
            if (ItemContainer != null)
            {
                ItemContainer.SetValue(IsEditingPropertyKey, false);
            }
            if (TreeView != null)
            {
                TreeView.SetValue(ActiveItemEditorPropertyKey, null);
            }

            // Disassociate from the item container and placement target
            base.SetValue(ItemContainerPropertyKey, null);
            // Clearing the target also removes the LayoutUpdated handler through
            // PlacementTargetPropertyChanged.
            PlacementTarget = null;
        }

        /// <summary>
        /// Width available from the target's left edge to the viewport's right edge. For example, a
        /// viewport 400 wide with the target at X 120 gives 280. The result is unbounded when the
        /// target or the viewport is missing.
        /// </summary>
        private double CalculateMaxWidth()
        {
            double maxWidth = double.PositiveInfinity;

            if (PlacementTarget != null && TreeViewViewport != null)
            {
                // Place the position within the viewport, as the placement target may not be fully in view
                Point targetPosition = PlacementTarget.GetLocationInVisual(TreeViewViewport);
                maxWidth = Math.Max(0, TreeViewViewport.ActualWidth - targetPosition.X);
            }

            return maxWidth;
        }

        /// <summary>
        /// LayoutUpdated fires after every layout pass, so MaxWidth follows scrolling and resizing
        /// while the editor is open.
        /// </summary>
        private void PlacementTarget_LayoutUpdated(object sender, EventArgs e)
        {
            MaxWidth = CalculateMaxWidth();
        }
        #endregion
    }
}
