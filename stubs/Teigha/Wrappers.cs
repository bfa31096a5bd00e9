// Stand-in for members of the Teigha .NET wrapper bases that 039 calls and that are defined nowhere.
using System;

namespace Teigha.Runtime
{
  public abstract partial class DisposableWrapper
  {
    /// <summary>Release: an owning wrapper deletes its object, then the wrapper lets go of it.</summary>
    private void wex()
    {
      if (nativePointer == IntPtr.Zero) return;
      if (m_autoDelete) DeleteUnmanagedObject();
      Detach();
    }
  }
}
