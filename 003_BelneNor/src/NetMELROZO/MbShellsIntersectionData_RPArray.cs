#pragma warning disable 1591
namespace NetMELROZO
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;

  // Wrapper for 'rparr<*T> class of pimitive type T'
  // Serves as an array of pointers to wrapped objects
  public sealed partial class MbShellsIntersectionData_RPArray : IEnumerable<MbShellsIntersectionData>, IDisposable
  {
    private unsafe NativeShellsIntersectionArray* m_na;
    private bool m_pointerOwner;
    /// <summary>
    /// Maps each element's native address to its managed wrapper. The indexer therefore returns the
    /// same wrapper for the same element, and wrappers handed to Add or Insert stay reachable while
    /// listed.
    /// </summary>
    private readonly TelvoVel.WrapperCache m_holdWrappers;
    internal unsafe MbShellsIntersectionData_RPArray(
      NativeShellsIntersectionArray* src,
      [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      this.m_na = src;
      this.m_pointerOwner = pointerOwner;
      this.m_holdWrappers = new TelvoVel.WrapperCache();
    }

    internal unsafe NativeShellsIntersectionArray* MbShellsIntersectionData_RPArrayNPtr()
    {
      return this.m_na;
    }

    internal unsafe NativeShellsIntersectionArray* MbShellsIntersectionData_RPArrayNRef()
    {
      return this.m_na;
    }

    /// <summary>
    /// AdjustHoldWrappers runs first. Then, only if requested, every element not yet cached gets a
    /// wrapper.
    /// </summary>
    internal unsafe void Update([MarshalAs(UnmanagedType.U1)] bool needWrapElems)
    {
      this.AdjustHoldWrappers();
      if (needWrapElems)
      {
        var i = (ulong)0;
        // The guard before the do-while keeps an empty array from running any pass. The count is
        // queried again after each element.
        if (i < Import.mbShellsIntersectionData_RPArrayNativeMethods.Method_count(this.m_na))
        {
          do
          {
            var v = new IntPtr(*Import.mbShellsIntersectionData_RPArrayNativeMethods.get_item(this.m_na, i));
            // Keyed by element address, not by index. An address listed twice gets one wrapper.
            if (!this.m_holdWrappers.ContainsKey(v))
            {
              var tmpHolderWrapper = new global::NetMELROZO.MbShellsIntersectionData(new IntPtr(*Import.mbShellsIntersectionData_RPArrayNativeMethods.get_item(this.m_na, i)), true);
              var k = new IntPtr(*Import.mbShellsIntersectionData_RPArrayNativeMethods.get_item(this.m_na, i));
              this.m_holdWrappers.Add(k, tmpHolderWrapper);
            }

            i++;
          }
          while (i < Import.mbShellsIntersectionData_RPArrayNativeMethods.Method_count(this.m_na));
        }
      }

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public IEnumerator<MbShellsIntersectionData> GetEnumerator()
    {
      return new Enumerator(this);
    }

    internal System.Collections.IEnumerator __GetEnumerator()
    {
      return this.GetEnumerator();
    }

    System.Collections.IEnumerator
    System.Collections.IEnumerable.GetEnumerator()
    {
      return (global::System.Collections.IEnumerator)this.__GetEnumerator();
    }

    /// <summary>
    /// Gets or sets the new arena memory specified in the added number of elements. Increments of the upper bound are made using Delta.
    /// By default, the coefficient is Delta = 1.
    /// </summary>
    public unsafe ushort Delta
    {
      get
      {
        var retVal = Import.mbShellsIntersectionData_RPArrayNativeMethods.get_Delta(this.m_na);
        GC.KeepAlive(this);
        return retVal;
      }
      set
      {
        Import.mbShellsIntersectionData_RPArrayNativeMethods.set_Delta(this.m_na, value);
        GC.KeepAlive(this);
      }
    }
    /// <summary>
    /// Gets the upper bound initial value of the next object adding.
    /// The Upper value is equal to the actual upper bound of the <see cref="MbShellsIntersectionData_RPArray"/> object.
    /// </summary>
    /// <returns>Upper bound initial value of the next object adding.</returns>
    public unsafe SizeT Upper
    {
      get
      {
        var retVal = (SizeT)Import.mbShellsIntersectionData_RPArrayNativeMethods.Method_upper(this.m_na);
        GC.KeepAlive(this);
        return retVal;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="MbShellsIntersectionData_RPArray"/> is empty.
    /// </summary>
    public unsafe bool Empty
    {      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        var retVal = Import.mbShellsIntersectionData_RPArrayNativeMethods.get_Empty(this.m_na);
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
        var retVal = (SizeT)Import.mbShellsIntersectionData_RPArrayNativeMethods.get_Size(this.m_na);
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
        Import.mbShellsIntersectionData_RPArrayNativeMethods.Method_reserve(this.m_na, addSizeCasted.Value);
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
        var retVal = (SizeT)Import.mbShellsIntersectionData_RPArrayNativeMethods.Method_capacity(this.m_na);
        GC.KeepAlive(this);
        return retVal;
      }
    }
    /// <summary>
    /// Returns the cached wrapper when the address is known. Otherwise it creates a wrapper, caches
    /// it and returns it. Repeated this[i] calls return the same object while that element stays at
    /// i. The index is not range-checked.
    /// </summary>
    public unsafe MbShellsIntersectionData this[SizeT i]
    {
      get
      {
        var thisCasted = this.m_na;
        var indexCasted = i;
        var tmpPtr = *Import.mbShellsIntersectionData_RPArrayNativeMethods.get_item(thisCasted, indexCasted.Value);
        var k = new IntPtr(tmpPtr);
        MbShellsIntersectionData holderWrapper;
        if (this.m_holdWrappers.ContainsKey(k))
        {
          holderWrapper = this.m_holdWrappers[k];
        }
        else
        {
          var wrapped = *Import.mbShellsIntersectionData_RPArrayNativeMethods.get_item(this.m_na, i.Value);
          holderWrapper = new NetMELROZO.MbShellsIntersectionData(new IntPtr(wrapped), false);
          this.m_holdWrappers.Add(k, holderWrapper);
        }

        GC.KeepAlive(this);
        return holderWrapper;
      }
    }
    /// <summary>
    /// Adds an element to the end of the <see cref="MbShellsIntersectionData_RPArray"/> object.
    /// </summary>
    /// <param name="obj">The value to be added to the object end.</param>
    public unsafe void Add(MbShellsIntersectionData obj)
    {
      var thisCasted = this.m_na;
      var valueCasted = obj.NPtr;
      Import.mbShellsIntersectionData_RPArrayNativeMethods.Method_pushBack(thisCasted, valueCasted);
      var k = new IntPtr(obj.NPtr);
      // The element is pushed natively first, then its wrapper is cached under the same address,
      // which holds it alive while the array lists it.
      this.m_holdWrappers.Add(k, obj);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Adds an element to the end of the <see cref="MbShellsIntersectionData_RPArray"/> object.
    /// It does not have a negative impact to <see cref="Add"/>.
    /// </summary>
    /// <param name="obj">The value to be added to the object end.</param>
    public void PushBack(MbShellsIntersectionData obj)
    {
      this.Add(obj);
    }

    /// <summary>
    /// Implements the method for inserting defined object to different index in collection.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="obj">The wrapped object.</param>
    /// <returns><see langword = "true"/>in the case of success, <see langword = "false"/>otherwise.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool Insert(SizeT index, MbShellsIntersectionData obj)
    {
      var k = new IntPtr(obj.NPtr);
      this.m_holdWrappers.Add(k, obj);
      var thisCasted = this.m_na;
      var valueCasted = obj.NPtr;
      var indexCasted = index;
      // Returns the native insert result. The index is not range-checked here.
      var retVal = Import.mbShellsIntersectionData_RPArrayNativeMethods.Method_insertInd(thisCasted, indexCasted.Value, valueCasted);
      GC.KeepAlive(this);
      return retVal;
    }

    /// <summary>
    /// Fully clears the collection, clears the map of stored wrappers.
    /// </summary>
    public unsafe void DetachAll()
    {
      // The native list is cleared first, then every cached wrapper is dropped from the map.
      Import.mbShellsIntersectionData_RPArrayNativeMethods.Method_clear(this.m_na);
      this.m_holdWrappers.DetachAll();
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Removes an element in index.
    /// </summary>
    /// <param name="index">The index of element: [0..Size).</param>
    public unsafe void RemoveInd(SizeT index)
    {
      // The native detach must come first, because it removes the slot and returns the element's
      // address. That address is the key dropped from the cache.
      var trackerK = new IntPtr((void*)Import.mbShellsIntersectionData_RPArrayNativeMethods.Method_detachInd(this.m_na, index.Value));
      this.m_holdWrappers.Detach(trackerK);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Reduces the unused memory held by the <see cref="MbShellsIntersectionData_RPArray"/> object to a minimum, based on its <see cref="Size"/>.
    /// It asks the elements of the <see cref="MbShellsIntersectionData_RPArray"/> object to free an unused memory.
    /// The actual Capacity remains unchanged.
    /// </summary>
    public unsafe void Adjust()
    {
      // After shrinking, the cache is adjusted to the array's new contents.
      Import.mbShellsIntersectionData_RPArrayNativeMethods.Method_shrinkToFit(this.m_na);
      this.AdjustHoldWrappers();
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Implements a custom Dispose method. 
    /// </summary>
    [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      this.ReleaseNative();
    }

    /// <summary>
    /// Implements the Dispose method from IDisposable.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Current returns the enumerator's own shared wrapper, not the cached one from the indexer. A
    /// reference taken in foreach is therefore never the same object as this[i], and it changes
    /// with each step.
    /// </summary>
    public sealed class Enumerator : IEnumerator<MbShellsIntersectionData>
    {
      private MbShellsIntersectionData_RPArray m_a;
      private MbShellsIntersectionData m_item;
      private bool m_resetState;
      private ulong m_index;
      internal unsafe Enumerator(
        MbShellsIntersectionData_RPArray a)
      {
        this.m_a = a;
        // Non-owning and pointed at null until Current repoints it.
        this.m_item = new MbShellsIntersectionData(IntPtr.Zero, false);
        this.Reset();
      }

      /// <inheritdoc/>
      [return: MarshalAs(UnmanagedType.U1)]
      public bool MoveNext()
      {
        // The first call after Reset stays on index 0, and later calls advance. For Size 3, it
        // returns true three times, then false. An empty array returns false on the first call.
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

        // Size is read again, so enumeration ends if elements were detached during the loop.
        size = this.m_a.Size;
        return (this.m_index < size.Value);
      }

      /// <inheritdoc/>
      public void Reset()
      {
        this.m_resetState = true;
        this.m_index = 0;
      }

      public unsafe MbShellsIntersectionData Current
      {
        get
        {
          var ret = this.m_item;
          var simulatingArrayOfInterfacesNRef = this.m_a.MbShellsIntersectionData_RPArrayNRef();
          // get_item yields the slot, and dereferencing it gives the element pointer. There is no
          // bounds check, so this is valid only after MoveNext returned true.
          var data = *Import.mbShellsIntersectionData_RPArrayNativeMethods.get_item(simulatingArrayOfInterfacesNRef, this.m_index);
          // Repointed without ownership. The array, not the enumerator, keeps the element.
          ret.ReplaceNPtr(data, false, false);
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
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
  }
}
