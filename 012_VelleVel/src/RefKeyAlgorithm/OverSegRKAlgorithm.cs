using VelleVel.Extensions;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Алгоритм расстановки рефкеев для геометрии, образованной от перегиба листовой детали на внутренней стороне вокруг линии сгиба <see cref="BendLineRKAlgorithmBase.BendEdges"/>
    /// </summary>
    internal class OverSegRKAlgorithm : BendLineRKAlgorithmBase
    {
        /// <summary>
        /// Алгоритм расстановки рефкеев для геометрии, образованной от перегиба листовой детали на внутренней стороне вокруг линии сгиба <paramref name="bendEdges"/>
        /// </summary>
        /// <param name="solid">Твердое тело</param>
        /// <param name="bendEdges">Грани линии сгиба</param>
        /// <param name="notOverlappingGeometry">Геометрия, которая не пересекает геометрию в заготовленном состоянии</param>
        public OverSegRKAlgorithm(MbSolid solid, IEnumerable<MbCurveEdge> bendEdges, IEnumerable<MbTopologyItem> notOverlappingGeometry)
            : base(solid, bendEdges, notOverlappingGeometry)
        {
        }

        /// <summary>
        /// Начало работы алгоритма
        /// </summary>
        protected override void StartAlgorithm()
        {
            // Bend edges are taken in BendEdges order. Bend numbers are handed out in that order,
            // so keys are stable only if the order is stable.
            foreach (var bendEdge in BendEdges)
            {
                var faces = bendEdge.GetFaces();
                // Single throws unless exactly one adjacent face is a non-bend sheet face and
                // exactly one is a bend face.
                MbFace sheetFace = faces.Single(x => x.IsSheetFace() && !x.IsBendFace());
                MbFace bendFace = faces.Single(x => x.IsBendFace());

                // The flat sheet face is the anchor, and keys are placed on the bend face and the
                // items around it.
                AssignKeysAround(sheetFace, bendEdge, bendFace, faceNumber: 0);
            }

            // Runs after the bend loop, so the base step that tags non-overlapping geometry always
            // comes after key assignment.
            base.StartAlgorithm();
        }
    }
}
