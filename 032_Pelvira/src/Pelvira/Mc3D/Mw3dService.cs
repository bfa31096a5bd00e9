using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D;

using Pelvira.Runtime;


namespace Pelvira.Mc3D
{
  /// <summary>
  /// 3D services class
  /// </summary>
  public partial class Service
  {
    /// <summary>
    /// Returns the FEV geometry
    /// </summary>
    /// <param name="idFEV">Id of the feature element view</param>
    /// <returns>FEV entity geometry</returns>
    static public EntityGeometry GetFEVGeometry(McObjectId idFEV)
    {
      // Uses exact geometry as the default query mode.
      return GetFEVGeometry(idFEV, FEVGeometryQueryMode.ExactGeometry);
    }

    /// <summary>
    /// Returns the collection of FEVs is linked to solid or to another FEV.
    /// </summary>
    /// <param name="idSolidOrFEV">Id of the solid or of another FEV.</param>
    /// <param name="filter">Filter of the returned collection by the type of the subentities to which FEV is linked.</param>
    /// <returns>Collection of FEVs in the string internal ascending order.</returns>
    static public List<McObjectId> GetLinkedFEVsToObject(McObjectId idSolidOrFEV, EntityGeomType filter)
    {
      // Passes false for the extra flag of the full overload.
      return GetLinkedFEVsToObject(idSolidOrFEV, filter, false);
    }

    /// <summary>
    /// Retrieve active planar edit sketch if it's exist otherwise null
    /// </summary>
    /// <returns>Pelvira.Mc3D.PlanarSketch</returns>
    static public PlanarSketch GetActiveEditSketch()
    {
      // Passes null to the overload that takes an argument.
      return GetActiveEditSketch(null);
    }

    /// <summary>
    /// Retrieve active planar edit sketch ID if it's exist otherwise null.
    /// </summary>
    /// <returns>Pelvira.Mc3D.PlanarSketch</returns>
    static public McObjectId GetActiveEditSketchID()
    {
      return GetActiveEditSketchID(null);
    }
  }

  /// <summary>
  /// Defines IPP
  /// </summary>
  public partial class IppDefinition : McObject
  {
    #region Collect pointer to m3dIppDef

    /// <summary>
    /// Gets pointer to m3dIppDef interface.
    /// </summary>
    internal unsafe m3dIPPDef* GetImpObj()
    {
      if (m_pClass == null)
      {
        // The IPP definition pointer is resolved once and cached until mcs_reset.
        using (NativeIppDefPtr ptr = new NativeIppDefPtr((IUnknown*)GetIntPtr()))
          m_pClass = ptr.Handle;
      }

      return m_pClass;
    }

    /// <summary>
    /// Typed wrapper for m3dIppDef interface
    /// </summary>
    [System.NonSerialized]
    internal unsafe m3dIPPDef* m_pClass = null; 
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

    /// <summary>
    /// Determines the working plane position for IPP definition.
    /// </summary>
    /// <param name="tfmIppToWorld">Returned Transform matrix.</param>
    /// <param name="idx1">Intrahistory index (first numbered index) of the IPP position description.</param>
    /// <returns>
    /// Returns hresult code.
    /// <list type="table">
    /// <item>
    /// <term>S_OK</term>
    /// <description>Successful completion.</description>
    /// </item>
    /// <item>
    /// <term>E_FAIL</term>
    /// <description>IPP wasn't created (e.g. the features history was rollbacked).</description>
    /// </item>
    /// <item>
    /// <term>E_EXPIRED value.</term>
    /// <description>idx1 wasn't specified well.</description>
    /// </item>
    /// </list>
    /// </returns>
    public hresult GetPosition(out Matrix3d tfmIppToWorld, int idx1)
    {
      // Passes 0 as the second index, so only idx1 selects the position.
      return GetPosition(out tfmIppToWorld, idx1, 0);
    }

    /// <summary>
    /// Determines IPP depth parameters in working plane.
    /// </summary>
    /// <param name="depth">Depth (if INF - ipp_infinite_depth).</param>
    /// <param name="idx1">Intrahistory index (first numbered index) of the IPP position description.</param>
    /// <returns>TRUE if operation was successful.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetDepth(out double depth, int idx1)
    {
      // Passes 0 as the second index and -1 as the last argument of the full overload.
      return GetDepth(out depth, idx1, 0, -1);
    }


  }


  /// <summary>
  /// Defines circular array IPP.
  /// </summary>
  public class CircArcIpp : IppDefinition
  {
    #region Collect pointer to m3dCircArrIPP

    /// <summary>
    /// Gets pointer to m3dCircArrIPP interface.
    /// </summary>
    internal unsafe m3dCircArrIPP* GetImpObj()
    {
      // This field hides IppDefinition.m_pClass; the typed circular-array pointer is cached on its
      // own.
      if (m_pClass == null)
      {
        using (NativeCircArrIppPtr ptr = new NativeCircArrIppPtr((IUnknown*)GetIntPtr()))
          m_pClass = ptr.Handle;
      }

      return m_pClass;
    }

    /// <summary>
    /// Typed wrapper for m3dCircArrIPP interface
    /// </summary>
    [System.NonSerialized]
    internal unsafe m3dCircArrIPP* m_pClass = null; 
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

  }

  /// <summary>
  /// Defines rectangular array IPP
  /// </summary>
  public class RectArrIpp : IppDefinition
  {
    #region Collect pointer to m3dRectArrIPP

    /// <summary>
    /// Gets pointer to m3dRectArrIPP interface.
    /// </summary>
    internal unsafe m3dRectArrIPP* GetImpObj()
    {
      // This field hides IppDefinition.m_pClass; the typed rectangular-array pointer is cached on
      // its own.
      if (m_pClass == null)
      {
        using (NativeRectArrIppPtr ptr = new NativeRectArrIppPtr((IUnknown*)GetIntPtr()))
          m_pClass = ptr.Handle;
      }

      return m_pClass;
    }

    /// <summary>
    /// Typed wrapper for m3dRectArrIPP interface
    /// </summary>
    [System.NonSerialized]
    internal unsafe m3dRectArrIPP* m_pClass = null; 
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
  }
}
