/*
 * Managed classes wrap native engine interface pointers for styles, dimension styles and dimension
 * entities, plus a lazily loaded table of fit data. McDimStyle, McDimension and each class derived
 * from McDimension get their typed pointer on first use. GetImpObj builds the matching handle
 * class from the object's GetIntPtr result, copies its Pointer through the implicit conversion,
 * disposes the handle and caches the pointer in m_pClass. mcs_reset clears that cache and then
 * calls the base reset, so the next GetImpObj call asks the handle again. The static members of
 * McDimension forward fit selection to Module1.
 */
using Pelvira.DatabaseServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

internal unsafe partial class TextStyleHandle : IDisposable
{
    /// <summary>
    /// Raw interface pointer, read by the implicit conversion; the handle does not null-check it.
    /// </summary>
    public unsafe IMcTextStyle* Pointer;

    /// <summary>
    /// Returns n.Pointer as it stands, so a null handle throws NullReferenceException rather than
    /// yielding a null pointer.
    /// </summary>
    public static unsafe implicit operator IMcTextStyle*(TextStyleHandle n) => n.Pointer;

    /// <summary>
    /// Both branches call ahmc, so the disposing flag does not change what is released.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ahmc();
        }
        else
        {
            this.ahmc();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        // Runs after Dispose(true), so a successful explicit Dispose skips finalization for this
        // instance.
        GC.SuppressFinalize(this);
    }
}



namespace Pelvira.DatabaseServices
{
    public partial class McStyle
    {
        /// <summary>
        /// Style manager pointer, supplied only by the internal constructor and returned unchanged
        /// by GetImpObj.
        /// </summary>
        internal unsafe IMcStyleManager* m_pStyle;

        /// <summary>
        /// Stores p without checking it; a null p is kept and later handed out by GetImpObj.
        /// </summary>
        internal unsafe McStyle(IMcStyleManager* p) => this.m_pStyle = p;

        /// <summary>The engine's colour dialog of the style; it is not shown here, so the colour stays as given.</summary>
        public System.Drawing.Color ShowNativeColorDialog(System.Drawing.Color color, IntPtr hWndOwner) => color;

        /// <summary>
        /// Unlike the dimension classes, there is no lazy lookup here; the pointer given at
        /// construction is returned directly.
        /// </summary>
        internal unsafe IMcStyleManager* GetImpObj() => this.m_pStyle;

        public unsafe bool IsMeasurementScalingMode
        {
            [return: MarshalAs(UnmanagedType.U1)] get
            {
                // The result is the negation of the Module1 call, so the property is true exactly
                // when McSPDSLikeScale returns false for these fixed arguments.
                bool scalingMode = !Module1.McSPDSLikeScale(0L, (MCS_STANDARD)32768);
                // Keeps this instance reachable until the native call has returned, even though
                // the call uses no instance data.
                GC.KeepAlive(this);
                return scalingMode;
            }
        }
    }

}

namespace Pelvira.Dimensions
{
    /// <summary>
    /// Plain data record with four public doubles; no range or ordering between minimum, maximum
    /// and deviations is enforced here.
    /// </summary>
    public class McFitData
    {
        public double MinimumValue;
        public double MaximumValue;
        public double LowerDeviation;
        public double UpperDeviation;
    }

    public partial class McFitsDataTable
    {
        /// <summary>
        /// Cache keyed by string; it stays null until the first FitsDictionary read triggers
        /// LoadFitTable.
        /// </summary>
        Dictionary<string, IEnumerable<McFitData>> _fitsDictionary;

        public Dictionary<string, IEnumerable<McFitData>> FitsDictionary
        {
            get
            {
                // If LoadFitTable leaves the field null, this getter returns null and every later
                // read calls LoadFitTable again.
                if (_fitsDictionary == null)
                {
                    LoadFitTable();
                }

                return _fitsDictionary;
            }
        }
    }

    public class McDimStyle : McObject
    {
        /// <summary>
        /// Excluded from serialization, so a deserialized object starts with a null pointer and
        /// rebuilds it through GetImpObj.
        /// </summary>
        [NonSerialized]
        internal unsafe IMcDimStyle* m_pClass;

