/*
 * Moves a chosen object so that it comes after the clicked tree item. Callers first assign
 * ItemToSet, which is held through a weak reference, and then the menu asks about the target item.
 * CanExecuteForItem and ExecuteForItem branch on the type of ItemToSet. A document node that is a
 * block reference goes through the McBlockRef helpers. A history item goes through the HistoryItem
 * helpers at assembly level. Any other case returns false or does nothing. After a successful
 * move, the parent node's children are rebuilt so the tree shows the new order.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Команда подготовки сборки. Устанавливает порядок объекта во входящей сборке и объектов в истории детали.
    /// </summary>
    [SuppressMessage("Maintainability", "CA1724:Type names should not match namespaces", Justification = "Namespace documentation not needed")]
    public class SetAssemblyOrderAfterCommand : CmdRequiredMenuCommandBase
    {
        /// <summary>
        /// Объект, для которого устанавливается порядок.
        /// </summary>
        private readonly WeakReference _itemToSet = new WeakReference(null);

        private SetAssemblyOrderAfterCommand()
        {
        }

        /// <summary>
        /// Объект, для которого устанавливается порядок.
        /// </summary>
        public ObjectTreeItemViewModel ItemToSet
        {
            // Target is null if nothing was set or the object has been collected; casting null
            // gives null.
            get => (ObjectTreeItemViewModel)_itemToSet.Target;
            // Any other type, or null, clears the reference, so the switches below only ever see
            // these two types or null.
            set => _itemToSet.Target = value is DocumentTreeItemViewModel /* object in assembly level */
                || value is HistoryItemTreeItemViewModel /* object in part level */ ? value : null;
        }

        /// <summary>
        /// Команда реализиована как универсальная (ItemToSet.{Set}AsmOrderAfter(item)).
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel itemToBeAfter)
            => itemToBeAfter is null || itemToBeAfter is ObjectTreeItemViewModel && itemToBeAfter.Parent is TreeViewModel;

        /// <inheritdoc/>
        protected override bool CanExecuteForItem(TreeItemViewModel itemToBeAfter)
        {
            // Checks support again, because the target may be null or a non-object node.
            if (SupportedByItem(itemToBeAfter) == false) return false;
            // A null target becomes McObjectId.Null and is passed on as the id to order after.
            var objectAfter = itemToBeAfter is ObjectTreeItemViewModel item ? item.ObjectId : McObjectId.Null;
            switch (ItemToSet)
            {
                case DocumentTreeItemViewModel document:
                    // A document that is not a block reference falls through to false.
                    if (document.ObjectIsBlockReference)
                    {
                        var blockRef = document.GetObjectOfType<DatabaseServices.StandardObjects.McBlockRef>();
                        if (blockRef != null)
                            return blockRef.CanPutAfter(objectAfter);
                    }
                    break;
                case HistoryItemTreeItemViewModel history:
                    var historyItem = history.GetObjectOfType<HistoryItem>();
                    if (historyItem != null)
                        return historyItem.CanPutAfter(objectAfter, assemblyLevel: true);
                    break;
            }
            return false;
        }

        /// <inheritdoc/>
        protected override void ExecuteForItem(TreeItemViewModel itemToBeAfter)
        {
            if (SupportedByItem(itemToBeAfter) == false) return;
            var objectAfter = itemToBeAfter is ObjectTreeItemViewModel item ? item.ObjectId : McObjectId.Null;
            // Stays false when ItemToSet is null or of another type, or when the check or the move
            // fails; in those cases no refresh happens.
            bool doPut = false;
            // Read once, so the switch and the final refresh use the same object even if the weak
            // reference is cleared in between.
            var itemToSet = ItemToSet;
            switch (itemToSet)
            {
                case DocumentTreeItemViewModel document:
                    if (document.ObjectIsBlockReference)
                    {
                        var blockRef = document.GetObjectOfType<DatabaseServices.StandardObjects.McBlockRef>();
                        if (blockRef != null && blockRef.CanPutAfter(objectAfter))
                            doPut = blockRef.PutAfter(objectAfter);
                    }
                    break;
                case HistoryItemTreeItemViewModel history:
                    var historyItem = history.GetObjectOfType<HistoryItem>();
                    if (historyItem != null && historyItem.CanPutAfter(objectAfter, assemblyLevel: true))
                        doPut = historyItem.PutAfter(objectAfter, assemblyLevel: true);
                    break;
            }
            if (doPut)
                itemToSet.Parent?.UpdateChildren();
        }

        /// <summary>
        /// Команда для установки порядка объектов.
        /// </summary>
        public static readonly SetAssemblyOrderAfterCommand Instance
            = new SetAssemblyOrderAfterCommand();
    }
}
