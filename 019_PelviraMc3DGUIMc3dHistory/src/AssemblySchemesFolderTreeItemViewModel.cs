/*
 * Shows the eAssemblyScheme animations known to the animation manager as children, and stays
 * hidden while it has none. Each update clears the children, asks the manager for every animation
 * handle, and keeps only handles whose type query succeeds and returns eAssemblyScheme. For each
 * kept handle it reuses the earlier child with the same AssemblySchemeHandle or creates a new one,
 * then refreshes that child's state and children. The context menu carries the assembly-scheme and
 * explosion-scheme creation commands.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pelvira.Animation3D;
using Pelvira;
using Pelvira.Wpf.ViewModels;
using System.Windows.Input;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class AssemblySchemesFolderTreeItemViewModel : FolderTreeItemViewModel 
    {
        #region Constructors
        public AssemblySchemesFolderTreeItemViewModel()
            : base(Resources.AsmSchemesFolderTreeItemName)
        {
            // Starts hidden. Items_PropertyChanged then sets IsVisible from the collection's
            // IsEmpty flag.
            IsVisible = false;
            ((INotifyPropertyChanged)Items).PropertyChanged += Items_PropertyChanged;
        }
        #endregion

        #region Protected methods
        protected override List<ICommand> CreateContextCommandsOverride()
        {
            List<ICommand> commands = new List<ICommand>();
            commands.Add( CreateAnimationCommand.CreateAssemblySchemeInstance );
            commands.Add(CreateAnimationCommand.CreateExplosionSchemeInstance);
            return commands;
        }
        
        protected override void UpdateChildrenOverride()
        {
            base.UpdateChildrenOverride();
            // The children are cleared before the manager is checked. A missing manager, or a
            // failed handle query, therefore leaves the folder empty rather than stale.
            List<IItemViewModel> oldChildren = Items.ToList();

            RemoveAllChildren();

            PeldeNorManager animationManager = GetAnimationManager();
            if (animationManager == null)
            {
                return;
            }

            List<long> handles = null;
            if (animationManager.GetAnimationDataHandles(out handles) != hresult.S_OK)
            {
                return;
            }

            foreach (long hAnimation in handles)
            {
                AnimationDataType animationType = 0;
                // A handle whose type cannot be read is skipped, as is any type other than
                // eAssemblyScheme.
                if (animationManager.GetAnimationType(hAnimation, out animationType) == hresult.S_OK)
                {
                    if (animationType != AnimationDataType.eAssemblyScheme)
                        continue;
                    // The cast relies on every earlier child being an
                    // AssemblySchemeTreeItemViewModel, since this method adds only those.
                    int index = oldChildren.FindIndex(
                        it => ((AssemblySchemeTreeItemViewModel)it).AssemblySchemeHandle == hAnimation);
                    
                    AssemblySchemeTreeItemViewModel newItem
                        = (index >= 0) ?
                        (AssemblySchemeTreeItemViewModel)oldChildren[index] : 
                        new AssemblySchemeTreeItemViewModel(hAnimation);                    
                    
                    if (index >= 0)
                    {
                        // The reused item is removed from the copy, so a handle listed twice gets
                        // a fresh item the second time.
                        oldChildren.RemoveAt(index);
                    }

                    if (Add(newItem))
                    {
                        newItem.UpdateState();
                        newItem.UpdateChildren();
                    }
                }
            }
        }
        #endregion

        #region Auxiliary methods
        private void Items_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEmpty")
            {
                IsVisible = !Items.IsEmpty;
            }
        }
        #endregion
    }
}
