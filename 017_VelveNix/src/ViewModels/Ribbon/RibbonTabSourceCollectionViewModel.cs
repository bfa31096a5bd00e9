/*
 * Root tree node listing a ribbon's tab sources in the order of the references in its workspace
 * file; a reference whose tab id matches no tab source in the content file gets no node. Add,
 * insert and delete act on the ribbon configuration, and the node tree follows through the change
 * notifications of the reference collection. Because some references may have no node, a node
 * index is converted to a reference index before the ribbon is changed, and back when a reference
 * is added. Refresh rebinds to a ribbon and must run before the commands are used.
 */
using GalaSoft.MvvmLight.Command;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.Views.Ribbon;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelveNix.ViewModels.Ribbon;

internal class RibbonTabSourceCollectionViewModel : _TreeRootViewModel
{
    /// <summary>
    /// The commands are created once; delete has no can-execute check.
    /// </summary>
    public RibbonTabSourceCollectionViewModel()
    {
        _addTabCommand = new(AddTab);
        _insertTabCommand = new(InsertTab);
        _deleteItemCommand = new(DeleteItem);
    }

    public override void Cleanup()
    {
        if (_ribbon is not null && _ribbon.WorkspaceFile is not null)
            _ribbon.WorkspaceFile.TabSourceReferenceCollection.CollectionChanged -= OnCollectionChanged;
        foreach (_TreeItemViewModel item in Children)
        {
            item.Cleanup();
        }
        base.Cleanup();
    }

    public override Visibility Visibility => Visibility.Visible;

    public override string Hint => Resources.Hint_RibbonTabSourceCollection;

    public ICommand AddTabCommand => _addTabCommand;

    /// <summary>
    /// The tab source is handed to the ribbon only when the dialog returns true; the node itself is
    /// created by OnCollectionChanged, not here.
    /// </summary>
    private void AddTab()
    {
        RibbonTabSource tabSource = RibbonTabSource.MakeTabSource();
        RibbonTabSourceViewModel tabSourceViewModel = new(tabSource, this, _file, _ribbon);
        bool? result = new CreateRibbonTabSourceDialog() { DataContext = tabSourceViewModel }.ShowDialog();
        if (result.HasValue && result.Value)
        {
            _ribbon.AddTabSource(tabSource);
        }
    }

    public ICommand InsertTabCommand => _insertTabCommand;

    private void InsertTab()
    {
        RibbonTabSource tabSource = RibbonTabSource.MakeTabSource();
        // The view model has no parent; it serves only as the dialog's data context.
        RibbonTabSourceViewModel tabSourceViewModel = new(tabSource, null, _file, _ribbon);
        bool? result = new CreateRibbonTabSourceDialog() { DataContext = tabSourceViewModel }.ShowDialog();
        if (result.HasValue && result.Value)
        {
            // The tab is inserted before the reference of the selected node.
            _ribbon.InsertTabSource(ReferenceIndex(SelectedChildIndex), tabSource);
        }
    }

    public ICommand DeleteItemCommand => _deleteItemCommand;

    private void DeleteItem()
    {
        MessageBoxResult result = MessageBox.Show(Resources.Message_Delete, Resources.MessageBox_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (result == MessageBoxResult.Yes)
        {
            // The selected node index is mapped to a reference index; with references A, X, B
            // where X has no tab source, the nodes are A and B, so node 1 maps to reference 2.
            _ribbon.RemoveTabSource(ReferenceIndex(SelectedChildIndex));
        }
    }

    public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                // The new node is placed after the nodes of the earlier references in the workspace list
                // and then expanded and selected.
                if (args.NewItems[0] is RibbonTabSourceReference reference
                    && _ribbon.ContentFile.TabSourceCollection.FirstOrDefault(x => string.Equals(x.Uid, reference.TabId, StringComparison.OrdinalIgnoreCase)) is RibbonTabSource source)
                {
                    // Counts the earlier references that have a tab source; with references A, X,
                    // B and X lacking a source, a new reference at index 3 counts A and B, so the
                    // node goes to child index 2.
                    int index = _ribbon.WorkspaceFile.TabSourceReferenceCollection.Take(args.NewStartingIndex).Count(HasTabSource);
                    RibbonTabSourceViewModel sourceViewModel = new(source, this, _file, _ribbon);
                    Children.Insert(index, sourceViewModel);
                    // The new node is expanded and selected so the user can edit it right away.
                    sourceViewModel.IsExpanded = true;
                    sourceViewModel.IsSelected = true;
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                object oldItem = args.OldItems[0];
                // The node is found by comparing its Uid with the removed reference's tab id,
                // ignoring case, and is cleaned up after removal.
                _TreeItemViewModel oldViewModel = Children.FirstOrDefault(x => string.Equals((x as RibbonTabSourceViewModel).Uid, (oldItem as RibbonTabSourceReference).TabId, StringComparison.OrdinalIgnoreCase));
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
    /// True when the content file has a tab source whose Uid equals the reference's tab id,
    /// ignoring case; Refresh uses the same test to decide which references get a node.
    /// </summary>
    private bool HasTabSource(RibbonTabSourceReference reference) =>
        _ribbon.ContentFile.TabSourceCollection.Any(x => string.Equals(x.Uid, reference.TabId, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// The index in the workspace list of the reference shown by the node at childIndex; references
    /// without a tab source have no node.
    /// </summary>
    private int ReferenceIndex(int childIndex) => _ribbon.WorkspaceFile.TabSourceReferenceCollection.IndexOf(
        _ribbon.WorkspaceFile.TabSourceReferenceCollection.Where(HasTabSource).ElementAt(childIndex));

    /// <summary>
    /// Unsubscribes from the old reference collection first. If the workspace, content or commands
    /// file is missing, the tree stays empty and no handler is attached.
    /// </summary>
    public void Refresh(CustomizationFile file, RibbonConfiguration ribbon)
    {
        if (_ribbon is not null && _ribbon.WorkspaceFile is not null)
            _ribbon.WorkspaceFile.TabSourceReferenceCollection.CollectionChanged -= OnCollectionChanged;

        _file = file;
        _ribbon = ribbon;
        Children.Clear();
        if (_ribbon is null || _ribbon.WorkspaceFile is null || _ribbon.ContentFile is null || _ribbon.CommandsFile is null)
        {
            return;
        }

        foreach (RibbonTabSourceReference reference in _ribbon.WorkspaceFile.TabSourceReferenceCollection)
        {
            // References without a matching tab source are skipped; if several sources match, the
            // first one wins.
            RibbonTabSource source = _ribbon.ContentFile.TabSourceCollection
                .FirstOrDefault(x => string.Equals(x.Uid, reference.TabId, StringComparison.OrdinalIgnoreCase));
            if (source is not null)
            {
                Children.Add(new RibbonTabSourceViewModel(source, this, _file, _ribbon));
            }
        }

        // Subscribed after the initial nodes are built, so only later changes reach the handler.
        _ribbon.WorkspaceFile.TabSourceReferenceCollection.CollectionChanged += OnCollectionChanged;
    }

    private readonly RelayCommand _addTabCommand;
    private readonly RelayCommand _insertTabCommand;
    private readonly RelayCommand _deleteItemCommand;

    private CustomizationFile _file;
    private RibbonConfiguration _ribbon;
}
