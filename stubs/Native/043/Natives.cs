// Stand-ins for the native entry points that 043_HostMgd calls (Module1.*) beyond the point-cloud
// import it binds by DllImport. Plain: no native point-cloud objects exist on the console host.
internal unsafe partial class Module1
{
  /// <summary>C++ delete of a native object of the given size; a null pointer is ignored.</summary>
  internal static void delete(void* obj, ulong size) { }

  /// <summary>Frees a native narrow-string block.</summary>
  internal static void ReleaseBlock(sbyte* block) { }
}
