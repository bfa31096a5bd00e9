/*
 * Declares the managed interface to a native graphics device. The device holds views that are
 * created, added, inserted at an index, looked up and erased by index or by reference. It drives
 * drawing through invalidate, update, resize and palette calls. Many calls come as overloads in a
 * whole-device form and in a rectangle, extents or size form. ImpDevice is the concrete subclass
 * that keeps the logical palette.
 */
using System;
using System.Drawing;

using Teigha.DatabaseServices;
using Teigha.GraphicsInterface;
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
  [Wrapper( "OdGsDevice" )]
  /// <summary>
  /// Wrapper for OdGsDevice
  /// </summary>
  abstract public class Device : Teigha.Runtime.RXObject
  {
    /// <summary>
    /// Add takes a view with no position, while InsertView places one at a given index; ViewAt
    /// reads views back by index.
    /// </summary>
    abstract public void Add( Teigha.GraphicsSystem.View pView );
    abstract public void Invalidate( System.Drawing.Rectangle screenRect );
    abstract public void Invalidate();

    abstract public void Update( System.Drawing.Rectangle pUpdatedRect );
    abstract public void Update();

    abstract public void OnSize( Teigha.DatabaseServices.Extents2d outputRect );
    abstract public void OnSize( System.Drawing.Rectangle outputRect );
    abstract public void OnSize( System.Drawing.Size size );

    abstract public System.Drawing.Size GetSize();

    abstract public System.Drawing.Rectangle GetSizeRect();
    abstract public Teigha.DatabaseServices.Extents2d GetSizeExt();

    abstract public System.Drawing.Bitmap GetSnapshot( System.Drawing.Rectangle rectangle );

    abstract public void OnRealizeForegroundPalette();
    abstract public void OnRealizeBackgroundPalette();

    abstract public void OnDisplayChange( int bitsPerPixel, int xPixels, int yPixels );

    abstract public View CreateView( Teigha.GraphicsSystem.ClientViewInfo pViewInfo, bool enableLayerVisibilityPerView );
    abstract public View CreateView( Teigha.GraphicsSystem.ClientViewInfo pViewInfo );
    abstract public View CreateView();

    abstract public void InsertView( int viewIndex, Teigha.GraphicsSystem.View pView );

    abstract public Model CreateModel();

    /// <summary>
    /// Both Erase overloads report success as a bool, while EraseAll returns nothing.
    /// </summary>
    abstract public bool Erase( int viewIndex );
    abstract public bool Erase( Teigha.GraphicsSystem.View pView );
    abstract public void EraseAll();

    abstract public Teigha.GraphicsSystem.View ViewAt( int viewIndex );

    abstract public void SetLogicalPalette( System.Drawing.Color[] logicalPalette );
    abstract public Teigha.GraphicsInterface.Context UserGiContext
    {
      get;
      set;
    }
    abstract public bool IsValid
    {
      get;
    }
    abstract public int NumViews
    {
      get;
    }
    abstract public System.Drawing.Color BackgroundColor
    {
      get;
      set;
    }
    abstract public System.Drawing.Color[] LogicalPalette
    {
      get;
      set;
    }

    /// <summary>
    /// Protected internal, so subclasses in other assemblies can also reach the native device
    /// pointer; the cast is unchecked.
    /// </summary>
    protected internal unsafe OdGsDevice* GetImpObj()
    {
      return ( OdGsDevice* )this.UnmanagedObject.ToPointer();
    }

    /// <summary>
    /// The protected internal constructor lets subclasses exist outside this assembly, unlike the
    /// internal constructor of Viewport.
    /// </summary>
    protected internal Device( IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    { }
  }

  /// <summary>
  /// The LogicalPalette setter routes through SetLogicalPalette, so the two ways of setting the
  /// palette share one path; the getter returns the palette last set.
  /// </summary>
  public partial class ImpDevice : Teigha.GraphicsSystem.Device
  {
    protected internal ImpDevice( IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    {
    }

    #region Exposed interfaces
    override public System.Drawing.Color[] LogicalPalette
    {
      // Returns the array reference held in m_logicalPalette, so element changes a caller makes
      // affect that same array.
      get { return m_logicalPalette; }
      set
      {
        this.SetLogicalPalette( value );
      }
    }
    #endregion
  }
}
