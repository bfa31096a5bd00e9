/*
 * GeometricFeature.cs defines managed wrappers for twelve geometric feature kinds, plus
 * PointCloudInfo. Each class keeps a protected pointer typed to its own native class, starting as
 * null, and implements IDisposable. In every class Dispose() calls Dispose(true), which calls
 * DestroyUnmanaged, and then suppresses finalization; Dispose(false) does nothing. None of these
 * classes exposes its pointer through a public getter. The generic GeometricFeature pointer is
 * read from outside only through the unmanagedFeatureAccessor subclass, and PointCloudInfo differs
 * from the rest by pointing at InsertionPointCloudInfo instead of an NPC type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Teigha.Runtime;

namespace HostMgd.PointClouds
{
  [WrapperAttribute("NPC::GeometricFeature")]
  public partial class GeometricFeature : IDisposable
  {
    #region Wrapper code
    /// <summary>
    /// Protected so that the unmanagedFeatureAccessor subclass can read it and pass it on to native
    /// calls; it starts null.
    /// </summary>
    protected unsafe NPC.GeometricFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    /// <summary>
    /// A_0 is true when called from Dispose(); only then is DestroyUnmanaged called, and a false
    /// call does nothing.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      // Prevents the runtime from finalizing this object after the explicit path has run.
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::PlaneFeature")]
  public partial class PlaneFeature : IDisposable
  {
    #region Wrapper code
    /// <summary>
    /// Plane feature pointer, typed to its own native class instead of the generic
    /// GeometricFeature.
    /// </summary>
    protected unsafe NPC.PlaneFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::Planes2IntersectionFeature")]
  public partial class Planes2IntersectionFeature : IDisposable
  {
    #region Wrapper code
    /// <summary>
    /// Pointer to the native two-plane intersection feature; it stays null until assigned.
    /// </summary>
    protected unsafe NPC.Planes2IntersectionFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::Planes3IntersectionFeature")]
  public partial class Planes3IntersectionFeature : IDisposable
  {
    #region Wrapper code
    /// <summary>
    /// Three-plane counterpart of the two-plane pointer, also null until assigned.
    /// </summary>
    protected unsafe NPC.Planes3IntersectionFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::CylinderFeature")]
  public partial class CylinderFeature : IDisposable
  {
    #region Wrapper code
    /// <summary>
    /// Cylinder pointer; cylinder, pipe, sphere, cone and torus each keep separate typed fields.
    /// </summary>
    protected unsafe NPC.CylinderFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::PipeFeature")]
  public partial class PipeFeature : IDisposable
  {
    #region Wrapper code
    protected unsafe NPC.PipeFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::SphereFeature")]
  public partial class SphereFeature : IDisposable
  {
    #region Wrapper code
    protected unsafe NPC.SphereFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::AggregateGeometricFeature")]
  public partial class AggregateGeometricFeature : IDisposable
  {
    #region Wrapper code
    /// <summary>
    /// Aggregate feature pointer, typed to its own native class like the single-shape features.
    /// </summary>
    protected unsafe NPC.AggregateGeometricFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::ConstructionGeometricFeature")]
  public partial class ConstructionGeometricFeature : IDisposable
  {
    #region Wrapper code
    /// <summary>
    /// Construction feature pointer; it is disposed in the same way as the shape features.
    /// </summary>
    protected unsafe NPC.ConstructionGeometricFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::TeeFeature")]
  public partial class TeeFeature : IDisposable
  {
    #region Wrapper code
    protected unsafe NPC.TeeFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::ConeFeature")]
  public partial class ConeFeature : IDisposable
  {
    #region Wrapper code
    protected unsafe NPC.ConeFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::TorusFeature")]
  public partial class TorusFeature : IDisposable
  {
    #region Wrapper code
    protected unsafe NPC.TorusFeature* unmanagedFeature = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("InsertionPointCloudInfo")]
  public partial class PointCloudInfo : IDisposable
  {
    #region Wrapper code
    /// <summary>
    /// Unlike the feature pointers, this one is typed to InsertionPointCloudInfo outside NPC,
    /// matching the WrapperAttribute name instead of the class name.
    /// </summary>
    protected unsafe InsertionPointCloudInfo* unmanagedInfo = null;
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      // DestroyUnmanaged runs only when the object is disposed explicitly.
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }
}
