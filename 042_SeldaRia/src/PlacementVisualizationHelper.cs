/*
 * Collects a placement frame and centre-line endpoints for a left and a right side, then flattens
 * them into coordinate lists. Callers feed each side through the public
 * SetOrigAxisXAxisZ(ModelItem, bool) and SetCenterLinePoints, then read everything at once with
 * GetCoordList. Each setter writes only the side picked by isLeft. It leaves fields alone when its
 * input lacks data, so earlier values persist.
 */
using Pelvira.Bim;
using Pelvira.Geometry;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SeldaRia
{
    using BelneNor;
  /// <summary>
  /// Класс для визуализации осей расположения
  /// </summary>
  public class PlacementVisualizationHelper
  {
    //Положения центров координат осей расположения
    MbCartPoint3D m_originLeft;
    MbCartPoint3D m_originRight;
    MbVector3D m_axisXLeft;
    MbVector3D m_axisXRight;
    MbVector3D m_axisZLeft;
    MbVector3D m_axisZRight;
    //Координаты конца и начала элементов, проходящих ость схода
    MbCartPoint3D m_centerLineStartLeft;
    MbCartPoint3D m_centerLineEndLeft;
    MbCartPoint3D m_centerLineStartRight;
    MbCartPoint3D m_centerLineEndRight;

    /// <summary>
    /// Copies the IFC placement origin and axes component by component into new Mb objects; nothing
    /// changes when the item or its placement is null.
    /// </summary>
    void SetOrigAxisXAxisZ(IfcItem ifcItem, bool isLeft)
    {
      if (ifcItem != null && ifcItem.Placement != null)
      {
        Point3d origin = ifcItem.Placement.Origin;
        Vector3d axisX = ifcItem.Placement.AxisX;
        Vector3d axisZ = ifcItem.Placement.AxisZ;
        if (isLeft)
        {
          m_originLeft = new MbCartPoint3D(origin.X, origin.Y, origin.Z);
          m_axisXLeft = new MbVector3D(axisX.X, axisX.Y, axisX.Z);
          m_axisZLeft = new MbVector3D(axisZ.X, axisZ.Y, axisZ.Z);
        }
        else
        {
          m_originRight = new MbCartPoint3D(origin.X, origin.Y, origin.Z);
          m_axisXRight = new MbVector3D(axisX.X, axisX.Y, axisX.Z);
          m_axisZRight = new MbVector3D(axisZ.X, axisZ.Y, axisZ.Z);
        }
      }
    }

    /// <summary>
    /// Uses the cube's Center object itself as the origin, stored by reference, with world axes
    /// X=(1,0,0) and Z=(0,0,1).
    /// </summary>
    void SetOrigAxisXAxisZ(MbSolid solid, bool isLeft)
    {
      if (solid != null && solid.cube != null && solid.cube.Center != null)
      {
        MbCartPoint3D origin = solid.cube.Center;
        MbVector3D axisX = new MbVector3D(1, 0, 0);
        MbVector3D axisZ = new MbVector3D(0, 0, 1);
        if (isLeft)
        {
          m_originLeft = origin;
          m_axisXLeft = axisX;
          m_axisZLeft = axisZ;
        }
        else
        {
          m_originRight = origin;
          m_axisXRight = axisX;
          m_axisZRight = axisZ;
        }
      }
    }

    /// <summary>
    /// A line segment gives the origin point1 and an X axis built from point1 and point2, then
    /// normalized: for example, (3,4,0) becomes (0.6,0.8,0). Other curves write their centre into a
    /// fresh point via GetCentre and keep world X. Z is always world Z.
    /// </summary>
    void SetOrigAxisXAxisZ(MbCurve3D curve3D, bool isLeft)
    {
      if (curve3D != null)
      {
        MbCartPoint3D origin = new MbCartPoint3D();
        MbVector3D axisX = new MbVector3D(1, 0, 0);
        MbVector3D axisZ = new MbVector3D(0, 0, 1);
        if (curve3D is MbLineSegment3D lineSegment3D)
        {
          origin = lineSegment3D.point1;
          axisX = new MbVector3D(lineSegment3D.point1, lineSegment3D.point2);
          axisX.Normalize();
        }
        else
          curve3D.GetCentre(origin);
        if (isLeft)
        {
          m_originLeft = origin;
          m_axisXLeft = axisX;
          m_axisZLeft = axisZ;
        }
        else
        {
          m_originRight = origin;
          m_axisXRight = axisX;
          m_axisZRight = axisZ;
        }
      }
    }

    /// <summary>
    /// Picks one source by priority: the IFC placement first, then the solid's cube centre, then
    /// the item's first curve in MbCurves3D when Methods.IsFlatGeometryPrimitive accepts the item.
    /// If none applies, the side keeps its earlier values; modelItem itself must not be null.
    /// </summary>
    public void SetOrigAxisXAxisZ(ModelItem modelItem, bool isLeft)
    {
      if (modelItem.IfcItem != null && modelItem.IfcItem.Placement != null)
      {
        Point3d origin = modelItem.IfcItem.Placement.Origin;
        SetOrigAxisXAxisZ(modelItem.IfcItem, isLeft);
      }
      else if (modelItem.Solid != null && modelItem.Solid.cube != null && modelItem.Solid.cube.Center != null)
        SetOrigAxisXAxisZ(modelItem.Solid, isLeft);
      else if (Methods.IsFlatGeometryPrimitive(modelItem))
      {
        // First() throws InvalidOperationException if MbCurves3D is empty.
        MbCurve3D primitive = modelItem.MbCurves3D.First();
        if (primitive is MbLineSegment3D lineSegment3D)
        {
          if (isLeft)
            m_originLeft = lineSegment3D.point1;
          else
            m_originRight = lineSegment3D.point1;
        }
        else
        {
          if (isLeft)
          {
            m_originLeft = new MbCartPoint3D();
            primitive.GetCentre(m_originLeft);
          }
          else
          {
            m_originRight = new MbCartPoint3D();
            primitive.GetCentre(m_originRight);
          }
        }
        // The curve overload then sets the origin and both axes for this side, replacing the
        // origin written just above with the one it computes.
        SetOrigAxisXAxisZ(primitive, isLeft);
      }
    }

    /// <summary>
    /// Both endpoints are stored by reference, and only when neither is null; otherwise the side
    /// keeps its previous centre-line points.
    /// </summary>
    public void SetCenterLinePoints(MbCartPoint3D pointStart, MbCartPoint3D pointEnd, bool isLeft)
    {
      if (pointStart != null && pointEnd != null)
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
    /// Получение списка координат для определенных осей расположения
    /// </summary>
    public List<List<double>> GetCoordList()
    {
      // Always returns ten lists in a fixed layout: 0 to 4 hold the left origin, X axis, Z axis,
      // centre-line start and centre-line end, and 5 to 9 hold the same for the right. Each list
      // is x,y,z, or empty when its field is null, so readers index by position. With only the
      // left origin (1,2,3) set, the result is [[1,2,3],[],[],[],[],[],[],[],[],[]].
      var coordList = new List<List<double>>();
      for(int i = 0; i < 10; i++)
        coordList.Add(new List<double>());
      if (m_originLeft != null)
        coordList[0].AddRange(new List<double>() { m_originLeft.x, m_originLeft.y, m_originLeft.z});
      if (m_axisXLeft != null)
        coordList[1].AddRange(new List<double>() { m_axisXLeft.x, m_axisXLeft.y, m_axisXLeft.z });
      if (m_axisZLeft != null)
        coordList[2].AddRange(new List<double>() { m_axisZLeft.x, m_axisZLeft.y, m_axisZLeft.z });
      if(m_centerLineStartLeft != null)
        coordList[3].AddRange(new List<double>() { m_centerLineStartLeft.x, m_centerLineStartLeft.y, m_centerLineStartLeft.z });
      if (m_centerLineEndLeft != null)
        coordList[4].AddRange(new List<double>() { m_centerLineEndLeft.x, m_centerLineEndLeft.y, m_centerLineEndLeft.z });
      if (m_originRight != null)
        coordList[5].AddRange(new List<double>() { m_originRight.x, m_originRight.y, m_originRight.z });
      if (m_axisXRight != null)
        coordList[6].AddRange(new List<double>() { m_axisXRight.x, m_axisXRight.y, m_axisXRight.z });
      if (m_axisZRight != null)
        coordList[7].AddRange(new List<double>() { m_axisZRight.x, m_axisZRight.y, m_axisZRight.z });
      if (m_centerLineStartRight != null)
        coordList[8].AddRange(new List<double>() { m_centerLineStartRight.x, m_centerLineStartRight.y, m_centerLineStartRight.z });
      if (m_centerLineEndRight != null)
        coordList[9].AddRange(new List<double>() { m_centerLineEndRight.x, m_centerLineEndRight.y, m_centerLineEndRight.z });
      return coordList;
    }
  }
}
