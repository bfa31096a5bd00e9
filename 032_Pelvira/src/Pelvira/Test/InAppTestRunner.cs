/*
 * Managed wrappers and a front end for running tests inside the application. TestModule pairs a
 * native module handle with a name, and TestID owns a natively allocated test identifier that it
 * frees on Dispose. The event-args classes carry counts, test ids, result flags and source
 * locations. InAppTestRunner keeps a list of modules without duplicates, three enable flags, and
 * five events, each raised through its raise_ method. Modules are compared by handle, and
 * AddModule relies on that comparison.
 */
namespace Pelvira.Test
{
  using Pelvira.DatabaseServices;
  using McTesting;
  using System;
  using System.Collections.Generic;
  using System.Reflection;
  using System.Resources;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Module wrapper class.
  /// </summary>
  class TestModule
  {
    /// <summary>
    /// The native module handle, set once in the constructor; Equals compares wrappers by this
    /// value alone.
    /// </summary>
    unsafe private HINSTANCE__* m_handle;
    private string m_name;

    unsafe internal TestModule( HINSTANCE__* handle, string name )
    {
      m_handle = handle;
      m_name = name;
    }
    /// <summary>
    /// Hands out the raw handle stored at construction, with no checks or copying.
    /// </summary>
    unsafe internal HINSTANCE__* GetHandle() // NB! Internal use only.
    {
      return m_handle;
    }
    public string Name
    {
      get
      {
        return m_name;
      }
    }
    /// <summary>
    /// Two wrappers are equal when they hold the same handle, whatever their names; null or any
    /// other type gives false.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public unsafe override bool Equals( object obj )
    {
      TestModule other;

      other = obj as TestModule;
      if( null == other )
        return false;

      return m_handle == other.m_handle ? true : false;
    }
  }

  /// <summary>
  /// Module list wrapper class. Lists all the modules which where loaded at the time of creation.
  /// </summary>
  class TestModules
  {
    /// <summary>
    /// Returns the field itself rather than a copy, so changes made through it change this object's
    /// list.
    /// </summary>
    public List<TestModule> Modules { get { return m_modules; } }
    private List<TestModule> m_modules;
  }

  /// <summary>
  /// Test id wrapper class.
  /// </summary>
  class TestID : IDisposable
  {
    /// <summary>
    /// Allocates 32 bytes through Module1.@new and builds the native id in place from arg. If the
    /// build throws, the block is freed and the exception rethrown, so nothing leaks; if allocation
    /// returns null, m_id stays null.
    /// </summary>
    unsafe public TestID( McTesting.TestID* arg )
    {
      McTesting.TestID* memory = (McTesting.TestID*)Module1.@new( 32ul );
      McTesting.TestID* created;
      try
      {
        created = memory != null ? Module1.ConstructTestID( memory, arg ) : null;
      }
      catch
      {
        Module1.delete( memory, 32ul );
        throw;
      }
      m_id = created;
      GC.KeepAlive( this );
    }
    /// <summary>
    /// Same allocate-then-construct sequence as the copying constructor, using the argument-free
    /// native constructor.
    /// </summary>
    unsafe public TestID()
    {
      McTesting.TestID* memory = (McTesting.TestID*)Module1.@new( 32ul );
      McTesting.TestID* created;
      try
      {
        created = memory != null ? Module1.ConstructTestID( memory ) : null;
      }
      catch
      {
        Module1.delete( memory, 32ul );
        throw;
      }
      m_id = created;
      GC.KeepAlive( this );
    }
    /// <summary>
    /// Native id owned by this wrapper; created by a constructor, freed only by ReleaseId.
    /// </summary>
    unsafe McTesting.TestID* m_id;

    /// <summary>
    /// Deletes the id and clears the field, so a second call finds null and does nothing. KeepAlive
    /// keeps this object reachable until the release is done.
    /// </summary>
    unsafe private void ReleaseId()
    {
      McTesting.TestID* tmp = m_id;
      if( tmp != null )
      {
        Module1.delete_TestID( tmp, 1 );
        m_id = null;
      }
      GC.KeepAlive( this );
    }

