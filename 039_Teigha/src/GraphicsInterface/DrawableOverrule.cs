/*
 * Wraps a native drawable overrule. Each virtual drawing method converts the managed drawable and
 * its graphics context to native pointers and calls the matching native routine with this
 * overrule's native object. Unsigned native results are cast to int or AdvancedSupportFlags.
 * Subclasses may override these methods, and calling the base version forwards to the native
 * routine.
 */
using System;
using Teigha.Core;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  /// <summary>   
  /// .NET wrapper class for the native class OdGiDrawableOverrule.
  /// 
  /// <para>Corresponding C++ classes: <see cref="OdGiDrawableOverrule"/></para>
  /// </summary>
  [Wrapper("OdGiDrawableOverrule")]
  public abstract class DrawableOverrule : Overrule
  {
    internal DrawableOverrule(IntPtr unmanagedPointer, bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    { }

    internal unsafe OdGiDrawableOverrule* GetImpObj()
    {
        return (OdGiDrawableOverrule*)UnmanagedObject.ToPointer();
    }

    public sealed override unsafe void SetIdFilter(Teigha.DatabaseServices.ObjectId[] ids)
    {
        // The method is sealed, so subclasses cannot change it, and the object ids are handed
        // directly to the native filter setter.
        OdGiDrawableOverrule.setIdFilter((NativeDrawableOverrule*)GetImpObj(), ids);
    }

    public virtual unsafe int SetAttributes(Drawable drawable, DrawableTraits traits)
    {
        OdGiDrawableTraits* traits0 = traits.GetImpObj();
        OdGiDrawable* drawable0 = drawable.GetImpObj();
        uint method_result = OdGiDrawablePtr.setAttributes(GetImpObj(), drawable0, traits0);
        // Keeps this wrapper reachable until the native call has returned. This prevents it from
        // being finalized while its native pointer is still in use.
        System.GC.KeepAlive(this);
        return (int)method_result;
    }
    
    /// <summary>
    /// Accepts WorldDraw object and draws content of drawable object.
    /// </summary>
    public virtual unsafe bool WorldDraw(Drawable drawable, WorldDraw wd)
    {
        OdGiWorldDraw* wd0 = wd.GetImpObj();
        OdGiDrawable* drawable0 = drawable.GetImpObj();
        bool method_result = OdGiDrawablePtr.worldDraw(GetImpObj(), drawable0, wd0);
        System.GC.KeepAlive(this);
        return method_result;
    }
    
    /// <summary>
    /// Accepts ViewportDraw object and draws content of drawable object.
    /// </summary>
    public virtual unsafe void ViewportDraw(Drawable drawable, ViewportDraw vd)
    {
        OdGiViewportDraw* vd0 = vd.GetImpObj();
        OdGiDrawable* drawable0 = drawable.GetImpObj();
        OdGiDrawablePtr.viewportDraw(GetImpObj(), drawable0, vd0);
    }
    
    /// <summary>
    /// Returns following bit-combined logical flags supported by viewportDraw():
    /// eDrawableIsInvisible
    /// eDrawableIsAnEntity
    /// eDrawableUseEntityTransformMat
    /// eDrawableHasCustomSubentityMarkers
    /// </summary>
    public virtual unsafe int ViewportDrawLogicalFlags(Drawable drawable, ViewportDraw vd)
    {
        OdGiViewportDraw* vd0 = vd.GetImpObj();
        OdGiDrawable* drawable0 = drawable.GetImpObj();
        // The flags come back as one bit-combined value, returned as an int mask.
        uint method_result = OdGiDrawablePtr.viewportDrawLogicalFlags(GetImpObj(), drawable0, vd0);
        System.GC.KeepAlive(this);
        return (int)method_result;
    }
    
    /// <returns>AdvancedSupportFlags</returns>
    public virtual unsafe AdvancedSupportFlags RegenSupportFlags(Drawable drawable)
    {
        OdGiDrawable* drawable0 = drawable.GetImpObj();
        uint method_result = OdGiDrawablePtr.regenSupportFlags(GetImpObj(), drawable0);
        System.GC.KeepAlive(this);
        // The native unsigned value is cast straight to the enum, so its bits map onto
        // AdvancedSupportFlags as they are.
        return (AdvancedSupportFlags)method_result;    
    }
  }
}
