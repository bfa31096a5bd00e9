/*
 * Defines the context-menu commands for the history tree: open in editor, edit in place, redefine,
 * finish sketch editing, edit position, delete, suppress, unsuppress and hide. Each command is a
 * singleton reached through its static Instance field. SupportedByItem decides whether an item of
 * a given view-model type offers the command. CanExecuteForItem or CanExecuteForItems then gates
 * it on the current state, such as a running object-manager command or an object in edit state.
 * The execute methods hand the work to McContext, Service or the object's own API. Hiding keeps a
 * per-object counter in the custom property "HideCount", so an object hidden twice stays hidden
 * until it has been shown twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Wpf.Media;
using Pelvira.Animation3D;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Objects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Представляет команду (@ref Pelvira.Mc3D.GUI.Mc3dHistory.TreeItemCommandBase), которая вызывает окно
    /// редактирования элемента истории.
    /// </summary>
    public class OpenInEditorCommand : MenuCommandBase
    {
        /// <summary>
        /// Экземпляр менеджера команд.
        /// </summary>
        public static readonly OpenInEditorCommand Instance = new OpenInEditorCommand();

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        private OpenInEditorCommand()
        {
            // Both block-reference commands set CanExecuteIfItemIsReadonly to true. Of the
            // commands here, only UnsuppressCommand does the same.
            Header = Resources.CommandHeader_OpenInEditor;
            CanExecuteIfItemIsReadonly = true;
        }

        /// <summary>
        /// Определяет, поддерживается ли команда для конкретного элемента дерева.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // A document item qualifies only if its object is a block reference that is not an
            // xref. Every other item type gets the base class's answer.
            if (item is DocumentTreeItemViewModel)
            {
                var documentItem = (DocumentTreeItemViewModel)item;
                return documentItem.ObjectIsBlockReference && !documentItem.ComplexId.IsXref;
            }
            else
            {
                return base.SupportedByItem(item);
            }
        }

        /// <summary>
        /// Разрешает или запрещает выполнение команды для конкретного элемента дерева.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // Two checks come before any base rule: no object-manager command may be running and
            // no external editor may be active. Either one disables the command.
            if (McObjectManager.IsInCommand)
                return false;

            if (McNativeGate.IsExternalEditorActive())
                return false;

            if (base.CanExecuteForItem(item))
            {
                // The base class may accept items that are not document items, but those are still
                // refused here. Execution is limited to document items whose object is not
                // suppressed and is neither in edit state nor dependent on an edited object.
                var docItem = item as DocumentTreeItemViewModel;
                if (docItem == null)
                    return false;

                return !docItem.ObjectIsSuppressed &&
                    !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(docItem.ObjectId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Выполняет команду для определенного элемента дерева.
        /// </summary>
        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            // State is checked again at execution time, so a call made after the conditions
            // changed does nothing.
            if (!CanExecuteForItem(item))
                return;

            // Builds a native command string from the item's name and passes it to
            // McContext.ExecuteCommand. For an item named "Bolt1" the string is
            // "$nativecmd:-3DBEDIT Bolt1^M".
            McContext.ExecuteCommand("$nativecmd:-3DBEDIT " + item.Name + "^M", false, "");
        }
    }

    /// <summary>
    /// Представляет команду (@ref Pelvira.Mc3D.GUI.Mc3dHistory.TreeItemCommandBase), которая вызывает команду
    /// @a 3DBEDIT в объекте ссылке.
    /// </summary>
    public class EditInPlaceCommand : MenuCommandBase
    {
        /// <summary>
        /// Экземпляр менеджера команд.
        /// </summary>
        public static readonly EditInPlaceCommand Instance = new EditInPlaceCommand();

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        private EditInPlaceCommand()
        {
            // Same flags as OpenInEditorCommand. Only the header text differs.
            Header = Resources.CommandHeader_EditInPlace;
            CanExecuteIfItemIsReadonly = true;
        }

        /// <summary>
        /// Определяет, поддерживается ли команда для конкретного элемента дерева.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // Unlike OpenInEditorCommand, this command also accepts block references that are
            // xrefs. It checks only ObjectIsBlockReference.
            if (item is DocumentTreeItemViewModel)
                return ((DocumentTreeItemViewModel)item).ObjectIsBlockReference;

            return base.SupportedByItem(item);
        }

        /// <summary>
        /// Разрешает или запрещает выполнение команды для конкретного элемента дерева.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // Gating is identical to OpenInEditorCommand.CanExecuteForItem: no running command, no
            // active external editor, base approval, a document item, not suppressed, and not in
            // or dependent on an edit state.
            if (McObjectManager.IsInCommand)
                return false;

            if (McNativeGate.IsExternalEditorActive())
                return false;

            if (base.CanExecuteForItem(item))
            {
                var docItem = item as DocumentTreeItemViewModel;
                if (docItem == null)
                    return false;

                return !docItem.ObjectIsSuppressed &&
                    !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(docItem.ObjectId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Выполняет команду для определенного элемента дерева.
        /// </summary>
        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            // After this check the cast below is safe, because CanExecuteForItem returns false for
            // anything that is not a DocumentTreeItemViewModel.
            if (!CanExecuteForItem(item))
                return;

            // Service.InplaceEdit receives the item's ComplexId rather than its plain ObjectId.
            // This is the same id whose IsXref flag OpenInEditorCommand tests.
            Service.InplaceEdit(((DocumentTreeItemViewModel)item).ComplexId);
        }
    }

    /// <summary>
    /// Представляет команду (@ref Pelvira.Mc3D.GUI.Mc3dHistory.TreeItemCommandBase), которая вызывает окно переопределения объекта.
    /// </summary>
    public class RedefineCommand : CmdRequiredMenuCommandBase
    {
        /// <summary>
        /// Экземпляр менеджера команд.
        /// </summary>
        public static readonly RedefineCommand Instance = new RedefineCommand();

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        private RedefineCommand()
        {
            // This constructor does not set CanExecuteIfItemIsReadonly, so the flag keeps whatever
            // default the base class gives it.
            Header = Resources.CommandHeader_Redefine;
        }

        /// <summary>
        /// Определяет, поддерживается ли команда для конкретного элемента дерева.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // A coordinate-system item is offered the command unless ObjectIsGcsElement is true.
            // All other item types get the base class's answer.
            if (item is CoordSysObjectTreeItemViewModel)
                return !((CoordSysObjectTreeItemViewModel)item).ObjectIsGcsElement;
            else
                return base.SupportedByItem(item);
        }

        /// <summary>
        /// Разрешает или запрещает выполнение команды для конкретного элемента дерева.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // Unlike the block-reference commands, this check does not consult
            // base.CanExecuteForItem or the external editor state. It needs only a
            // coordinate-system item that is not suppressed and not tied to an edit state.
            if (McObjectManager.IsInCommand)
                return false;

            var objItem = item as CoordSysObjectTreeItemViewModel;
            if (objItem == null)
                return false;

            return !objItem.ObjectIsSuppressed && 
                !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(objItem.ObjectId);
        }

        /// <summary>
        /// Выполняет команду для определенного элемента дерева.
        /// </summary>
        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            // Execution re-checks only the item's type, not the suppression or edit-state
            // conditions used in CanExecuteForItem.
            if (item == null || !(item is CoordSysObjectTreeItemViewModel))
                return;

            // If the item does not resolve to an McEntity, nothing happens. Otherwise OnEdit is
            // called with no arguments; EditPositionCommand, by contrast, passes an origin point
            // and the EditPosition flag.
            var entity = ((CoordSysObjectTreeItemViewModel)item).GetObjectOfType<McEntity>();
            if (entity != null)
                entity.OnEdit();
        }
    }

    /// <summary>
    /// Представляет команду (@ref Pelvira.Mc3D.GUI.Mc3dHistory.TreeItemCommandBase), которая вызывает окно завершения редактирования эскиза.
    /// </summary>
    public class FinishEditingCommand : MenuCommandBase
    {
        /// <summary>
        /// Экземпляр менеджера команд.
        /// </summary>
        public static readonly FinishEditingCommand Instance = new FinishEditingCommand();

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        private FinishEditingCommand()
        {
            // No other flags are set, so the base class defaults apply.
            Header = Resources.CommandHeader_FinishEditing;
        }

        /// <summary>
        /// Определяет, поддерживается ли команда для конкретного элемента дерева.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // Planar sketch items qualify only while their sketch is in edit mode. Sweep path
            // items qualify only if the path is a planar sketch that is in edit mode. Other types
            // go to the base class.
            if (item is PlanarSketchTreeItemViewModel)
            {
                return ((PlanarSketchTreeItemViewModel)item).SketchIsInEditMode;
            }
            else if (item is SweepPathTreeItemViewModel)
            {
                var pathItem = (SweepPathTreeItemViewModel)item;
                return pathItem.PathIsPlanarSketch && pathItem.SketchIsInEditMode;
            }
            else
                return base.SupportedByItem(item);
        }

        /// <summary>
        /// Разрешает или запрещает выполнение команды для нескольких элементов дерева.
        /// </summary>
        protected override bool CanExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // This command works on the whole selection rather than item by item. The base class's
            // multi-item result must hold and no object-manager command may be running.
            return base.CanExecuteForItems(items) && !McObjectManager.IsInCommand;
        }

        /// <summary>
        /// Выполняет команду для определенных элементов дерева.
        /// </summary>
        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // Sends "psendedit" exactly once, whatever the number of selected items; the items
            // themselves are never read.
            McContext.ExecuteCommand("psendedit", false);
        }
    }

    /// <summary>
    /// Представляет команду (@ref Pelvira.Mc3D.GUI.Mc3dHistory.TreeItemCommandBase), которая вызывает окно редактирования позиции объекта.
    /// </summary>
    public class EditPositionCommand : CmdRequiredMenuCommandBase
    {
        /// <summary>
        /// Экземпляр менеджера команд.
        /// </summary>
        public static readonly EditPositionCommand Instance = new EditPositionCommand();

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        private EditPositionCommand()
        {
            // Only the header is set here. The rest of the behaviour comes from
            // CmdRequiredMenuCommandBase.
            Header = Resources.CommandHeader_EditPosition;
        }

        /// <summary>
        /// Определяет, поддерживается ли команда для конкретного элемента дерева.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // For a solid item whose id identifies the parametric-object type, the answer is
            // decided here: supported only if a HistoryItem is found and its DbEntity has a
            // non-null ParentId. A solid item whose id identifies another type, and any non-solid
            // item, falls through to the base class.
            if (item is SolidTreeItemViewModel)
            {
                var id = ((SolidTreeItemViewModel)item).ObjectId;
                if (id.IdentifiesObjectOfTypeID(McParametricObject.TypeID))
                {
                    var historyItem = id.GetObjectOfType<HistoryItem>();
                    if (historyItem != null)
                    {
                        return !historyItem.DbEntity.ParentId.IsNull;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return base.SupportedByItem(item);
        }
            

        /// <summary>
        /// Разрешает или запрещает выполнение команды для конкретного элемента дерева.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // No running object-manager command is allowed, and the base class must approve the
            // item.
            if (McObjectManager.IsInCommand)
                return false;

            // The item must also be an ObjectTreeItemViewModel whose object is not suppressed and
            // is neither in edit state nor dependent on an edited object.
            if (base.CanExecuteForItem(item) && item is ObjectTreeItemViewModel)
            {
                var objItem = (ObjectTreeItemViewModel)item;
                return !objItem.ObjectIsSuppressed &&
                    !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(objItem.ObjectId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Выполняет команду для определенного элемента дерева.
        /// </summary>
        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            // The item is cast straight to ObjectTreeItemViewModel without a type test.
            // CanExecuteForItem returns true only for that type.
            var id = ((ObjectTreeItemViewModel)item).ObjectId;
            // If the object is not an McEntity, nothing happens. Otherwise OnEdit receives
            // Point3d.Origin together with EditFlags.EditPosition, which separates it from the
            // argument-less OnEdit call in RedefineCommand.
            var entity = id.GetObjectOfType<McEntity>();
            if (entity != null)
                entity.OnEdit(Point3d.Origin, McEntity.EditFlags.EditPosition);
        }
    }

    /// <summary>
    /// Представляет команду (@ref Pelvira.Mc3D.GUI.Mc3dHistory.TreeItemCommandBase), которая удаляет объект.
    /// </summary>
    public class DeleteCommand : CmdRequiredMenuCommandBase
    {
        /// <summary>
        /// Экземпляр менеджера команд.
        /// </summary>
        public static readonly DeleteCommand Instance = new DeleteCommand();

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        private DeleteCommand()
        {
            // Only the display text "Del" for the shortcut is set here; no key binding is created
            // in this class.
            Header = Resources.CommandHeader_Delete;
            KeyGestureText = "Del";
        }

        /// <summary>
        /// Определяет, поддерживается ли команда для конкретного элемента дерева.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // The type tests run in order, and the first match decides. Loft guide rails, loft
            // paths, loft sections, assembly schemes and constraints are always supported. History
            // items are supported unless they are coordinate-system items flagged as GCS elements.
            // Document items are supported only for block references. Anything else gets the base
            // class's answer.
            if (item is LoftGuideRailTreeItemViewModel)
                return true;

            else if (item is LoftPathTreeItemViewModel)
                return true;

            else if (item is LoftSectionTreeItemViewModel)
                return true;

            else if (item is AssemblySchemeTreeItemViewModel)
                return true;

            else if (item is ConstraintTreeItemViewModel)
                return true;

            else if (item is HistoryItemTreeItemViewModel)
                return !(item is CoordSysObjectTreeItemViewModel) || 
                    !((CoordSysObjectTreeItemViewModel)item).ObjectIsGcsElement;

            else if (item is DocumentTreeItemViewModel)
                return ((DocumentTreeItemViewModel)item).ObjectIsBlockReference;

            else
                return base.SupportedByItem(item);
        }

        /// <summary>
        /// Разрешает или запрещает выполнение команды для конкретного элемента дерева.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // The edit-state test applies only to object items. Other supported items, such as
            // loft sub-items or schemes, pass whenever the base class allows them and no command
            // is running.
            if (McObjectManager.IsInCommand)
                return false;

            return base.CanExecuteForItem(item) && 
                (!(item is ObjectTreeItemViewModel) || !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(
                ((ObjectTreeItemViewModel)item).ObjectId));
        }

        /// <summary>
        /// Выполняет команду для определенных элементов дерева.
        /// </summary>
        protected sealed override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // A null sequence deletes nothing and makes no Service call.
            if (items != null)
            {
                // First pass: collect the object ids of every object item in the selection. Items
                // without an object id, such as assembly schemes, add nothing to this list.
                List<McObjectId> linkedIds = new List<McObjectId>();
                foreach (var item in items)
                {
                    if (item is ObjectTreeItemViewModel)
                        linkedIds.Add(((ObjectTreeItemViewModel)item).ObjectId);
                }
                // Service.SelectLinkedObjectToKeep receives the full list once, before any item is
                // deleted. Deletions then follow in selection order.
                Service.SelectLinkedObjectToKeep(linkedIds);

                // Each item goes straight to ExecuteForItem; CanExecuteForItem is not called again
                // for it.
                foreach (var item in items)
                    ExecuteForItem(item);
            }
        }

        /// <summary>
        /// Выполняет команду для определенного элемента дерева.
        /// </summary>
        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            // Loft sub-items are not erased as objects; each one edits its owning loft feature. A
            // guide rail removes the guide-rail parameters at GuideRailIndex. A path switches
            // LoftType to SectionSet. A section removes the section at SectionIndex. In every case
            // a missing loft feature means nothing is done.
            if (item is LoftGuideRailTreeItemViewModel)
            {
                LoftGuideRailTreeItemViewModel railItem = (LoftGuideRailTreeItemViewModel)item;
                var loftFeature = railItem.GetLoftFeature();
                if (loftFeature != null)
                    loftFeature.RemoveGuideRailsParams(railItem.GuideRailIndex);
            }
            else if (item is LoftPathTreeItemViewModel)
            {
                // Deleting a loft path erases no object. It only changes the feature's LoftType to
                // SectionSet.
                var loftFeature = ((LoftPathTreeItemViewModel)item).GetLoftFeature();
                if (loftFeature != null)
                    loftFeature.LoftType = LoftType.SectionSet;
            }
            else if (item is LoftSectionTreeItemViewModel)
            {
                LoftSectionTreeItemViewModel sectionItem = (LoftSectionTreeItemViewModel)item;
                var loftFeature = sectionItem.GetLoftFeature();
                if (loftFeature != null)
                    loftFeature.RemoveSection(sectionItem.SectionIndex);
            }
            else if (item is AssemblySchemeTreeItemViewModel)
            {
                // Assembly schemes are deleted through their animation manager by
                // AssemblySchemeHandle. A failed delete is only written as a debug error, for
                // example: Unable to delete assembly scheme "Scheme1".
                AssemblySchemeTreeItemViewModel schemeItem = (AssemblySchemeTreeItemViewModel)item;
                var animationManager = schemeItem.GetAnimationManager();

                if (animationManager != null)
                {
                    if (animationManager.Delete(schemeItem.AssemblySchemeHandle).IsFailure())
                        McContext.DebugOutputMessage("Unable to delete assembly scheme \"" +
                            schemeItem.Name + "\".", McContext.DebugMessageTypeEnum.Error);
                }
            }
            else if (item is PartTreeItemViewModel)
            {
                // Part items are tested before the generic object branch. They erase the Mc3dSolid
                // obtained from the item, using its ID, and do nothing if no solid is found.
                var part = ((PartTreeItemViewModel)item).GetObjectOfType<Mc3dSolid>();
                if (part != null)
                    McObjectManager.Erase(part.ID);
            }
            else if ((item is HistoryItemTreeItemViewModel) || (item is DocumentTreeItemViewModel) ||
                (item is ConstraintTreeItemViewModel))
            {
                // History, document and constraint items are erased by their ObjectId through
                // McObjectManager. An item matching none of the branches is ignored.
                McObjectManager.Erase(((ObjectTreeItemViewModel) item).ObjectId);
            }
        }
    }

    /// <summary>
    /// Базовый класс для реализации таких команд, как @ref
    /// Pelvira::Mc3d::GUI::Mc3dHistory::SuppressCommand "SuppressCommand" и
    /// @ref Pelvira::Mc3d::GUI::Mc3dHistory::UnsuppressCommand "UnsuppressCommand".
    /// </summary>
    public abstract class SuppressUnsuppressCommandBase : CmdRequiredMenuCommandBase
    {
        /// <summary>
        /// Разрешает или запрещает выполнение команды для конкретного элемента дерева.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // Once the base class approves, occurrence items are accepted without an edit-state
            // check. Other object items must be neither in edit state nor dependent on an edited
            // object. Everything else returns false.
            if (base.CanExecuteForItem(item))
            {
                if (item is OccurrenceTreeItemViewModel)
                    return true;
                else if (item is ObjectTreeItemViewModel)
                    return !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(((ObjectTreeItemViewModel)item).ObjectId);
            }

            return false;
        }
    }

    /// <summary>
    /// Представляет команду (@ref Pelvira.Mc3D.GUI.Mc3dHistory.TreeItemCommandBase), которая подавляет объект.
    /// </summary>
    public class SuppressCommand : SuppressUnsuppressCommandBase
    {
        /// <summary>
        /// Экземпляр менеджера команд.
        /// </summary>
        public static readonly SuppressCommand Instance = new SuppressCommand();

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        private SuppressCommand()
        {
            // Unlike UnsuppressCommand, this constructor leaves CanExecuteIfItemIsReadonly at its
            // default.
            Header = Resources.CommandHeader_Suppress;
        }

        /// <summary>
        /// Определяет, поддерживается ли команда для конкретного элемента дерева.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // An occurrence item is offered only if it is not suppressed and is not the first
            // occurrence. Sketches, features, constraints and views are offered only when not
            // suppressed. A solid qualifies only if it resolves to a McParametricObject with a
            // non-null ParentId; any other solid, like any other type, falls through to the base
            // class.
            if (item is OccurrenceTreeItemViewModel)
            {
                OccurrenceTreeItemViewModel occItem = (OccurrenceTreeItemViewModel)item;
                return !occItem.ObjectIsSuppressed && !occItem.IsFirst;
            }
            else if ((item is PlanarSketchTreeItemViewModel) || (item is FeatureTreeItemViewModel) ||
                (item is ConstraintTreeItemViewModel))
            {
                return !((ObjectTreeItemViewModel)item).ObjectIsSuppressed;
            }
            else if (item is ViewTreeItemViewModel)
            {
                return !((ViewTreeItemViewModel)item).ObjectIsSuppressed;
            }
            else if (item is SolidTreeItemViewModel)
            {
                var vIolid = ((ObjectTreeItemViewModel)item).ObjectId.GetObjectOfType<McParametricObject>();
                if ((vIolid != null) && !vIolid.DbEntity.ParentId.IsNull)
                    return !((ObjectTreeItemViewModel)item).ObjectIsSuppressed;
            }

            return base.SupportedByItem(item);
        }

        /// <summary>
        /// Разрешает или запрещает выполнение команды для конкретного элемента дерева.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // Besides the shared base check, the item must be a VirtualObjectTreeItemViewModel
            // that is not suppressed. Items of other types are refused even when the base class
            // accepts them.
            if (base.CanExecuteForItem(item))
            {
                VirtualObjectTreeItemViewModel hItem = item as VirtualObjectTreeItemViewModel;
                return (hItem != null) && !hItem.ObjectIsSuppressed;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Выполняет команду для определенных элементов дерева.
        /// </summary>
        protected sealed override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // A null sequence suppresses nothing.
            if (items == null)
                return;

            // Sorting pass over the selection. Occurrences are grouped by the ID of their array
            // feature into lists of distinct element indices, so occurrences with indices 2, 2 and
            // 5 in one array give a single entry [2, 5]. Constraint ids are collected without
            // de-duplication. Other object ids are de-duplicated and kept in the order they first
            // appear.
            Dictionary<McObjectId, List<ArrayFeature.ElementIndex>> arrayFeatureDict =
                new Dictionary<McObjectId, List<ArrayFeature.ElementIndex>>();
            var constraintIds = new List<McObjectId>();
            var otherIds = new List<McObjectId>();
            foreach (var item in items)
            {
                if (item is OccurrenceTreeItemViewModel)
                {
                    var occItem = (OccurrenceTreeItemViewModel)item;
                    // An occurrence whose array feature cannot be found is skipped without any
                    // message.
                    var af = occItem.GetArrayFeature();
                    if (af != null)
                    {
                        List<ArrayFeature.ElementIndex> indexList = null;
                        if (!arrayFeatureDict.TryGetValue(af.ID, out indexList))
                        {
                            indexList = new List<ArrayFeature.ElementIndex>();
                            arrayFeatureDict.Add(af.ID, indexList);
                        }

                        if (!indexList.Contains(occItem.Index))
                            indexList.Add(occItem.Index);
                    }
                }
                else if (item is ConstraintTreeItemViewModel)
                {
                    constraintIds.Add(((ConstraintTreeItemViewModel)item).ObjectId);
                }
                else if (item is ObjectTreeItemViewModel)
                {
                    var id = ((ObjectTreeItemViewModel)item).ObjectId;
                    if (!otherIds.Contains(id))
                        otherIds.Add(id);
                }
            }

            // The collected ids are replaced by the list Service returns after reordering them by
            // their dependencies. From here on, selection order no longer applies to these
            // objects.
            otherIds = Service.ReorderObjectsDueToTheirDepends(otherIds);
            foreach (var id in otherIds)
            {
                // If an array feature is itself among the objects being suppressed, its pending
                // element entries are dropped. The feature is then suppressed as a whole, and its
                // individual elements are not touched.
                if (arrayFeatureDict.ContainsKey(id))
                    arrayFeatureDict.Remove(id);

                // Only ids that resolve to a HistoryItem are suppressed; any other object is
                // silently ignored.
                var hItem = id.GetObjectOfType<HistoryItem>();
                if (hItem != null)
                    hItem.Suppress();
            }

            // Constraints are handled after the objects. A constraint is suppressed only if none
            // of its first, second or third referenced objects is in the list just suppressed;
            // otherwise it is left as it is.
            foreach (var id in constraintIds)
            {
                var constraint = id.GetObjectOfType<Mc3dConstraint>();
                if (constraint == null)
                    continue;

                if (!otherIds.Contains(constraint.FirstObjectId) &&
                    !otherIds.Contains(constraint.SecondObjectId) &&
                    !otherIds.Contains(constraint.ThirdObjectId))
                {
                    constraint.Suppressed = true;
                }
            }

            // Array elements come last. Elements already suppressed are skipped, and a feature
            // that cannot be resolved is skipped entirely.
            foreach (var pair in arrayFeatureDict)
            {
                var af = pair.Key.GetObjectOfType<ArrayFeature>();
                if (af != null)
                {
                    foreach (var index in pair.Value)
                    {
                        if (!af.IsElementSuppressed(index))
                            af.SuppressElement(index);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Представляет команду (@ref Pelvira.Mc3D.GUI.Mc3dHistory.TreeItemCommandBase), которая отменяет 
    /// подавление объекта.
    /// </summary>
    public class UnsuppressCommand : SuppressUnsuppressCommandBase
    {
        /// <summary>
        /// Экземпляр менеджера команд.
        /// </summary>
        public static readonly UnsuppressCommand Instance = new UnsuppressCommand();

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        private UnsuppressCommand()
        {
            // Unlike SuppressCommand, this command sets CanExecuteIfItemIsReadonly to true.
            Header = Resources.CommandHeader_Unsuppress;
            CanExecuteIfItemIsReadonly= true;
        }

        /// <summary>
        /// Определяет, поддерживается ли команда для конкретного элемента дерева.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // This mirrors SuppressCommand.SupportedByItem with the condition inverted: each item
            // type is offered the command only while it is suppressed. Non-first occurrences and
            // parametric solids with a parent follow the same rules as there.
            if (item is OccurrenceTreeItemViewModel)
            {
                OccurrenceTreeItemViewModel occItem = (OccurrenceTreeItemViewModel)item;
                return occItem.ObjectIsSuppressed && !occItem.IsFirst;
            }
            else if ((item is PlanarSketchTreeItemViewModel) || (item is FeatureTreeItemViewModel) ||
                (item is ConstraintTreeItemViewModel))
            {
                return ((ObjectTreeItemViewModel)item).ObjectIsSuppressed;
            }
            else if (item is ViewTreeItemViewModel)
            {
                return ((ViewTreeItemViewModel)item).ObjectIsSuppressed;
            }
            else if (item is SolidTreeItemViewModel)
            {
                var vIolid = ((ObjectTreeItemViewModel)item).ObjectId.GetObjectOfType<McParametricObject>();
                if ((vIolid != null) && !vIolid.DbEntity.ParentId.IsNull)
                    return ((ObjectTreeItemViewModel)item).ObjectIsSuppressed;
            }

            return base.SupportedByItem(item);
        }

        /// <summary>
        /// Разрешает или запрещает выполнение команды для конкретного элемента дерева.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // The item must be a suppressed VirtualObjectTreeItemViewModel, and
            // ObjectCanBeSafelyUnsuppressed must also hold.
            if (base.CanExecuteForItem(item))
            {
                VirtualObjectTreeItemViewModel hItem = item as VirtualObjectTreeItemViewModel;
                return (hItem != null) && hItem.ObjectIsSuppressed && hItem.ObjectCanBeSafelyUnsuppressed;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Выполняет команду для определенных элементов дерева.
        /// </summary>
        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // A null sequence changes nothing.
            if (items == null)
                return;

            // The sorting pass matches SuppressCommand.ExecuteForItems. Unlike there, array
            // entries are not removed when their feature is also among the selected objects.
            Dictionary<McObjectId, List<ArrayFeature.ElementIndex>> arrayFeatureDict =
                new Dictionary<McObjectId, List<ArrayFeature.ElementIndex>>();
            var constraintIds = new List<McObjectId>();
            var otherIds = new List<McObjectId>();
            foreach (var item in items)
            {
                if (item is OccurrenceTreeItemViewModel)
                {
                    var occItem = (OccurrenceTreeItemViewModel)item;
                    var af = occItem.GetArrayFeature();
                    if (af != null)
                    {
                        List<ArrayFeature.ElementIndex> indexList = null;
                        if (!arrayFeatureDict.TryGetValue(af.ID, out indexList))
                        {
                            indexList = new List<ArrayFeature.ElementIndex>();
                            arrayFeatureDict.Add(af.ID, indexList);
                        }

                        if (!indexList.Contains(occItem.Index))
                            indexList.Add(occItem.Index);
                    }
                }
                else if (item is ConstraintTreeItemViewModel)
                {
                    constraintIds.Add(((ConstraintTreeItemViewModel)item).ObjectId);
                }
                else if (item is ObjectTreeItemViewModel)
                {
                    var id = ((ObjectTreeItemViewModel)item).ObjectId;
                    if (!otherIds.Contains(id))
                        otherIds.Add(id);
                }
            }

            // The objects are reordered by their dependencies before anything is unsuppressed.
            otherIds = Service.ReorderObjectsDueToTheirDepends(otherIds);
            foreach (var id in otherIds)
            {
                // Unsuppress is called repeatedly while the item still reports IsSuppressed, but
                // only if CanBeSafelyUnsuppressed allows it. The loop stops at the first call that
                // returns false.
                var hItem = id.GetObjectOfType<HistoryItem>();
                if ((hItem != null) && hItem.CanBeSafelyUnsuppressed)
                {
                    while (hItem.IsSuppressed)
                    {
                        if (!hItem.Unsuppress())
                            break;
                    }
                }
            }

            // Constraints are restored only when they are suppressed and CanBeUnsuppressed holds.
            // Unlike suppression, the objects they reference are not checked.
            foreach (var id in constraintIds)
            {
                var constraint = id.GetObjectOfType<Mc3dConstraint>();
                if (constraint == null)
                    continue;

                if (constraint.Suppressed && constraint.CanBeUnsuppressed)
                    constraint.Suppressed = false;
            }

            // Elements are unsuppressed only in array features that are not themselves suppressed.
            // Because objects are handled first, a feature unsuppressed earlier in this call
            // already counts as unsuppressed here, provided that call took effect.
            foreach (var pair in arrayFeatureDict)
            {
                var af = pair.Key.GetObjectOfType<ArrayFeature>();
                if (af != null && !af.IsSuppressed)
                {
                    foreach (var index in pair.Value)
                    {
                        if (af.IsElementSuppressed(index))
                            af.UnsuppressElement(index);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Базовый класс для реализации таких команд, как @ref
    /// Pelvira::Mc3d::GUI::Mc3dHistory::HideCommand "HideCommand" и
    /// @ref Pelvira::Mc3d::GUI::Mc3dHistory::ShowCommand "ShowCommand".
    /// </summary>
    public abstract class HideShowCommandBase : CmdRequiredMenuCommandBase
    {
        /// <summary>
        /// Имя внутреннего непубличного свойства, которое хранит счетчик вхождений объекта.
        /// </summary>
        public const string HideCountPropertyName = "HideCount";

        /// <summary>
        /// Разрешает или запрещает выполнение команды для конкретного элемента дерева.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // Once the base class approves, sweep path items are accepted without further checks.
            // Object items must be unsuppressed and neither in edit state nor dependent on an
            // edited object. Everything else is refused.
            if (base.CanExecuteForItem(item))
            {
                if (item is SweepPathTreeItemViewModel)
                    return true;

                if (item is ObjectTreeItemViewModel)
                {
                    var objItem = (ObjectTreeItemViewModel)item;
                    return !objItem.ObjectIsSuppressed &&
                        !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(objItem.ObjectId);
                }
            }
            return false;
        }

        /// <summary>
        /// Скрывает или показывает указанный объект.
        /// </summary>
        protected void SetObjectVisibility(McObjectId objectId, bool visible)
        {
            // An id that does not resolve to an McDbEntity, or an entity with no custom
            // properties, is left unchanged and no tree items are refreshed.
            var entity = objectId.GetObjectOfType<McDbEntity>();
            if (entity == null)
                return;

            // Храним счетчик вхождений в свойстве объекта.
            var props = entity.CustomProperties;
            if (props == null)
                return;

            const string countPropName = HideCountPropertyName;
            // A value of -1 means no counter has been stored yet, which is the case for an object
            // never hidden through this code. The stored value is read back as an int.
            int count = (int)props.GetValueEx(countPropName, -1);

            if (visible)
            {
                // When there is no counter, a show request for a history item whose ID differs
                // from its HostSolidID is ignored. Every other object continues, gets a counter of
                // 0 and is made visible.
                if (count == -1)
                {
                    var hItem = entity.Cast<HistoryItem>();
                    if (hItem != null && hItem.ID != hItem.HostSolidID)
                        return;
                }

                // The counter is lowered by one but never below 0, and visibility returns only
                // when it reaches 0. Example: an object hidden twice has a count of 2; the first
                // show leaves it at 1 and hidden, and the second brings it to 0 and sets
                // Visibility to 1.0.
                count = count > 0 ? count - 1 : 0;
                props[countPropName] = count;

                if (count == 0)
                {
                    entity.Visibility = 1.0;
                    entity.Update();
                    // The refresh starts at the command's Tree and walks down through the
                    // subdocuments, so every tree item showing this object updates its state.
                    UpdateItemsForObjectId(Tree, objectId);
                }
            }
            else
            {
                // An object that is already invisible but has no positive counter is treated as
                // hidden once. A fresh visible object with count -1 is stored as 1. An
                // already-invisible object with count -1 becomes 1 and is then stored as 2, so it
                // needs two shows.
                if ((entity.Visibility == 0.0) && (count <= 0))
                    count = 1;
                entity.Visibility = 0.0;
                props[countPropName] = (count >= 0) ? (count + 1) : 1;
                entity.Update();
                UpdateItemsForObjectId(Tree, objectId);
            }
        }

        /// <summary>
        /// Скрывает или показывает содержимое детали.
        /// </summary>
        protected void SetPartVisibility(McObjectId partId, bool visible)
        {
            // The id must identify an Mc3dSolid and must resolve to one. Otherwise the call
            // returns without changing anything.
            if (!partId.IdentifiesObjectOfType<Mc3dSolid>())
                return;

            var part = partId.GetObjectOfType<Mc3dSolid>();
            if (part == null)
                return;

            // If the part's contents list is null, nothing is changed.
            var partContents = part.GetPartContents(true);
            if (partContents == null)
                return;

            // The part counts as flat only if it is an Mc3dAlienSolid with a non-null
            // HostSmFlattenFeature. Its DrawingView contents are then skipped.
            bool isFlatSolid = false;
            var prt = part as Mc3dAlienSolid;
            if (prt != null)
            {
                if (!prt.HostSmFlattenFeature.IsNull)
                    isFlatSolid = true;
            }

            // While a sketch is being edited, as reported by Service.GetActiveEditSketch,
            // ProjectionSketchEnt contents are left as they are.
            bool isInEditMode = Service.GetActiveEditSketch() != null;

            foreach (var id in partContents)
            {
                // Only history-item contents are changed. Each one goes through
                // SetObjectVisibility, so the hide counter rules apply to every content object
                // separately.
                if (id.IdentifiesObjectOfType<HistoryItem>())
                {
                    if (isFlatSolid && id.IdentifiesObjectOfType<DrawingView>())
                        continue;
                    if (isInEditMode && id.IdentifiesObjectOfType<ProjectionSketchEnt>())
                        continue;

                    SetObjectVisibility(id, visible);
                }
            }
        }

        /// <summary>
        /// Обновляет состояние элементов дерева после того как объект был скрыт или показан.
        /// </summary>
        protected void UpdateItemsForObjectId(DocumentTreeItemViewModel docItem, McObjectId objectId)
        {
            // The recursion ends at a null document item. It refreshes each item RecallObjectItems
            // returns for the id, then descends into every subdocument item.
            if (docItem == null)
                return;

            foreach (var item in docItem.RecallObjectItems(objectId))
                item.UpdateState();

            foreach (var subdocItem in docItem.GetSubdocumentItems())
                UpdateItemsForObjectId(subdocItem, objectId);
        }
    }

    /// <summary>
    /// Представляет команду (@ref Pelvira.Mc3D.GUI.Mc3dHistory.TreeItemCommandBase), которая скрывает объект.
    /// </summary>
    public class HideCommand : HideShowCommandBase
    {
        /// <summary>
        /// Экземпляр менеджера команд.
        /// </summary>
        public static readonly HideCommand Instance = new HideCommand();

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        private HideCommand()
        {
            // The header comes from the resources, and the enabled image is taken from the common
            // image set.
            Header = Resources.CommandHeader_Hide;
            EnabledImage = McImageService.GetCommonImage(20);
        }

        /// <summary>
        /// Определяет, поддерживается ли команда для конкретного элемента дерева.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // Three kinds of item are covered here: sweep paths, history items other than solids
            // and features, and block-reference document items. They are offered the command only
            // while visible and not flagged ObjectIsVisibleAlways. Other types get the base
            // class's answer.
            if ((item is SweepPathTreeItemViewModel) ||
                ((item is HistoryItemTreeItemViewModel) &&
                    !(item is SolidTreeItemViewModel) &&
                    !(item is FeatureTreeItemViewModel))
                || ((item is DocumentTreeItemViewModel) &&
                    ((DocumentTreeItemViewModel)item).ObjectIsBlockReference))
            {
                var objItem = (ObjectTreeItemViewModel)item;
                return !objItem.ObjectIsVisibleAlways && objItem.ObjectIsVisible;
            }
            else
            {
                return base.SupportedByItem(item);
            }
        }

        /// <summary>
        /// Выполняет команду для определенных элементов дерева.
        /// </summary>
        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // A null sequence hides nothing.
            if (items == null)
                return;

            // The selection is copied into a new list, so the removals below never touch the
            // caller's sequence.
            var nonPartItems = new List<TreeItemViewModel>(items.ToList());
            
            Dictionary<McObjectId, PartTreeItemViewModel> partsDict = new Dictionary<McObjectId, PartTreeItemViewModel>();
            // First pass: part items move from the list into a dictionary keyed by ObjectId, with
            // duplicates kept once. The i-- after RemoveAt makes the loop look next at the element
            // that just shifted into the freed slot.
            for (int i = 0; i < nonPartItems.Count; ++i)
            {
                PartTreeItemViewModel partItem = nonPartItems[i] as PartTreeItemViewModel;
                if (partItem == null)
                    continue;

                nonPartItems.RemoveAt(i--);

                if (!partsDict.ContainsKey(partItem.ObjectId))
                    partsDict.Add(partItem.ObjectId, partItem);
            }

            // Second pass: history items whose HostSolidID is one of the parts being hidden are
            // dropped. They are left to the part pass, which hides part contents through the same
            // counter and avoids a second increment.
            for (int i = 0; i < nonPartItems.Count; ++i)
            {
                var hItemVm = nonPartItems[i] as HistoryItemTreeItemViewModel;
                if (hItemVm == null)
                    continue;

                var hItem = hItemVm.GetObjectOfType<HistoryItem>();
                if ((hItem != null) && partsDict.ContainsKey(hItem.HostSolidID))
                    nonPartItems.RemoveAt(i--);
            }

            // Скрываем части.
            foreach (PartTreeItemViewModel partItem in partsDict.Values)
                SetPartVisibility(partItem.ObjectId, false);

            // A sweep path hides each of its geometry ids and then refreshes its own item, because
            // SetObjectVisibility refreshes only items tied to those geometry ids. Other object
            // items are hidden by their own ObjectId, and any remaining items are ignored.
            foreach (var item in nonPartItems)
            {
                if (item is SweepPathTreeItemViewModel)
                {
                    foreach (var id in ((SweepPathTreeItemViewModel)item).GeometryIds)
                        SetObjectVisibility(id, false);

                    item.UpdateState();
                }
                else if (item is ObjectTreeItemViewModel)
                {
                    SetObjectVisibility(((ObjectTreeItemViewModel)item).ObjectId, false);
                }
            }
        }
    }
}
