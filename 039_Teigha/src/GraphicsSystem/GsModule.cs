using Teigha.Runtime;
using System;

namespace Teigha.GraphicsSystem
{
  #region Event Arg Adapters for ObjectARX
  /// <summary>
  /// Provides data for ViewWasCreatedEventHandler and ViewToBeDestroyedEventHandler.  This class cannot be inherited.
  /// </summary>
  public sealed class ViewEventArgs : EventArgs
  {
    private Teigha.GraphicsSystem.View m_view;
    internal ViewEventArgs( Teigha.GraphicsSystem.View view )
    {
      m_view = view;
    }
    /// <summary>
    /// The setter accepts only the reference already held. Any other value throws, so the argument
    /// stays fixed for all handlers.
    /// </summary>
    public Teigha.GraphicsSystem.View View
    {
      get{ return m_view;}
      set
      {
        if( value != m_view )
          throw new Teigha.Runtime.Exception();
      }
    }
  }

  /// <summary>
  /// Provides data for the GsModuleUnloadedEventHandler.  This class cannot be inherited.
  /// </summary>
  public sealed class ModuleEventArgs : EventArgs
  {
    private GsModule m_module;
    internal ModuleEventArgs( GsModule m )
    {
      m_module = m;
    }
    /// <summary>
    /// Read-only in effect: assigning a different module throws.
    /// </summary>
    public GsModule Module
    {
      get{ return m_module; }
      set
      {
        if( value != m_module )
          throw new Teigha.Runtime.Exception();
      }
    }
  }

  /// <summary>
  /// Wrapper for the OdGsModuleReactor class.
  /// </summary>
  public partial class GsModule : ImpModule
  {
    #region Event handlers
    private ViewWasCreatedEventHandler m_pViewWasCreated;
    private ViewToBeDestroyedEventHandler m_pViewToBeDestroyed;
    private GsToBeUnloadedEventHandler m_pGsToBeUnloaded;
    unsafe private Teigha.GraphicsSystem.OdMgGsReactor* m_reactor;
    #region Event Firing methods
    /// <summary>
    /// Raising is skipped when there are no subscribers.
    /// </summary>
    internal void FireViewWasCreated( ViewEventArgs args )
    {
      if( m_pViewWasCreated != null )
        m_pViewWasCreated( this, args );
    }

    internal void FireViewToBeDestroyed( ViewEventArgs args )
    {
      if( m_pViewToBeDestroyed != null )
        m_pViewToBeDestroyed( this, args );
    }

    internal void FireGsToBeUnloaded( ModuleEventArgs args )
    {
      if( m_pGsToBeUnloaded != null )
        m_pGsToBeUnloaded( this, args );
    }
    #endregion

    /// <summary>
    /// Raised when a Gs View has been created.
    /// </summary>
    public event ViewWasCreatedEventHandler ViewWasCreated
    {
      add
      {
        // The first subscriber to any of these events triggers addEvent and the last removal
        // across all of them triggers removeEvent; subscribers in between only change the delegate chain.
        if( NoSubscribers() )
          addEvent( 2 );
        m_pViewWasCreated += value;
      }
      remove
      {
        m_pViewWasCreated -= value;
        if( NoSubscribers() )
          removeEvent( 2 );
      }
    }

    /// <summary>
    /// Raised when the GsView is being destroyed.
    /// </summary>
    public event ViewToBeDestroyedEventHandler ViewToBeDestroyed
    {
      add
      {
        if( NoSubscribers() )
          addEvent( 2 );
        m_pViewToBeDestroyed += value;
      }
      remove
      {
        m_pViewToBeDestroyed -= value;
        if( NoSubscribers() )
          removeEvent( 2 );
      }
    }

    /// <summary>
    /// Raised when the GsModule is being unloaded
    /// </summary>
    public event GsToBeUnloadedEventHandler GsToBeUnloaded
    {
      add
      {
        if( NoSubscribers() )
          addEvent( 2 );
        m_pGsToBeUnloaded += value;
      }
      remove
      {
        m_pGsToBeUnloaded -= value;
        if( NoSubscribers() )
          removeEvent( 2 );
      }
    }

    private bool NoSubscribers()
    {
      return m_pViewWasCreated == null && m_pViewToBeDestroyed == null && m_pGsToBeUnloaded == null;
    }
    #endregion

    internal unsafe OdGsModule* GetImpObj()
    {
      return (OdGsModule*)this.UnmanagedObject.ToPointer();
    }

    /// <summary>
    /// Field setup runs inside try/finally, so a failure before success is set disposes the
    /// half-built wrapper instead of leaking its native object.
    /// </summary>
    internal unsafe GsModule( System.IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    {
      m_reactor = null;
      bool success = false;
      try
      {
        m_reactor = null;
        m_pViewWasCreated = null;
        m_pViewToBeDestroyed = null;
        m_pGsToBeUnloaded = null;
        success = true;
      }
      finally
      {
        if( !success )
          this.Dispose();
      }
    }
  }
  #endregion
}
