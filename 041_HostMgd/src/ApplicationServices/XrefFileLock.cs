using System.Reflection;
using System.Runtime.InteropServices;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.ApplicationServices
{
  /// <summary>
  /// Represents a lock on an external reference file.
  /// </summary>
  public sealed class XrefFileLock : DisposableWrapper
  {
    /// <summary>
    /// The constructor ignores both arguments, so OutOfSyncBlockIds and XloadCtlType never reflect
    /// what was passed here.
    /// </summary>
    internal XrefFileLock(ObjectIdCollection outOfSyncBlockIds, int xloadCtlType)
    {
    }

#pragma warning disable CS1574 // XML comment has cref attribute that could not be resolved

    /// <summary>
    /// Checks the consistency of the external reference block.
    /// </summary>
    /// <param name="selectedBlockId">The <see cref="ObjectId"/> of the selected block.</param>
    /// <returns>The <see cref="ObjectIdCollection"/> of the blocks that are out of sync.</returns>

    public static ObjectIdCollection ConsistencyCheck(ObjectId selectedBlockId)
    {
      // Like every member of this class, this only reports the call as unsupported and returns
      // null, so callers must handle a null collection.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return null;
    }

    /// <summary>
    /// Checks the consistency of the locked external reference.
    /// </summary>

    public void ConsistencyCheck()
    {
      // Reports the call as unsupported and performs no consistency check.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
    }

#pragma warning restore CS1574 // XML comment has cref attribute that could not be resolved

    /// <summary>
    /// Gets the Xref load control type of a block.
    /// </summary>
    /// <param name="selectedBlockId">The <see cref="ObjectId"/> of the selected block.</param>
    /// <returns>The Xref load control type.</returns>
    /// <remarks>Returns 0 if the passed id is not an Xref block definition.</remarks>

    public static int GetXloadCtlType(ObjectId selectedBlockId)
    {
      // Always returns 0, which the remarks also give for a block that is not an Xref definition,
      // so callers cannot tell the two cases apart.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return 0;
    }

    /// <summary>
    /// Locks the file of the external reference specified by the <see cref="ObjectId"/>.
    /// </summary>
    /// <param name="selectedBlockId">The <see cref="ObjectId"/> of the selected block.</param>
    /// <returns>The <see cref="XrefFileLock"/> for the block.</returns>

    public static XrefFileLock LockFile(ObjectId selectedBlockId)
    {
      // Returns null rather than a lock, so any use of the result, including disposing it, needs a
      // null check first.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return null;
    }

    /// <summary>
    /// Releases the Xref file lock.
    /// </summary>

    public void ReleaseFile()
    {
      // Reports the call as unsupported; no file lock is released.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Releases the Xref file lock.
    /// </summary>
    /// <param name="skipSaveback">Option to skip the saving back of the Xref.</param>
    /// <param name="reload">Option to reload the Xref.</param>

    public void ReleaseFile([MarshalAs(UnmanagedType.U1)] bool skipSaveback, [MarshalAs(UnmanagedType.U1)] bool reload)
    {
      // Both flags are ignored; the call is only reported as unsupported.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Reloads the Xref.
    /// </summary>
    /// <param name="xldCtlType">The Xref type to be reloaded.</param>

    public void ReloadFile(int xldCtlType)
    {
      // The load control type is ignored and nothing is reloaded.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Reloads the Xref.
    /// </summary>
    /// <param name="blocks">The block identifiers.</param>
    /// <param name="xldCtlType">The Xref type to be reloaded.</param>

    public static void ReloadFile(ObjectIdCollection blocks, int xldCtlType)
    {
      // Neither the block ids nor the load control type are read; the call is only reported.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Reloads the Xref.
    /// </summary>
    /// <param name="blocks"> The block identifiers. </param>

    public static void ReloadFile(ObjectIdCollection blocks)
    {
      // The block ids are not read; the call is only reported.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Reloads the Xref.
    /// </summary>

    public void ReloadFile()
    {
      // Reports the call as unsupported; nothing is reloaded.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Deletes the unmanaged object.
    /// </summary>

    protected sealed override unsafe void DeleteUnmanagedObject()
    {
      // This runs when the wrapper is disposed and only reports the call, so no unmanaged resource
      // is freed here.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Gets the ids of the blocks that are out of sync.
    /// </summary>
    /// <value>
    /// An <see cref="ObjectIdCollection"/> of the out-of-sync blocks.
    /// </value>

    public ObjectIdCollection OutOfSyncBlockIds
    {
      get
      {
        // Returns null, not an empty collection.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    /// <summary>
    /// Gets the Xref load control type.
    /// </summary>
    /// <value>
    /// The Xref load control type.
    /// </value>

    public int XloadCtlType
    {
      get
      {
        // Always 0, whatever type was passed to the constructor.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    /// <summary>
    /// Checks the consistency of the external reference block locally.
    /// </summary>
    /// <param name="selectedBlockId">The <see cref="ObjectId"/> of the selected block.</param>
    /// <returns>The <see cref="ObjectIdCollection"/> of the blocks that are out of sync.</returns>

    public static ObjectIdCollection ConsistencyCheckLocal(ObjectId selectedBlockId)
    {
      // Returns null like ConsistencyCheck, so both entry points need the same null handling.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return null;
    }
  }
}
