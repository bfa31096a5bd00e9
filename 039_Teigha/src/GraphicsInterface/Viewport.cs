/*
 * Defines the managed view of a native viewport: camera location, target and up vector, the four
 * transforms between eye, model and world space, perspective mapping of points, clipping planes
 * and linetype scaling values. Everything but ViewDirection is abstract, and ViewDirection
 * defaults to the +Z unit vector. The internal constructor limits subclasses to this assembly,
 * where ImpViewport is the concrete wrapper.
 */
using System;
using System.ComponentModel;

using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  [Wrapper( "OdGiViewport" )]
  /// <summary>
  /// Wrapper for OdGiViewport
  /// </summary>
  abstract public class Viewport : Teigha.Runtime.RXObject
  {
    [Category( "Geometry" )]
    virtual public Teigha.Geometry.Vector3d ViewDirection
    {
      get
      {
        return new Teigha.Geometry.Vector3d( 0, 0, 1 );
      }
    }

    abstract public Teigha.Geometry.Point3d DoInversePerspective( Teigha.Geometry.Point3d value );
    abstract public Teigha.Geometry.Point3d DoPerspective( Teigha.Geometry.Point3d value );

    abstract public Teigha.Geometry.Point2d GetNumPixelsInUnitSquare( Teigha.Geometry.Point3d givenWorldPoint );

    abstract public int AcadWindowId
    {
      get;
    }
    abstract public Teigha.Geometry.Point3d CameraLocation
    {
      get;
    }
    abstract public Teigha.Geometry.Point3d CameraTarget
    {
      get;
    }
    abstract public Teigha.Geometry.Vector3d CameraUpVector
    {
      get;
    }
    abstract public Teigha.DatabaseServices.Extents2d DeviceContextViewportCorners
    {
      get;
    }
    abstract public Teigha.Geometry.Matrix3d EyeToModelTransform
    {
      get;
    }
    abstract public Teigha.Geometry.Matrix3d EyeToWorldTransform
    {
      get;
    }
    /// <summary>
    /// The returned struct's == operator compares the two flags exactly and compares the front and
    /// back distances within the equal-point value of Tolerance.Global.
    /// </summary>
    abstract public Teigha.GraphicsInterface.FrontAndBackClipping FrontAndBackClipping
    {
      get;
    }
    abstract public bool IsPerspective
    {
      get;
    }
    abstract public double LinetypeGenerationCriteria
    {
      get;
    }
    abstract public double LinetypeScaleMultiplier
    {
      get;
    }
    abstract public Teigha.Geometry.Matrix3d ModelToEyeTransform
    {
      get;
    }
    /// <summary>
    /// Typed as IntPtr here, whereas ClientViewInfo carries an int ViewportId.
    /// </summary>
    abstract public System.IntPtr ViewportId
    {
      get;
    }
    abstract public Teigha.Geometry.Matrix3d WorldToEyeTransform
    {
      get;
    }

    internal Viewport( IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    {
    }

    /// <summary>
    /// Unchecked cast of the base wrapper's pointer to the native viewport type.
    /// </summary>
    internal unsafe OdGiViewport* GetImpObj()
    {
      return( OdGiViewport* )this.UnmanagedObject.ToPointer();
    }
  }

  internal partial class ImpViewport : Teigha.GraphicsInterface.Viewport
  {
    public ImpViewport( System.IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    {
    }
  }
}
