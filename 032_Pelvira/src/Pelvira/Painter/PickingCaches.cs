/*
 * Lists picking cache kinds, numbered implicitly from Undefined at 0 to Detailed at 3.
 */
namespace Pelvira.Painter
{
    using System.Runtime.CompilerServices;

    public enum PickingCaches
    {
#pragma warning disable CS1591
        Undefined = 0,
        Component,
        L21,
        Detailed,
#pragma warning restore CS1591
    }

}
