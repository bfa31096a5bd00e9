/*
 * Coloring.cs defines managed coloring wrappers, all derived from the abstract Coloring base and
 * each tagged with the native type it mirrors. Each subclass overrides GetColoring by casting its
 * own typed native pointer to the base NPC.Coloring pointer, and it overrides Type() to return one
 * fixed ColoringType constant. The two calls together let generic code pass any coloring to native
 * code while still knowing its kind. Several subclasses nest an enum of coloring schemes: most
 * start at 1, but the normals schemes start at 0. Disposal follows one rule: Dispose() calls
 * Dispose(true), which calls DestroyUnmanaged, and then suppresses finalization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using HostMgd.PointClouds;
using Teigha.Runtime;

namespace HostMgd.PointClouds
{
  /// <summary>
  /// Abstract root for colorings; unlike Clipping, its pointer getter takes no argument and every
  /// subclass here overrides it.
  /// </summary>
  [WrapperAttribute("NPC::Coloring")]
  public abstract class Coloring
  {
    /// <summary>
    /// Gives the subclass's pointer as a base native Coloring pointer, for code that accepts any
    /// coloring.
    /// </summary>
    public abstract unsafe NPC.Coloring* GetColoring();

    /// <summary>
    /// Fixed for each subclass, so the ColoringType value identifies which wrapper produced a
    /// GetColoring pointer.
    /// </summary>
    public abstract ColoringType Type();

    public Coloring()
    {
    }
  }

  [WrapperAttribute("NPC::ColoringWithColor")]
  public partial class ColoringWithColor : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      // A C# cast from one pointer type to another keeps the address, so a null coloring field
      // yields a null base pointer.
      return (NPC.Coloring*)(coloring);
    }

    #region Wrapper code
    /// <summary>
    /// Typed native pointer for a flat-color coloring; it starts null and GetColoring is its
    /// reader.
    /// </summary>
    protected unsafe NPC.ColoringWithColor* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      return ColoringType.WITH_COLOR;
    }
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      // A_0 is true only when called from Dispose(); DestroyUnmanaged runs then, and otherwise the
      // method does nothing.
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

  [WrapperAttribute("NPC::ColoringByElevation")]
  public partial class ColoringByElevation : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    /// <summary>
    /// Scheme values run from 1 to 4 and no member is 0, so default(ElevationColoringScheme)
    /// matches none of the names.
    /// </summary>
    public enum ElevationColoringScheme
    {
      DEFAULT = 1,
      CUSTOM_COLOR = 2,
      CUSTOM_Z = 3,
      CUSTOM_COLOR_Z = 4
    }
    #region Wrapper code
    protected unsafe NPC.ColoringByElevation* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      return ColoringType.BY_ELEVATION;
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

  [WrapperAttribute("NPC::ColoringByIntensity")]
  public partial class ColoringByIntensity : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    /// <summary>
    /// Numbered like the elevation schemes, 1 to 4, but the custom variants here concern intervals
    /// instead of Z.
    /// </summary>
    public enum IntensityColoringScheme
    {
      DEFAULT = 1,
      CUSTOM_COLOR = 2,
      CUSTOM_INTERVAL = 3,
      CUSTOM_INTERVAL_COLOR = 4
    }
    #region Wrapper code
    protected unsafe NPC.ColoringByIntensity* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      return ColoringType.BY_INTENSITY;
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

  [WrapperAttribute("NPC::ColoringByEchoNumber")]
  public partial class ColoringByEchoNumber : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    /// <summary>
    /// Two schemes, 1 and 2; a value of 0 has no name.
    /// </summary>
    public enum EchoNumberColoringScheme
    {
      DEFAULT = 1,
      CUSTOM = 2
    }
    #region Wrapper code
    protected unsafe NPC.ColoringByEchoNumber* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      return ColoringType.BY_ECHO;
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

  [WrapperAttribute("NPC::ColoringByCode")]
  public partial class ColoringByCode : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    /// <summary>
    /// Same numbering as the echo-number schemes: DEFAULT is 1 and CUSTOM is 2.
    /// </summary>
    public enum CodeColoringScheme
    {
      DEFAULT = 1,
      CUSTOM = 2
    }
    #region Wrapper code
    protected unsafe NPC.ColoringByCode* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      return ColoringType.BY_CODE;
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

  [WrapperAttribute("NPC::ColoringWithDefaultColor")]
  public partial class ColoringWithDefaultColor : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    #region Wrapper code
    protected unsafe NPC.ColoringWithDefaultColor* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      // The constant is BY_DEFAULT_COLOR, which is separate from the WITH_COLOR constant that
      // ColoringWithColor returns.
      return ColoringType.BY_DEFAULT_COLOR;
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

  [WrapperAttribute("NPC::ColoringBySourceId")]
  public partial class ColoringBySourceId : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    #region Wrapper code
    protected unsafe NPC.ColoringBySourceId* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      return ColoringType.BY_SOURCE_ID;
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

  [WrapperAttribute("NPC::ColoringByDeviation")]
  public partial class ColoringByDeviation : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    #region Wrapper code
    protected unsafe NPC.ColoringByDeviation* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      return ColoringType.BY_DEVIATION;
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

  [WrapperAttribute("NPC::ColoringByNormals")]
  public partial class ColoringByNormals : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    /// <summary>
    /// Unlike the other scheme enums this one starts at 0, so default(NormalsColoringScheme) equals
    /// DEFAULT.
    /// </summary>
    public enum NormalsColoringScheme
    {
      DEFAULT = 0,
      BI_DIRECTIONAL_COLORS = 1
    }
    #region Wrapper code
    protected unsafe NPC.ColoringByNormals* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      return ColoringType.BY_NORMAL;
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

  [WrapperAttribute("NPC::ColoringByFeatures")]
  public partial class ColoringByFeatures : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    #region Wrapper code
    protected unsafe NPC.ColoringByFeatures* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      return ColoringType.BY_FEATURES;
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

  [WrapperAttribute("NPC::ColoringByFeatureTypes")]
  public partial class ColoringByFeatureTypes : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    /// <summary>
    /// Feature-type schemes start at 1 again, with DEFAULT as 1 and CUSTOM as 2.
    /// </summary>
    public enum FeatureTypesColoringScheme
    {
      DEFAULT = 1,
      CUSTOM = 2
    }
    #region Wrapper code
    protected unsafe NPC.ColoringByFeatureTypes* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      return ColoringType.BY_FEATURE_TYPES;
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

  [WrapperAttribute("NPC::ColoringByDimension")]
  public partial class ColoringByDimension : Coloring, IDisposable
  {
    public override unsafe NPC.Coloring* GetColoring()
    {
      return (NPC.Coloring*)coloring;
    }

    #region Wrapper code
    protected unsafe NPC.ColoringByDimension* coloring = null;

    #endregion

    #region Coloring overrides
    public override ColoringType Type()
    {
      // The constant is named BY_DIMENSION_MEASURE and does not follow the class name.
      return ColoringType.BY_DIMENSION_MEASURE;
    }
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      // Same disposal rule as every coloring here: DestroyUnmanaged runs only on the explicit
      // path.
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
