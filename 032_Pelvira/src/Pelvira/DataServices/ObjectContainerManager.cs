/*
 * Pairs an element with a native object container pointer. Both disposal paths call
 * ReleaseContainer and then suppress finalization.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Pelvira.DataServices
{
  /// <summary>
  /// Provides tools for work with object containers.
  /// </summary>
  public partial class ObjectContainerManager : IDisposable
  {

    /// <summary>
    /// Construct ObjectContainerManager class.
    /// </summary>
    public ObjectContainerManager()
    {

    }

    #region Members

    /// <summary>
    /// The element this manager works with.
    /// </summary>
    internal Element m_element;
    /// <summary>
    /// Native container pointer, released through ReleaseContainer when the manager is disposed.
    /// </summary>
    internal unsafe IDBObjectContainer* m_pContainer;

    #endregion

  }

  unsafe public partial class ObjectContainerManager : IDisposable
  {
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      ReleaseContainer();
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
