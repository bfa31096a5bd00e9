/*
 * Converts values between this program's managed types and the native structures behind them. It
 * maps status codes to and from hresult, vectors and points to and from their native forms, and
 * packed color integers to and from System.Drawing.Color. It also turns native string and geometry
 * arrays into managed lists and copies managed collections into native typed arrays. The
 * pointer-based helpers only read or write memory the caller supplies and free none of it. Each
 * Copy method first resizes the target to the collection's count, then writes the enumerated
 * values in order from index 0.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Bim;
using _g = System.Int32;

public static class BimCvt
{
    /// <summary>
    /// Returns the enum's underlying integer unchanged.
    /// </summary>
    public static _g  convert(hresult hr) { return (_g)hr; }
    /// <summary>
    /// Maps an integer status back to hresult. A value equal to a listed member comes back as that
    /// member. Any other negative value becomes e_Fail, and any other zero or positive value
    /// becomes s_Error.
    /// </summary>
    public static hresult convert(_g hr)
    {
        switch (hr)
        {
          case (_g)hresult.s_NoTransfotm:      return hresult.s_NoTransfotm;
          case (_g)hresult.s_ExplodeAgain:     return hresult.s_ExplodeAgain;
          case (_g)hresult.s_GoAnotherWay:     return hresult.s_GoAnotherWay;
          case (_g)hresult.s_DrawBody:         return hresult.s_DrawBody;
          case (_g)hresult.s_GoBack:           return hresult.s_GoBack;
          case (_g)hresult.s_DisableEdit:      return hresult.s_DisableEdit;
          case (_g)hresult.s_Ok:               return hresult.s_Ok;
          case (_g)hresult.s_False:            return hresult.s_False;
          case (_g)hresult.s_NeedUpdateParent: return hresult.s_NeedUpdateParent;
          case (_g)hresult.s_ChildUpdated:     return hresult.s_ChildUpdated;
          case (_g)hresult.s_Cancel:           return hresult.s_Cancel;
          case (_g)hresult.s_Command:          return hresult.s_Command;
          case (_g)hresult.s_DimValueSet:      return hresult.s_DimValueSet;
          case (_g)hresult.s_RequeryPropsList: return hresult.s_RequeryPropsList;
          case (_g)hresult.e_Abort:            return hresult.e_Abort;
          case (_g)hresult.e_AccessDenied:     return hresult.e_AccessDenied;
          case (_g)hresult.e_BadIndex:         return hresult.e_BadIndex;
          case (_g)hresult.e_InvalidArg:       return hresult.e_InvalidArg;
          case (_g)hresult.e_NotImplemented:   return hresult.e_NotImplemented;
          case (_g)hresult.e_Pending:          return hresult.e_Pending;
          case (_g)hresult.e_Unexpected:       return hresult.e_Unexpected;
          case (_g)hresult.e_MakeMeProxy:      return hresult.e_MakeMeProxy;
          default: break;
        }
        // For an unlisted code, only its sign survives this fallback.
        return hr < 0 ? hresult.e_Fail : hresult.s_Error;
    }

    /// <summary>
    /// Fills the caller's native vector from the managed X, Y and Z and returns the same pointer,
    /// so the call can be nested inside a native argument list.
    /// </summary>
    public static unsafe McGeVector3d *convert(McGeVector3d *a, Pelvira.Geometry.Vector3d vec)
    {
        a->Set(vec.X, vec.Y, vec.Z);
        return a;
    }

    public static unsafe Pelvira.Geometry.Vector3d convert(McGeVector3d *vec)
    {
        return new Pelvira.Geometry.Vector3d(vec);
    }

    /// <summary>
    /// This convert, ToManagedPoint and ToPoint3d all do the same thing: each builds a managed
    /// Point3d from the native point through its constructor.
    /// </summary>
    public static unsafe Pelvira.Geometry.Point3d convert(McGePoint3d *pnt)
    {
        return new Pelvira.Geometry.Point3d(pnt);
    }

    
    public static unsafe Pelvira.Geometry.Point3d ToManagedPoint(McGePoint3d *pnt)
    {
      return new Pelvira.Geometry.Point3d(pnt);
    }
    
    
    public static unsafe Pelvira.Geometry.Point3d ToPoint3d(McGePoint3d *v)
    {
      return new Pelvira.Geometry.Point3d(v);
    }
    
    
    public static unsafe Pelvira.Geometry.Vector3d ToVector3d(McGeVector3d *v)
    {
      return new Pelvira.Geometry.Vector3d(v);
    }
    
    
    /// <summary>
    /// Like the vector version, this copies the managed value into the caller-owned native struct
    /// and returns that pointer.
    /// </summary>
    public static unsafe McGePoint3d *ToNativePoint(McGePoint3d *a, Point3d v)
    {
        a->Set(v.op_Implicit());
        return a;
    }

    
    public static unsafe McGeVector3d *ToNativeVector(McGeVector3d *a, Pelvira.Geometry.Vector3d v)
    {
        a->Set(v.op_Implicit());
        return a;
    }

    //  -- Полезные методы для преобразования типов данных между управляемой
    // -- и неуправляемой технологиями --
    public static System.Drawing.Color convert(uint clr)
    {
      // Unpacks a color integer laid out with red in the lowest byte, green in the next and blue
      // in the third. Five exact values with zero color bytes and a nonzero top byte instead
      // become black with alpha 255, 254, 253, 252 or 250, mirroring the reverse conversion below.
      if (clr == 4278190080U)
        return System.Drawing.Color.FromArgb(byte.MaxValue, 0, 0, 0);
      if (clr == 4261412864U)
        return System.Drawing.Color.FromArgb(byte.MaxValue - 1, 0, 0, 0);
      if (clr == 4244635648U)
        return System.Drawing.Color.FromArgb(byte.MaxValue - 2, 0, 0, 0);
      if (clr == 4227858432U)
        return System.Drawing.Color.FromArgb(byte.MaxValue - 3, 0, 0, 0);
      // Every other value drops its top byte and becomes an opaque color. For example, 0x001E140A
      // gives R 10, G 20, B 30 and alpha 255. The value 0 gives opaque black, which converts back
      // to 4278190080 rather than 0.
      return clr == 4194304000U ? System.Drawing.Color.FromArgb(byte.MaxValue - 5, 0, 0, 0) : System.Drawing.Color.FromArgb((byte) clr, (byte) ((uint) (ushort) clr >> 8), (byte) (clr >> 16));
    }
    
    
    public static uint convert(System.Drawing.Color color)
    {
      // Packs R, G and B into the low three bytes and drops the alpha. For example,
      // Color.FromArgb(10, 20, 30) gives 30 << 16 | 20 << 8 | 10 = 1971210.
      int greenBits = (int) color.G << 8;
      uint rgb = (uint) ((int) color.B << 16 | greenBits) | (uint) color.R;
      // Only pure black keeps information from its alpha. An alpha of 255, 254, 253, 252 or 250 is
      // shifted into the top byte, so 254 << 24 as an int is -33554432 and returns 4261412864.
      // Black with any other alpha, including fully transparent, returns 0.
      if (rgb == 0U)
      {
        int alphaBits = (int) color.A << 24;
        if (alphaBits == -16777216)
          return 4278190080U;
        if (alphaBits == -33554432)
          return 4261412864U;
        if (alphaBits == -50331648)
          return 4244635648U;
        if (alphaBits == -67108864)
          return 4227858432U;
        if (alphaBits == -100663296)
          return 4194304000U;
      }
      return rgb;
    }

    
    /// <summary>
    /// Reads the count once and preallocates the list to it, then converts each element's c_str
    /// buffer to a managed string in order. An empty native array gives an empty list.
    /// </summary>
    public static unsafe List<string> convert(StringArray *arr)
    {
      int count = arr->Count();
      List<string> list1 = new List<string>(count);
      int index1 = 0;
      while (index1 < count)
      {
        List<string> list2 = list1;
        string text = BimCvt.convert(arr->At(index1)->c_str());
        list2.Add(text);
        ++index1;
      }
      return list1;
    }
    
    
    
    /// <summary>
    /// The string(char*) constructor copies UTF-16 characters up to the first null character, so
    /// the buffer must be terminated. The native memory stays with the caller.
    /// </summary>
    public static unsafe string convert(char *st)
    {
      return new string(st);
    }
    
    
    
    
    /// <summary>
    /// Unlike the string version, this loop re-reads Count on every pass. Each element is wrapped
    /// through the EntityGeometry constructor by way of the single-element overload below.
    /// </summary>
    public static unsafe List<Pelvira.Geometry.EntityGeometry> ToEntityGeometry(EntityGeometryArray *arr)
    {
      List<Pelvira.Geometry.EntityGeometry> list1 = new List<Pelvira.Geometry.EntityGeometry>(arr->Count());
      int index1 = 0;
      while (index1 < arr->Count())
      {
        List<Pelvira.Geometry.EntityGeometry> list2 = list1;
        Pelvira.Geometry.EntityGeometry entityGeometry1 = BimCvt.ToEntityGeometry(arr->At(index1));
        list2.Add(entityGeometry1);
        ++index1;
      }
      return list1;
    }
    
    
    /// <summary>
    /// Follows the same pattern for polylines, producing one Polyline3d per native element in index
    /// order.
    /// </summary>
    public static unsafe List<Pelvira.Geometry.Polyline3d> ToPolyline3d(Pline3dArray *arr)
    {
      List<Pelvira.Geometry.Polyline3d> list1 = new List<Pelvira.Geometry.Polyline3d>(arr->Count());
      int index1 = 0;
      while (index1 < arr->Count())
      {
        List<Pelvira.Geometry.Polyline3d> list2 = list1;
        Pelvira.Geometry.Polyline3d polyline3d = BimCvt.ToPolyline3d(arr->At(index1));
        list2.Add(polyline3d);
        ++index1;
      }
      return list1;
    }
    
    
    
    
    public static unsafe Pelvira.Geometry.EntityGeometry ToEntityGeometry(McsEntityGeometry *v)
    {
      return new Pelvira.Geometry.EntityGeometry(v);
    }
    
    
    public static unsafe Pelvira.Geometry.Polyline3d ToPolyline3d(mcsPline3d *v)
    {
      return new Pelvira.Geometry.Polyline3d(v);
    }

    
    /// <summary>
    /// A null collection returns without touching arr, so whatever arr held stays. Each float is
    /// widened to double, which is exact.
    /// </summary>
    public static unsafe void CopyFloats(DoubleArray *arr, ICollection<float> collection)
    {
      if (collection == null)
        return;
      arr->Resize(collection.Count, -1);
      int index = 0;
      using (IEnumerator<float> enumerator = collection.GetEnumerator())
      {
        // The do-while runs only after a first successful MoveNext, so an empty collection leaves
        // arr resized to length 0 and writes nothing.
        if (enumerator.MoveNext())
        {
          do
          {
            *arr->At(index) = (double) enumerator.Current;
            ++index;
          }
          while (enumerator.MoveNext());
        }
      }
    }
    
    
    public static unsafe void CopyInts(IntArray *arr, ICollection<int> collection)
    {
      if (collection == null)
        return;
      arr->Resize(collection.Count, -1);
      int index = 0;
      using (IEnumerator<int> enumerator = collection.GetEnumerator())
      {
        if (enumerator.MoveNext())
        {
          do
          {
            *arr->At(index) = enumerator.Current;
            ++index;
          }
          while (enumerator.MoveNext());
        }
      }
    }
    
    
    /// <summary>
    /// The sbyte, short and ushort versions (this one, CopyShorts and CopyUShorts) widen into int
    /// without loss, and negative sbyte and short values keep their sign.
    /// </summary>
    public static unsafe void CopySBytes(IntArray* arr, ICollection<sbyte> collection)
    {
      if (collection == null)
        return;
      arr->Resize(collection.Count, -1);
      int local = 0;
      using (IEnumerator<sbyte> enumerator = collection.GetEnumerator())
      {
        if (enumerator.MoveNext())
        {
          do
          {
            *arr->At(local) = enumerator.Current;
            ++local;
          }
          while (enumerator.MoveNext());
        }
      }
    }
    
    
    public static unsafe void CopyDoubles(DoubleArray* arr, ICollection<double> collection)
    {
      if (collection == null)
        return;
      arr->Resize(collection.Count, -1);
      int index = 0;
      using (IEnumerator<double> enumerator = collection.GetEnumerator())
      {
        if (enumerator.MoveNext())
        {
          do
          {
            *arr->At(index) = enumerator.Current;
            ++index;
          }
          while (enumerator.MoveNext());
        }
      }
    }
    
    
    public static unsafe void CopyBytes(ByteArray *arr, ICollection<byte> collection)
    {
      if (collection == null)
        return;
      arr->Resize(collection.Count, -1);
      int index = 0;
      using (IEnumerator<byte> enumerator = collection.GetEnumerator())
      {
        if (enumerator.MoveNext())
        {
          do
          {
            *arr->At(index) = enumerator.Current;
            ++index;
          }
          while (enumerator.MoveNext());
        }
      }
    }
    
    
    public static unsafe void CopyLongs(Int64Array *arr, ICollection<long> collection)
    {
      if (collection == null)
        return;
      arr->Resize(collection.Count, -1);
      int index = 0;
      using (IEnumerator<long> enumerator = collection.GetEnumerator())
      {
        if (enumerator.MoveNext())
        {
          do
          {
            *arr->At(index) = enumerator.Current;
            ++index;
          }
          while (enumerator.MoveNext());
        }
      }
    }
    
    
    public static unsafe void CopyBools(IntArray *arr, ICollection<bool> collection)
    {
      if (collection == null)
        return;
      arr->Resize(collection.Count, -1);
      int index = 0;
      using (IEnumerator<bool> enumerator = collection.GetEnumerator())
      {
        if (enumerator.MoveNext())
        {
          // Stores true as 1 and false as 0 in the int array.
          do
          {
            *arr->At(index) = enumerator.Current ? 1 : 0;
            ++index;
          }
          while (enumerator.MoveNext());
        }
      }
    }

    
    public static unsafe void CopyULongs(Int64Array *arr, ICollection<ulong> collection)
    {
        if (collection == null)
            return;
        arr->Resize(collection.Count, -1);
        int index = 0;
        using (IEnumerator<ulong> enumerator = collection.GetEnumerator())
        {
            if (enumerator.MoveNext())
            {
                // Each ulong is cast to long, which keeps the bit pattern in an unchecked context,
                // so ulong.MaxValue is stored as -1.
                do
                {
                    *arr->At(index) = (long)enumerator.Current;
                    ++index;
                }
                while (enumerator.MoveNext());
            }
        }
    }
    
    
    public static unsafe void CopyShorts(IntArray *arr, ICollection<short> collection)
    {
      if (collection == null)
        return;
      arr->Resize(collection.Count, -1);
      int local = 0;
      using (IEnumerator<short> enumerator = collection.GetEnumerator())
      {
        if (enumerator.MoveNext())
        {
          do
          {
            *arr->At(local) = enumerator.Current;
            ++local;
          }
          while (enumerator.MoveNext());
        }
      }
    }
    
    
    public static unsafe void CopyUShorts(IntArray *arr, ICollection<ushort> collection)
    {
      if (collection == null)
        return;
      arr->Resize(collection.Count, -1);
      int local = 0;
      using (IEnumerator<ushort> enumerator = collection.GetEnumerator())
      {
        if (enumerator.MoveNext())
        {
          do
          {
            *arr->At(local) = enumerator.Current;
            ++local;
          }
          while (enumerator.MoveNext());
        }
      }
    }
    
    
    public static unsafe void CopyUInts(IntArray *arr, ICollection<uint> collection)
    {
      if (collection == null)
        return;
      arr->Resize(collection.Count, -1);
      int local = 0;
      using (IEnumerator<uint> enumerator = collection.GetEnumerator())
      {
        if (enumerator.MoveNext())
        {
          // Each uint is cast to int the same way, so 4294967295 is stored as -1, while values up
          // to int.MaxValue keep their value.
          do
          {
            *arr->At(local) = (int)enumerator.Current;
            ++local;
          }
          while (enumerator.MoveNext());
        }
      }
    }
    
    
    /// <summary>
    /// Returns its argument unchanged, and CopyIndices routes each index through it.
    /// </summary>
    public static int PassThrough(int v)
    {
      return v;
    }
    
    
    /// <summary>
    /// Unlike the Copy methods, a null collection here resizes arr to 0 instead of leaving it as it
    /// was.
    /// </summary>
    public static unsafe void CopyIndices(IntArray *arr, ICollection<int> pValues)
    {
      if (pValues == null)
      {
        arr->Resize(0L, -1);
      }
      else
      {
        arr->Resize(pValues.Count, -1);
        int index = 0;
        using (IEnumerator<int> enumerator = pValues.GetEnumerator())
        {
          if (enumerator.MoveNext())
          {
            do
            {
              // The index is read before it is incremented, so values land at 0, 1, 2 and so on,
              // as in the other Copy loops.
              int index1 = index;
              ++index;
              *arr->At(index1) = BimCvt.PassThrough(enumerator.Current);
            }
            while (enumerator.MoveNext());
          }
        }
      }
    }
}
