/*
 * Shows a status bar separator in the tree as a fixed dashed label with the separator hint text;
 * the base class keeps the model and the parent.
 */
using VelveNix.Models.Statusbar;
using VelveNix.Properties;
using VelveNix.ViewModels.General;

namespace VelveNix.ViewModels.Statusbar
{
    class StatusbarSeparatorViewModel : StatusbarItemBaseViewModel
    {
        public StatusbarSeparatorViewModel(StatusbarSeparator separator, TreeItemViewModel parent)
            : base(separator, parent)
        {
        }

        public override string ItemName => "-----";

        public override string Hint => Resources.Hint_Separator;
    }
}
