/*
 * Two shared instances of a tree context-menu command create an assembly or explosion animation
 * scheme for an assembly-schemes folder item. The constructor picks the menu header from the
 * scheme kind. CanExecuteForItem accepts only folder items and refuses while an object-manager
 * command is running. ExecuteForItem asks the item's animation manager to create the scheme and
 * then opens it in the editor, writing a debug message and stopping if either step fails.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  /// <summary>
  /// Создание анимации.
  /// </summary>
  public class CreateAnimationCommand : CmdRequiredMenuCommandBase
  {
    private enum AnimationType
    {
      AssemblyScheme,
      ExplosionScheme
    }

    #region Singleton pattern

    public static readonly CreateAnimationCommand CreateAssemblySchemeInstance = new CreateAnimationCommand(AnimationType.AssemblyScheme);
    public static readonly CreateAnimationCommand CreateExplosionSchemeInstance = new CreateAnimationCommand(AnimationType.ExplosionScheme);

    #endregion

    private AnimationType _animationType;

		CreateAnimationCommand(AnimationType animationType)
    {
      _animationType = animationType;

			switch (animationType)
			{
				case AnimationType.AssemblyScheme: Header = Resources.CommandHeader_CreateAssemblyScheme; break;
				case AnimationType.ExplosionScheme: Header = Resources.CommandHeader_CreateExplosionScheme; break;
			}
    }

		protected override bool CanExecuteForItem(TreeItemViewModel item)
		{
			if (DatabaseServices.McObjectManager.IsInCommand)
				return false;

      return item is AssemblySchemesFolderTreeItemViewModel;
		}

    protected override void ExecuteForItem(TreeItemViewModel item)
    {
      if (!(item is AssemblySchemesFolderTreeItemViewModel))
        return;

      var animMgr = item.GetAnimationManager();
      if (animMgr == null)
        return;

      // The flag passed to CreateAssemblyScheme is true only for the explosion instance; the new
      // animation's id comes back through animationId and is needed by Edit below.
      var isExplosionSchema = (_animationType == AnimationType.ExplosionScheme);
      var animationId = 0L;
      if (animMgr.CreateAssemblyScheme(isExplosionSchema, out animationId).IsFailure())
      {
        AplicationServices.McContext.DebugOutputMessage("Unable to create animation.");
        return;
      }

			// Сразу же запускаем редактор для установки пройденного времени и скорости воспроизведения:
      if (animMgr.Edit(animationId).IsFailure())
      {
        AplicationServices.McContext.DebugOutputMessage("Unable to edit created animation.");
        return;
      }
    }
  }
}
