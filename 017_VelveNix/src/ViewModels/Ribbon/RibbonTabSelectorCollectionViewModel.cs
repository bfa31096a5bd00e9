/*
 * Root tree node listing the tab sources that the tab selectors of a ribbon's content file point
 * to. Refresh rebuilds the nodes from the selectors and subscribes to the selector collection, and
 * Cleanup undoes the subscription and cleans up every child. The nodes mirror the selector order.
 * A selector is linked to its tab source by comparing the tab's Uid with the selector's Tabs
 * value, ignoring case.
 */
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace VelveNix.ViewModels.Ribbon;

internal class RibbonTabSelectorCollectionViewModel : _TreeRootViewModel
{
    /// <summary>
    /// Unsubscribes under the same null checks Refresh uses, then cleans up each child.
    /// </summary>
    public override void Cleanup()
    {
        if (_ribbon is not null && _ribbon.ContentFile is not null)
            _ribbon.ContentFile.TabSelectorCollection.CollectionChanged -= OnCollectionChanged;
        foreach (_TreeItemViewModel item in Children)
        {
            item.Cleanup();
        }
        base.Cleanup();
    }

    public override Visibility Visibility => Visibility.Visible;

    public override string Hint => Resources.Hint_RibbonTabSelectorCollection;

    public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                _ = args.NewItems[0] as RibbonTabSelector;
                break;
            case NotifyCollectionChangedAction.Remove:
                RibbonTabSelector oldItem = args.OldItems[0] as RibbonTabSelector;
                // The removed selector is matched to a node whose tab source Uid equals its Tabs
                // value, ignoring case; the matched node is removed and cleaned up.
                _TreeItemViewModel oldViewModel = Children.FirstOrDefault(x => oldItem is not null && x.GetModel() is RibbonTabSource source
                    && string.Equals(source.Uid, oldItem.Tabs, StringComparison.OrdinalIgnoreCase));
                if (oldViewModel is not null)
                {
                    _ = Children.Remove(oldViewModel);
                    oldViewModel.Cleanup();
                }
                break;
            case NotifyCollectionChangedAction.Move:
                Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                break;
            case NotifyCollectionChangedAction.Replace:
            default:
                break;
        }
    }

    /// <summary>
    /// Unsubscribes from the old collection first so a repeated Refresh never leaves two
    /// subscriptions. If the ribbon, its content file or its commands file is missing, the tree
    /// stays empty and nothing is subscribed.
    /// </summary>
    public void Refresh(CustomizationFile file, RibbonConfiguration ribbon)
    {
        if (_ribbon is not null && _ribbon.ContentFile is not null)
            _ribbon.ContentFile.TabSelectorCollection.CollectionChanged -= OnCollectionChanged;

        _file = file;
        _ribbon = ribbon;
        Children.Clear();
        if (_ribbon is null || _ribbon.ContentFile is null || _ribbon.CommandsFile is null)
        {
            return;
        }

        foreach (RibbonTabSelector selector in _ribbon.ContentFile.TabSelectorCollection)
        {
            // A selector with no matching tab source gets no node; if several sources share the
            // Uid, the first is used.
            RibbonTabSource source = _ribbon.ContentFile.TabSourceCollection
                .FirstOrDefault(x => string.Equals(x.Uid, selector.Tabs, StringComparison.OrdinalIgnoreCase));
            if (source is not null)
            {
                Children.Add(new RibbonTabSourceViewModel(source, this, _file, _ribbon));
            }
        }

        // Subscribed only after the nodes are built, so the initial contents are not handled as
        // changes.
        _ribbon.ContentFile.TabSelectorCollection.CollectionChanged += OnCollectionChanged;
    }

    private CustomizationFile _file;
    private RibbonConfiguration _ribbon;
}
