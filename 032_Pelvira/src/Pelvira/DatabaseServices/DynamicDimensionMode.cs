/*
 * Bit flags for dynamic dimension state; Normal is 0 and each other member takes one bit from 1 to
 * 32, so Active|Editable is 18.
 */
using Pelvira;
using Pelvira.CustomObjectBase;
using Pelvira.DataServices.Csi.Algorithms;
using Pelvira.Geometry;
using System;
using System.CodeDom.Compiler;
using Pelvira.Drawing;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.DatabaseServices
{
    [Flags]
    public enum DynamicDimensionMode
    {
        Normal = 0,
        Constraint = 1,
        Active = 2,
        Invisible = 4,
        Highlighted = 8,
        Editable = 16,
        AlignCamera = 32,
    }
}
