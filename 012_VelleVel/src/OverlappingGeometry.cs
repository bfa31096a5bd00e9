using BelneNor;
using Pelvira;
using System;
using System.Collections.Generic;
using VelleVel.Extensions;
using System.Drawing;
using Pelvira.DatabaseServices;
using System.Linq;
using Pelvira.Geometry;
using Service = Pelvira.Mc3D.Service;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
  /// <summary>
  /// Класс обработки перекрывающихся элементов геометрии.
  /// </summary>
  public class OverlappingGeometry : IOverlappingGeometry, IDisposable
    {
    #region Поля

    /// <summary> Оболочка после изменений. </summary>
    private ParsingSolid m_newParsingSolid;

    /// <summary> C3D Оболочка до изменений. </summary>
    private ParsingSolid m_oldParsingSolid;

    /// <summary>
    /// Перекрывающиеся вершины. Ключ - vertex из <see cref="m_newParsingSolid"/>,
    /// значение - vertex из <see cref="m_oldParsingSolid"/>.
    /// </summary>
    private Dictionary<MbVertex, MbVertex> m_overlappingVertices =
    new Dictionary<MbVertex, MbVertex>();

    /// <summary>
    /// Перекрывающиеся плоскости. Ключ - плоскость из <see cref="m_newParsingSolid"/>,
    /// значение - плоскость из <see cref="m_oldParsingSolid"/>.
    /// </summary>
    private Dictionary<MbFace, MbFace> m_overlappingFaces = new Dictionary<MbFace, MbFace>();

    /// <summary>
    /// Перекрывающиеся ребра. Ключ - ребро из <see cref="m_newParsingSolid"/>,
    /// значение - ребро из <see cref="m_oldParsingSolid"/>.
    /// </summary>
    private Dictionary<MbCurveEdge, MbCurveEdge> m_overlappingEdges =
    new Dictionary<MbCurveEdge, MbCurveEdge>();

    #endregion

    #region Свойства

    /// <summary>
    /// Перекрывающиеся ребра. Ключ - ребро из <see cref="m_newParsingSolid"/>,
    /// значение - ребро из <see cref="m_oldParsingSolid"/>.
    /// </summary>
    public ICollection<MbCurveEdge> OverlappingEdges => m_overlappingEdges.Keys;

    /// <summary>
    /// Все не перекрывающиеся ребра.
    /// </summary>
    public IEnumerable<MbCurveEdge> NotOverlappingEdges =>
    m_newParsingSolid.Edges.Except(OverlappingEdges, new TopologyItemEqualityComparer<MbCurveEdge>());

    /// <summary>
    /// Перекрывающиеся плоскости. Ключ - плоскость из <see cref="m_newParsingSolid"/>,
    /// значение - плоскость из <see cref="m_oldParsingSolid"/>.
    /// </summary>
    public ICollection<MbFace> OverlappingFaces => m_overlappingFaces.Keys;

    /// <summary>
    /// Все не перекрывающиеся плоскости.
    /// </summary>
    public IEnumerable<MbFace> NotOverlappingFaces =>
    m_newParsingSolid.Faces.Except(OverlappingFaces, new TopologyItemEqualityComparer<MbFace>());

    /// <summary>
    /// Перекрывающиеся вершины. Ключ - вершина из <see cref="m_newParsingSolid"/>,
    /// значение - вершина из <see cref="m_oldParsingSolid"/>.
    /// </summary>
    public ICollection<MbVertex> OverlappingVertices => m_overlappingVertices.Keys;

    /// <summary>
    /// Все перекрывающиеся топологические элементы твердотельной модели.
    /// </summary>
    public IEnumerable<MbTopologyItem> OverlappingTopologyItems =>
    OverlappingEdges.Cast<MbTopologyItem>().Union(OverlappingFaces).Union(OverlappingVertices);

    /// <summary>
    /// Все не перекрывающиеся топологические элементы твердотельной модели.
    /// </summary>
    public IEnumerable<MbTopologyItem> NotOverlappingTopologyItems =>
    m_newParsingSolid.TopologyItems.Except(OverlappingTopologyItems, new TopologyItemEqualityComparer<MbTopologyItem>());

    /// <summary>
    /// Отладочный режим. Перекрывающииеся и нет элементы окрашиваются в разные цвета.
    /// </summary>
    public bool DebugMode { get; set; }
    #endregion

    /// <inheritdoc/>
    public void Dispose()
    {
      // Only references and map contents are released here; the object can be reused afterwards,
      // because CompareGeometry rebuilds both parsed solids and clears all three maps.
      m_newParsingSolid = null;
      m_oldParsingSolid = null;
      m_overlappingEdges.Clear();
      m_overlappingFaces.Clear();
      m_overlappingVertices.Clear();
    }

    /// <summary>
    /// Получить все edge перекрывающиеся с переданной кривой.
    /// </summary>
    /// <param name="curve">Кривая.</param>
    /// <returns>Перекрывающиеся с переданной кривой edge. Если кривая не перекрывается с ребрами модели,
    /// или модель не содержит edge, вернет пустую коллекцию.</returns>
    public IEnumerable<MbCurveEdge> GetEdgesOverlappingWithCurve(MbCurve3D curve)
    {
      // The curve's native pointer is turned into an API curve so that the same overlap test used
      // for EntityGeometry input can run on it.
      var curveFromCadworx = SmUtils.ToNativePtr(curve.MPtr);
      var geometry = (EntityGeometry)Pelvira.Geometry.Curve3d.From3dModelerCurve(curveFromCadworx);
      var overlappingEdges = GetEdgesOverlappingWithCurve(geometry);
      // An empty result only writes a warning and is still returned, so callers must handle an
      // empty collection themselves.
      if (!overlappingEdges.Any()) { Logger.LogWarning("Не найдены перекрывающиеся ребра с кривой."); }

      return overlappingEdges;
    }

    /// <summary>
    /// Получить все edge перекрывающиеся, или равные с переданной кривой.
    /// </summary>
    /// <param name="curveGeom">Геометрия кривой.</param>
    /// <returns>Перекрывающиеся с переданной кривой edge. Если кривая не перекрывается с ребрами модели,
    /// или модель не содержит edge, вернет пустую коллекцию.</returns>
    public IEnumerable<MbCurveEdge> GetEdgesOverlappingWithCurve(EntityGeometry curveGeom) =>
      FindEdgesOverlapWithCurve(curveGeom, m_newParsingSolid.LineEdges);

    /// <summary>
    /// Получить все edge равные с переданной кривой.
    /// </summary>
    /// <param name="curveGeom">Геометрия кривой.</param>
    /// <returns>Равные с переданной кривой edge. Если кривая не перекрывается с ребрами модели, равных ей edge,
    /// или модель не содержит edge, вернет пустую коллекцию.</returns>
    public IEnumerable<MbCurveEdge> GetEdgesEqualWithCurve(EntityGeometry curveGeom) =>
      FindEdgesEqualWithCurve(curveGeom, m_newParsingSolid.LineEdges);

    /// <summary>
    /// Поиск edge перекрывающихся с переданной кривой.
    /// </summary>
    /// <param name="curveGeom">Геометрия кривой.</param>
    /// <param name="edges">Список edge.</param>
    /// <returns>Перекрывающиеся с переданной кривой edge. Если кривая не перекрывается с edge,
    /// или нет edge, вернет пустую коллекцию.</returns>
    public static IEnumerable<MbCurveEdge> FindEdgesOverlapWithCurve(EntityGeometry curveGeom, 
      IEnumerable<MbCurveEdge> edges)
    {
      // A null curve or null edge list yields an empty sequence instead of throwing, because the
      // method is an iterator and this guard runs on first enumeration.
      if (curveGeom != null && edges != null)
      {
        foreach (var edge in edges)
        {
          var edgeGeom = edge.GetEntityGeometry();
          var status = curveGeom.CurvesOverlappingStatus(edgeGeom, Service.Tol3d);
              // An edge counts as overlapping for any status other than not overlapping, undefined
              // geometry or parallel, so equal, contained, partial and opposite-direction matches
              // are all returned.
              if (status != EntityGeometry.GeomOverlappingStatus.NotOverlapped &&
                  status != EntityGeometry.GeomOverlappingStatus.GeomOverlappingStatus_UndefinedGeometry &&
                  status != EntityGeometry.GeomOverlappingStatus.GeomOverlappingStatus_Parallel)
              {
              yield return edge;
            }
        }
      }
    }

    /// <summary>
    /// Поиск edge равных с переданной кривой.
    /// </summary>
    /// <param name="curveGeom">Геометрия кривой.</param>
    /// <param name="edges">Список edge.</param>
    /// <returns>Равные с переданной кривой edge. Если кривая не перекрывается с edge, равных ей edge,
    /// или нет edge, вернет пустую коллекцию.</returns>
    public static IEnumerable<MbCurveEdge> FindEdgesEqualWithCurve(EntityGeometry curveGeom, IEnumerable<MbCurveEdge> edges)
    {
      if (curveGeom != null && edges != null)
      {
        foreach (var edge in edges)
        {
          var edgeGeom = edge.GetEntityGeometry();
          var status = curveGeom.CurvesOverlappingStatus(edgeGeom, Service.Tol3d);
          // Only an exact Equals status qualifies here, so an edge that merely contains or
          // partially covers the curve is left out.
          if (status == EntityGeometry.GeomOverlappingStatus.Equal)
          {
            yield return edge;
          }
        }
      }
    }

    /// <summary>
    /// Получить все ID перекрывающиихся топологических элементов.
    /// </summary>
    /// <param name="parentID">ID родительского элемента.</param>
    /// <returns> Объекты RefKeyFEV.</returns>
    public IEnumerable<McObjectId> GetOverlapingFevIDs(McObjectId parentID)
    {
      foreach (var item in OverlappingTopologyItems)
      {
        // Each key of the three maps becomes one id, so GetOverlapingFevIDs returns nothing until
        // CompareGeometry has run.
        var itemRef = RefKeyFEV.FromNativeFEV(SmUtils.ToNativePtr(item.MPtr));
        yield return McObjectId.FromRefKey(parentID, itemRef);
      }
    }

    /// <summary>
    /// Сравнить геометирию старой и новой оболочки.
    /// </summary>
    /// <param name="newSolid">Геометрия модели 3d после создания элемента.</param>
    /// <param name="oldSolid">Геометрия исходной модели 3d.</param>
    public void CompareGeometry(MbSolid newSolid, MbSolid oldSolid)
    {
      // Both solids are parsed before anything else, because ClearColor and AddOverlappingVertices
      // read the parsed lists, not the raw solids.
      m_newParsingSolid = new ParsingSolid(newSolid);
      m_oldParsingSolid = new ParsingSolid(oldSolid);

      // Debug colours from an earlier comparison are reset first, so only this run's overlaps are
      // highlighted.
      if (DebugMode) { ClearColor(); }

      m_overlappingFaces.Clear();
      AddOverlapFaces(newSolid, oldSolid);

      // Edges are found only on face pairs, so the face map must be filled before AddOverlapEdge
      // runs.
      m_overlappingEdges.Clear();
      AddOverlapEdge(m_overlappingFaces);

      m_overlappingVertices.Clear();
      AddOverlappingVertices();
    }

    /// <summary>
    /// Добавить перекрывающиеся плоскости.
    /// </summary>
    /// <param name="newSolid">Новая оболочка.</param>
    /// <param name="oldSolid">Старая оболочка.</param>
    private void AddOverlapFaces(MbSolid newSolid, MbSolid oldSolid)
    {
      // With either solid null the face map stays empty, and then no edges are found either,
      // because edges are searched only on face pairs.
      if (newSolid == null || oldSolid == null) { return; }
      var vector = new TelvoVel.SizeTSizeT_StdPair_StdVector();
      // Each pair in the vector holds a face index in the old shell as first and in the new shell
      // as second, matching the argument order oldSolid.shell, newSolid.shell.
      CheckGeometryFunctions.FindOverlappingSimilarFaces(oldSolid.shell, newSolid.shell, true, vector);

      foreach (var tup in vector)
      {
        var oldFace = oldSolid.GetFace((uint)tup.first);
        var newFace = newSolid.GetFace((uint)tup.second);

        // Dictionary.Add throws if the same new face comes back in two pairs.
        m_overlappingFaces.Add(newFace, oldFace);
        if (DebugMode) { SetColor(newFace, Color.Yellow); }
      }
    }

    /// <summary>
    /// Добавить перекрывающиеся ребра.
    /// </summary>
    /// <param name="pairsFace">Пары перекрывающихся плоскостей.</param>
    private void  AddOverlapEdge(Dictionary<MbFace, MbFace> pairsFace)
    {
      foreach (var pair in pairsFace)
      {
        ICollection<MbCurveEdge> oldEdges = new List<MbCurveEdge>();
        pair.Value.GetEdges(oldEdges);

        ICollection<MbCurveEdge> newEdges = new List<MbCurveEdge>();
        pair.Key.GetEdges(newEdges);

        foreach (var oldEdge in oldEdges)
        {
          var oldEdgeGeom = oldEdge.GetEntityGeometry();
          foreach (var newEdge in newEdges)
          {
            var newEdgeGeom = newEdge.GetEntityGeometry();

            var overlapStatus = oldEdgeGeom.CurvesOverlappingStatus(newEdgeGeom, Service.Tol3d);

            // setColor records whether the status is one of the accepted overlap kinds; it decides
            // whether the edge is stored, not only whether it is painted.
            var setColor = false;
            switch (overlapStatus)
            {
              case EntityGeometry.GeomOverlappingStatus.Equal:
                SetColor(newEdge, Color.Red);
                setColor = true;
                break;
              case EntityGeometry.GeomOverlappingStatus.Inside:
              case EntityGeometry.GeomOverlappingStatus.GeomOverlappingStatus_AFully_ContainsB:
                SetColor(newEdge, Color.Cyan);
                setColor = true;
                break;
              case EntityGeometry.GeomOverlappingStatus.OverlappedReversed:
              case EntityGeometry.GeomOverlappingStatus.GeomOverlappingStatus_PartialOverlapping:
                SetColor(newEdge, Color.Blue);
                setColor = true;
                break;
            }

            // A new edge may border several overlapping faces, so membership is checked by native
            // pointer to store it only once, paired with the first old edge that matched.
            var anyCheck = m_overlappingEdges.Keys.Any(x => x.EqualsPtr(newEdge));
            if (!anyCheck)
            {
              if (setColor)
              { m_overlappingEdges.Add(newEdge, oldEdge); }
            }
          }
        }        
      }
    }

    /// <summary>
    /// Изменить цвет примитива.
    /// </summary>
    /// <param name="item">Топологический элемент твердотельной модели.</param>
    /// <param name="color">Color.</param>
    private void SetColor(MbTopologyItem item, Color color)
    {
      // Colouring happens only in debug mode, so AddOverlapEdge can call this unconditionally.
      if (DebugMode)
      {
        var ptr = SmUtils.ToNativePtr(item.MPtr);
        Service.SetNativeFEVColor(ptr, color);
      }
    }

    /// <summary>
    /// Добавить перекрывающиеся вершины.
    /// </summary>
    private void AddOverlappingVertices()
    {
      foreach (var newVertex in m_newParsingSolid.Vertices)
      {
        foreach (var oldVertex in m_oldParsingSolid.Vertices)
        {
          // Vertices are paired only when both wrappers point to the same native object; a
          // coincident but distinct vertex is not counted.
          if (oldVertex.EqualsPtr(newVertex))
          {
            // This loop compares every new vertex with every old vertex, so the cost grows with
            // the product of the two counts.
            m_overlappingVertices.Add(newVertex, oldVertex);
          }
        }
      }
    }
    /// <summary>
    /// Очистить цвет примитивов.
    /// </summary>
    private void ClearColor()
    {
      // Faces are reset to light grey and edges to white before the comparison colours them.
      foreach (var item in m_newParsingSolid.Faces)
      { Service.SetNativeFEVColor(SmUtils.ToNativePtr(item.MPtr), Color.LightGray); }
      foreach (var item in m_newParsingSolid.Edges)
      { Service.SetNativeFEVColor(SmUtils.ToNativePtr(item.MPtr), Color.White); }
    }

    /// <summary>
    /// Класс парсинга топологических элементов.
    /// </summary>
    private class ParsingSolid
    {
      #region Поля

      private readonly MbSolid m_solid;

      private ICollection<MbCurveEdge> m_edges = new List<MbCurveEdge>();
      private ICollection<MbFace> m_faces = new List<MbFace>();
      private ICollection<MbVertex> m_vertices = new List<MbVertex>();
      private ICollection<MbTopologyItem> m_topologyItems = new List<MbTopologyItem>();

      private readonly List<MbCurveEdge> m_line = new List<MbCurveEdge>();
      private readonly List<MbCurveEdge> m_arc = new List<MbCurveEdge>();
      #endregion

      #region Свойства

      /// <summary>
      /// Все топологические элементы 3d модели.
      /// </summary>
      public IEnumerable<MbTopologyItem> TopologyItems => m_topologyItems;

      /// <summary>
      /// Вершины.
      /// </summary>
      public List<MbVertex> Vertices => m_vertices.ToList();

      /// <summary>
      /// Ребра - линии.
      /// </summary>
      public List<MbCurveEdge> LineEdges => m_line;

      /// <summary>
      /// Ребра - дуги.
      /// </summary>
      public List<MbCurveEdge> ArcEdges => m_arc;

      /// <summary>
      /// Ребра.
      /// </summary>
      public List<MbCurveEdge> Edges => m_edges.ToList();

      /// <summary>
      /// Плоскости.
      /// </summary>
      public List<MbFace> Faces => m_faces.ToList();

      #endregion

      #region Конструкторы

      public ParsingSolid(MbSolid solid)
      {
        m_solid = solid;

        // Edges must be collected before SortEdges splits them into lines and arcs.
        GetTopologyElements();
        SortEdges();
      }

      #endregion

      /// <summary>
      /// Получить все топологические элементы оболочки.
      /// </summary>
      private void GetTopologyElements()
      {
        // With a null solid every list stays empty, so all queries return empty collections.
        if (m_solid == null) { return; }
        m_solid.GetEdges(m_edges);
        m_solid.GetFaces(m_faces);
        m_solid.GetVertices(m_vertices);
        m_solid.GetItems(m_topologyItems);
      }

      /// <summary>
      /// Отсортировать ребра на линии и дуги.
      /// </summary>
      private void SortEdges()
      {
        foreach (var edge in m_edges)
        {
          // Any curve that is not straight goes into the arc list, including splines.
          if (edge.curve.IsStraight()) { m_line.Add(edge); }
          else { m_arc.Add(edge); }
        }
      }
    }
  }

  internal class TopologyItemEqualityComparer<T> : IEqualityComparer<T> where T : MbTopologyItem
  {
    public bool Equals(T x, T y)
    {
      // Equality here means the same native object, not matching geometry.
      return x.EqualsPtr(y);
    }

    public int GetHashCode(T obj)
    {
      // The hash uses the native pointer, consistent with Equals via EqualsPtr, so Except and
      // Union match items by native identity.
      return SmUtils.ToNativePtr(obj.MPtr).GetHashCode();
    }
  }
}
