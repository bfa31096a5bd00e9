// Stand-in for the native module state and native helper classes that the 039 glue names and that
// are defined nowhere: plain statics, never set by a native engine here.
#pragma warning disable
using System;

internal static partial class NativeMethods { }
internal static partial class OdGiDrawablePtr { }
internal static partial class RxSystemServices { }

internal unsafe partial class Module1
{
  static void* iwd;
  static int initScopeDepth, exitHandled, moduleLoadCount, iwp, iwi, iwk, iws, iwu, __scrt_current_native_startup_state;
  static bool iwl, iwn, iwq, iwr, iwt;
  static uint iwc, __exit_list_size_app_domain, __scrt_native_dllmain_reason;
  static delegate*<void>* iwb, iwf, __onexitbegin_app_domain, __onexitend_app_domain;
  static OdRxClass* ffd, hqw, hqx, hqy, s_pProtocolClass;
  static MgdEngineHolder* s_pMgdEngine;
  static OdRxModule* s_pModule;
  static CNetLoadCmd* s_pNetLoadCmd;
  static readonly object s_initState = new object();
  static object ptv() => s_initState;
  static void AtExitHandler() { }
  static void nrg() { }
}

namespace Teigha.GraphicsSystem
{
  public enum Projection { Parallel = 0, Perspective = 1 }
}