        internal unsafe IMcDimStyle* GetImpObj()
        {
            if (this.m_pClass == null)
            {
                // The handle is disposed when the using statement ends, after its Pointer has been
                // copied into m_pClass by the implicit conversion.
                using (DimStyleHandle handle = new DimStyleHandle((IUnknown*)this.GetIntPtr()))
                    this.m_pClass = (IMcDimStyle*)handle;
            }

            // Later calls return the cached pointer until mcs_reset sets it back to null.
            return this.m_pClass;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // The cache is cleared before the base reset runs, so any GetImpObj call made during
            // or after the reset queries the handle again.
            this.m_pClass = (IMcDimStyle*)(void*)0;
            base.mcs_reset(bCallFromDispose);
        }
    }
}

internal unsafe partial class DimStyleHandle : IDisposable
{
    /// <summary>
    /// Typed dimension style pointer read by GetImpObj in McDimStyle.
    /// </summary>
    public unsafe IMcDimStyle* Pointer;

    public static unsafe implicit operator IMcDimStyle*(DimStyleHandle n) => n.Pointer;

    /// <summary>
    /// Calls ahme on both paths, as the text style handle does with ahmc.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ahme();
        }
        else
        {
            this.ahme();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}

namespace Pelvira.Dimensions
{
    public partial class McDimension : McEntity
    {
        /// <summary>
        /// Hides no base member of the same name; each derived dimension class declares its own
        /// m_pClass of its own interface type.
        /// </summary>
        [NonSerialized]
        internal unsafe IMcDimension* m_pClass;
        /// <summary>
        /// Set to -1E+100 by the static constructor; it is public and writable, so any caller can
        /// change it for all instances.
        /// </summary>
        public static double UnknownValue;
        /// <summary>
        /// Set to -1 by the static constructor and likewise shared and writable.
        /// </summary>
        public static int UnknownTolerance;

        /// <summary>
        /// Passes p up as an entity pointer and leaves m_pClass null, so the first GetImpObj call
        /// still goes through DimensionHandle.
        /// </summary>
        internal unsafe McDimension(IMcDimension* p)
          : base((IMcEntity*)p)
        {
        }

        /// <summary>
        /// Derived classes declare their own GetImpObj with a different return type, so the version
        /// that runs depends on the static type of the reference.
        /// </summary>
        internal unsafe IMcDimension* GetImpObj()
        {
            if (this.m_pClass == null)
            {
                using (DimensionHandle handle = new DimensionHandle((IUnknown*)this.GetIntPtr()))
                    this.m_pClass = (IMcDimension*)handle;
            }

            return this.m_pClass;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // When a derived class resets, its own field is cleared first and this override then
            // clears the McDimension field before McEntity's reset runs. For example,
            // McArcDimension clears both of its pointer caches in one call.
            this.m_pClass = (IMcDimension*)(void*)0;
            base.mcs_reset(bCallFromDispose);
        }

        /// <summary>
        /// Returns true only when SelectFitsDlg returns 0. The window handle is passed as a raw
        /// HWND pointer, and a null dimension throws on GetImpObj before any native call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool SelectFitsDialog(McDimension dimension, IntPtr hWndOwner) => Module1.SelectFitsDlg(dimension.GetImpObj(), (HWND__*)(void*)hWndOwner, false) == 0;

        /// <summary>
        /// Forwards to Module1.PlaceFitList without arguments and returns nothing, so no result is
        /// reported to the caller.
        /// </summary>
        public static void PlaceFitsList() => Module1.PlaceFitList();

        /// <summary>
        /// Runs once before the first use of McDimension, so both shared values are set before any
        /// instance or static method reads them.
        /// </summary>
        static McDimension()
        {
            McDimension.UnknownTolerance = -1;
            McDimension.UnknownValue = -1E+100;
        }

    }
}

internal unsafe partial class DimensionHandle : IDisposable
{
    /// <summary>
    /// Typed pointer handed to McDimension.GetImpObj.
    /// </summary>
    public unsafe IMcDimension* Pointer;

    public static unsafe implicit operator IMcDimension*(DimensionHandle n) => n.Pointer;

    /// <summary>
    /// ahmg is called whichever way disposal is requested.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ahmg();
        }
        else
        {
            this.ahmg();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}


