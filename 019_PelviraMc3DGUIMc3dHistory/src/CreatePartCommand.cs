/*
 * Shared instance of the part-or-assembly creation command; the shared creation code maps this
 * type to a part document, and it supplies its own header and failure message.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  public class CreatePartCommand : CreatePartOrAssemblyCommand
  {
    #region Singleton pattern

    public static readonly CreatePartCommand Instance = new CreatePartCommand();

    private CreatePartCommand() : base()
    {
      Header = Resources.CommandHeader_CreatePart;
    }

    #endregion Singleton pattern

    protected override string ErrorMessage
    {
      get { return Resources.Message_UnableToCreatePart; }
    }
  }
}
