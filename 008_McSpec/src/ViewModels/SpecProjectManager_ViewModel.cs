/*
 * View model for a specification project manager. It builds three command lists, with null entries
 * between some of the commands, and tracks the selected tree node. It also keeps a collection of
 * root assembly-unit nodes in step with the specification object tree. Synchronize increments the
 * tree revision and checks whether 3D specification mode is on. Outside that mode it merges the
 * current root nodes with the database tree by object ID, then refreshes command states and tells
 * SpecRoot that the active assembly unit changed. RefreshCommands re-raises CanExecuteChanged on
 * every CommandItem in the lists and on the selected item's commands.
 */
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using Pelvira;
using Pelvira.Symbols.Specification;

using Pelvira.Wpf;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.DatabaseServices;


namespace McSpec.ViewModels
{
	public class SpecProjectManager_ViewModel : ViewModelBase
	{
		#region Constructor
		public SpecProjectManager_ViewModel()
		{
			// Null entries are stored as they are; RefreshCommands skips them because the as-cast
			// yields null.
			m_TopToolbarCommands = new ObservableCollection<ICommandItem>();

			m_TopToolbarCommands.Add(new CmdCreate());
			m_TopToolbarCommands.Add(null);

			m_TopToolbarCommands.Add(new CmdCut());
			m_TopToolbarCommands.Add(new CmdCopy());
			m_TopToolbarCommands.Add(new CmdPaste());
			m_TopToolbarCommands.Add(new CmdDelete());
			m_TopToolbarCommands.Add(null);
			m_TopToolbarCommands.Add(new CmdEditSpecification());

			m_TopToolbarCommands.Add(new CmdCreatePosition());

			m_PositionPropertyCmds = new ObservableCollection<ICommandItem>();

			m_PositionPropertyCmds.Add(null);

			m_PositionPropertyCmds.Add(new CmdNavigateAndShowPosition(false));
			m_PositionPropertyCmds.Add(new CmdNavigateAndShowPosition(true));

			m_PositionPropertyCmds.Add(new CmdEditCurrentPosition());
			m_PositionPropertyCmds.Add(new CmdShowPosition());
			m_PositionPropertyCmds.Add(new CmdEditPosition());

			m_PositionPropertyCmds.Add(new CmdResetPositionNumber());

			m_BindingToFormatPropertyCmds = new ObservableCollection<ICommandItem>();

			m_BindingToFormatPropertyCmds.Add(null);

			m_BindingToFormatPropertyCmds.Add(new CmdCreateFormat());
            m_BindingToFormatPropertyCmds.Add(new CmdShowFormat());

            m_BindingToFormatPropertyCmds.Add(new CmdBindFormat());
			m_BindingToFormatPropertyCmds.Add(new CmdUnbindFormat());
			
		}
		#endregion

		#region Выделенный объект
		private SpecBaseNodeViewModel m_selectedItem = null;
		public SpecBaseNodeViewModel SelectedItem
		{
			get => m_selectedItem;
			// Only the previous item's IsSelected is cleared here, and the new item's flag is left
			// untouched. Commands are refreshed because their availability can depend on the
			// selection.
			set
			{
				if (m_selectedItem != value)
				{
					if (m_selectedItem != null)
					{
						m_selectedItem.IsSelected = false;
					}

					m_selectedItem = value;
					NotifyPropertyChanged(() => SelectedItem);

					RefreshCommands();
				}
			}
		}
		#endregion

		private ObservableCollection<ICommandItem> m_TopToolbarCommands;
		public ObservableCollection<ICommandItem> TopToolbarCommands
		{
			get => m_TopToolbarCommands;
		}

		private ObservableCollection<ICommandItem> m_PositionPropertyCmds;
		public ObservableCollection<ICommandItem> PositionPropertyCommands
		{
			get => m_PositionPropertyCmds;
		}

		private ObservableCollection<ICommandItem> m_BindingToFormatPropertyCmds;
		public ObservableCollection<ICommandItem> BindingToFormatPropertyCommands
		{
			get => m_BindingToFormatPropertyCmds;
		}

		#region Коллекция ветвей
		private ObservableCollection<SpecAssemblyUnitViewModel> m_RootsAssemblyUnitsCollection = new ObservableCollection<SpecAssemblyUnitViewModel>();
		public ObservableCollection<SpecAssemblyUnitViewModel> RootsAssemblyUnitsCollection
		{
			get => m_RootsAssemblyUnitsCollection;
		}
		#endregion

		#region Признак использования 3D-спецификации
		private bool m_bUse3dSpec = false;
		public bool Use3dSpec
		{
			get => m_bUse3dSpec;
			private set
			{
				if (value != m_bUse3dSpec)
				{
					m_bUse3dSpec = value;
					NotifyPropertyChanged(() => Use3dSpec);
				}
			}
		}
		#endregion

