/*
 * Lets the user pick up to two straight edges where a sheet face meets a side face, each on a
 * different parent cell, for a sheet metal feature. Picks come from a shared ObjectSelector. Its
 * mouse filter calls CheckCurve to accept or reject hover targets, and its Select event toggles
 * the clicked edge into the first or second slot. m_edgeIds is rebuilt from the two slots after
 * each toggle and is the list that the colour graphics and Select subscribers see. The feature
 * stays suppressed while the inner selector's loop runs.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.Selectors
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    internal class JumperEdgeSelector : Selector<IEnumerable<McObjectId>>
    {
        private readonly ObjectSelector m_selector;
        private readonly SmSheetMetalFeature m_feature;
        private readonly IColorGraphics m_colorGraphics;
        /// <summary>
        /// Current picks in slot order, first then second. The colour graphics read it through a
        /// closure, so reassigning it in ToggleEdge shows up at the next Show.
        /// </summary>
        private List<McObjectId> m_edgeIds;
        /// <summary>
        /// True when no edges were passed in. Otherwise the first CheckCurve call loads the two
        /// given edges into the slots, guarded by m_initData.
        /// </summary>
        private readonly bool m_isNew;
        /// <summary>
        /// Set when the feature already has dependents; CheckCurve then rejects every edge, so the
        /// selection cannot change.
        /// </summary>
        private bool m_lock;

        private McObjectId m_firstObjectId = McObjectId.Null;
        private McObjectId m_secondObjectId = McObjectId.Null;

        private LineSeg3d m_firstSegment = null;
        private LineSeg3d m_secondSegment = null;

        /// <summary>
        /// Metal thickness of the current picks, or 0 when there are none. A non-zero value makes
        /// CheckCurve require a matching thickness within tolerance.
        /// </summary>
        private double m_thickness;
        private bool m_initData;

        public JumperEdgeSelector(ObjectSelector objectSelector, SmSheetMetalFeature feature, IEnumerable<McObjectId> edgeID, IColorGraphics colorGraphics)
        {
            m_selector = objectSelector;
            m_feature = feature;
            m_edgeIds = edgeID.ToList();
            // Any preloaded edge counts as selected here, but after a pick IsSelected is true only
            // when exactly two edges are held.
            IsSelected = m_edgeIds.Any();
            MultipleArgs = true;
            m_colorGraphics = colorGraphics;
            m_colorGraphics.UseObjects(() => m_edgeIds);

            m_selector.Select += objectSelector_Select;
            m_selector.SetMouseMovementFilter(MouseMovementFilter);

            m_isNew = m_edgeIds.Count() == 0;
            m_lock = m_feature.GetDependent()?.Count > 0;
        }

        public override void Terminate()
        {
            m_colorGraphics.Dispose();
            m_selector.Terminate();
        }

        protected override void Run()
        {
            m_feature.SuppressNow();

            m_colorGraphics.Show();
            // Start blocks until the inner loop ends, so the unsuppress and hide below run only
            // after picking finishes.
            m_selector.Start();

            m_feature.UnsuppressNow();
            m_colorGraphics.Hide();
        }

        private void objectSelector_Select(object sender, InputResult e)
        {
            ToggleEdge(e.ObjectId);
            OnSelect(m_edgeIds);
            m_feature.SuppressNow();
            m_colorGraphics.Show();

            // Holds the result of this pick only: one edge after a toggle leaves IsSelected false.
            IsSelected = m_edgeIds.Count == 2;
        }

        /// <summary>
        /// Chooses the slot by parent cell. A pick on a slot's cell clears that slot if it is the
        /// same edge, or replaces its edge otherwise. A pick on a new cell fills the first slot if
        /// it is empty, else overwrites the second. Example: with edge A of cell 1 in slot one,
        /// picking B on cell 1 replaces A, and picking A again empties slot one.
        /// </summary>
        private void ToggleEdge(McObjectId objectId)
        {
            // CheckCurve also performs the lazy load of preset edges, so the slots are filled
            // before the cell comparisons below.
            if (!CheckCurve(objectId))
                return;

            McObjectId cellId = objectId.ParentId;
            McObjectId cellFirst = m_firstObjectId.ParentId;
            McObjectId cellSecond = m_secondObjectId.ParentId;

            var edge = objectId.ConvertToC3D<MbCurveEdge>();
            var geometry = edge.GetEntityGeometry();

            if (cellFirst == cellId)
            {
                if (m_firstObjectId == objectId)
                {
                    m_firstObjectId = McObjectId.Null;
                    m_firstSegment = null;
                }
                else
                {
                    m_firstObjectId = objectId;
                    m_firstSegment = geometry.LineSeg;
                }
            }
            else if (cellSecond == cellId)
            {
                if (m_secondObjectId == objectId)
                {
                    m_secondObjectId = McObjectId.Null;
                    m_secondSegment = null;
                }
                else
                {
                    m_secondObjectId = objectId;
                    m_secondSegment = geometry.LineSeg;
                }
            }
            else
            {
                if (m_firstObjectId.IsNull)
                {
                    m_firstObjectId = objectId;
                    m_firstSegment = geometry.LineSeg;
                }
                else
                {
                    m_secondObjectId = objectId;
                    m_secondSegment = geometry.LineSeg;
                }
            }

            m_edgeIds = new List<McObjectId>();

            if (!m_firstObjectId.IsNull)
                m_edgeIds.Add(m_firstObjectId);

            if (!m_secondObjectId.IsNull)
                m_edgeIds.Add(m_secondObjectId);

            // The thickness is read from the edge just clicked, whether that click added it or
            // removed it.
            if (m_edgeIds.Count > 0)
            {
                m_thickness = edge.GetThicknessMetal();
            }
            else
            {
                m_thickness = 0;
            }
        }

        private bool CheckCurve(McObjectId objectId)
        {
            if (m_lock)
                return false;

            // On the first check for a feature that came with edges, the two stored ids fill the
            // slots with their segments and thickness. If either id no longer converts to an edge,
            // the check fails and m_initData stays false, so the load is retried next time.
            if (!m_isNew && !m_initData)
            {
                m_firstObjectId = m_edgeIds[0];
                m_secondObjectId = m_edgeIds[1];

                var edgeFirst = m_firstObjectId.ConvertToC3D<MbCurveEdge>();
                var edgeSecond = m_secondObjectId.ConvertToC3D<MbCurveEdge>();

                if (edgeFirst == null || edgeSecond == null)
                    return false;

                m_firstSegment = edgeFirst.GetEntityGeometry().LineSeg;
                m_secondSegment = edgeSecond.GetEntityGeometry().LineSeg;
                m_thickness = edgeFirst.GetThicknessMetal();

                m_initData = true;
            }

            var cellId = objectId.ParentId;
            var cellFirst = m_firstObjectId.ParentId;
            var cellSecond = m_secondObjectId.ParentId;

            var other = objectId.ConvertToC3D<MbCurveEdge>();

            if (other == null)
                return false;

            // Only edges where a sheet face meets a side face can pass.
            if (!other.IsJointSheetFaceAndSideFace())
                return false;

            var otherLineSeg = other.GetEntityGeometry().LineSeg;

            // Edges that yield no line segment are rejected.
            if ((GeEntity3d)otherLineSeg == null)
                return false;

            // With nothing picked, or a single edge being replaced on its own cell, a straight
            // joint edge passes without the checks against the other slot.
            if (m_edgeIds.Count == 0 || (m_edgeIds.Count == 1 && (cellId == cellFirst || cellId == cellSecond)))
                return true;

            double otherThinckess = other.GetThicknessMetal();

            // A zero thickness, meaning no edge has set it yet, skips the comparison.
            if (m_thickness > 0)
            {
                if (!Util.FEQ(m_thickness, otherThinckess, Service.Tol3d.EqualPoint))
                {
                    return false;
                }
            }

            // With both slots full, only an edge on one of the two existing cells may be picked,
            // as a replacement for that slot.
            if (!m_firstObjectId.IsNull && !m_secondObjectId.IsNull && cellFirst != cellId && cellSecond != cellId)
                return false;

            LineSeg3d thisLineSeg = null;

            // Compare against the slot on the other cell. If the first slot is set and on a
            // different cell, use it. Otherwise, when the edge shares the first slot's cell or the
            // first slot is empty, use the second slot.
            if (!cellFirst.IsNull && cellId != cellFirst)
            {
                thisLineSeg = m_firstSegment;
            }
            else
            {
                thisLineSeg = m_secondSegment;
            }

            if ((GeEntity3d)thisLineSeg != null && !thisLineSeg.IsParallelTo(otherLineSeg))
                return false;

            return IsOppositeSegments(thisLineSeg, otherLineSeg);
        }

        /// <summary>
        /// Returns true when the segments overlap along their length. The parameter of each
        /// segment's end points is taken on the other segment, and the segments overlap if any of
        /// those parameters lies inside the other segment's interval. Example: if seg1's end point
        /// gives 0.4 on seg2 and seg2's interval is 0 to 1, the result is true. A null segment
        /// gives false.
        /// </summary>
        private bool IsOppositeSegments(LineSeg3d seg1, LineSeg3d seg2)
        {
            if ((GeEntity3d)seg1 == null || (GeEntity3d)seg2 == null)
                return false;

            double param0first = seg2.ParamOf(seg1.StartPoint, Service.Tol3d);
            double param1first = seg2.ParamOf(seg1.EndPoint, Service.Tol3d);

            double param0second = seg1.ParamOf(seg2.StartPoint, Service.Tol3d);
            double param1second = seg1.ParamOf(seg2.EndPoint, Service.Tol3d);

            Interval intervalLineseg1 = seg1.IntervalOfCurve;
            Interval intervalLineSeg2 = seg2.IntervalOfCurve;

            return intervalLineseg1.Contains(param0second) || intervalLineseg1.Contains(param1second) ||
                    intervalLineSeg2.Contains(param0first) || intervalLineSeg2.Contains(param1first);
        }

        private void MouseMovementFilter(InputEventArgs e)
        {
            // Each hover runs the full CheckCurve, including the lazy load of preset edges.
            e.Accept = CheckCurve(e.ObjectId);
        }
    }
}
