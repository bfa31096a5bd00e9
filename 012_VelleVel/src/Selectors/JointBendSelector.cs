/*
 * An interactive picker for a sketch profile and a chain of sheet-metal edges, reporting both
 * through JointBendEventArgs. The constructor hooks ObjectSelector's Select event and mouse
 * filter, and Run shows the highlight graphics, suppresses the feature and starts the selector. On
 * hover, MouseMovementFilter rejects anything the current m_selectionMode does not allow or that
 * fails a geometric check. On a pick, ObjectSelector_Select updates the sketch or the edge chain,
 * switches the mode and raises OnSelect once a sketch and at least one edge exist. The handlers
 * share m_planarSketch, m_edgeIDs, m_selectionMode, m_selectedCurveId, m_vertexOfSolid and
 * m_curveSequnces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.GraphicsInterface;
using Pelvira.Mc3D;
using BelneNor;
using VelleVel.Algorithms;
using VelleVel.Extensions;
using VelleVel;
using VelleVel.Resources;

namespace VelleVel.Selectors
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Each m_selectionMode flag lets MouseMovementFilter accept one more kind of object, and the
    /// exact combination of flags picks the console hint.
    /// </summary>
    internal class JointBendSelector : Selector<JointBendSelector.JointBendEventArgs>
    {
        /// <summary>
        /// SequenceEdgesIDs holds the list it is given; at the pick below that is m_edgeIDs itself,
        /// so later edits to the chain show through an earlier event's args.
        /// </summary>
        internal class JointBendEventArgs : EventArgs
        {
            public JointBendEventArgs(McObjectId profileID, IEnumerable<McObjectId> sequenceEdgesIDs)
            {
                ProfileID = profileID;
                SequenceEdgesIDs = sequenceEdgesIDs;
            }

            public McObjectId ProfileID { get; private set; }
            public IEnumerable<McObjectId> SequenceEdgesIDs { get; private set; }
        }
        /// <summary>
        /// The values are single bits so they can be combined, but GetConsoleHint knows only three
        /// exact combinations.
        /// </summary>
        [Flags]
        private enum SelectionMode
        {
            Sketch = 1,
            Plane = 2,
            Edges = 4,
        }

        private readonly SmSheetMetalFeature m_feature;
        private readonly ObjectSelector m_objectSelector;

        private IColorGraphics m_colorGraphics;
        /// <summary>
        /// Ordered chain of picked edges; the filter only admits a new edge that shares a vertex
        /// with the last one, or, for the first, one that touches the profile's end.
        /// </summary>
        private List<McObjectId> m_edgeIDs;
        /// <summary>
        /// A loose curve picked when no sketch existed; SelectPlane adds it to the new sketch, and
        /// the face checks test coplanarity and vertex contact against it.
        /// </summary>
        private McObjectId m_selectedCurveId;
        private SelectionMode m_selectionMode;
        private PlanarSketch m_planarSketch;
        /// <summary>
        /// The single open rib sequence of a sketch, overwritten by ContainOpenContour on hover and
        /// by GetVertexOutProfile.
        /// </summary>
        private RibSequence<Curve3d, Point3d> m_curveSequnces;

        /// <summary>
        /// Vertex positions of the sketch's host solid; while this is empty, IsSuitableSketch skips
        /// its endpoint-on-vertex test for loose curves.
        /// </summary>
        private IEnumerable<Point3d> m_vertexOfSolid = new HashSet<Point3d>();
 

        public JointBendSelector(
            ObjectSelector objectSelector,
            McObjectId sketchId,
            IEnumerable<McObjectId> sequenceEdgeIDs,
            SmSheetMetalFeature feature,
            IColorGraphics colorGraphics)
        {
            m_objectSelector = objectSelector;
            m_feature = feature;

            // Sketches can always be picked; edges are enabled right away only when the given ID
            // resolves to an existing sketch.
            m_selectionMode = SelectionMode.Sketch;

            m_planarSketch = sketchId.GetObjectOfType<PlanarSketch>();
            if (m_planarSketch != null)
            {
                m_selectionMode |= SelectionMode.Edges;
                m_vertexOfSolid = GetVertexOfSolid(m_planarSketch.HostSolid);
            }

            // The initial edges are copied into a new list, and a non-empty list counts as already
            // selected.
            m_edgeIDs = sequenceEdgeIDs.ToList();
            IsSelected = m_edgeIDs.Any();

            MultipleArgs = true;

            m_colorGraphics = colorGraphics;
            // The lambda reads the fields each time it runs, so it sees later changes to m_edgeIDs
            // and m_planarSketch rather than their state at construction.
            m_colorGraphics.UseObjects(() =>
            {
                List<McObjectId> list = new List<McObjectId>(m_edgeIDs);
                if (m_planarSketch != null)
                    list.Add(m_planarSketch.ID);
                return list;
            });

            m_objectSelector.Select += ObjectSelector_Select;
            m_objectSelector.SetMouseMovementFilter(MouseMovementFilter);
            m_objectSelector.HintConsole = GetConsoleHint();
            MultipleArgs = true;
        }
        /// <summary>
        /// Releases the highlight graphics and stops the underlying selector.
        /// </summary>
        public override void Terminate()
        {
            m_colorGraphics.Dispose();
            m_objectSelector.Terminate();
        }
        /// <summary>
        /// The feature stays suppressed while the selector runs and is unsuppressed after Start
        /// returns.
        /// </summary>
        protected override void Run()
        {
            if (m_planarSketch != null)
                m_planarSketch.HideNow();
            m_colorGraphics.Show();
            m_feature.SuppressNow();

            m_objectSelector.Start();

            m_feature.UnsuppressNow();
            m_colorGraphics.Hide();
            if (m_planarSketch != null)
                m_planarSketch.HideNow();
        }

        /// <summary>
        /// Picks are dispatched by kind: anything that is not a face, edge or vertex is treated as
        /// a sketch or curve, then faces, then edges.
        /// </summary>
        private void ObjectSelector_Select(object sender, InputResult e)
        {
            if (!e.ObjectId.IsFEV)
            {
                // SelectSketch returns true when the sketch has no planar entity yet, so the next
                // pick must be a face; otherwise edges can be picked.
                if (SelectSketch(e))
                {
                    m_selectionMode = SelectionMode.Sketch | SelectionMode.Plane;
                }
                else
                {
                    m_selectionMode = SelectionMode.Sketch | SelectionMode.Edges;
                }
            }
            else if (e.ObjectId.IsFace)
            {
                // Binding a face completes the sketch, so edge picking follows.
                SelectPlane(e);
                m_selectionMode = SelectionMode.Sketch | SelectionMode.Edges;
            }
            else if (e.ObjectId.IsEdge)
            {
                SelectEdge(e);
            }
            // Both a sketch and at least one edge are needed; only then are subscribers notified
            // and the feature suppressed again.
            IsSelected = (m_planarSketch != null) && m_edgeIDs.Any();
            if (IsSelected)
            {
                OnSelect(new JointBendEventArgs(m_planarSketch.ID, m_edgeIDs));
                m_feature.SuppressNow();
            }

            m_colorGraphics.Show();
            m_objectSelector.HintConsole = GetConsoleHint();
        }
        /// <summary>
        /// Any other combination, such as all three flags, yields an empty hint.
        /// </summary>
        private string GetConsoleHint()
        {
            switch (m_selectionMode)
            {
                case SelectionMode.Sketch:
                    return Strings.console_polylineForSketch;
                case SelectionMode.Sketch | SelectionMode.Plane:
                    return Strings.console_polylineForSketchOrPlane;
                case SelectionMode.Sketch | SelectionMode.Edges:
                    return Strings.console_polylineForSketchOrEdge;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Clicking an edge already in the chain cuts the chain from that edge on: with [A, B, C,
        /// D], clicking B leaves [A]. A new edge is appended.
        /// </summary>
        private void SelectEdge(InputResult e)
        {
            if (m_edgeIDs.Contains(e.ObjectId))
            {
                int index = m_edgeIDs.IndexOf(e.ObjectId);
                m_edgeIDs.RemoveRange(index, m_edgeIDs.Count - index);
            }
            else
            {
                m_edgeIDs.Add(e.ObjectId);
            }
        }
        /// <summary>
        /// Expects m_planarSketch to be set, as SelectSketch leaves it: the face becomes the
        /// sketch's plane, the remembered curve goes into it, and the vertex cache is rebuilt from
        /// the new host.
        /// </summary>
        private void SelectPlane(InputResult inputResult)
        {
            m_planarSketch.PlanarEntityID = inputResult.ObjectId;
            m_planarSketch.AddObject(m_selectedCurveId);
            m_vertexOfSolid = GetVertexOfSolid(m_planarSketch.HostSolid);
        }
        /// <summary>
        /// A plain curve creates a new empty sketch in the document and is remembered for
        /// SelectPlane; an existing bound sketch refreshes the vertex cache. The edge chain is
        /// cleared in every case.
        /// </summary>
        private bool SelectSketch(InputResult inputResult)
        {
            m_planarSketch = inputResult.ObjectId.GetObjectOfType<PlanarSketch>();
            if (m_planarSketch == null)
            {
                m_planarSketch = new PlanarSketch();
                m_planarSketch.DbEntity.AddToCurrentDocument();
                m_selectedCurveId = inputResult.ObjectId;
            }
            else if (!m_planarSketch.PlanarEntityID.IsNull)
            {
                m_vertexOfSolid = GetVertexOfSolid(m_planarSketch.HostSolid);
            }
            m_edgeIDs.Clear();
            return m_planarSketch.PlanarEntityID.IsNull;
        }
        /// <summary>
        /// Besides answering, it stores the found sequence in m_curveSequnces.
        /// </summary>
        private bool ContainOpenContour(PlanarSketch sketch)
        {
            var rb = GetRibSequenceOrNull(sketch);
            if (rb != null)
            {
                m_curveSequnces = rb;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rejection is signalled by setting Accept to false; a null ID returns without touching
        /// Accept.
        /// </summary>
        private void MouseMovementFilter(InputEventArgs e)
        {
            if (e.ObjectId.IsNull)
                return;

            if (!e.ObjectId.IsFEV)
            {
                PlanarSketch sketch = e.ObjectId.GetObjectOfType<PlanarSketch>();
                // Only sketches whose curves form exactly one open rib sequence are accepted.
                if (sketch != null && !ContainOpenContour(sketch))
                {
                    e.Accept = false;
                    return;
                }
                if (!IsSuitableSketch(e))
                {
                    e.Accept = false;
                    return;
                }
            }
            else if (e.ObjectId.IsEdge && (m_selectionMode & SelectionMode.Edges) != 0)
            {
                if (!IsSuitableEdge(e))
                {
                    e.Accept = false;
                    return;
                }
            }
            else if (e.ObjectId.IsFace && (m_selectionMode & SelectionMode.Plane) != 0)
            {
                if (!IsSuitableFace(e))
                {
                    e.Accept = false;
                    return;
                }
            }
            else
            {
                e.Accept = false;
                return;
            }
        }

        /// <summary>
        /// In order, a face must convert to a C3D face, not be a sheet face, be coplanar with the
        /// remembered curve, and touch one of that curve's ends at a vertex.
        /// </summary>
        private bool IsSuitableFace(InputEventArgs e)
        {
            MbFace face = e.ObjectId.ConvertToC3D<MbFace>();

            if (face == null)
                return false;
            if (face.IsSheetFace())
                return false;
            if (!IsComplanarProfileAndFace(e.ObjectId))
                return false;
            if (!IsCurveExitFromVertexFace(e.ObjectId))
                return false;
            if (m_planarSketch != null && !IsSameHost(e.ObjectId))
                return false;

            return true;
        }

        private bool IsSameHost(McObjectId faceID)
        {
            return faceID.ParentId != m_planarSketch.HostSolidID;
        }

        /// <summary>
        /// Edges already in the chain always pass so they can be clicked to truncate it; a new edge
        /// must be a sheet side and continue the chain.
        /// </summary>
        private bool IsSuitableEdge(InputEventArgs e)
        {
            if (m_edgeIDs.Contains(e.ObjectId))
                return true;

            MbCurveEdge edge = e.ObjectId.ConvertToC3D<MbCurveEdge>();

            if (edge == null)
                return false;
            if (!edge.IsSheetSide())
                return false;

            if (!(m_edgeIDs.Any() ? IsEdgeFollowing(edge) : IsEdgeFirstOne(edge)))
                return false;

            return true;
        }
        /// <summary>
        /// A loose curve must have an end within dTol3d of a host-solid vertex, unless the vertex
        /// cache is empty; a sketch must have a plane and share the current sketch's host solid.
        /// </summary>
        private bool IsSuitableSketch(InputEventArgs e)
        {
            PlanarSketch sketch = e.ObjectId.GetObjectOfType<PlanarSketch>();

            if (sketch == null)
            {
                var dbCurve = e.ObjectId.GetObjectOfType<DbCurve>();

                if (dbCurve == null)
                    return false;

                if (m_vertexOfSolid.Any())
                {
                    if (m_planarSketch != null)
                    {
                        // The cache is refreshed from the current sketch's host before the
                        // endpoints are compared.
                        m_vertexOfSolid = GetVertexOfSolid(m_planarSketch.HostSolid);
                    }

                    var p1 = new Point3d();
                    var p2 = new Point3d();
                    dbCurve.Curve.HasEndPoint(ref p1);
                    dbCurve.Curve.HasStartPoint(ref p2);

                    if (!m_vertexOfSolid.Any(x => (x.DistanceTo(p1) < Service.dTol3d || x.DistanceTo(p2) < Service.dTol3d)))
                        return false;
                }
            }
            else
            {
                if (sketch.PlanarEntityID.IsNull)
                    return false;
                if (m_planarSketch != null && m_planarSketch.HostSolidID != sketch.HostSolidID)
                    return false;
            }

            // When the hovered object is a sketch and yields a line segment, some geometry of that
            // sketch must overlap the segment; in all other cases the check passes.
            LineSeg3d curve = e.AsLineSeg3d();
            if (curve != null && sketch != null)
            {
                return sketch.GetGeometryWithoutProjection().Select(o => o.CurvesOverlappingStatus(curve, Service.Tol3d)).Count(o => o != EntityGeometry.GeomOverlappingStatus.NotOverlapped) > 0;
            }
            else { return true; }

        }

        /// <summary>
        /// A null solid, or one that fails to convert (which is logged), gives an empty sequence;
        /// otherwise the vertices are copied into an array.
        /// </summary>
        private IEnumerable<Point3d> GetVertexOfSolid(Mc3dSolid mcSolid)
        {
            if (mcSolid == null)
            {
                return Enumerable.Empty<Point3d>();
            }
            MbSolid mbSolid = mcSolid.ToMbSolid();
            if (mbSolid == null)
            {
                Logger.LogError("Не удалось создать MbSolid по ID: {0}", mcSolid);
                return Enumerable.Empty<Point3d>();
            }
            ICollection<MbVertex> mbVertices = new List<MbVertex>();
            mbSolid.GetVertices(mbVertices);
            return mbVertices.Select(x => x.ConvertToPoint3d()).ToArray();

        }

        /// <summary>
        /// Callers reach this only when the chain is non-empty; it passes when the edge shares a
        /// vertex with the last edge of the chain.
        /// </summary>
        private bool IsEdgeFollowing(MbCurveEdge edge)
        {
            MbCurveEdge prevEdge = m_edgeIDs.LastOrDefault().ConvertToC3D<MbCurveEdge>();

            return prevEdge != null && edge.IsCommonVertex(prevEdge);
        }
        /// <summary>
        /// The first edge's first side face must be adjacent to the sketch's face and must contain
        /// the solid vertex at an end of the profile.
        /// </summary>
        private bool IsEdgeFirstOne(MbCurveEdge edge)
        {
            MbFace face = GetFaceOfSketch();
            if (face == null) return false;

            MbFace sideFace = edge.GetSideFaces().FirstOrDefault();

            if (sideFace == null) return false;
            if (!face.IsAdjacentSideFace(sideFace)) return false;

            MbVertex vertex = GetVertexOutProfile();
            if (vertex == null)
                return false;

            SizeT rSurfEdge = 0;
            SizeT index = 0;

            if (!sideFace.IsVertexOn(vertex, ref rSurfEdge, ref index))
                return false;
            return true;
        }

        /// <summary>
        /// The sketch curves are turned into a graph with points as nodes, and a sequence is
        /// returned only when exactly one rib sequence is found; zero or several give null.
        /// </summary>
        private RibSequence<Curve3d, Point3d> GetRibSequenceOrNull(PlanarSketch sketch)
        {
            var rb = Graph<Point3d, Curve3d>.CreateFrom(sketch.GetCurvesWithoutProjection()).FindRibSequences();
            if (rb.Count == 1)
                return rb.First();
            return null;
        }

        /// <summary>
        /// The profile's start point is tried before its end point, and the first solid vertex
        /// within dTol3d of either is returned; null if there is no single sequence, no plane or no
        /// solid.
        /// </summary>
        private MbVertex GetVertexOutProfile()
        {
            m_curveSequnces = GetRibSequenceOrNull(m_planarSketch);
            if (m_curveSequnces == null)
            {
                return null;
            }
            List<MbCartPoint3D> vertexPoints = new List<MbCartPoint3D>
            {
                m_curveSequnces.StartNode.Value.ConvertToMbCartPoint3D(),
                m_curveSequnces.EndNode.Value.ConvertToMbCartPoint3D()
            };

            if (m_planarSketch.PlanarEntityID.IsNull)
            {
                return null;
            }
            else
            {
                MbSolid solid = m_planarSketch.HostSolid.ToMbSolid();
                if (solid == null)
                {
                    return null;
                }
                ICollection<MbVertex> vertices = new List<MbVertex>();
                solid.GetVertices(vertices);

                foreach (var limitPoint in vertexPoints)
                {
                    if (vertices.FirstOrDefault(x => x.cartPoint.IsSame(limitPoint, Service.dTol3d)) is MbVertex v)
                        return v;
                }
                return null;
            }
        }

        /// <summary>
        /// Every limiting point of the remembered curve, or of its pieces when it can be exploded,
        /// must lie within dTol3d of the face's plane.
        /// </summary>
        private bool IsComplanarProfileAndFace(McObjectId faceID)
        {
            var curve = m_selectedCurveId.GetObjectOfType<DbCurve>();
            if (curve == null)
                return false;

            EntityGeometry faceGeometry = Service.GetFEVGeometry(faceID);
            if (faceGeometry == null)
                return false;

            foreach (Point3d point in GetPoints(curve.Curve))
            {
                if (faceGeometry.Plane.DistanceTo(point) > Service.dTol3d)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// When Explode gives null, the curve's own limiting points are used.
        /// </summary>
        private List<Point3d> GetPoints(Curve3d curve)
        {
            int[] parameters = null;
            List<Curve3d> curves = curve.Explode(ref parameters);
            if (curves == null)
                return curve.GetLimitingPoints().ToList();
            return curves
                .SelectMany(x => x.GetLimitingPoints())
                .ToList();
        }
        /// <summary>
        /// The curve's two limit points are tested, and it is enough for either one to lie on a
        /// vertex of the face.
        /// </summary>
        private bool IsCurveExitFromVertexFace(McObjectId faceID)
        {
            MbCurve3D curve = m_selectedCurveId.GetObjectOfType<DbCurve>().Curve.ConvertToC3D();
            MbFace face = faceID.ConvertToC3D<MbFace>();
            if (curve == null || face == null)
                return false;

            MbCartPoint3D startPoint = curve.GetLimitPoint(1);
            MbCartPoint3D endPoint = curve.GetLimitPoint(2);

            if (face.IsAnyPointBelongVertex(startPoint, endPoint))
                return true;

            return false;
        }

        /// <summary>
        /// Null when the sketch has no planar entity or the entity does not convert to a face.
        /// </summary>
        private MbFace GetFaceOfSketch()
        {
            MbFace face = null;
            if (!m_planarSketch.PlanarEntityID.IsNull)
            {
                face = m_planarSketch.PlanarEntityID.ConvertToC3D<MbFace>();
            }
            return face;
        }
    }
}
