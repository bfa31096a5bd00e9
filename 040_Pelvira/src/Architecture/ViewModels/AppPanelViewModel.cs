/*
 * Panel view model that holds the available solution trees and the current one, and builds the
 * command list shown for the current selection. Setting CurrentSolution moves a CollectionChanged
 * subscription from the old solution to the new one. Each change, and each assignment, rebuilds
 * SelectedItemCommands from the general Commands plus the context menu of the selection. The
 * selection's menu is either a single node's menu or the multi-target commands shared by several
 * selected nodes. Property-grid refreshes are forwarded to the selected node only when it matches
 * the updated model object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Pelvira.AplicationServices;
using Pelvira.Architecture.Models;
using Pelvira.Architecture.Tools;
using Pelvira.Architecture.ViewModels.Commands;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Architecture.ViewModels
{
    class AppPanelViewModel : ViewModelBase
    {
        public static string PropertyGridStoragePath
        {
            // Appends a fixed subfolder to the per-user base data folder supplied by McContext.
            get { return McContext.GetDataPath(McContext.DataPathType.BaseUserData) + @"\Architecture\AppPanel\PropertyGrid"; }
        }

        private readonly List<SolutionTreeViewModel> _solutionVms = new List<SolutionTreeViewModel>();
        /// <summary>
        /// Starts as the shared empty solution rather than null, but the setter accepts null and
        /// later code checks for it.
        /// </summary>
        private SolutionTreeViewModel _currentSolution = SolutionTreeViewModel.EmptySolution;
        private readonly ObservableAligningCollection<ICommandItem> _commands = new ObservableAligningCollection<ICommandItem>();
        private readonly ObservableAligningCollection<ICommandItem> _selectedItemCommands = new ObservableAligningCollection<ICommandItem>();

        public SolutionTreeViewModel CurrentSolution
        {
            get
            {
                // An empty solution is refreshed on every read, so a solution that stays empty
                // keeps calling Refresh each time the getter runs.
                if (_currentSolution != null && _currentSolution.HasItems == false) _currentSolution.Refresh();
                return _currentSolution;
            }
            set
            {
                if (ReferenceEquals(_currentSolution, value)) return;

                var oldSolution = _currentSolution?.Solution;
                if (oldSolution != null)
                {
                    // The handler must be detached before the field is overwritten; otherwise the
                    // old solution would go on rebuilding commands for a solution no longer shown.
                    oldSolution.CollectionChanged -= Children_CollectionChanged;
                }

                _currentSolution = value;

                var newSolution = _currentSolution?.Solution;
                if (newSolution != null)
                {
                    newSolution.CollectionChanged += Children_CollectionChanged;
                }

                // Rebuilt before the change notification, so bindings that react to
                // CurrentSolution already see the new command list.
                RefreshSelectedItemsCommands();

                NotifyPropertyChanged(() => CurrentSolution);
            }
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshSelectedItemsCommands();
        }

        public ObservableAligningCollection<ICommandItem> Commands
        {
            get { return _commands; }
        }

        public ObservableAligningCollection<ICommandItem> SelectedItemCommands
        {
            get { return _selectedItemCommands; }
        }

        public ICommand MainCommand { get; set; }

        public List<SolutionTreeViewModel> Solutions { get { return _solutionVms; } }

        /// <summary>
        /// Reads the field, not the property, so building commands never triggers the lazy Refresh
        /// in the CurrentSolution getter.
        /// </summary>
        public void RefreshSelectedItemsCommands()
        {
            _selectedItemCommands.Clear();
            // General commands always come first; selection-specific ones are appended after them.
            _selectedItemCommands.CopyFrom(Commands);

            if (_currentSolution != null)
            {
                var singlePhaseCommands = new List<ICommandItem>();
                var selectedItems = _currentSolution.SelectedItems.OfType<TreeNodeViewModel>().ToArray();
                if (selectedItems.Length == 1)
                {
                    var commandVms = selectedItems.Single().ContextMenu;
                    if (commandVms != null) singlePhaseCommands.AddRange(commandVms);
                }
                else if (selectedItems.Length > 1)
                {
                    // Example: three selected nodes whose menus share only a delete command type
                    // get that one command, taken from the first node's menu.
                    singlePhaseCommands.AddRange(GetCommonCommands(selectedItems));
                }

                // When nothing is selected, or the selected nodes share no command, the menu of
                // the first root item is used.
                if (singlePhaseCommands.Count == 0)
                {
                    var firstTreeVm = _currentSolution.Items.FirstOrDefault() as TreeNodeViewModel;
                    if (firstTreeVm != null)
                    {
                        var commandVms = firstTreeVm.ContextMenu;
                        if (commandVms != null) singlePhaseCommands.AddRange(firstTreeVm.ContextMenu);
                    }
                }

                foreach (var singlePhaseCommand in singlePhaseCommands)
                {
                    _selectedItemCommands.Add(singlePhaseCommand);
                }
            }
        }

        private TreeNodeViewModel _SelectedItem;
        public TreeNodeViewModel SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    NotifyPropertyChanged(() => SelectedItem);
                }
            }
        }

        public void OnUpdateNodeProperties(IModelObject node)
        {
            // Matches by model object Id, so a different object instance with the same Id still
            // refreshes the property grid.
            if (node != null && SelectedItem != null
                && SelectedItem.ModelObjectWithProperties != null
                && SelectedItem.ModelObjectWithProperties.Id == node.Id)
            {
                SelectedItem.OnUpdateProperties();
            }
        }

        public void OnUpdateNodeProperties()
        {
            if (SelectedItem != null && SelectedItem.ModelObjectWithProperties != null)
            {
                SelectedItem.OnUpdateProperties();
            }
        }

        /// <summary>
        /// Keeps only MultiTargetCommandBase commands from the first node, and only those whose
        /// exact runtime type is in every selected node's menu. The instances returned belong to
        /// the first node. Example: menus [Move, Delete] and [Delete] give the first node's Delete.
        /// </summary>
        private IEnumerable<ICommandItem> GetCommonCommands(TreeNodeViewModel[] selectedItems)
        {
            if (selectedItems.Length == 0) return Enumerable.Empty<ICommandItem>();

            var result = new List<ICommandItem>();
            var multiCommands = selectedItems.First().ContextMenu.OfType<MultiTargetCommandBase>().ToArray();
            foreach (var multiPhaseCommand in multiCommands)
            {
                bool isCommandInAllMenuCollections = true;
                var multiPhaseCommandType = multiPhaseCommand.GetType();
                foreach (var selectedItem in selectedItems)
                {
                    var itemContextMenu = selectedItem.ContextMenu;

                    // The null-conditional maps null menu entries to a null type, so they never
                    // match a command type.
                    var commandTypes = itemContextMenu.Select(c => c?.GetType()).ToArray();
                    if (!commandTypes.Contains(multiPhaseCommandType))
                    {
                        isCommandInAllMenuCollections = false;
                        break;
                    }
                }
                if (isCommandInAllMenuCollections)
                {
                    result.Add(multiPhaseCommand);
                }
            }

            return result;
        }
    }
}
