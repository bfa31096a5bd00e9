using System;

internal partial class RecentValuesHandle : IDisposable
{
    public unsafe IMcRecentValues* p;

    public static unsafe implicit operator IMcRecentValues*(RecentValuesHandle n)
    {
        return n.p;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseNative();
        }
        else
        {
            ReleaseNative();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