		#region Команды
		/// <summary>
		/// These instances are separate from the ones in TopToolbarCommands, so RefreshCommands
		/// does not raise CanExecuteChanged on them.
		/// </summary>
		private ICommand m_cmdDelete = new CmdDelete();
		public ICommand CmdDelete
		{
			get => m_cmdDelete;
		}
		private ICommand m_cmdCut = new CmdCut();
		public ICommand CmdCut
		{
			get => m_cmdCut;
		}
		private ICommand m_cmdCopy = new CmdCopy();
		public ICommand CmdCopy
		{
			get => m_cmdCopy;
		}
		private ICommand m_cmdPaste = new CmdPaste();
		public ICommand CmdPaste
		{
			get => m_cmdPaste;
		}
		#endregion

		#region Синхронизация кол-ва элементов
		public void Synchronize()
		{
			// The revision is incremented on every call, even when 3D mode then causes an early
			// return.
			SpecRoot.ProjectTreeRevision++;
			McSpecNativeCodeUtilities nativeCodeUtills = McObjectManager.Create(McSpecNativeCodeUtilities.TypeID) as McSpecNativeCodeUtilities;
			if (nativeCodeUtills != null)
			{
				// If Create yields null, Use3dSpec keeps its previous value.
				Use3dSpec = nativeCodeUtills._use3dSpec();
			}
			// In 3D mode the root collection is left as it is, and neither RefreshCommands nor
			// OnActiveAssemblyUnit_Changed runs.
			if (Use3dSpec) return;

			if (m_RootsAssemblyUnitsCollection != null)
			{
				List<SpecAssemblyUnitViewModel> listDeletedNodes = new List<SpecAssemblyUnitViewModel>();
				// Every existing node starts out as a candidate for deletion, and each one matched
				// by ID is struck from the list. Example: collection {A,B} and tree {B,C} give B
				// synchronized, C added and A removed.
				listDeletedNodes.AddRange(m_RootsAssemblyUnitsCollection.ToList());

				List<SpecObjectTreeNode> rootNodes = SpecObjectTreeNode.GetSpecObjectsTree();
				if (rootNodes != null)
				{
					foreach (SpecObjectTreeNode rootNode in rootNodes)
					{
						if (rootNode != null)
						{
							if (!rootNode.SpecObjID.IsNull)
							{
								SpecAssemblyUnitViewModel vmNode = m_RootsAssemblyUnitsCollection.FirstOrDefault(t => t.SpecObjID == rootNode.SpecObjID);
								if (vmNode != null)
                                {
									listDeletedNodes.Remove(vmNode);
									vmNode.Synchronize(null, null, null);
								}
								else
								{
									// New nodes were never in listDeletedNodes, so they survive
									// the removal pass below.
									m_RootsAssemblyUnitsCollection.Add(new SpecAssemblyUnitViewModel(rootNode.SpecObjID, null, null, null));
								}
							}
						}
					}
				}
				// Здесь listDeletedNodes хранит элементы, которых больше нет в базе данных, и их надо удалить и из коллекции представления
				foreach (SpecAssemblyUnitViewModel node in listDeletedNodes)
                {
					m_RootsAssemblyUnitsCollection.Remove(node);
				}
			}
			else
            {
				m_RootsAssemblyUnitsCollection.Clear();
			}
			RefreshCommands();

			// Runs with null after every synchronization outside 3D mode.
			SpecRoot.OnActiveAssemblyUnit_Changed(null);
		}
		public void RefreshCommands()
		{
			foreach (ICommandItem cmdItem in m_TopToolbarCommands)
			{
				CommandItem cItem = cmdItem as CommandItem;
				if (cItem != null)
				{
					cItem.RaiseCanExecuteChanged();
				}
			}
			foreach (ICommandItem cmdItem in m_PositionPropertyCmds)
			{
				CommandItem cItem = cmdItem as CommandItem;
				if (cItem != null)
				{
					cItem.RaiseCanExecuteChanged();
				}
			}
			foreach (ICommandItem cmdItem in m_BindingToFormatPropertyCmds)
			{
				CommandItem cItem = cmdItem as CommandItem;
				if (cItem != null)
				{
					cItem.RaiseCanExecuteChanged();
				}
			}

			// The selected item's double-click command and context menu are refreshed as well,
			// since they depend on its state.
			if (SelectedItem != null)
            {
				if (SelectedItem.LeftButtonDoubleClickCommand != null)
				{
					SelectedItem.LeftButtonDoubleClickCommand.RaiseCanExecuteChanged();
				}
				SelectedItem.RefreshContextMenu();
            }
		}
		#endregion
	}
}
