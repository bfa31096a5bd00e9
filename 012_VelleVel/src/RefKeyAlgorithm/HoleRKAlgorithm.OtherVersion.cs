/*
 * Assigns reference keys to the faces, edges and vertices of a solid around a hole cut from a
 * sketch profile. Contour curves and their points are read from the profile, or projected from
 * given contours and points, and are moved by an optional matrix. StartAlgorithm matches untagged
 * edges of sheet faces to those curves. For each matched edge, PrepareKeys walks the adjacent side
 * face, its coplanar faces, the opposite parallel edge and the collinear side edges, and collects
 * keys into m_refKeyTopologyItems. Keys are written to the model only after the whole collection
 * step succeeds, and the first key collected for an item wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using BelneNor;

namespace VelleVel.RefKeyAlgorithm
{
	internal class HoleRKAlgorithm : RKAlgorithmBase
	{
		/// <summary>
		/// Holds one contour curve, the element id taken from its start point, and the solid edges
		/// matched to it.
		/// </summary>
		private class ContourCurveData
		{
			public Curve3d m_curve;

			/// <summary>
			/// Persistent id of the curve's start point. It becomes the element id of the edge and
			/// face keys and sets the order of the curves after matching.
			/// </summary>
			public long m_index;

			/// <summary>
			/// Filled by DistribyteEdgesByContourCurves; a curve left with no edges is dropped
			/// before keys are made.
			/// </summary>
			public List<MbCurveEdge> m_baseEdges = new List<MbCurveEdge>();

			public ContourCurveData(Curve3d curve, long index)
			{
				m_curve = curve;
				m_index = index;
			}
		}

		private Pelvira.Geometry.Plane3d m_plane;

		private global::Pelvira.Mc3D.SketchProfile m_profile;

		private List<ContourCurveData> m_contourCurves = new List<ContourCurveData>();

		/// <summary>
		/// Maps exact point coordinates to an id. Lookups need an exact Point3d match, so a point
		/// that is off by rounding is not found.
		/// </summary>
		private Dictionary<Point3d, long> m_contourPoints = new Dictionary<Point3d, long>();

		/// <summary>
		/// Keys collected by PrepareKeys; StartAlgorithm writes them to the model only if
		/// collection finishes.
		/// </summary>
		private Dictionary<MbTopologyItem, RefKeyFEV> m_refKeyTopologyItems = new Dictionary<MbTopologyItem, RefKeyFEV>();

		private List<MbFace> m_allFaces = new List<MbFace>();

		/// <summary>
		/// Untagged solid edges whose geometry is a line segment; edges of other shapes are left
		/// out in InitTopology.
		/// </summary>
		private List<Tuple<MbCurveEdge, LineSeg3d>> m_edges = new List<Tuple<MbCurveEdge, LineSeg3d>>();

		/// <summary>
		/// Untagged planar faces. GetCommonFaces removes the faces it returns, so the list shrinks
		/// as PrepareKeys goes on.
		/// </summary>
		private List<Tuple<MbFace, Pelvira.Geometry.Plane3d>> m_faces = new List<Tuple<MbFace, Pelvira.Geometry.Plane3d>>();

		private Matrix3d m_matrix;

		public HoleRKAlgorithm(MbSolid newSolid, global::Pelvira.Mc3D.SketchProfile profile, Matrix3d matrix)
			: base(newSolid)
		{
			m_profile = profile;
			m_matrix = matrix;
			InitTopology(newSolid);
			InitialData();
			// Topology is read before the profile data, and the data is moved last so the plane,
			// curves and points all end in the solid's space.
			TransformContourData(0);
		}

		/// <summary>
		/// Curves before firstCurve are skipped, so a retry moves only the newly added curves. The
		/// plane and every point are moved again, but InitialData has just reset them from the
		/// profile.
		/// </summary>
		private void TransformContourData(int firstCurve)
		{
			if (m_matrix != default(Matrix3d))
			{
				m_plane = m_plane.TransformBy(m_matrix) as Pelvira.Geometry.Plane3d;
				for (int i = firstCurve; i < m_contourCurves.Count; i++)
				{
					m_contourCurves[i].m_curve = m_contourCurves[i].m_curve.TransformBy(m_matrix) as Curve3d;
				}
				// A new dictionary is built because the keys themselves change; two points that
				// move onto the same spot would make Add throw.
				Dictionary<Point3d, long> dictionary = new Dictionary<Point3d, long>();
				foreach (KeyValuePair<Point3d, long> contourPoint in m_contourPoints)
				{
					Point3d key = contourPoint.Key.TransformBy(m_matrix);
					dictionary.Add(key, contourPoint.Value);
				}
				m_contourPoints = dictionary;
			}
		}

		private void InitialData()
		{
			if (m_profile == null) return;
			// A retry reads the points again, so the moved ones of the first read are dropped.
			m_contourPoints.Clear();
			m_plane = m_profile.Plane;
			foreach (global::Pelvira.Symbols.LocationLoops contour in m_profile.GetContours(false))
			{
				foreach (Polyline3d allContour in contour.GetAllContours())
				{
					for (int i = 0; i < allContour.Vertices.Count; i++)
					{
						Point3d point = allContour.Vertices[i].Point;
						// Only the first occurrence of a shared vertex keeps its persistent data.
						if (!m_contourPoints.ContainsKey(point))
						{
							long vertexPersistentData = allContour.Vertices.GetVertexPersistentData((uint)i);
							m_contourPoints.Add(point, vertexPersistentData);
						}
					}
					int j = 0;
					int count = allContour.Segments.Count;
					for (; j < count; j++)
					{
						// Each segment's start point must already be a key here, which holds when
						// it is one of the vertices read above.
						long index = m_contourPoints[allContour.Segments[j].StartPoint];
						m_contourCurves.Add(new ContourCurveData(allContour.Segments[j], index));
					}
				}
			}
		}

		/// <summary>
		/// Builds the data from explicit contours and points projected through the profile
		/// placement. m_profile stays null, so a retry in StartAlgorithm only runs the match again.
		/// </summary>
		public HoleRKAlgorithm(MbSolid newSolid, global::Pelvira.Mc3D.SketchProfile profile, MbContour_RPArray contours, List<MbCartPoint> points)
			: base(newSolid)
		{
			m_plane = profile.Plane;
			MbPlacement3D placementC3d = profile.GetPlacementC3d();
			InitTopology(newSolid);
			if (points == null || points.Count == 0 || contours == null || contours.Count() == 0)
			{
				return;
			}
			foreach (MbCartPoint point in points)
			{
				Point3d projPoint = GetProjPoint(point, placementC3d);
				// Ids are numbered 1, 2, 3 in list order; two points that project to the same spot
				// make Add throw.
				m_contourPoints.Add(projPoint, m_contourPoints.Count + 1);
			}
			foreach (MbContour contour in contours)
			{
				List<MbCurve> list = new List<MbCurve>();
				contour.GetSegments(list);
				foreach (MbCurve item in list)
				{
					if (item is MbLineSegment mbLineSegment)
					{
						Point3d projPoint2 = GetProjPoint(mbLineSegment.point1, placementC3d);
						Point3d projPoint3 = GetProjPoint(mbLineSegment.point2, placementC3d);
						long value = 0L;
						long value2 = 0L;
						// A segment is kept only if both projected ends are known points; with ids
						// counting from 1, the non-negative checks always pass.
						if (m_contourPoints.TryGetValue(projPoint2, out value) && m_contourPoints.TryGetValue(projPoint3, out value2) && value >= 0 && value2 >= 0)
						{
							LineSeg3d curve = new LineSeg3d(projPoint2, projPoint3);
							m_contourCurves.Add(new ContourCurveData(curve, value));
						}
					}
					else
					{
						if (!(item is MbArc mbArc))
						{
							continue;
						}
						MbCartPoint mbCartPoint = new MbCartPoint();
						mbArc.GetStartPoint(mbCartPoint);
						MbCartPoint mbCartPoint2 = new MbCartPoint();
						mbArc.GetEndPoint(mbCartPoint2);
						Point3d centerPoint = GetProjPoint(mbArc.GetCentre(), placementC3d);
						Point3d point2 = GetProjPoint(mbCartPoint, placementC3d);
						Point3d projPoint4 = GetProjPoint(mbCartPoint2, placementC3d);
						// Only the arc's start point is looked up, and it gives the curve its id.
						CircArc3d curve2 = new CircArc3d(centerPoint, m_plane.Normal, mbArc.GetRadius());
						long value3 = 0L;
						if (m_contourPoints.TryGetValue(point2, out value3) && value3 >= 0)
						{
							m_contourCurves.Add(new ContourCurveData(curve2, value3));
						}
					}
				}
			}
		}

		protected override void StartAlgorithm()
		{
			// If the first match fails, the curves are rebuilt from the profile's own contours,
			// moved like the first ones, and the match is tried once more.
			if (!DistribyteEdgesByContourCurves())
			{
				// After a failed match, the list holds either every original curve (when no base
				// edges were found) or none of them, so this count marks where the new curves
				// begin.
				int firstCurve = m_contourCurves.Count;
				InitialData();
				TransformContourData(firstCurve);
				if (!DistribyteEdgesByContourCurves())
				{
					return;
				}
			}
			// If PrepareKeys stops early, the keys collected so far are discarded rather than
			// written.
			if (PrepareKeys())
			{
				foreach (KeyValuePair<MbTopologyItem, RefKeyFEV> refKeyTopologyItem in m_refKeyTopologyItems)
				{
					SetRefKeyToTopologyElement(refKeyTopologyItem.Value, refKeyTopologyItem.Key, true);
				}
			}
		}

		private void InitTopology(MbSolid newSolid)
		{
			ICollection<MbFace> collection = new List<MbFace>();
			newSolid.GetFaces(collection);
			m_allFaces = collection.ToList();
			// Keeps untagged faces whose geometry yields a plane; faces of other shapes drop out
			// through the null check.
			m_faces = (from o in m_allFaces.Where((MbFace o) => SmUtils.GetRefKeyFEV(o).IsNull).Select((MbFace o) => new Tuple<MbFace, Pelvira.Geometry.Plane3d>(o, o.GetEntityGeometry().Plane))
					   where o.Item2 != null
					   select o).ToList();
			List<MbCurveEdge> list = new List<MbCurveEdge>();
			newSolid.GetEdges(list);
			m_edges = (from o in list.Where((MbCurveEdge o) => SmUtils.GetRefKeyFEV(o).IsNull).Select((MbCurveEdge o) => new Tuple<MbCurveEdge, LineSeg3d>(o, o.GetEntityGeometry().LineSeg))
					   where o.Item2 != null
					   select o).ToList();
		}

		private List<MbCurveEdge> GetBaseEdges()
		{
			// Collects the distinct untagged edges of sheet faces that already carry a key.
			List<MbCurveEdge> list = (from n in m_allFaces.Where((MbFace n) => n.IsSheetFace() && !SmUtils.GetRefKeyFEV(n).IsNull).SelectMany((MbFace n) => n.GetAllEdges()).Distinct()
									  where SmUtils.GetRefKeyFEV(n).IsNull
									  select n).ToList();
			Dictionary<MbCurveEdge, EntityGeometry> geometries = list.ToDictionary((MbCurveEdge n) => n, (MbCurveEdge n) => n.GetEntityGeometry());
			// Keeps an edge only if its start point lies on the sketch plane. Both distances are
			// rounded to 7 decimals and their sum must be zero, so 4e-8 counts as on the plane
			// while 6e-8 rounds to 1e-7 and does not.
			return list.Where((MbCurveEdge n) => Math.Round(m_plane.DistanceTo(geometries[n].AsCurve().StartPoint, Service.Tol3d), 7) + Math.Round(m_plane.DistanceTo(n.GetEntityGeometry().AsCurve().StartPoint, Service.Tol3d), 7) == 0.0).ToList();
		}

		private List<MbCurveEdge> GetAlternativeEdges()
		{
			Point3d key = m_contourPoints.FirstOrDefault().Key;
			List<MbFace> list = new List<MbFace>();
			foreach (MbFace item in m_allFaces.Where((MbFace n) => n.IsSheetFace() && SmUtils.GetRefKeyFEV(n).IsNull))
			{
				Pelvira.Geometry.Plane3d plane = item.GetEntityGeometry().Plane;
				if (plane != null && plane.IsParallelTo(m_plane))
				{
					list.Add(item);
				}
			}
			// Fallback that returns every distinct edge (by MPtr) of the untagged sheet faces,
			// with no test against the plane.
			return (from o in m_allFaces.Where((MbFace n) => n.IsSheetFace() && SmUtils.GetRefKeyFEV(n).IsNull).SelectMany((MbFace o) => o.GetAllEdges()).DistinctBy((MbCurveEdge o) => o.MPtr)
					select o).ToList();
		}

		private bool DistribyteEdgesByContourCurves()
		{
			List<EntityGeometry.GeomOverlappingStatus> entityStatuses = new List<EntityGeometry.GeomOverlappingStatus>
			{
				EntityGeometry.GeomOverlappingStatus.KFirstEndSecondEnd,
				EntityGeometry.GeomOverlappingStatus.KFirstEndSecondStart,
				EntityGeometry.GeomOverlappingStatus.KFirstStartSecondEnd
			};
			List<MbCurveEdge> baseEdges = GetBaseEdges();
			if (baseEdges.Count == 0)
			{
				baseEdges = GetAlternativeEdges();
			}
			if (baseEdges.Count == 0)
			{
				return false;
			}
			// Each edge is removed once claimed, so it goes to the first curve in list order whose
			// overlap status is one of the three end-to-end cases, and never to two curves.
			foreach (ContourCurveData contourCurve in m_contourCurves)
			{
				foreach (MbCurveEdge item in baseEdges.Where((MbCurveEdge n) => entityStatuses.Contains(n.GetEntityGeometry().CurvesOverlappingStatus(contourCurve.m_curve, Service.Tol3d))).ToList())
				{
					baseEdges.Remove(item);
					contourCurve.m_baseEdges.Add(item);
				}
			}
			m_contourCurves.RemoveAll((ContourCurveData n) => n.m_baseEdges.Count == 0);
			// OrderBy is stable, so curves that share an index keep their matching order.
			m_contourCurves = m_contourCurves.OrderBy((ContourCurveData n) => n.m_index).ToList();
			return m_contourCurves.Count > 0;
		}

		private Point3d GetProjPoint(MbCartPoint point, MbPlacement3D placement)
		{
			MbCartPoint3D mbCartPoint3D = new MbCartPoint3D();
			placement.PointOn(point, mbCartPoint3D);
			return new Point3d(mbCartPoint3D.x, mbCartPoint3D.y, mbCartPoint3D.z);
		}

		/// <summary>
		/// Returns false, and so blocks all keys, as soon as any matched edge lacks its side edges,
		/// an opposite edge, a common vertex or its own vertex keys.
		/// </summary>
		private bool PrepareKeys()
		{
			foreach (ContourCurveData contourCurve in m_contourCurves)
			{
				// Convert.ToInt32 throws if the persistent id is outside the int range.
				int eltmId = Convert.ToInt32(contourCurve.m_index);
				RefKeyFEV refKeyFEV = CreateKey(RefKeyFEV.Topology.EDGE, eltmId);
				RefKeyFEV refKeyFEV2 = CreateKey(RefKeyFEV.Topology.FACE, eltmId);
				RefKeyFEV baseEdgeKey = ReuseKey(refKeyFEV, RefKeyFEV.Topology.EDGE);
				// Each curve's keys are split into one sub-key per matched edge. Its vertex keys
				// get data i*2 and i*2+1, so the third edge (i = 2) uses 4 and 5.
				List<RefKeyFEV> list = Helper_RefKeyFEV.GenerateSplitKeys(refKeyFEV, contourCurve.m_baseEdges.Count);
				List<RefKeyFEV> list2 = Helper_RefKeyFEV.GenerateSplitKeys(refKeyFEV2, contourCurve.m_baseEdges.Count);
				List<RefKeyFEV> list3 = Helper_RefKeyFEV.GenerateSplitKeys(baseEdgeKey, contourCurve.m_baseEdges.Count);
				for (int i = 0; i < contourCurve.m_baseEdges.Count; i++)
				{
					MbCurveEdge edge = contourCurve.m_baseEdges[i];
					SetKeyOnVertex(edge.begVertex, list[i], i * 2);
					SetKeyOnVertex(edge.endVertex, list[i], i * 2 + 1);
					List<MbFace> list4 = edge.GetFaces().Where((MbFace o) => !o.IsSheetFace()).Where((MbFace n) => SmUtils.GetRefKeyFEV(n).IsNull)
						.ToList();
					// When there is not exactly one untagged non-sheet face, the edge keeps only
					// its vertex keys and the loop moves on.
					if (list4.Count != 1)
					{
						continue;
					}
					List<MbCurveEdge> list5 = list4[0].GetAllEdges().Where((MbCurveEdge n) => !n.EqualsPtr(edge))
						.ToList();
					// first and second are the side edges of that face that meet the begin and end
					// vertices.
					MbCurveEdge first = list5.Find((MbCurveEdge n) => n.begVertex.EqualsPtr(edge.begVertex) || n.endVertex.EqualsPtr(edge.begVertex));
					MbCurveEdge second = list5.Find((MbCurveEdge n) => n.begVertex.EqualsPtr(edge.endVertex) || n.endVertex.EqualsPtr(edge.endVertex));
					if (first == null || second == null)
					{
						return false;
					}
					List<MbCurveEdge> axisEdges = GetAxisEdges(first);
					List<MbCurveEdge> axisEdges2 = GetAxisEdges(second);
					// Must be called with the side face before the opposite edge is searched,
					// since the opposite edge is taken from these coplanar faces.
					List<MbFace> commonFaces = GetCommonFaces(list4[0]);
					MbCurveEdge oppositeEdge = GetOppositeEdge(edge, commonFaces);
					if (oppositeEdge == null)
					{
						return false;
					}
					MbVertex commonVertex = GetCommonVertex(oppositeEdge, axisEdges);
					MbVertex commonVertex2 = GetCommonVertex(oppositeEdge, axisEdges2);
					if (commonVertex == null || commonVertex2 == null)
					{
						return false;
					}
					RefKeyFEV refKeyFEV3 = KeyExists(edge.begVertex);
					RefKeyFEV refKeyFEV4 = KeyExists(edge.endVertex);
					if (refKeyFEV3 == null || refKeyFEV4 == null)
					{
						return false;
					}
					AppendKey(edge, list[i]);
					List<RefKeyFEV> list6 = Helper_RefKeyFEV.GenerateSplitKeys(list2[i], commonFaces.Count);
					for (int j = 0; j < commonFaces.Count; j++)
					{
						AppendKey(commonFaces[j], list6[j]);
					}
					AppendKey(oppositeEdge, list3[i]);
					// The vertices at the far end of the side edges reuse the keys of the near
					// vertices, so each pair stays linked.
					AppendKey(commonVertex, ReuseKey(refKeyFEV3, RefKeyFEV.Topology.VERTEX));
					AppendKey(commonVertex2, ReuseKey(refKeyFEV4, RefKeyFEV.Topology.VERTEX));
					List<RefKeyFEV> list7 = Helper_RefKeyFEV.GenerateSplitKeys(ReuseKey(refKeyFEV3, RefKeyFEV.Topology.EDGE), axisEdges.Count);
					for (int k = 0; k < axisEdges.Count; k++)
					{
						AppendKey(axisEdges[k], list7[k]);
					}
					List<RefKeyFEV> list8 = Helper_RefKeyFEV.GenerateSplitKeys(ReuseKey(refKeyFEV4, RefKeyFEV.Topology.EDGE), axisEdges2.Count);
					for (int l = 0; l < axisEdges2.Count; l++)
					{
						AppendKey(axisEdges2[l], list8[l]);
					}
					List<MbFace> list9 = oppositeEdge.GetFaces().Where((MbFace n) => !n.EqualsPtr(list4[0])).Where((MbFace n) => SmUtils.GetRefKeyFEV(n).IsNull)
						.ToList();
					if (list9.Count == 1)
					{
						// The faces beyond the opposite edge and beyond the base edge are told
						// apart by data: none for the first, 1 for the second.
						AppendKey(list9[0], ReuseKey(list[i], RefKeyFEV.Topology.FACE));
					}
					List<MbFace> list10 = edge.GetFaces().Where((MbFace n) => !n.EqualsPtr(list4[0])).Where((MbFace n) => SmUtils.GetRefKeyFEV(n).IsNull)
						.ToList();
					if (list10.Count == 1)
					{
						AppendKey(list10[0], ReuseKey(list[i], RefKeyFEV.Topology.FACE, 1));
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the end of edge that touches any side edge, checking the begin vertex first, or
		/// null if neither touches.
		/// </summary>
		private MbVertex GetCommonVertex(MbCurveEdge edge, List<MbCurveEdge> sideEdges)
		{
			if (edge == null || sideEdges == null || sideEdges.Count == 0)
			{
				return null;
			}
			List<MbVertex> vertices = sideEdges.SelectMany((MbCurveEdge o) => o.GetVertices()).ToList();
			if (vertices.FindIndex((MbVertex o) => o.EqualsPtr(edge.begVertex)) >= 0)
			{
				return edge.begVertex;
			}
			if (vertices.FindIndex((MbVertex o) => o.EqualsPtr(edge.endVertex)) >= 0)
			{
				return edge.endVertex;
			}
			return null;
		}

		private MbCurveEdge GetOppositeEdge(MbCurveEdge edge, List<MbFace> faces)
		{
			if (edge == null || faces == null || faces.Count == 0)
			{
				return null;
			}
			// Candidates are all distinct edges of the given faces except the edge itself.
			List<MbCurveEdge> list = (from o in faces.SelectMany((MbFace o) => o.GetAllEdges()).DistinctBy((MbCurveEdge o) => o.MPtr)
									  where !o.EqualsPtr(edge)
									  select o).ToList();
			Tuple<MbCurveEdge, LineSeg3d> tuple = m_edges.Find((Tuple<MbCurveEdge, LineSeg3d> o) => o.Item1.EqualsPtr(edge));
			if (tuple == null)
			{
				return null;
			}
			double num = -1.0;
			MbCurveEdge result = null;
			foreach (MbCurveEdge item in list)
			{
				Tuple<MbCurveEdge, LineSeg3d> tuple2 = m_edges.Find((Tuple<MbCurveEdge, LineSeg3d> o) => o.Item1.EqualsPtr(item));
				if (tuple2 != null && tuple2.Item2.IsParallelTo(tuple.Item2))
				{
					double val = tuple.Item2.DistanceTo(tuple2.Item2);
					// The comparison replaces the choice whenever the new distance is not smaller,
					// so the parallel edge farthest from edge is returned and a tie goes to the
					// later one.
					if (num == -1.0 || !(val < num))
					{
						num = val;
						result = item;
					}
				}
			}
			return result;
		}

		private List<MbCurveEdge> GetAxisEdges(MbCurveEdge edge)
		{
			if (edge == null)
			{
				return null;
			}
			List<MbCurveEdge> list = new List<MbCurveEdge>();
			Tuple<MbCurveEdge, LineSeg3d> tuple = m_edges.Find((Tuple<MbCurveEdge, LineSeg3d> o) => o.Item1.EqualsPtr(edge));
			if (tuple == null)
			{
				return list;
			}
			// Returns every edge in m_edges collinear with the given edge within tolerance, the
			// edge itself included; an edge with no line-segment geometry gives an empty list.
			Line3d line = tuple.Item2.Line;
			foreach (Tuple<MbCurveEdge, LineSeg3d> edge2 in m_edges)
			{
				if (line.IsParallelTo(edge2.Item2))
				{
					double val = line.DistanceTo(edge2.Item2);
					if (Util.FEQ(0.0, val, Service.dTol3d))
					{
						list.Add(edge2.Item1);
					}
				}
			}
			return list;
		}

		private List<MbFace> GetCommonFaces(MbFace face)
		{
			List<MbFace> result = new List<MbFace>();
			Tuple<MbFace, Pelvira.Geometry.Plane3d> tuple = m_faces.Find((Tuple<MbFace, Pelvira.Geometry.Plane3d> o) => o.Item1.EqualsPtr(face));
			if (tuple == null)
			{
				return result;
			}
			Pelvira.Geometry.Plane3d plane = tuple.Item2;
			Point3d pointOnPlane = plane.PointOnPlane;
			foreach (Tuple<MbFace, Pelvira.Geometry.Plane3d> face2 in m_faces)
			{
				// Faces count as common only if they are parallel, have exactly equal normals, and
				// pass the projection test below that puts them in one plane.
				if (plane.IsParallelTo(face2.Item2) && !(plane.Normal != face2.Item2.Normal))
				{
					Point3d val = pointOnPlane.Project(face2.Item2, face2.Item2.Normal);
					if (Util.FEQ(0.0, val.DistanceTo(pointOnPlane), Service.dTol3d))
					{
						result.Add(face2.Item1);
					}
				}
			}
			// Found faces leave m_faces, so a face already taken by an earlier call gives an empty
			// list here.
			m_faces.RemoveAll((Tuple<MbFace, Pelvira.Geometry.Plane3d> o) => result.FindIndex((MbFace oo) => oo.EqualsPtr(o.Item1)) >= 0);
			return result;
		}

		private void SetKeyOnVertex(MbVertex vertex, RefKeyFEV baseEdgeKey, int data)
		{
			if (vertex == null || baseEdgeKey == null || baseEdgeKey.IsNull)
			{
				return;
			}
			// A vertex shared by neighbouring edges keeps the key from its first visit.
			if (KeyExists(vertex) != null)
			{
				return;
			}
			RefKeyFEV refKeyFEV = SmUtils.GetRefKeyFEV(vertex);
			// A key already on the model vertex is carried over unchanged.
			if (!refKeyFEV.IsNull)
			{
				AppendKey(vertex, refKeyFEV);
				return;
			}
			Point3d key = new Point3d(vertex.cartPoint.x, vertex.cartPoint.y, vertex.cartPoint.z);
			// A vertex at a contour point gets a fresh key from that point's id; any other vertex
			// derives one from the edge key with data.
			if (m_contourPoints.ContainsKey(key))
			{
				int eltmId = Convert.ToInt32(m_contourPoints[key]);
				AppendKey(vertex, CreateKey(RefKeyFEV.Topology.VERTEX, eltmId));
			}
			else
			{
				AppendKey(vertex, ReuseKey(baseEdgeKey, RefKeyFEV.Topology.VERTEX, data));
			}
		}

		private RefKeyFEV KeyExists(MbTopologyItem item)
		{
			if (item == null)
			{
				return null;
			}
			// Matches by EqualsPtr with a linear scan rather than the dictionary's own key lookup.
			IEnumerable<KeyValuePair<MbTopologyItem, RefKeyFEV>> source = m_refKeyTopologyItems.Where((KeyValuePair<MbTopologyItem, RefKeyFEV> n) => n.Key.EqualsPtr(item));
			if (source.Count() == 0)
			{
				return null;
			}
			return source.First().Value;
		}

		private void AppendKey(MbTopologyItem item, RefKeyFEV key)
		{
			// Null or empty keys and items that already have a key are ignored, so the first key
			// stored wins.
			if (item != null && key != null && !key.IsNull && KeyExists(item) == null)
			{
				m_refKeyTopologyItems.Add(item, key);
			}
		}

		private RefKeyFEV CreateKey(RefKeyFEV.Topology topology, int eltmId)
		{
			RefKeyFEV refKeyFEV = new RefKeyFEV();
			refKeyFEV.InitByElemID(topology, eltmId);
			return refKeyFEV;
		}

		private RefKeyFEV ReuseKey(RefKeyFEV reuseKey, RefKeyFEV.Topology topology, int data = -1)
		{
			RefKeyFEV refKeyFEV = new RefKeyFEV();
			// An absent or empty base key gives a new, uninitialised key instead of a reuse.
			if (reuseKey == null || reuseKey.IsNull)
			{
				return refKeyFEV;
			}
			refKeyFEV.InitByFeatureID(topology);
			refKeyFEV.AppendReuse(reuseKey, RefKeyFEV.CurrentFeatureID);
			// The default of -1 appends no data, which is how the two face keys in PrepareKeys are
			// told apart.
			if (data >= 0)
			{
				refKeyFEV.AppendData((uint)data);
			}
			return refKeyFEV;
		}
	}
}
