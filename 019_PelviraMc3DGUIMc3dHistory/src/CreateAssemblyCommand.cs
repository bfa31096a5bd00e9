/*
 * Shared instance of the part-or-assembly creation command; the shared creation code maps this
 * type to an assembly document, and it supplies its own header and failure message.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  public class CreateAssemblyCommand : CreatePartOrAssemblyCommand
  {
    #region Singleton pattern

    public static readonly CreateAssemblyCommand Instance = new CreateAssemblyCommand();

    private CreateAssemblyCommand() : base ()
    {
      Header = Resources.CommandHeader_CreateAssembly;
    }

    #endregion Singleton pattern

    protected override string ErrorMessage
    {
      get { return Resources.Message_UnableToCreateAssembly; }
    }
  }
}
