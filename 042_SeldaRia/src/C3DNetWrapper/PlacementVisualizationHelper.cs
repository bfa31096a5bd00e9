/*
 * Gathers, for a left and a right object, a local frame (origin, X axis, Z axis) and a center-line
 * segment, then flattens them into coordinate lists for display. Callers set each side through the
 * public SetOrigAxisXAxisZ, which picks a source from the model item, and through
 * SetCenterLinePoints. They then read the result with GetCoordList. Any value never set stays null
 * and comes out as an empty slot, so the output keeps its ten slots in a fixed order. A later call
 * for the same side overwrites the earlier values.
 */
using System.Collections.Generic;
using System.Linq;

namespace SeldaRia.C3DNetWrapper
{
    public class PlacementVisualizationHelper
    {
        /// <summary>
        /// Left-side frame and center line; each stays null until set.
        /// </summary>
        private BelneNor.MbCartPoint3D m_originLeft;
        private BelneNor.MbVector3D m_axisXLeft;
        private BelneNor.MbVector3D m_axisZLeft;
        private BelneNor.MbCartPoint3D m_centerLineStartLeft;
        private BelneNor.MbCartPoint3D m_centerLineEndLeft;

        /// <summary>
        /// Right-side counterparts of the fields above, filled by the same methods when isLeft is
        /// false.
        /// </summary>
        private BelneNor.MbCartPoint3D m_originRight;
        private BelneNor.MbVector3D m_axisXRight;
        private BelneNor.MbVector3D m_axisZRight;
        private BelneNor.MbCartPoint3D m_centerLineStartRight;
        private BelneNor.MbCartPoint3D m_centerLineEndRight;

        /// <summary>
        /// Copies the IFC placement's origin and axes into library point and vector objects for the
        /// chosen side. A null item or placement leaves that side unchanged.
        /// </summary>
        private void SetOrigAxisXAxisZ(Pelvira.Bim.IfcItem ifcItem, bool isLeft)
        {
            if ((ifcItem != null) && (ifcItem.Placement != null))
            {
                Pelvira.Geometry.Point3d origin = ifcItem.Placement.Origin;
                Pelvira.Geometry.Vector3d axisX = ifcItem.Placement.AxisX;
                Pelvira.Geometry.Vector3d axisZ = ifcItem.Placement.AxisZ;

                if (isLeft)
                {
                    m_originLeft = new BelneNor.MbCartPoint3D(origin.X, origin.Y, origin.Z);
                    m_axisXLeft = new BelneNor.MbVector3D(axisX.X, axisX.Y, axisX.Z);
                    m_axisZLeft = new BelneNor.MbVector3D(axisZ.X, axisZ.Y, axisZ.Z);
                }
                else
                {
                    m_originRight = new BelneNor.MbCartPoint3D(origin.X, origin.Y, origin.Z);
                    m_axisXRight = new BelneNor.MbVector3D(axisX.X, axisX.Y, axisX.Z);
                    m_axisZRight = new BelneNor.MbVector3D(axisZ.X, axisZ.Y, axisZ.Z);
                }
            }
        }

        /// <summary>
        /// Uses solid.cube.Center as the origin, keeping that same object by reference, and takes
        /// world X and Z as the axes.
        /// </summary>
        private void SetOrigAxisXAxisZ(BelneNor.MbSolid solid, bool isLeft)
        {
            if ((solid != null) && (solid.cube != null) && (solid.cube.Center != null))
            {
                BelneNor.MbCartPoint3D center = solid.cube.Center;
                BelneNor.MbVector3D xAxis = new BelneNor.MbVector3D(1, 0, 0);
                BelneNor.MbVector3D zAxis = new BelneNor.MbVector3D(0, 0, 1);

                if (isLeft)
                {
                    m_originLeft = center;
                    m_axisXLeft = xAxis;
                    m_axisZLeft = zAxis;
                }
                else
                {
                    m_originRight = center;
                    m_axisXRight = xAxis;
                    m_axisZRight = zAxis;
                }
            }
        }

        /// <summary>
        /// For a line segment, the origin is point1 and the X axis is built from point1 and point2,
        /// then normalized. Any other curve gets its origin from GetCentre and keeps world X. Z is
        /// world Z in both cases.
        /// </summary>
        private void SetOrigAxisXAxisZ(BelneNor.MbCurve3D curve3D, bool isLeft)
        {
            if (curve3D != null)
            {
                BelneNor.MbCartPoint3D origin = new BelneNor.MbCartPoint3D();
                BelneNor.MbVector3D xAxis = new BelneNor.MbVector3D(1, 0, 0);
                BelneNor.MbVector3D zAxis = new BelneNor.MbVector3D(0, 0, 1);

                if (curve3D is BelneNor.MbLineSegment3D)
                {
                    BelneNor.MbLineSegment3D lineSegment = (BelneNor.MbLineSegment3D)curve3D;
                    origin = lineSegment.point1;
                    xAxis = new BelneNor.MbVector3D(lineSegment.point1, lineSegment.point2);
                    xAxis.Normalize();
                }
                else
                {
                    curve3D.GetCentre(origin);
                }

                if (isLeft)
                {
                    m_originLeft = origin;
                    m_axisXLeft = xAxis;
                    m_axisZLeft = zAxis;
                }
                else
                {
                    m_originRight = origin;
                    m_axisXRight = xAxis;
                    m_axisZRight = zAxis;
                }
            }
        }

