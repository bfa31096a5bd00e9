/*
 * Base view model for the nodes of the document history tree. Each node tracks its document owner,
 * which is pushed down the subtree when the node is attached to a parent. A node loads its
 * children through UpdateChildrenOverride only the first time it is expanded. Display state such
 * as name, value text, visibility, highlight and three icons raises change notifications, and
 * overridable hooks map icon indices to images. Objects added to a node are queued, the tree is
 * asked to defer the work, and CompleteAddObjects later inserts them in dependency order; the
 * context command list is built lazily and rebuilt after it is invalidated.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Pelvira.Animation3D;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.ViewModels;
using System.Windows.Media;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public abstract class TreeItemViewModel : TreeItemViewModelBase
	{
		/// <summary>
		/// The document item this node belongs to; it changes only through the ItemsSource setter
		/// and is pushed to the node's descendants.
		/// </summary>
		private DocumentTreeItemViewModel _owner;
		private bool _visible = true;
		private bool _highlighted;
		private bool _preselected;
		private bool _readOnly;
		private bool _usefulForInput;
		private ImageSource _image;
		private ImageIndex _imageIndex = ImageIndex.None;
		private ImageSource _overlayImage;
		private ImageIndex _overlayImageIndex = ImageIndex.None;
		private ImageSource _statusImage;
		private ImageIndex _statusImageIndex = ImageIndex.None;
		private string _name;
		private string _value;
		private List<ICommand> _contextCommands;
		/// <summary>
		/// Object ids queued by AddObjectOverride that wait for CompleteAddObjects; null while
		/// nothing is pending.
		/// </summary>
		private List<McObjectId> _newObjectIds;

		protected TreeItemViewModel()
		{
		}

		/// <summary>
		/// Static, so one value is shared by every tree item.
		/// </summary>
		internal static SelectionSource SelectionSource { get; set; }

		public DocumentTreeItemViewModel Owner
		{
			get { return _owner; }
			private set
			{
				if (_owner != value)
				{
					// Called before the field changes, so overrides can still read the old Owner.
					OnOwnerChanging(value);

					_owner = value;

					// The document item does not push its owner to its children, so they keep the
					// document as their owner; other containers pass the new owner to every child.
					if (!(this is DocumentTreeItemViewModel) && CanHaveItems)
					{
						foreach (TreeItemViewModel item in Items)
						{
							item.Owner = value;
						}
					}
				}
			}
		}

		public override IItemsSourceViewModel ItemsSource
		{
			get { return base.ItemsSource; }
			set
			{
				if (base.ItemsSource != value)
				{
					// The cast means a non-null parent must be a TreeItemViewModel, or an
					// InvalidCastException is thrown.
					TreeItemViewModel parent = (TreeItemViewModel)value;
					if (parent != null)
					{
						// A document parent becomes the owner itself; any other parent passes on
						// its own owner.
						if (parent is DocumentTreeItemViewModel) // parent is document:
							Owner = (DocumentTreeItemViewModel)parent;
						else
							Owner = parent.Owner;
					}
					else
						Owner = null;

					// Runs after the owner update but before the base ItemsSource is replaced.
					OnParentChanging(parent);

					base.ItemsSource = value;
				}
			}
		}

		public TreeItemViewModel Parent
		{
			get { return base.Parent as TreeItemViewModel; }
		}

		public bool IsAtAssemblyLevel
		{
			// True for items whose direct parent is the document item.
			get { return Parent != null && Parent.IsDocumentItem; }
		}

		public virtual bool IsDocumentItem
		{
			get { return false; }
		}

		public override bool CanHaveItems
		{
			get { return base.CanHaveItems; }
			set
			{
				// Children are unloaded while the base still reports CanHaveItems true, so the
				// guards in UnloadChildren pass.
				if (!value)
					UnloadChildren();
				base.CanHaveItems = value;
			}
		}

		public override bool IsExpanded
		{
			get { return base.IsExpanded; }
			set
			{
				// The base value is read back after setting, so loading follows the state the base
				// kept; children load once, on the first expansion.
				base.IsExpanded = value;
				// Дочерние элементы типа ObjectTreeItemViewModel могут иметь наследников
				if (base.IsExpanded && CanHaveItems && !ChildrenAreLoaded)
					LoadChildren();
			}
		}

		public bool IsHighlighted
		{
			get { return _highlighted; }
			set
			{
				if (_highlighted != value)
				{
					_highlighted = value;
					NotifyPropertyChanged(nameof(IsHighlighted));

					// Input usefulness is recomputed only while the item is highlighted during an
					// active command; otherwise it is cleared.
					if (_highlighted && McObjectManager.IsInCommand)
						IsUsefulForInput = IsUsefulForInputOverride();
					else
						IsUsefulForInput = false;
				}
			}
		}

		public bool IsInBooleanFeature
		{
			get
			{
				// Passes EnumerateParents a test that matches boolean feature items.
				return this.EnumerateParents((IItemsSourceViewModel isrc) => isrc is BooleanFeatureTreeItemViewModel);
			}
		}

		public bool IsPreselected
		{
			get { return _preselected; }
			set
			{
				if (_preselected != value)
				{
					_preselected = value;
					NotifyPropertyChanged(nameof(IsPreselected));
				}
			}
		}

		/// <summary>
		/// Этот элемент и его родители (кроме документа) являются видимыми
		/// и их родительские элементы (кроме документа) расширены
		/// </summary>
		public bool IsPresented
		{
			get
			{
				// Recursion stops at an item with no parent or at a direct child of the root, so
				// the root's own state is ignored; for example, a grandchild of the root is
				// presented only if it is visible and its parent is both visible and expanded.
				return IsVisible &&
					(Parent == null || Parent.Parent == null ||
						(Parent.IsExpanded && Parent.IsPresented)
					);
			}
		}

		public bool IsReadOnly
		{
			get { return _readOnly; }
			protected set
			{
				if (_readOnly != value)
				{
					_readOnly = value;
					NotifyPropertyChanged(nameof(IsReadOnly));

					// Read-only state changes which commands apply, so the cached menu is
					// invalidated.
					SetNeedUpdateContextCommands();
				}
			}
		}

		// используется для выделения потенциальных объектов для выбора в команде
		public bool IsUsefulForInput
		{
			get { return _usefulForInput; }
			private set
			{
				if (_usefulForInput != value)
				{
					_usefulForInput = value;
					NotifyPropertyChanged(nameof(IsUsefulForInput));
				}
			}
		}

		/// <summary>
		/// This item is visible
		/// </summary>
		public virtual bool IsVisible
		{
			get { return _visible; }
			set
			{
				if (_visible != value)
				{
					_visible = value;
					NotifyPropertyChanged(nameof(IsVisible));
				}
			}
		}

		public ImageSource Image
		{
			get { return _image; }
			protected set
			{
				if (_image != value)
				{
					_image = value;
					NotifyPropertyChanged(nameof(Image));
				}
			}
		}

		/// <summary>
		/// Changing the index refreshes Image through UpdateImageOverride; subclasses set the index
		/// rather than the image.
		/// </summary>
		protected ImageIndex ImageIndex
		{
			get { return _imageIndex; }
			set
			{
				if (_imageIndex != value)
				{
					_imageIndex = value;
					UpdateImageOverride();
				}
			}
		}

		public ImageSource OverlayImage
		{
			get { return _overlayImage; }
			protected set
			{
				if (_overlayImage != value)
				{
					_overlayImage = value;
					NotifyPropertyChanged(nameof(OverlayImage));
				}
			}
		}

		/// <summary>
		/// Works like ImageIndex, but refreshes OverlayImage.
		/// </summary>
		protected ImageIndex OverlayImageIndex
		{
			get { return _overlayImageIndex; }
			set
			{
				if (_overlayImageIndex != value)
				{
					_overlayImageIndex = value;
					UpdateOverlayImageOverride();
				}
			}
		}

		public ImageSource StatusImage
		{
			get { return _statusImage; }
			protected set
			{
				if (_statusImage != value)
				{
					_statusImage = value;
					NotifyPropertyChanged(nameof(StatusImage));
				}
			}
		}

		/// <summary>
		/// Works like ImageIndex, but refreshes StatusImage.
		/// </summary>
		protected ImageIndex StatusImageIndex
		{
			get { return _statusImageIndex; }
			set
			{
				if (_statusImageIndex != value)
				{
					_statusImageIndex = value;
					UpdateStateImageOverride();
				}
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					NotifyPropertyChanged("Name");
				}
			}
		}

		public string Value
		{
			get { return _value; }
			set
			{
				if (_value != value)
				{
					_value = value;
					NotifyPropertyChanged("Value");
				}
			}
		}

		public List<ICommand> ContextCommands
		{
			get
			{
				// Built on first read. A null from the override becomes an empty list, so the
				// getter never returns null, and SetNeedUpdateContextCommands clears this cache.
				if ((_contextCommands == null))
				{
					_contextCommands = CreateContextCommandsOverride();

					if ((_contextCommands == null))
						_contextCommands = new List<ICommand>();
				}

				return ((_contextCommands));
			}
		}

		/// <summary>
		/// Set by LoadChildren and cleared by UnloadChildren; while it is false, AddObjectOverride
		/// queues nothing.
		/// </summary>
		protected bool ChildrenAreLoaded { get; private set; }

		public virtual PeldeNorManager GetAnimationManager()
		{
			return Owner?.GetAnimationManager();
		}

		public virtual DocHistory GetDocumentHistory()
		{
			if (Owner == null)
				return null;
			return Owner.GetDocumentHistory();
		}

		/// <summary>
		/// Turns the queued ids into child items. Ids already shown are skipped, and new items are
		/// placed by the order that Service.ReorderObjectsDueToTheirDepends returns.
		/// </summary>
		public void CompleteAddObjects()
		{
			if (_newObjectIds == null)
				return;

			int cnt = _newObjectIds.Count;
			if (cnt == 0)
				_newObjectIds = null;
			else
			{
				// objIds starts with the ids of the existing object children in display order, and
				// each new id is then appended.
				List<McObjectId> objIds = new List<McObjectId>();
				foreach (TreeItemViewModel item in Items)
				{
					if (item is ObjectTreeItemViewModel)
						objIds.Add(((ObjectTreeItemViewModel)item).ObjectId);
				}
				// Duplicates are removed from the queue in place, and i and cnt both step back so
				// the shifted next id is checked and the bound stays right; for example, with
				// queue [A,B,C] and B already shown, B is removed, i returns to 1 and C is checked
				// next with cnt 2.
				for (int i = 0; i < cnt; i++)
				{
					McObjectId newObjId = _newObjectIds[i];
					if (objIds.Contains(newObjId))
					{
						_newObjectIds.RemoveAt(i);
						i--;
						cnt--;
					}
					else
					{
						objIds.Add(newObjId);
					}
				}

				// Reordering is needed only when there are at least two ids.
				if (objIds.Count > 1)
				{
					objIds = Service.ReorderObjectsDueToTheirDepends(objIds, false, true);
				}

				for (int i = 0; i < cnt; i++)
				{
					McObjectId newObjId = _newObjectIds[i];

					TreeItemViewModel newItem = DocumentTreeItemViewModel.CreateItem(newObjId, true);
					if (newItem != null)
					{
						// insert newItem in proper position in Items
						int itemPos = -1;
						// The new item goes before the first existing object child whose id comes
						// later in the reordered list; for example, order [A,N,B] with children
						// [A,B] puts N at index 1, and if no child comes later the item is
						// appended.
						int objIdPos = objIds.IndexOf(newObjId);
						for (int j = 0; j < Items.Count; j++)
						{
							ObjectTreeItemViewModel pos = Items[j] as ObjectTreeItemViewModel;
							if (pos != null && objIds.IndexOf(pos.ObjectId) > objIdPos)
							{
								itemPos = j;
								break;
							}
						}
						bool addSucceeded = false;
						if (itemPos == -1)
						{
							addSucceeded = Add(newItem);
						}
						else
						{
							addSucceeded = Insert(itemPos, newItem);
						}
						if (addSucceeded)
						{
							// Adding a document or part item also refreshes this item's own state.
							if (newItem is DocumentTreeItemViewModel ||
								newItem is PartTreeItemViewModel)
							{
								UpdateState();
							}
							newItem.UpdateState();
						}
					}
				}

				// The queue is dropped after one pass, including ids whose item could not be
				// created or inserted.
				_newObjectIds = null;
			}
		}

		public void AddObject(McObjectId objectId)
		{
			if (!CanHaveItems)
				return;

			// The document item does its own lookup; other items use their owner.
			DocumentTreeItemViewModel docItem = this is DocumentTreeItemViewModel ? (DocumentTreeItemViewModel)this : Owner;
			if (docItem != null)
			{
				// If an item for the id is already a direct child, it is only refreshed and
				// nothing new is queued.
				foreach (ObjectTreeItemViewModel item in docItem.RecallObjectItems(objectId))
				{
					if (item.Parent == this)
					{
						item.UpdateState();
						return;
					}
				}
			}

			AddObjectOverride(objectId);
		}

		public void RemoveObject(McObjectId objectId)
		{
			DocumentTreeItemViewModel docItem = this is DocumentTreeItemViewModel ? (DocumentTreeItemViewModel)this : Owner;
			if (docItem != null)
			{
				// Each direct child recalled for the id is removed, not just the first one.
				foreach (ObjectTreeItemViewModel item in docItem.RecallObjectItems(objectId))
				{
					if (item.Parent == this)
					{
						Remove(item);
					}
				}
			}
		}

		public bool Add(TreeItemViewModel item)
		{
			return Insert(Items.Count, item);
		}

		public bool Insert(int index, TreeItemViewModel item)
		{
			if (!CanHaveItems)
				return false;

			// An item that is already attached elsewhere is refused and has to be removed first.
			if (item == null || item.Parent != null)
				return false;

			// An item with an owner may only join a node with the same owner; an item with no
			// owner is accepted.
			if (item.Owner != null && item.Owner != Owner)
				return false;

			// Any exception from the collection, such as an index out of range, is reported as
			// false.
			try
			{
				Items.Insert(index, item);
			}
			catch
			{
				return false;
			}

			return true;
		}

		public bool Remove(TreeItemViewModel item)
		{
			return CanHaveItems && Items.Remove(item);
		}

		public void RemoveAllChildren()
		{
			if (CanHaveItems)
				Items.Clear();
		}

		public void LoadChildren()
		{
			// The override runs once, and the flag is set only after it returns.
			if (CanHaveItems && !ChildrenAreLoaded)
			{
				UpdateChildrenOverride();
				ChildrenAreLoaded = true;
			}
		}

		public void SetIsSelected(bool value)
		{
			IsSelected = value;
		}

		public void SetNeedUpdateContextCommands()
		{
			// Only a cache that was built is dropped and announced, and the tree is told as well;
			// repeated calls do nothing.
			if (_contextCommands != null)
			{
				_contextCommands = null;
				NotifyPropertyChanged("ContextCommands");

				TreeViewModel tree = Tree as TreeViewModel;
				if (tree != null)
					tree.SetNeedUpdateContextCommands();
			}
		}

		public void UnloadChildren()
		{
			if (CanHaveItems && ChildrenAreLoaded)
			{
				RemoveAllChildren();
				ChildrenAreLoaded = false;
			}
		}

		public void UpdateChildren()
		{
			if (CanHaveItems)
			{
				// Loaded children are refreshed in place; unloaded ones load only if the node is
				// expanded, so collapsed nodes stay lazy.
				if (ChildrenAreLoaded)
					UpdateChildrenOverride();
				else if (IsExpanded)
					LoadChildren();
			}
		}

		public virtual void UpdateRecursively()
		{
			if (CanHaveItems)
			{
				if (ChildrenAreLoaded)
					UpdateChildrenOverride();
				else if (IsExpanded)
					LoadChildren();

				// Recurses into whatever children exist after the refresh, so unloaded branches
				// are not walked.
				foreach (TreeItemViewModel item in Items)
				{
					item.UpdateRecursively();
				}
			}
		}

		public void UpdateState()
		{
			// The state hook runs first, so the rebuilt menu reflects the new state.
			UpdateStateOverride();
			SetNeedUpdateContextCommands();
		}

		public void UpdateImagesRecursively()
		{
			// All three images are recomputed from their current indices, then each child in Items
			// does the same.
			UpdateImageOverride();
			UpdateOverlayImageOverride();
			UpdateStateImageOverride();

			foreach (TreeItemViewModel item in Items)
			{
				item.UpdateImagesRecursively();
			}
		}

		public virtual void UseForInput()
		{
		}

		protected virtual void AddObjectOverride(McObjectId objectId)
		{
			// Objects are queued only for nodes whose children are loaded.
			if (!CanHaveItems || !ChildrenAreLoaded)
				return;

			if (_newObjectIds == null)
				_newObjectIds = new List<McObjectId>();

			if (!_newObjectIds.Contains(objectId))
			{
				_newObjectIds.Add(objectId);

				// The tree is asked to defer only when the queue goes from empty to one id; later
				// ids join the same pending batch.
				if (_newObjectIds.Count == 1)
					((TreeViewModel)Tree).DeferAddObjects(this);
			}
		}

		protected virtual List<ICommand> CreateContextCommandsOverride()
		{
			// A read-only item gets an empty menu. Otherwise commands are added in a fixed order,
			// each only if it reports support for this item.
			if (IsReadOnly)
				return new List<ICommand>();

			List<ICommand> contextCommands = new List<ICommand>();

			if (EditCommand.Instance.SupportedByItem(this))
				contextCommands.Add(EditCommand.Instance);

			if (EditLocalCutCommand.Instance.SupportedByItem(this))
				contextCommands.Add(EditLocalCutCommand.Instance);

			if (OpenExternalReferenceCommand.Instance.SupportedByItem(this))
				contextCommands.Add(OpenExternalReferenceCommand.Instance);

			if (OpenInEditorCommand.Instance.SupportedByItem(this))
				contextCommands.Add(OpenInEditorCommand.Instance);

			if (EditInPlaceCommand.Instance.SupportedByItem(this))
				contextCommands.Add(EditInPlaceCommand.Instance);

			if (FinishEditingCommand.Instance.SupportedByItem(this))
				contextCommands.Add(FinishEditingCommand.Instance);

			if (EditPositionCommand.Instance.SupportedByItem(this))
				contextCommands.Add(EditPositionCommand.Instance);

			if (RedefineCommand.Instance.SupportedByItem(this))
				contextCommands.Add(RedefineCommand.Instance);

			// Support is tested on RenameCommand, but the menu holds the routed variant.
			if (RenameCommand.Instance.SupportedByItem(this))
				contextCommands.Add(RenameRoutedCommand.Instance);

			if (InvertSectionDirectionCommand.Instance.SupportedByItem(this))
				contextCommands.Add(InvertSectionDirectionCommand.Instance);

			if (EnableLiveSectionCommand.Instance.SupportedByItem(this))
				contextCommands.Add(EnableLiveSectionCommand.Instance);

			if (DisableLiveSectionCommand.Instance.SupportedByItem(this))
				contextCommands.Add(DisableLiveSectionCommand.Instance);

			if (DeleteCommand.Instance.SupportedByItem(this))
				contextCommands.Add(DeleteCommand.Instance);

			if (CreateSketchCommand.Instance.SupportedByItem(this))
			{
				// Команда "Создать скетч" должна быть первой для системы координат
				if (this is CoordSysObjectTreeItemViewModel)
					contextCommands.Insert(0, CreateSketchCommand.Instance);
				else
					contextCommands.Add(CreateSketchCommand.Instance);
			}

			if (ShowCommand.Instance.SupportedByItem(this))
				contextCommands.Add(ShowCommand.Instance);

			if (HideCommand.Instance.SupportedByItem(this))
				contextCommands.Add(HideCommand.Instance);

			if (SuppressCommand.Instance.SupportedByItem(this))
				contextCommands.Add(SuppressCommand.Instance);

			if (UnsuppressCommand.Instance.SupportedByItem(this))
				contextCommands.Add(UnsuppressCommand.Instance);

			if (FixCommand.Instance.SupportedByItem(this))
				contextCommands.Add(FixCommand.Instance);

			if (UnfixCommand.Instance.SupportedByItem(this))
				contextCommands.Add(UnfixCommand.Instance);

			if (ShowInvisibleLinesCommand.Instance.SupportedByItem(this))
				contextCommands.Add(ShowInvisibleLinesCommand.Instance);

			if (HideInvisibleLinesCommand.Instance.SupportedByItem(this))
				contextCommands.Add(HideInvisibleLinesCommand.Instance);

			if (ShowInDocumentCommand.Instance.SupportedByItem(this))
				contextCommands.Add(ShowInDocumentCommand.Instance);

			if (RebuildCommand.Instance.SupportedByItem(this))
				contextCommands.Add(RebuildCommand.Instance);

			if (RedefineSketchBasePlaneCommand.Instance.SupportedByItem(this))
				contextCommands.Add(RedefineSketchBasePlaneCommand.Instance);

			if (SetSketchCoordSystemCommand.Instance.SupportedByItem(this))
				contextCommands.Add(SetSketchCoordSystemCommand.Instance);

			if (DisbandCommand.Instance.SupportedByItem(this))
				contextCommands.Add(DisbandCommand.Instance);

			if (SaveToFileCommand.Instance.SupportedByItem(this))
				contextCommands.Add(SaveToFileCommand.Instance);

			if (EditAssemblyPropertiesCommand.Instance.SupportedByItem(this))
				contextCommands.Add(EditAssemblyPropertiesCommand.Instance);

			if (EditPartPropertiesCommand.Instance.SupportedByItem(this))
				contextCommands.Add(EditPartPropertiesCommand.Instance);

			if (EditStandardPropertiesCommand.Instance.SupportedByItem(this))
				contextCommands.Add(EditStandardPropertiesCommand.Instance);

			if (ShowStatusInfoRoutedCommand.Instance.SupportedByItem(this))
				contextCommands.Add(ShowStatusInfoRoutedCommand.Instance);

			return contextCommands;
		}

		protected virtual bool IsUsefulForInputOverride()
		{
			return false;
		}

		protected virtual void UpdateChildrenOverride()
		{
		}

		protected virtual void UpdateImageOverride()
		{
			Image = Images.GetImage(ImageIndex, false);
		}

		protected virtual void UpdateOverlayImageOverride()
		{
			OverlayImage = Images.GetImage(OverlayImageIndex, false);
		}

		protected virtual void UpdateStateOverride()
		{
		}

		protected virtual void UpdateStateImageOverride()
		{
			StatusImage = Images.GetImage(StatusImageIndex, false);
		}

		protected virtual void OnOwnerChanging(DocumentTreeItemViewModel newOwner)
		{
			// Items of a block reference document become read only; a null owner leaves the flag
			// unchanged.
			if (newOwner != null)
				IsReadOnly = newOwner.ObjectIsBlockReference;
		}

		protected virtual void OnParentChanging(TreeItemViewModel newParent)
		{
		}
	}
}