namespace Pelvira.Dimensions
{
    /// <summary>
    /// Adds its own pointer cache on top of McDimension's; both are filled lazily and
    /// independently.
    /// </summary>
    public class McLinearDimension : McDimension
    {
        [NonSerialized]
        internal unsafe IMcLinearDimension* m_pClass;

        internal unsafe IMcLinearDimension* GetImpObj()
    {
      if (this.m_pClass == null)
      {
        // Uses the same GetIntPtr result as the base class but asks LinearDimensionHandle for the
        // linear interface.
        using (LinearDimensionHandle handle = new LinearDimensionHandle((IUnknown*) this.GetIntPtr()))
          this.m_pClass = (IMcLinearDimension*) handle;
      }
      return this.m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      // Clears only the linear cache; the base call then clears the McDimension cache.
      this.m_pClass = (IMcLinearDimension*) (void*) 0;
      base.mcs_reset(bCallFromDispose);
    }
  }
}

internal unsafe partial class LinearDimensionHandle : IDisposable
{
    public unsafe IMcLinearDimension* Pointer;

    public static unsafe implicit operator IMcLinearDimension*(LinearDimensionHandle n) => n.Pointer;

    /// <summary>
    /// Releases through ahmi on both paths.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ahmi();
        }
        else
        {
            this.ahmi();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}

namespace Pelvira.Dimensions
{
    /// <summary>
    /// Follows the same lazy pointer and reset pattern as McLinearDimension, using
    /// RadialDimensionHandle.
    /// </summary>
    public class McRadialDimension : McDimension
    {
        [NonSerialized]
        internal unsafe IMcRadialDimension* m_pClass;

        internal unsafe IMcRadialDimension* GetImpObj()
    {
      if (this.m_pClass == null)
      {
        using (RadialDimensionHandle handle = new RadialDimensionHandle((IUnknown*) this.GetIntPtr()))
          this.m_pClass = (IMcRadialDimension*) handle;
      }
      return this.m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      // The radial cache must be nulled here, or a later GetImpObj would return the stale pointer.
      this.m_pClass = (IMcRadialDimension*) (void*) 0;
      base.mcs_reset(bCallFromDispose);
    }
  }
}

internal unsafe partial class RadialDimensionHandle : IDisposable
{
    public unsafe IMcRadialDimension* Pointer;

    public static unsafe implicit operator IMcRadialDimension*(RadialDimensionHandle n) => n.Pointer;

    /// <summary>
    /// Releases through ahmk on both paths.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      this.ahmk();
    }
    else
    {
      this.ahmk();
    }
  }

    public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }
}


namespace Pelvira.Dimensions
{
    /// <summary>
    /// Same pattern again, using HugeRadialDimensionHandle and its own cache field.
    /// </summary>
    public class McHugeRadialDimension : McDimension
    {
        [NonSerialized]
        internal unsafe IMcHugeRadialDimension* m_pClass;

        internal unsafe IMcHugeRadialDimension* GetImpObj()
    {
      if (this.m_pClass == null)
      {
        using (HugeRadialDimensionHandle handle = new HugeRadialDimensionHandle((IUnknown*) this.GetIntPtr()))
          this.m_pClass = (IMcHugeRadialDimension*) handle;
      }
      return this.m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      this.m_pClass = (IMcHugeRadialDimension*) (void*) 0;
      base.mcs_reset(bCallFromDispose);
    }
  }
}

internal unsafe partial class HugeRadialDimensionHandle : IDisposable
{
    public unsafe IMcHugeRadialDimension* Pointer;

    public static unsafe implicit operator IMcHugeRadialDimension*(HugeRadialDimensionHandle n) => n.Pointer;

    /// <summary>
    /// Releases through ahmm on both paths.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      this.ahmm();
    }
    else
    {
      this.ahmm();
    }
  }

    public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }
}


namespace Pelvira.Dimensions
{
    /// <summary>
    /// Same pattern with DiametralDimensionHandle; the cache persists until mcs_reset.
    /// </summary>
    public class McDiametralDimension : McDimension
    {
        [NonSerialized]
        internal unsafe IMcDiametralDimension* m_pClass;

        internal unsafe IMcDiametralDimension* GetImpObj()
    {
      if (this.m_pClass == null)
      {
        using (DiametralDimensionHandle handle = new DiametralDimensionHandle((IUnknown*) this.GetIntPtr()))
          this.m_pClass = (IMcDiametralDimension*) handle;
      }
      return this.m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      this.m_pClass = (IMcDiametralDimension*) (void*) 0;
      base.mcs_reset(bCallFromDispose);
    }
  }
}

