/*
 * Keeps a SelectedItem dependency property in step with the tree view the user clicks or selects
 * in. A preview mouse-down handler hit-tests the pointer, climbs to the enclosing TreeViewItem and
 * takes its data context. The selection-changed handler copies the new selection, unwrapping a
 * TreeViewItem to its data context first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using Xceed.Wpf.Toolkit.Core.Utilities;

namespace VelveNix.Views.ObjectActions;

internal partial class ObjectActionCollectionView : UserControl
{

    public ObjectActionCollectionView()
    {
        InitializeComponent();
    }


    public static readonly DependencyProperty SelectedItemProperty =
        DependencyProperty.Register(nameof(SelectedItem), typeof(ViewModelBase), typeof(ObjectActionCollectionView),
            new PropertyMetadata(default));

    public ViewModelBase SelectedItem
    {
        get => (ViewModelBase)GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }
    public static readonly DependencyProperty ControlEnabledProperty =
        DependencyProperty.Register(nameof(ControlEnabled), typeof(bool), typeof(ObjectActionCollectionView), new
            PropertyMetadata(false));

    public bool ControlEnabled
    {
        get => (bool)GetValue(ControlEnabledProperty);
        set => SetValue(ControlEnabledProperty, value);
    }

    private void TreeView_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is not TreeView tree)
        {
            return;
        }
        // Hit-test at the pointer relative to the tree; a click on empty space yields null and
        // leaves SelectedItem unchanged.
        var hit = tree.InputHitTest(Mouse.GetPosition(tree));
        if (hit == null)
        {
            return;
        }

        // The hit element is usually a part inside the item's template, so walk up to the
        // containing TreeViewItem.
        var tvi = VisualTreeHelperEx.FindAncestorByType<TreeViewItem>((DependencyObject)hit);

        if (tvi != null)
        {
            SelectedItem = ((FrameworkElement)tvi).DataContext as ViewModelBase;
        }
    }

    private void TreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (e.NewValue is TreeViewItem)
        {
            // if actual type is TreeViewItem (happens after drag and dropping items on an empty collection)
            // write to SelectedItem as well

            var nv = (TreeViewItem)e.NewValue;
            SelectedItem = (ViewModelBase)((FrameworkElement)nv).DataContext;
            return;
        }
        // Any other value, including null when the selection clears, sets SelectedItem to null.
        SelectedItem = e.NewValue as ViewModelBase;
    }
}
