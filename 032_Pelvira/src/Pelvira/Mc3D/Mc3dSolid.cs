using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
  /// <summary>
  /// Represents generic 3d solid class
  /// </summary>
  public partial class Mc3dSolid : HistoryItem, I3dQueryable, IMc3dConstraintApplicable
  {
    #region Collect pointer to IMc3dSolid

    /// <summary>
    /// Gets pointer to IMc3dSolid interface.
    /// </summary>
    internal unsafe IMc3dSolid* GetImpObj()
    {
      // The typed pointer is resolved once and cached; mcs_reset clears it so the next call
      // resolves it again against the current wrapped object.
      if (m_pClass == null)
      {
        // The wrapper is disposed right after its Handle is copied, so the cached pointer outlives
        // the wrapper that produced it.
        using (NativeSolidPtr ptr = new NativeSolidPtr((IUnknown*)GetIntPtr()))
          m_pClass = ptr.Handle;
      }

      return m_pClass;
    }
    
    /// <summary>
    /// Typed wrapper for IMc3dSolid interface
    /// </summary>
    [System.NonSerialized]
    internal unsafe IMc3dSolid* m_pClass = null; 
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
      // The cached pointer is dropped before the base reset so it cannot point at the object being
      // released.
      this.m_pClass = null;
      base.mcs_reset(bCallFromDispose);
      return;
    }

    /// <summary>
    /// Holds a cached SolidBody for this solid.
    /// </summary>
    internal SolidBody m__pCachedSolidBody;

    /// <summary>
    /// Returns the ID of the last part item in the solid features history.
    /// </summary>
    public McObjectId LastPartItemID
    {
      get
      {
        return GetLastPartItem();
      }
    }

    /// <summary>
    /// Creates and initializes a new PlanarSketch object.
    /// Created PlanarSketch object should be passed to AddExtrudeFeature or AddRevolveFeature 
    /// methods as a source profile for a new solid feature and will be associated  with newly created feature.
    /// </summary>
    /// <returns>The new PlanarSketch object.</returns>
    public PlanarSketch AddPlanarSketch()
    {
      // Without an owning document no sketch is created and null is returned.
      McDocument doc = DbEntity.Document;
      if (doc != null)
      {
	      PlanarSketch planarSketch = new PlanarSketch();
	      // A sketch that fails to be added to the document is not returned; the method falls
	      // through to null.
	      if (McObjectManager.Add2Document(planarSketch.Cast<McDbObject>(), doc))
	      return planarSketch;
      }

      return null;
    }

    /// <summary>
    /// Creates and adds new <see cref="ExtrudeFeature">ExtrudeFeature</see> object to the solid features history.
    /// </summary>
    /// <param name="profileId">The ID of object specifying profile to extrude-see <see cref="Mc3D.ExtrudeFeature.Profile">Profile</see> for details.</param>
    /// <param name="distance">The extrusion distance - see <see cref="Mc3D.ExtrudeFeature.Distance">Distance</see> for details.</param>
    /// <param name="angle">The extrusion angle - see <see cref="Mc3D.ExtrudeFeature.Angle">Angle</see> for details.</param>
    /// <param name="direction">Feature extwnt direction</param>
    /// <returns>New <see cref="ExtrudeFeature">ExtrudeFeature</see> object.</returns>
    public ExtrudeFeature AddExtrudeFeature(McObjectId profileId, double distance, double angle,FeatureExtentDirection direction)
    {
      // Properties are set only when the feature was created; a failed creation is returned as
      // null with nothing assigned.
      ExtrudeFeature extrudeFeature = AddExtrudeFeature();
      if (extrudeFeature != null)
      {
        extrudeFeature.ProfileID = profileId;
        extrudeFeature.Distance = distance;
        extrudeFeature.Angle = angle;
        extrudeFeature.Direction = direction;
      }

      return extrudeFeature;
    }

    /// <summary>
    /// Creates and adds new <see cref="RevolveFeature">RevolveFeature</see> object to the solid features history.
    /// </summary>
    /// <param name="profileId">The ID of source sketch object for revolved solid feature.</param>
    /// <param name="axis">Revolve axis of revolved solid feature.</param>
    /// <param name="angle">Sweep angle of revolved solid feature.</param>
    /// <returns>New <see cref="RevolveFeature">RevolveFeature</see> object.</returns>
    public RevolveFeature AddRevolveFeature(McObjectId profileId, McGeomParam axis, double angle)
    {
      RevolveFeature revolveFeature = AddRevolveFeature();
      if (revolveFeature != null)
      {
        revolveFeature.ProfileID = profileId;
        revolveFeature.Axis = axis;
        revolveFeature.Angle = angle;
      }

      return revolveFeature;
    }
    
    /// <summary>
    /// Creates and adds new <see cref="ExtrudeAlongPathFeature">ExtrudeAlongPathFeature</see> object to the solid features history.
    /// </summary>
    /// <param name="profileId">The ID of source sketch object for extruding along path solid feature.</param>
    /// <param name="path">Path for extrudiing,see <see cref="P:Pelvira.Mc3D.ExtrudeAlongPathFeature.Path">Path</see> for details.</param>
    /// <returns>New <see cref="ExtrudeAlongPathFeature">ExtrudeAlongPathFeature</see> object.</returns>
    public ExtrudeAlongPathFeature AddExtrudeAlongPathFeature(McObjectId profileId, ICollection<McGeomParam> path)
    {
      ExtrudeAlongPathFeature extrudeAlongPathFeature = AddExtrudeAlongPathFeature();

      if (extrudeAlongPathFeature != null)
      {
        extrudeAlongPathFeature.ProfileID = profileId;
        // The path is passed as a whole collection through SetPath, not assigned as a property.
        extrudeAlongPathFeature.SetPath(path);
      }

      return extrudeAlongPathFeature;
    }

    /// <summary>
    /// Creates and adds new <see cref="LoftFeature">LoftFeature</see> object to the solid features history.
    /// </summary>
    /// <param name="baseProfileId">The ID of source sketch object with the first section of loft feature.</param>
    /// <param name="profilesIds">The collection of IDs of source sketch objects for other sections of loft feature.</param>
    /// <returns>New <see cref="LoftFeature">LoftFeature</see> object.</returns>
    public LoftFeature AddLoftFeature(McObjectId baseProfileId, IEnumerable<McObjectId> profilesIds)
    {
      LoftFeature loftFeature = AddLoftFeature();

      if (loftFeature != null)
      {
        loftFeature.ProfileID = baseProfileId;
        // A null section list leaves a loft with only its base profile.
        if (profilesIds != null)
        {
          foreach (McObjectId objId in profilesIds)
            loftFeature.AddSection(objId);
        }
      }

      return loftFeature;
    }

    /// <summary>
    /// Creates and adds new <see cref="CircularPatternFeature">CircularPatternFeature</see> object to the solid features history.
    /// </summary>
    /// <param name="solidsIds">Ids of solids to be circular arrayed.</param>
    /// <param name="axis">Base axis for circular array.</param>
    /// <param name="size">Number of the solids in the circular array feature.</param>
    /// <param name="angle">Angle of extent.</param>
    /// <returns>New <see cref="CircularPatternFeature">CircularPatternFeature</see> object.</returns>
    public CircularPatternFeature AddCircularPatternFeature(IEnumerable<McObjectId> solidsIds, McGeomParam axis, int size, double angle)
    {
      CircularPatternFeature circularPatternFeature = AddCircularPatternFeature();
      if (circularPatternFeature != null)
      {
        // Solids are attached before the axis, size and angle are set.
        AddSolidsToArrayFeature(circularPatternFeature, solidsIds);
        circularPatternFeature.SetAxis(axis);
        circularPatternFeature.Size = size;
        circularPatternFeature.Angle = angle;
      }

      return circularPatternFeature;
    }

    /// <summary>
    /// Creates and adds new <see cref="RectangularPatternFeature">RectangularPatternFeature</see> object to the solid features history.
    /// </summary>
    /// <param name="solidsIds">Ids of solids to be rectangular arrayed.</param>
    /// <param name="directionX">Along X Direction</param>
    /// <param name="sizeX">Number of solids in X direction.</param>
    /// <param name="distanceX">Distance in X direction.</param>
    /// <param name="directionY">Along Y Direction</param>
    /// <param name="sizeY">Number of solids in Y direction.</param>
    /// <param name="distanceY">Distance in Y direction.</param>
    /// <returns>New <see cref="RectangularPatternFeature">RectangularPatternFeature</see> object.</returns>
    public RectangularPatternFeature AddRectangularPatternFeature(IEnumerable<McObjectId> solidsIds, McGeomParam directionX, int sizeX, double distanceX,
                                                            McGeomParam directionY, int sizeY, double distanceY)
    {
      RectangularPatternFeature rectangularPatternFeature = AddRectangularPatternFeature();
      if (rectangularPatternFeature != null)
      {
        // Solids are attached first, then each direction is set before its own size and distance.
        AddSolidsToArrayFeature(rectangularPatternFeature, solidsIds);
        rectangularPatternFeature.SetDirectionX(directionX);
        rectangularPatternFeature.SizeX = sizeX;
        rectangularPatternFeature.DistancesX = distanceX;
        rectangularPatternFeature.SetDirectionY(directionY);
        rectangularPatternFeature.SizeY = sizeY;
        rectangularPatternFeature.DistancesY = distanceY;
      }

      return rectangularPatternFeature;
    }

    /// <summary>
    /// Creates and adds new <see cref="MirrorFeature">MirrorFeature</see> object to the solid features history.
    /// </summary>
    /// <param name="solidsIds">Ids of solids to be mirrored.</param>
    /// <param name="planeId">Id of reference <see cref="PlanarSketch">PlanarSketch</see> object having the mirror plane.</param>
    /// <returns>New <see cref="MirrorFeature">MirrorFeature</see> object.</returns>
    public MirrorFeature AddMirrorFeature(IEnumerable<McObjectId> solidsIds, McObjectId planeId)
    {
      MirrorFeature mirrorFeature = AddMirrorFeature();
      if (mirrorFeature != null)
      {
        AddSolidsToArrayFeature(mirrorFeature, solidsIds);
        mirrorFeature.SetPlane(planeId);
      }

      return mirrorFeature;
    }

    /// <summary>
    /// Creates and initializes new <see cref="ChamferFeature">ChamferFeature</see> object with the chamfers to be created on
    /// the solid edges identified by solidsIds collection.
    /// </summary>
    /// <param name="edgesIds">Collection of the edges identifiers.</param>
    /// <param name="chamferType">Type of chamfer.</param>
    /// <param name="chamferSetbackType">Distance use options.</param>
    /// <param name="distance">Distance value used to define the chamfer with a symmetric chamfer type.</param>
    /// <param name="distance2">Distance for the CDT_Asymmetric only.</param>
    /// <param name="angle">Angle for the <see cref="ChamferType.AngleDistance"/> only.</param>
    /// <returns>New ChamferFeature object.</returns>
    public ChamferFeature AddChamferFeature(IEnumerable<McObjectId> edgesIds, ChamferType chamferType, ChamferSetbackType chamferSetbackType, double distance, double distance2, double angle)
    {
      // The base overload sets edges and the first distance; the remaining chamfer values are set
      // only when that feature was created.
      ChamferFeature chamferFeature = AddChamferFeature(edgesIds, distance);

      if (chamferFeature != null)
      {
        chamferFeature.ChamferType = chamferType;
        chamferFeature.ChamferSetbackType = chamferSetbackType;
        chamferFeature.Distance2 = distance2;
        chamferFeature.Angle = angle;
      }

      return chamferFeature;
    }

    /// <summary>
    /// Creates and adds new <see cref="ChamferFeature">ChamferFeature</see> object to feature history with
    /// specified distance.
    /// </summary>
    /// <param name="edgesIds">Collection of the edges identifiers.</param>
    /// <param name="distance">Distance of the chamfer.</param>
    /// <returns>New ChamferFeature object.</returns>
    public ChamferFeature AddChamferFeature(IEnumerable<McObjectId> edgesIds, double distance)
    {
      ChamferFeature chamferFeature = AddChamferFeature();
      if (chamferFeature != null)
      {
        chamferFeature.SetEdges(edgesIds);
        chamferFeature.Distance = distance;
      }

      return chamferFeature;
    }

    /// <summary>
    /// Creates and initializes new <see cref="FilletFeature">FilletFeature</see> object with the fillets to be created on
    /// the solid edges identified by solidsIds collection.
    /// </summary>
    /// <param name="edgesIds">Collection of the edges identifiers.</param>
    /// <param name="radius">Radius of the fillet.</param>
    /// <returns>New <see cref="FilletFeature">FilletFeature</see> object.</returns>
    public FilletFeature AddFilletFeature(IEnumerable<McObjectId> edgesIds, double radius)
    {
      FilletFeature filletFeature = AddFilletFeature();
      if (filletFeature != null)
      {
        filletFeature.SetEdges(edgesIds);
        filletFeature.Radius = radius;
        return filletFeature;
      }
      return null;
    }

    /// <summary>
    /// Creates and initializes new <see cref="ThreadFeature">ThreadFeature</see> object with a parameters supplied.It includes defined face and defines thread orientation.
    /// </summary>
    /// <param name="FaceId">Solid face ID on which thread is located.</param>
    /// <param name="Righthanded">Thread orientation direction.</param>
    /// <returns>New <see cref="ThreadFeature">ThreadFeature</see> object.</returns>
    public ThreadFeature AddThreadFeature(McObjectId FaceId, [MarshalAs(UnmanagedType.U1)] bool Righthanded)
    {
      //check that input parameters are valid. Are they belongs to the same solid?
      McObjectId idSol;
      // Both the face's parent and the host solid must be set; if either is null the method
      // returns null without creating a feature.
      if (!FaceId.ParentId.IsNull && !HostSolidID.IsNull)
      {
        idSol = this.HostSolidID;
        // A face that belongs to another solid is rejected before any feature is added to the
        // history.
        if (FaceId.ParentId != idSol)
          return null;
        ThreadFeature feature = AddThreadFeature();
        if (feature != null)
        {
          feature.ThreadFaceId = FaceId;
          feature.IsRight = Righthanded;
          return feature;
        }
      }
      return null;
    }

    /// <summary>
    /// Creates and initializes new <see cref="HoleFeature">HoleFeature</see> object with parameters supplied
    /// </summary>
    /// <param name="HoleType">The hole type.</param>
    /// <param name="HoleAssocPosition">The IPP Definition.</param>
    /// <returns>New <see cref="HoleFeature">HoleFeature</see> object.</returns>
    public HoleFeature AddHoleFeature(HoleFeatureType HoleType, IppDefinition HoleAssocPosition)
    {
      // A null placement returns null before any feature is created.
      if (HoleAssocPosition == null)
        return null;
      McObjectId idSol, idPln;
      if (!HoleAssocPosition.FirstPartID.IsNull && !HostSolidID.IsNull)
      {
        idSol = HostSolidID;
        // The placement's first part and its target plane must both belong to the host solid;
        // otherwise null is returned and the history is left unchanged.
        if (HoleAssocPosition.FirstPartID != idSol)
          return null;
        idSol = HostSolidID;
        idPln = HoleAssocPosition.TargetPlaneId;
        if (idPln.ParentId != idSol)
          return null;
        HoleFeature feature = AddHoleFeature();
        if (feature != null)
        {
          feature.HoleType = HoleType;
          feature.SetPlacement(HoleAssocPosition);
          return feature;
        }
      }
      return null;
    }
    
    /// <summary>
    /// Create and adds new AssociativeMove history feature to solid based on the command input
    /// </summary>
    /// <param name="vOffset">Feature Displacement Geometric Parameters</param>
    /// <param name="isCreateCopy">Copy features true else other</param>
    public AssocMoveFeature addAssocMoveFeature(Vector3d vOffset, [MarshalAs(UnmanagedType.U1)] bool isCreateCopy)
    {
      AssocMoveFeature feature = AddAssocMoveFeature();
      if (feature != null)
      {
        feature.AssocOffset = vOffset;
        feature.IsCreateCopy = isCreateCopy;
        return feature;
      }
      return null;
    }

    /// <summary>
    /// Create and adds new AssociativeRotate history feature to solid based on the command input
    /// </summary>
    /// <param name="basePoint">Center for rotation feature</param>
    public AssocRotateFeature addAssocRotateFeature(McGeomParam basePoint)
    {
      // A null base point returns null before a feature is added.
      if (basePoint == null)
        return null;
      AssocRotateFeature feature = AddAssocRotateFeature();
      if (feature != null)
      {
        feature.SetBasePointParam(basePoint);
        return feature;
      }
      return null;
    }

    /// <summary>
    /// Create and adds new AssociativeScale history feature to solid based on the input
    /// </summary>
    /// <param name="dScale">Scale coefficient</param>
    /// <param name="basePoint">Center for Scaling</param>
    public AssocScaleFeature addAssocScaleFeature(Double dScale, McGeomParam basePoint)
    {
      // A null base point returns null before a feature is added.
      if (basePoint == null)
        return null;
      AssocScaleFeature feature = AddAssocScaleFeature();
      if (feature != null)
      {
        // The scale is assigned before the base point.
        feature.AssocScale = dScale;
        feature.SetBasePointParam(basePoint);
        return feature;
      }
      return null;
    }

    /// <summary>
    /// Adding all solids from the solidsIds collections to the solids collection of feature.
    /// </summary>
    /// <param name="feature">Feature to be added solids to.</param>
    /// <param name="solidsIds">Solids Ids collevtion to be added.</param>
    private void AddSolidsToArrayFeature(ArrayFeature feature, IEnumerable<McObjectId> solidsIds)
    {
      if (feature != null && solidsIds != null)
      {
        // Each solid is added with false as the second argument; a null feature or a null
        // collection adds nothing.
        foreach (McObjectId objId in solidsIds)
          feature.AddObject(objId, false);
      }
    }
  }
}
