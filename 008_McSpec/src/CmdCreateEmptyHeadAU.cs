/*
 * Command that asks SpecRoot to run eCmd_Create_EmptyHeadAU. It is enabled unless the parameter is
 * a SpecProjectManager_ViewModel whose selected item is a performance node.
 */
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;
using McSpec.ViewModels;

namespace McSpec
{
    /// <summary>
    /// создать сборочный узел
    /// </summary>
    public class CmdCreateEmptyHeadAU : CommandItem
    {
        public CmdCreateEmptyHeadAU() : base(Strings.CreateEmptyHeadAU)
        {
        }

        /// <summary>
        /// A parameter that is not a SpecProjectManager_ViewModel, or a null selection, leaves the
        /// command enabled.
        /// </summary>
        override public bool CanExecute(object parameter)
        {
            SpecProjectManager_ViewModel? specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM != null)
            {
                var item = specProjMnVM.SelectedItem;
                if (item != null && item.IsItPerformanceNode)
                    return false;
            }
            return true;
        }
        override public void Execute(object parameter)
        {
            SpecRoot.ExecuteCommand(eSpecCommand.eCmd_Create_EmptyHeadAU);
        }
    }
}
