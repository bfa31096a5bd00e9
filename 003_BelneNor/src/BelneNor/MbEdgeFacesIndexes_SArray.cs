#pragma warning disable 1591
namespace BelneNor
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;

  // Wrapper for 'sarr<> class of pimitive type T'
  // Serves as a const array of primitive types
  public sealed partial class MbEdgeFacesIndexes_SArray : IEnumerable<MbEdgeFacesIndexes>, IDisposable
  {
    /// <summary>
    /// Every member forwards this pointer to a native method, and none checks it for null.
    /// </summary>
    private unsafe NativeEdgeFacesIndexesArray* m_na;
    private bool m_pointerOwner;
    internal unsafe MbEdgeFacesIndexes_SArray(
      NativeEdgeFacesIndexesArray* src,
      [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      this.m_na = src;
      this.m_pointerOwner = pointerOwner;
    }

    internal unsafe NativeEdgeFacesIndexesArray* MbEdgeFacesIndexes_SArrayNPtr()
    {
      return this.m_na;
    }

    internal unsafe NativeEdgeFacesIndexesArray* MbEdgeFacesIndexes_SArrayNRef()
    {
      return this.m_na;
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public IEnumerator<MbEdgeFacesIndexes> GetEnumerator()
    {
      // Each call returns a separate enumerator with its own index and reset state.
      return new Enumerator(this);
    }

    public MbEdgeFacesIndexes_SArray.Enumerator GetEnumeratorEx()
    {
      return new Enumerator(this);
    }

    internal System.Collections.IEnumerator __GetEnumerator()
    {
      return this.GetEnumerator();
    }

    /// <summary>
    /// Routes through the generic GetEnumerator, so foreach over the non-generic interface behaves
    /// the same.
    /// </summary>
    System.Collections.IEnumerator
    System.Collections.IEnumerable.GetEnumerator()
    {
      return (global::System.Collections.IEnumerator)this.__GetEnumerator();
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="MbEdgeFacesIndexes_SArray"/> is empty.
    /// </summary>
    public unsafe bool Empty
    {      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        var retVal = Import.mbEdgeFacesIndexes_SArrayNativeMethods.get_Empty(this.m_na);
        // Holds this wrapper alive until the native call returns, so finalization cannot free m_na
        // during the call. Every member below does the same.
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
        var retVal = (SizeT)Import.mbEdgeFacesIndexes_SArrayNativeMethods.get_Size(this.m_na);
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
        // Write-only property. The value goes to the native reserve unchanged.
        Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_reserve(this.m_na, addSizeCasted.Value);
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
        var retVal = (SizeT)Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_capacity(this.m_na);
        GC.KeepAlive(this);
        return retVal;
      }
    }

    /// <summary>
    /// Reduces the unused memory held by the <see cref="MbEdgeFacesIndexes_SArray"/> object to a minimum, based on its <see cref="Size"/>.
    /// It asks the elements of the <see cref="MbEdgeFacesIndexes_SArray"/> object to free an unused memory.
    /// The actual Capacity remains unchanged.
    /// </summary>
    public unsafe void ShrinkToFit()
    {
      Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_shrinkToFit(this.m_na);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Clears the contents of <see cref="MbEdgeFacesIndexes_SArray"/> and deletes memory were allocated for containing.
    /// </summary>
    public unsafe void Clear()
    {
      Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_clear(this.m_na);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Adds an element to the end of the <see cref="MbEdgeFacesIndexes_SArray"/> object.
    /// </summary>
    /// <param name="v">The value to be added to the object end.</param>
    public unsafe void PushBack(MbEdgeFacesIndexes v)
    {
      var thisCasted = this.m_na;
      // A null v fails with NullReferenceException on NPtr, before the native array is touched.
      var valueCasted = v.NPtr;
      Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_pushBack(thisCasted, valueCasted);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Adds an element to the end of the <see cref="MbEdgeFacesIndexes_SArray"/> object.
    /// It does not have a negative impact to <see cref="PushBack"/>.
    /// </summary>
    /// <param name="v">The value to be added to the object end.</param>
    public void Add(MbEdgeFacesIndexes v)
    {
      // Together with IEnumerable<T>, this Add makes collection-initializer syntax available.
      this.PushBack(v);
    }

    /// <summary>
    /// Deletes an element from the end of the <see cref="MbEdgeFacesIndexes_SArray"/> object.
    /// </summary>
    public unsafe void PopBack()
    {
      Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_popBack(this.m_na);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Gets the upper bound initial value of the next object adding.
    /// The Upper value is equal to the actual upper bound of the <see cref="MbEdgeFacesIndexes_SArray"/> object.
    /// </summary>
    /// <returns>Upper bound initial value of the next object adding.</returns>
    public unsafe SizeT Upper()
    {
      var retVal = (SizeT)Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_upper(this.m_na);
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
        var retVal = Import.mbEdgeFacesIndexes_SArrayNativeMethods.get_Delta(this.m_na);
        GC.KeepAlive(this);
        return retVal;
      }
      set
      {
        Import.mbEdgeFacesIndexes_SArrayNativeMethods.set_Delta(this.m_na, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Inserts an element in index.
    /// </summary>
    /// <param name="index">The index of element: [0..Size).</param>
    /// <param name="v">The element to be inserted.</param>
    public unsafe void InsertInd(SizeT index, MbEdgeFacesIndexes v)
    {
      var thisCasted = this.m_na;
      var valueCasted = v.NPtr;
      var indexCasted = index;
      // There is no managed range check on the index.
      Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_insertInd(thisCasted, indexCasted.Value, valueCasted);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Removes an element in index.
    /// </summary>
    /// <param name="index">The index of element: [0..Size).</param>
    public unsafe void RemoveInd(SizeT index)
    {
      var indexCasted = index;
      Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_removeInd(this.m_na, indexCasted.Value);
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
      // Removes the half-open range [first, last). For example, first 1 and last 4 removes three
      // elements, 1, 2 and 3. Equal indices remove nothing.
      Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_removeInd2(this.m_na, firstIndexCasted.Value, lastIndexCasted.Value);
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
      // The count is passed before the start, matching the public parameter order. For example,
      // FillZero(2, 0) zeroes elements 0 and 1.
      var retVal = Import.mbEdgeFacesIndexes_SArrayNativeMethods.Method_fillZero(thisCasted, fillCountCasted.Value, startIndexCasted.Value);
      GC.KeepAlive(this);
      return retVal;
    }

    /// <summary>
    /// Implements a custom Dispose method. 
    /// </summary>
    [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      // Releases native state on every call, whatever the disposing argument.
      this.ReleaseNative();
    }

    /// <summary>
    /// Implements the Dispose method from IDisposable.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // Nothing is left for a finalizer after the native state has been released.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Current hands back one shared MbEdgeFacesIndexes, m_item, each time repointed at the current
    /// element. Anything kept past the next MoveNext shows a later element.
    /// </summary>
    public sealed class Enumerator : IEnumerator<MbEdgeFacesIndexes>
    {
      private MbEdgeFacesIndexes_SArray m_a;
      private MbEdgeFacesIndexes m_item;
      private bool m_resetState;
      private ulong m_index;
      internal unsafe Enumerator(
        MbEdgeFacesIndexes_SArray a)
      {
        this.m_a = a;
        // A non-owning wrapper over a null pointer until Current first repoints it.
        this.m_item = new MbEdgeFacesIndexes(IntPtr.Zero, false);
        this.Reset();
      }

      /// <inheritdoc/>
      [return: MarshalAs(UnmanagedType.U1)]
      public bool MoveNext()
      {
        // The first call after Reset keeps index 0. Each later call increments it. For Size 2 the
        // results are true, true, false. An empty array returns false at once.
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

        // Re-reading Size lets enumeration stop cleanly if the array shrank while iterating.
        size = this.m_a.Size;
        return (this.m_index < size.Value);
      }

      /// <summary>
      /// Moves to the specified index.
      /// </summary>
      public void MoveTo(SizeT index)
      {
        // Throws for any index at or past Size. Clearing the reset state makes the next MoveNext
        // step to index + 1.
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

      public unsafe MbEdgeFacesIndexes Current
      {
        get
        {
          var ret = this.m_item;
          // Reads the element at m_index without a bounds check. This is only meaningful after a
          // MoveNext that returned true.
          var sarrayNRef = this.m_a.MbEdgeFacesIndexes_SArrayNRef();
          var retNptr =
            Import.mbEdgeFacesIndexes_SArrayNativeMethods.get_item(sarrayNRef, this.m_index);
          // Repoints without taking ownership, because the array still holds the element.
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
        // There is no native memory to free.
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
  }
}
