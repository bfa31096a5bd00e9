/*
 * Command that writes a new value expression into a constraint shown in the tree. The caller sets
 * ItemToSetValue and NewValueExpression first. Execution is allowed only when that item is set and
 * not read-only. The item is cleared afterwards whether or not the constraint object was found.
 */
using System.Collections.Generic;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class SetConstraintValueCommand : CmdRequiredMenuCommandBase
    {
        public ConstraintTreeItemViewModel ItemToSetValue { get; set; }
        public string NewValueExpression { get; set; }

        public static readonly SetConstraintValueCommand Instance = new SetConstraintValueCommand();

        private SetConstraintValueCommand()
        { }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // Supports exactly constraint items; the base check is not consulted.
            return item is ConstraintTreeItemViewModel;
        }

        protected override bool CanExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // Depends only on the stored item, not on the passed items.
            return ItemToSetValue is not null && !ItemToSetValue.IsReadOnly;
        }

        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            if (ItemToSetValue is null || ItemToSetValue.IsReadOnly)
                return;

            Mc3dConstraint ctr = ItemToSetValue.GetObjectOfType<Mc3dConstraint>();
            if (ctr is not null)
            {
                // The expression is assigned as given, including null.
                ctr.Expression = NewValueExpression;
            }

            // Reset item.
            ItemToSetValue = null;
        }
    }
}
