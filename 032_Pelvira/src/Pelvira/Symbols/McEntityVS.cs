namespace Pelvira.Symbols
{
  using Pelvira.DatabaseServices;
  using Pelvira.Geometry;
  using System;
  using System.Runtime.InteropServices;
  using System.ComponentModel;

  /// <summary>
  /// The McEntityVS class defines objects that function as containers for other objects.
  /// </summary>
  public partial class McEntityVS : McEntity
  {
    /// <summary>
    /// The m_pClass field provides access to unmanaged client-side objects. Because it is intended for internal needs only you should not use it.
    /// </summary>
    [NonSerialized]
    unsafe internal IMcEntityVS* m_pClass;

    /// <summary>
    /// Queries the native view-symbol interface once and caches it until mcs_reset.
    /// </summary>
    unsafe internal IMcEntityVS* GetImpObj()
    {
      if( m_pClass == null )
      {
        // Disposing the handle releases its reference. The raw pointer copied from it remains
        // cached.
        using( var pEnt = new NativeEntityVSHandle( (IUnknown*)GetIntPtr() ) )
        {
          m_pClass = pEnt.Pointer;
        }
      }
      return m_pClass;
    }

    /// <summary>
    /// The mcs_reset method resets intenal unmanaged associated with current object.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override unsafe void mcs_reset( [MarshalAs( UnmanagedType.U1 )]bool bCallFromDispose )
    {
      // Clear the cached pointer before the base reset so that the next access queries the new
      // native object.
      m_pClass = null;
      base.mcs_reset( bCallFromDispose );
    }

    /// <summary>
    /// The VSTypes enum value specifies the type of the VS object: View, Legend, Dim, etc.
    /// </summary>
    [Flags]
    public enum VSTypesType
    {
      /// <summary>
      /// These are bit flags that combine. A value tested against View must use a bitwise AND,
      /// because a Cut or Section value also carries View.
      /// </summary>
      Undefined = 0x00,
      ///<summary>
      ///The view object.
      ///Views are objects that are the dominant elements on the drawing sheet: the main views, sections, exploded views, etc.
      ///</summary>
      View = 0x01,
      ///<summary>
      ///The extra view object.
      ///Extra views define only polylines. They are additional information to assist in the viewing of the drawing.
      ///The flag VSTypesType::View is also set in properties of the extra views.
      ///</summary>
      EView = 0x02,
      ///<summary>
      ///The cut object.
      ///This flag is set together with the flag VSTypesType::View for cutting views.
      ///</summary>
      Cut = 0x04,
      ///<summary>
      ///The section object.
      ///This flag is set together with the flag VSTypesType::View for section views.
      ///</summary>
      Section = 0x08,
      ///<summary>
      ///The legend object.
      ///There are all vs notes, tables, symbols, labels, tolerances, etc.
      ///</summary>
      Legend = 0x10,
      ///<summary>
      ///The base object.
      ///The only one base object for all vs objects.
      ///</summary>
      Base = 0x20,
      ///<summary>
      ///The tolerance object.
      ///GD&T data symbol with or without text above or to left (or instead) of them.
      ///</summary>
      Tolerance = 0x40,
      ///<summary>
      ///The surface object.
      ///Set of one or more surface roughness symbols. Could contain notes and their leaders.
      ///</summary>
      Surface = 0x80,
      ///<summary>
      ///The dim object.
      ///All dimensions.
      ///</summary>
      Dim = 0x100,
      ///<summary>
      ///reserved for future
      ///</summary>
      Other = 0x200,
      ///<summary>
      ///The labels object.
      ///This flag is set together with the flag VSTypesType::Legend for all labels.
      ///</summary>
      VLegend = 0x11,
      ///<summary>
      ///The welding symbols object.
      ///This flag is set together with the flag VSTypesType::Legend for all welding symbols.
      ///</summary>
      CLegend = 0x14,
      ///<summary>
      ///The symbols object.
      ///This flag is set together with the flag VSTypesType::Legend for all symbols.
      ///</summary>
      SLegend = 0x18

      // The symbol of a view that links to its sheet: a symbol (SLegend) with a bit of its own.
      , SYMBOL_SHEET_LINK = SLegend | 0x400
    }
    /// <summary>
    /// The VSTypesEraseStatus enum value specifies the priority for deletion; this significantly spead ups the update data.
    /// </summary>
    public enum VSTypesEraseStatus
    {
      ///<summary>
      ///To automatically delete the object.
      ///</summary>
      Always,
      ///<summary>
      ///To automatically do not delete the object.
      ///</summary>
      Never,
      ///<summary>
      ///To interactively delete the object.
      ///</summary>
      Prompt

    }
  }

}

internal partial class NativeEntityVSHandle : System.IDisposable
{
  public unsafe IMcEntityVS* Pointer;

  public static unsafe implicit operator IMcEntityVS*( NativeEntityVSHandle handle )
  {
    return handle.Pointer;
  }

  protected virtual void Dispose( bool disposing )
  {
    ReleasePointer();
  }

  public void Dispose()
  {
    Dispose( true );
    System.GC.SuppressFinalize( this );
  }
}
