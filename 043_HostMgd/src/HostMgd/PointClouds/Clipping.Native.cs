// The native halves of the clipping wrappers: each hands out its native clipping object and
// deletes it on Dispose (the console host creates no native point-cloud objects, so these are null).
using System;

namespace HostMgd.PointClouds
{
  public partial class ZeroClipping
  {
    /// <summary>
    /// Gives no native clipping at all, whatever the caller passes in.
    /// </summary>
    public override unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip) => null;
  }

  public partial class IdentityClipping
  {
    /// <summary>
    /// Hands the caller's clipping back unchanged, so it passes through without adding anything.
    /// </summary>
    public override unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip) => _clip;
  }

  public partial class GeometryClippingElement
  {
    /// <summary>
    /// Returns this element's own native object and ignores the argument, cast to the common
    /// clipping type.
    /// </summary>
    public override unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip) => (NPC.Clipping*)clipping;

    /// <summary>
    /// Deletes the native object and then clears the field, so a later GetClipping returns null
    /// rather than the pointer that was deleted.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(clipping, 0);
      clipping = null;
    }
  }

  public partial class GeometryClippingStack
  {
    /// <summary>
    /// The stack likewise ignores the argument and returns its own native object.
    /// </summary>
    public override unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip) => (NPC.Clipping*)clipping;

    /// <summary>
    /// Same order as the geometry element: delete first, then clear the field that GetClipping
    /// reads.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(clipping, 0);
      clipping = null;
    }
  }

  public partial class AttributeClippingByDeviation
  {
    /// <summary>
    /// Each attribute clipping below returns its own object and ignores the argument.
    /// </summary>
    public override unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip) => (NPC.Clipping*)clipping;

    /// <summary>
    /// After this runs, GetClipping on the deviation clipping returns null.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(clipping, 0);
      clipping = null;
    }
  }

  public partial class AttributeClippingByEchoNumber
  {
    public override unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip) => (NPC.Clipping*)clipping;

    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(clipping, 0);
      clipping = null;
    }
  }

  public partial class AttributeClippingByCode
  {
    /// <summary>
    /// The code clipping follows the same pattern as the other attribute clippings.
    /// </summary>
    public override unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip) => (NPC.Clipping*)clipping;

    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(clipping, 0);
      clipping = null;
    }
  }

  public partial class AttributeClippingByDimension
  {
    public override unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip) => (NPC.Clipping*)clipping;

    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(clipping, 0);
      clipping = null;
    }
  }

  public partial class AttributeClippingStack
  {
    /// <summary>
    /// The attribute stack hands out its own object in place of the argument.
    /// </summary>
    public override unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip) => (NPC.Clipping*)clipping;

    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(clipping, 0);
      clipping = null;
    }
  }

  public partial class ClippingStack
  {
    /// <summary>
    /// The general stack returns its own native object, not the one it is given.
    /// </summary>
    public override unsafe NPC.Clipping* GetClipping(NPC.Clipping* _clip) => (NPC.Clipping*)clipping;

    /// <summary>
    /// Clears the field after deleting, so the stack no longer hands out the deleted pointer.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(clipping, 0);
      clipping = null;
    }
  }
}
