/*
 * Root of the object actions tree: Refresh rebuilds one ObjectActionViewModel for each object
 * action of a file, and a default collection view sorts them by ItemName. As a GongSolutions drop
 * target it accepts a dragged CommandViewModel in two ways. Dropped on a double-click node, it
 * rebinds that node to the command. Dropped on a context menu or a menu item, it creates a new
 * menu item for the command in that menu. Drop relies on the file stored by Refresh, so Refresh
 * has to run before any drop.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using GongSolutions.Wpf.DragDrop;
using VelveNix.ViewModels.General;
using VelveNix.Models;
using System.Windows;
using VelveNix.ViewModels.Menus;
using VelveNix.Models.Menus;
using VelveNix.Models.Tools;
using VelveNix.ViewModels.Tools;
using VelveNix.Helpers;
using VelveNix.Models.Aliases;

namespace VelveNix.ViewModels.ObjectActions
{
    internal class ObjectActionCollectionViewModel : TreeItemViewModel, IDropTarget
    {
        /// <summary>
        /// The default view over Children, so the sort set here applies to every control bound to
        /// the same collection.
        /// </summary>
        private readonly ICollectionView _collectionView;
        private CustomizationFile _file;
        private AliasFile _aliasFile;

        /// <summary>
        /// No parent, because this node is the top of the tree.
        /// </summary>
        public ObjectActionCollectionViewModel() : base(null)
        {
            _collectionView = CollectionViewSource.GetDefaultView(Children);
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(ItemName), ListSortDirection.Ascending));
        }

        public ICollectionView CollectionView => _collectionView;

        public void DragOver(IDropInfo dropInfo)
        {
            // Any other dragged data or target leaves the drop info untouched, so no copy effect
            // is offered.
            if (dropInfo.Data is CommandViewModel)
            {
                if (dropInfo.TargetItem is DblClickSingleViewModel || dropInfo.TargetItem is DblClickMultyViewModel || dropInfo.TargetItem is MenuViewModel || dropInfo.TargetItem is MenuItemViewModel)
                {
                    dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                    dropInfo.Effects = DragDropEffects.Copy;
                }
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            if (dropInfo.Data is CommandViewModel)
            {
                var commandVm = (CommandViewModel)dropInfo.Data;
                // The dragged command is looked up again in the current file by case-insensitive
                // name; if the file has no such command, the drop does nothing.
                var command = _file.ToolCollection.Tools.OfType<Command>().FirstOrDefault(x => string.Equals(x.Intername, commandVm.Intername, System.StringComparison.OrdinalIgnoreCase));
                if (command == null)
                {
                    return;
                }

                if (dropInfo.TargetItem is DblClickSingleViewModel)
                {
                    var singleVm = (DblClickSingleViewModel)dropInfo.TargetItem;
                    // Setting Intername first also writes the name into the owning object action;
                    // the child is then replaced so the node shows only the dropped command.
                    singleVm.Intername = commandVm.Intername;
                    singleVm.Children.Clear();
                    singleVm.Children.Add(new CommandViewModel(command, _file, _aliasFile, singleVm));
                }
                else if (dropInfo.TargetItem is DblClickMultyViewModel)
                {
                    var multyVm = (DblClickMultyViewModel)dropInfo.TargetItem;
                    multyVm.Intername = commandVm.Intername;
                    multyVm.Children.Clear();
                    multyVm.Children.Add(new CommandViewModel(command, _file, _aliasFile, multyVm));
                }
                else if (dropInfo.TargetItem is MenuViewModel)
                {
                    var menu = ((MenuViewModel)dropInfo.TargetItem).GetModel();
                    // The uid comes from the menu's existing items with the prefix "MenuItem_",
                    // and the new config section carries it; both the section and the item are
                    // appended to the end of the menu.
                    var itemSection = new Cfg.CfgSection(Helpers.UidGenerator.GenerateUid2<MenuItemBase>(menu.Items, "MenuItem_"));
                    var newItem = new Models.Menus.MenuItem(new System.Collections.Generic.List<Cfg.CfgSection> { itemSection })
                    {
                        Intername = commandVm.Intername,
                        DisplayName = commandVm.DisplayName
                    };
                    menu.AddSection(itemSection);
                    menu.Items.Add(newItem);
                }
                else if (dropInfo.TargetItem is MenuItemBaseViewModel)
                {
                    var menuItemVm = ((MenuItemViewModel)dropInfo.TargetItem);
                    var menuItem = menuItemVm.GetModel();
                    var menu = ((MenuViewModel)menuItemVm.Parent).GetModel();
                    // The new item takes the target's index, so it lands just before the item it
                    // was dropped on; dropping on the third item, at index 2, puts the new item at
                    // index 2 and shifts the target to 3.
                    var index = menu.Items.IndexOf(menuItem);
                    var itemSection = new Cfg.CfgSection(Helpers.UidGenerator.GenerateUid2<MenuItemBase>(menu.Items, "MenuItem_"));
                    var newItem = new Models.Menus.MenuItem(new System.Collections.Generic.List<Cfg.CfgSection> { itemSection })
                    {
                        Intername = commandVm.Intername,
                        DisplayName = commandVm.DisplayName
                    };
                    menu.Insert(index, itemSection);
                    menu.Items.Insert(index, newItem);
                }
            }
        }

        /// <summary>
        /// Replaces the stored file and aliases, then builds all children anew from the file's
        /// object actions.
        /// </summary>
        public void Refresh(CustomizationFile file, AliasFile aliasFile)
        {
            _file = file;
            _aliasFile = aliasFile;
            Children.Clear();
            foreach (var oa in file.ObjectActions)
            {
                Children.Add(new ObjectActionViewModel(oa, file, aliasFile, this));
            }
            // After the rebuild, the first item of the sorted view is selected; with no object
            // actions, MoveCurrentToFirst returns false and nothing is selected.
            if (CollectionView.MoveCurrentToFirst())
            {
                if (CollectionView.CurrentItem is ObjectActionViewModel ovm)
                {
                    ovm.IsSelected = true;
                }
            }
        }
    }
}
