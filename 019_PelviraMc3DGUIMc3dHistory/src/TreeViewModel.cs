/*
 * Acts as the root view model of a document's object tree. Children load at construction or later
 * through UpdateIfNeeded. Selection changes mark context commands stale, and
 * CreateContextCommandsOverride rebuilds the menu from the commands shared by the selected items
 * plus part or assembly creation. DeferAddObjects queues items that CompleteDeferredOperations
 * finishes together, and Backup with RestoreFromBackup snapshots and puts back the top-level
 * items.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class TreeViewModel : DocumentTreeItemViewModel, ITreeViewModel
	{
		private TreeViewModelBase.SelectedItemsCollection _selectedItems = null;
		private ObjectTreeItemViewModel _preselectedItem = null ;
		/// <summary>
		/// Items awaiting CompleteAddObjects; an item deferred twice is completed twice.
		/// </summary>
		private readonly List<TreeItemViewModel> _itemsWithNewObjects = null;		
		private bool _hasDeferredOperations = false;
		private List<IItemViewModel> _backup = null;
		private bool _inDebugMode = false;
		
		
		/// <summary>
		/// With loadContent false, children stay unloaded and NeedUpdate is set, so the first
		/// UpdateIfNeeded call loads them.
		/// </summary>
		public TreeViewModel(McObjectId documentOrBlockRefId, bool loadContent) : base(documentOrBlockRefId)
		{
			// Создаем коллекцию выделенных объектов
			_selectedItems = new TreeViewModelBase.SelectedItemsCollection(this);
			// Every selection change runs SelectedItems_CollectionChanged, which invalidates the
			// context menu.
			_selectedItems.CollectionChanged += SelectedItems_CollectionChanged;
			_itemsWithNewObjects = new List<TreeItemViewModel>();
			
			if (loadContent)
			{
				UpdateState();
				LoadChildren();
			}
			else
			{
				NeedUpdate = true;
			}
		}
		
		#region ITreeViewModel Members
		public bool MultiSelectionEnabled => true;
		public IItemsCollection SelectedItems => _selectedItems;
		public bool NeedUpdate { get;  set; }
		public TreeItemViewModel SelectedItemBackup {get;set;}
		#endregion

		/// <summary>
		/// At most one item shows IsPreselected: the old item's flag is cleared before the new one
		/// is set, assigning the same item does nothing, and null only clears.
		/// </summary>
		ObjectTreeItemViewModel PreselectedItem
		{
			get
			{
				return _preselectedItem;
			}
			
			set
			{
				if (_preselectedItem != value)
				{
					// Предыдущей предвыделенной компоненте отобразим обычное состояние.
					if (_preselectedItem != null)
					{
						_preselectedItem.IsPreselected = false ;
					}

					_preselectedItem = value ;

					// Нынешней предвыделенной компоненте отобразим состояние
					// "в режиме предвыделения".
					if (_preselectedItem != null)
					{
						_preselectedItem.IsPreselected = true ;
					}
				}
			}
		}		
		#region Methods
		public void Backup()
		{
			_backup = Items.ToList();
		}

		
		/// <summary>
		/// Replaces the current children with the snapshot and drops it, so a second call without a
		/// new Backup does nothing.
		/// </summary>
		public void RestoreFromBackup()
		{
			if (_backup != null)
			{
				RemoveAllChildren();
				foreach (IItemViewModel item in _backup)
				{
					Add(item as TreeItemViewModel);
				}
				_backup = null;
			}
		}		

		public void CompleteDeferredOperations()
		{
			if (_hasDeferredOperations)
			{
				// Items are completed in the order deferred; the queue is then emptied so none is
				// completed again.
				foreach (TreeItemViewModel item in _itemsWithNewObjects)
				{
					item.CompleteAddObjects();
				}

				_itemsWithNewObjects.Clear();
				_hasDeferredOperations = false;
			}
		}

		public void DeferAddObjects(TreeItemViewModel item)
		{
			if (item != null)
			{
				_itemsWithNewObjects.Add(item);
				_hasDeferredOperations = true;
			}
		}

		public void HighlightSelectedObjects(bool highlight)
		{
			foreach (TreeItemViewModel item in SelectedItems)
			{
				// Only virtual object items are highlighted or unhighlighted; other selected items
				// are skipped.
				if (item is VirtualObjectTreeItemViewModel)
				{
					if (highlight == true)
					{
						((VirtualObjectTreeItemViewModel)item).HighlightObject();
					}
					else
					{
						((VirtualObjectTreeItemViewModel)item).UnhighlightObject();
					}
				}
			}
		}
		
		/// <summary>
		/// Picks at most one tree item to preselect for the given object; McObjectId.Null sets
		/// none.
		/// </summary>
		public void OnPreselectObject(McObjectId objectId)
		{
			// Сбрасываем компоненту предвыделения, если ее объект не совпадает
			if ((PreselectedItem != null) && (PreselectedItem.ObjectId != ObjectId))
				PreselectedItem = null;

			// Если нет предвыделенного объекта, то...
			if ((PreselectedItem == null) && (objectId != McObjectId.Null))
			{
				Mc3dSolid solid = objectId.GetObjectOfType<Mc3dSolid>();
				bool isPart = false;
				if (solid != null)
				{
					isPart = solid.Is3dPart;
				}
				
				bool isSketch = false;
				if (!isPart)
				{
					isSketch = objectId.IdentifiesObjectOfType<PlanarSketch>();
				}
				  
				var items = RecallObjectItems(objectId);
				foreach (ObjectTreeItemViewModel compItem in items)
				{
					if (compItem.IsPresented)
					{
						if (isPart)
						{
							// For a part, only a collapsed part item or a feature item qualifies;
							// other candidates are passed over and the loop continues.
							if ((compItem is PartTreeItemViewModel && compItem.IsExpanded == false) || compItem is FeatureTreeItemViewModel)
							{
								PreselectedItem = compItem;
								break;
							}
						}
						else if (isSketch)
						{
							// A sketch is preselected only where it or its parent sits at assembly
							// level.
							if (compItem.IsAtAssemblyLevel || compItem.Parent.IsAtAssemblyLevel)
							{
								PreselectedItem = compItem;
								break;
							}
						}
						else
						{
							PreselectedItem = compItem;
							break;
						}
					}
					else
					{
						// An item not presented is replaced by its nearest assembly-level
						// ancestor, if that ancestor is an object item.
						TreeItemViewModel parent = compItem.Parent;
						while (parent.IsAtAssemblyLevel == false)
						{
							parent = parent.Parent;	
						}

						if (parent != null && parent is ObjectTreeItemViewModel)
						{
							PreselectedItem = (ObjectTreeItemViewModel)parent;
							break;
						}
					}
				}

				// When no item was found for a history item, the first item of its host solid is
				// preselected instead.
				if (PreselectedItem == null && objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
				{
					HistoryItem histItem = objectId.GetObjectOfType<HistoryItem>();
					if (histItem != null)
					{
						items = RecallObjectItems(histItem.HostSolidID);
						if (items.Count > 0)
						{
							PreselectedItem = items[0];
						}
					}
				}
			}
		}

		// Переопределяем для того, чтобы заблокировать включение текущего
		// состояния выделения в список компонент выделения.
		public override void OnSelectionChanged(McObjectId[] objectIds)
		{
			_selectedItems.Clear();
			base.OnSelectionChanged(objectIds);
		}
		
		

		public void Reload()
		{
			UnloadChildren();
			LoadChildren();
		}

		public void Update()
		{
			DateTime startTime = DateTime.Now;
			UpdateState();
			UpdateRecursively();
			TimeSpan elapsed = DateTime.Now.Subtract(startTime);
		}

		/// <summary>
		/// Unloaded children are loaded rather than updated, since Update recurses only over loaded
		/// ones; NeedUpdate is cleared in both branches.
		/// </summary>
		public void UpdateIfNeeded()
		{
			if (NeedUpdate)
			{
				if (ChildrenAreLoaded)
				{
					Update();
				}
				else
				{
					UpdateState();
					LoadChildren();
				}
				NeedUpdate = false;
			}
		}

		public void UpdateOnCommandEnd()
		{
			AssemblySchemesFolderTreeItemViewModel folder = AssemblySchemesFolder;
			if (folder != null)
			{
				folder.UpdateState();
				folder.UpdateRecursively();
			}
		}
		#endregion

		#region Protected methods
		protected override void UpdateStateOverride()
		{
			base.UpdateStateOverride();
			McDocument doc = GetDocument();
			// A path ending in Gear.m3d names the tree "Gear"; with no document the name is "-".
			Name = doc != null ? Path.GetFileNameWithoutExtension(doc.Path) : "-";
		}
		#endregion

		private void SelectedItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			SetNeedUpdateContextCommands();
			ShowPropertiesCommand.Instance.RaiseCanExecuteChanged();
		}
		
		protected override List<System.Windows.Input.ICommand> CreateContextCommandsOverride()
		{
			List<System.Windows.Input.ICommand> actionUIs = new List<System.Windows.Input.ICommand>();
			bool hasPart = false;
			bool hasInfo = false;
			int simpleCnt = 0;
			int partCnt = 0;
			int asmCnt = 0;
			int selCount = SelectedItems.Count;
			// addCww gates the create-part and create-assembly commands; in the Pro version it
			// starts true only when this document is an assembly.
			bool addCww = true;
			if (InternalTools.IsProVersion)
			{
				addCww = ContentType == DocumentContentType.Assembly;
			}


			// simpls gathers host solids of selected flattened parts and partIds the selected
			// parts, so a part and its flattened copy count once.
			HashSet<McObjectId> simpls = new HashSet<McObjectId>();
			HashSet<McObjectId> partIds = new HashSet<McObjectId>();			
			for (int i = 0; i < selCount; i++)
			{
				TreeItemViewModel item = (TreeItemViewModel)SelectedItems[i];
				// Only direct children of the root are counted; any deeper item clears addCww.
				if (item.Parent == this)
				{
					if (addCww && item is ObjectTreeItemViewModel)
					{
						if (((ObjectTreeItemViewModel)item).ObjectId.IdHostDoc != DocumentId)
						{
							addCww = false;
						}
					}

					if (item is DocumentTreeItemViewModel)
					{
						// Standard and Part documents both count as parts and set hasPart; hasPart
						// is never set by part items that are not documents.
						switch (((DocumentTreeItemViewModel)item).ContentType)
						{
							case DocumentContentType.Simple:
								simpleCnt++;
								break;

							case DocumentContentType.Standard:
							case DocumentContentType.Part:
								partCnt++;
								hasPart = true;
								break;


							case DocumentContentType.Assembly:
								asmCnt++;
								break;
						}
					}
					else if (item is HistoryItemTreeItemViewModel)
					{
						if (item is PartTreeItemViewModel)
						{
							partCnt++;
							partIds.Add(((PartTreeItemViewModel) item).ObjectId);
							Mc3dAlienSolid alienSolid = ((PartTreeItemViewModel) item).ObjectId.GetObjectOfType<Mc3dAlienSolid>();
							if (alienSolid != null)
							{
								if (!alienSolid.HostSmFlattenFeature.IsNull)
								{
									HistoryItem hItem = alienSolid.HostSmFlattenFeature.GetObjectOfType<HistoryItem>();
									if (hItem != null)
									{
										simpls.Add(hItem.HostSolidID);
									}
								}
							}
						}
						else
						{
							simpleCnt ++;
						}
					}
				}
				else
				{
					addCww = false;
				}

				// Runs after each item; each host id leaves partIds at most once, so partCnt drops
				// by one per matched pair. Example: part A plus its flattened copy B hosted on A
				// gives partCnt 2, then removing A leaves 1.
				if (simpls.Count != 0)
				{
					foreach (McObjectId simplId in simpls)
					{
						if (partIds.Remove(simplId))
						{
							partCnt--;
						}
					}
				}
				
				if (hasInfo == false && item is ObjectTreeItemViewModel)
				{
					hasInfo = ((ObjectTreeItemViewModel)item).HasStatusInfo;
				}
				
				// The first item's commands seed the list; each later item narrows it.
				if (i == 0)
				{
					actionUIs.AddRange(item.ContextCommands);
				}
				else
				{
					// Оставляем в actionUIs только те команды, которые есть во вновь добавляемом объекте.
					// Команды, относящиеся к единственному объекту (редактирование, переименование,
					// открытие и т.п.), удаляются; команда показа информации о статусе остается.
					IList<System.Windows.Input.ICommand> wInputareaInActions = item.ContextCommands;
					// Walks backwards so RemoveAt skips no entry. A command goes if the new item
					// lacks it or it acts on a single object, but ShowStatusInfoRoutedCommand is
					// never removed here.
					for (int j = actionUIs.Count - 1; j >= 0; j--)
					{
						System.Windows.Input.ICommand wInputableAreaInAction = actionUIs[j];
						if (!wInputareaInActions.Contains(wInputableAreaInAction) ||
							wInputableAreaInAction is EditCommand ||
							wInputableAreaInAction is EditLocalCutCommand ||
							wInputableAreaInAction is OpenExternalReferenceCommand ||
							wInputableAreaInAction is OpenInEditorCommand ||
							wInputableAreaInAction is EditInPlaceCommand ||
							wInputableAreaInAction is EditPositionCommand ||
							wInputableAreaInAction is FinishEditingCommand ||
							wInputableAreaInAction is RenameCommand ||
							wInputableAreaInAction is RenameRoutedCommand ||
							wInputableAreaInAction is CreateSketchCommand ||
							wInputableAreaInAction is ShowInDocumentCommand ||
							wInputableAreaInAction is RedefineSketchBasePlaneCommand ||
							wInputableAreaInAction is SetSketchCoordSystemCommand ||
							wInputableAreaInAction is SaveToFileCommand ||
							wInputableAreaInAction is Edit3dBomItemPropertiesCommand)
						{
							if (!(wInputableAreaInAction is ShowStatusInfoRoutedCommand))
							{
								actionUIs.RemoveAt(j);
							}
							
						}
					}
				}
			}

			// После того как рассмотрены все выбранные объекты и сформирован
			// список команд, задаем разделители команд.
			if (addCww)
			{
				// Arrange commands into groups
				bool isNewAssemby = ((asmCnt + partCnt) > 1);
				// More than one part or assembly offers a new assembly; exactly one non-document
				// part, or any simple item, offers a new part. Example: two Part documents give
				// partCnt 2 and CreateAssemblyCommand; one Part document sets hasPart and offers
				// neither.
				bool isNewPart = (partCnt == 1 && !hasPart) || simpleCnt > 0;
				if (isNewAssemby || isNewPart)
				{
					actionUIs.Add(null);
				}
				if (isNewAssemby)
				{
					actionUIs.Add(CreateAssemblyCommand.Instance);
				}
				else if (isNewPart)
				{
					actionUIs.Add(CreatePartCommand.Instance);
				}
			}

			// Разделитель выше команды "Определить базовую плоскость"
			int index = actionUIs.IndexOf(RedefineSketchBasePlaneCommand.Instance);
			if (index != -1)
			{
				actionUIs.Insert(index, null);
			}

			// hasInfo turns true once any selected object item reports status info, and the
			// command is then appended if not already present.
			if (hasInfo && actionUIs.IndexOf(ShowStatusInfoRoutedCommand.Instance) == -1)
			{
				actionUIs.Add(ShowStatusInfoRoutedCommand.Instance);
			}

			// Специальные случаи:
			// разделитель в начале списка удаляем
			// разделитель в конце списка удаляем
			for (int x = 0; x < actionUIs.Count; x++)
			{
				System.Windows.Input.ICommand command = actionUIs[x];
				if (command == null)
				{
					// Разделитель в начале
					if (x == 0)
					{
						// Decrementing makes the loop revisit index 0, so a run of leading
						// separators is removed one by one.
						actionUIs.RemoveAt(0);
						x--;
					}
					else if (x == actionUIs.Count - 1) // Разделитель в конце
					{
						actionUIs.RemoveAt(x);
						// Stepping back two revisits the element before, now last, so a run of
						// trailing separators goes too; separators in the middle stay.
						x = x - 2;
					}
				}
			}

			return actionUIs;
		}
		#region Properties
		public bool IsInDebugMode
		{	
			get => _inDebugMode;
			set
			{	
				if (_inDebugMode != value)
				{	
					_inDebugMode = value;
					NotifyPropertyChanged("IsInDebugMode");
					UpdateRecursively();
				}	
			}
		}
		#endregion
	}
}
