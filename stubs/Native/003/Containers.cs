// Stand-in for the native geometry kernel behind 003_BelneNor: the dynamic arrays behind Bool_SArray,
// Double_SArray and MbCurveEdge_RPArray, and the reference-counted items (MbRefItem) the wrappers hold.
// Arrays and items live in unmanaged memory, so At hands out real element pointers; the create and
// delete entry points count the blocks they allocate and free.
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("BelneNor.Tests")]

internal partial class Module1
{
    // Array header: element storage, element count, capacity and element size.
    private unsafe struct KernelArray { public byte* data; public ulong count, capacity, elemSize; }

    internal static int ArraysAllocated, ArraysFreed;

    private static unsafe void* NewArray(ulong elemSize)
    {
        var a = (KernelArray*)Marshal.AllocHGlobal(sizeof(KernelArray));
        *a = new KernelArray { elemSize = elemSize };
        System.Threading.Interlocked.Increment(ref ArraysAllocated);
        return a;
    }

    private static unsafe void FreeArray(void* p)
    {
        var a = (KernelArray*)p;
        if (a->data != null) Marshal.FreeHGlobal((IntPtr)a->data);
        Marshal.FreeHGlobal((IntPtr)a);
        System.Threading.Interlocked.Increment(ref ArraysFreed);
    }

    private static unsafe byte* ElemAt(void* p, ulong i)
    {
        var a = (KernelArray*)p;
        if (i >= a->count) throw new IndexOutOfRangeException("index " + i + " of " + a->count);
        return a->data + i * a->elemSize;
    }

    private static unsafe byte* Append(void* p)
    {
        var a = (KernelArray*)p;
        if (a->count == a->capacity)
        {
            ulong cap = System.Math.Max(4UL, a->capacity * 2);
            a->data = (byte*)(a->data == null ? Marshal.AllocHGlobal((IntPtr)(long)(cap * a->elemSize))
                                              : Marshal.ReAllocHGlobal((IntPtr)a->data, (IntPtr)(long)(cap * a->elemSize)));
            a->capacity = cap;
        }
        return a->data + a->count++ * a->elemSize;
    }

    private static unsafe void RemoveAt(void* p, ulong i)
    {
        var a = (KernelArray*)p;
        byte* e = ElemAt(p, i);
        ulong tail = (a->count - i - 1) * a->elemSize;
        Buffer.MemoryCopy(e + a->elemSize, e, tail, tail);
        a->count--;
    }

    private static unsafe ulong ArrCount(void* p) => ((KernelArray*)p)->count;

    // Bool_SArray
    internal static unsafe global::NativeBool* BoolSArrayCreate() => (global::NativeBool*)NewArray(sizeof(bool));
    internal static unsafe void BoolSArrayDestroy(global::NativeBool* a0) => FreeArray(a0);
    internal static unsafe void BoolSArrayPushBack(global::NativeBool* a0, bool a1) { *(bool*)Append(a0) = a1; }
    internal static unsafe bool* BoolSArrayAt(global::NativeBool* a0, ulong a1) => (bool*)ElemAt(a0, a1);
    internal static unsafe ulong BoolSArraySize(global::NativeBool* a0) => ArrCount(a0);
    internal static unsafe bool BoolSArrayEmpty(global::NativeBool* a0) => ArrCount(a0) == 0;
    internal static unsafe void BoolSArrayRemoveInd(global::NativeBool* a0, ulong a1) => RemoveAt(a0, a1);
    internal static unsafe void BoolSArrayClear(global::NativeBool* a0) { ((KernelArray*)a0)->count = 0; }

