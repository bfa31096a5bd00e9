using BelneNor;
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Geometry;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Геометрия кривых и граней удаленного тела, пересекающихся с геометрией другого тела
    /// </summary>
    public interface IOverlappingGeometry : IDisposable
    {
        /// <summary>
        /// Пересекающиеся с телом кривые
        /// </summary>
        ICollection<MbCurveEdge> OverlappingEdges { get; }

        /// <summary>
        /// Непересекающиеся с телом кривые
        /// </summary>
        IEnumerable<MbCurveEdge> NotOverlappingEdges { get; }

        /// <summary>
        /// Пересекающиеся с телом грани 
        /// </summary>
        ICollection<MbFace> OverlappingFaces { get; }

        /// <summary>
        /// Непересекающиеся с телом грани 
        /// </summary>
        IEnumerable<MbFace> NotOverlappingFaces { get; }

        /// <summary>
        /// Все Пересекающиеся с телом топологические объкты
        /// </summary>
        IEnumerable<MbTopologyItem> OverlappingTopologyItems { get; }

        /// <summary>
        /// Все непересекающиеся с телом топологические объкты
        /// </summary>
        IEnumerable<MbTopologyItem> NotOverlappingTopologyItems { get; }

        /// <summary>
        /// Пересекающиеся с телом вершины 
        /// </summary>
        ICollection<MbVertex> OverlappingVertices { get; }

        /// <summary>
        /// Сравнить геометрию двух тел. Гомеометрию недостающего тела заносить в коллекции Overlapping
        /// </summary>
        /// <param name="mainSolid">тело, относительно которого ведем сравнение</param>
        /// <param name="otherSolid">тело у которого необходимо сравнить геометрии</param>
        void CompareGeometry(MbSolid mainSolid, MbSolid otherSolid);

        /// <summary>
        /// Получить кривые данного тела, которые пересекаются с данной кривой
        /// </summary>
        IEnumerable<MbCurveEdge> GetEdgesOverlappingWithCurve(EntityGeometry curveGeom);

        /// <summary>
        /// Получить кривые данного тела, которые равны данной кривой (то есть пересекаются и начинаются в одной точке)
        /// </summary>
        IEnumerable<MbCurveEdge> GetEdgesEqualWithCurve(EntityGeometry curveGeom);

        /// <summary>
        /// Получить кривые данного тела, которые пересекаются с данной кривой
        /// </summary>
        IEnumerable<MbCurveEdge> GetEdgesOverlappingWithCurve(MbCurve3D curve);
        /// <summary>
        /// Returns ids of overlapping feature objects under the given parent.
        /// </summary>
        IEnumerable<McObjectId> GetOverlapingFevIDs(McObjectId parentID);
    }
}
