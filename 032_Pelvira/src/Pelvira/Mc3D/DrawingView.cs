using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
  /// <summary>
  /// Drawing view.
  /// </summary>
  public partial class DrawingView : HistoryItem
  {
    #region Collect pointer to IMc3dDrawingView

    /// <summary>
    /// Gets pointer to IMc3dDrawingView interface.
    /// </summary>
    internal unsafe IMc3dDrawingView* GetImpObj()
    {
      // The drawing view interface pointer is resolved once and cached until mcs_reset.
      if (m_pClass == null)
      {
        using (NativeDrawingViewPtr ptr = new NativeDrawingViewPtr((IUnknown*)GetIntPtr()))
          m_pClass = ptr.Handle;
      }

      return m_pClass;
    }

    /// <summary>
    /// Typed wrapper for IMc3dDrawingView interface
    /// </summary>
    [System.NonSerialized]
    internal unsafe IMc3dDrawingView* m_pClass = null; 
    #endregion

    //================================================================================
    /// <summary>
    /// Resets the wrapped object.
    /// Internal user only.
    /// </summary>
    /// <param name="bCallFromDispose">TRUE if called from Dispose</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      this.m_pClass = null;
      base.mcs_reset(bCallFromDispose);
      return;
    }

    //================================================================================

    /// <summary>
    /// View direction type.
    /// </summary>
    public enum ViewDirectionType
    {
      /// <summary>
      /// kViewNone is -1; from kViewFront the values run up from 0, so kViewIsoBottomLeft is 10.
      /// </summary>
      kViewNone = -1,
      kViewFront = 0,
      kViewCurrent,
      kViewTop,
      kViewBottom,
      kViewLeft,
      kViewRight,
      kViewBack,
      kViewIsoTopRight,
      kViewIsoTopLeft,
      kViewIsoBottomRight,
      kViewIsoBottomLeft,
    }

    /// <summary>
    /// Create child view from this view.
    /// </summary>
    /// <param name="type">Direction type.</param>
    /// <param name="ViewPlaneForChildView">View plane for child view; when null, the view plane of this view is used.</param>
    /// <returns>Child drawing view.</returns>
    public DrawingView CreateChildView(ViewDirectionType type, Plane3d ViewPlaneForChildView)
    {
      // kViewNone yields no child view.
      if (type == ViewDirectionType.kViewNone)
        return null;

      DrawingView child = new DrawingView();
      // The child takes the section ID, the slice flag and all 3D entities of this view, so it
      // shows the same content from another direction.
      child.AlignOnParent = true;

      child.SectionID = this.SectionID;
      child.SetIsSection(this.IsSlice);

      child.Set3dEntsIds(GetAll3dEntitiesInView(), true);
      child.DirectionType = type;
      if (ViewPlaneForChildView == null)
        child.ViewPlane = ViewPlane;
      else
        child.ViewPlane = ViewPlaneForChildView;  
      child.ProjPlane = ProjPlane;

      // Links run both ways: the child stores this view as its parent, and this view appends the
      // child's ID.
      McObjectId parentId = this.ID;
      child.ParentViewID = parentId;
      McObjectId childId = child.ID;
      this.AppendChild(childId);

      return child;
    }

    /// <summary>
    /// Gets the collection of the projected geometry for object.
    /// </summary>
    /// <param name="id">Source Object ID.</param>
    /// <param name="bNeedGeomInGCS">Determines should the result projected geometry be returned in the GCS or WCS of the projection (parameter of GetProjection3dTo2dTransform method).</param>
    /// <param name="bVisible">Filter outs not visible or not needed to be toggled parts of the projected geometry.</param>
    /// <returns>Collections of entity geometry.</returns>
    public List<EntityGeometry> GetProjectedGeometryForObject(McObjectId id, [MarshalAs(UnmanagedType.U1)] bool bNeedGeomInGCS, [MarshalAs(UnmanagedType.U1)] bool bVisible)
    {
      // The plain ID is wrapped in a complex ID and passed to the complex-ID overload.
      return GetProjectedGeometryForObject(new McObjectComplexId(id), bNeedGeomInGCS, bVisible);
    }
  }
}
