/*
 * Raises managed events for native module load and unload notifications and answers a few fixed
 * application queries. Each of the six events keeps its own delegate field, and all six share one
 * registration: addEvent(2) runs on the first subscription to any of them, and removeEvent(2) runs
 * when NoSubscribers turns true again. The Fire methods call the matching delegate with this
 * linker as the sender. UnmanagedResources keeps a static list of disposables that CleanUp
 * disposes in order.
 */
using System;

namespace Teigha.Runtime
{
  #region Event Arg Adapters for ObjectARX
  /// <summary>
  /// DynamicLinker
  /// </summary>
  [Wrapper("AcRxDynamicLinker")]
  public sealed partial class DynamicLinker : Teigha.Runtime.RXObject
  {
    #region Event handlers
    /// <summary>
    /// A null field means the event has no handlers; NoSubscribers reads all six fields to decide
    /// registration.
    /// </summary>
    private ModuleLoadAbortedEventHandler m_pModuleLoadAborted;
    private ModuleLoadedEventHandler m_pModuleLoaded;
    private ModuleLoadingEventHandler m_pModuleLoading;
    private ModuleUnloadAbortedEventHandler m_pModuleUnloadAborted;
    private ModuleUnloadedEventHandler m_pModuleUnloaded;
    private ModuleUnloadingEventHandler m_pModuleUnloading;
    unsafe private OdMgDynamicLinkerReactor* m_reactor;
    #region Event Firing methods
    /// <summary>
    /// Does nothing when nothing is subscribed; handlers run in the order they were added to the
    /// chain.
    /// </summary>
    internal void FireModuleLoadAborted( Teigha.Runtime.DynamicLinkerEventArgs e )
    {
      if( m_pModuleLoadAborted != null )
        m_pModuleLoadAborted( this, e );
    }

    internal void FireModuleLoaded( Teigha.Runtime.DynamicLinkerEventArgs e )
    {
      if( m_pModuleLoaded != null )
        m_pModuleLoaded( this, e );
    }

    internal void FireModuleLoading( Teigha.Runtime.DynamicLinkerEventArgs e )
    {
      if( m_pModuleLoading != null )
        m_pModuleLoading( this, e );
    }

    internal void FireModuleUnloadAborted( Teigha.Runtime.DynamicLinkerEventArgs e )
    {
      if( m_pModuleUnloadAborted != null )
        m_pModuleUnloadAborted( this, e );
    }

    internal void FireModuleUnloaded( Teigha.Runtime.DynamicLinkerEventArgs e )
    {
      if( m_pModuleUnloaded != null )
        m_pModuleUnloaded( this, e );
    }

    internal void FireModuleUnloading( Teigha.Runtime.DynamicLinkerEventArgs e )
    {
      if( m_pModuleUnloading != null )
        m_pModuleUnloading( this, e );
    }
    #endregion
    public event ModuleLoadAbortedEventHandler ModuleLoadAborted
    {
      add
      {
        // The first subscriber to any of these events registers with addEvent before the delegate
        // is stored, so only the transition from none to one across all of them triggers registration.
        if( NoSubscribers() )
          addEvent( 2 );
        m_pModuleLoadAborted += value;
      }
      remove
      {
        // The delegate is removed first, so removeEvent runs only when the last subscriber of all
        // these events is gone. Removing a handler that was never added leaves the field non-null
        // and does not unregister.
        m_pModuleLoadAborted -= value;
        if( NoSubscribers() )
          removeEvent( 2 );
      }
    }

    public event ModuleLoadedEventHandler ModuleLoaded
    {
      add
      {
        if( NoSubscribers() )
          addEvent( 2 );
        // Adding the same handler twice puts it in the chain twice, and each removal takes off one
        // copy.
        m_pModuleLoaded += value;
      }
      remove
      {
        m_pModuleLoaded -= value;
        if( NoSubscribers() )
          removeEvent( 2 );
      }
    }

    public event ModuleLoadingEventHandler ModuleLoading
    {
      add
      {
        if( NoSubscribers() )
          addEvent( 2 );
        m_pModuleLoading += value;
      }
      remove
      {
        m_pModuleLoading -= value;
        if( NoSubscribers() )
          removeEvent( 2 );
      }
    }

