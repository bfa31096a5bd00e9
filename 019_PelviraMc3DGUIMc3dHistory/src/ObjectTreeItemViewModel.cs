using System.Collections.Generic;
using System.Windows.Input;
using Pelvira.Geometry;
using Pelvira.Units;
using Pelvira.Wpf;
using Pelvira.Wpf.ViewModels;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Базовый класс элемента дерева объекта МС. 
    /// </summary>
    public abstract class ObjectTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        /// <summary>
        /// Name of the HideCount property, for use in change notifications raised for it.
        /// </summary>
        public const string HideCountPropertyName = "HideCount";

        #region Constructors

        /// <summary>
        /// Создает экземпляр класса ObjectTreeItemViewModel.
        /// </summary>
        /// <param name="objectId">Id объекта МС.</param>
        protected ObjectTreeItemViewModel(McObjectId objectId)
        {
            _objectId = objectId;
        }

        #endregion

        #region Public

        #region Properties

        /// <summary>
        /// Cостояние объекта МС: true - все плохо, false - все хорошо.
        /// </summary>
        public bool StatusIsNotOk
        {
            get => _statusIsNotOk;
            protected set
            {
                if (_statusIsNotOk != value)
                {
                    _statusIsNotOk = value;
                    NotifyPropertyChanged("StatusIsNotOk");
                    // A status change can change which context commands apply, so the cached list
                    // is marked stale.
                    SetNeedUpdateContextCommands();
                }
            }
        }

        /// <summary>
        /// Детальная информация о состоянии объекта МС: true - подробности есть, false - подробностей нет.
        /// </summary>
		public bool HasStatusInfo
		{
			get => _hasStatusInfo;
			protected set
			{
				if (_hasStatusInfo != value)
				{
					_hasStatusInfo = value;
					NotifyPropertyChanged("HasStatusInfo");
					// Whether details exist decides which context commands are offered, so the
					// cached list is rebuilt.
					SetNeedUpdateContextCommands();
				}
			}
		}

        public override bool IsSelected
        {
            get => base.IsSelected;

            set
            {
                // Only the call that finds no selection source claims the tree as source, and only
                // that call resets it afterwards, so nested or CAD-driven changes are not echoed
                // back into the selection set.
                bool ciDeferred = false;
                if (SelectionSource == SelectionSource.None)
                {
                    SelectionSource = SelectionSource.Tree;
                    ciDeferred = true;
                }
                base.IsSelected = value;
                if (SelectionSource == SelectionSource.Tree)
                {
                    // Only block references are added to the CAD selection set, but deselection
                    // always removes the id whatever its type.
                    if (base.IsSelected)
                    {
                        if (ObjectId.IdentifiesObjectOfType<McBlockRef>())
                        {
                            McObjectManager.SelectionSet.AddToSelection(ObjectId);
                        }
                    }
                    else
                    {
                        McObjectManager.SelectionSet.RemoveFromSelection(ObjectId);
                    }
                }
                if (ciDeferred)
                {
                    SelectionSource = SelectionSource.None;
                }
            }
        }

        /// <summary>
        /// Id объекта МС.
        /// </summary>
        public McObjectId ObjectId
        {
            get => _objectId;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Возвращает составной id объекта.
        /// </summary>
        public McObjectComplexId GetObjectComplexId()
        {
            // Ids are built outermost first: each block-reference owner is inserted at the front,
            // so an item two blocks deep yields outer block, inner block, object.
            var ids = new List<McObjectId>() { ObjectId };
            DocumentTreeItemViewModel parentItem = Owner;
            while (parentItem != null && parentItem.ObjectIsBlockReference)
            {
                // A constraint in a public constraints folder skips the block-reference owner,
                // because such a constraint uses the document coordinate system and has no owner
                // inside the block.
                if (this is ConstraintTreeItemViewModel) // В блоке может быть внешний размер с csys из докхистори, который не может иметь владельца.
                {
                    var parentFolder = Parent as ConstraintsFolderTreeItemViewModel;
                    if (parentFolder != null)
                    {
                        if (parentFolder.IsPublic)
                        {
                            parentItem = parentItem.Owner;
                            continue;
                        }
                    }
                }
                ids.Insert(0, parentItem.ObjectId);
                parentItem = parentItem.Owner;
            }
            // The walk stops at the first owner that is not a block reference, so an item directly
            // in a document yields a single-id complex id.
            return new McObjectComplexId(ids);
        }

        /// <summary>
        /// Возвращает экземпляр объекта МС.
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого объекта.</typeparam>
        /// <returns>Объект МС, если найден его id и в БД есть объект с таким id, иначе null.</returns>
        public T GetObjectOfType<T>() where T : McObject
        {
            return ObjectId.GetObjectOfType<T>();
        }

        /// <summary>
        /// Проверяет id, владеемый элементом дерева ObjectId представляет объект МС: true - совпадает, false - не совпадает.
        /// </summary>
        /// <typeparam name="T">Тип ссылаемого объекта.</typeparam>
        /// <returns>true - id ссылается на объект МС заданного типа, в том числе и производного; false - id не ссылается на объект заданного типа.</returns>
        public bool IsObjectOfType<T>() where T : McObject
        {
            return ObjectId.IdentifiesObjectOfType<T>();
        }

        /// <summary>
        /// Высвечивает объект, управляемый элементом дерева
        /// </summary>
        public override void HighlightObject()
        {
            // Items whose id is null or not an entity do nothing, since the lookup yields null.
            var mcDbEntity = GetObjectOfType<McDbEntity>();
            mcDbEntity?.Highlight(true);
        }

        /// <summary>
        /// Снимает подсветку с объекта, управляемого элементом дерева
        /// </summary>
        public override void UnhighlightObject()
        {
            var mcDbEntity = GetObjectOfType<McDbEntity>();
            mcDbEntity?.Highlight(false);
        }

        public override void UseForInput()
        {
            var complexId = GetObjectComplexId();
            // The first call with these flags only tests whether the object can be used for input;
            // the second call is made only when that test succeeds.
            if (InputJig.CustomInput(McObjectId.Null, complexId, false, true))
            {
                InputJig.CustomInput(McObjectId.Null, true, true);
            }
        }

        #endregion

        #endregion

        #region Protected

        #region Methods

        bool _statusIsNotOk;

        bool _hasStatusInfo;

        McObjectId _objectId;


        /// <summary>
        /// Uses the same test call as UseForInput, so the item is offered for input exactly when
        /// UseForInput would proceed.
        /// </summary>
        protected override bool IsUsefulForInputOverride()
        {
            var complexId = GetObjectComplexId();
            return InputJig.CustomInput(McObjectId.Null, complexId, false, true);
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            var mcObjectEnt = GetObjectOfType<McDbEntity>();
            // Inside a boolean feature the object stays visible only when it is an entity with a
            // parent.
            if (IsInBooleanFeature)
            {
                ObjectIsVisibleAlways = mcObjectEnt != null && !mcObjectEnt.ParentId.IsNull;
            }
            if (mcObjectEnt != null)
            {
                // Visibility is left unchanged when the entity cannot be found.
                ObjectIsVisible = mcObjectEnt.Visibility > 0;
            }
        }

        protected override List<ICommand> CreateContextCommandsOverride()
        {
            var doc = Owner;
            // An object hosted by another document, shown in a non-block document, gets only the
            // "show in document" command instead of the usual ones.
            if (doc != null && !doc.ObjectIsBlockReference)
            {
                var idHostDoc = ObjectId.IdHostDoc; // id объекта МС главного дока, которому принадлежит объект дерева
                if (!idHostDoc.IsNull && idHostDoc != doc.DocumentId)
                {
                    var items = new List<ICommand>();
                    var command = ShowInDocumentCommand.Instance;
                    if (command.SupportedByItem(this))
                    {
                        items.Add(command);
                    }
                    return items;
                }
            }

            return base.CreateContextCommandsOverride();
        }

        protected override void OnOwnerChanging(DocumentTreeItemViewModel newOwner)
        {
            base.OnOwnerChanging(newOwner);
            // Items with a null id are never registered with any owner.
            if (ObjectId.IsNull)
            {
                return;
            }
            // When an owner already exists the item is forgotten by it before it is registered
            // with the new owner.
            if (Owner != null)
            {
                Owner.ForgetObjectItem(this);
            }
            if (newOwner != null)
            {
                newOwner.RememberObjectItem(this);
                var mcObject = GetObjectOfType<McDbObject>();
                if (mcObject != null)
                {
                    var tree = newOwner.Tree as TreeViewModel;
                    if (tree != null)
                    {
                        // An object from another document is read-only; a view item is writable
                        // when both share the same top host document.
                        bool isReadonly = mcObject.DocumentID != tree.DocumentId;
                        if (this is ViewTreeItemViewModel && isReadonly)
                        {
                            isReadonly = mcObject.DocumentID.IdHostTopDoc != tree.DocumentId.IdHostTopDoc;
                        }
                        IsReadOnly = isReadonly;
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
