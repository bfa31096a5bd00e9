using System;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  /// <summary>   
  /// .NET wrapper class for the native class OdGiLightTraits.
  /// </summary>
  [Wrapper("OdGiLightTraits")]
  public abstract class LightTraits : NonEntityTraits
  {
    /// <summary>
    /// Each concrete trait class supplies storage for the on/off state.
    /// </summary>
    public abstract bool On { get; set; }

    protected internal LightTraits(IntPtr unmanagedPointer, bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    { }

    internal unsafe OdGiLightTraits* GetImpObj()
    {
      // Each level of the hierarchy hides GetImpObj with its own typed cast, so which pointer type
      // comes back depends on the static type used to call it.
      return (OdGiLightTraits*) UnmanagedObject.ToPointer();
    }
  }

  /// <summary>   
  /// .NET wrapper class for the native class OdGiStandardLightTraits.
  /// </summary>
  [Wrapper("OdGiStandardLightTraits")]
  public abstract class StandardLightTraits : LightTraits
  {
    protected internal StandardLightTraits(IntPtr unmanagedPointer, bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    { }

    internal unsafe OdGiStandardLightTraits* GetImpObj()
    {
      // Hides the base GetImpObj; the result is the same pointer, only typed more narrowly.
      return (OdGiStandardLightTraits*) UnmanagedObject.ToPointer();
    }
  }

  /// <summary>   
  /// .NET wrapper class for the native class OdGiDistantLightTraits.
  /// </summary>
  [Wrapper("OdGiDistantLightTraits")]
  public abstract class DistantLightTraits : StandardLightTraits
  {
    protected internal DistantLightTraits(IntPtr unmanagedPointer, bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    { }

    internal unsafe OdGiDistantLightTraits* GetImpObj()
    {
      // Same pointer, typed as distant-light traits.
      return (OdGiDistantLightTraits*) UnmanagedObject.ToPointer();
    }
  }
}
