/*
 * Keeps one history tree view model per sheet id and routes document, command, selection and
 * change events from the host application to the matching tree. Activating a document creates or
 * reuses the tree for its sheet and makes it the active tree, which the toolbar commands
 * (collapse, expand, find, update) act on. The filter menu items push their checked state into
 * every stored tree and are copied into each new tree. Change notifications are collected in three
 * id sets and applied later on the current dispatcher by PerformChanges, which prepares all trees,
 * applies erasures, then appends, then changes, and finally completes deferred operations. The
 * InCommand flag, driven by the host's command counter, disables the rebuild, update and
 * properties commands while a command runs, and block or reference edit commands back up the
 * active tree and later restore it.
 */
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using System;
using System.Collections.Generic;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
   /// <summary>
   /// No locks guard the tree dictionary or the pending id sets; deferred work is posted through
   /// Dispatcher.CurrentDispatcher, which is the dispatcher of whichever thread raises the event.
   /// </summary>
   public class PanelViewModel : ViewModelBase
   {
      #region NativeCommandPrefix

      /// <summary>
      ///    Префикс для команд создания формы
      /// </summary>
      public const string NativeCommandPrefix = "$nativecmd:";

      #endregion

      #region BlockEditCommandName

      /// <summary>
      ///    Команда редактирования блока
      /// </summary>
      public const string BlockEditCommandName = "-3DBEDIT";

      #endregion

      #region BlockCloseCommandName

      /// <summary>
      ///    Команда закрытия редактора блока
      /// </summary>
      public const string BlockCloseCommandName = "3DBCLOSE";

      #endregion

      #region RefEditCommandName

      /// <summary>
      ///    Команда редактирования внешней ссылки
      /// </summary>
      public const string RefEditCommandName = "3DREFEDIT";

      #endregion

      #region RefCloseCommandName

      /// <summary>
      ///    Команда закрытия редактора внешней ссылки
      /// </summary>
      public const string RefCloseCommandName = "3DREFCLOSE";

      #endregion

      #region HelpId

      /// <summary>
      /// Passed to CallHelpCommand as its topic key when that command is first built.
      /// </summary>
      private const string HelpId = "MCS_HELP_3DHISTORY_TREE";

      #endregion

      #region ActiveHistoryTree

      /// <summary>
      /// Null when no document has been activated yet or after the active tree's document is
      /// deactivated; every toolbar handler checks for null before acting on it.
      /// </summary>
      private TreeViewModel _activeHistoryTree;

      /// <summary>
      ///    Активное дерево, или дерево выбранного объекта (при работе
      ///    в режиме связанного выбора)
      /// </summary>
      public TreeViewModel ActiveHistoryTree
      {
         get => _activeHistoryTree;
         set
         {
            // Notifications and the CanExecute refresh are raised only when a different tree is
            // assigned, so bound controls re-query ShowPropertiesCommand each time the active tree
            // changes.
            if(_activeHistoryTree != value)
            {
               _activeHistoryTree = value;
               NotifyPropertyChanged(nameof(ActiveHistoryTree));
               ShowPropertiesCommand.RaiseCanExecuteChanged();
            }
         }
      }

      #endregion

      #region HistoryTrees

      /// <summary>
      /// Keyed by the sheet id computed in OnActivateDocument; entries are added only there and
      /// removed only in OnCloseDocument, and a stored value is never null because only newly built
      /// trees are added.
      /// </summary>
      private readonly Dictionary<McObjectId, TreeViewModel> _hitoryTrees;

      /// <summary>
      ///    Словарь связи моделей и их деревьев
      /// </summary>
      private Dictionary<McObjectId, TreeViewModel> HistoryTrees => _hitoryTrees;

      #endregion

      #region IsVisible

      /// <summary>
      /// Also passed to each new TreeViewModel at creation; only the active tree is refreshed when
      /// this turns true, and other stored trees get UpdateIfNeeded when they are activated again
      /// while the panel is visible.
      /// </summary>
      private bool _visible;

      /// <summary>
      ///    Видна ли панель?
      /// </summary>
      public bool IsVisible
      {
         get => _visible;
         set
         {
            if(_visible == value)
               return;

            _visible = value;
            NotifyPropertyChanged(nameof(IsVisible));

            // Only the change to visible triggers a refresh; hiding the panel does nothing beyond
            // the property notification.
            if(_visible)
            {
               var tree = ActiveHistoryTree;
               tree?.UpdateIfNeeded();
            }
         }
      }

      #endregion

      #region AppendedObjectIds

      /// <summary>
      /// Appended ids waiting for the next PerformChanges pass; being a set, an id reported several
      /// times before the pass runs is handled once.
      /// </summary>
      private HashSet<McObjectId> AppendedObjectIds { get; set; }

      #endregion

      #region ChangedObjectIds

      /// <summary>
      /// Changed ids waiting for the next pass; filled by OnChangesComplete and emptied by
      /// PerformChanges after they are routed to the trees.
      /// </summary>
      private HashSet<McObjectId> ChangedObjectIds { get; set; }

      #endregion

      #region ErasedObjectIds

      /// <summary>
      /// Erased ids waiting for the next pass; unlike the other two sets these are offered to every
      /// stored tree.
      /// </summary>
      private HashSet<McObjectId> ErasedObjectIds { get; set; }

      #endregion

      #region InCommand

      private bool _inCommand;

      /// <summary>
      /// True while the command counter reported by OnCommandStart or OnCommandEnd is above zero.
      /// </summary>
      public bool InCommand
      {
         get => _inCommand;
         set
         {
            if(_inCommand == value)
               return;

            _inCommand = value;
            NotifyPropertyChanged(nameof(InCommand));

            // Re-queries the enabled state of the commands whose availability reads InCommand, so
            // buttons grey out as soon as a command begins and come back when it ends.
            RebuildModelCommand.RaiseCanExecuteChanged();
            UpdateModelCommand.RaiseCanExecuteChanged();
            ShowPropertiesCommand.RaiseCanExecuteChanged();
         }
      }

      #endregion

      // команды
      private CallHelpCommand       _callHelpCommand;

      /// <summary>
      /// Command instances are created lazily by their getters and then reused, so the filter menu
      /// built in FilterCommand and the handlers that read IsChecked work on the same objects.
      /// </summary>
      private UICommand            _collapsePartsCommand;
      private UICommand            _expandPartsCommand;
      private UICommand            _expandPartsWithErrorsCommand;
      private MenuCommand           _filterCommand;
      private MenuCommand           _showAssembliesCommand;
      private MenuCommand           _showPartsCommand;
      private MenuCommand           _showStandardProductsCommand;
      private MenuCommand           _hideWorkObjectsCommand;
      private UICommand            _rebuildModelCommand;
      private UICommand            _findCommand;
      private UICommand            _updateModelCommand;

      /// <summary>
      ///    Команда обновления 3D-модели
      /// </summary>
      public const string History3dUpdateCommandName = "hist3dupdate";

      private UICommand            _updateTreeCommand;

      /// <summary>
      ///    Конструктор
      /// </summary>
      public PanelViewModel()
      {
         // Every handler reads these collections without null checks, so they are created here
         // once and never replaced.
         _hitoryTrees = new Dictionary<McObjectId, TreeViewModel>();
         AppendedObjectIds = new HashSet<McObjectId>();
         ChangedObjectIds = new HashSet<McObjectId>();
         ErasedObjectIds = new HashSet<McObjectId>();
      }

      /// <summary>
      ///    Команда вызова справки
      /// </summary>
      public CallHelpCommand CallHelpCommand
      {
         get
         {
            if (_callHelpCommand == null)
            {
               _callHelpCommand = new CallHelpCommand(HelpId);
            }

            return _callHelpCommand;
         }
      }

      /// <summary>
      ///    Команда сворачивания всех составных объектов
      /// </summary>
      public UICommand CollapsePartsCommand
      {
         get
         {
            if (_collapsePartsCommand == null)
            {
               // No CanExecute delegate is given, so the command stays enabled regardless of
               // InCommand; CollapseParts itself ignores the call when there is no active tree.
               _collapsePartsCommand = new UICommand(CollapseParts)
               {
                  DisplayName = Resources.CollapsePartsCommandName,
                  Description = Resources.CollapsePartsCommandName,
                  EnabledImage = Images.ToolBar[4],
                  DisabledImage = Images.ToolBar[4]
               };
            }

            return _collapsePartsCommand;
         }
      }

      private void CollapseParts(DelegateCommand command, object parameter)
      {
         if(ActiveHistoryTree != null)
            ActiveHistoryTree.CollapseParts();
      }

      /// <summary>
      ///    Команда разворачивания всех составных объектов
      /// </summary>
      public UICommand ExpandPartsCommand
      {
         get
         {
            if (_expandPartsCommand == null)
            {
               _expandPartsCommand = new UICommand(ExpandParts)
               {
                  DisplayName = Resources.ExpandPartsCommandName,
                  Description = Resources.ExpandPartsCommandName,
                  EnabledImage = Images.ToolBar[2],
                  DisabledImage = Images.ToolBar[2]
               };
            }

            return _expandPartsCommand;
         }
      }

      private void ExpandParts(DelegateCommand command, object parameter)
      {
         if(ActiveHistoryTree != null)
            ActiveHistoryTree.ExpandParts();
      }

      /// <summary>
      ///    Команда разворачивания только сборок с ошибками
      /// </summary>
      public UICommand ExpandPartsWithErrorsCommand
      {
         get
         {
            if (_expandPartsWithErrorsCommand == null)
            {
               _expandPartsWithErrorsCommand = new UICommand(ExpandPartsWithErrors)
               {
                  DisplayName = Resources.ExpandPartsWithErrorsCommandName,
                  Description = Resources.ExpandPartsWithErrorsCommandName,
                  EnabledImage = Images.ToolBar[3],
                  DisabledImage = Images.ToolBar[3]
               };
            }

            return _expandPartsWithErrorsCommand;
         }
      }

      private void ExpandPartsWithErrors(DelegateCommand command, object parameter)
      {
         if(ActiveHistoryTree != null)
            ActiveHistoryTree.ExpandPartsWithErrorsOnly();
      }

      /// <summary>
      ///    Команда фильтрации панели дерева дерева
      /// </summary>
      public MenuCommand FilterCommand
      {
         get
         {
            if (_filterCommand == null)
            {
               // The menu item itself has no execute handler; it only groups the checkable filter
               // items added below.
               _filterCommand = new MenuCommand
               {
                  DisplayName = Resources.FilterCommandName,
                  Description = Resources.FilterCommandName,
                  EnabledImage = Images.ToolBar[7],
                  DisabledImage = Images.ToolBar[7]
               };

               // The three product-type filters are added only when InternalTools.IsProVersion
               // holds, while the work-object filter is always added; since the menu is built
               // once, the edition check is read only on first access.
               if (InternalTools.IsProVersion)
               {
                  _filterCommand.Subcommands.Add(ShowAssembliesCommand);
                  _filterCommand.Subcommands.Add(ShowPartsCommand);
                  _filterCommand.Subcommands.Add(ShowStandardProductsCommand);
               }
               
               _filterCommand.Subcommands.Add(HideWorkObjectsCommand);
            }

            return _filterCommand;
         }
      }

      /// <summary>
      ///    Команда скрытия/показа сборок в панели дерева
      /// </summary>
      public MenuCommand ShowAssembliesCommand
      {
         get
         {
            if (_showAssembliesCommand == null)
            {
               // Starts checked, so trees show assemblies by default; OnActivateDocument copies
               // this state into each new tree.
               _showAssembliesCommand = new MenuCommand(ShowAssemblies)
               {
                  Header = Resources.ShowAssembliesCommandName,
                  IsCheckable = true,
                  IsChecked = true
               };
            }

            return _showAssembliesCommand;
         }
      }

      private void ShowAssemblies(DelegateCommand command, object parameter)
      {
         // The edition check is repeated in the handler, so the command has no effect outside that
         // edition even when it is invoked without the menu.
         if (!InternalTools.IsProVersion)
         {
            return;
         }
         // The checked state goes to every stored tree, not only the active one, so switching
         // sheets keeps the same filter.
         foreach(var tree in HistoryTrees.Values)
            tree.AssembliesAreVisible = ShowAssembliesCommand.IsChecked;
      }

      /// <summary>
      ///    Команда скрытия/показа деталей в панели дерева
      /// </summary>
      public MenuCommand ShowPartsCommand
      {
         get
         {
            if (_showPartsCommand == null)
            {
               _showPartsCommand = new MenuCommand(ShowParts)
               {
                  Header = Resources.ShowPartsCommandName,
                  IsCheckable = true,
                  IsChecked = true
               };
            }

            return _showPartsCommand;
         }
      }

      private void ShowParts(DelegateCommand command, object parameter)
      {
         if (!InternalTools.IsProVersion)
         {
            return;
         }
         foreach(var tree in HistoryTrees.Values)
            tree.PartsAreVisible = ShowPartsCommand.IsChecked;
      }

      /// <summary>
      ///    Команда скрытия/показа стандартных изделий в панели дерева
      /// </summary>
      public MenuCommand ShowStandardProductsCommand
      {
         get
         {
            if (_showStandardProductsCommand == null)
            {
               _showStandardProductsCommand = new MenuCommand(ShowStandardProducts)
               {
                  Header = Resources.ShowStandardProductsCommandName,
                  IsCheckable = true,
                  IsChecked = true
               };
            }

            return _showStandardProductsCommand;
         }
      }

      private void ShowStandardProducts(DelegateCommand command, object parameter)
      {
         if (!InternalTools.IsProVersion)
         {
            return;
         }
         foreach (var tree in HistoryTrees.Values)
            tree.StandardProductsAreVisible = ShowStandardProductsCommand.IsChecked;
      }

      /// <summary>
      ///    Команда скрытия/показа рабочих объектов в панели дерева
      /// </summary>
      public MenuCommand HideWorkObjectsCommand
      {
         get
         {
            if (_hideWorkObjectsCommand == null)
            {
               // Unlike the show filters this starts unchecked, meaning work objects are shown;
               // its meaning is inverted relative to the trees' visibility flag.
               _hideWorkObjectsCommand = new MenuCommand(HideWorkObjects)
               {
                  Header = Resources.HideWorkObjectsCommandName,
                  IsCheckable = true
               };
            }

            return _hideWorkObjectsCommand;
         }
      }

      private void HideWorkObjects(DelegateCommand command, object parameter)
      {
         // Checking the item gives IsChecked true, which sets WorkObjectsAreVisible to false on
         // every tree; OnActivateDocument applies the same negation to new trees.
         foreach(var tree in HistoryTrees.Values)
            tree.WorkObjectsAreVisible = !HideWorkObjectsCommand.IsChecked;
      }

      /// <summary>
      ///    Команда перестроения 3D-модели активного документа
      /// </summary>
      public UICommand RebuildModelCommand
      {
         get
         {
            if (_rebuildModelCommand == null)
            {
               _rebuildModelCommand = new UICommand(RebuildModel, CanRebuildModel)
               {
                  DisplayName = Resources.RebuildModelCommandName,
                  Description = Resources.RebuildModelCommandName,
                  EnabledImage = Images.ToolBar[6],
                  DisabledImage = Images.ToolBarGo[6]
               };
            }

            return _rebuildModelCommand;
         }
      }

      /// <summary>
      /// Disabled while a command runs and while a sketch is being edited: any non-null id from
      /// GetActiveEditSketchID disables the rebuild.
      /// </summary>
      private bool CanRebuildModel(DelegateCommand command, object parameter)
      {
         if(InCommand)
            return false;

         var idActiveSketch = Service.GetActiveEditSketchID();
         if (idActiveSketch.IsNull)
            return true;

         return false;
      }

      private void RebuildModel(DelegateCommand command, object parameter)
      {
         // The rebuild is delegated to the host's 3drebuild command by name; the panel does not
         // change the model itself.
         McContext.ExecuteCommand("3drebuild");
      }

      /// <summary>
      ///    Поиск
      /// </summary>
      public UICommand FindCommand
      {
         get
         {
            if (_findCommand == null)
            {
               _findCommand = new UICommand(Find)
               {
                  DisplayName = Resources.FindCommandName,
                  Description = Resources.FindCommandName,
                  CommonImageIdentifier = 0xF2
               };
            }

            return _findCommand;
         }
      }

      private void Find(DelegateCommand command, object parameter)
      {
         // Outside the edition reported by InternalTools.IsProVersion the search does nothing, not
         // even clearing the selection.
         if (!InternalTools.IsProVersion)
         {
            return;
         }
         // The search text arrives as the command parameter; a non-string or empty parameter ends
         // the call before the current selection is touched.
         var textToFind = parameter as string;
         if (string.IsNullOrEmpty(textToFind))
            return; // не указан текст для поиска

         var tree = ActiveHistoryTree;
         if (tree == null)
            return; // активного дерева нет, искать негде

         tree.SelectedItems.Clear(); // сбрасываем предыдущее выделение

         // Each top-level item is searched depth first; a root is selected afterwards only when it
         // is a DocumentTreeItemViewModel and its subtree holds a match that is not a constraint.
         foreach (TreeItemViewModel rootTreeItem in tree.Items)
         {
            bool shouldExpandParent;
            bool couldSelectParent;

            FindRecursive(rootTreeItem, textToFind, out shouldExpandParent, out couldSelectParent);

            if (couldSelectParent && rootTreeItem is DocumentTreeItemViewModel)
               rootTreeItem.IsSelected = true;

         }
      }


      /// <summary>
      /// Рекурсивный поиск в дереве
      /// </summary>
      private void FindRecursive(TreeItemViewModel item, string textToFind, out bool bShouldExpandParent, out bool bCouldSelectParent)
      {
         // Both outputs start false; bShouldExpandParent ends true when this item or any
         // descendant matched, and bCouldSelectParent only when such a match is not a
         // ConstraintTreeItemViewModel.
         bShouldExpandParent = false;
         bCouldSelectParent = false;

         // LoadChildren is called on every item that CanHaveItems before HasItems is checked, so
         // the walk also covers children that may not have been loaded yet.
         if (item.CanHaveItems)
            item.LoadChildren();

         if(item is ObjectTreeItemViewModel)
         {
            var name = item.Name;
            // Ordinal, case-insensitive substring match: searching "bolt" matches an item named
            // "Bolt M8"; items with a null or empty name never match.
            if (!string.IsNullOrEmpty(name) && name.Contains(textToFind, StringComparison.OrdinalIgnoreCase))
            {
               // Matching constraints are selected too; only the flag passed up to the parent
               // differs for them.
               item.IsSelected = true;
               bShouldExpandParent = true;
               if (!(item is ConstraintTreeItemViewModel))
                  bCouldSelectParent = true; // сам объект можно выделять, а отношение нельзя
            }
         }

         if (item.HasItems)
         {
            bool bShouldExpandItem = false;
            bool bCouldSelectItem = false;
            foreach (TreeItemViewModel childTree in item.Items)
            {
               bool expand;
               bool canSelect;

               FindRecursive(childTree, textToFind, out expand, out canSelect);

               // Children's flags are OR-ed together: children returning (false,false),
               // (true,false) and (true,true) give this item (true,true), so it is expanded and
               // may let an ancestor document item be selected.
               bShouldExpandItem |= expand;
               bCouldSelectItem |= canSelect;
            }
            // An item is expanded only when a descendant matched; a match on the item alone leaves
            // it collapsed.
            if (bShouldExpandItem)
            {
               item.IsExpanded = true;
            }

            bShouldExpandParent |= bShouldExpandItem;
            bCouldSelectParent |= bCouldSelectItem;
         }
      }

      /// <summary>
      ///    Команда показа свойств
      /// </summary>
      public UICommand ShowPropertiesCommand => Mc3dHistory.ShowPropertiesCommand.Instance;

      /// <summary>
      ///    Команда обновления 3d-модели дерева
      /// </summary>
      public UICommand UpdateModelCommand
      {
         get
         {
            if (_updateModelCommand == null)
            {
               _updateModelCommand = new UICommand(UpdateModel, CanUpdateModel)
               {
                  DisplayName = Resources.UpdateModelCommandName,
                  Description = Resources.UpdateModelCommandName,
                  EnabledImage = Images.ToolBar[5],
                  DisabledImage = Images.ToolBarGo[5]
               };
            }

            return _updateModelCommand;
         }
      }

      /// <summary>
      /// Only InCommand decides availability; unlike rebuild, an active sketch edit does not
      /// disable the update.
      /// </summary>
      private bool CanUpdateModel(DelegateCommand command, object parameter)
      {
         return !InCommand;
      }

      private void UpdateModel(DelegateCommand command, object parameter)
      {
         // The same InCommand test is repeated at execution, so an invocation while a command is
         // running does nothing.
         if(!InCommand)
            McContext.ExecuteCommand(History3dUpdateCommandName, true);
      }

      /// <summary>
      ///    Обработка команды обновления
      /// </summary>
      public static void History3dUpdateCommand()
      {
         // Runs as the handler of the hist3dupdate command that UpdateModel starts. The filter
         // covers the current sheet, includes child and invisible objects and is limited to
         // HistoryItem, so nested or hidden history nodes are considered too.
         var filter = new ObjectFilter{IncludeChildren = true, IncludeInvisible = true};
         filter.SetCurrentSheet();
         filter.AddType(HistoryItem.TypeID);

         var ids = McObjectManager.SelectObjects(filter);

         // solidIds records host solids whose contents were already queued, so each part is
         // expanded once; outsideIds collects every id to be modified and updated.
         var solidIds = new List<McObjectId>();
         var outsideIds = new List<McObjectId>();
         foreach (var id in ids)
         {
            HistoryItem item = id.GetObjectOfType<HistoryItem>();
            if (item == null)
               continue;

            // Only items whose Status is not Correct lead to an update.
            if (item.Status == HistoryItemStatus.Correct)
               continue; // операция завершилась успешно, перестраивать не нужно

            // если узел истории относится к детали
            McObjectId hostSolidId = item.HostSolidID;
            // An item with no host solid is queued on its own rather than through a part.
            if (hostSolidId.IsNull)
            {
               // деталь уже стерта?
               outsideIds.Add(item.ID);
            }
            else if (!solidIds.Contains(hostSolidId))
            {
               // For a host solid not seen yet, all of its part contents from
               // GetPartContents(true) are queued; two failing items in the same part therefore
               // add that part's contents once. If the id does not resolve to an Mc3dSolid,
               // nothing is queued and the solid is not recorded, so a later item with the same
               // host tries again.
               var partSolid = hostSolidId.GetObjectOfType<Mc3dSolid>();
               if (partSolid != null)
               {
                  var partIds = partSolid.GetPartContents(true);
                  outsideIds.AddRange(partIds);

                  solidIds.Add(hostSolidId);
               }
            }
         }
         foreach (var id in outsideIds)
         {
            // Each queued id is opened as McEntity and TryModify is called before the batch
            // update; ids that do not resolve to an entity are passed over by the null-conditional
            // call.
            var entity = id.GetObjectOfType<McEntity>(); // создадуться graphics
            entity?.TryModify();
         }

         // Обновляем объекты
         int count = outsideIds.Count;
         // UpdateObjects runs only for a non-empty list, but the notification is shown in every
         // case; the count is the size of outsideIds, so it reports 0 when nothing needed updating
         // and includes ids that did not resolve to an entity.
         if (count > 0)
         {
            McObjectManager.UpdateObjects(outsideIds);
         }

         McContext.ShowNotification(string.Format(Resources.Message_NObjectsUpdated, count));
      }

      /// <summary>
      ///    Команда обновления дерева
      /// </summary>
      public UICommand UpdateTreeCommand
      {
         get
         {
            if (_updateTreeCommand == null)
            {
               _updateTreeCommand = new UICommand(UpdateTree)
               {
                  DisplayName = Resources.UpdateTreeCommandName,
                  Description = Resources.UpdateTreeCommandName,
                  EnabledImage = Images.ToolBar[1],
                  DisabledImage = Images.ToolBar[1]
               };
            }

            return _updateTreeCommand;
         }
      }

      private void UpdateTree(DelegateCommand command, object parameter)
      {
         // Refreshes only the active tree; trees of other sheets are left as they are.
         if(ActiveHistoryTree != null)
            ActiveHistoryTree.Update();
      }

      /// <summary>
      ///    Обработка активации документа
      /// </summary>
      /// <param name="document"> Документ лист, или модель mcd </param>
      public void OnActivateDocument(McDocument document)
      {
         // Nothing changes for a null document or one with a null id, so the previous active tree
         // stays active.
         if(document == null || document.ID.IsNull)
            return;

         // A layout document is its own sheet, otherwise the document's active sheet is used, so
         // trees are keyed by sheet and two sheets of one model get separate trees.
         var sheet = document.IsLayout ? document : document.GetActiveSheet();
         if(sheet == null)
            return;

         var sheetId = sheet.ID;
         if(sheetId.IsNull)
            return;

         // A stored tree is reused and refreshed with UpdateIfNeeded only while the panel is
         // visible; otherwise the IsVisible setter refreshes it when the panel is shown.
         if (HistoryTrees.ContainsKey(sheetId))
         {
            var tree = HistoryTrees[sheetId];
            ActiveHistoryTree = tree;

            if(tree != null && IsVisible)
               tree.UpdateIfNeeded();
         }
         else
         {
            // New trees copy the current filter and debug settings, because those settings are
            // pushed only into trees that exist at the moment they change.
            var newTree = new TreeViewModel(sheetId, IsVisible);
            newTree.AssembliesAreVisible = ShowAssembliesCommand.IsChecked;
            newTree.PartsAreVisible = ShowPartsCommand.IsChecked;
            newTree.StandardProductsAreVisible = ShowStandardProductsCommand.IsChecked;
            newTree.WorkObjectsAreVisible = !HideWorkObjectsCommand.IsChecked;
            newTree.IsInDebugMode = IsInDebugMode;

            HistoryTrees.Add(sheetId, newTree);
            ActiveHistoryTree = newTree;
         }
      }

      /// <summary>
      ///    Обработка закрытия документа
      /// </summary>
      public void OnCloseDocument(McDocument document)
      {
         // Trees are stored under sheet ids: the closing document's own tree and the trees of its
         // sheets are removed.
         if(document != null)
         {
            // Keys are collected first and removed after the loop, since a Dictionary cannot be
            // modified while it is being enumerated.
            var sheetIds = new List<McObjectId>();
            foreach(var pair in HistoryTrees)
            {
               var treeDoc = pair.Value?.GetDocument();
               var topDoc = treeDoc?.GetTopDoc();
               if(pair.Key == document.ID || (topDoc != null && topDoc.ID == document.ID))
                  sheetIds.Add(pair.Key);
            }
            foreach(var sheetId in sheetIds)
               HistoryTrees.Remove(sheetId);
         }
      }

      /// <summary>
      ///    Обработка деактивации документа
      /// </summary>
      public void OnDeactivateDocument(McDocument document)
      {
         // The active tree is cleared only when its top document is the one being deactivated;
         // deactivating any other document leaves it in place.
         if(document != null && ActiveHistoryTree != null)
         {
            var treeDoc = ActiveHistoryTree.GetDocument();
            if(treeDoc != null)
            {
               var treeSheet = treeDoc.GetTopDoc();
               if(treeSheet != null && treeSheet.ID == document.ID)
                  ActiveHistoryTree = null;
            }
         }
      }

      /// <summary>
      ///    Обработка после завершения блоковых операций
      /// </summary>
      public void OnBlockOperationCompleted()
      {
         // The update is posted to the current thread's dispatcher rather than run inline; the
         // delegate is bound to the tree that is active at posting time, so a later change of
         // ActiveHistoryTree does not redirect it.
         if(ActiveHistoryTree != null)
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(ActiveHistoryTree.Update));
      }

      /// <summary>
      ///    Обработка изменений
      /// </summary>
      public void OnChangesComplete(IEnumerable<McObjectId> appendedObjectIds, IEnumerable<McObjectId> changedObjectIds, IEnumerable<McObjectId> erasedObjectIds)
      {
         // Сохраняем изменения
         foreach(var id in appendedObjectIds)
            AppendedObjectIds.Add(id);
         // Notifications arriving before the queued pass runs are merged into the sets; each call
         // queues another PerformChanges, and a pass that finds the sets already emptied only
         // prepares and completes the trees.
         foreach(var id in changedObjectIds)
            ChangedObjectIds.Add(id);
         foreach(var id in erasedObjectIds)
            ErasedObjectIds.Add(id);

         // Перед обработкой добавлений/изменений
         // дерево еще не успевает обновиться поскольку в данный момент
         // изменения еще не выполнены, поэтому обработаем
         // через Dispatcher
         System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(PerformChanges));
      }




      /// <summary>
      /// Обработка начала команды
      /// </summary>
      public void OnCommandStart(string commandName, int commandCounter)
      {
         // Any positive counter from the host marks a command as running; 0 or a negative value
         // means none, whatever the command name.
         InCommand = commandCounter > 0;

         // если команда редактирования блока или внешней ссылки, то создаем BACKUP
         if(string.Compare(commandName, RefEditCommandName, true) == 0 ||
            string.Compare(commandName, BlockEditCommandName, true) == 0)
         {
            // Runs for both 3DREFEDIT and -3DBEDIT, matched case-insensitively, so the tree state
            // is saved before the editor replaces the view.
            ActiveHistoryTree?.Backup();
         }
      }

      /// <summary>
      /// Обработка завершения команды
      /// </summary>
      public void OnCommandEnd(string commandName, int commandCounter)
      {
         // Set from the counter in the same way, so InCommand stays true as long as the host still
         // reports a positive counter after this command ends.
         InCommand = commandCounter > 0;

         // если команда закрытия редактора блока или внешней ссылки, то восстанавливаем BACKUP
         if (string.Compare(commandName, RefCloseCommandName, true) == 0 ||
             string.Compare(commandName, BlockCloseCommandName, true) == 0)
         {
            // если дерево заблокировано (активно После Изменения), то восстановления дерева из BACKUP не производим
            if(!McNativeGate.IsExternalEditorActive())
               ActiveHistoryTree?.RestoreFromBackup();
         }
      }

      /// <summary>
      /// Обработка завершения команды, о котоорой стало известно в GUI-потоке
      /// </summary>
      public void OnCommandEndForUpdate()
      {
         // UpdateOnCommandEnd is posted instead of run inline, bound to the tree active at posting
         // time, like the other deferred updates.
         if(ActiveHistoryTree != null)
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(ActiveHistoryTree.UpdateOnCommandEnd));
      }

      /// <summary>
      ///    Обработка события предварительного выбора объекта
      /// </summary>
      public void OnPreselectObject(McObjectId objectId)
      {
         // Preselection goes only to the active tree, unlike selection changes, which are routed
         // by each id's host document.
         if (ActiveHistoryTree != null)
         {
            var id = objectId;
            ActiveHistoryTree.OnPreselectObject(id);
         }
      }

      /// <summary>
      ///    Обработка изменения текущего выделения
      /// </summary>
      public void OnSelectionChanged(McObjectId[] objectIds)
      {
         // Получили нулевое выделение?
         if (objectIds == null || objectIds.Length == 0)
         {
            // Дерево может быть нулевым, в этом случае выделение не менялось
            if (ActiveHistoryTree != null)
            {
               // A null or empty selection is passed unchanged to the active tree only; other
               // stored trees keep their state.
               ActiveHistoryTree.OnSelectionChanged(objectIds);
            }
            return;
         }

         // Получим выделение, разбитое по листам
         var dicSelection = new Dictionary<McObjectId, List<McObjectId>>();
         // Ids are grouped by IdHostDoc: ids a1, b1, a2 from sheets A and B give A with [a1, a2]
         // and B with [b1], and each tree receives only its own group.
         foreach (var objId in objectIds)
         {
            List<McObjectId> subSelection = null;
            if (!dicSelection.TryGetValue(objId.IdHostDoc, out subSelection))
            {
               dicSelection.Add(objId.IdHostDoc, subSelection = new List<McObjectId>());
            }

            subSelection.Add(objId);
         }

         // Передаем выделение в соответствующие деревья
         foreach (var doc in dicSelection.Keys)
         {
            TreeViewModel tree = null;
            // Groups whose host document has no stored tree are dropped, and trees with no ids in
            // this selection are not notified at all.
            if (HistoryTrees.TryGetValue(doc, out tree))
            {
               tree.OnSelectionChanged(dicSelection[doc].ToArray());
            }
         }
      }

      /// <summary>
      ///    Обработка отмены\возврата последнего действия
      /// </summary>
      public void OnUndoRedo()
      {
         // Undo and redo refresh only the active tree, posted to the dispatcher and bound to the
         // tree active at posting time.
         if(ActiveHistoryTree != null)
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(ActiveHistoryTree.Update));
      }

      private Type GetObjectType(McObjectId objectId)
      {
         return objectId.QueryObjectType();
      }

      /// <summary>
      ///    Переносит изменения в поддерживаемые лстами деревья
      /// </summary>
      private void PerformChanges()
      {
         // Подготавливаем к изменениям
         foreach (var tree in HistoryTrees.Values)
         {
            // Every stored tree is prepared and later completed, even those with no pending ids,
            // so each batch of changes is bracketed between PrepareForChangesProcessing and
            // CompleteDeferredOperations.
            tree.PrepareForChangesProcessing();
         }

         // Erasures are handled first and offered to every tree, because an erased id is not
         // looked up by its host document here; each tree receives every erased id.
         if (ErasedObjectIds.Count > 0)
         {
            // Перебираем все деревья и удаляем модели из них.
            foreach (var item in HistoryTrees.Values)
            {
               foreach (var objectId in ErasedObjectIds)
               {
                  item.OnObjectErased(objectId);
               }
            }

            // Each set is cleared right after its pass, so ids that arrive later form a new batch.
            ErasedObjectIds.Clear();
         }

         if (AppendedObjectIds.Count > 0)
         {
            foreach (var objectId in AppendedObjectIds)
            {
               TreeViewModel tree = null;
               // Appends go only to the tree keyed by the id's IdHostDoc; ids whose host document
               // has no stored tree are discarded when the set is cleared.
               if (HistoryTrees.TryGetValue(objectId.IdHostDoc, out tree))
               {
                  tree.OnObjectAppended(objectId);
               }
            }

            AppendedObjectIds.Clear();
         }

         if (ChangedObjectIds.Count > 0)
         {
            foreach (var objectId in ChangedObjectIds)
            {
               TreeViewModel tree = null;
               // Changes are routed the same way as appends and run after them, so an id that was
               // both appended and changed in one batch is appended before it is reported as
               // changed.
               if (HistoryTrees.TryGetValue(objectId.IdHostDoc, out tree))
               {
                  tree.OnObjectChanged(objectId);
               }
            }

            ChangedObjectIds.Clear();
         }

         foreach (var tree in HistoryTrees.Values)
         {
            // Runs after all three passes, so each tree finishes its deferred work once per batch.
            tree.CompleteDeferredOperations();
         }
      }




      #region IsInDebugMode

      private bool _inDebugMode;

      /// <summary>
      ///    Включен или выключен отладочный режим
      /// </summary>
      public bool IsInDebugMode
      {
         get => _inDebugMode;
         set
         {
            if(_inDebugMode != value)
            {
               _inDebugMode = value;
               NotifyPropertyChanged(nameof(IsInDebugMode));
               // The new value is pushed into every stored tree, and OnActivateDocument copies it
               // into trees created later.
               foreach(var tree in HistoryTrees.Values)
                  tree.IsInDebugMode = IsInDebugMode;
            }
         }
      }

      #endregion

      #region ToggleDebugModeCommand

      private UICommand _toggleDebugModeCommand;

      /// <summary>
      ///    Команда для включения\выключения отладочного режима
      /// </summary>
      public UICommand ToggleDebugModeCommand
      {
         get
         {
            if(_toggleDebugModeCommand == null)
            {
               _toggleDebugModeCommand = new UICommand
               {
                  DisplayName = Resources.ToggleDebugModeCommandName,
                  Description = Resources.ToggleDebugModeCommandName,
                  EnabledImage = Images.ToolBar[0],
                  DisabledImage = Images.ToolBar[0]
               };
            }

            return _toggleDebugModeCommand;
         }
      }


      #endregion
   }
}