        /// <summary>
        /// Sources are tried in order: the IFC placement, then the solid's cube center, then the
        /// first curve of a flat primitive. An item that matches none leaves the side untouched.
        /// modelItem itself is dereferenced without a null test.
        /// </summary>
        public void SetOrigAxisXAxisZ(ModelItem modelItem, bool isLeft)
        {
            if ((modelItem.IfcItem != null) && (modelItem.IfcItem.Placement != null))
            {
                Pelvira.Geometry.Point3d origin = modelItem.IfcItem.Placement.Origin;
                SetOrigAxisXAxisZ(modelItem.IfcItem, isLeft);
            }
            else if ((modelItem.Solid != null) && (modelItem.Solid.cube != null) && (modelItem.Solid.cube.Center != null))
            {
                SetOrigAxisXAxisZ(modelItem.Solid, isLeft);
            }
            else if (Methods.IsFlatGeometryPrimitive(modelItem))
            {
                // Only the first curve drives the frame; any further curves are ignored here.
                BelneNor.MbCurve3D curveFirst = modelItem.MbCurves3D.First();

                if (curveFirst is BelneNor.MbLineSegment3D)
                {
                    BelneNor.MbLineSegment3D lineFirst = (BelneNor.MbLineSegment3D)curveFirst;

                    if (isLeft)
                    {
                        m_originLeft = lineFirst.point1;
                    }
                    else
                    {
                        m_originRight = lineFirst.point1;
                    }
                }
                else
                {
                    if (isLeft)
                    {
                        m_originLeft = new BelneNor.MbCartPoint3D();
                        curveFirst.GetCentre(m_originLeft);
                    }
                    else
                    {
                        m_originRight = new BelneNor.MbCartPoint3D();
                        curveFirst.GetCentre(m_originRight);
                    }
                }

                // The curve overload sets origin, X and Z for the side, so the frame ends up
                // following that overload's rules.
                SetOrigAxisXAxisZ(curveFirst, isLeft);
            }
        }

        /// <summary>
        /// If either point is null, the side's center line stays as it was. Otherwise both points
        /// are stored by reference.
        /// </summary>
        public void SetCenterLinePoints(BelneNor.MbCartPoint3D pointStart, BelneNor.MbCartPoint3D pointEnd, bool isLeft)
        {
            if ((pointStart != null) && (pointEnd != null))
            {
                if (isLeft)
                {
                    m_centerLineStartLeft = pointStart;
                    m_centerLineEndLeft = pointEnd;
                }
                else
                {
                    m_centerLineStartRight = pointStart;
                    m_centerLineEndRight = pointEnd;
                }
            }
        }

        /// <summary>
        /// Returns ten lists in a fixed order: left origin, left X, left Z, left center-line start
        /// and left center-line end, then the same five for the right. Each list holds x, y and z,
        /// or is empty when unset. For example, with only the left origin set at (1,2,3), the
        /// result is [[1,2,3]] followed by nine empty lists.
        /// </summary>
        public List<List<double>> GetCoordList()
        {
            List<List<double>> result = new List<List<double>>();

            // All ten slots are created first, so each index keeps its meaning whether or not a
            // value exists.
            for (int i = 0; i < 10; i++)
            {
                result.Add(new List<double>());
            }

            if (m_originLeft != null)
            {
                result[0].AddRange(new List<double>() { m_originLeft.x, m_originLeft.y, m_originLeft.z });
            }

            if (m_axisXLeft != null)
            {
                result[1].AddRange(new List<double>() { m_axisXLeft.x, m_axisXLeft.y, m_axisXLeft.z });
            }

            if (m_axisZLeft != null)
            {
                result[2].AddRange(new List<double>() { m_axisZLeft.x, m_axisZLeft.y, m_axisZLeft.z });
            }

            if (m_centerLineStartLeft != null)
            {
                result[3].AddRange(new List<double>() { m_centerLineStartLeft.x, m_centerLineStartLeft.y, m_centerLineStartLeft.z });
            }

            if (m_centerLineEndLeft != null)
            {
                result[4].AddRange(new List<double>() { m_centerLineEndLeft.x, m_centerLineEndLeft.y, m_centerLineEndLeft.z });
            }

            if (m_originRight != null)
            {
                result[5].AddRange(new List<double>() { m_originRight.x, m_originRight.y, m_originRight.z });
            }

            if (m_axisXRight != null)
            {
                result[6].AddRange(new List<double>() { m_axisXRight.x, m_axisXRight.y, m_axisXRight.z });
            }

            if (m_axisZRight != null)
            {
                result[7].AddRange(new List<double>() { m_axisZRight.x, m_axisZRight.y, m_axisZRight.z });
            }

            if (m_centerLineStartRight != null)
            {
                result[8].AddRange(new List<double>() { m_centerLineStartRight.x, m_centerLineStartRight.y, m_centerLineStartRight.z });
            }

            if (m_centerLineEndRight != null)
            {
                result[9].AddRange(new List<double>() { m_centerLineEndRight.x, m_centerLineEndRight.y, m_centerLineEndRight.z });
            }

            return result;
        }
    }
}
