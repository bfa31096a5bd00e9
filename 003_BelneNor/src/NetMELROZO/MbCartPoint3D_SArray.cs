#pragma warning disable 1591
namespace NetMELROZO
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;

  // Wrapper for 'sarr<> class of pimitive type T'
  // Serves as a const array of primitive types
  public sealed partial class MbCartPoint3D_SArray : IEnumerable<MbCartPoint3D>, IDisposable
  {
    /// <summary>
    /// Every member forwards this pointer to a native method, and none checks it for null.
    /// </summary>
    private unsafe NativeCartPoint3DArray* m_na;
    private bool m_pointerOwner;
    internal unsafe MbCartPoint3D_SArray(
      NativeCartPoint3DArray* src,
      [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      this.m_na = src;
      this.m_pointerOwner = pointerOwner;
    }

    internal unsafe NativeCartPoint3DArray* MbCartPoint3D_SArrayNPtr()
    {
      return this.m_na;
    }

    internal unsafe NativeCartPoint3DArray* MbCartPoint3D_SArrayNRef()
    {
      return this.m_na;
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public IEnumerator<MbCartPoint3D> GetEnumerator()
    {
      // Each call returns a new enumerator with its own index, so nested or parallel loops over
      // one array do not share position.
      return new Enumerator(this);
    }

    public MbCartPoint3D_SArray.Enumerator GetEnumeratorEx()
    {
      return new Enumerator(this);
    }

    internal System.Collections.IEnumerator __GetEnumerator()
    {
      return this.GetEnumerator();
    }

    /// <summary>
    /// The non-generic path goes through the generic GetEnumerator, so both give the same
    /// enumerator type.
    /// </summary>
    System.Collections.IEnumerator
    System.Collections.IEnumerable.GetEnumerator()
    {
      return (global::System.Collections.IEnumerator)this.__GetEnumerator();
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="MbCartPoint3D_SArray"/> is empty.
    /// </summary>
    public unsafe bool Empty
    {      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        var retVal = Import.mbCartPoint3D_SArrayNativeMethods.get_Empty(this.m_na);
        // KeepAlive keeps this wrapper reachable until the native call returns, so finalization
        // cannot release m_na during the call. The other members repeat this pattern.
        GC.KeepAlive(this);
        return retVal;
      }
    }
    /// <summary>
    /// Gets the size.
    /// </summary>
    public unsafe SizeT Size
    {
      get
      {
        var retVal = (SizeT)Import.mbCartPoint3D_SArrayNativeMethods.get_Size(this.m_na);
        GC.KeepAlive(this);
        return retVal;
      }
    }
    /// <summary>
    /// Sets the size of the arena, reserving memory for the specified number of elements in addition to those already present.
    /// If the value is less than the current capacity of the object, the method does nothing.
    /// Capacity of the object can be obtained using the Capacity method.
    /// </summary>
    public unsafe SizeT Reserve
    {
      set
      {
        var addSizeCasted = value;
        // Write-only property. The value is unwrapped and passed to the native reserve as is.
        Import.mbCartPoint3D_SArrayNativeMethods.Method_reserve(this.m_na, addSizeCasted.Value);
        GC.KeepAlive(this);
      }
    }
    /// <summary>
    /// Gets the capacity.
    /// </summary>
    public unsafe SizeT Capacity
    {
      get
      {
        var retVal = (SizeT)Import.mbCartPoint3D_SArrayNativeMethods.Method_capacity(this.m_na);
        GC.KeepAlive(this);
        return retVal;
      }
    }

    /// <summary>
    /// Reduces the unused memory held by the <see cref="MbCartPoint3D_SArray"/> object to a minimum, based on its <see cref="Size"/>.
    /// It asks the elements of the <see cref="MbCartPoint3D_SArray"/> object to free an unused memory.
    /// The actual Capacity remains unchanged.
    /// </summary>
    public unsafe void ShrinkToFit()
    {
      Import.mbCartPoint3D_SArrayNativeMethods.Method_shrinkToFit(this.m_na);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Clears the contents of <see cref="MbCartPoint3D_SArray"/> and deletes memory were allocated for containing.
    /// </summary>
    public unsafe void Clear()
    {
      Import.mbCartPoint3D_SArrayNativeMethods.Method_clear(this.m_na);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Adds an element to the end of the <see cref="MbCartPoint3D_SArray"/> object.
    /// </summary>
    /// <param name="v">The value to be added to the object end.</param>
    public unsafe void PushBack(MbCartPoint3D v)
    {
      var thisCasted = this.m_na;
      // A null v throws NullReferenceException here, before any native call is made.
      var valueCasted = v.NPtr;
      Import.mbCartPoint3D_SArrayNativeMethods.Method_pushBack(thisCasted, valueCasted);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Adds an element to the end of the <see cref="MbCartPoint3D_SArray"/> object.
    /// It does not have a negative impact to <see cref="PushBack"/>.
    /// </summary>
    /// <param name="v">The value to be added to the object end.</param>
    public void Add(MbCartPoint3D v)
    {
      // With Add and IEnumerable<T> in place, the array can be filled with a collection
      // initializer.
      this.PushBack(v);
    }

    /// <summary>
    /// Deletes an element from the end of the <see cref="MbCartPoint3D_SArray"/> object.
    /// </summary>
    public unsafe void PopBack()
    {
      Import.mbCartPoint3D_SArrayNativeMethods.Method_popBack(this.m_na);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Gets the upper bound initial value of the next object adding.
    /// The Upper value is equal to the actual upper bound of the <see cref="MbCartPoint3D_SArray"/> object.
    /// </summary>
    /// <returns>Upper bound initial value of the next object adding.</returns>
    public unsafe SizeT Upper()
    {
      var retVal = (SizeT)Import.mbCartPoint3D_SArrayNativeMethods.Method_upper(this.m_na);
      GC.KeepAlive(this);
      return retVal;
    }

    /// <summary>
    /// Gets or sets the new arena memory specified in the added number of elements. Increments of the upper bound are made using Delta.
    /// By default, the coefficient is Delta = 1.
    /// </summary>
    public unsafe ushort Delta
    {
      get
      {
        var retVal = Import.mbCartPoint3D_SArrayNativeMethods.get_Delta(this.m_na);
        GC.KeepAlive(this);
        return retVal;
      }
      set
      {
        Import.mbCartPoint3D_SArrayNativeMethods.set_Delta(this.m_na, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Inserts an element in index.
    /// </summary>
    /// <param name="index">The index of element: [0..Size).</param>
    /// <param name="v">The element to be inserted.</param>
    public unsafe void InsertInd(SizeT index, MbCartPoint3D v)
    {
      var thisCasted = this.m_na;
      var valueCasted = v.NPtr;
      var indexCasted = index;
      // The index is not range-checked in managed code.
      Import.mbCartPoint3D_SArrayNativeMethods.Method_insertInd(thisCasted, indexCasted.Value, valueCasted);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Removes an element in index.
    /// </summary>
    /// <param name="index">The index of element: [0..Size).</param>
    public unsafe void RemoveInd(SizeT index)
    {
      var indexCasted = index;
      Import.mbCartPoint3D_SArrayNativeMethods.Method_removeInd(this.m_na, indexCasted.Value);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Removes the elements from the range: [first_index..last_index).
    /// </summary>
    /// <param name="firstIndex">Index of the first element to remove; First_index: [0..size].</param>
    /// <param name="lastIndex">Index of the last element to remove; Last_index: [0..size].</param>
    public unsafe void RemoveInd(SizeT firstIndex, SizeT lastIndex)
    {
      var lastIndexCasted = lastIndex;
      var firstIndexCasted = firstIndex;
      // Half-open range, for example first 2 and last 5 removes elements 2, 3 and 4. The locals
      // are declared in reverse, but they reach native code as first, then last.
      Import.mbCartPoint3D_SArrayNativeMethods.Method_removeInd2(this.m_na, firstIndexCasted.Value, lastIndexCasted.Value);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Fills the subset of elements from index with zero values.
    /// </summary>
    /// <param name="fillCount">Count of elements to fill.</param>
    /// <param name="startIndex">Starting index. Number from 0 to Size.</param>
    /// <returns><see langword = "true"/>in the case of success, <see langword = "false"/>otherwise.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool FillZero(SizeT fillCount, SizeT startIndex)
    {
      var thisCasted = this.m_na;
      var startIndexCasted = startIndex;
      var fillCountCasted = fillCount;
      // The count comes before the start index in both the public and native calls, for example
      // FillZero(3, 4) zeroes elements 4, 5 and 6.
      var retVal = Import.mbCartPoint3D_SArrayNativeMethods.Method_fillZero(thisCasted, fillCountCasted.Value, startIndexCasted.Value);
      GC.KeepAlive(this);
      return retVal;
    }

    /// <summary>
    /// Implements a custom Dispose method. 
    /// </summary>
    [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      // The disposing flag is not consulted. Native state is released on every call.
      this.ReleaseNative();
    }

    /// <summary>
    /// Implements the Dispose method from IDisposable.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // The native side is already released, so the finalizer does not need to run.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// One MbCartPoint3D wrapper, m_item, is reused for every element. Current returns the same
    /// object each time and only repoints it. If references from a loop are stored, they all end up
    /// showing the last element read.
    /// </summary>
    public sealed class Enumerator : IEnumerator<MbCartPoint3D>
    {
      private MbCartPoint3D_SArray m_a;
      private MbCartPoint3D m_item;
      private bool m_resetState;
      private ulong m_index;
      internal unsafe Enumerator(
        MbCartPoint3D_SArray a)
      {
        this.m_a = a;
        // Starts as a non-owning wrapper around a null pointer. Current repoints it before it is
        // returned.
        this.m_item = new MbCartPoint3D(IntPtr.Zero, false);
        this.Reset();
      }

      /// <inheritdoc/>
      [return: MarshalAs(UnmanagedType.U1)]
      public bool MoveNext()
      {
        // After Reset, the first call stays on index 0 instead of incrementing. For Size 3, the
        // calls return true at 0, 1 and 2, then false. For an empty array, the first call returns
        // false.
        var size = this.m_a.Size;
        if (this.m_index >= size.Value)
        {
          return false;
        }

        if (this.m_resetState)
        {
          this.m_resetState = false;
        }
        else
        {
          this.m_index++;
        }

        // Size is read again after the move. If elements are removed during iteration, enumeration
        // ends instead of reading past the end.
        size = this.m_a.Size;
        return (this.m_index < size.Value);
      }

      /// <summary>
      /// Moves to the specified index.
      /// </summary>
      public void MoveTo(SizeT index)
      {
        // The index must be below Size. MoveTo clears the reset state, so after MoveTo(2) the next
        // MoveNext goes to 3.
        var size = this.m_a.Size;
        if (index.Value >= size.Value)
        {
          throw new IndexOutOfRangeException();
        }

        this.m_index = index.Value;
        this.m_resetState = false;
      }

      /// <inheritdoc/>
      public void Reset()
      {
        this.m_resetState = true;
        this.m_index = 0;
      }

      public unsafe MbCartPoint3D Current
      {
        get
        {
          var ret = this.m_item;
          // There is no bounds check here. The value is only valid after MoveNext has returned
          // true.
          var sarrayNRef = this.m_a.MbCartPoint3D_SArrayNRef();
          var retNptr =
            Import.mbCartPoint3D_SArrayNativeMethods.get_item(sarrayNRef, this.m_index);
          // Non-owning repoint: the array keeps the element, and this wrapper must never delete
          // it.
          ret.ReplaceNPtr(retNptr, false, false);
          GC.KeepAlive(this);
          return this.m_item;
        }
      }

      object System.Collections.IEnumerator.Current
      {
        get
        {
          return this.Current;
        }
      }

      /// <summary>
      /// Implements a custom Dispose method. 
      /// </summary>
      [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
      {
      }

      /// <summary>
      /// Implements the Dispose method from IDisposable.
      /// </summary>
      public void Dispose()
      {
        // The enumerator holds no native memory, so there is nothing to release.
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
  }
}
