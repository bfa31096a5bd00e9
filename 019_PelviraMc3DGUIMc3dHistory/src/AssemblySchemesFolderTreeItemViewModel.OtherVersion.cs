/*
 * A folder listing the assembly schemes known to the animation manager, kept hidden while it has
 * no children. UpdateChildrenOverride walks every animation data handle, keeps only those typed
 * AssemblyScheme, reuses existing scheme items matched by handle and creates the rest. Each added
 * item then has its state and children refreshed. Visibility follows the IsEmpty change
 * notifications of Items.
 */
using Pelvira;
using Pelvira.Animation3D;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// View model for a folder containing assembly schemes.
    /// </summary>
    public class AssemblySchemesFolderTreeItemViewModel : FolderTreeItemViewModel
    {
        public AssemblySchemesFolderTreeItemViewModel() : base(Resources.AsmSchemesFolderTreeItemName)
        {
            // Starts hidden; Items_PropertyChanged shows the folder once the first child arrives.
            IsVisible = false;
            Items.PropertyChanged += new PropertyChangedEventHandler(Items_PropertyChanged);
        }

        protected override List<ICommand> CreateContextCommandsOverride()
        {
            List<ICommand> commands = new List<ICommand>();
            // The context menu offers creating an assembly scheme or an explosion scheme.
            commands.Add(CreateAnimationCommand.CreateAssemblySchemeInstance);
            commands.Add(CreateAnimationCommand.CreateExplosionSchemeInstance);
            return commands;
        }

        protected override void UpdateChildrenOverride()
        {
            base.UpdateChildrenOverride();

            // The children are cleared before the manager is queried. If the manager or the handle
            // list is unavailable, the folder ends up empty instead of keeping stale items.
            List<IItemViewModel> items = Items.ToList();
            RemoveAllChildren();

            PeldeNorManager animManager = GetAnimationManager();
            if (animManager == null)
                return;

            List<long> animHandles = null;
            if (animManager.GetAnimationDataHandles(ref animHandles) != hresult.Successful)
                return;

            foreach (var hAnimation in animHandles)
            {
                AnimationDataType animType = AnimationDataType.AnimationUnknown;
                // Handles whose type cannot be read are skipped along with every
                // non-assembly-scheme type.
                if (animManager.GetAnimationType(hAnimation, ref animType) != hresult.Successful || animType != AnimationDataType.AssemblyScheme)
                    continue;

                AssemblySchemeTreeItemViewModel item = null;

                // The cast requires every existing child to be an AssemblySchemeTreeItemViewModel.
                // Removing the match from the copy means a repeated handle gets a new item.
                int index = items.FindIndex(it => ((AssemblySchemeTreeItemViewModel)it).AssemblySchemeHandle == hAnimation);
                if (index >= 0)
                {
                    item = (AssemblySchemeTreeItemViewModel)items[index];
                    items.RemoveAt(index);
                }
                else
                    item = new AssemblySchemeTreeItemViewModel(hAnimation);

                if (Add(item))
                {
                    item.UpdateState();
                    item.UpdateChildren();
                }
            }
        }

        /// <summary>
        /// Reacts only to IsEmpty changes, so the folder is shown exactly while it has at least one
        /// child.
        /// </summary>
        private void Items_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Items.IsEmpty))
            {
                IsVisible = !Items.IsEmpty;
            }
        }
    }
}
