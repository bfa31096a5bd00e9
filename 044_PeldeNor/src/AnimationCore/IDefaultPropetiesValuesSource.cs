/*
 * Supplies default property values and unchanged absolute transform matrices, each through an out
 * parameter with a bool result.
 */
using Pelvira;
using Pelvira.Geometry;

namespace PeldeNor.AnimationCore
{
    public interface IDefaultPropetiesValuesSource
    {
        bool Get_DefPropValue(ObjectPropertyID objPropID, out object defPropValue);
        bool Get_AbsTfmMatrix_WithoutChanges(long objectHandle, out Matrix3d absTfmMatrix);
    }
}
