/*
 * Clipping.cs defines managed wrappers for clipping kinds, all derived from the abstract Clipping
 * base and each tagged with a WrapperAttribute naming a native type. Each subclass reports its
 * kind through Type(), which returns one fixed ClippingElementType constant, so callers can branch
 * on the kind without runtime type tests. Every wrapper except ZeroClipping and IdentityClipping
 * keeps a protected typed native pointer, starting as null, and returns it from a getter.
 * Dispose() runs Dispose(true) and then suppresses finalization; Dispose(true) calls
 * DestroyUnmanaged, and Dispose(false) does nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Teigha.Runtime;

namespace HostMgd.PointClouds
{
  /// <summary>
  /// Abstract root of the clipping wrappers; it holds no state of its own, so any native data sits
  /// in the subclasses' typed pointer fields.
  /// </summary>
  [WrapperAttribute("NPC::Clipping_Element")]
  public abstract class Clipping
  {
    /// <summary>
    /// Takes a native Clipping pointer and returns one; only the signature is fixed at this level.
    /// </summary>
    public abstract unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip);

    /// <summary>
    /// Each subclass answers with a single constant, so a switch on the result identifies the
    /// wrapper.
    /// </summary>
    public abstract ClippingElementType Type();

    /// <summary>
    /// Empty constructor; subclasses start with their pointer fields at null.
    /// </summary>
    public Clipping()
    {
    }
  }

  [WrapperAttribute("NPC::ZeroClipping")]
  public partial class ZeroClipping : Clipping, IDisposable
  {
    #region ClippingElement overrides
    /// <summary>
    /// Zero clipping has no pointer field, so its kind is the only thing it reports.
    /// </summary>
    public override ClippingElementType Type()
    {
      return ClippingElementType.ZERO;
    }
    #endregion

    #region IDisposable Members
    /// <summary>
    /// Nothing is held, so both the explicit path (A_0 true) and the false path are empty.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      // Tells the runtime not to run a finalizer for an object that has already been disposed.
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::IdentityClipping")]
  public partial class IdentityClipping : Clipping, IDisposable
  {
    #region ClippingElement overrides
    /// <summary>
    /// Identity clipping, like zero clipping, has no pointer field and reports only its kind.
    /// </summary>
    public override ClippingElementType Type()
    {
      return ClippingElementType.IDENTITY;
    }
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }

  [WrapperAttribute("NPC::GeometryClipping_Element")]
  public partial class GeometryClippingElement : Clipping, IDisposable
  {
    /// <summary>
    /// Returns the field unchecked; the field starts as null, so callers must handle a null result.
    /// </summary>
    public unsafe NPC.GeometryClipping_Element* GetClippingElement()
    {
      return clipping;
    }

    #region Wrapper code
    /// <summary>
    /// Typed native pointer for a single geometry element; it starts null and GetClippingElement
    /// reads it back unchanged.
    /// </summary>
    protected unsafe NPC.GeometryClipping_Element* clipping = null;

    #endregion

    #region ClippingElement overrides
    public override ClippingElementType Type()
    {
      return ClippingElementType.GEOMETRY;
    }
    #endregion

    #region IDisposable Members
    /// <summary>
    /// Only the explicit path (A_0 true, reached from Dispose()) calls DestroyUnmanaged; a false
    /// call leaves everything alone.
    /// </summary>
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

  [WrapperAttribute("NPC::GeometryClipping_Stack")]
  public partial class GeometryClippingStack : Clipping, IDisposable
  {
    /// <summary>
    /// Same pattern as the element getter, but the result is typed to the geometry stack and is
    /// null until the field is set.
    /// </summary>
    public unsafe NPC.GeometryClipping_Stack* GetClippingStack()
    {
      return clipping;
    }

    #region Wrapper code
    protected unsafe NPC.GeometryClipping_Stack* clipping = null;

    #endregion

    #region ClippingElement overrides
    public override ClippingElementType Type()
    {
      return ClippingElementType.GEOMETRY_STACK;
    }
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

  [WrapperAttribute("NPC::AttributeClippingByDeviation")]
  public partial class AttributeClippingByDeviation : Clipping, IDisposable
  {
    /// <summary>
    /// All of the attribute-based clippings use the getter name GetClippingElement, each typed to
    /// its own native class.
    /// </summary>
    public unsafe NPC.AttributeClippingByDeviation* GetClippingElement()
    {
      return clipping;
    }

    #region Wrapper code
    protected unsafe NPC.AttributeClippingByDeviation* clipping = null;

    #endregion

    #region ClippingElement overrides
    public override ClippingElementType Type()
    {
      return ClippingElementType.ATTRIBUTE_BY_DEVIATION;
    }
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      // DestroyUnmanaged runs only on the explicit path, the same as every pointer-holding
      // clipping here.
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

  [WrapperAttribute("NPC::AttributeClippingByEchoNumber")]
  public partial class AttributeClippingByEchoNumber : Clipping, IDisposable
  {
    public unsafe NPC.AttributeClippingByEchoNumber* GetClippingElement()
    {
      return clipping;
    }

    #region Wrapper code
    protected unsafe NPC.AttributeClippingByEchoNumber* clipping = null;

    #endregion

    #region ClippingElement overrides
    public override ClippingElementType Type()
    {
      return ClippingElementType.ATTRIBUTE_BY_ECHO;
    }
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

  [WrapperAttribute("NPC::AttributeClippingByCode")]
  public partial class AttributeClippingByCode : Clipping, IDisposable
  {
    public unsafe NPC.AttributeClippingByCode* GetClippingElement()
    {
      return clipping;
    }

    #region Wrapper code
    protected unsafe NPC.AttributeClippingByCode* clipping = null;

    #endregion

    #region ClippingElement overrides
    public override ClippingElementType Type()
    {
      return ClippingElementType.ATTRIBUTE_BY_CODE;
    }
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

  [WrapperAttribute("NPC::AttributeClippingByDimension")]
  public partial class AttributeClippingByDimension : Clipping, IDisposable
  {
    public unsafe NPC.AttributeClippingByDimension* GetClippingElement()
    {
      return clipping;
    }

    #region Wrapper code
    protected unsafe NPC.AttributeClippingByDimension* clipping = null;

    #endregion

    #region ClippingElement overrides
    public override ClippingElementType Type()
    {
      return ClippingElementType.ATTRIBUTE_BY_DIMENSION;
    }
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

  [WrapperAttribute("NPC::AttributeClipping_Stack")]
  public partial class AttributeClippingStack : Clipping, IDisposable
  {
    /// <summary>
    /// Attribute stack getter; it returns the stored pointer as is, which is null if the field was
    /// never set.
    /// </summary>
    public unsafe NPC.AttributeClipping_Stack* GetClippingStack()
    {
      return clipping;
    }

    #region Wrapper code
    protected unsafe NPC.AttributeClipping_Stack* clipping = null;

    #endregion

    #region ClippingElement overrides
    public override ClippingElementType Type()
    {
      return ClippingElementType.ATTRIBUTE_STACK;
    }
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

  [WrapperAttribute("NPC::ClippingStack")]
  public partial class ClippingStack : Clipping, IDisposable
  {
    public unsafe NPC.ClippingStack* GetClippingStack()
    {
      return clipping;
    }

    #region Wrapper code
    protected unsafe NPC.ClippingStack* clipping = null;

    #endregion

    #region ClippingElement overrides
    public override ClippingElementType Type()
    {
      // STACK lets callers tell this general stack apart from GEOMETRY_STACK and ATTRIBUTE_STACK.
      return ClippingElementType.STACK;
    }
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
}
