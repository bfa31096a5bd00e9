using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VelleVel.Extensions;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Symbols;
using BelneNor;
using static VelleVel.SmUtils;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
	/// <summary>
	/// Keys faces, edges and vertices created by a sketch-profile hole, using contour point indices
	/// as the stable base.
	/// </summary>
	internal class HoleRKAlgorithm : RKAlgorithmBase
	{
		#region private class
		/// <summary>
		/// контурная кривая
		/// </summary>
		private class ContourCurveData
		{
			public ContourCurveData(Curve3d curve, long index)
			{
				m_curve = curve;
				m_index  = index;
			}

			/// <summary>
			/// кривая
			/// </summary>
			public Curve3d m_curve;

			/// <summary>
			/// индекс
			/// </summary>
			public long m_index;

			/// <summary>
			/// привязанные основные ребра.
			/// </summary>
			public List<MbCurveEdge> m_baseEdges = new List<MbCurveEdge>();
		}
		#endregion

		#region private fields
		/// <summary>
		/// плоскость эскиза
		/// </summary>
		Plane3d m_plane = null;
		/// <summary>
		/// профиль
		/// </summary>
		SketchProfile m_profile = null;
		/// <summary>
		/// список контурных кривых
		/// </summary>
		List<ContourCurveData> m_contourCurves = new List<ContourCurveData>();
		/// <summary>
		/// список контурных точек, сопоставленных контурным кривым
		/// <para>по этим точкам будут распределяться ключи</para>
		/// </summary>
		Dictionary<Point3d, long> m_contourPoints = new Dictionary<Point3d, long>();
		/// <summary>
		/// список объектов, которые будут ключеваться
		/// </summary>
		Dictionary<MbTopologyItem, RefKeyFEV> m_refKeyTopologyItems = new Dictionary<MbTopologyItem, RefKeyFEV>();
		/// <summary>
		/// список граней
		/// </summary>
		List<MbFace> m_allFaces = new List<MbFace>();
		/// <summary>
		/// список основных ребер и соответствующих им линий
		/// </summary>
		List<Tuple<MbCurveEdge, LineSeg3d>> m_edges = new List<Tuple<MbCurveEdge, LineSeg3d>>();
		/// <summary>
		/// список плоских граней и соответствующих им плоскостей
		/// </summary>
		List<Tuple<MbFace, Plane3d>> m_faces = new List<Tuple<MbFace, Plane3d>>();
		/// <summary>
		/// матрица перевода данных эскиза в координаты тела
		/// </summary>
		Matrix3d m_matrix;
		#endregion


		/// <summary>
		/// Reads the contours from the profile. A non-default matrix moves the sketch data into the
		/// solid's coordinates.
		/// </summary>
		public HoleRKAlgorithm(MbSolid newSolid, SketchProfile profile, Matrix3d matrix) : base(newSolid)
		{
			m_profile = profile;
			m_matrix = matrix;

			InitTopology(newSolid);
			InitialData();
			// Contour points are later matched to solid vertices by exact Point3d equality, so
			// they must be moved into solid space first. The dictionary is rebuilt because its
			// keys cannot be changed in place. If two points map to the same point, Add throws.
			TransformContourData(0);
		}

		private void TransformContourData(int firstCurve)
		{
			if (m_matrix == default) return;
			m_plane = m_plane.TransformBy(m_matrix) as Plane3d;
			for (int i = firstCurve; i < m_contourCurves.Count; i++)
			{
				m_contourCurves[i].m_curve = m_contourCurves[i].m_curve.TransformBy(m_matrix) as Curve3d;
			}
			var newContourPoints = new Dictionary<Point3d, long>();
			foreach (var pair in m_contourPoints)
			{
				var point = pair.Key.TransformBy(m_matrix);
				newContourPoints.Add(point, pair.Value);
			}
			m_contourPoints = newContourPoints;
		}

		private void InitialData()
		{
			if (m_profile == null) return;
			// A retry reads the points again, so the moved ones of the first read are dropped.
			m_contourPoints.Clear();
			this.m_plane = m_profile.Plane;
			var locations = m_profile.GetContours();
			if (locations == null) return;
			foreach (var contours in locations)
			{
				var polylines = contours.GetAllContours();
				foreach (var polyline in polylines)
				{
					//всем точкам присваиваем отдельный номер
					for (int i = 0; i < polyline.Vertices.Count; i++)
					{
						var point = polyline.Vertices[i].Point;
						// The first occurrence of a point wins, so a point shared by several
						// polylines keeps the persistent index from the first one.
						if (!this.m_contourPoints.ContainsKey(point))
						{
							var index = polyline.Vertices.GetVertexPersistentData((uint)i);
							this.m_contourPoints.Add(point, index);
						}
					}
					for (int i = 0; i < polyline.Segments.Count; i++)
					{
						// The curve takes the index of its start point. A segment start that is
						// not among the vertices throws KeyNotFoundException.
						var index = this.m_contourPoints[polyline.Segments[i].StartPoint];
						this.m_contourCurves.Add(new ContourCurveData(polyline.Segments[i], index));
					}
				}
			}
		}

		/// <summary>
		/// Конструктор. Используется только в случае создания ключей не для эскиза, а по контурам, когда есть какие
		/// то траблы с эскизом.
		/// </summary>
		/// <param name="newSolid"></param>
		/// <param name="profile"></param>
		/// <param name="contours"></param>
		/// <param name="points"></param>
		public HoleRKAlgorithm(MbSolid newSolid, SketchProfile profile, MbContour_RPArray contours, List<MbCartPoint> points) : base(newSolid)
		{
			m_plane = profile.Plane;
			var placement = profile.GetPlacementC3d();
			InitTopology(newSolid);
			// With no points or contours the lists stay empty, and distribution later fails.
			if (points == null || points.Count == 0 || contours == null || contours.Count() == 0) return;

			foreach (var point in points)
			{
				var newPoint = GetProjPoint(point, placement);
				// Points are numbered 1..N in list order. Two points projecting to the same 3D
				// point make Add throw.
				m_contourPoints.Add(newPoint, m_contourPoints.Count + 1);
			}
			foreach (var contour in contours)
			{
				List<MbCurve> segments = new List<MbCurve>();
				contour.GetSegments(segments);
				foreach (var segment in segments)
				{
					MbLineSegment line = segment as MbLineSegment;
					MbArc arc = segment as MbArc;
					if (line != null)
					{
						var start = GetProjPoint(line.point1, placement);
						var end = GetProjPoint(line.point2, placement);
						long first = 0;
						long second = 0;
						// A line is kept only if both ends are known contour points. An arc needs
						// only its start.
						if (m_contourPoints.TryGetValue(start, out first) &&
							m_contourPoints.TryGetValue(end, out second) && first >= 0 && second >= 0)
						{
							var newLine = new LineSeg3d(start, end);
							m_contourCurves.Add(new ContourCurveData(newLine, first));
						}
					}
					else if (arc != null)
					{
						MbCartPoint arcStart = new MbCartPoint();
						arc.GetStartPoint(arcStart); 
						MbCartPoint arcEnd = new MbCartPoint();
						arc.GetEndPoint(arcEnd);
						var center = GetProjPoint(arc.GetCentre(), placement);
						var start = GetProjPoint(arcStart, placement);
						var end = GetProjPoint(arcEnd, placement);
						CircArc3d newArc = new CircArc3d(center, m_plane.Normal, arc.GetRadius());
						long first = 0;
						if (m_contourPoints.TryGetValue(start, out first) && first >= 0)
						{
							m_contourCurves.Add(new ContourCurveData(newArc, first));
						}
					}
				}
			}
		}

		protected override void StartAlgorithm()
		{
			// On failure no keys are set, and only debug output is sent.
			if (!_startAlgorithm())
			{
				SendDebugOutputMessage(this);
			}
		}

		protected bool _startAlgorithm()
		{
			//разбиваем ребра по основным кривым, присваиваем ключи ребрам
            if (!DistribyteEdgesByContourCurves())
            {
                // On failure, contour data is re-read from the profile and distribution is tried
                // once more. In the contour-based constructor m_profile is never set, so
                // InitialData returns at once and the retry works on the already pruned list.
                int firstCurve = m_contourCurves.Count;
                InitialData();
                TransformContourData(firstCurve);

                if (!DistribyteEdgesByContourCurves())
                {
                    return false;
                }
            }
			//подготовка ключей по списку основных ребер, которые хранятся в контурных кривых
			if (!PrepareKeys())
			{
				return false;
			}

			foreach (var item in m_refKeyTopologyItems)
			{
				// Keys are written to the solid only after distribution and preparation have both
				// succeeded. Any early false return leaves the solid without keys from this run.
				SetRefKeyToTopologyElement(item.Value, item.Key, true);
			}
			return true;
		}



		/// <summary>
		/// подготовка топологии. заполнение списков всех граней, ребер, вершин.
		/// </summary>
		/// <param name="newSolid"></param>
		void InitTopology(MbSolid newSolid)
		{
			ICollection<MbFace> faces = new List<MbFace>();
			newSolid.GetFaces(faces);
			this.m_allFaces = faces.ToList();
			// Only unkeyed planar faces and unkeyed straight edges are candidates. Curved edges
			// and non-planar faces are never found by the axis, opposite-edge or coplanar
			// searches.
			this.m_faces = this.m_allFaces.Where(o => o.GetRefKeyFEV().IsNull)
				.Select(o => new Tuple<MbFace, Plane3d>(o, o.GetEntityGeometry().Plane))
				.Where(o => o.Item2 != null).ToList();
			List<MbCurveEdge> edgesAll = new List<MbCurveEdge>();
			newSolid.GetEdges(edgesAll);
			this.m_edges = edgesAll.Where(o => o.GetRefKeyFEV().IsNull)
				.Select(o => new Tuple<MbCurveEdge, LineSeg3d>(o, o.GetEntityGeometry().LineSeg))
				.Where(o => o.Item2 != null).ToList();
		}

		/// <summary>
		/// получение списка естественных ребер
		/// </summary>
		/// <returns></returns>
		List<MbCurveEdge> GetBaseEdges()
		{
			//только ребра на гранях листового тела с ключами, лежащие в плоскости эскиза
			var edges = this.m_allFaces.Where(n => n.IsSheetFace() && !n.GetRefKeyFEV().IsNull)
				.SelectMany(n => n.GetAllEdges()).Distinct().Where(n => n.GetRefKeyFEV().IsNull).ToList();
			//словарь сущностей
			var geometries = edges.ToDictionary(n => n, n => n.GetEntityGeometry());
			// Keeps unkeyed edges of keyed sheet faces whose start point is at zero distance from
			// the sketch plane after rounding to 7 digits.
			return edges.Where(n => Math.Round(m_plane.DistanceTo(geometries[n].AsCurve().StartPoint, Service.Tol3d), 7) +
				Math.Round(m_plane.DistanceTo(n.GetEntityGeometry().AsCurve().StartPoint, Service.Tol3d), 7) == 0).ToList();
		}

		/// <summary>
		/// получение альтернативного, если есть
		/// </summary>
		/// <returns></returns>
		List<MbCurveEdge> GetAlternativeEdges()
		{
			var point = this.m_contourPoints.FirstOrDefault().Key;
			var alterFaces = new List<MbFace>();
			foreach (var face in this.m_allFaces.Where(n => n.IsSheetFace() && n.GetRefKeyFEV().IsNull))
			{
				var plane = face.GetEntityGeometry().Plane;
				if (plane != null && !plane.IsParallelTo(this.m_plane))
				{
					continue;
				}
				alterFaces.Add(face);
			}
			// Fallback when no edge lies on the sketch plane: all unkeyed edges of unkeyed sheet
			// faces, with duplicates removed by native pointer.
			return m_allFaces.Where(n => n.IsSheetFace() && n.GetRefKeyFEV().IsNull).SelectMany(o => o.GetAllEdges()).DistinctBy(o => o.MPtr).ToList();
		}

		/// <summary>
		/// разбиваем ребра по основным кривым
		/// </summary>
		/// <returns></returns>
		bool DistribyteEdgesByContourCurves()
		{
			//отбираем ребра по основным кривым
			var baseEdges = GetBaseEdges();
			if (baseEdges.Count == 0) baseEdges = GetAlternativeEdges();
			if (baseEdges.Count == 0) //если ребра не найдены
			{
				return false;
			}
			List<EntityGeometry.GeomOverlappingStatus> entityStatuses = new List<EntityGeometry.GeomOverlappingStatus>
			{
				EntityGeometry.GeomOverlappingStatus.Inside,
				EntityGeometry.GeomOverlappingStatus.Overlapped,
				EntityGeometry.GeomOverlappingStatus.LIES_ON_AXIS
			};
			foreach (var data in this.m_contourCurves)
			{
				// Each base edge goes to the first contour curve it overlaps and leaves the pool,
				// so the curve order decides ties. ToList is needed because the pool is changed
				// inside the loop.
				foreach (var edge in baseEdges.Where(n => (entityStatuses.Contains(n.GetEntityGeometry().CurvesOverlappingStatus(data.m_curve, Service.Tol3d)))).ToList())
				{
					baseEdges.Remove(edge);
					data.m_baseEdges.Add(edge);
				}
			}
			this.m_contourCurves.RemoveAll(n => n.m_baseEdges.Count == 0);
			// Curves with no edges are dropped, and the rest are sorted by point index so keys
			// come out in the same order on every rebuild.
			this.m_contourCurves = this.m_contourCurves.OrderBy(n => n.m_index).ToList();
			return m_contourCurves.Count > 0;
		}

		/// <summary>
		/// перевод двумерной точки в трехмерную
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		Point3d GetProjPoint(MbCartPoint point, MbPlacement3D placement)
		{
			MbCartPoint3D aPoint = new MbCartPoint3D();
			placement.PointOn(point, aPoint);
			return new Point3d(aPoint.x, aPoint.y, aPoint.z);
		}

		/// <summary>
		/// подготовка ключей по основным точкам, распределение ключей по ребрам
		/// </summary>
		/// <returns></returns>
		bool PrepareKeys()
		{
			foreach (var contourData in m_contourCurves)
			{
				// Convert.ToInt32 throws OverflowException for an index outside the int range.
				int index = Convert.ToInt32(contourData.m_index);
				var vertexKey = CreateKey(RefKeyFEV.Topology.Edge, index);
				var loopKey = CreateKey(RefKeyFEV.Topology.RKV_LOOP, index);
				var newSurfaceKey = ReuseKey(vertexKey, RefKeyFEV.Topology.Edge);
				// One split key per base edge, addressed by the same i below.
				var splitterVertex = vertexKey.GenerateSplitKeys(contourData.m_baseEdges.Count);
				var mainLoops = loopKey.GenerateSplitKeys(contourData.m_baseEdges.Count);
				var holeLoops = newSurfaceKey.GenerateSplitKeys(contourData.m_baseEdges.Count);
				for (int i = 0; i < contourData.m_baseEdges.Count; i++)
				{
					var edge = contourData.m_baseEdges[i];
					// Data 2*i and 2*i+1 separate the begin and end vertex of edge i, e.g. edge 3
					// gives 6 and 7. A vertex shared with an earlier edge keeps its first key.
					SetKeyOnVertex(edge.begVertex, splitterVertex[i], 2 * i);
					SetKeyOnVertex(edge.endVertex, splitterVertex[i], 2 * i + 1);

					var distribytedFaces = edge.GetFaces().Where(o => !o.IsSheetFace()).Where(n => n.GetRefKeyFEV().IsNull).ToList();
					// Full keying only happens when exactly one unkeyed non-sheet face (the hole
					// wall) touches the edge. Otherwise only the edge's two vertices get keys.
					if (distribytedFaces.Count == 1)
					{
						var otherEdges = distribytedFaces[0].GetAllEdges().Where(n => !n.EqualsPtr(edge)).ToList();
						MbCurveEdge firstSideEdge = otherEdges.Find(n => n.begVertex.EqualsPtr(edge.begVertex) ||
										  n.endVertex.EqualsPtr(edge.begVertex));
						MbCurveEdge secondSideEdge = otherEdges.Find(n => n.begVertex.EqualsPtr(edge.endVertex) ||
										  n.endVertex.EqualsPtr(edge.endVertex));
						// Any missing neighbour aborts the whole preparation, not just this edge,
						// so no keys are set at all.
						if (firstSideEdge == null || secondSideEdge == null) return false;
						var firstAxisEdges = GetAxisEdges(firstSideEdge);
						var secondAxisEdges = GetAxisEdges(secondSideEdge);
						// Faces returned by GetCommonFaces are removed from m_faces. A later base
						// edge whose wall face was already consumed gets an empty list, and
						// GetOppositeEdge then returns null.
						var commonFaces = GetCommonFaces(distribytedFaces[0]);
						var oppositeEdge = GetOppositeEdge(edge, commonFaces);
						if (oppositeEdge == null) return false;
						MbVertex commonVertex1 = GetCommonVertex(oppositeEdge, firstAxisEdges);
						MbVertex commonVertex2 = GetCommonVertex(oppositeEdge, secondAxisEdges);
						if (commonVertex1 == null || commonVertex2 == null) return false;
						var edgeBeginKey = this.KeyExists(edge.begVertex);
						var edgeEndKey = this.KeyExists(edge.endVertex);
						if (edgeBeginKey == null || edgeEndKey == null) return false;
						AppendKey(edge, splitterVertex[i]);
						var holeLoopSplitter = mainLoops[i].GenerateSplitKeys(commonFaces.Count);
						for (int j = 0; j < commonFaces.Count; j++)
						{
							AppendKey(commonFaces[j], holeLoopSplitter[j]);
						}
						AppendKey(oppositeEdge, holeLoops[i]);
						// Opposite-side vertices reuse the base edge's begin and end keys, so each
						// stays tied to its counterpart.
						AppendKey(commonVertex1, ReuseKey(edgeBeginKey, RefKeyFEV.Topology.Vertex));
						AppendKey(commonVertex2, ReuseKey(edgeEndKey, RefKeyFEV.Topology.Vertex));
						var mainSplitter = ReuseKey(edgeBeginKey, RefKeyFEV.Topology.Edge).GenerateSplitKeys(firstAxisEdges.Count);
						for (int j = 0; j < firstAxisEdges.Count; j++)
						{
							AppendKey(firstAxisEdges[j], mainSplitter[j]);
						}
						var secondSplitter = ReuseKey(edgeEndKey, RefKeyFEV.Topology.Edge).GenerateSplitKeys(secondAxisEdges.Count);
						for (int j = 0; j < secondAxisEdges.Count; j++)
						{
							AppendKey(secondAxisEdges[j], secondSplitter[j]);
						}
						//ключи граням, прилегающим к противоположному и основному ребрам
						var sFace = oppositeEdge.GetFaces().Where(n => !n.EqualsPtr(distribytedFaces[0])).Where(n => n.GetRefKeyFEV().IsNull).ToList();
						if (sFace.Count == 1)
						{
							AppendKey(sFace[0], ReuseKey(splitterVertex[i], RefKeyFEV.Topology.RKV_LOOP));
						}
						var tFace = edge.GetFaces().Where(n => !n.EqualsPtr(distribytedFaces[0])).Where(n => n.GetRefKeyFEV().IsNull).ToList();
						if (tFace.Count == 1)
						{
							// Data 1 separates the face at the base edge from the face at the
							// opposite edge, which gets the same loop key without data.
							AppendKey(tFace[0], ReuseKey(splitterVertex[i], RefKeyFEV.Topology.RKV_LOOP, 1));
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		///получение общей для ребра и сетки вершины
		/// </summary>
		/// <param name="edge"></param>
		/// <param name="sideEdges"></param>
		/// <returns></returns>
		MbVertex GetCommonVertex(MbCurveEdge edge, List<MbCurveEdge> sideEdges)
		{
			if (edge == null || sideEdges == null || sideEdges.Count == 0) return null;
			List<MbVertex> vertexs = sideEdges.SelectMany(o => o.GetVertices()).ToList();
			// The begin vertex is checked first, so it wins if both ends touch the side edges.
			if (vertexs.FindIndex(o => o.EqualsPtr(edge.begVertex)) >= 0)
			{
				return edge.begVertex;
			}
			else if (vertexs.FindIndex(o => o.EqualsPtr(edge.endVertex)) >= 0)
			{
				return edge.endVertex;
			}
			return null;
		}

		/// <summary>
		/// определяет ребро, противоположное основному на грани
		/// </summary>
		/// <param name="edge">основное ребро</param>
		/// <param name="faces">в списке грани, которые имеют общие ребра с боковыми</param>
		/// <returns></returns>
		MbCurveEdge GetOppositeEdge(MbCurveEdge edge, List<MbFace> faces)
		{
			if (edge == null || faces == null || faces.Count == 0) return null;
			var edges = faces.SelectMany(o => o.GetAllEdges()).DistinctBy(o => o.MPtr).Where(o => !o.EqualsPtr(edge)).ToList();
			var edgeLine = this.m_edges.Find(o => o.Item1.EqualsPtr(edge));
			if (edgeLine == null)
			{
				return null;
			}
			double minDistance = -1;
			MbCurveEdge result = null;
			foreach (var curve in edges)
			{
				var oppositeLine = this.m_edges.Find(o => o.Item1.EqualsPtr(curve));
				if (oppositeLine == null) continue;
				if (oppositeLine.Item2.IsParallelTo(edgeLine.Item2))
				{
					var distance = edgeLine.Item2.DistanceTo(oppositeLine.Item2);
					if (minDistance == -1 || !(distance < minDistance))
					{
						minDistance = distance;
						result = curve;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// получение ребер, лежащих на одной оси с рассматриваемым
		/// </summary>
		/// <param name="edge"></param>
		/// <returns></returns>
		List<MbCurveEdge> GetAxisEdges(MbCurveEdge edge)
		{
			if (edge == null)
			{
				return null;
			}
			List<MbCurveEdge> result = new List<MbCurveEdge>();
			var line = this.m_edges.Find(o => o.Item1.EqualsPtr(edge));
			if (line == null) return result;
			var axis = line.Item2.Line;
			foreach (var edgeTuple in this.m_edges)
			{
				if (axis.IsParallelTo(edgeTuple.Item2))
				{
					var distance = axis.DistanceTo(edgeTuple.Item2);
					// The result includes the given edge itself and every collinear edge on the
					// body, not only adjacent ones.
					if (Util.FEQ(0.0, distance, Service.dTol3d))
					{
						result.Add(edgeTuple.Item1);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// получение компланарных граней
		/// </summary>
		/// <param name="face"></param>
		/// <returns></returns>
		List<MbFace> GetCommonFaces(MbFace face)
		{
			List<MbFace> result = new List<MbFace>();
			var targetData = this.m_faces.Find(o => o.Item1.EqualsPtr(face));
			if (targetData == null) return result;
			var targetPlane = targetData.Item2;
			var targetPoint = targetPlane.PointOnPlane;
			foreach (var facePair in this.m_faces)
			{
				// The normals must compare equal, so parallel faces facing the opposite way are
				// excluded.
				if (targetPlane.IsParallelTo(facePair.Item2) && targetPlane.Normal == facePair.Item2.Normal)
				{
					// The target point is projected onto the candidate plane along its normal.
					// Zero distance means the planes coincide.
					var actualPoint = targetPoint.Project(facePair.Item2, facePair.Item2.Normal);
					if (Util.FEQ(0.0, actualPoint.DistanceTo(targetPoint), Service.dTol3d))
					{
						result.Add(facePair.Item1);
					}
				}
			}
			//удаляем грани из списка, чтобы лишний раз их не перебирать
			this.m_faces.RemoveAll(o => result.FindIndex(oo => oo.EqualsPtr(o.Item1)) >= 0);
			return result;
		}

		/// <summary>
		/// присваивает ключ вершине, если ранее это не было сделано
		/// </summary>
		/// <param name="vertex"></param>
		/// <param name="baseEdgeKey">ключ ребра</param>
		/// <param name="data"></param>
		void SetKeyOnVertex(MbVertex vertex, RefKeyFEV baseEdgeKey, int data)
		{
			if (vertex == null || baseEdgeKey == null || baseEdgeKey.IsNull) return;
			// Key priority is: already assigned in this run, then the key already on the vertex,
			// then the contour point index, then a key derived from the edge with data.
			if (KeyExists(vertex) != null) return;
			var refKeyFEV = SmUtils.GetRefKeyFEV(vertex);
			if (!refKeyFEV.IsNull)
			{
				AppendKey(vertex, refKeyFEV);
				return;
			}
			// Exact coordinate match. A vertex off by rounding falls back to the edge-derived key.
			var point = new Point3d(vertex.cartPoint.x, vertex.cartPoint.y, vertex.cartPoint.z);
			if (this.m_contourPoints.ContainsKey(point))
			{
				var index = Convert.ToInt32(this.m_contourPoints[point]);
				AppendKey(vertex, CreateKey(RefKeyFEV.Topology.Vertex, index));
			}
			else
			{
				AppendKey(vertex, ReuseKey(baseEdgeKey, RefKeyFEV.Topology.Vertex, data));
			}
		}

		/// <summary>
		/// возвращает существующий ключ или пустой
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		RefKeyFEV KeyExists(MbTopologyItem item)
		{
			if (item == null) return null;
			var existing = this.m_refKeyTopologyItems.Where(n => n.Key.EqualsPtr(item));
			if (existing.Count() == 0)
			{
				return null;
			}
			return existing.First().Value;
		}

		/// <summary>
		/// добавляет ключ для топологии
		/// </summary>
		/// <param name="item"></param>
		/// <param name="key"></param>
		void AppendKey(MbTopologyItem item, RefKeyFEV key)
		{
			// The first key assigned to an item wins. Later keys and empty keys are ignored.
			if (item == null || key == null || key.IsNull) return;
			var existing = KeyExists(item);
			if (existing != null)
			{
				return;
			}
			else
			{
				this.m_refKeyTopologyItems.Add(item, key);
			}
		}

		/// <summary>
		///создает ключ
		/// </summary>
		/// <param name="topology"></param>
		/// <param name="eltmId"></param>
		/// <returns></returns>
		RefKeyFEV CreateKey(RefKeyFEV.Topology topology, int eltmId)
		{
			RefKeyFEV refKeyFEV = new RefKeyFEV();
			refKeyFEV.InitByElemID(topology, eltmId);
			return refKeyFEV;
		}

		/// <summary>
		/// создает ключ путем расширения существующего: добавляется ссылка на используемый ключ с ID текущей операции и данные (data, опционально если data > -1)
		/// </summary>
		/// <param name="reuseKey">   Используемый ключ.</param>
		/// <param name="topology">   Тип элемента. Может не совпадать с типом из макета ключа</param>  
		/// <param name="data">       Данные элемента</param>
		/// <returns></returns>
		RefKeyFEV ReuseKey(RefKeyFEV reuseKey, RefKeyFEV.Topology topology, int data = -1)
		{
			var result = new RefKeyFEV();
			// A null or empty source gives an empty key, which AppendKey then ignores.
			if(ReferenceEquals(reuseKey, null) || reuseKey.IsNull)
			{
				return result;
			}
			result.InitByFeatureID(topology);
			result.AppendReuse(reuseKey, RefKeyFEV.CurrentFeatureID);
			// The default -1 means no data is appended.
			if (data >= 0)
			{
				result.AppendData(Convert.ToUInt32(data));
			}
			return result;
		}
	}
}
