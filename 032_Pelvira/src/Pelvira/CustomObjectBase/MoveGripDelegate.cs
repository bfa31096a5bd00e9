/*
 * Signature of a callback that shifts an object's given grips by one offset vector.
 */
using Pelvira.Geometry;
using System.Collections.Generic;

namespace Pelvira.CustomObjectBase
{
    public delegate void MoveGripsDelegate(object obj, List<McBaseGrip> grips, Vector3d offset);
}