    public event ModuleUnloadAbortedEventHandler ModuleUnloadAborted
    {
      add
      {
        if( NoSubscribers() )
          addEvent( 2 );
        m_pModuleUnloadAborted += value;
      }
      remove
      {
        m_pModuleUnloadAborted -= value;
        if( NoSubscribers() )
          removeEvent( 2 );
      }
    }

    public event ModuleUnloadedEventHandler ModuleUnloaded
    {
      add
      {
        if( NoSubscribers() )
          addEvent( 2 );
        m_pModuleUnloaded += value;
      }
      remove
      {
        m_pModuleUnloaded -= value;
        if( NoSubscribers() )
          removeEvent( 2 );
      }
    }

    public event ModuleUnloadingEventHandler ModuleUnloading
    {
      add
      {
        if( NoSubscribers() )
          addEvent( 2 );
        m_pModuleUnloading += value;
      }
      remove
      {
        m_pModuleUnloading -= value;
        if( NoSubscribers() )
          removeEvent( 2 );
      }
    }

    /// <summary>
    /// Worked case: with one ModuleLoaded handler and one ModuleUnloading handler, removing the
    /// ModuleLoaded one leaves ModuleUnloading non-null, so this returns false and removeEvent is
    /// skipped; removing the second handler then makes this true and unregisters.
    /// </summary>
    private bool NoSubscribers()
    {
      return m_pModuleLoadAborted == null && m_pModuleLoaded == null && m_pModuleLoading == null &&
        m_pModuleUnloadAborted == null && m_pModuleUnloaded == null && m_pModuleUnloading == null;
    }
    #endregion

    internal unsafe OdRxDynamicLinker* GetImpObj()
    {
      return (OdRxDynamicLinker*)this.UnmanagedObject.ToPointer();
    }

    /// <summary>
    /// All delegate fields start null, so the first subscription to any event triggers addEvent.
    /// </summary>
    internal DynamicLinker( IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    {
    }

    #region ObjectARX Support methods
    /// <summary>
    /// No ObjectDBX Implementation
    /// </summary>
    public bool IsAppBusy( System.String moduleName )
    {
      // Fixed answer whatever moduleName is, null included.
      return false;
    }

    /// <summary>
    /// No ObjectDBX Implementation
    /// </summary>
    public bool IsApplicationLocked( System.String moduleName )
    {
      return false;
    }

    /// <summary>
    /// No ObjectDBX Implementation
    /// </summary>
    public bool IsAppMdiAware( System.String moduleName )
    {
      return false;
    }

    /// <summary>
    /// No ObjectDBX Implementation
    /// </summary>
    public void SetAppBusy( System.String moduleName, bool busyFlag )
    {
      //No Implementation
    }

    public System.String ProductKey
    {
      get
      {
        // Fixed string, not read from the native side.
        return "Teigha";
      }
    }

    /// <summary>
    /// No ObjectDBX Implementation
    /// </summary>
    public int ProductLcid
    {
      // No implementation
      get
      {
        return 0;
      }
    }

    #endregion
  }
  #endregion

  /// <summary>
  /// Wrapper for UnmanagedResources
  /// </summary>
  internal class UnmanagedResources
  {
    /// <summary>
    /// Shared static list of every disposable passed to Add, in insertion order.
    /// </summary>
    static System.Collections.ArrayList m_list = new System.Collections.ArrayList();
    public static void Add( IDisposable p )
    {
      // A null argument is stored too; CleanUp skips null entries.
      m_list.Add( p );
    }
    public static void CleanUp()
    {
      // Count is read on each pass, so anything added during a Dispose call is also disposed in
      // this same loop.
      for( int i = 0; i < m_list.Count; i++ )
      {
        // The cast cannot fail: the list is private, and Add, which takes IDisposable, is its only
        // source of entries.
        IDisposable objDisposable = (IDisposable)m_list[i];
        if( objDisposable != null )
          objDisposable.Dispose();
      }
    }
  }

  /// <summary>
  /// Wrapper for Utilities
  /// </summary>
  public class Utilities
  {
  }
}
