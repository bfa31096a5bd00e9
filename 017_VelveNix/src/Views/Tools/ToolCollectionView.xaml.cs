/*
 * Shows a reusable tool list and exposes the chosen ToolBaseViewModel through the SelectedTool
 * dependency property, so a parent can bind to it. Bindable flags control whether the accelerator
 * and alias menu items are visible (collapsed by default) and ControlEnabled (false by default).
 * SelectedTool is set both on selection change and on a preview mouse-down over an item, and it is
 * cleared when a change adds nothing. Typed text is forwarded through the messenger as a
 * "SearchCommand" notification.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using HostMgd.ApplicationServices;
using VelveNix.ViewModels.Tools;
using Xceed.Wpf.Toolkit.Core.Utilities;

#endregion

namespace VelveNix.Views.Tools;

internal partial class ToolCollectionView : UserControl
{
    /// <summary>
    /// The default is null, meaning no tool is selected until the list reports one.
    /// </summary>
    public static readonly DependencyProperty SelectedToolProperty =
        DependencyProperty.Register("SelectedTool", typeof(ToolBaseViewModel), typeof(ToolCollectionView),
            new PropertyMetadata(null));

    /// <summary>
    /// Collapsed by default, so the menu item stays hidden unless a parent sets it to Visible.
    /// </summary>
    public static readonly DependencyProperty CreateAcceleratorMenuItemVisibilityProperty =
        DependencyProperty.Register("CreateAcceleratorMenuItemVisibility", typeof(Visibility),
            typeof(ToolCollectionView), new PropertyMetadata(Visibility.Collapsed));

    public static readonly DependencyProperty CreateAliasMenuItemVisibilityProperty =
        DependencyProperty.Register("CreateAliasMenuItemVisibility", typeof(Visibility), typeof(ToolCollectionView),
            new PropertyMetadata(Visibility.Collapsed));

    public static readonly DependencyProperty ControlEnabledProperty = DependencyProperty.Register(
        "ControlEnabled", typeof(bool), typeof(ToolCollectionView), new PropertyMetadata(false));

    public ToolCollectionView()
    {
        InitializeComponent();
    }

    public ToolBaseViewModel SelectedTool
    {
        get => (ToolBaseViewModel)GetValue(SelectedToolProperty);
        set => SetValue(SelectedToolProperty, value);
    }

    public Visibility CreateAcceleratorMenuItemVisibility
    {
        get => (Visibility)GetValue(CreateAcceleratorMenuItemVisibilityProperty);
        set => SetValue(CreateAcceleratorMenuItemVisibilityProperty, value);
    }

    public Visibility CreateAliasMenuItemVisibility
    {
        get => (Visibility)GetValue(CreateAliasMenuItemVisibilityProperty);
        set => SetValue(CreateAliasMenuItemVisibilityProperty, value);
    }

    public bool ControlEnabled
    {
        get => (bool)GetValue(ControlEnabledProperty);
        set => SetValue(ControlEnabledProperty, value);
    }

    private void FilterTextBox_OnGotFocus(object sender, RoutedEventArgs e)
    {
        // Only null text is replaced, with an empty string; no wildcard is inserted here.
        if (sender is TextBox textBox && textBox.Text is null)
            textBox.Text = "";
    }

    private void ToolListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // When several items are added at once, the first one wins; a change that only removes
        // items clears SelectedTool.
        if (e.AddedItems.Count > 0)
        {
            SelectedTool = (ToolBaseViewModel)e.AddedItems[0];
            ToolListBox.ScrollIntoView(SelectedTool);
        }
        else
        {
            SelectedTool = null;
        }
    }

    private void ToolListBox_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // A press over empty space, with nothing hit, leaves SelectedTool unchanged.
        if (ToolListBox.InputHitTest(Mouse.GetPosition(ToolListBox)) is not { } hit) return;
        // The containing ListBoxItem's DataContext becomes SelectedTool before selection
        // processing runs; an item that is not a ToolBaseViewModel sets it to null.
        if (VisualTreeHelperEx.FindAncestorByType<ListBoxItem>((DependencyObject)hit) is { } listBoxItem)
            SelectedTool = listBoxItem.DataContext as ToolBaseViewModel;
    }

    private void ToolListBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // The event is not marked handled, so the ListBox still receives the typed text after it
        // is broadcast.
        Messenger.Default.Send(new NotificationMessage<string>(e.Text, "SearchCommand"));
    }
}