    // Double_SArray (nzh At, nzi Size, vvg Empty, vuk RemoveInd, vtq Clear)
    internal static unsafe global::Block40Record110* Double_SArrayCreate() => (global::Block40Record110*)NewArray(sizeof(double));
    internal static unsafe void Double_SArrayDestroy(global::Block40Record110* a0) => FreeArray(a0);
    internal static unsafe void Double_SArrayPushBack(global::Block40Record110* a0, double a1) { *(double*)Append(a0) = a1; }
    internal static unsafe double* nzh(global::Block40Record110* a0, ulong a1) => (double*)ElemAt(a0, a1);
    internal static unsafe global::BelneNor.SizeT nzi(global::Block40Record110* a0) => ArrCount(a0);
    internal static unsafe bool vvg(global::Block40Record110* a0) => ArrCount(a0) == 0;
    internal static unsafe void vuk(global::Block40Record110* a0, ulong a1) => RemoveAt(a0, a1);
    internal static unsafe void vtq(global::Block40Record110* a0) { ((KernelArray*)a0)->count = 0; }

    // MbCurveEdge_RPArray: an array of item pointers (mew At, met/nbi Size, nbh Empty, nhz detach, nia clear)
    internal static unsafe global::Block40Record16* MbCurveEdge_RPArrayCreate() => (global::Block40Record16*)NewArray((ulong)sizeof(void*));
    internal static unsafe void MbCurveEdge_RPArrayDestroy(global::Block40Record16* a0) => FreeArray(a0);
    internal static unsafe void MbCurveEdge_RPArrayPushBack(global::Block40Record16* a0, global::MbRefItem* a1) { *(void**)Append(a0) = a1; }
    internal static unsafe global::MbCurveEdge** mew(global::Block40Record16* a0, ulong a1) => (global::MbCurveEdge**)ElemAt(a0, a1);
    internal static unsafe global::BelneNor.SizeT met(global::Block40Record16* a0) => ArrCount(a0);
    internal static unsafe ulong nbi(global::Block40Record16* a0) => ArrCount(a0);
    internal static unsafe bool nbh(global::Block40Record16* a0) => ArrCount(a0) == 0;
    internal static unsafe void* nhz(global::Block40Record16* a0, ulong a1) { void* e = *(void**)ElemAt(a0, a1); RemoveAt(a0, a1); return e; }
    internal static unsafe void nia(global::Block40Record16* a0) { ((KernelArray*)a0)->count = 0; }

    // A new curve edge: a reference-counted item with no references yet.
    internal static unsafe global::MbRefItem* CreateCurveEdge(global::MbRefItem* a0, bool a1) => global::NativeMethods.NewRefItem();
}

public unsafe partial struct NativeMethods
{
    // The items this stand-in made, with their reference counts.
    private static readonly Dictionary<IntPtr, long> s_items = new Dictionary<IntPtr, long>();
    internal static int ItemsAllocated, ItemsFreed;

    internal static global::MbRefItem* NewRefItem()
    {
        var p = Marshal.AllocHGlobal(16);
        lock (s_items) { s_items.Add(p, 0); ItemsAllocated++; }
        return (global::MbRefItem*)p;
    }

    private static long Change(global::MbRefItem* a0, long by, bool free)
    {
        lock (s_items)
        {
            long n;
            // A release of an item that is no longer live is a second free: counted, nothing to free.
            if (!s_items.TryGetValue((IntPtr)a0, out n)) { if (free && a0 != null) ItemsFreed++; return 0; }
            s_items[(IntPtr)a0] = n += by;
            if (free && n <= 0) { s_items.Remove((IntPtr)a0); Marshal.FreeHGlobal((IntPtr)a0); ItemsFreed++; }
            return n;
        }
    }

    public static unsafe long RefItemAddRef(global::MbRefItem* a0) => Change(a0, 1, false);
    public static unsafe long RefItemDecRef(global::MbRefItem* a0) => Change(a0, -1, false);
    public static unsafe long RefItemRelease(global::MbRefItem* a0) => Change(a0, -1, true);
    public static unsafe long RefItemUseCount(global::MbRefItem* a0) => Change(a0, 0, false);
}
