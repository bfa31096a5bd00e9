using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using Pelvira.Geometry;
using Pelvira.Runtime;

namespace Pelvira.Mc3D
{
  internal partial class SolidBodyProp: McDynamicProperty,IDisposable
  {   
    private string mStrName;

    private unsafe IMc3dBodyConstructor* mpBC = null;

    private void Destroy()
    {
      ReleaseNative();
    }

    public virtual object Value
    {
      get
      {
        return GetValue();
      }
      set
      {
        SetValue(value);
      }
    }

    public override string Name
    {
      get
      {
        return mStrName;
      }
    }

    public override Type PropertyType
    {
      get
      {
        return typeof(System.Double);
      }
    }

    /// <summary>
    /// The true path calls Destroy and the false path calls ReleaseNative; Destroy only calls
    /// ReleaseNative, so both paths end the same way.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
        Destroy();
      else
        ReleaseNative();
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// 3D-solid in MC CAD
  /// </summary>
  public partial class SolidBody : McObject, IMcDynamicProperties, System.ICloneable
  {
    #region Declare internal fields

    /// <summary>
    /// Returns true if solid body has history features list.
    /// </summary>
    internal bool m_bHasHistory = false;

    /// <summary>
    /// Returns true if solid body has correct next feature IDs information.
    /// </summary>
    internal bool m_bHasValidIdInfo = false;

    /// <summary>
    /// For the solid which has the features presentation (history) ID of the next feature to be proceeded.
    /// This ID is used to determine IDs of the new face, edges and vertices in the solid.
    /// This property MUST be initialised when modifying the solid IN MEMORY by low level API 
    /// (each modification MUST be proceeded via solid's history).
    /// </summary>
    internal McObjectId m_nextFeatureID;

    /// <summary>
    /// For the solid which has the features presentation (history) index of the next feature to be proceeded.
    /// This index is used to determine IDs of the new face, edges and vertices in the solid.
    /// This property MUST be initialised when modifying the solid IN MEMORY by low level API 
    /// (each modification MUST be proceeded via solid's history).
    /// </summary>
    internal int m_nextFeatureIdx;
    #endregion

    #region Add CLR properties

    /// <summary>
    /// Check solid contain history or not.
    /// </summary>
    /// <returns>Returns true if solid body has history features list.</returns>
    public bool HasHistory
    {
      get
      {
        return m_bHasHistory;
      }
    }

    /// <summary>
    /// Get/Set ID of the next feature to be proceeded when solid is modifying IN MEMORY.
    /// For the solid which has the features presentation (history) ID of the next feature to be proceeded.
    /// This ID is used to determine IDs of the new face, edges and vertices in the solid.
    /// This property MUST be initialised when modifying the solid IN MEMORY by low level API 
    /// (each modification MUST be proceeded via solid's history).
    /// </summary>
    public McObjectId NextFeatureID
    {
      get
      {
        return m_nextFeatureID;
      }
      set
      {
        // Setting either next-feature value marks the ID info as valid, and the parameterless
        // Clear depends on that flag.
        this.m_bHasValidIdInfo = true;
        this.m_nextFeatureID = value;
      }
    }

    /// <summary>
    /// Get/Set index of the next feature to be proceeded when solid is modifying IN MEMORY.
    /// For the solid which has the features presentation (history) index of the next feature to be proceeded.
    /// This index is used to determine IDs of the new face, edges and vertices in the solid.
    /// This property MUST be initialised when modifying the solid IN MEMORY by low level API 
    /// (each modification MUST be proceeded via solid's history).
    /// </summary>
    public int NextFeatureIdx
    {
      get
      {
        return m_nextFeatureIdx;
      }
      set
      {
        this.m_bHasValidIdInfo = true;
        this.m_nextFeatureIdx = value;
      }
    }


    /// <summary>
    /// 3D solid face color
    /// </summary>
    public Color FacesColor
    {
      get
      {
        // -1 is passed as the feature index, so this reads and writes the colour of the whole
        // solid.
        return GetFeatureFacesColor(-1);
      }
      set
      {
        SetFeatureFacesColor(value, -1);
      }
    }

    /// <summary>
    /// 3D solid edge color
    /// </summary>
    public Color EdgesColor
    {
      get
      {
        // -1 is passed as the feature index, as with FacesColor.
        return GetFeatureEdgesColor(-1);
      }
      set
      {
        SetFeatureEdgesColor(value, -1);
      }
    }
    #endregion

    #region Additional Implementation

