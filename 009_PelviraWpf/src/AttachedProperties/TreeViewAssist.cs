/*
 * Adds opt-in multiple selection to a WPF TreeView by listening to left mouse button down and up
 * on the tree and turning each click into calls on the tree's data context. The tree's DataContext
 * must implement the nested ITreeViewMultiselectionViewModel, and each clicked TreeViewItem's
 * DataContext must be a TreeViewModel; otherwise a click changes nothing. Ctrl-click and
 * Shift-click are decided on mouse down. A plain click on an item that is already selected is left
 * alone on mouse down so the selection survives a drag, and is narrowed to that one item on mouse
 * up.
 */
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelvira.Wpf.AttachedProperties
{
    public static class TreeViewAssist
    {
        /// <summary>
        /// When set to true, the behavior of selecting objects in the TreeView changes
        /// </summary>
        public static readonly DependencyProperty EnableMultipleSelectionProperty =
            DependencyProperty.RegisterAttached("EnableMultipleSelection", typeof(bool), typeof(TreeViewAssist), new PropertyMetadata(false, OnEnableMultipleSelectionPropertyChanged));


        public static bool GetEnableMultipleSelection(DependencyObject element)
        {
            return (bool)element.GetValue(EnableMultipleSelectionProperty);
        }
        public static void SetEnableMultipleSelection(DependencyObject element, bool value)
        {
            element.SetValue(EnableMultipleSelectionProperty, value);
        }


        /// <summary>
        /// Only a TreeView with a bool new value reacts. The last AddHandler argument is
        /// handledEventsToo, so these handlers still run after a TreeViewItem inside the tree has
        /// marked the mouse event handled.
        /// </summary>
        private static void OnEnableMultipleSelectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as TreeView;
            if (control == null) return;
            if (e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    control.AddHandler(TreeView.MouseLeftButtonDownEvent, new MouseButtonEventHandler(On_TreeView_MouseLeftButtonDown), true);
                    control.AddHandler(TreeView.MouseLeftButtonUpEvent, new MouseButtonEventHandler(On_TreeView_MouseLeftButtonUp), true);
                }
                else
                {
                    // A new delegate to the same static method compares equal to the one added
                    // above, so this detaches it.
                    control.RemoveHandler(TreeView.MouseLeftButtonDownEvent, new MouseButtonEventHandler(On_TreeView_MouseLeftButtonDown));
                    control.RemoveHandler(TreeView.MouseLeftButtonUpEvent, new MouseButtonEventHandler(On_TreeView_MouseLeftButtonUp));
                }
            }
        }

        private static void On_TreeView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click may land on any visual inside an item, such as its text, so the nearest
            // TreeViewItem ancestor is used. A click outside any item, or a missing view model on
            // either side, ends the handler without changing the selection.
            var source = e.OriginalSource as DependencyObject;
            if (source == null) return;
            TreeViewItem treeViewItem = source as TreeViewItem ?? source.FindVisualParent<TreeViewItem>();
            if (treeViewItem == null) return;
            TreeViewModel treeNodeViewModel = treeViewItem.DataContext as TreeViewModel;
            if (treeNodeViewModel == null) return;
            TreeView treeView = sender as TreeView;
            if (treeView == null) return;
            ITreeViewMultiselectionViewModel treeViewModel = treeView.DataContext as ITreeViewMultiselectionViewModel;
            if (treeViewModel == null) return;

            // Both tests compare for an exact match, so Ctrl+Shift or Alt+Ctrl matches neither and
            // is treated as a plain click.
            bool AppendModifierKeyPressed = Keyboard.Modifiers == ModifierKeys.Control;
            bool ShiftKeyPressed = Keyboard.Modifiers == ModifierKeys.Shift;

            if (AppendModifierKeyPressed)
            {
                treeViewModel.SelectMultipleItemsRandomly(treeNodeViewModel);
            }
            else if (ShiftKeyPressed)
            {
                // The range runs from the view model's SelectionStartItem to the clicked node;
                // what happens when that start item is null is left to the view model.
                treeViewModel.SelectMultipleItemsContinuously(treeViewModel.SelectionStartItem, treeNodeViewModel);
            }
            else
            {
                if (!treeNodeViewModel.IsSelected) //When user clicks and starts dragging any other item (dragging happens after MouseLeftButtonDown)
                {
                    treeViewModel.SelectSingleItem(treeNodeViewModel);
                }
            }
        }

        private static void On_TreeView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a plain release can collapse the selection, so releasing after a Ctrl or Shift
            // click keeps the multiple selection built on mouse down.
            if (Keyboard.Modifiers == ModifierKeys.None)
            {
                var source = e.OriginalSource as DependencyObject;
                if (source == null) return;
                TreeViewItem treeViewItem = source as TreeViewItem ?? source.FindVisualParent<TreeViewItem>();
                if (treeViewItem == null) return;
                TreeViewModel treeNodeViewModel = treeViewItem.DataContext as TreeViewModel;
                if (treeNodeViewModel == null) return;
                TreeView treeView = sender as TreeView;
                if (treeView == null) return;
                ITreeViewMultiselectionViewModel treeViewModel = treeView.DataContext as ITreeViewMultiselectionViewModel;
                if (treeViewModel == null) return;
                // For example, with three items selected, a plain click on one of them keeps all
                // three on mouse down and reduces them to that one here; if the clicked item is
                // already the only selection, nothing is called.
                if (treeViewModel.SelectedItemsCount == 0) return;
                if (treeNodeViewModel.IsSelected && treeViewModel.SelectedItemsCount == 1) return;
                treeViewModel.SelectSingleItem(treeNodeViewModel);
            }
        }


        /// <summary>
        /// Contract the tree's DataContext must fulfil; the handlers above call only
        /// SelectionStartItem, SelectedItemsCount and the three Select methods.
        /// </summary>
        public interface ITreeViewMultiselectionViewModel
        {
            int SelectedItemsCount { get; }
            TreeViewModel SelectionStartItem { get; }

            List<TreeViewModel> GetSelectedNodesList();
            void AddToMultiselection(TreeViewModel item, bool updateToolbarCommands);
            void RemoveFromMultiselection(TreeViewModel item, bool updateToolbarCommands);
            bool IsItemSelected(TreeViewModel item);
            void SelectSingleItem(TreeViewModel treeNodeViewModel);
            void SelectMultipleItemsRandomly(TreeViewModel treeNodeViewModel);
            void SelectMultipleItemsContinuously(TreeViewModel startNodeViewModel, TreeViewModel endNodeViewModel);
        }


        /// <summary>
        /// Plain storage with default false and no change callback; nothing in this class reads or
        /// writes it.
        /// </summary>
        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.RegisterAttached("IsItemSelected", typeof(bool), typeof(TreeViewAssist), new PropertyMetadata(false));


        public static bool GetIsItemSelected(TreeViewItem element)
        {
            return (bool)element.GetValue(IsItemSelectedProperty);
        }
        public static void SetIsItemSelected(TreeViewItem element, bool value)
        {
            element.SetValue(IsItemSelectedProperty, value);
        }
    }
}
