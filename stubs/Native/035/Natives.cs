// Stand-ins for the native AEC entry points that 035_HostMgdAecDatabaseServices calls (Module1.*).
// Plain: the console host has no AEC objects, so texts are empty and counts zero.
internal static unsafe class Module1
{
  /// <summary>Description text of an AEC object (an OdString).</summary>
  internal static void* qo(AECImpObj* obj) => null;

  /// <summary>Display name of an AEC entity (an OdString).</summary>
  internal static void* ql(AECDbEntity* entity) => null;

  /// <summary>Characters of a native string; null reads as an empty string.</summary>
  internal static char* nf(void* str) => null;

  /// <summary>Number of overrides of an AEC entity.</summary>
  internal static uint qj(AECDbEntity* entity) => 0;
}
