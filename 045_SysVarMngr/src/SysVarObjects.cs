/*
 * Holds one shared Variables collection, built once when the type initializes.
 */
namespace SysVarMngr;

public sealed class SysVarObjects
{
    public static Variables Variables
    {
        get { return variables; }
    }

    public SysVarObjects()
    {
    }

    private static Variables variables = new Variables();
}