    /// <summary>
    /// This method (low level API) becomes deprecated because user MUST modify solids via proper features.
    /// Clear(bool) method MUST be used instead, application core will decide should empty solid or reset whole content
    /// depending the flag or solid has features history or not.
    /// </summary>
    /// <returns>TRUE if the solid's representation is cleared successfully otherwise FALSE.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Clear() 
    {
      // The valid-ID flag picks the clear mode: it is true only after NextFeatureID or
      // NextFeatureIdx has been set.
      return Clear(m_bHasValidIdInfo);
    }
    /// <summary>
    /// This method (low level API) becomes deprecated because user MUST modify solids via proper features.
    /// Extrude(McGeomParam,Vector3d,double,BoolOperType,double) method MUST be used instead,ExtrudeFeature MUST be used instead.
    /// </summary>
    /// <param name="geomSet">Extrusion profile geometry.</param>
    /// <param name="dir">Extrude Direction</param>
    /// <param name="distance">Extrude Distance</param>
    /// <param name="operationType">Boolean operation type.</param>
    /// <returns>TRUE if the extrude was successfull otherwise FALSE.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Extrude(ICollection<EntityGeometry> geomSet, Vector3d dir, double distance, BoolOperType operationType)
    {
      // Extrudes with a taper angle of 0.0.
      return Extrude(geomSet,dir,distance,operationType,0.0);
    }

    /// <summary>
    /// This method (low level API) becomes deprecated because user MUST modify solids via proper features.
    /// ExtrudeFeature MUST be used instead.
    /// </summary>
    /// <param name="entityGeometry">Extrdusion Path Geometry </param>
    /// <param name="direction">Extrude Direction</param>
    /// <param name="distance">Extrude Distance</param>
    /// <param name="operationType">Boolean operation type.</param>
    /// <param name="taperAngle">Taper Angle</param>
    /// <returns>TRUE if the extrude was successfull otherwise FALSE.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Extrude(EntityGeometry entityGeometry, Vector3d direction, double distance, BoolOperType operationType, double taperAngle)
    {
      // The single geometry is wrapped in a one-element array and passed to the collection
      // overload.
      EntityGeometry[] ents = new EntityGeometry[1];
      ents[0] = entityGeometry;
      return Extrude(ents, direction, distance, operationType, taperAngle);
    }

    /// <summary>
    /// This method (low level API) becomes deprecated because user MUST modify solids via proper features.
    /// Extrude(EntityGeometry,Vector3d,double,BoolOperType,double) method MUST be used instead,ExtrudeFeature MUST be used instead.
    /// </summary>
    /// <param name="entityGeometry">Extrdusion Path Geometry </param>
    /// <param name="direction">Extrude Direction</param>
    /// <param name="distance">Extrude Distance</param>
    /// <param name="operationType">Boolean operation type.</param>
    /// <returns>TRUE if the extrude was successfull otherwise FALSE.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Extrude(EntityGeometry entityGeometry, Vector3d direction, double distance, BoolOperType operationType)
    {
      EntityGeometry[] ents = new EntityGeometry[1];
      ents[0] = entityGeometry;
      return Extrude(ents, direction, distance, operationType);
    }

    /// <summary>
    /// Get faces subentities collection
    /// </summary>
    /// <returns>faces subentities collection</returns>
    public virtual long[] GetFaces()
    {
      return GetSubentsByMask(EntityGeomType.Face);
    }

    /// <summary>
    /// Get edges subentities collection
    /// </summary>
    /// <returns>edges subentities collection</returns>
    public virtual long[] GetEdges()
    {
      return GetSubentsByMask(EntityGeomType.Edge);
    }

    /// <summary>
    /// Get vertices subentities collection
    /// </summary>
    /// <returns>vertices subentities collection</returns>
    public virtual long[] GetVertices()
    {
      return GetSubentsByMask(EntityGeomType.Vertex);
    }

    /// <summary>
    /// Solid components collecting flags flags:
    /// Faces
    /// only visible faces of the main solid body (without dart, fathom...), used for faster collecting
    /// Edges
    /// all but the faces and their subentities
    /// Detailed
    /// all but solid components defined by other flags
    /// DetailedFE - all but Elevation edges
    /// </summary>
    [Flags]
    public enum PreviewType : int
    {
      /// <summary>
      /// Single bits combine: FE is 3 and DetailedFE is 7.
      /// </summary>
      Faces = 0x00000001,
      Edges = 0x00000002,
      Detailed = 0x00000004,
      FE = Faces | Edges,
      DetailedFE = Detailed | Edges | Faces
    }

    /// <summary>
    /// Get the solid history/features code with next direction from supplied index
    /// </summary>
    /// <param name="iFeature">Index of the feature.</param>
    /// <returns> Solid history/features code </returns>
    public int GetFeatureCode(int iFeature)
    {
      return GetFeatureCode(iFeature, false); // false - get the forward direction
    }
    #endregion
  }
}