    /// <summary>
    /// Releases the native id whether or not disposing is true.
    /// </summary>
    protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )]bool disposing )
    {
      ReleaseId();
    }

    unsafe public string Category
    {
      get
      {
        // Reads the category through the native id and converts it to a managed string. KeepAlive
        // below keeps this object reachable until the native call has returned.
        var category = Module1.PointerToString( Module1.TestID_GetCategory( (McsStringW*)m_id ) );
        GC.KeepAlive( this );
        return category;
      }
    }

    /// <summary>
    /// Equality is decided on the native side by comparing the two ids, not by reference; two
    /// wrappers built from the same id can compare equal.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public unsafe override bool Equals( object obj )
    {
      TestID other = obj as TestID;
      if( null == other )
        return false;
      var isEqual = Module1.IsEqual( m_id, other.m_id );
      GC.KeepAlive( this );
      return isEqual;
    }

    /// <summary>
    /// Frees the native id now and tells the GC that no finalization is needed.
    /// </summary>
    public void Dispose()
    {
      Dispose( true );
      GC.SuppressFinalize( this );
    }
  }

  class TestsAboutToRunEventArgs : EventArgs
  {
    /// <summary>
    /// Number of tests in the run being announced.
    /// </summary>
    public int TestsCount;
    public TestsAboutToRunEventArgs( int TestsCount )
    {
      this.TestsCount = TestsCount;
    }
  }

  class TestEventArgs : EventArgs
  {
    public TestID ID;
    public TestEventArgs( TestID id )
    {
      ID = id;
    }
  }

  class TestCompletedEventArgs : TestEventArgs
  {
    /// <summary>
    /// Whether the test passed; MustSucceed tells whether a pass was required, so a handler can
    /// tell an expected failure from a real one.
    /// </summary>
    public bool Succeeded;
    public bool MustSucceed;
    public TestCompletedEventArgs( TestID id, [MarshalAs( UnmanagedType.U1 )]bool bSucceeded, [MarshalAs( UnmanagedType.U1 )]bool bMustSucceed ) : base( id )
    {
      Succeeded = bSucceeded;
      MustSucceed = bMustSucceed;
    }
  }

  class TestExceptionEventArgs : TestEventArgs
  {
    /// <summary>
    /// Whether the exception came while the test was being prepared rather than while it ran.
    /// </summary>
    public bool Preparing;
    public TestExceptionEventArgs( TestID id, [MarshalAs( UnmanagedType.U1 )]bool bPreparing ) : base( id )
    {
      Preparing = bPreparing;
    }
  }

  class TestCollectionEventArgs : EventArgs
  {
    public string Name;
    public string Filename;
    /// <summary>
    /// Source line paired with Filename to locate the collection.
    /// </summary>
    public int Line;
    public TestCollectionEventArgs( string name, string file, int line )
    {
      Name = name;
      Filename = file;
      Line = line;
    }
  }

  class TestCollectionExceptionEventArgs : TestCollectionEventArgs
  {
    public bool Preparing;
    public TestCollectionExceptionEventArgs( string name, string file, int line, [MarshalAs( UnmanagedType.U1 )]bool bPrepare ) : base( name, file, line )
    {
      Preparing = bPrepare;
    }
  }

  class TestCollectionRegisteredEventArgs : TestCollectionEventArgs
  {
    /// <summary>
    /// Number of tests the registered collection holds.
    /// </summary>
    public int TestsCount;
    public TestCollectionRegisteredEventArgs( string name, string file, int line, int iTestsCount ) : base( name, file, line )
    {
      TestsCount = iTestsCount;
    }
  }

  /// <summary>
  /// Holds test configuration and the events for a test run; handlers subscribe through the event
  /// accessors and are called through the raise_ methods.
  /// </summary>
  class InAppTestRunner
  {
    List<TestModule> m_modules;
    private EventHandler<TestsAboutToRunEventArgs> m_TestsAboutToRun;
    private EventHandler<TestCompletedEventArgs> m_TestCompleted;
    private EventHandler<TestExceptionEventArgs> m_TestException;
    private EventHandler<TestCollectionExceptionEventArgs> m_TestCollectionException;
    private EventHandler<TestCollectionRegisteredEventArgs> m_TestCollectionRegistered;

    private bool m_bPlatformTestsEnabled;
    private bool m_bPlatformlessTestsEnabled;
    private bool m_bUserInputTestsEnabled;

    public event EventHandler<TestsAboutToRunEventArgs> TestsAboutToRun
    {
      add
      {
        // Combining delegates by hand keeps every subscriber; removing one that is not present
        // leaves the list unchanged.
        m_TestsAboutToRun = (EventHandler<TestsAboutToRunEventArgs>)Delegate.Combine( m_TestsAboutToRun, value );
      }
      remove
      {
        m_TestsAboutToRun = (EventHandler<TestsAboutToRunEventArgs>)Delegate.Remove( m_TestsAboutToRun, value );
      }
    }
    internal void raise_TestsAboutToRun( object sender, TestsAboutToRunEventArgs arg )
    {
      if( m_TestsAboutToRun != null )
        m_TestsAboutToRun( sender, arg );
    }

    public event EventHandler<TestCompletedEventArgs> TestCompleted
    {
      add
      {
        m_TestCompleted = (EventHandler<TestCompletedEventArgs>)Delegate.Combine( m_TestCompleted, value );
      }
      remove
      {
        m_TestCompleted = (EventHandler<TestCompletedEventArgs>)Delegate.Remove( m_TestCompleted, value );
      }
    }
    internal void raise_TestCompleted( object sender, TestCompletedEventArgs arg )
    {
      // Copying the delegate to a local before the null check means a handler removed between the
      // check and the call cannot leave a null delegate to invoke.
      EventHandler<TestCompletedEventArgs> handler = m_TestCompleted;
      if( handler != null )
        handler( sender, arg );
    }

    public event EventHandler<TestExceptionEventArgs> TestException
    {
      add
      {
        m_TestException = (EventHandler<TestExceptionEventArgs>)Delegate.Combine( m_TestException, value );
      }
      remove
      {
        m_TestException = (EventHandler<TestExceptionEventArgs>)Delegate.Remove( m_TestException, value );
      }
    }
    internal void raise_TestException( object sender, TestExceptionEventArgs arg )
    {
      EventHandler<TestExceptionEventArgs> handler = m_TestException;
      if( handler != null )
        handler( sender, arg );
    }

    public event EventHandler<TestCollectionExceptionEventArgs> TestCollectionException
    {
      add
      {
        m_TestCollectionException = (EventHandler<TestCollectionExceptionEventArgs>)Delegate.Combine( m_TestCollectionException, value );
      }
      remove
      {
        m_TestCollectionException = (EventHandler<TestCollectionExceptionEventArgs>)Delegate.Remove( m_TestCollectionException, value );
      }
    }
    internal void raise_TestCollectionException( object sender, TestCollectionExceptionEventArgs arg )
    {
      EventHandler<TestCollectionExceptionEventArgs> handler = m_TestCollectionException;
      if( handler != null )
        handler( sender, arg );
    }

    public event EventHandler<TestCollectionRegisteredEventArgs> TestCollectionRegistered
    {
      add
      {
        m_TestCollectionRegistered = (EventHandler<TestCollectionRegisteredEventArgs>)Delegate.Combine( m_TestCollectionRegistered, value );
      }
      remove
      {
        m_TestCollectionRegistered = (EventHandler<TestCollectionRegisteredEventArgs>)Delegate.Remove( m_TestCollectionRegistered, value );
      }
    }
    internal void raise_TestCollectionRegistered( object sender, TestCollectionRegisteredEventArgs arg )
    {
      EventHandler<TestCollectionRegisteredEventArgs> handler = m_TestCollectionRegistered;
      if( handler != null )
        handler( sender, arg );
    }

    /// <summary>
    /// Platform and platformless tests start enabled; tests that need user input start disabled.
    /// </summary>
    public InAppTestRunner()
    {
      m_bPlatformTestsEnabled = true;
      m_bPlatformlessTestsEnabled = true;
      m_bUserInputTestsEnabled = false;
      m_modules = new List<TestModule>();
    }
    /// <summary>
    /// Duplicates are found through TestModule.Equals, so by handle. Example: after adding (handle
    /// H, name "a"), adding (H, "b") is ignored and the list keeps "a".
    /// </summary>
    public void AddModule( TestModule module )
    {
      if( !m_modules.Contains( module ) )
        m_modules.Add( module );
    }
    public bool PlatformTestsEnabled
    {
      // The getter and setter marshal the flag as a single byte for native callers.
      [return: MarshalAs( UnmanagedType.U1 )]
      get
      {
        return m_bPlatformTestsEnabled;
      }
      [param: MarshalAs( UnmanagedType.U1 )]
      set
      {
        m_bPlatformTestsEnabled = value;
      }
    }
    public bool PlatformlessTestsEnabled
    {
      [return: MarshalAs( UnmanagedType.U1 )]
      get
      {
        return m_bPlatformlessTestsEnabled;
      }
      [param: MarshalAs( UnmanagedType.U1 )]
      set
      {
        m_bPlatformlessTestsEnabled = value;
      }
    }
    public bool UserInputTestsEnabled
    {
      [return: MarshalAs( UnmanagedType.U1 )]
      get
      {
        return m_bUserInputTestsEnabled;
      }
      [param: MarshalAs( UnmanagedType.U1 )]
      set
      {
        m_bUserInputTestsEnabled = value;
      }
    }
  }
}
