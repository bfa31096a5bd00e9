/*
 * View model for a toolbar separator. It shows a fixed dashed name and the resource hint for
 * separators.
 */
using VelveNix.Models.Toolbars;
using VelveNix.Properties;
using VelveNix.ViewModels.General;

namespace VelveNix.ViewModels.Toolbars
{
    internal class ToolbarSeparatorViewModel : ToolbarItemBaseViewModel
    {
        public ToolbarSeparatorViewModel(ToolbarSeparator separator, TreeItemViewModel parent)
            : base(separator, parent)
        {
        }

        public override string ItemName => "-----";

        public override string Hint => Resources.Hint_Separator;
    }
}
