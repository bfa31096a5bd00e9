// Stand-in for the native engine's containers (IntArray, DoubleArray, ..., Pline3dArray), its wide
// string (McsStringW) and its text object (mcsText) that 038/004 call members on. Native memory, as the
// engine's: the number arrays hold what the managed code writes into them; arrays of engine objects
// (strings, geometries, polylines) are filled only by the engine, so they are empty here; mcsText keeps
// the values its setters are given.
using System;
using System.Runtime.InteropServices;
using Pelvira.Geometry;

/// <summary>Unmanaged block of n elements of one size, grown by Resize.</summary>
internal unsafe struct NativeBuffer
{
    IntPtr p;
    public int n;

    public void Resize(long size, int elem)
    {
        IntPtr bytes = (IntPtr)(Math.Max(size, 1) * elem);
        p = p == IntPtr.Zero ? Marshal.AllocHGlobal(bytes) : Marshal.ReAllocHGlobal(p, bytes);
        n = (int)size;
    }

    public void* At(int i, int elem)
    {
        if (i < 0 || i >= n) throw new IndexOutOfRangeException();
        return (byte*)p + (long)i * elem;
    }
}

public unsafe struct IntArray
{
    NativeBuffer b;
    public int Count() => b.n;
    public int* At(int i) => (int*)b.At(i, sizeof(int));
    public void Resize(long size, int grow) => b.Resize(size, sizeof(int));
}

public unsafe struct Int64Array
{
    NativeBuffer b;
    public int Count() => b.n;
    public long* At(int i) => (long*)b.At(i, sizeof(long));
    public void Resize(long size, int grow) => b.Resize(size, sizeof(long));
}

public unsafe struct DoubleArray
{
    NativeBuffer b;
    public int Count() => b.n;
    public double* At(int i) => (double*)b.At(i, sizeof(double));
    public void Resize(long size, int grow) => b.Resize(size, sizeof(double));
}

public unsafe struct ByteArray
{
    NativeBuffer b;
    public int Count() => b.n;
    public byte* At(int i) => (byte*)b.At(i, sizeof(byte));
    public void Resize(long size, int grow) => b.Resize(size, sizeof(byte));
}

public unsafe struct StringArray
{
    public int Count() => 0;
    public McsStringW* At(int i) => throw new IndexOutOfRangeException();
}

public unsafe struct EntityGeometryArray
{
    public int Count() => 0;
    public McsEntityGeometry* At(int i) => throw new IndexOutOfRangeException();
}

public unsafe struct Pline3dArray
{
    public int Count() => 0;
    public mcsPline3d* At(int i) => throw new IndexOutOfRangeException();
}

/// <summary>The engine's wide string: a null-terminated UTF-16 buffer (empty when none).</summary>
public unsafe struct McsStringW
{
    static readonly char* empty = (char*)Marshal.AllocHGlobal(2);
    IntPtr s;
    public char* c_str() => s == IntPtr.Zero ? ClearEmpty() : (char*)s;
    static char* ClearEmpty() { *empty = '\0'; return empty; }
}

public struct McsStream { }
public struct McsBoundBlock { }
public enum McsHorizTextAlignEnum { }
public enum McsVertTextAlignEnum { }

/// <summary>The engine's single-line text: placement, alignment and size values.</summary>
public unsafe struct mcsText
{
    McsStringW text, style;
    McGePoint3d origin;
    McGeVector3d direction;
    McsHorizTextAlignEnum hAlign;
    McsVertTextAlignEnum vAlign;
    double width, height, oblique, scale;
    bool wordWrap, mask;

    public mcsText* Construct()
    {
        this = default;
        direction.x = 1;
        height = scale = 1;
        fixed (mcsText* p = &this) return p;
    }

    public void Copy(void* src) => this = *(mcsText*)src;
    public Pelvira.hresult Write(McsStream* s) => default;
    public Pelvira.hresult Read(McsStream* s) => default;
    public McsStringW* Text() { fixed (McsStringW* p = &text) return p; }
    public McsStringW* TextStyle() { fixed (McsStringW* p = &style) return p; }
    public McGePoint3d* Origin() { fixed (McGePoint3d* p = &origin) return p; }
    public void SetOrigin(McGePoint3d* p) => origin = *p;
    public McGeVector3d* Direction() { fixed (McGeVector3d* p = &direction) return p; }
    public void SetDirection(McGeVector3d* v) => direction = *v;
    public McsHorizTextAlignEnum HorizAlign() => hAlign;
    public void SetHorizAlign(McsHorizTextAlignEnum a) => hAlign = a;
    public McsVertTextAlignEnum VertAlign() => vAlign;
    public void SetVertAlign(McsVertTextAlignEnum a) => vAlign = a;
    public double* Width() { fixed (double* p = &width) return p; }
    public void SetWidth(double v) => width = v;
    public double* Height() { fixed (double* p = &height) return p; }
    public void SetHeight(double v) => height = v;
    public double* Oblique() { fixed (double* p = &oblique) return p; }
    public void SetOblique(double v) => oblique = v;
    public double* Scale() { fixed (double* p = &scale) return p; }
    public void SetScale(double v) => scale = v;
    public bool IsWordWrap() => wordWrap;
    public void SetWordWrap(bool v) => wordWrap = v;
    public bool GetMaskBackground() => mask;
    public void SetMaskBackground(bool v) => mask = v;

    /// <summary>Moves the origin and turns the direction by the matrix.</summary>
    public void Transform(McGeMatrix3d* m)
    {
        var t = new Matrix3d(m);
        fixed (McGePoint3d* o = &origin) { Point3d q = new Point3d(o).TransformBy(t); o->Set(q.X, q.Y, q.Z); }
        fixed (McGeVector3d* d = &direction) { Vector3d v = new Vector3d(d).TransformBy(t); d->Set(v.X, v.Y, v.Z); }
    }

    /// <summary>Computing the text's extents needs the engine's fonts: the block is left as it is.</summary>
    public void Prepare(mcsBoundBlock* bb) { }
    public void Prepare(McsBoundBlock* bb) { }

    public bool IsEqualTo(mcsText* other, McGeTol* tol) =>
        origin.x == other->origin.x && origin.y == other->origin.y && origin.z == other->origin.z &&
        direction.x == other->direction.x && direction.y == other->direction.y && direction.z == other->direction.z &&
        hAlign == other->hAlign && vAlign == other->vAlign && width == other->width && height == other->height &&
        oblique == other->oblique && scale == other->scale && wordWrap == other->wordWrap && mask == other->mask;
}