internal unsafe partial class DiametralDimensionHandle : IDisposable
{
    public unsafe IMcDiametralDimension* Pointer;

    public static unsafe implicit operator IMcDiametralDimension*(DiametralDimensionHandle n) => n.Pointer;

    /// <summary>
    /// Releases through ahmo on both paths.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      this.ahmo();
    }
    else
    {
      this.ahmo();
    }
  }

    public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }
}


namespace Pelvira.Dimensions
{
    /// <summary>
    /// Same pattern with AngularDimensionHandle.
    /// </summary>
    public class McAngularDimension : McDimension
    {
        [NonSerialized]
        internal unsafe IMcAngularDimension* m_pClass;

        internal unsafe IMcAngularDimension* GetImpObj()
    {
      if (this.m_pClass == null)
      {
        using (AngularDimensionHandle handle = new AngularDimensionHandle((IUnknown*) this.GetIntPtr()))
          this.m_pClass = (IMcAngularDimension*) handle;
      }
      return this.m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      this.m_pClass = (IMcAngularDimension*) (void*) 0;
      base.mcs_reset(bCallFromDispose);
    }
  }
}

internal unsafe partial class AngularDimensionHandle : IDisposable
{
    public unsafe IMcAngularDimension* Pointer;

    public static unsafe implicit operator IMcAngularDimension*(AngularDimensionHandle n) => n.Pointer;

    /// <summary>
    /// Releases through ahmq on both paths.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      this.ahmq();
    }
    else
    {
      this.ahmq();
    }
  }

    public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }
}


namespace Pelvira.Dimensions
{
    /// <summary>
    /// Same pattern with ArcDimensionHandle.
    /// </summary>
    public class McArcDimension : McDimension
    {
        [NonSerialized]
        internal unsafe IMcArcDimension* m_pClass;

        internal unsafe IMcArcDimension* GetImpObj()
    {
      if (this.m_pClass == null)
      {
        using (ArcDimensionHandle handle = new ArcDimensionHandle((IUnknown*) this.GetIntPtr()))
          this.m_pClass = (IMcArcDimension*) handle;
      }
      return this.m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      this.m_pClass = (IMcArcDimension*) (void*) 0;
      base.mcs_reset(bCallFromDispose);
    }
  }
}

internal unsafe partial class ArcDimensionHandle : IDisposable
{
    public unsafe IMcArcDimension* Pointer;

    public static unsafe implicit operator IMcArcDimension*(ArcDimensionHandle n) => n.Pointer;

    /// <summary>
    /// Releases through ahms on both paths.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      this.ahms();
    }
    else
    {
      this.ahms();
    }
  }

    public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }
}


namespace Pelvira.Dimensions
{
    /// <summary>
    /// Same pattern with OrdinateDimensionHandle; its reset also runs the whole base chain.
    /// </summary>
    public class McOrdinateDimension : McDimension
    {
        [NonSerialized]
        internal unsafe IMcOrdinateDimension* m_pClass;

        internal unsafe IMcOrdinateDimension* GetImpObj()
    {
      if (this.m_pClass == null)
      {
        using (OrdinateDimensionHandle handle = new OrdinateDimensionHandle((IUnknown*) this.GetIntPtr()))
          this.m_pClass = (IMcOrdinateDimension*) handle;
      }
      return this.m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      this.m_pClass = (IMcOrdinateDimension*) (void*) 0;
      base.mcs_reset(bCallFromDispose);
    }
  }
}

internal unsafe partial class OrdinateDimensionHandle : IDisposable
{
    public unsafe IMcOrdinateDimension* Pointer;

    public static unsafe implicit operator IMcOrdinateDimension*(OrdinateDimensionHandle n) => n.Pointer;

    /// <summary>
    /// Releases through ahmu on both paths.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      this.ahmu();
    }
    else
    {
      this.ahmu();
    }
  }

    public void Dispose()
  {
    this.Dispose(true);
    // As in every handle class here, this follows the explicit release so the finalizer does not
    // run again.
    GC.SuppressFinalize(this);
  }
}
