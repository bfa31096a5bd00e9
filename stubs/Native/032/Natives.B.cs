// Stand-in for the C++/CLI runtime start-up state of the native engine module (CRT globals, module
// load exceptions, unload registration) and the engine's option globals that 032's Module1 reads:
// plain fields and types with the shapes the callers use.
#pragma warning disable
// The DataServices classes name the native module NativeModule; it is Module1.
global using NativeModule = global::Module1;
using System;

public partial struct CrtImplementationDetails
{
    public enum Progress { NotStarted, Started, Finished }

    public class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message) { }
        public ModuleLoadException(string message, Exception inner) : base(message, inner) { }
    }

    public class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public Exception NestedException { get; }
        public ModuleLoadExceptionHandlerException(string message, Exception inner, Exception nested) : base(message, inner) { NestedException = nested; }
    }

    /// <summary>Runs the registered handlers when the application domain unloads.</summary>
    public sealed class ModuleUninitializer
    {
        public static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
        public void AddHandler(EventHandler handler) { AppDomain.CurrentDomain.DomainUnload += handler; }
    }
}

internal unsafe partial class Module1
{
    internal static void* tlsHandle;
    [ThreadStatic] internal static int initDepth;
    internal static delegate*<void>* onExitBegin;
    internal static delegate*<void>* onExitEnd;
    internal static ulong onExitListSize;
    internal static delegate*<void>* __onexitbegin_app_domain;
    internal static delegate*<void>* __onexitend_app_domain;
    internal static ulong __exit_list_size_app_domain;
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
    internal static bool defaultDomainInitialized;
    internal static bool nativeInitialized;
    internal static int __scrt_current_native_startup_state;
    internal static bool moduleInitialized;
    internal static int initializedVtables;
    internal static int initializedNative;
    internal static bool initializedPerProcess;
    internal static CrtImplementationDetails.Progress perProcessProgress;
    internal static CrtImplementationDetails.Progress nativeProgress;
    internal static CrtImplementationDetails.Progress perAppDomainProgress;
    internal static CrtImplementationDetails.Progress vtablesProgress;
    internal static void DomainUnload(object sender, EventArgs e) { }
    internal static void NativeFree(void* p) { }
    internal static void zja() { }
}

/// <summary>The native engine's error codes that managed serialization returns.</summary>
internal static class mcadErrorCodes
{
    internal const Pelvira.hresult E_INVALIDARG = Pelvira.hresult.e_InvalidArg;
    internal const Pelvira.hresult E_FAIL = Pelvira.hresult.e_Fail;
    internal const Pelvira.hresult MCS_E_CurrentVersionIsOlderThanStored = (Pelvira.hresult)unchecked((int)0x8004B001);
}

/// <summary>The native property grid's control types (the values 026's type converters return).</summary>
internal static class MCS_PROP_TYPE_MFC
{
    internal const int PROP_MFC_TYPE_COLOR = 5;
    internal const int PROP_MFC_TYPE_LINEWIDTH = 6;
    internal const int PROP_MFC_TYPE_LAYER = 7;
    internal const int PROP_MFC_TYPE_LTYPE = 45;
}

namespace Pelvira.ApplicationServices
{
    public partial class NativeView
    {
        internal unsafe NativeView(IMcsNativeView* p) : base((IMcObject*)p) { m_pClass = p; }
    }
}

namespace Pelvira.AplicationServices
{
    public static partial class McParamManager
    {
        /// <summary>Opens the application's options at a page; the stand-in application prints which page was asked for.</summary>
        public static void CallOptions(string helpIndexName, IntPtr parent) { Console.WriteLine("Options: " + helpIndexName); }
    }
}

internal partial class McExtGripWrapper
{
    internal unsafe McExtGripWrapper(McGripData* p) : base(p) { m_pExtGripData = p; }
}

// Constructors of the native halves of 032's wrappers: a wrapper takes the native object it is given.
namespace Pelvira.DataServices
{
    public partial class McCalculator
    {
        internal unsafe McCalculator(IMcCalculator* p) : base((IMcObject*)p) { }
    }

    public partial class McNetCalculator
    {
        internal unsafe McNetCalculator() : this(null) { }
    }
}

namespace Pelvira
{
    public partial class McPropertySource
    {
        internal unsafe McPropertySource(IMcPropertySource* p) : base((IMcObject*)p) { }
        protected internal McPropertySource() { }
    }
}

namespace Pelvira.Dimensions
{
    public partial class McDimension
    {
        internal unsafe McDimension() : this(null) { }
    }
}

public partial struct MCSVariant
{
    /// <summary>Kinds of value a native variant holds.</summary>
    public enum Type { Empty = 0, Int = 1, Double = 2, String = 3 }
}

internal unsafe partial class Module1
{
    internal static void memmove(void* dst, void* src, ulong count) { Buffer.MemoryCopy(src, dst, count, count); }

    /// <summary>Destroys count array elements of size bytes, last first.</summary>
    internal static void __ehvec_dtor(void* ptr, ulong size, ulong count, delegate*<void*, void> destructor)
    {
        for (ulong i = count; i-- > 0;)
            destructor((byte*)ptr + i * size);
    }

    /// <summary>Constructs count array elements of size bytes in order.</summary>
    internal static void __ehvec_ctor(void* ptr, ulong size, ulong count, delegate*<void*, void> constructor, delegate*<void*, void> destructor)
    {
        for (ulong i = 0; i < count; i++)
            constructor((byte*)ptr + i * size);
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class McDocument
    {
        /// <summary>A document that the native events name by its pointer value.</summary>
        internal unsafe McDocument(ulong pDoc) : this((IMcDocument*)pDoc) { }
    }
}

// Wrappers that Module1's Wrap* functions make over native objects.
namespace Pelvira.ReinforcementsObsolete
{
    public partial class McOrfTrajectory
    {
        internal unsafe McOrfTrajectory(IMcTrajectory* p) : base((IMcObject*)p) { m_pClass = p; }
        protected internal McOrfTrajectory() { }
    }

    public partial class McOrfDistribution
    {
        internal unsafe McOrfDistribution(ISpdsDistribution* p) : base((IMcCdEntity*)p) { m_pClass = p; }
    }
}

namespace Pelvira.BimAccess
{
    public partial class McBimAccess
    {
        internal unsafe McBimAccess(IMcBimAccess* p) : base((IMcObject*)p) { }
    }
}

namespace Pelvira
{
    public partial class McObjectComplexId
    {
        /// <summary>The complex id of a plain object id (the native id conversion is the engine's).</summary>
        public McObjectComplexId(McObjectId id) : this() { }
    }
}
