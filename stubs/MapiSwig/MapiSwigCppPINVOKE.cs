// Stand-in for MapiSwigCppPINVOKE, the SWIG P/Invoke class of the native MapiSwigCpp library that
// 036's McIntArray and McIntToDoubleMap wrap. The native containers are kept here as managed
// objects behind handles: a growable int array and an ordered int -> double map.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SwigPelviraAPI
{
    internal static class MapiSwigCppPINVOKE
    {
        static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
        static long lastHandle;

        static IntPtr New(object o)
        {
            lock (objects)
            {
                var h = new IntPtr(++lastHandle);
                objects[h] = o;
                return h;
            }
        }

        static T Get<T>(HandleRef h) where T : class
        {
            lock (objects)
                return objects.TryGetValue(h.Handle, out var o) ? (T)o : null;
        }

        static void Delete(HandleRef h)
        {
            lock (objects)
                objects.Remove(h.Handle);
        }

        static List<int> A(HandleRef h) => Get<List<int>>(h);
        static SortedDictionary<int, double> M(HandleRef h) => Get<SortedDictionary<int, double>>(h);

        /// <summary>The exception a native call left behind, thrown by the wrapper after the call.</summary>
        internal static class SWIGPendingException
        {
            [ThreadStatic] static Exception pending;
            public static bool Pending => pending != null;
            /// <summary>
            /// Set overwrites any exception still pending. SWIG's generated class instead throws an
            /// ApplicationException when an earlier pending exception was never retrieved, and it
            /// counts pending exceptions under a lock.
            /// </summary>
            public static void Set(Exception e) => pending = e;
            public static Exception Retrieve()
            {
                Exception e = pending;
                pending = null;
                return e;
            }
        }

        static bool InRange(int index, int count, bool allowEnd = false)
        {
            if (index >= 0 && (index < count || (allowEnd && index == count)))
                return true;
            SWIGPendingException.Set(new ArgumentOutOfRangeException("index", "Index out of range"));
            return false;
        }

        static bool RangeOk(List<int> a, int index, int count)
        {
            if (index >= 0 && count >= 0 && index + count <= a.Count)
                return true;
            SWIGPendingException.Set(new ArgumentException("invalid range"));
            return false;
        }

        // McIntArray
        public static IntPtr new_McIntArray__SWIG_0() => New(new List<int>());
        public static IntPtr new_McIntArray__SWIG_1(HandleRef other) => New(new List<int>(A(other)));
        public static IntPtr new_McIntArray__SWIG_2(int capacity)
        {
            if (capacity < 0) { SWIGPendingException.Set(new ArgumentOutOfRangeException("capacity")); return IntPtr.Zero; }
            return New(new List<int>(capacity));
        }
        public static void delete_McIntArray(HandleRef h) => Delete(h);
        public static void McIntArray_Clear(HandleRef h) => A(h).Clear();
        public static int McIntArray_GetSize(HandleRef h) => A(h).Count;
        public static bool McIntArray_isEmpty(HandleRef h) => A(h).Count == 0;
        public static int McIntArray_physicalLength(HandleRef h) => A(h).Capacity;
        public static void McIntArray_reserve(HandleRef h, int size) { var a = A(h); if (size > a.Capacity) a.Capacity = size; }
        public static int McIntArray_getitemcopy(HandleRef h, int index) { var a = A(h); return InRange(index, a.Count) ? a[index] : 0; }
        public static int McIntArray_getitem(HandleRef h, int index) => McIntArray_getitemcopy(h, index);
        public static void McIntArray_setitem(HandleRef h, int index, int val) { var a = A(h); if (InRange(index, a.Count)) a[index] = val; }
        public static void McIntArray_Add(HandleRef h, int value) => A(h).Add(value);
        public static void McIntArray_AddRange(HandleRef h, HandleRef values) => A(h).AddRange(A(values).ToArray());
        public static IntPtr McIntArray_GetRange(HandleRef h, int index, int count)
        {
            var a = A(h);
            return RangeOk(a, index, count) ? New(a.GetRange(index, count)) : IntPtr.Zero;
        }
        public static void McIntArray_Insert(HandleRef h, int index, int x) { var a = A(h); if (InRange(index, a.Count, true)) a.Insert(index, x); }
        public static void McIntArray_InsertRange(HandleRef h, int index, HandleRef values)
        {
            var a = A(h);
            if (InRange(index, a.Count, true)) a.InsertRange(index, A(values).ToArray());
        }
        public static void McIntArray_RemoveAt(HandleRef h, int index) { var a = A(h); if (InRange(index, a.Count)) a.RemoveAt(index); }
        public static void McIntArray_RemoveRange(HandleRef h, int index, int count) { var a = A(h); if (RangeOk(a, index, count)) a.RemoveRange(index, count); }
        public static IntPtr McIntArray_Repeat(int value, int count)
        {
            if (count < 0) { SWIGPendingException.Set(new ArgumentOutOfRangeException("count")); return IntPtr.Zero; }
            var a = new List<int>(count);
            for (int i = 0; i < count; i++) a.Add(value);
            return New(a);
        }
        public static void McIntArray_Reverse__SWIG_0(HandleRef h) => A(h).Reverse();
        public static void McIntArray_Reverse__SWIG_1(HandleRef h, int index, int count) { var a = A(h); if (RangeOk(a, index, count)) a.Reverse(index, count); }
        public static void McIntArray_SetRange(HandleRef h, int index, HandleRef values)
        {
            var a = A(h);
            var v = A(values);
            if (!RangeOk(a, index, v.Count)) return;
            for (int i = 0; i < v.Count; i++) a[index + i] = v[i];
        }
        public static bool McIntArray_Contains(HandleRef h, int value) => A(h).Contains(value);
        public static int McIntArray_IndexOf(HandleRef h, int value) => A(h).IndexOf(value);
        public static int McIntArray_LastIndexOf(HandleRef h, int value) => A(h).LastIndexOf(value);
        public static bool McIntArray_Remove(HandleRef h, int value) => A(h).Remove(value);

        // McIntToDoubleMap
        public static IntPtr new_McIntToDoubleMap() => New(new SortedDictionary<int, double>());
        public static void delete_McIntToDoubleMap(HandleRef h) => Delete(h);
        public static bool McIntToDoubleMap_ContainsKey(HandleRef h, int key) => M(h).ContainsKey(key);
        public static void McIntToDoubleMap_Add(HandleRef h, int key, double value)
        {
            var m = M(h);
            if (m.ContainsKey(key)) SWIGPendingException.Set(new ArgumentException("key already exists"));
            else m[key] = value;
        }
        public static bool McIntToDoubleMap_Remove(HandleRef h, int key) => M(h).Remove(key);
        public static int McIntToDoubleMap_GetCount(HandleRef h) => M(h).Count;
        public static void McIntToDoubleMap_RemoveAll(HandleRef h) => M(h).Clear();
        public static double McIntToDoubleMap_getItem(HandleRef h, int key)
        {
            if (M(h).TryGetValue(key, out double v)) return v;
            SWIGPendingException.Set(new KeyNotFoundException("key not found"));
            return 0.0;
        }
        public static double McIntToDoubleMap_getItemCopy(HandleRef h, int key) => McIntToDoubleMap_getItem(h, key);
        public static void McIntToDoubleMap_setItem(HandleRef h, int key, double value) => M(h)[key] = value;

        /// <summary>Iteration position: 1-based index of the next key in key order, zero at the end.</summary>
        public static IntPtr McIntToDoubleMap_start_position(HandleRef h) => M(h).Count == 0 ? IntPtr.Zero : new IntPtr(1);
        public static int McIntToDoubleMap_get_next(HandleRef h, ref IntPtr pos)
        {
            var m = M(h);
            int i = (int)pos - 1;
            if (i < 0 || i >= m.Count) { SWIGPendingException.Set(new InvalidOperationException("bad position")); pos = IntPtr.Zero; return 0; }
            int key = 0, k = 0;
            foreach (int x in m.Keys) { if (k++ == i) { key = x; break; } }
            pos = i + 1 < m.Count ? new IntPtr(i + 2) : IntPtr.Zero;
            return key;
        }
    }
}
