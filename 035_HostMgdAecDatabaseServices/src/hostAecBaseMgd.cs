/*
 * Wraps native architectural database objects in managed classes, and gives a mixed managed and
 * native module the runtime support it needs. The wrapper classes built on RXObject hand a native
 * pointer and an ownership flag to their base constructor. Most of them reinterpret that pointer
 * through their own GetImpObj, and every member here that reaches native code goes through that
 * cast. Native reads copy their result into managed memory and then call GC.KeepAlive, so the
 * wrapper cannot be collected while the native object is in use. The NativeModuleLoading types
 * report a load failure together with any second failure raised while handling it, and run
 * registered cleanup handlers when the application domain unloads or the process exits.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Teigha.Runtime;
using Teigha.Colors;
using Teigha.DatabaseServices;
using Teigha.BoundaryRepresentation;
using Teigha.Geometry;
using Teigha.GraphicsInterface;
using System.Drawing;
using HostMgd.Internal.API;

/// <summary>
/// Registers with the host as the module's extension application; the host calls Initialize when it
/// loads the module and Terminate when it unloads it, and neither does any work here.
/// </summary>
public class hostAecBaseEntryPoint : IExtensionApplication
{
  public virtual void Initialize()
  {
  }

  public virtual void Terminate()
  {
  }
}

namespace HostMgd.Aec.DatabaseServices
{
  [Wrapper("AECImpObj")]
  public partial class ImpObject : RXObject
  {
    /// <summary>
    /// The autoDelete flag tells the RXObject base whether this wrapper owns the native object and
    /// must free it when disposed or finalized; pass false when another wrapper or the native side
    /// owns that object.
    /// </summary>
    protected internal ImpObject(System.IntPtr unmanagedObjPtr, [MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }

    /// <summary>
    /// Returns the base wrapper's stored pointer cast to the native type without any check, so the
    /// result is meaningful only when the wrapper was built around an object of that type; each
    /// subclass declares its own GetImpObj with the same name that returns its narrower type, and
    /// calls inside that subclass bind to it.
    /// </summary>
    internal unsafe AECImpObj* GetImpObj()
    {
      return (AECImpObj*)(UnmanagedObject.ToPointer());
    }

    public virtual Database Database 
    { 
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return HostApplicationServices.WorkingDatabase;
      } 
    }

    public unsafe string Description
    {
      get
      {
        // The native pointer passes through two Module1 calls, and the result is read as a
        // null-terminated wide-character string; the String constructor copies those characters
        // into managed memory, so the returned string does not depend on the native buffer
        // afterward.
        String __retVal = new String((char*)Module1.nf(Module1.qo(GetImpObj())));
        // Keeps this wrapper reachable until the copy above has finished; without it the collector
        // could finalize the wrapper, and with autoDelete set free the native object, while native
        // code is still reading from it.
        GC.KeepAlive(this);
        return __retVal;
      }
    }

    public virtual void SubSetDatabaseDefaults(Database db)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void SetToStandard(Database db)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

  }
}

namespace HostMgd.Aec.Geometry
{
  [Wrapper("AECGeSegment2d")]
  public partial class Segment2d : HostMgd.Aec.DatabaseServices.ImpObject
  {
    /// <summary>
    /// Same ownership rule as ImpObject: pass autoDelete false when the native segment belongs to
    /// someone else, or it would be freed twice.
    /// </summary>
    protected internal Segment2d(System.IntPtr unmanagedObjPtr, [MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }

    /// <summary>
    /// Hides ImpObject.GetImpObj, so calls made inside this class view the pointer as the narrower
    /// native type, while code holding an ImpObject reference still gets the base cast.
    /// </summary>
    internal unsafe AECGeSegment2d* GetImpObj()
    {
      return (AECGeSegment2d*)(UnmanagedObject.ToPointer());
    }

    public ValueType StartPoint
    {
      set 
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      }
    }

    public ValueType EndPoint
    {
      set 
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      }
    }
  }
}

namespace HostMgd.Aec.DatabaseServices
{
  [Wrapper("AECOverride")]
  public partial class Override : ImpObject
  {
    /// <summary>
    /// Passes the pointer and ownership flag straight to ImpObject; Entity.GetAt builds instances
    /// of this type.
    /// </summary>
    protected internal Override(System.IntPtr unmanagedObjPtr, [MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }

    internal unsafe AECOverride* GetImpObj()
    {
      return (AECOverride*)(UnmanagedObject.ToPointer());
    }
  }
}

namespace HostMgd.Aec.Geometry
{
  [Wrapper("AECGeProfile")]
  public partial class Profile : HostMgd.Aec.DatabaseServices.ImpObject
  {
    /// <summary>
    /// Entity's profile methods return instances of this type.
    /// </summary>
    protected internal Profile(System.IntPtr unmanagedObjPtr, [MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }

    internal unsafe AECGeProfile* GetImpObj()
    {
      return (AECGeProfile*)(UnmanagedObject.ToPointer());
    }
  }
}

namespace HostMgd.Aec.DatabaseServices
{
  [DefaultMember("Item")]
  [Wrapper("AECClassificationArray")]
  public partial class ClassificationCollection : ImpObject, IList
  {
    /// <summary>
    /// Wraps a native array object, and also exposes the IList members so that callers can use it
    /// like a managed collection.
    /// </summary>
    protected internal ClassificationCollection(System.IntPtr unmanagedObjPtr, [MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }

    /// <summary>
    /// Gives the native array view of the same pointer that the ImpObject base holds.
    /// </summary>
    internal unsafe AECClassificationArray* GetImpObj()
    {
      return (AECClassificationArray*)(UnmanagedObject.ToPointer());
    }

    public bool AllowDuplicateDefinitions
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return false;
      }
    }

    public virtual IEnumerator GetEnumerator()
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return new object[0].GetEnumerator();
    }

    public virtual int Count
    { 
      get;
      
      set;
    }

    public virtual bool IsSynchronized
    { 
      [return: MarshalAs(UnmanagedType.U1)]
      get;
      
      [param: MarshalAs(UnmanagedType.U1)]
      set;
    }

    public virtual object SyncRoot
    {
     get;
     set; 
    }

    public virtual void CopyTo(Array array, int index)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }


    public virtual bool IsFixedSize
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get;
      
      [param: MarshalAs(UnmanagedType.U1)]
      set;
    }

    public virtual bool IsReadOnly
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get;

      [param: MarshalAs(UnmanagedType.U1)]
      set;
    }

    /// <summary>
    /// Implemented explicitly, so this indexer is reachable only through an IList reference; reads
    /// return null for any index, with no range check.
    /// </summary>
    object IList.this[int index]
    {
      get { return null; }
      
      set { }
    }

    public virtual int Add(object value)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return 0;
    }

    public virtual void Clear()
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Contains(object value)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return false;
    }

    public virtual int IndexOf(object value)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return 0;
    }

    public virtual void Insert(int index, object value)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void Remove(object value)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void RemoveAt(int index)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }
  }

  /// <summary>
  /// Unlike the types above, this collection is plain managed code with no native pointer behind
  /// it, so it can be built with new; Entity hands out one instance per entity through its
  /// Overrides property.
  /// </summary>
  [DefaultMember("Item")]
  public class OverrideCollection : IList
  {
    public OverrideCollection() {}
    
    public virtual IEnumerator GetEnumerator()
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return new object[0].GetEnumerator();
    }

    public virtual int Count
    { 
      get;
      
      set;
    }

    public virtual bool IsSynchronized
    { 
      [return: MarshalAs(UnmanagedType.U1)]
      get;
      
      [param: MarshalAs(UnmanagedType.U1)]
      set;
    }

    public virtual object SyncRoot
    {
      get;
      
      set; 
    }

    public virtual void CopyTo(Array array, int index)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }


    public virtual bool IsFixedSize
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get;
      
      [param: MarshalAs(UnmanagedType.U1)]
      set;
    }

    public virtual bool IsReadOnly
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get;
      
      [param: MarshalAs(UnmanagedType.U1)]
      set;
    }

    /// <summary>
    /// Like the indexer in ClassificationCollection, this one is visible only through IList,
    /// returns null for every index and ignores writes.
    /// </summary>
    object IList.this[int index]
    {
      get { return null; }
      
      set { }
    }

    public virtual int Add(object value)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return 0;
    }

    public virtual void Clear()
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Contains(object value)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return false;
    }

    public virtual int IndexOf(object value)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return 0;
    }

    public virtual void Insert(int index, object value)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void Remove(object value)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void RemoveAt(int index)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }
  }

  [Wrapper("AECDbEntity")]
  public partial class Entity : Curve, IOverrideOperation
  {
    /// <summary>
    /// Entity derives from Curve rather than from ImpObject, so it gets its pointer handling from
    /// the Curve wrapper chain.
    /// </summary>
    protected internal Entity(System.IntPtr unmanagedObjPtr, [MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }

    /// <summary>
    /// Used by BaseCurve, Description and GetCount to reach the native entity.
    /// </summary>
    internal unsafe AECDbEntity* GetImpObj()
    {
      return (AECDbEntity*)(UnmanagedObject.ToPointer());
    }

    public bool IsHighlighting
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return false;
      }
    }

    public AutomaticSpaceBoundary AutomaticallyBoundSpaces
    {
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return AutomaticSpaceBoundary.NotApplicableToThisObject;
      }
      
      set
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      }
    }

    public bool SwappingReferences
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return false;
      }
      
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      }
    }

    public bool NeedsPromoting
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return false;
      }

      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      }
    }

    public virtual bool SupportsProfileCommands
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return false;
      }
    }

    /// <summary>
    /// RXObject.Create chooses the managed wrapper type that matches the native object, and the
    /// cast to Curve succeeds whenever that wrapper derives from Curve, as Entity does.
    /// </summary>
    public virtual unsafe Curve BaseCurve
    {
      get
      {
        // This wraps the entity's own native pointer, not a separate curve. autoDelete is false, so
        // the new wrapper does not claim ownership of that same native object.
        return (Curve)RXObject.Create(new System.IntPtr((void*) GetImpObj()), false);
      }
    }

    public virtual bool SupportsBaseCurveCommands
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return false;
      }
    }

    public virtual ObjectId StyleId
    {
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return ObjectId.Null;
      }
      set
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      }
    }
  
    /// <summary>
    /// Each read builds a new collection, so two reads of this property never return the same
    /// instance.
    /// </summary>
    public ClassificationCollection Classifications
    {
      get
      {
        return new ClassificationCollection();
      }
    }

    public virtual string LayerKey
    {
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return string.Empty;
      }
    }

    public ProjectState ProjectState
    {
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return ProjectState.New;
      }
      
      set
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      }
    }

    public unsafe string Description
    {
      get
      {
        // Uses the same copy-then-KeepAlive pattern as ImpObject.Description, but reaches native
        // code through Module1.ql on this entity's pointer; Entity does not derive from ImpObject,
        // so this property stands on its own and does not hide the other.
        String __retVal = new String((char*)Module1.nf(Module1.ql(GetImpObj())));
        // Holds the wrapper alive until the string copy is done, for the same reason as in
        // ImpObject.Description.
        GC.KeepAlive(this);
        return __retVal;
      }
    }

    public Icon TypeIcon
    {
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return null;
      }
    }

    public string DisplayName
    {
      get
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
        return "";
      }

      set
      {
        Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      }
    }

    /// <summary>
    /// Stays null until Overrides is first read; after that it holds the one collection that every
    /// later read on this entity returns.
    /// </summary>
    private OverrideCollection m_Overrides;
    public OverrideCollection Overrides
    {
      get
      {
        // The null check makes creation lazy, so entities whose overrides are never read allocate
        // no collection.
        if ( null == m_Overrides )
        {
          m_Overrides = new OverrideCollection();
        }

        return m_Overrides;
      }
    }

    public virtual void SetDefaultLayer()
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void GetMaterialComponents(
      [Out] IntegerCollection componentIds,
      [Out] StringCollection componentNames,
      [Out] ObjectIdCollection materialIds)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void SetMaterialComponents(
      IntegerCollection componentIds,
      ObjectIdCollection materialIds)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void GetMaterialLocations(
      [Out] IntegerCollection locationIds,
      [Out] ObjectIdCollection styleIdArray)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void GetLocalModelCachedExtents([Out] BoundBlock3d ext)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public void SetLocalModelExtentsDirty()
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void GetLocalExtents([Out] BoundBlock3d extents)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void SetLocalExtents(BoundBlock3d extents, int flags)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void GetWorldExtents([Out] BoundBlock3d extents)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void SetWorldExtents(BoundBlock3d extents)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void GetAutomaticallyBoundSpaces(
      ObjectIdCollection blockRefPath,
      [Out] AutomaticSpaceBoundary boundSpaces)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void SetAutomaticallyBoundSpaces(
      ObjectIdCollection blockRefPath,
      AutomaticSpaceBoundary boundSpaces)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void SetToStandard(Database db)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual HostMgd.Aec.Geometry.Profile GetProfile(Plane cutPlane)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return new HostMgd.Aec.Geometry.Profile();
    }

    public virtual HostMgd.Aec.Geometry.Profile GetUsageArea(Plane cutPlane)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return new HostMgd.Aec.Geometry.Profile();
    }

    public virtual HostMgd.Aec.Geometry.Profile GetBaseProfile([Out] System.ValueType toWcs)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return new HostMgd.Aec.Geometry.Profile();
    }

    public virtual void SetBaseProfile(HostMgd.Aec.Geometry.Profile profile, System.ValueType matrix)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual unsafe int GetCount()
    {
      // The native count comes back unsigned; the cast to int keeps values up to int.MaxValue
      // unchanged, and in an unchecked context a count of 2147483648 would read as -2147483648.
      uint __result0 = Module1.qj(GetImpObj());
      // Keeps the entity wrapper alive across the native call so that its native object cannot be
      // freed while the count is being read.
      GC.KeepAlive(this);
      return (int)__result0;
    }

    public virtual int Add(Override @override)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return 0;
    }

    public virtual Override GetAt(int iIndex)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
      return new Override();
    }

    public virtual void RemoveAt(int iIndex)
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }

    public virtual void RemoveAll()
    {
      Logger.Report(Logger.Severity.NotImplemented, MethodBase.GetCurrentMethod().Name);
    }
  }
}

namespace HostMgd.Aec.ApplicationServices
{

  [Wrapper("AECDatabaseDataMgr")]
  public class DatabaseDataManager : RXObject
  {
    /// <summary>
    /// A bare wrapper that only forwards the pointer and ownership flag to RXObject; it declares no
    /// GetImpObj.
    /// </summary>
    protected internal DatabaseDataManager(System.IntPtr unmanagedObjPtr, [MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }
  }

}

namespace HostMgd.Aec.Modeler
{
  /// <summary>
  /// Only the Wrapper attribute marks this class; it holds no pointer, fields or members of its
  /// own.
  /// </summary>
  [Wrapper("Vertex")]
  public class Vertex
  {
  }
}

namespace NativeModuleLoading
{
  using System;
  using System.Collections;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.Runtime.ConstrainedExecution;
  using System.Runtime.Serialization;
  using System.Runtime.InteropServices;
  using System.Threading;
  using System.Security;
  using System.Security.Policy;
  using System.Security.Permissions;

  /// <summary>
  /// Reports that the C++ module failed to load; Serializable, together with the protected
  /// constructor, lets the exception be written out and rebuilt, for example when it crosses an
  /// application domain boundary.
  /// </summary>
  [Serializable]
  internal class ModuleLoadException : Exception
  {
    /// <summary>
    /// Message text for the case where a second exception arises after the primary one; it is a
    /// public const, so callers can build messages from it.
    /// </summary>
    public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

    /// <summary>
    /// Serialization constructor that restores the base Exception fields; this class adds no fields
    /// of its own.
    /// </summary>
    protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      return;
    }

    public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
    {
      return;
    }

    public ModuleLoadException(string message) : base(message)
    {
      return;
    }
  }

  /// <summary>
  /// Carries two failures: InnerException is the primary load failure, and NestedException is the
  /// one raised while that primary failure was being handled.
  /// </summary>
  [Serializable]
  internal class ModuleLoadExceptionHandlerException : ModuleLoadException
  {
    private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

    /// <summary>
    /// The base Exception serialization does not store this field, so GetObjectData writes it and
    /// the serialization constructor reads it back under the key "NestedException".
    /// </summary>
    private Exception nestedException;

    protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      // This key must match the one written in GetObjectData; if the key is missing, GetValue
      // throws and deserialization fails.
      this.NestedException = (Exception) info.GetValue("NestedException", typeof(Exception));
      return;
    }

    /// <summary>
    /// The message and primary failure go to the base class; the nested failure is kept here.
    /// </summary>
    public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
    {
      this.NestedException = nestedException;
      return;
    }

    public Exception NestedException
    {
      get
      {
        return this.nestedException;
      }
      set
      {
        this.nestedException = value;
        return;
      }
    }

    /// <summary>
    /// Builds a report with the runtime type and message on the first line, followed by the primary
    /// and the nested exception, each between start and end markers; a missing inner or nested
    /// exception yields an empty section.
    /// </summary>
    public override string ToString()
    {
      string innerText;
      string nestedText;
      if (this.InnerException != null)
      {
        innerText = this.InnerException.ToString();
      }
      else
      {
        innerText = string.Empty;
      }
      if (this.NestedException != null)
      {
        nestedText = this.NestedException.ToString();
      }
      else
      {
        nestedText = string.Empty;
      }
      // Slot 0 holds the runtime type, so a subclass reports its own name; slots 1 to 3 are filled
      // below, with each null replaced by an empty string.
      object[] formatArgs = new object[] { base.GetType(), null, null, null };
      string message = this.Message;
      if (message == null)
      {
        message = string.Empty;
      }
      formatArgs[1] = message;
      message = innerText;
      if (message == null)
      {
        message = string.Empty;
      }
      formatArgs[2] = message;
      message = nestedText;
      if (message == null)
      {
        message = string.Empty;
      }
      formatArgs[3] = message;
      // For example, with message "Load failed" the report starts with a newline and then
      // "NativeModuleLoading.ModuleLoadExceptionHandlerException: Load failed", followed by the
      // two marked sections.
      return string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", formatArgs);
    }

    /// <summary>
    /// Writes the base fields first, then adds NestedException typed as Exception, so the protected
    /// constructor can restore both.
    /// </summary>
    [SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("NestedException", this.NestedException, typeof(Exception));
      return;
    }
  }

  /// <summary>
  /// Singleton stack of cleanup handlers: modules push handlers through AddHandler, and the single
  /// instance runs them when the application domain unloads or the process exits.
  /// </summary>
  internal class ModuleUninitializer : Stack
  {
    /// <summary>
    /// One lock shared by AddHandler and SingletonDomainUnload, so no handler can be pushed while
    /// the stack is being run.
    /// </summary>
    private static object InternalSyncObject;
    /// <summary>
    /// Set once by the static constructor; the private instance constructor stops any other code
    /// from making a second instance.
    /// </summary>
    internal static ModuleUninitializer _ModuleUninitializer;

    [SecuritySafeCritical]
    internal void AddHandler(EventHandler handler)
    {
      bool lockTaken = false;
      // Marks the try-finally as a constrained execution region, so the runtime prepares the
      // finally in advance and the lock is still released under out-of-memory or thread-abort
      // conditions.
      RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
        RuntimeHelpers.PrepareConstrainedRegions();
        // The lock is taken inside the try with the ref lockTaken overload. That way the finally
        // only releases the lock when it was really acquired, even if an exception is thrown
        // between the enter and the push.
        Monitor.Enter(ModuleUninitializer.InternalSyncObject, ref lockTaken);
        // Prepares the handler delegate now, at registration, so that calling it during unload
        // does not require compiling it at a time when compiling could fail.
        RuntimeHelpers.PrepareDelegate(handler);
        base.Push(handler);
      }
      finally
      {
        if (lockTaken)
        {
          Monitor.Exit(ModuleUninitializer.InternalSyncObject);
        }
      }
      return;
    }

    [SecurityCritical]
    static ModuleUninitializer()
    {
      ModuleUninitializer.InternalSyncObject = new object();
      ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
    }

    [SecuritySafeCritical]
    private ModuleUninitializer()
    {
      // One delegate is hooked to both DomainUnload and ProcessExit, so the same cleanup runs
      // however the domain ends.
      EventHandler method = new EventHandler(this.SingletonDomainUnload);
      AppDomain.CurrentDomain.DomainUnload += method;
      AppDomain.CurrentDomain.ProcessExit += method;
      return;
    }

    /// <summary>
    /// PrePrepareMethod asks for this method to be prepared ahead of time, so it can run from the
    /// unload events inside a constrained region.
    /// </summary>
    [PrePrepareMethod]
    [SecurityCritical]
    private void SingletonDomainUnload(object source, EventArgs arguments)
    {
      bool lockTaken = false;
      RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
        RuntimeHelpers.PrepareConstrainedRegions();
        Monitor.Enter(ModuleUninitializer.InternalSyncObject, ref lockTaken);
        // A Stack enumerates from its top, so handlers run newest first; handlers pushed as A then
        // B are called as B then A.
        IEnumerator enumerator = base.GetEnumerator();
        try
        {
          // An exception thrown by one handler leaves this loop, and the handlers after it are not
          // called; the finally blocks still dispose the enumerator and release the lock.
          while (enumerator.MoveNext())
          {
            ((EventHandler)enumerator.Current)(source, arguments);
          }
        }
        finally
        {
          // Does what foreach does: the enumerator is disposed only if it implements IDisposable.
          IDisposable disposable = enumerator as IDisposable;
          if (disposable != null)
          {
            disposable.Dispose();
          }
        }
      }
      finally
      {
        if (lockTaken)
        {
          Monitor.Exit(ModuleUninitializer.InternalSyncObject);
        }
      }
      return;
    }
  }
}

/// <summary>
/// Opaque value type of a set size: the StructLayout Size sets the total at 124 bytes, while the
/// one declared field covers only 8, so managed code never reaches the remaining bytes by name.
/// </summary>
[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=124)]
internal struct NativeBlock124
{
	/// <summary>
	/// The only named member; the StructLayout Size alone decides how much room the struct takes.
	/// </summary>
	private long placeholder;
}

/// <summary>
/// Same pattern as NativeBlock124, reserving 30 bytes.
/// </summary>
[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=30)]
internal struct NativeBlock30
{
	private long placeholder;
}

[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=33)]
internal struct NativeBlock33
{
	private long placeholder;
}

[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=36)]
internal struct NativeBlock36
{
	private long placeholder;
}

/// <summary>
/// Same pattern, reserving 40 bytes behind a single 8-byte field.
/// </summary>
[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=40)]
internal struct NativeBlock40
{
	private long placeholder;
}

[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=41)]
internal struct NativeBlock41
{
	private long placeholder;
}

[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=43)]
internal struct NativeBlock43
{
	private long placeholder;
}

/// <summary>
/// Same pattern, reserving 47 bytes; like the other sizes here, the count comes only from
/// StructLayout.
/// </summary>
[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=47)]
internal struct NativeBlock47
{
	private long placeholder;
}

[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=49)]
internal struct NativeBlock49
{
	private long placeholder;
}

[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=63)]
internal struct NativeBlock63
{
	private long placeholder;
}

/// <summary>
/// Same pattern, reserving 67 bytes; values of these types are used only through pointers and their
/// declared size.
/// </summary>
[NativeCppClass, UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size=67)]
internal struct NativeBlock67
{
	private long placeholder;
}
