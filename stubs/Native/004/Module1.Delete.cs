// Stand-in for the native runtime's sized operator delete that 004's and 032's Module1 call on native
// objects. No native engine allocates them here, so there is nothing to free.
internal partial class Module1
{
    internal static unsafe void delete(void* p0, ulong p1)
    {
    }
}
