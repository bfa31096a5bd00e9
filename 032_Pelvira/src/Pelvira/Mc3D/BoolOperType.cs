/*
 * Join is 1, so Intersect is 2 and Cut is 3; Mc3dNone is 9001.
 */
using System.Runtime.CompilerServices;

namespace Pelvira.Mc3D
{
    public enum BoolOperType
    {
        Join = 1,
        Intersect,
        Cut
        , Mc3dNone = 9001 // names 012 uses
    }
}
