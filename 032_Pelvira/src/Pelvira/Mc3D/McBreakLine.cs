using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Pelvira;
using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    /// <summary>
    /// The fixed Guid gives the interface a stable COM identity. Changing it breaks callers bound
    /// to the old value.
    /// </summary>
    [Guid("A081572D-F0A5-4B3D-8FB2-BB64A9B2CC5C")]
    public interface IDrawingViewBreak
    {
        /// <summary>
        /// TargetDrawingViewId points to the view being broken. The gap is the distance between the
        /// two break lines.
        /// </summary>
        McObjectId TargetDrawingViewId { get; set; }
        double GapBetweenLines { get; set; }
        /// <summary>
        /// This is an index into break styles, not an enum. The valid range is set outside this
        /// interface.
        /// </summary>
        int BreakTypeIndex { get; set; }

        /// <summary>
        /// Точки осечки.
        /// </summary>
        ICollection<Point3d> SetPoints { set; }

        /// <summary>
        /// Получить линии осечки на плоскости обозначаемого вида.
        /// </summary>
        /// <returns> Коллекция линий. </returns>
        ICollection<EntityGeometry> GetShiftedBreakLines();

        /// <summary>
        /// Трансформировать точки осечки.
        /// </summary>
        /// <param name="tfm">Матрица трансформации.</param>
        void TransformCuttingPoints(Matrix3d tfm);
    }


    /// <summary>
    /// Constraint support is read through this interface. Check CanBeConstrained before attaching
    /// constraints.
    /// </summary>
    public interface IMc3dConstraintApplicable
    {
        /// <summary>
        /// Может ли объект быть сопрягаемым.
        /// </summary>
        bool CanBeConstrained { get; }

        /// <summary>
        /// Returns the 3D constraints already attached to this object.
        /// </summary>
        List<Mc3dConstraint> GetAttached3dConstraints();
    }
}
