/*
 * Wraps two native containers, a list of ints and an int-to-double map, so that managed code can
 * use them as IList<int> and IDictionary<int, double>. Each wrapper keeps a HandleRef to its
 * native object and a flag saying whether it owns that object. Dispose and the finalizer delete
 * the native object only when the wrapper owns it, and swigRelease hands that ownership to a new
 * owner. Most members forward to MapiSwigCppPINVOKE; where a native call can report an error, the
 * member checks SWIGPendingException right after the call and rethrows it as a managed exception.
 * Enumerators record the element count, and for the map the key list, when they are created, and
 * they stop once the live count differs from it.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

namespace SwigPelviraAPI {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A list of ints stored natively. The indexer, Count, Capacity and every copy step each make a
/// separate native call.
/// </summary>
internal class McIntArray : IDisposable, System.Collections.IEnumerable, IList<int> {
  /// <summary>
  /// Handle to the native array. HandleRef keeps this wrapper reachable for the length of a native
  /// call. It is reset to a zero handle after disposal.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native array. Dispose clears it before deleting, so a
  /// second Dispose cannot delete the array again.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Wraps an existing native pointer, and cMemoryOwn decides whether Dispose deletes it. The
  /// public constructors pass true, and so do GetRange and Repeat for the objects they receive.
  /// </summary>
  internal McIntArray(nint cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Gives the handle to pass this array into another native call. A null array maps to a zero
  /// handle instead of throwing.
  /// </summary>
  internal static HandleRef getCPtr(McIntArray obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Gives up ownership. The flag is cleared before Dispose runs, so Dispose only zeroes this
  /// wrapper's handle and does not delete the native array. The original handle is then returned to
  /// the new owner. It throws if this wrapper never owned the array, and it returns a zero handle
  /// for null.
  /// </summary>
  internal static HandleRef swigRelease(McIntArray obj) {
    if (obj != null) {
      if (!obj.swigCMemOwn)
        throw new ApplicationException("Cannot release ownership as memory is not owned");
      HandleRef ptr = obj.swigCPtr;
      obj.swigCMemOwn = false;
      obj.Dispose();
      return ptr;
    } else {
      return new HandleRef(null, IntPtr.Zero);
    }
  }

  /// <summary>
  /// The finalizer runs the same cleanup as Dispose. It covers wrappers that were never disposed
  /// explicitly.
  /// </summary>
  ~McIntArray() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The lock keeps the finalizer and an explicit Dispose from overlapping. The disposing argument
  /// is not read, so both paths do the same work. The handle is zeroed whether or not the array was
  /// owned, so later calls find a zero handle and do nothing.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          MapiSwigCppPINVOKE.delete_McIntArray(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  ///  Creates the array from an enumerable
  /// </summary>
  public McIntArray(IEnumerable c) : this() {
    // this() has already allocated an empty owned native array before this null check can throw.
    // Foreach casts each element to int, so a boxed value of another type throws
    // InvalidCastException partway through filling the array.
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (int i in c)
      Add(i);
  }

  /// <summary>
  /// Same as the non-generic constructor, but needs no cast. Elements are appended one at a time
  /// through Add.
  /// </summary>
  public McIntArray(IEnumerable<int> c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (int i in c)
      Add(i);
  }

  public bool IsFixedSize {
    get {
      return false;
    }
  }

  public bool IsReadOnly {
    get {
      return false;
    }
  }

  /// <summary>
  /// Reads and writes go through getitem and setitem. An error the native call reports, such as a
  /// bad index, is rethrown from there.
  /// </summary>
  public int this[int index]  {
    get {
      return getitem(index);
    }
    set {
      setitem(index, value);
    }
  }


  /// <summary>
  ///    Gets the total number of allocated slots in array.
  /// </summary>
  public int Capacity {
    get {
      return (int)physicalLength();
    }
    set {
      // Capacity cannot be set below the current size. For example, with 5 elements, setting
      // Capacity to 3 throws, while setting it to 10 calls reserve(10).
      if (value < 0 || value < (int)GetSize())
        throw new ArgumentOutOfRangeException("Capacity");
      this.reserve((int)value);
    }
  }

  public bool IsEmpty {
    get {
      return isEmpty();
    }
  }

  public int Count {
    get {
      return (int)GetSize();
    }
  }

  /// <summary>
  ///    No synchronization used on array and its enumerator
  /// </summary>
  public bool IsSynchronized {
    get {
      return false;
    }
  }

  /// <summary>
  /// Copies the whole array to the start of the target through the four-argument overload.
  /// </summary>
  public void CopyTo(int[] array) {
    CopyTo(0, array, 0, this.Count);
  }

  /// <summary>
  /// Copies the whole array, starting at arrayIndex in the target.
  /// </summary>
  public void CopyTo(int[] array, int arrayIndex) {
    CopyTo(0, array, arrayIndex, this.Count);
  }

  /// <summary>
  ///    Copies 'count' number of array elements from the index into the given array starting at the array index
  /// </summary>
  public void CopyTo(int index, int[] array, int arrayIndex, int count) {
    // Validation runs in this order: null array, negative arguments, multi-dimensional array, then
    // range. Nothing is copied unless every check passes.
    if (array == null)
      throw new ArgumentNullException("array");
    if (index < 0)
      throw new ArgumentOutOfRangeException("index", "Value is less than zero");
    if (arrayIndex < 0)
      throw new ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
    if (count < 0)
      throw new ArgumentOutOfRangeException("count", "Value is less than zero");
    if (array.Rank > 1)
      throw new ArgumentException("Multi dimensional array.", "array");
    // Both ends are bounded. With Count 4, index 2 and count 3, 2 + 3 = 5 > 4 throws. With a
    // target of length 5, arrayIndex 3 and count 3, 3 + 3 = 6 > 5 throws.
    if ((index+count) > this.Count || (arrayIndex+count) > array.Length)
      throw new ArgumentException("Number of elements to copy is too large.");
    // Each element is read through its own getitemcopy call, so copying n elements makes n native
    // calls.
    for (int i=0; i<count; i++)
      array.SetValue(getitemcopy((int)index+i), arrayIndex+i);
  }

  /// <summary>
  ///    Creates a new array containing the same elements in this collection.
  /// </summary>
  public int[] ToArray() {
    // The result is sized to Count at the time of the call and then filled by a full CopyTo.
    int[] target = new int[this.Count];
    this.CopyTo(target);
    return target;
  }

  /// <summary>
  /// Both interface enumerators return the same enumerator type as the public GetEnumerator.
  /// </summary>
  System.Collections.Generic.IEnumerator<int> System.Collections.Generic.IEnumerable<int>.GetEnumerator() {
    return new McIntArrayEnumerator(this);
  }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
    return new McIntArrayEnumerator(this);
  }

  // Type-safe enumerator
  /// <summary>
  ///    Note that this enumeration will not reflect any changes in the collection.
  ///    If the collection is changed while enumerating, an exception will be thrown.
  /// </summary>
  public McIntArrayEnumerator GetEnumerator() {
    // A foreach over a McIntArray binds to this public method by pattern, so it receives the
    // concrete enumerator type.
    return new McIntArrayEnumerator(this);
  }

  // Type-safe enumerator
  public sealed class McIntArrayEnumerator : System.Collections.IEnumerator,
      IEnumerator<int>
  {
    /// <summary>
    /// The live collection, not a copy. Each MoveNext reads the current element from it.
    /// </summary>
    private McIntArray collectionRef;
    /// <summary>
    /// Set to -1 before the first MoveNext and after Reset or Dispose.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// The boxed current value. It is null whenever the enumerator is not positioned on an element.
    /// </summary>
    private object currentObject;
    /// <summary>
    /// Count recorded at creation. Changes are detected only by comparing counts, so overwriting an
    /// element in place goes unnoticed.
    /// </summary>
    private int currentSize;

    public McIntArrayEnumerator(McIntArray collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    // Type-safe iterator Current
    /// <summary>
    ///   Throws exception if collection modified during enumeration
    /// </summary>
    public int Current {
      // The checks run in this order: not started, past the last index, then no current value.
      get {
        if (currentIndex == -1)
          throw new System.InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new System.InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new System.InvalidOperationException("Collection modified.");
        return (int)currentObject;
      }
    }

    // Type-unsafe IEnumerator.Current
    /// <summary>
    ///   Throws exception if collection modified during enumeration
    /// </summary>
    object System.Collections.IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    ///   Throws exception if collection modified during enumeration
    /// </summary>
    public bool MoveNext() {
      // The enumerator advances only if another element exists and the count still equals the
      // recorded one. With 3 elements, the fourth call finds 3 < 3 false and returns false. An Add
      // during enumeration makes the size 4, which differs from 3, so it also returns false.
      int size = collectionRef.Count;
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    /// <summary>
    /// The position is cleared before the count is compared, so the enumerator is back at the start
    /// even when this throws.
    /// </summary>
    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new System.InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Holds no native resources, so this only clears the position.
    /// </summary>
    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  /// <summary>
  /// Allocates a fresh, owned, empty native array. The enumerable constructors chain through this
  /// one.
  /// </summary>
  public McIntArray() : this(MapiSwigCppPINVOKE.new_McIntArray__SWIG_0(), true) {
  }

  /// <summary>
  /// Copies the native contents of other into a new native array owned by this wrapper. A null
  /// other is passed as a zero handle.
  /// </summary>
  public McIntArray(McIntArray other) : this(MapiSwigCppPINVOKE.new_McIntArray__SWIG_1(McIntArray.getCPtr(other)), true) {
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  public void Clear() {
    MapiSwigCppPINVOKE.McIntArray_Clear(swigCPtr);
  }

  public int GetSize() {
    return MapiSwigCppPINVOKE.McIntArray_GetSize(swigCPtr);
  }

  public bool isEmpty() {
    return MapiSwigCppPINVOKE.McIntArray_isEmpty(swigCPtr);
  }

  public int physicalLength() {
    return MapiSwigCppPINVOKE.McIntArray_physicalLength(swigCPtr);
  }

  private void reserve(int maxPhysicalSize) {
    MapiSwigCppPINVOKE.McIntArray_reserve(swigCPtr, maxPhysicalSize);
  }

  /// <summary>
  /// Creates an owned native array from the capacity argument. Any error the native side reports is
  /// rethrown.
  /// </summary>
  public McIntArray(int capacity) : this(MapiSwigCppPINVOKE.new_McIntArray__SWIG_2(capacity), true) {
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Used by CopyTo, while the indexer uses getitem. Both return the int by value.
  /// </summary>
  private int getitemcopy(int index) {
    int ret = MapiSwigCppPINVOKE.McIntArray_getitemcopy(swigCPtr, index);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private int getitem(int index) {
    int ret = MapiSwigCppPINVOKE.McIntArray_getitem(swigCPtr, index);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setitem(int index, int val) {
    MapiSwigCppPINVOKE.McIntArray_setitem(swigCPtr, index, val);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Only the handle of values is passed, so values stays owned by its own wrapper.
  /// </summary>
  public void AddRange(McIntArray values) {
    MapiSwigCppPINVOKE.McIntArray_AddRange(swigCPtr, McIntArray.getCPtr(values));
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native side returns a new object, and this wrapper takes ownership of it. A zero pointer
  /// becomes null. The pending check comes after wrapping, so if it throws, the new wrapper is left
  /// for the finalizer.
  /// </summary>
  public McIntArray GetRange(int index, int count) {
    nint cPtr = MapiSwigCppPINVOKE.McIntArray_GetRange(swigCPtr, index, count);
    McIntArray ret = (cPtr == IntPtr.Zero) ? null : new McIntArray(cPtr, true);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Inserts x before position index. Any error the native side reports is rethrown.
  /// </summary>
  public void Insert(int index, int x) {
    MapiSwigCppPINVOKE.McIntArray_Insert(swigCPtr, index, x);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  public void InsertRange(int index, McIntArray values) {
    MapiSwigCppPINVOKE.McIntArray_InsertRange(swigCPtr, index, McIntArray.getCPtr(values));
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    MapiSwigCppPINVOKE.McIntArray_RemoveAt(swigCPtr, index);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveRange(int index, int count) {
    MapiSwigCppPINVOKE.McIntArray_RemoveRange(swigCPtr, index, count);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Builds a new owned array. It handles a zero pointer and a pending error the same way GetRange
  /// does.
  /// </summary>
  public static McIntArray Repeat(int value, int count) {
    nint cPtr = MapiSwigCppPINVOKE.McIntArray_Repeat(value, count);
    McIntArray ret = (cPtr == IntPtr.Zero) ? null : new McIntArray(cPtr, true);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Reverses the whole array. Only the ranged overload below checks for a pending exception.
  /// </summary>
  public void Reverse() {
    MapiSwigCppPINVOKE.McIntArray_Reverse__SWIG_0(swigCPtr);
  }

  public void Reverse(int index, int count) {
    MapiSwigCppPINVOKE.McIntArray_Reverse__SWIG_1(swigCPtr, index, count);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Overwrites elements starting at index with those of values. values keeps its own ownership.
  /// </summary>
  public void SetRange(int index, McIntArray values) {
    MapiSwigCppPINVOKE.McIntArray_SetRange(swigCPtr, index, McIntArray.getCPtr(values));
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// No pending-exception check follows this call, unlike Insert.
  /// </summary>
  public void Add(int value) {
    MapiSwigCppPINVOKE.McIntArray_Add(swigCPtr, value);
  }

  public bool Contains(int value) {
    return MapiSwigCppPINVOKE.McIntArray_Contains(swigCPtr, value);
  }

  /// <summary>
  /// IndexOf, LastIndexOf, Contains and Remove each return the native result as is.
  /// </summary>
  public int IndexOf(int value) {
    return MapiSwigCppPINVOKE.McIntArray_IndexOf(swigCPtr, value);
  }

  public int LastIndexOf(int value) {
    return MapiSwigCppPINVOKE.McIntArray_LastIndexOf(swigCPtr, value);
  }

  public bool Remove(int value) {
    return MapiSwigCppPINVOKE.McIntArray_Remove(swigCPtr, value);
  }

}
/// <summary>
/// Map from int keys to double values held natively. Keys are listed by walking a native position
/// cursor, and each value is then fetched by key in its own call.
/// </summary>
internal class McIntToDoubleMap : IDisposable, IDictionary<int, double> {
  /// <summary>
  /// Handle to the native map. It is zeroed after disposal, the same way as in McIntArray.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native map. Dispose clears it first.
  /// </summary>
  protected bool swigCMemOwn;

  internal McIntToDoubleMap(nint cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(McIntToDoubleMap obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Gives up ownership exactly as McIntArray.swigRelease does. The flag is cleared before Dispose,
  /// so the native map survives for the new owner.
  /// </summary>
  internal static HandleRef swigRelease(McIntToDoubleMap obj) {
    if (obj != null) {
      if (!obj.swigCMemOwn)
        throw new ApplicationException("Cannot release ownership as memory is not owned");
      HandleRef ptr = obj.swigCPtr;
      obj.swigCMemOwn = false;
      obj.Dispose();
      return ptr;
    } else {
      return new HandleRef(null, IntPtr.Zero);
    }
  }

  ~McIntToDoubleMap() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Deletes the native map only if this wrapper owns it, and always zeroes the handle, so repeated
  /// calls do nothing.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          MapiSwigCppPINVOKE.delete_McIntToDoubleMap(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  ///  Creates the map from a dictionary
  /// </summary>
  public McIntToDoubleMap(IDictionary<int, double> dict) : this() {
    // Builds on an empty owned map and copies each pair through Add(key, value). Any error the
    // native Add reports is rethrown.
    if (dict == null)
      throw new ArgumentNullException("dict");
    foreach (KeyValuePair<int, double> kvp in dict)
      this.Add(kvp.Key, kvp.Value);
  }
  /// <summary>
  /// Reads and writes go through getItem and setItem.
  /// </summary>
  public double this[int key]  {
    get {
      return getItem(key);
    }
    set {
      setItem(key, value);
    }
  }

  /// <summary>
  ///  Collection of distinct keys in this dictionary
  /// </summary>
  public ICollection<int> Keys {
    // Builds a new list on every call. start_position gives the first cursor, and get_next returns
    // the key at the cursor and moves the cursor on through ref. A zero cursor ends the walk, so
    // an empty map gives an empty list.
    get {
      ICollection<int> col = new List<int>();
      nint pos = this.start_position();
      while (IntPtr.Zero != pos)
        col.Add(get_next(ref pos));
      return col;
    }
  }

  /// <summary>
  ///  Collection of values in this dictionary; can contain duplicates
  /// </summary>
  public ICollection<double> Values {
    // Goes through the enumerator, so it takes a Keys snapshot first and then makes one native
    // lookup per key. The values come out in the same order as Keys.
    get {
      ICollection<double> col = new List<double>();
      foreach (KeyValuePair<int, double> kvp in this)
        col.Add(kvp.Value);
      return col;
    }
  }

  /// <summary>
  ///   Returns the number of unique keys
  /// </summary>
  public int Count {
    get {
      return GetCount();
    }
  }

  public bool IsReadOnly {
    get {
      return false;
    }
  }

  public void Add(KeyValuePair<int, double> item) {
    this.Add(item.Key, item.Value);
  }

  /// <summary>
  /// The key must be present and the stored value must equal item.Value by ==. For example, with
  /// {1: 2.5}, the pair (1, 2.5) gives true and (1, 2.0) gives false. A NaN value never matches,
  /// because NaN == NaN is false.
  /// </summary>
  public bool Contains(KeyValuePair<int, double> item) {
    if (this.TryGetValue(item.Key, out double value) && value == item.Value)
      return true;
    return false;
  }

  public void Clear() {
    this.RemoveAll();
  }

  /// <summary>
  /// Removes the key only when both the key and the value match.
  /// </summary>
  public bool Remove(KeyValuePair<int, double> item) {
    if (this.Contains(item))
      return Remove(item.Key);
    else
      return false;
  }

  public void CopyTo(KeyValuePair<int, double>[] array) {
    CopyTo(array, 0);
  }

  /// <summary>
  ///   Copies each key and its value into the specified Array, starting at a particular array index
  /// </summary>
  public void CopyTo(KeyValuePair<int, double>[] array, int arrayIndex) {
    if (array == null)
      throw new ArgumentNullException("array");
    if (arrayIndex < 0)
      throw new ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
    if (array.Rank > 1)
      throw new ArgumentException("Multi dimensional array.", "array");
    // Space is checked against Count before any key is read. For example, Count 3 with arrayIndex
    // 2 into an array of length 4 gives 5 > 4, so it throws.
    if( arrayIndex+this.Count > array.Length )
      throw new ArgumentException("Number of elements to copy is too large.");
    // The keys are taken as a snapshot, and each value is then read through getItemCopy, one
    // native call per key.
    IList<int> keyList = new List<int>(this.Keys);
    for( int i = 0; i < keyList.Count; ++i ) {
      int key = keyList[i];
      array.SetValue(new KeyValuePair<int, double>(key, this.getItemCopy(key)), arrayIndex+i);
    }
  }

  /// <summary>
  /// Makes two native calls, ContainsKey and then the indexer. A missing key yields 0.0 and false.
  /// </summary>
  public bool TryGetValue(int key, out double value) {
    if (this.ContainsKey(key)) {
      value = this[key];
      return true;
    } else {
      value = default(double);
      return false;
    }
  }

  IEnumerator<KeyValuePair<int, double>> System.Collections.Generic.IEnumerable<KeyValuePair<int, double>>.GetEnumerator() {
    return new McIntToDoubleMapEnumerator(this);
  }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
    return new McIntToDoubleMapEnumerator(this);
  }

  public sealed class McIntToDoubleMapEnumerator : System.Collections.IEnumerator,
      IEnumerator<KeyValuePair<int, double>>
  {
    private McIntToDoubleMap collectionRef;
    /// <summary>
    /// The key order is fixed when the enumerator is created, while values are read at each step.
    /// </summary>
    private IList<int> keyCollection;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public McIntToDoubleMapEnumerator(McIntToDoubleMap collection) {
      collectionRef = collection;
      keyCollection = new List<int>(collection.Keys);
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    // Type-safe iterator Current
    /// <summary>
    ///   Throws exception if collection modified during enumeration
    /// </summary>
    public KeyValuePair<int, double> Current {
      get {
        if (currentIndex == -1)
          throw new System.InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new System.InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new System.InvalidOperationException("Collection modified.");
        return (KeyValuePair<int, double>)currentObject;
      }
    }

    // Type-unsafe IEnumerator.Current
    /// <summary>
    ///   Throws exception if collection modified during enumeration
    /// </summary>
    object System.Collections.IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    ///   Throws exception if collection modified during enumeration
    /// </summary>
    public bool MoveNext() {
      // Advances only while the count matches the recorded one. It then looks up the value for the
      // next snapshot key through the live indexer.
      int size = collectionRef.Count;
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        int key;
        currentIndex++;
        key = keyCollection[currentIndex];
        currentObject = new KeyValuePair<int, double>(key, collectionRef[key]);
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    /// <summary>
    /// Rewinds before checking the count, exactly as in the array enumerator.
    /// </summary>
    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new System.InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Holds no native resources, so this only clears the position.
    /// </summary>
    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }
  public bool ContainsKey(int key) {
    return MapiSwigCppPINVOKE.McIntToDoubleMap_ContainsKey(swigCPtr, key);
  }

  public void Add(int key, double value) {
    MapiSwigCppPINVOKE.McIntToDoubleMap_Add(swigCPtr, key, value);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Remove(int key) {
    return MapiSwigCppPINVOKE.McIntToDoubleMap_Remove(swigCPtr, key);
  }

  /// <summary>
  /// Opaque native cursor. A zero value ends the Keys walk.
  /// </summary>
  private nint start_position() {
    return MapiSwigCppPINVOKE.McIntToDoubleMap_start_position(swigCPtr);
  }

  /// <summary>
  /// Returns the key at pos and advances pos in place. Any error the native call reports is
  /// rethrown.
  /// </summary>
  private int get_next(ref nint pos) {
    int ret = MapiSwigCppPINVOKE.McIntToDoubleMap_get_next(swigCPtr, ref pos);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public int GetCount() {
    return MapiSwigCppPINVOKE.McIntToDoubleMap_GetCount(swigCPtr);
  }

  /// <summary>
  /// Private, and reached only through Clear.
  /// </summary>
  private void RemoveAll() {
    MapiSwigCppPINVOKE.McIntToDoubleMap_RemoveAll(swigCPtr);
  }

  private double getItem(int key) {
    double ret = MapiSwigCppPINVOKE.McIntToDoubleMap_getItem(swigCPtr, key);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Used by CopyTo, while the indexer uses getItem.
  /// </summary>
  private double getItemCopy(int key) {
    double ret = MapiSwigCppPINVOKE.McIntToDoubleMap_getItemCopy(swigCPtr, key);
    if (MapiSwigCppPINVOKE.SWIGPendingException.Pending) throw MapiSwigCppPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setItem(int key, double value) {
    MapiSwigCppPINVOKE.McIntToDoubleMap_setItem(swigCPtr, key, value);
  }

  /// <summary>
  /// Allocates a fresh, owned, empty native map. The dictionary constructor chains through this
  /// one.
  /// </summary>
  public McIntToDoubleMap() : this(MapiSwigCppPINVOKE.new_McIntToDoubleMap(), true) {
  }

}
}
