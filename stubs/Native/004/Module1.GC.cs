// Stand-in for the native engine's GC-victim queue (objects the engine hands back to .NET for release).
// There is no native engine here, so the queue is always empty.
internal partial class Module1
{
    internal static void mcReleaseGCVictims()
    {
    }

    internal static bool mcHasGCVictims() => false;
}
