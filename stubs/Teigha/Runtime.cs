// Stand-in for the Teigha .NET runtime types (Teigha.Runtime) that the repo calls and that are
// defined nowhere: RXObject/RXClass, the wrapper attribute, ErrorStatus and its exception, the
// plug-in interfaces and attributes, and the host's command table filled by 039's loader glue.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Teigha.Runtime
{
  public enum ErrorStatus
  {
    OK = 0, NotImplementedYet = 4, InvalidInput = 5, InvalidIndex = 8, KeyNotFound = 12,
    DuplicateKey = 13, InvalidOpenState = 20, NullObjectId = 25, NotOpenForWrite = 60, NotInDatabase = 75,
    WasErased = 83, WrongDatabase = 96, NoDatabase = 102, NullHandle = 114, DuplicateRecordName = 146,
    InvalidKey = 147, AlreadyInDb = 150, FileNotFound = 300, NotApplicable = 3, InvalidLayer = 112,
  }

  [Serializable]
  public partial class Exception : System.Exception
  {
    readonly ErrorStatus m_es;
    public Exception() : this(ErrorStatus.OK) { }
    public Exception(ErrorStatus es) : base(es.ToString()) { m_es = es; }
    public Exception(ErrorStatus es, string message) : base(message) { m_es = es; }
    public ErrorStatus ErrorStatus => m_es;
  }

  /// <summary>Names the native class that a managed wrapper stands for.</summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
  public sealed partial class WrapperAttribute : Attribute
  {
    public WrapperAttribute(string wrappedClass) { WrappedClass = wrappedClass; }
    public string WrappedClass { get; }
  }

  /// <summary>Base of every runtime object. Managed-only objects get a unique stand-in pointer so that
  /// the wrapper equality and IsDisposed of DisposableWrapper keep their meaning.</summary>
  public abstract partial class RXObject : DisposableWrapper, ICloneable
  {
    static long s_nextPointer = 0x100000;
    internal static IntPtr NewPointer() => new IntPtr(Interlocked.Add(ref s_nextPointer, 16));
    protected internal RXObject(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    protected RXObject() : base(NewPointer(), true) { }
    /// <summary>
    /// In this stub the override deletes nothing. In Teigha .NET, releasing an owning wrapper
    /// deletes its native object.
    /// </summary>
    protected override void DeleteUnmanagedObject() { }
    public RXClass GetRXClass() => RXClass.GetClass(GetType());
    public virtual object Clone() => MemberwiseClone();
    /// <summary>
    /// This stub returns null for every pointer. Teigha .NET instead returns a managed wrapper for
    /// the native object behind the pointer.
    /// </summary>
    public static RXObject Create(IntPtr unmanagedPointer, bool autoDelete) => null;
  }

  public sealed partial class RXClass : RXObject
  {
    static readonly Dictionary<Type, RXClass> s_classes = new Dictionary<Type, RXClass>();
    readonly Type m_type;
    RXClass(Type t) { m_type = t; }
    public static RXClass GetClass(Type type)
    {
      lock (s_classes)
      {
        if (!s_classes.TryGetValue(type, out RXClass c)) s_classes[type] = c = new RXClass(type);
        return c;
      }
    }
    /// <summary>
    /// This stub forms the name by prefixing the managed type name, so DBText gives AcDbDBText. In
    /// Teigha .NET the native text class is named AcDbText.
    /// </summary>
    public string Name => "AcDb" + m_type.Name;
    public string DxfName => m_type.Name switch
    {
      "DBText" => "TEXT", "DBPoint" => "POINT", "Polyline" => "LWPOLYLINE", "Polyline2d" => "POLYLINE", "Polyline3d" => "POLYLINE",
      "BlockReference" => "INSERT", "AttributeReference" => "ATTRIB", "AttributeDefinition" => "ATTDEF",
      _ => m_type.Name.ToUpperInvariant(),
    };
    public RXClass MyParent => m_type.BaseType != null && typeof(RXObject).IsAssignableFrom(m_type.BaseType) ? GetClass(m_type.BaseType) : null;
    public Type GetRuntimeType() => m_type;
    public bool IsDerivedFrom(RXClass other) => other != null && other.m_type.IsAssignableFrom(m_type);
  }

  public interface IExtensionApplication
  {
    void Initialize();
    void Terminate();
  }

  [Flags]
  public enum CommandFlags
  {
    Modal = 0, Transparent = 1, UsePickSet = 2, Redraw = 4, NoPerspective = 8, NoMultiple = 16, NoTileMode = 32,
    NoPaperSpace = 64, NoOem = 256, Undefined = 512, InProgress = 1024, Defun = 2048, NoNewStack = 65536,
    NoInternalLock = 131072, DocReadLock = 524288, DocExclusiveLock = 1048576, Session = 2097152,
    Interruptible = 4194304, NoHistory = 8388608, NoUndoMarker = 16777216, NoBlockEditor = 33554432,
    NoActionRecording = 67108864, ActionMacro = 134217728, NoInferConstraint = 1073741824,
  }

  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
  public sealed partial class CommandMethodAttribute : Attribute
  {
    public CommandMethodAttribute(string globalName) : this(null, globalName, null, CommandFlags.Modal, null) { }
    public CommandMethodAttribute(string globalName, CommandFlags flags) : this(null, globalName, null, flags, null) { }
    public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags) : this(groupName, globalName, null, flags, null) { }
    public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags)
      : this(groupName, globalName, localizedNameId, flags, null) { }
    public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags, Type contextMenuExtensionType)
    {
      GroupName = groupName; GlobalName = globalName; LocalizedNameId = localizedNameId; Flags = flags;
      ContextMenuExtensionType = contextMenuExtensionType;
    }
    public string GroupName { get; }
    public string GlobalName { get; }
    public string LocalizedNameId { get; }
    public CommandFlags Flags { get; }
    public Type ContextMenuExtensionType { get; }
    public string HelpTopic { get; set; }
    public string HelpFileName { get; set; }
  }

  /// <summary>The host's command table: commands of loaded plug-ins, registered by 039's loader
  /// glue (Module1.ProcessLoadedAssembly) and run by name, case-insensitively.</summary>
  public static partial class CommandTable
  {
    public sealed class Command
    {
      internal Command(string name, string group, CommandFlags flags, MethodInfo method) { Name = name; Group = group; Flags = flags; Method = method; }
      public string Name { get; }
      public string Group { get; }
      public CommandFlags Flags { get; }
      public MethodInfo Method { get; }
    }

    static readonly Dictionary<string, Command> s_commands = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);
    static readonly Dictionary<Type, object> s_instances = new Dictionary<Type, object>();
    internal static readonly List<string> PendingModules = new List<string>();

    /// <summary>Loads the managed plug-in modules (NETLOAD): initializes them and registers their commands.</summary>
    public static void Load(params string[] paths)
    {
      lock (PendingModules) PendingModules.AddRange(paths);
      Module1.LoadDllNet();
    }

    public static void Register(string globalName, string groupName, CommandFlags flags, MethodInfo method)
    {
      lock (s_commands) s_commands[globalName] = new Command(globalName, groupName, flags, method);
    }

    public static bool Contains(string name) { lock (s_commands) return s_commands.ContainsKey(name); }

    public static Command Find(string name) { lock (s_commands) return s_commands.TryGetValue(name, out Command c) ? c : null; }

    public static IList<string> Names { get { lock (s_commands) return new List<string>(s_commands.Keys); } }

    /// <summary>Runs a registered command; false when no command has that name. Instance commands
    /// run on one object of their class, created on first use.</summary>
    public static bool Run(string name)
    {
      Command c = Find(name);
      if (c == null) return false;
      // The application asks its licence service before it runs a command that carries a key.
      HostMgd.Native.Licensing.ProtectedMethods.Demand(c.Method);
      object target = null;
      if (!c.Method.IsStatic)
        lock (s_instances)
          if (!s_instances.TryGetValue(c.Method.DeclaringType, out target))
            s_instances[c.Method.DeclaringType] = target = Activator.CreateInstance(c.Method.DeclaringType, true);
      try { c.Method.Invoke(target, null); }
      catch (TargetInvocationException e) when (e.InnerException != null)
      {
        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
      }
      return true;
    }
  }
}
