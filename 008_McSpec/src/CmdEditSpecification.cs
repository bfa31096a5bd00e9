/*
 * Command that runs eCmdEditSpec through SpecRoot.ExecuteCommand with the object id of the
 * selected assembly unit. It is enabled only when the selection in a SpecProjectManager_ViewModel
 * is a SpecAssemblyUnitViewModel.
 */
using System.Security;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;
using McSpec.ViewModels;

namespace McSpec
{
    /// <summary>
    /// редактировать спецификацию
    /// </summary>
    public class CmdEditSpecification : CommandItem
    {
        public CmdEditSpecification() : base(Strings.EditSpec, 235)
        {
        }

        /// <summary>
        /// Unlike the record commands, this makes no performance-node or IsSupported check.
        /// </summary>
        override public bool CanExecute(object parameter)
        {
            var specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return false;

            if (specProjMnVM.SelectedItem as SpecAssemblyUnitViewModel == null)
                return false;

            return true;
        }
        override public void Execute(object parameter)
        {
            var specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return;

            var item = specProjMnVM.SelectedItem as SpecAssemblyUnitViewModel;
            if (item == null)
                return;
            SpecRoot.ExecuteCommand(eSpecCommand.eCmdEditSpec, item.SpecObjID);
        }
    };
}
