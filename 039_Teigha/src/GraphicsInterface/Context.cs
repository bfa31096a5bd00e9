/*
 * Presents a native graphics context as a managed RXObject. Virtual members give fixed defaults
 * that a subclass may override. Abstract members for the database, plot generation, PostScript
 * output and boundary clipping must be answered by a subclass. ImpContext is the concrete wrapper
 * and answers false for PostScript output and for boundary clipping.
 */
using System;

using Teigha.Colors;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  [Wrapper( "OdGiContext" )]
  public abstract class Context : Teigha.Runtime.RXObject
  {
    public virtual void DisableFastMoveDrag()
    {
    }

    protected Context( IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    {
    }

    /// <summary>
    /// Casts the pointer kept by the base wrapper to the native context type with no check, so the
    /// result is only as valid as the pointer given to the constructor.
    /// </summary>
    internal unsafe OdGiContext* GetImpObj()
    {
      return( OdGiContext* )this.UnmanagedObject.ToPointer();
    }

    public virtual Teigha.DatabaseServices.LineWeight ByBlockLineWeight
    {
      get
      {
        return Teigha.DatabaseServices.LineWeight.LineWeight000;
      }
    }

    public virtual Teigha.Colors.EntityColor EffectiveColor
    {
      get
      {
        return new Teigha.Colors.EntityColor();
      }
    }

    abstract public Teigha.DatabaseServices.Database Database
    {
      get;
    }

    virtual public bool IsNesting
    {
      get
      {
        return false;
      }
    }

    virtual public bool SupportsTrueTypeText
    {
      get
      {
        return true;
      }
    }

    abstract public bool IsPlotGeneration
    {
      get;
    }

    abstract public bool IsPostScriptOut
    {
      get;
    }

    abstract public bool IsBoundaryClipping
    {
      get;
    }
  }

  internal partial class ImpContext : Teigha.GraphicsInterface.Context
  {
    public ImpContext( System.IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    {
    }

    public override bool IsPostScriptOut
    {
      get
      {
        return false;
      }
    }

    public override bool IsBoundaryClipping
    {
      get
      {
        return false;
      }
    }
  }
}
