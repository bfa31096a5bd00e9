namespace Pelvira.Ifc.IfcViewer
{
  using System;
  using System.ComponentModel;
  using Pelvira.DatabaseServices;
  using Pelvira.Geometry;
  using Pelvira.Symbols;
  using System.Collections.Generic;

  /// <summary>
  /// BIM-package entity user interface
  /// </summary>
  public partial class McIfcEntity : McEntity, IMcIfcEntity
  {

    /// <summary>
    /// Cached native interface for this entity. It stays null until GetImpObj first runs and is
    /// cleared again by mcs_reset.
    /// </summary>
    [System.NonSerialized]
    unsafe internal IMcIfcEntityImpl* m_pClass;

    /// <summary>
    /// The native pointer is passed on to the base class as its entity interface. m_pClass is not
    /// set here and is filled lazily on first use.
    /// </summary>
    unsafe internal McIfcEntity(IMcIfcEntityImpl* p) : base((IMcEntity*)p)
    {
    }

    unsafe internal IMcIfcEntityImpl* GetImpObj()
    {
      // The interface is queried once and reused for later calls. This is why mcs_reset has to
      // null it when the native object goes away.
      if (m_pClass == null)
      {
        // The handle is disposed at the end of this scope, which calls ReleasePointer. Only the
        // raw pointer copied into m_pClass outlives the handle.
        using var pEnt = new NativeIfcEntityHandle((IUnknown*)GetIntPtr());
        m_pClass = pEnt.Pointer;
      }
      return m_pClass;
    }

    /// <summary>IFC-element dinamic properties names
    /// </summary>
    public class DynamicPropertyNames
    {
      /// <summary>
      /// Dynamic record for ElementId property
      /// </summary>
      public const string IfcId = "IfcId";
      /// <summary>
      /// Dynamic record for ElementType property
      /// </summary>
      public const string IfcType = "IfcType";
      /// <summary>
      /// Dynamic record for MaterialName property (string).
      /// If the object has more than one material, then the record will separate the material names with the symbol '~'
      /// </summary>
      public const string IfcMaterialsName = "MaterialsName";
      /// <summary>
      /// Dynamic record for LayerName property (string).
      /// If the object has more than one layer, then the record will separate the layer names with the symbol '~'
      /// </summary>
      public const string IfcLayerName = "LayerName";
      /// <summary>
      /// Dynamic record for FileName property
      /// </summary>
      public const string FileName = "FileName";
      /// <summary>
      /// Dynamic record for IfcFileLastModificationUtcTime property
      /// </summary>
      public const string IfcFileLastModificationUtcTime = "IfcFileLastModificationUtcTime";

      /// <summary>
      /// Is System name propertyName. System name = dynamic property, created for each McIfcEntity Export in IFCViewer
      /// </summary>
      /// <param name="propertyName">IfcEntity properties name</param>
      /// <returns>Return true if it system property</returns>
      public static bool IsSystemName(string propertyName)
      {
        // A null name is never a system name. The names are matched by prefix, so "IfcIdX" or
        // "FileNameOld" also count as system names.
        return propertyName != null &&
          (propertyName.StartsWith(IfcId) || propertyName.StartsWith(IfcType) || propertyName.StartsWith(IfcMaterialsName) ||
           propertyName.StartsWith(IfcLayerName) || propertyName.StartsWith(FileName) || propertyName.StartsWith(IfcFileLastModificationUtcTime));

      }
    }

    /// <summary>
    /// Exposes a static flag that is write-only. Setting it forwards the value straight to the
    /// native exporter registration.
    /// </summary>
    public static class IfcProcessExtension
    {
      public static bool IsDefault
      {
        set
        {
          Module1.SetDefaultExporter(value);
        }
      }
    }

    /// <summary>
    /// The "Erase" method erases current object.
    /// </summary>
    /// <returns>Returns true if successful or false vice versa.</returns>
    public virtual bool Erase()
    {
      return DbEntity.Erase();
    }

    /// <summary>
    /// The "mcs_reset" method resets intenal unmanaged associated with current object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset(bool bCallFromDispose)
    {
      // Clear the cached interface before the base reset so that a later GetImpObj queries the
      // native object again instead of reusing a stale pointer.
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }
    /// <summary>
    /// The ObjectProperties property provides access to object's properties.
    /// </summary>
    public virtual IEnumerable<McProperty> GetProperties()
    {
      return DbEntity.ObjectProperties.GetProps();
    }

    /// <summary>Get property value by  Revit parameter name
    /// </summary>
    /// <param name="stName">Revit parameter name</param>
    /// <returns>Property value</returns>
    public virtual object GetAttributeProperty(string stName)
    {
      // First try the exact name with the "IFC" suffix, for example "Width" becomes "WidthIFC".
      object objRetVal = DbEntity.ObjectProperties.GetValueEx(stName + "IFC", null);
      if (objRetVal == null)
      {
        // Fall back to the first property named stName + "2c" ... "IFC", for example
        // "Width2cTypeIFC". When several match, enumeration order decides which one is used. The
        // result is null if none match.
        foreach (var stPropName in DbEntity.ObjectProperties.GetNames())
        {
          if (stPropName.StartsWith(stName + "2c") && stPropName.EndsWith("IFC"))
          {
            objRetVal = DbEntity.ObjectProperties.GetValueEx(stPropName, null);
            break;
          }
        }
      }
      return objRetVal;
    }

    /// <summary>Set property value
    /// </summary>
    /// <param name="stName">Dynamic property name</param>
    /// <param name="value">Property value</param>
    public virtual void SetAttributeProperty(string stName, object value)
    {
      // Adds the property with an empty description and -1 as its third argument. The value is
      // stored under stName exactly as given, without the "IFC" suffix that GetAttributeProperty
      // looks for.
      AddProperty(stName, string.Empty, -1, value);
    }
    public virtual event EventHandler Selected;

    /// <summary>
    /// Selected event handler
    /// </summary>
    /// <param name="value0">Sender</param>
    /// <param name="value1">Parameters</param>
    protected virtual void raise_Selected(object value0, EventArgs value1)
    {
      // The event is read twice, so a handler removed on another thread between the check and the
      // call can lead to a null invocation.
      if (Selected != null)
      {
        Selected(value0, value1);
      }
    }
  }
}

internal partial class NativeIfcEntityHandle : System.IDisposable
{
  public unsafe IMcIfcEntityImpl* Pointer;

  public static unsafe implicit operator IMcIfcEntityImpl*(NativeIfcEntityHandle handle)
  {
    return handle.Pointer;
  }

  /// <summary>
  /// Releases the native pointer whether it is called from Dispose or elsewhere. The disposing flag
  /// is ignored.
  /// </summary>
  protected virtual void Dispose(bool disposing)
  {
    ReleasePointer();
  }

  public void Dispose()
  {
    Dispose(true);
    // No finalizer is shown in this class. Suppressing finalization only matters if another part
    // of this class declares one.
    System.GC.SuppressFinalize(this);
  }
}
