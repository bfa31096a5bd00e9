// Stand-in for the native geometry kernel's value structs (McGePoint3d, McGeVector3d, McGeMatrix3d,
// McGeLine3d, McGePlane, McGeLineSeg3d, McGeCircArc3d, McGeEllipArc3d), for the native temporaries that
// managed values are copied into before an engine call, and for the engine heap (NativeHeap) that
// kernel objects are created and copied on.
using System;
using System.Runtime.InteropServices;

public struct McGePoint3d
{
    public double x, y, z;
    public void Set(double ax, double ay, double az) { x = ax; y = ay; z = az; }
    public unsafe void Set(McGePoint3d* p) { x = p->x; y = p->y; z = p->z; }
}

public struct McGeVector3d
{
    public double x, y, z;
    public void Set(double ax, double ay, double az) { x = ax; y = ay; z = az; }
    public unsafe void Set(McGeVector3d* v) { x = v->x; y = v->y; z = v->z; }
}

/// <summary>The kernel's infinite line: a point on it and its direction.</summary>
public struct McGeLine3d
{
    public McGePoint3d point;
    public McGeVector3d direction;
}

/// <summary>The kernel's plane: its origin and unit normal.</summary>
public struct McGePlane
{
    public McGePoint3d origin;
    public McGeVector3d normal;
}

public unsafe struct McGeMatrix3d
{
    public fixed double entry[16];
}

/// <summary>
/// Native scratch slots: a managed value passed to an engine call is copied into one of them.
/// A ring per thread, so a call may take several values at once.
/// </summary>
internal static unsafe class NativeScratch
{
    const int Slots = 32;
    [ThreadStatic] static IntPtr ring;
    [ThreadStatic] static int next;

    static byte* Slot()
    {
        if (ring == IntPtr.Zero)
            ring = Marshal.AllocHGlobal(Slots * sizeof(McGeMatrix3d));
        next = (next + 1) % Slots;
        return (byte*)ring + next * sizeof(McGeMatrix3d);
    }

    public static McGePoint3d* Point(double x, double y, double z)
    {
        var p = (McGePoint3d*)Slot();
        p->Set(x, y, z);
        return p;
    }

    public static McGeVector3d* Vector(double x, double y, double z)
    {
        var p = (McGeVector3d*)Slot();
        p->Set(x, y, z);
        return p;
    }

    public static McGeMatrix3d* Matrix() => (McGeMatrix3d*)Slot();
}

/// <summary>
/// The engine's heap for kernel objects: a new zeroed object, or a copy of one (the kernel's copy
/// constructors copy the object's value).
/// </summary>
internal static unsafe class NativeHeap
{
    public static T* New<T>() where T : unmanaged
    {
        T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
        *p = default(T);
        return p;
    }

    public static T* Copy<T>(T* src) where T : unmanaged
    {
        if (src == null) return null;
        T* p = New<T>();
        *p = *src;
        return p;
    }
}

/// <summary>The kernel's bounded line: its two end points.</summary>
public struct McGeLineSeg3d
{
    public McGePoint3d start, end;
}

/// <summary>The kernel's circular arc: centre, normal, reference direction (angle 0), radius, angles.</summary>
public struct McGeCircArc3d
{
    public McGePoint3d center;
    public McGeVector3d normal, refVec;
    public double radius, startAng, endAng;
}

/// <summary>The kernel's elliptical arc: centre, axes, radii along them, angles from the major axis.</summary>
public struct McGeEllipArc3d
{
    public McGePoint3d center;
    public McGeVector3d majorAxis, minorAxis;
    public double majorRadius, minorRadius, startAng, endAng;
}
