/*
 * Linear dimension kinds numbered 1–4; no member is 0, so an uninitialized field holds an unnamed
 * value.
 */
using Pelvira;
using Pelvira.CustomObjectBase;
using Pelvira.DataServices.Csi.Algorithms;
using Pelvira.Geometry;
using System.CodeDom.Compiler;
using Pelvira.Drawing;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.DatabaseServices
{
    public enum DynamicLinearDimensionType
    {
        Simple = 1,
        Horizontal = 2,
        Vertical = 3,
        Aligned = 4
    }
}
