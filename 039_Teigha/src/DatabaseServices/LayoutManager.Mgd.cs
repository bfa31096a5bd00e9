/*
 * Wraps a native layout manager and keeps the Database it was made for, falling back to the host's
 * working database when that is null. The public event-handler fields hold the delegates for each
 * layout notification. One native reactor descriptor is shared by every instance through a static
 * pointer. GetReactorImpl creates that descriptor on its first call and hands UnmanagedResources a
 * ReactorDisposer whose Dispose deletes it.
 */
namespace Teigha.DatabaseServices
{
  using Teigha.Core;
  using Teigha.Runtime;

  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;
#pragma warning disable 1591
  [WrapperAttribute("OdDbLayoutManager")]
  public partial class LayoutManager : Teigha.Runtime.RXObject
  {
    private Database m_db;

    /// <summary>
    /// Static, so all LayoutManager instances share one descriptor; null means it has not been
    /// created yet.
    /// </summary>
    private static unsafe LayoutManagerReactorImpl* m_pReactor;
    public LayoutEventHandler m_pAbortLayoutCopied;
    public LayoutEventHandler m_pAbortLayoutRemoved;
    public LayoutEventHandler m_pLayoutCreated;
    public LayoutEventHandler m_pLayoutRemoved;
    public LayoutEventHandler m_pLayoutSwitched;
    public LayoutEventHandler m_pLayoutToBeCopied;
    public LayoutEventHandler m_pLayoutToBeRemoved;
    public LayoutRenamedEventHandler m_pAbortLayoutRename;
    public LayoutRenamedEventHandler m_pLayoutRenamed;
    public LayoutRenamedEventHandler m_pLayoutToBeRenamed;
    public LayoutCopiedEventHandler m_pLayoutCopied;
    public PlotStyleTableChangedEventHandler m_pPlotStyleTableChanged;
    public EventHandler m_pLayoutsReordered;
    static unsafe LayoutManager()
    {
      m_pReactor = null;
    }

    internal unsafe OdDbLayoutManager* GetImpObj()
    {
      return (OdDbLayoutManager*) UnmanagedObject.ToPointer();
    }

    /// <summary>
    /// Passes false as the base's auto-delete flag.
    /// </summary>
    protected internal LayoutManager( IntPtr pImpObj, Database db ) : base( pImpObj, false )
    {
      bool success = false;
      try
      {
        m_db = db;
        success = true;
      }
      finally
      {
        // If the body stops before success is set, the base wrapper is disposed so a half-built
        // object does not keep its native pointer.
        if( !success )
          base.Dispose( true );
      }
    }

    private unsafe OdDbDatabase* GetImpDb( )
    {
      // A null m_db is resolved at each call, so the result follows whichever database is working
      // at that moment.
      return ( ( m_db == null ) ? HostApplicationServices.WorkingDatabase.GetImpObj( ) : m_db.GetImpObj( ) );
    }

    private class ReactorDisposer : IDisposable
    {
      internal unsafe LayoutManagerReactorImpl* m_pReactor;
      public unsafe ReactorDisposer( LayoutManagerReactorImpl* p )
      {
        m_pReactor = p;
      }

      /// <summary>
      /// Both branches delete the same descriptor, so it is freed whatever the disposing flag is.
      /// </summary>
      protected virtual unsafe void Dispose( [MarshalAs( UnmanagedType.U1 )]bool disposing )
      {
        if( disposing )
        {
          OdDbLayoutManager_ReactorImpl_delDesc( m_pReactor );
        }
        else
        {
          OdDbLayoutManager_ReactorImpl_delDesc( m_pReactor );
        }
      }

      public void Dispose( )
      {
        Dispose( true );
        GC.SuppressFinalize( this );
      }
    }

    private static unsafe LayoutManagerReactorImpl* GetReactorImpl( )
    {
      if( m_pReactor == null )
      {
        m_pReactor = OdDbLayoutManager_ReactorImpl_newDesc( );
        // This ties the descriptor's lifetime to UnmanagedResources rather than to any one
        // LayoutManager.
        Teigha.Runtime.UnmanagedResources.Add( new ReactorDisposer( m_pReactor ) );
      }
      return m_pReactor;
    }
  }
#pragma warning restore 1591
}
