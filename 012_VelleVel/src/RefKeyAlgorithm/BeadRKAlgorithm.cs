/*
 * Assigns reference keys to the unkeyed faces, edges and vertices of a solid that lie next to
 * sheet faces which already carry keys, working through one contour geometry at a time. The
 * constructor indexes every topology item of the solid by pointer. StartAlgorithm collects the
 * seed edges and the round, torus and sphere faces, and passes both lists to one
 * ContourParalellEdges per contour. Each of these sorts the edges into current and opposite, left
 * and right groups, then builds Step chains of PerimeterFace rows that walk outward across faces.
 * Steps draw fresh keys through CreateNewKey and record them through AddRefKey, so the element
 * counters and the pointer-keyed key map are shared by all contours. The recorded keys are
 * applied, only to items that still have none, after the contours are processed.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;


namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
	/// <summary>
	/// StartAlgorithm is the entry point overridden from the base class, which receives the solid;
	/// every list and map below is filled from that solid in the constructor.
	/// </summary>
	class BeadRKAlgorithm : RKAlgorithmBase
	{
		/// <summary>
		/// Per-kind element counters, starting at zero, that CreateNewKey reads and then
		/// increments, so the n-th edge key requested across all contours gets element ID n-1.
		/// </summary>
		int m_edgeElemenIndex;
		int m_vertexElemenIndex;
		int m_faceElemenIndex;
		/// <summary>
		/// Edges of sheet faces that already carry a key, kept only when the edge itself has none;
		/// Distinct drops an edge reached from two such faces. These are the seeds the contours
		/// classify, and the list shrinks as contours consume it.
		/// </summary>
		List<MbCurveEdge> GetBaseCurves()
		{
			return m_faces
				.Where(n => n.IsSheetFace() && !SmUtils.GetRefKeyFEV(n).IsNull)
				.SelectMany(n => n.GetAllEdges())
				.Distinct()
				.Where(n => SmUtils.GetRefKeyFEV(n).IsNull)
				.ToList();
		}
		/// <summary>
		/// Unkeyed faces whose geometry is round, torus segment or sphere segment. This one list is
		/// passed by reference through every Step, and each Step strips the faces it claims, so
		/// SetCommonFace only matches the faces left over.
		/// </summary>
		List<MbFace> GetClosingFaces()
		{
			List<EntityGeomType> types = new List<EntityGeomType>() { EntityGeomType.Geom_Round, EntityGeomType.kTorusSegment, EntityGeomType.kSphereSegment };
			return m_faces
				.Where(n => types.Contains(n.GetEntityGeometry().GeometryType))
				.Where(n => SmUtils.GetRefKeyFEV(n).IsNull)
				.ToList();
		}
		/// <summary>
		/// One ContourParalellEdges is built per entry, in list order.
		/// </summary>
		List<Pelvira.Geometry.EntityGeometry> m_entityGeometries = new List<Pelvira.Geometry.EntityGeometry>();
		/// <summary>
		/// Keys gathered from all Steps, stored by item pointer; AddRefKey keeps the first key for
		/// a pointer and ignores later ones.
		/// </summary>
		Dictionary<MbRefItemPtr, RefKeyFEV> m_refKeyTopologyItems = new Dictionary<MbRefItemPtr, RefKeyFEV>();
		Dictionary<MbRefItemPtr, Pelvira.Geometry.EntityGeometry> m_curveEdgesGeometry = new Dictionary<MbRefItemPtr, Pelvira.Geometry.EntityGeometry>();
		/// <summary>
		/// Pointer-to-item lookup that StartAlgorithm uses to turn the pointer keys of
		/// m_refKeyTopologyItems back into items.
		/// </summary>
		Dictionary<MbRefItemPtr, MbTopologyItem> m_topologyItems = new Dictionary<MbRefItemPtr, MbTopologyItem>();
		List<MbCurveEdge> m_curveEdges = new List<MbCurveEdge>();
		List<MbFace> m_faces = new List<MbFace>();
		List<MbVertex> m_vertices = new List<MbVertex>();
		/// <summary>
		/// Contour plane onto which edges are projected whenever they are compared with the contour
		/// geometry.
		/// </summary>
		Plane3d plane;
		public BeadRKAlgorithm(MbSolid newSolid,  List<Pelvira.Geometry.EntityGeometry> EntityGeometries, Plane3d plane) : base(newSolid)
		{
			m_entityGeometries = EntityGeometries;
			this.plane = plane;

			// Every topology item of the solid is gathered once; the typed lists and the lookup
			// below are all filtered from this one collection.
			ICollection<MbTopologyItem> allTopologyItems = new List<MbTopologyItem>();


			newSolid.GetItems(allTopologyItems);


			// The exact type test keeps only items whose runtime type is MbCurveEdge itself, not a
			// derived type; the face and vertex filters below work the same way.
			m_curveEdges = allTopologyItems
				.Where(n => n.GetType() == typeof(MbCurveEdge))
				.Select(n => (MbCurveEdge)n).ToList();
			m_faces = allTopologyItems
				.Where(n => n.GetType() == typeof(MbFace))
				.Select(n => n as MbFace).ToList();
			m_vertices =  allTopologyItems
				.Where(n => n.GetType() == typeof(MbVertex))
				.Select(n => n as MbVertex).ToList();
			// ToDictionary throws if two items report the same MPtr, so pointers must be unique
			// within the solid.
			m_topologyItems = allTopologyItems.ToDictionary(n => n.MPtr, n => n);


		}
		/// <summary>
		/// Collects keys for all contours and then applies them. Keys are written only by the final
		/// loop, so any early return before it leaves the solid unchanged.
		/// </summary>
		override protected void StartAlgorithm()
		{
			// Filled from the pointer-keyed map only after every contour has been processed.
			Dictionary<MbTopologyItem, RefKeyFEV> refKeyByBaseTopology = new Dictionary<MbTopologyItem, RefKeyFEV>();

			try
			{
				// BaseCurves and closingFaces are single lists shared by every contour. initByLine
				// and initByArc remove the edges they classify, and Steps remove the faces they
				// claim, so each later contour works only on what remains.
				List<MbCurveEdge> BaseCurves = GetBaseCurves();
				List<MbFace> closingFaces = GetClosingFaces();


				// With no seed edges there is nothing to key.
				if (BaseCurves.Count == 0)
					return;

				for (int i = 0; i < m_entityGeometries.Count; i++)
				{ 
					// A contour whose geometry is neither a line nor an arc, or whose
					// classification fails, is not ready. Returning at that point also drops the
					// keys already gathered for earlier contours.
					ContourParalellEdges contourParalellEdges = new ContourParalellEdges(m_entityGeometries[i],BaseCurves, plane);
					if (!contourParalellEdges.isReady)
						return;
					else
						contourParalellEdges.SetKeyByBaseTopology(CreateNewKey, AddRefKey, ref closingFaces);
				}


				// Translates pointers back to items and passes on only items that still have no
				// key; a pointer missing from the lookup is dropped.
				foreach (var pair in m_refKeyTopologyItems)
				{
					MbTopologyItem item = null;
					if (m_topologyItems.TryGetValue(pair.Key, out item))
					{
						if (SmUtils.GetRefKeyFEV(item).IsNull)
							refKeyByBaseTopology.Add(item, pair.Value);
					}
				}


				

			}
			catch (Exception ex)
			{
				// An exception anywhere in the block ends collection, but the loop below still
				// applies whatever pairs were added to refKeyByBaseTopology before it was thrown.
				ex.GetType();
			}

			foreach(var pair in refKeyByBaseTopology)
				SetRefKeyToTopologyElement(pair.Value, pair.Key, true);
		}
		/// <summary>
		/// Bound as the SetNewKey delegate for every Step. Null items and null or empty keys are
		/// ignored, and the first key recorded for a pointer wins, so the order in which Steps call
		/// this decides which key an item keeps.
		/// </summary>
		private void AddRefKey(MbTopologyItem item, RefKeyFEV key)
			{
			if (item == null || key == null || key.IsNull)
				return;

			if (!m_refKeyTopologyItems.ContainsKey(item.MPtr))
				m_refKeyTopologyItems.Add(item.MPtr, key);
		}
		/// <summary>
		/// Bound as the GetNewKey delegate. Each call uses the current counter for its kind as the
		/// element ID and then advances that counter. SetKeys asks for two edge keys and four
		/// vertex keys per Step, and the current Step is keyed before the opposite one. So the
		/// first contour's current Step gets edge IDs 0 and 1 and vertex IDs 0 to 3, and its
		/// opposite Step gets edge IDs 2 and 3 and vertex IDs 4 to 7.
		/// </summary>
		private RefKeyFEV CreateNewKey(RefKeyFEV.Topology topology)
		{
			 
			RefKeyFEV key = new RefKeyFEV();
			switch (topology)
			{
				case RefKeyFEV.Topology.Face:
					key.InitByElemID(topology, m_faceElemenIndex);
					m_faceElemenIndex++;
					break;
				case RefKeyFEV.Topology.Edge:
					key.InitByElemID(topology, m_edgeElemenIndex);
					m_edgeElemenIndex++;
					break;
				case RefKeyFEV.Topology.Vertex:
					key.InitByElemID(topology, m_vertexElemenIndex);
					m_vertexElemenIndex++;
					break;
				default:
					// Any other topology yields null, which AddRefKey, SetVertex and CreateKey all
					// treat as no key.
					return null;
			}
			return key;
		}

		/// <summary>
		/// Classifies the seed edges against one contour geometry into four groups. Current or
		/// opposite depends on which sheet-face level an edge lies on; left or right depends on
		/// which side of the contour it falls when projected onto the plane. SetKeyByBaseTopology
		/// then turns each level into a Step.
		/// </summary>
		class ContourParalellEdges
		{
			Pelvira.Geometry.EntityGeometry mcContourEdgeGeometry;
			readonly Plane3d m_contourPlane = null;
			/// <summary>
			/// Stays false when the constructor returns early or when the contour geometry is
			/// neither LINE nor CIRCARC.
			/// </summary>
			public readonly bool isReady = false;
			/// <summary>
			/// The current groups hold edges at the contour's own level, and the opposite groups
			/// hold edges at the other level.
			/// </summary>
			List<MbCurveEdge> m_currentLeftEdeges = new List<MbCurveEdge>();
			List<MbCurveEdge> m_currentRightEdeges = new List<MbCurveEdge>();
			List<MbCurveEdge> m_oppositeLeftEdeges = new List<MbCurveEdge>();
			List<MbCurveEdge> m_oppositeRightEdeges = new List<MbCurveEdge>();
			public ContourParalellEdges(Pelvira.Geometry.EntityGeometry ContourEdgeGeometry, List<MbCurveEdge> BaseCurves, Plane3d plane)
			{
				// Leaving here keeps isReady false, which makes StartAlgorithm stop.
				if (ContourEdgeGeometry == null || BaseCurves == null || BaseCurves.Count == 0  || plane == null)
					return;

				m_contourPlane = plane;

				mcContourEdgeGeometry = ContourEdgeGeometry;
				switch (mcContourEdgeGeometry.GeometryType)
				{
					case EntityGeomType.LINE:
						isReady = initByLine(BaseCurves);
						break;
					case EntityGeomType.CIRCARC:
						isReady = initByArc(ref BaseCurves);
						break;
				}

			}

			/// <summary>
			/// Handles a straight contour. Only seed edges that are straight and parallel to the
			/// contour are considered, and they must fall into exactly two distance levels. The
			/// classified edges are removed from the shared BaseCurves list before true is
			/// returned.
			/// </summary>
			private bool initByLine(List<MbCurveEdge> BaseCurves)
			{
				
				if (mcContourEdgeGeometry.GeometryType != EntityGeomType.LINE || mcContourEdgeGeometry.LineSeg == null)
					return false;

				List<MbCurveEdge> parallelCurveSegment = new List<MbCurveEdge>();

				foreach (var geom in BaseCurves)
				{
					Pelvira.Geometry.EntityGeometry contourEdgeGeom = geom.GetEntityGeometry();
					if (contourEdgeGeom.LineSeg == null)
						continue;

					if (contourEdgeGeom.LineSeg.IsParallelTo(mcContourEdgeGeometry.LineSeg))
						parallelCurveSegment.Add(geom);

				}
				 
				// Groups edges by the distance from the plane of each edge's first sheet face to
				// the contour start point. The group whose key is exactly 0.0 is the contour's own
				// level, and the other group is the opposite level; these keys are unrounded
				// doubles.
				Dictionary<double, List<MbCurveEdge>> resultByDistance = parallelCurveSegment
						.GroupBy(n => n.GetSheetFaces().First().GetEntityGeometry().Plane.DistanceTo(mcContourEdgeGeometry.LineSeg.StartPoint))
						.ToDictionary(n => n.Key, n => n.ToList());

				// A single level, or three or more distinct distances, fails the whole contour.
				if (resultByDistance.Count != 2)
					return false;

				List<MbCurveEdge> computedEdges = new List<MbCurveEdge>();
				foreach (var geom in resultByDistance)
				{
					List<Tuple<double, MbCurveEdge>> right = new List<Tuple<double, MbCurveEdge>>();
					List<Tuple<double, MbCurveEdge>>left = new List<Tuple<double, MbCurveEdge>>();


					Curve3d Geometry = mcContourEdgeGeometry.AsCurve();
					// The contour projected onto the plane along the plane's normal; each edge is
					// projected the same way below, so distances are measured within the plane.
					LineEnt3d GeometryProjectLine = Geometry.Project(m_contourPlane, m_contourPlane.Normal, Service.Tol3d) as LineEnt3d;
					foreach (MbCurveEdge CurveEdge in geom.Value)
					{
						// Parameters of the edge's end vertices on the contour, ordered and
						// rounded to seven digits. The edge is kept only when both lie within 0 to
						// 1: vertices at 0.25 and 0.75 pass, while vertices at -0.1 and 0.5 cause
						// the edge to be skipped.
						double begParam = Math.Round(Math.Min(Geometry.ParamOf(CurveEdge.begVertex.ConvertToPoint3d(), Service.Tol3d), Geometry.ParamOf(CurveEdge.endVertex.ConvertToPoint3d(), Service.Tol3d)), 7);
						double endParam = Math.Round(Math.Max(Geometry.ParamOf(CurveEdge.begVertex.ConvertToPoint3d(), Service.Tol3d), Geometry.ParamOf(CurveEdge.endVertex.ConvertToPoint3d(), Service.Tol3d)), 7);

						if (begParam < 0 || endParam > 1)
							continue;

						LineEnt3d oppositeProjectLine = CurveEdge.GetEntityGeometry().AsCurve().Project(m_contourPlane, m_contourPlane.Normal, Service.Tol3d) as LineEnt3d;

						// The edge is offset by its own distance to the contour. If the +distance
						// offset overlaps the contour, the edge is on the right; otherwise the
						// -distance offset is tried for the left. An edge that matches neither
						// side is left out, and continue keeps a matched edge from being counted
						// twice.
						double distance = GeometryProjectLine.DistanceTo(oppositeProjectLine);
						List<Curve3d> rightOffsetCurve = oppositeProjectLine.GetTrimmedOffset(distance, m_contourPlane.Normal, GeOffsetCrvExtType.Arc, Service.Tol3d);

						if (rightOffsetCurve.Count > 0)
						{
							LineEnt3d tempSegment = null;
							if (GeometryProjectLine.Overlap(rightOffsetCurve[0] as LineEnt3d, out tempSegment, Service.Tol3d))
							{
								right.Add(new Tuple<double, MbCurveEdge>(Math.Round(distance, 7), CurveEdge));
								continue;
							}
						}


						List<Curve3d> leftOffsetCurve = oppositeProjectLine.GetTrimmedOffset(-distance, m_contourPlane.Normal, GeOffsetCrvExtType.Arc, Service.Tol3d);
						if (leftOffsetCurve.Count > 0)
						{
							LineEnt3d tempSegment = null;
							if (GeometryProjectLine.Overlap(leftOffsetCurve[0] as LineEnt3d, out tempSegment, Service.Tol3d))
							{
								left.Add(new Tuple<double, MbCurveEdge>(Math.Round(distance, 7), CurveEdge));
								continue;
							}
						}

					}
					if (left.Count > 0)
					{
						// Only the nearest row on this side is kept: left edges at rounded
						// distances 2.0, 2.0 and 5.0 leave the two at 2.0.
						List<MbCurveEdge> ListSetment = left.GroupBy(n => n.Item1).OrderBy(n => n.Key).First().Select(n => n.Item2).ToList();
						if (geom.Key == 0.0)
							m_currentLeftEdeges = ListSetment;
						else
							m_oppositeLeftEdeges = ListSetment;

						// Collected so they can be removed from BaseCurves once both levels are
						// done.
						computedEdges.AddRange(ListSetment);
					}

					if (right.Count > 0)
					{
						List<MbCurveEdge> ListSetment = right.GroupBy(n => n.Item1).OrderBy(n => n.Key).First().Select(n => n.Item2).ToList();
						if (geom.Key == 0.0)
							m_currentRightEdeges = ListSetment;
						else
							m_oppositeRightEdeges = ListSetment;
						computedEdges.AddRange(ListSetment);
					}

				}

				// Removing the classified edges from the shared list keeps later contours from
				// classifying them again.
				foreach (var geom in computedEdges)
					BaseCurves.Remove(geom);

				return true;
			}
			
			/// <summary>
			/// Handles an arc contour. An arc seed edge is taken when its projected circle has the
			/// contour's center. If its start point lies on the contour plane (distance exactly 0)
			/// it is current, otherwise opposite. A radius smaller than the contour's makes it
			/// left; an equal or larger radius makes it right. Returns true once the type check
			/// passes, even when no edge matched.
			/// </summary>
			private bool initByArc(ref List<MbCurveEdge> BaseCurves)
			{
				if (mcContourEdgeGeometry.GeometryType != EntityGeomType.CIRCARC || mcContourEdgeGeometry.CircArc == null)
					return false;
				List<MbCurveEdge> ComputedCurveEdge = new List<MbCurveEdge>();
				foreach (var geom in BaseCurves)
				{
					Pelvira.Geometry.EntityGeometry tEntityGeometry = geom.GetEntityGeometry();
					if (tEntityGeometry.CircArc == null)
						continue;

					CircArc3d circle = tEntityGeometry.AsCurve().Project(m_contourPlane, m_contourPlane.Normal, Service.Tol3d) as CircArc3d;
					if (circle.Center.IsEqualTo(mcContourEdgeGeometry.CircArc.Center))
					{
						if (m_contourPlane.DistanceTo(tEntityGeometry.AsCurve().StartPoint) == 0)
						{
							if (mcContourEdgeGeometry.CircArc.Radius > tEntityGeometry.CircArc.Radius)
								m_currentLeftEdeges.Add(geom);
							else
								m_currentRightEdeges.Add(geom);

							ComputedCurveEdge.Add(geom);
						}
						else
						{
							if (mcContourEdgeGeometry.CircArc.Radius > tEntityGeometry.CircArc.Radius)
								m_oppositeLeftEdeges.Add(geom);
							else
								m_oppositeRightEdeges.Add(geom);
							ComputedCurveEdge.Add(geom);
						}
					}
				}
				foreach (MbCurveEdge geom in ComputedCurveEdge)
					BaseCurves.Remove(geom);
				return true;
			}

			/// <summary>
			/// Builds perimeter rows for the four groups and one Step per level. The faces of both
			/// Steps, including those of their chained rows, are removed from the shared face list
			/// before keying, so SetCommonFace only finds faces that no row has claimed. The
			/// current Step is keyed first, which fixes the counter values it receives and, through
			/// AddRefKey, which key wins on an item both Steps reach.
			/// </summary>
			public void SetKeyByBaseTopology(Step.GetNewKey DoGetNewKey, Step.SetNewKey DoSetNewKey, ref List<MbFace> Faces)
			{
				List<PerimeterFace> leftPerimeters = Step.GetPerimeters(m_currentLeftEdeges, null, m_contourPlane, mcContourEdgeGeometry);
				List<PerimeterFace> rightPerimeters = Step.GetPerimeters(m_currentRightEdeges, null, m_contourPlane, mcContourEdgeGeometry);

				List<PerimeterFace> leftOppositePerimeters = Step.GetPerimeters(m_oppositeLeftEdeges, null, m_contourPlane, mcContourEdgeGeometry);
				List<PerimeterFace> rightOppositePerimeters = Step.GetPerimeters(m_oppositeRightEdeges, null, m_contourPlane, mcContourEdgeGeometry);


				Step CurrentStep = new Step(leftPerimeters,  rightPerimeters, m_contourPlane, mcContourEdgeGeometry);
				Step OppositeStep = new Step(leftOppositePerimeters, rightOppositePerimeters, m_contourPlane, mcContourEdgeGeometry);

				Faces.RemoveAll(n => CurrentStep.OtherFaces.FindIndex(m => n.EqualsPtr(m)) >= 0);
				Faces.RemoveAll(n => OppositeStep.OtherFaces.FindIndex(m => n.EqualsPtr(m)) >= 0);

				
				CurrentStep.SetKeys(DoGetNewKey, DoSetNewKey, ref Faces);
				OppositeStep.SetKeys(DoGetNewKey, DoSetNewKey, ref Faces);
				
			}


			/// <summary>
			/// One unkeyed face reached from a seed edge. The face's edge loop is walked into an
			/// ordered chain starting at that edge. Its edges are then split into current edges on
			/// the seed's side and opposite edges across the face, and PrepareEdges cuts the chain
			/// into runs around them. Steps read the face and both split lists.
			/// </summary>
			public class PerimeterFace
			{
				/// <summary>
				/// Both split lists stay null when the constructor returns early because edges is
				/// null or empty, before the lists are created.
				/// </summary>
				public List<MbCurveEdge> m_oppositeLinesSplit { get; private set; }
				public List<MbCurveEdge> m_currentLinesSplit { get; private set; }
				public readonly bool isReady = false;
				 
				List<MbCurveEdge> m_currentLines = new List<MbCurveEdge>();
				List<MbCurveEdge> m_oppositeLines = new List<MbCurveEdge>();
				List<MbCurveEdge> m_leftLines = new List<MbCurveEdge>();
				List<MbCurveEdge> m_rightLines = new List<MbCurveEdge>();
				/// <summary>
				/// Edges of this face on the seed's row that were not in the input and that no
				/// current edge touches within their span; Steps feed them back through
				/// AddLeftCurveEdges or AddRightCurveEdges.
				/// </summary>
				public List<MbCurveEdge> m_addingCurrentLines = new List<MbCurveEdge>();
				public MbFace m_face { get; private set; }

				/// <summary>
				/// Each loop edge maps to its two vertices in walk order; the methods below read
				/// the keys back as the loop order and use their positions as indices.
				/// </summary>
				Dictionary<MbCurveEdge, List<MbVertex>> m_orientedCurveEdges = new Dictionary<MbCurveEdge, List<MbVertex>>();
				public PerimeterFace(List<MbCurveEdge> edges, Plane3d contourPlane, List<MbFace> ignoreFace, Pelvira.Geometry.EntityGeometry contourEdgeGeometry)
				{


					if (edges == null || edges.Count == 0)
						return;


					m_currentLinesSplit = new List<MbCurveEdge>();
					m_oppositeLinesSplit = new List<MbCurveEdge>();

					// Only the first edge starts the walk; the other input edges are matched later
					// by whether they lie on the same face.
					MbCurveEdge edge = edges[0];

					if (!initPerimeter(edge, ignoreFace))
						return;

					Pelvira.Geometry.EntityGeometry geometry = edge.GetEntityGeometry();

					if (geometry.CircArc != null)
					{
						if (!initWithArc(geometry, contourPlane, edges))
							return;
					}
					else if (geometry.LineSeg != null)
					{
						if (!initWithLine(edges, contourPlane, contourEdgeGeometry))
							return;
					}

					PrepareEdges();

					isReady = true;
				}
				/// <summary>
				/// Picks the single neighbour face of the edge that has no key and is not ignored;
				/// with no candidate, or with two, the perimeter is not built. It then walks the
				/// loop. For a rectangle A-B-C-D entered by edge A→B, the chain is A→B, B→C, C→D,
				/// D→A. The walk stops when no unprocessed edge holds the current vertex.
				/// </summary>
				private bool initPerimeter(MbCurveEdge edge, List<MbFace> ignoreFace)
				{
					if (ignoreFace == null)
						ignoreFace = new List<MbFace>();

					List<MbFace> faces = edge
						.GetFaces()
						.Where(n => SmUtils.GetRefKeyFEV(n).IsNull)
						.Where(n => ignoreFace.FindIndex(m => m.EqualsPtr(n)) == -1)
						.ToList();
					if (faces.Count != 1)
						return false;

					m_face = faces[0];
						

					List<MbCurveEdge> UnprocessedEdge = m_face.GetAllEdges()
						.Where(n => !n.EqualsPtr(edge))
						.ToList();

					MbVertex nextVertex = edge.endVertex;
					m_orientedCurveEdges.Add(edge, new List<MbVertex> { edge.begVertex, edge.endVertex });
					while (UnprocessedEdge.Count > 0)
					{
						MbCurveEdge Neighbour = UnprocessedEdge.Find(n => n.ContaintVertex(nextVertex));
						if (Neighbour == null)
							break;

						// Recording the vertices in walk order gives each edge an orientation
						// along the loop, independent of the edge's own begin and end.
						MbVertex nextNextVertex = Neighbour.GetOppositeVertexPtr(nextVertex);

						m_orientedCurveEdges.Add(Neighbour, new List<MbVertex> { nextVertex, nextNextVertex });

						UnprocessedEdge.Remove(Neighbour);


						nextVertex = nextNextVertex;
					}


					return true;
				}
				/// <summary>
				/// Projects a straight edge onto the plane and returns its distance to the contour
				/// curve, rounded to seven digits so that edges on one row share the same key.
				/// </summary>
				private double GetDistanceToContour(MbCurveEdge edge, Plane3d contourPlane, Pelvira.Geometry.EntityGeometry contourEdgeGeom)
				{
					Curve3d geometry = edge.GetEntityGeometry().AsCurve();
					LineSeg3d GeometryProjectLine = geometry.Project(contourPlane, contourPlane.Normal, Service.Tol3d) as LineSeg3d;

					return Math.Round(contourEdgeGeom.AsCurve().DistanceTo(GeometryProjectLine), 7);
				}
				/// <summary>
				/// Current edges are the input edges that lie on this face. The other straight loop
				/// edges parallel to the seed are grouped by distance to the contour. The opposite
				/// row is the farthest group when the seed is nearer than all of them, and the
				/// nearest group otherwise. A seed at 1.0 with rows at 3.0 and 5.0 gives 5.0; a
				/// seed at 5.0 with rows at 1.0 and 3.0 gives 1.0. A face with no other parallel
				/// edge has no opposite row.
				/// </summary>
				private bool initWithLine(List<MbCurveEdge> edges, Plane3d contourPlane, Pelvira.Geometry.EntityGeometry contourEdgeGeometry)
				{
					if (edges == null || edges.Count == 0)
						return false;

					List<MbCurveEdge> perimeter = m_orientedCurveEdges.Select(n => n.Key).ToList();
					MbCurveEdge edge = edges[0];
					m_currentLinesSplit = edges.Where(n => perimeter.Find(m => m.EqualsPtr(n)) != null).ToList();

					LineSeg3d segment = edge.GetEntityGeometry().LineSeg;

					List<MbCurveEdge> parallelsEdges = perimeter
						.Where(n => m_currentLinesSplit.Find(m => m.EqualsPtr(n)) == null)
						.Select(n => new Tuple<LineSeg3d, MbCurveEdge>(n.GetEntityGeometry().LineSeg, n))
						.Where(n => n.Item1 != null)
						.Where(n => n.Item1.IsParallelTo(segment))
						.Select(n => n.Item2)
						.ToList();


					if (parallelsEdges.Count == 0)
						return true;

					Dictionary<double, List<MbCurveEdge>> parallelEdges = new Dictionary<double, List<MbCurveEdge>>();

					foreach (MbCurveEdge edg in parallelsEdges)
					{
						double distance = GetDistanceToContour(edg, contourPlane, contourEdgeGeometry);
						if (parallelEdges.ContainsKey(distance))
							parallelEdges[distance].Add(edg);
						else
							parallelEdges.Add(distance, new List<MbCurveEdge> { edg });
					}

					double currentDistance = GetDistanceToContour(edge, contourPlane, contourEdgeGeometry);
					double min = parallelEdges.Min(n => n.Key);
					double max = parallelEdges.Max(n => n.Key);

					if (currentDistance < min)
						m_oppositeLinesSplit = parallelEdges.First(n => n.Key == max).Value;
					else
						m_oppositeLinesSplit = parallelEdges.First(n => n.Key == min).Value;



					// Other edges at the seed's own distance are added to the current ones only
					// when no current edge has a vertex whose parameter on that edge's curve lies
					// within 0 to 1, that is, only when they do not meet a current edge.
					if (parallelEdges.TryGetValue(currentDistance, out List<MbCurveEdge> closedParallelEdges))
					{
						

						closedParallelEdges = closedParallelEdges.Where(n => m_oppositeLinesSplit.FindIndex(m => m.EqualsPtr(n)) == -1).ToList();
						for (int i = 0; i < closedParallelEdges.Count; i++)
						{
							Curve3d _geom = closedParallelEdges[i].GetEntityGeometry().AsCurve();
							if (m_currentLinesSplit.SelectMany(n => new List<double> { Math.Round(_geom.ParamOf(n.begVertex.ConvertToPoint3d(), Service.Tol3d), 7), Math.Round(_geom.ParamOf(n.endVertex.ConvertToPoint3d(), Service.Tol3d), 7) })
								.Where(n => n >= 0 && n <= 1).Count() <= 0)

								m_addingCurrentLines.Add(closedParallelEdges[i]);
						}

						if (m_addingCurrentLines.Count > 0)
							m_currentLinesSplit.AddRange(m_addingCurrentLines);
					}
					return true;
				}

				/// <summary>
				/// Sorts the loop's arc edges that share the projected center of the seed arc.
				/// Those whose radius matches the seed's to seven digits are current, including the
				/// seed itself; the rest are opposite. Here contourEdgeEntity is the seed edge's
				/// geometry, as the constructor passes it.
				/// </summary>
				private bool initWithArc(Pelvira.Geometry.EntityGeometry contourEdgeEntity, Plane3d contourPlane, List<MbCurveEdge> edges)
				{
					if (contourPlane == null || contourEdgeEntity.CircArc == null)
						return false;



					CircArc3d circle = contourEdgeEntity.CircArc.Project(contourPlane, contourPlane.Normal, Service.Tol3d) as CircArc3d;
					if (circle == null)
						return false;

					foreach (MbCurveEdge edgeOPT in m_orientedCurveEdges.Select(n => n.Key).ToList())
					{
						Pelvira.Geometry.EntityGeometry edgeOPTEntity = edgeOPT.GetEntityGeometry();
						if (edgeOPTEntity.CircArc == null)
							continue;


						CircArc3d circleCur = edgeOPTEntity.CircArc.Project(contourPlane, contourPlane.Normal, Service.Tol3d) as CircArc3d;
						if (circleCur == null)
							continue;


						if (circleCur.Center.IsEqualTo(circle.Center, Service.Tol3d))
						{
							if (Math.Round(circleCur.Radius - contourEdgeEntity.CircArc.Radius, 7) == 0)
								m_currentLinesSplit.Add(edgeOPT);
							else
								m_oppositeLinesSplit.Add(edgeOPT);
						}
					}
					return true;
				}

				/// <summary>
				/// Cuts the loop chain into runs by index. With six loop edges, current at index 0
				/// and opposite at index 3, the opposite run is [3], the current run [0], the right
				/// run [1, 2] and the left run [4, 5]. Current indices above the opposite run wrap
				/// around and are placed ahead of those from the start of the chain.
				/// </summary>
				private void PrepareEdges()
				{
					if (m_oppositeLinesSplit.Count == 0)
						return;


					List<MbCurveEdge> perimeter = m_orientedCurveEdges.Select(n => n.Key).ToList();

					List<int> operaIndexesEdge = m_oppositeLinesSplit.Select(n => perimeter.FindIndex(m => m.EqualsPtr(n))).ToList();
					int oppositeMin = operaIndexesEdge.Min();
					int oppositeMax = operaIndexesEdge.Max();
					m_oppositeLines = perimeter.GetRange(oppositeMin, oppositeMax - oppositeMin + 1).ToList();


					List<int> curIndexesEdge = m_currentLinesSplit.Select(n => perimeter.FindIndex(m => m.EqualsPtr(n))).ToList();
					int currentMin = curIndexesEdge.Where(n => n < oppositeMin).Max();
					int currentMax = curIndexesEdge.Where(n => n > oppositeMax).Count() > 0
						? curIndexesEdge.Where(n => n > oppositeMax).Min() : -1;

					if (currentMax >= 0)
						m_currentLines.AddRange(perimeter.GetRange(currentMax, perimeter.Count - currentMax).ToList());

					m_currentLines.AddRange(perimeter.GetRange(0, currentMin + 1).ToList());


					m_rightLines = perimeter.GetRange(currentMin + 1, oppositeMin - currentMin - 1).ToList();
					m_leftLines = perimeter.GetRange(oppositeMax + 1, perimeter.Count - oppositeMax - (currentMax < 0 ? 0 : perimeter.Count - currentMax) - 1).ToList();



				}
			}
			/// <summary>
			/// One row of faces on each side of the contour, together with the edges that bound the
			/// row. A Step chains to the next row outward through memberStep, which is built from
			/// this row's opposite edges, and that row reaches back through parentStep. Keys for a
			/// chained row are derived from the keys of the row before it.
			/// </summary>
			public class Step
			{
				MbFace m_leftCommonFace;
				MbFace m_rightCommonFace;
				List<MbCurveEdge> m_leftCurves = new List<MbCurveEdge>();
				List<MbCurveEdge> m_rightCurves = new List<MbCurveEdge>();
				List<MbFace> m_leftFaces = new List<MbFace>();
				List<MbFace> m_rightFaces = new List<MbFace>();
				Step parentStep = null;
				Step memberStep = null;
				Plane3d m_contourPlane;
				Pelvira.Geometry.EntityGeometry m_contourEdgeGeometry;
				/// <summary>
				/// Chained row: shares the contour plane and geometry of its parent and starts with
				/// empty lists.
				/// </summary>
				private Step(Step parent)
				{
					parentStep = parent;
					m_contourEdgeGeometry = parent.m_contourEdgeGeometry;
					m_contourPlane = parent.m_contourPlane;

				}
				/// <summary>
				/// The root row's curves are the current edges of its perimeters; PreparePerimeters
				/// then fills its faces and builds the rows beyond it.
				/// </summary>
				public Step(List<PerimeterFace> leftPerimeters, List<PerimeterFace> rightPerimeters,Plane3d contourPlane,Pelvira.Geometry.EntityGeometry contourEdgeGeometry)
				{
 
					m_contourPlane = contourPlane;
					m_contourEdgeGeometry = contourEdgeGeometry;

					m_leftCurves = leftPerimeters.SelectMany(n => n.m_currentLinesSplit).ToList();
					m_rightCurves = rightPerimeters.SelectMany(n => n.m_currentLinesSplit).ToList();

					PreparePerimeters(leftPerimeters, rightPerimeters, this);
				}
				/// <summary>
				/// Faces of this row and of every row chained after it, possibly with repeats.
				/// </summary>
				public List<MbFace> OtherFaces
				{
					get
					{
						List<MbFace> faces = new List<MbFace>();
						faces.AddRange(m_leftFaces);
						faces.AddRange(m_rightFaces);
						if (memberStep != null)
							faces.AddRange(memberStep.OtherFaces);
						return faces;
					}
				}
				/// <summary>
				/// New faces are added unless already present. An edge is kept only when it is new
				/// and lies at the same rounded distance from the contour as the first right curve:
				/// with that curve at 2.5, an edge at 2.5 joins and an edge at 3.0 does not. Kept
				/// edges are also expanded through ComputingAddingEdge. With no right curves yet,
				/// only the faces are taken.
				/// </summary>
				private void AddRightCurveEdges(List<MbCurveEdge> edges, List<MbFace> faces = null)
				{
					if (faces != null && faces.Count > 0)
					{
						faces = faces.Where(n => m_rightFaces.FindIndex(m => m.EqualsPtr(n)) == -1).ToList();
						m_rightFaces.AddRange(faces);
					}

					if (m_rightCurves.Count == 0 || edges == null || edges.Count == 0)
						return;

					double distance = Math.Round(m_rightCurves[0].GetEntityGeometry().AsCurve().DistanceTo(m_contourEdgeGeometry.AsCurve()), 7);
					edges = edges.Where(n => m_rightCurves.FindIndex(m => m.EqualsPtr(n)) == -1)
						.Where(n => Math.Round(n.GetEntityGeometry().AsCurve().DistanceTo(m_contourEdgeGeometry.AsCurve()), 7) == distance)
						.ToList();
					m_rightCurves.AddRange(edges);
					ComputingAddingEdge(edges, false);
				}
				/// <summary>
				/// Mirror of AddRightCurveEdges for the left side.
				/// </summary>
				private void AddLeftCurveEdges(List<MbCurveEdge> edges, List<MbFace> faces = null)
				{
					if (faces != null && faces.Count > 0)
					{
						faces = faces.Where(n => m_leftFaces.FindIndex(m => m.EqualsPtr(n)) == -1).ToList();
						m_leftFaces.AddRange(faces);
					}


					if (m_leftCurves.Count == 0 || edges == null || edges.Count == 0)
						return;

					double distance = Math.Round(m_leftCurves[0].GetEntityGeometry().AsCurve().DistanceTo(m_contourEdgeGeometry.AsCurve()), 7);
					edges = edges.Where(n => m_leftCurves.FindIndex(m => m.EqualsPtr(n)) == -1)
						.Where(n => Math.Round(n.GetEntityGeometry().AsCurve().DistanceTo(m_contourEdgeGeometry.AsCurve()), 7) == distance)
						.ToList();
					m_leftCurves.AddRange(edges);
					ComputingAddingEdge(edges, true);
				}

				/// <summary>
				/// Finds the closing faces that cap the row's two ends. Cap edges are edges of the
				/// first and last faces on each side whose two vertices both sit at the contour's
				/// start parameter, or both at its end parameter. The first listed face holding a
				/// start-cap edge becomes the left common face, and likewise for the end and the
				/// right common face. Both are removed from the shared list so later rows cannot
				/// take them. First and last are meaningful only after Order has sorted the faces.
				/// </summary>
				private void SetCommonFace(ref List<MbFace> Faces)
				{
					if (Faces == null || Faces.Count == 0)
						return;

					List<MbCurveEdge> leftCommonEdgeCurve = new List<MbCurveEdge>();
					List<MbCurveEdge> rightCommonEdgeCurve = new List<MbCurveEdge>();

					double begParam = Math.Round(m_contourEdgeGeometry.AsCurve().ParamOf(m_contourEdgeGeometry.AsCurve().StartPoint, Service.Tol3d), 7);
					double endParam = Math.Round(m_contourEdgeGeometry.AsCurve().ParamOf(m_contourEdgeGeometry.AsCurve().EndPoint, Service.Tol3d), 7);

					if (m_leftFaces.Count > 0)
					{
						leftCommonEdgeCurve.AddRange(m_leftFaces
							.First()
							.GetAllEdges()
							.Where(n => GetParamOf(n.begVertex) == begParam && GetParamOf(n.endVertex) == begParam));



						rightCommonEdgeCurve.AddRange(m_leftFaces.Last().GetAllEdges().Where(n => GetParamOf(n.begVertex) == endParam && GetParamOf(n.endVertex) == endParam));

					}

					if (m_rightFaces.Count > 0)
					{

						leftCommonEdgeCurve.AddRange(m_rightFaces.First().GetAllEdges().Where(n => GetParamOf(n.begVertex) == begParam && GetParamOf(n.endVertex) == begParam));
						rightCommonEdgeCurve.AddRange(m_rightFaces.Last().GetAllEdges().Where(n => GetParamOf(n.begVertex) == endParam && GetParamOf(n.endVertex) == endParam));

					}

					foreach (MbFace face in Faces)
					{
						List<MbCurveEdge> faceEdges = face.GetAllEdges();
						if (leftCommonEdgeCurve.Count > 0 && leftCommonEdgeCurve.Count(n => faceEdges.FindIndex(m => m.EqualsPtr(n)) >= 0) > 0)
							m_leftCommonFace = face;

						if (rightCommonEdgeCurve.Count > 0 && rightCommonEdgeCurve.Count(n => faceEdges.FindIndex(m => m.EqualsPtr(n)) >= 0) > 0)
							m_rightCommonFace = face;

						if (m_leftCommonFace != null && m_rightCommonFace != null)
							break;

					}
					Faces.Remove(m_leftCommonFace);
					Faces.Remove(m_rightCommonFace);

				}

				/// <summary>
				/// Builds perimeters behind newly added edges, ignoring faces already on that side,
				/// and passes their opposite edges and faces to parentStep on the same side.
				/// </summary>
				private void ComputingAddingEdge(List<MbCurveEdge> edges, bool isLeft)
				{                                                                                                    
					List<MbFace> ignore = isLeft ? m_leftFaces : m_rightFaces;
					List<PerimeterFace> Perimeters = GetPerimeters(edges, ignore, m_contourPlane, m_contourEdgeGeometry);

					if (Perimeters.Count == 0)
						return;

					List<MbCurveEdge> sheetEdge = Perimeters.SelectMany(n => n.m_oppositeLinesSplit).ToList();
					List<MbFace> faces = Perimeters.Select(n => n.m_face).ToList();

					if (isLeft)
						parentStep.AddLeftCurveEdges(sheetEdge, faces);
					else
						parentStep.AddRightCurveEdges(sheetEdge, faces);
				}
				/// <summary>
				/// Faces that lie on both sides, which happens when the left and right rows meet.
				/// </summary>
				List<MbFace> commonFaces
				{
					get { return m_leftFaces.Where(n => m_rightFaces.FindIndex(m => m.EqualsPtr(n)) >= 0).ToList(); }
				}
				
				/// <summary>
				/// Bound to CreateNewKey and AddRefKey by SetKeyByBaseTopology.
				/// </summary>
				public delegate RefKeyFEV GetNewKey(RefKeyFEV.Topology topology);
				public delegate void SetNewKey(MbTopologyItem item, RefKeyFEV key);

				/// <summary>
				/// Draws fresh keys in a fixed order, two edge keys and then four vertex keys.
				/// These key this row directly and, through derived keys, every row chained after
				/// it.
				/// </summary>
				public void SetKeys(GetNewKey DoNewKey, SetNewKey DoSetKey, ref List<MbFace> faces)
				{
					RefKeyFEV leftEdgeKey = DoNewKey(RefKeyFEV.Topology.Edge);
					RefKeyFEV rightEdgeKey = DoNewKey(RefKeyFEV.Topology.Edge);

					RefKeyFEV leftBeginVertexKey = DoNewKey(RefKeyFEV.Topology.Vertex);
					RefKeyFEV leftEndVertexKey = DoNewKey(RefKeyFEV.Topology.Vertex);
					RefKeyFEV rightBeginVertexKey = DoNewKey(RefKeyFEV.Topology.Vertex);
					RefKeyFEV rightEndVertexKey = DoNewKey(RefKeyFEV.Topology.Vertex);

					_setKeys(leftEdgeKey, rightEdgeKey, leftBeginVertexKey, leftEndVertexKey, rightBeginVertexKey, rightEndVertexKey, DoSetKey, ref faces);
				}
				/// <summary>
				/// parentStep is the row being filled: this Step at the root call, and the newly
				/// chained row in the recursive call. Extra same-row edges are merged in first. If
				/// any face is shared by both sides, the rows have met; each side's opposite edges
				/// and remaining faces are handed to the other side, and the chain ends. Otherwise
				/// a new row is made from the opposite edges. Its perimeters are found while
				/// ignoring this row's faces, so each lands on the face beyond, and this method
				/// runs again on it while any are found.
				/// </summary>
				private bool PreparePerimeters(List<PerimeterFace> leftPerimeters, List<PerimeterFace> rightPerimeters, Step parentStep)
				{

					if (leftPerimeters == null || rightPerimeters == null)
						return false;




					parentStep.m_leftFaces = leftPerimeters.Select(n => n.m_face).ToList();
					parentStep.m_rightFaces = rightPerimeters.Select(n => n.m_face).ToList();





					List<MbCurveEdge>  m_addingCurrentLines = leftPerimeters.SelectMany(n => n.m_addingCurrentLines).ToList();
					if (m_addingCurrentLines.Count > 0)
						parentStep.AddLeftCurveEdges(m_addingCurrentLines, null);


					m_addingCurrentLines = rightPerimeters.SelectMany(n => n.m_addingCurrentLines).ToList();
					if (m_addingCurrentLines.Count > 0)
						parentStep.AddRightCurveEdges(m_addingCurrentLines, null);



					if (leftPerimeters.Count == 0 && rightPerimeters.Count == 0)
						return true;



					if (parentStep.commonFaces.Count > 0)
					{
						List<MbFace> leftFaces = leftPerimeters.Where(n => parentStep.commonFaces.Find(m => m.EqualsPtr(n.m_face)) == null).Select(n => n.m_face).ToList();
						List<MbCurveEdge> leftEdgeCurves = leftPerimeters.SelectMany(n => n.m_oppositeLinesSplit).Where(n => parentStep.m_rightCurves.FindIndex(m => m.EqualsPtr(n)) == -1).ToList();
						if (leftFaces.Count > 0 || leftEdgeCurves.Count > 0)
							parentStep.AddRightCurveEdges(leftEdgeCurves, leftFaces);

						List<MbFace> rightFaces = rightPerimeters.Where(n => parentStep.commonFaces.Find(m => m.EqualsPtr(n.m_face)) == null).Select(n => n.m_face).ToList();
						List<MbCurveEdge> rightEdgeCurves = rightPerimeters.SelectMany(n => n.m_oppositeLinesSplit).Where(n => parentStep.m_leftCurves.FindIndex(m => m.EqualsPtr(n)) == -1).ToList();
						if (rightFaces.Count > 0 || rightEdgeCurves.Count > 0)
							parentStep.AddLeftCurveEdges(rightEdgeCurves, rightFaces);

						return true;
					}


					Step currentStep = new Step(parentStep);
					parentStep.memberStep = currentStep;

					currentStep.m_leftCurves = leftPerimeters.SelectMany(n => n.m_oppositeLinesSplit).ToList();
					currentStep.m_rightCurves = rightPerimeters.SelectMany(n => n.m_oppositeLinesSplit).ToList();

					List<PerimeterFace> newLeftPerimeters = GetPerimeters(currentStep.m_leftCurves, parentStep.m_leftFaces, m_contourPlane, m_contourEdgeGeometry);
					List<PerimeterFace> newRightPerimeters = GetPerimeters(currentStep.m_rightCurves, parentStep.m_rightFaces, m_contourPlane, m_contourEdgeGeometry);

					if (newLeftPerimeters.Count > 0 || newRightPerimeters.Count > 0)
						PreparePerimeters(newLeftPerimeters, newRightPerimeters, currentStep);






					return true;
				}
				/// <summary>
				/// Repeatedly starts a perimeter from the first edge not yet handled. A built
				/// perimeter marks all its current edges as handled; a failed one marks only that
				/// first edge, so the loop always moves on. For edges a and b on face F and edge c
				/// on face G, the first perimeter covers a and b on F, and the second covers c on
				/// G.
				/// </summary>
				public static List<PerimeterFace> GetPerimeters(List<MbCurveEdge> edges, List<MbFace> ignoreFace, Plane3d contourPlane, Pelvira.Geometry.EntityGeometry contourEdgeGeometry)
				{
					List<MbCurveEdge> computedCurves = new List<MbCurveEdge>();
					List<PerimeterFace> PerimeterFaces = new List<PerimeterFace>();

					while (computedCurves.Count != edges.Count)
					{
						List<MbCurveEdge> unprocessedEdges = edges.Where(n => computedCurves.FindIndex(m => m.EqualsPtr(n)) == -1).ToList();
						if (unprocessedEdges.Count == 0)
							break;


						PerimeterFace perimeter = new PerimeterFace(unprocessedEdges, contourPlane, ignoreFace, contourEdgeGeometry);
						if (perimeter.isReady)
						{
							PerimeterFaces.Add(perimeter);
							computedCurves.AddRange(perimeter.m_currentLinesSplit);
						}
						else
							computedCurves.Add(unprocessedEdges[0]);



					}

					return PerimeterFaces;
				}

				/// <summary>
				/// Sorts edges by the contour parameter of their begin vertex, then sorts faces by
				/// the lowest sorted index among their edges; a face holding none of the edges
				/// sorts last. Faces F1, holding the edge at index 2, and F2, holding the edge at
				/// index 0, come out as F2, F1.
				/// </summary>
				private void Order(ref List<MbCurveEdge> edges, ref List<MbFace> faces)
				{
					Curve3d geometry = m_contourEdgeGeometry.AsCurve();

					List<MbCurveEdge> bufEdges = edges.OrderBy(n => geometry.ParamOf(n.begVertex.ConvertToPoint3d(), Service.Tol3d)).ToList();
					edges = bufEdges;
					faces = faces.OrderBy(n => n.GetAllEdges().Select(m => bufEdges.FindIndex(k => k.EqualsPtr(m))).Where(i => i >= 0).DefaultIfEmpty(int.MaxValue).Min()).ToList();
				}
				/// <summary>
				/// Rounded to seven digits so the result can be compared exactly with the start and
				/// end parameters; -1 marks a missing vertex or contour.
				/// </summary>
				private double GetParamOf(MbVertex vertex)
				{
					if (vertex == null || m_contourEdgeGeometry == null)
						return -1;

					return Math.Round(m_contourEdgeGeometry.AsCurve().ParamOf(vertex.ConvertToPoint3d(), Service.Tol3d), 7);
				}
				/// <summary>
				/// Keys the begin vertex when its parameter equals condition, otherwise the end
				/// vertex when that one does, otherwise nothing.
				/// </summary>
				private void SetVertex(SetNewKey DoSetKey, MbCurveEdge edge, double condition, RefKeyFEV key)
				{
					if (DoSetKey == null || edge == null || key == null || key.IsNull)
						return;
					double begParam = GetParamOf(edge.begVertex);
					double endParam = GetParamOf(edge.endVertex);
					if (begParam == condition)
						DoSetKey(edge.begVertex, key);
					else if (endParam == condition)
						DoSetKey(edge.endVertex, key);
				}
				/// <summary>
				/// Order matters here. Curves and faces are sorted first because the first and last
				/// items decide the end vertices, the cap faces and which split key each item gets.
				/// The keys for the next row are derived from this row's keys before any of them
				/// are used.
				/// </summary>
				protected void _setKeys(RefKeyFEV leftEdgeKey, RefKeyFEV rightEdgeKey, RefKeyFEV leftBeginVertexKey, RefKeyFEV leftEndVertexKey, RefKeyFEV rightBeginVertexKey, RefKeyFEV rightEndVertexKey, SetNewKey DoSetKey, ref List<MbFace> faces)
				{
					if (DoSetKey == null)
						return;
					Order(ref m_leftCurves, ref m_leftFaces);
					Order(ref m_rightCurves, ref m_rightFaces);
					SetCommonFace(ref faces);

					double begParam = Math.Round(m_contourEdgeGeometry.AsCurve().ParamOf(m_contourEdgeGeometry.AsCurve().StartPoint, Service.Tol3d), 7);
					double endParam = Math.Round(m_contourEdgeGeometry.AsCurve().ParamOf(m_contourEdgeGeometry.AsCurve().EndPoint, Service.Tol3d), 7);


					// The first curve's vertex at the contour start and the last curve's vertex at
					// the contour end take the side's begin and end vertex keys.
					if (m_leftCurves.Count > 0)
					{
						SetVertex(DoSetKey, m_leftCurves.First(), begParam, leftBeginVertexKey);
						SetVertex(DoSetKey, m_leftCurves.Last(), endParam, leftEndVertexKey);
					}
					if (m_rightCurves.Count > 0)
					{
						SetVertex(DoSetKey, m_rightCurves.First(), begParam, rightBeginVertexKey);
						SetVertex(DoSetKey, m_rightCurves.Last(), endParam, rightEndVertexKey);
					}



					// Edge and vertex keys for the next row are derived from this row's keys, and
					// the face keys are derived from the edge keys, so the whole chain stays tied
					// to the first row's keys.
					RefKeyFEV newEdgeLeftKey = CreateKey(RefKeyFEV.Topology.Edge, leftEdgeKey);
					RefKeyFEV newEdgeRightKey = CreateKey(RefKeyFEV.Topology.Edge, rightEdgeKey);

					RefKeyFEV leftFaceKey = CreateKey(RefKeyFEV.Topology.Face, leftEdgeKey);
					RefKeyFEV rightFaceKey = CreateKey(RefKeyFEV.Topology.Face, rightEdgeKey);

					RefKeyFEV newLeftBeginVertexKey = CreateKey(RefKeyFEV.Topology.Vertex, leftBeginVertexKey);
					RefKeyFEV newLeftEndVertexKey = CreateKey(RefKeyFEV.Topology.Vertex, leftEndVertexKey);
					RefKeyFEV newRightBeginVertexKey = CreateKey(RefKeyFEV.Topology.Vertex, rightBeginVertexKey);
					RefKeyFEV newRightEndVertexKey = CreateKey(RefKeyFEV.Topology.Vertex, rightEndVertexKey);





					// A cap face gets a face key derived from the side's edge key with 0 appended.
					// With AddRefKey as DoSetKey, this earlier key also wins if the same face
					// turns up among the split face keys below.
					if (m_leftCommonFace != null)
                    {
						RefKeyFEV key = CreateKey(RefKeyFEV.Topology.Face, leftEdgeKey);
						key.AppendData(0);
						DoSetKey(m_leftCommonFace, key);
					}
					if (m_rightCommonFace != null)
                    {
						RefKeyFEV key = CreateKey(RefKeyFEV.Topology.Face, rightEdgeKey);
						key.AppendData(0);
						DoSetKey(m_rightCommonFace, key);
					}

					// One split key per curve, in contour order.
					if (m_leftCurves != null && m_leftCurves.Count > 0)
					{
						List<RefKeyFEV> splitLeftKeys = Helper_RefKeyFEV.GenerateSplitKeys(leftEdgeKey, m_leftCurves.Count);
						for (int i = 0; i < m_leftCurves.Count; i++)
							DoSetKey(m_leftCurves[i], splitLeftKeys[i]);
					}
					if (m_rightCurves != null && m_rightCurves.Count > 0)
					{
						List<RefKeyFEV> splitRightKeys = Helper_RefKeyFEV.GenerateSplitKeys(rightEdgeKey, m_rightCurves.Count);
						for (int i = 0; i < m_rightCurves.Count; i++)
							DoSetKey(m_rightCurves[i], splitRightKeys[i]);
					}
					// When the rows have met, the faces of both sides share one run of split keys
					// from the right face key: right faces first, then left faces not already
					// counted.
					if (commonFaces.Count == 0)
					{
						

						if (	m_leftFaces!=null &&  m_leftFaces.Count > 0)
						{
							List<RefKeyFEV> leftFacesSplitKeys = Helper_RefKeyFEV.GenerateSplitKeys(leftFaceKey, m_leftFaces.Count);
							

							for (int i = 0; i < m_leftFaces.Count; i++)
								DoSetKey(m_leftFaces[i], leftFacesSplitKeys[i]);
						}
						if ( m_rightFaces != null &&  m_rightFaces.Count > 0)
						{
							List<RefKeyFEV> rightFacesSplitKeys = Helper_RefKeyFEV.GenerateSplitKeys(rightFaceKey, m_rightFaces.Count);
							for (int i = 0; i < m_rightFaces.Count; i++)
								DoSetKey(m_rightFaces[i], rightFacesSplitKeys[i]);
						}
					}
					else
					{

						List<MbFace> faceArrays = new List<MbFace>();
						faceArrays.AddRange(m_rightFaces);
						faceArrays.AddRange(m_leftFaces.Where(n => m_rightFaces.FindIndex(m => m.EqualsPtr(n)) == -1));

						List<RefKeyFEV> facesSplitKeys = Helper_RefKeyFEV.GenerateSplitKeys(rightFaceKey, faceArrays.Count);
						for (int i = 0; i < faceArrays.Count; i++)
							DoSetKey(faceArrays[i], facesSplitKeys[i]);
					}

					// The chained row is keyed with the derived keys, so keys flow outward row by
					// row.
					if (memberStep != null)
						memberStep._setKeys(newEdgeLeftKey, newEdgeRightKey, newLeftBeginVertexKey, newLeftEndVertexKey, newRightBeginVertexKey, newRightEndVertexKey, DoSetKey, ref faces);
				}
				/// <summary>
				/// Returns null for a null source key, which SetVertex and AddRefKey skip.
				/// Otherwise it returns a new feature-ID key of the given kind that reuses the
				/// source key under the current feature ID.
				/// </summary>
				private RefKeyFEV CreateKey(RefKeyFEV.Topology topology, RefKeyFEV reuseKey)
				{
					if (reuseKey == null)
						return null;

					RefKeyFEV key = new RefKeyFEV();
					key.InitByFeatureID(topology);
					key.AppendReuse(reuseKey, RefKeyFEV.CurrentFeatureID);

					return key;
				}
			}
		}

	}
}
