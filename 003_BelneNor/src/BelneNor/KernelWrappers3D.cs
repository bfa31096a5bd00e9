using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BelneNor
{
  public sealed partial class MbMatrix3D_SArray : IEnumerable<MbMatrix3D>, IDisposable
  {
    /// <summary>
    /// Stores the native array pointer as given. pointerOwner records whether this wrapper is
    /// responsible for the native array.
    /// </summary>
    unsafe internal MbMatrix3D_SArray(/* MbMatrix3D_SArray * */ Block40Record98* src, /* MbBool */ [MarshalAs(UnmanagedType.U1)] bool pointerOwner) {
        m_na  = src;
        m_pointerOwner = pointerOwner;
    }
    

    /// <summary>
    /// NPtr and NRef return the same pointer. The two forms mirror pointer and reference uses on
    /// the native side.
    /// </summary>
    unsafe internal /* MbMatrix3D_SArray * */ Block40Record98* MbMatrix3D_SArrayNPtr() {
        return m_na;
    }
    
    

    unsafe internal /* MbMatrix3D_SArray & */ Block40Record98* MbMatrix3D_SArrayNRef() {
        return m_na;
    }
    
    

    void p_dispose() {
       p_finalize();
    }
    

 /// <summary>
      /// Удаляет массив MbMatrix3D_SArray из памяти
      /// </summary>
      ~MbMatrix3D_SArray() {
        p_dispose();
    }
    public IEnumerator<MbMatrix3D> GetEnumerator() {
        return new Enumerator(this);
    }

    public Enumerator GetEnumeratorEx()
    {
        return new Enumerator(this);
    }

    unsafe internal System.Collections.IEnumerator __GetEnumerator()
    {
        return GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.__GetEnumerator();
    }

    
    
    
 /// <summary>
      /// Назначение: Проверка на пустоту.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: Пуст массив или нет.
      /// Записей: 1
      /// </summary>
      public unsafe bool Empty { 
      [return: MarshalAs(UnmanagedType.U1)]
      get {
          // GC.KeepAlive after each native call keeps this wrapper alive until the call returns.
          // Without it, the finalizer could release m_na while the call is still running.
          bool _tmpRes = Module1.Matrix3DArray_Empty(m_na);
          GC.KeepAlive(this);
          return _tmpRes;
        }
      }

    
    
 /// <summary>
      /// Назначение: Размер массива.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: 
      /// Записей: 1
      /// </summary>
      public unsafe SizeT Size { 
      get {
            ulong _tmpRes = Module1.Matrix3DArray_Count(m_na);
          GC.KeepAlive(this);
          // The native count arrives as ulong and is converted to SizeT for callers.
          return (SizeT)_tmpRes;
        }
      }

    
    
 /// <summary>
      /// Назначение: Резервирование памяти под элементы массива.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: Устанавливает размер занимаемой массивом памяти, равный newSize элементов.
      /// Записей: 1
      /// </summary>
      public unsafe SizeT Reserve { 
      set {
            // Parameters[0]
          SizeT _tmpValue = value;
          Module1.Matrix3DArray_Reserve(m_na, _tmpValue.Value);
          GC.KeepAlive(this);
        }
      }

    
    
 /// <summary>
      /// Назначение: Размер резервированной памяти массива.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: Размер зарезервированной под массив памяти.
      /// Записей: 1
      /// </summary>
      public unsafe SizeT Capacity { 
      get {
            ulong _tmpRes = Module1.Matrix3DArray_Capacity(m_na);
          GC.KeepAlive(this);
          return (SizeT)_tmpRes;
        }
      }

    
    
 /// <summary>
      /// Назначение: Освобождение памяти под массив.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: Устанавливает зарезервированный размер память равным действительному размеру массива.
      /// Записей: 1
      /// </summary>
  public unsafe void ShrinkToFit() {
      Module1.Matrix3DArray_ShrinkToFit(m_na);
      GC.KeepAlive(this);
  }

    
    
 /// <summary>
      /// Назначение: Освободить массив.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: 
      /// Записей: 2
      /// </summary>
  public unsafe void Clear() {
      Module1.Matrix3DArray_Clear(m_na);
      GC.KeepAlive(this);
  }

  public unsafe void PushBack(MbMatrix3D /* const MbMatrix3D & */ v) {
      // Parameters[0]
      /* const MbMatrix3D & */ global::MbMatrix3D* vPtr = v.NPtr;
    Module1.Matrix3DArray_PushBack(m_na, /* const MbMatrix3D & */ vPtr);
    GC.KeepAlive(this);
  }

  
    /// <summary>
    /// Назначение: Вставить элемент в конец массива.
    /// Входные параметры:
    ///  v - данные для вставки.
    /// Выходные параметры: 
    /// Замечания: 
    /// Записей: 2
    /// </summary>
    public void Add(MbMatrix3D v) {
          PushBack(v);
    }
    
    
 /// <summary>
      /// Назначение: Удаление последнего элемента.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: 
      /// Записей: 1
      /// </summary>
  public unsafe void PopBack() {
      Module1.Matrix3DArray_PopBack(m_na);
      GC.KeepAlive(this);
  }

    
    
 /// <summary>
      /// Назначение: Верхняя граница массива.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: Максимально возможное значение для индекса в массиве.
      /// Записей: 1
      /// </summary>
  public unsafe SizeT Upper() {
      ulong _tmpRes = Module1.Matrix3DArray_Upper(m_na);
      GC.KeepAlive(this);
      return (SizeT)_tmpRes;
  }

    /// <summary>
    /// The value is a ushort, so it ranges from 0 to 65535, and it is read and written directly on
    /// the native array.
    /// </summary>
    public unsafe ushort Delta { 
      get {
            ushort _tmpRes = Module1.Matrix3DArray_Delta(m_na);
          GC.KeepAlive(this);
          return _tmpRes;
        }
      
      set {
            // Parameters[0]
            ushort _tmpValue = value;
          Module1.Matrix3DArray_Delta(m_na, _tmpValue);
          GC.KeepAlive(this);
        }
      
    }

    
    
 /// <summary>
      /// Назначение: Вставить элемент.
      /// Входные параметры:
      ///  index - индекс; v - данные для вставки.
      /// Выходные параметры: 
      /// Замечания: 
      /// Записей: 1
      /// </summary>
  public unsafe void InsertInd(SizeT index , MbMatrix3D /* const MbMatrix3D & */ v) {
      // Parameters[0]
      /* const MbMatrix3D & */ global::MbMatrix3D* vPtr = v.NPtr;

      // Parameters[1]
      SizeT _tmpValue = index;
      // The element pointer is taken before the index, and both are passed straight to the native
      // insert.
      Module1.Matrix3DArray_InsertInd(m_na, _tmpValue.Value, /* const MbMatrix3D & */ vPtr);
      GC.KeepAlive(this);
  }

    
    
 /// <summary>
      /// Назначение: Удалить элемент.
      /// Входные параметры:
      ///  index - индекс, который требуется удалить.
      /// Выходные параметры: 
      /// Замечания: 
      /// Записей: 2
      /// </summary>
  public unsafe void RemoveInd(SizeT index) {
      // Parameters[0]
      SizeT _tmpValue = index;
      Module1.Matrix3DArray_RemoveInd(m_na, _tmpValue.Value);
      GC.KeepAlive(this);
  }

    
    /// <summary>
    /// Назначение: Удалить список элементов.
    /// Входные параметры:
    ///  firstIndex - индекс первого элемента, который требуется удалить;
    ///  lastIndex - индекс последнего элемента, который требуется удалить.
    /// Выходные параметры: 
    /// Замечания: 
    /// Записей: 1
    /// </summary>
    public unsafe void RemoveInd(SizeT firstIndex , SizeT lastIndex) {
      // Parameters[0]
      SizeT _tmpValue = firstIndex;

      // Parameters[1]
      SizeT _tmpValue2 = lastIndex;
      // firstIndex and lastIndex are both passed unchanged to the native removal, and no range
      // check is done here.
      Module1.Matrix3DArray_RemoveInd(m_na, _tmpValue.Value, _tmpValue2.Value);
      GC.KeepAlive(this);
  }

    
    
 /// <summary>
      /// Назначение: Заполнение массива.
      /// Входные параметры:
      ///  fillCount - количество записей, на которые должен быть увеличен массив;
      ///  startIndex -- индекс новой записи в массиве. Значения по умолчанию = count, т.е. 0 для пустого массива.
      /// Выходные параметры: Если действие выполнено успешно, то возвращается True.
      /// Замечания: Заполняет участок массива нулями. Устанавливает размер занимаемой массивом памяти, равный fillCount элементов.
      /// Записей: 1
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe bool FillZero(SizeT fillCount , SizeT startIndex) {
      // Parameters[0]
      SizeT _tmpValue = fillCount;

      // Parameters[1]
      SizeT _tmpValue2 = startIndex;
      // startIndex is passed as given, with no default applied on this side. The result reports
      // whether the native fill succeeded.
      bool _tmpRes = Module1.Matrix3DArray_FillZero(m_na, _tmpValue.Value, _tmpValue2.Value);
          GC.KeepAlive(this);
          return _tmpRes;

  }

    

    [HandleProcessCorruptedStateExceptions]
    protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          p_dispose();
      }
      else {
          p_finalize();
      }
    }

    /// <summary>
    /// Disposes explicitly, then suppresses the finalizer so the release does not happen twice.
    /// </summary>
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    private unsafe /* MbMatrix3D_SArray * */ Block40Record98* m_na;
    private bool m_pointerOwner;

    
  
    public sealed class Enumerator : IEnumerator<MbMatrix3D>
    {
        
        MbMatrix3D_SArray m_a;
        MbMatrix3D m_item;
        bool m_resetState;
        ulong m_index;

        unsafe internal Enumerator(MbMatrix3D_SArray a)
        {
            m_a = a;
            // The reusable item starts as an empty non-owning wrapper, and Current repoints it on
            // each read.
            m_item = new MbMatrix3D(IntPtr.Zero, false);
            Reset();
        }

        /// <summary>
        /// The first call after Reset or construction stays on index 0, and every later call
        /// advances by one. For example, with a size of 3 the calls give indices 0, 1 and 2, and
        /// the fourth call moves to 3 and returns false. Later calls hit the early check and return
        /// false without advancing again. An empty array returns false on the first call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool MoveNext()
        {
            // The size is read from the native array on every call, so elements added or removed
            // during enumeration change where iteration stops.
            SizeT size = m_a.Size;
            var m_index_copy = m_index;
            if (m_index_copy >= size.Value)
                return false;

            if (m_resetState)
                m_resetState = false;
            else
                ++m_index;

            // The size is read again after advancing because the index may have just reached the
            // end.
            size = m_a.Size;
            return m_index < size.Value;
        }

        /// <summary>
        /// This throws IndexOutOfRangeException when index is not below the current size. It clears
        /// the reset flag, so the next MoveNext goes on to index + 1 rather than staying on index.
        /// </summary>
        public void MoveTo(SizeT index)
        {
            SizeT size = m_a.Size;
            if (index.Value >= size.Value)
                throw new System.IndexOutOfRangeException();
            m_index = index.Value;
            m_resetState = false;
        }

        public void Reset()
        {
            m_resetState = true;
            m_index = 0;
        }

        /// <summary>
        /// The same MbMatrix3D instance is returned every time and only repointed at the element at
        /// m_index. A reference kept from an earlier read therefore shows the new element after the
        /// enumerator moves. The view does not own the element, so replacing it never deletes the
        /// element.
        /// </summary>
        public unsafe MbMatrix3D Current { get {
            m_item.ReplaceNPtr(/* const MbMatrix3D & */ Module1.Matrix3DArray_At(m_a.MbMatrix3D_SArrayNRef(), m_index), false, false);
            GC.KeepAlive(this);
            return m_item;
        } }

        object System.Collections.IEnumerator.Current { get { return Current; } }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
}

namespace BelneNor
{
  public sealed class MbMatrix3D_StdVector : IEnumerable<MbMatrix3D>, IDisposable
  {
    /// <summary>
    /// This allocates 24 bytes of native memory and constructs the vector in that memory. If the
    /// allocation returns null, m_nv stays null. The wrapper owns the vector and destroys it in
    /// p_dispose.
    /// </summary>
    public unsafe MbMatrix3D_StdVector(ICollection<MbMatrix3D> c) {
      /* std::vector<MbMatrix3D> * */ global::Native.LayoutRecord56* _tmpv = (global::Native.LayoutRecord56*) Module1.@new(24ul);
      if (/* std::vector<MbMatrix3D> * */ _tmpv != null)
          m_nv = Module1.Matrix3DVector_Construct(_tmpv);
      else
          m_nv = null;
      m_pointerOwner = true;
      // Capacity is reserved for c.Count elements up front, so the push loop below does not regrow
      // the storage partway through.
      Module1.Matrix3DVector_Reserve(m_nv, (ulong)c.Count);
      IEnumerator<MbMatrix3D> e = c.GetEnumerator();
      // An empty collection skips the loop and leaves an empty vector.
      if (e.MoveNext())
        do {
          /* const value_type & */ global::MbMatrix3D* matrixPtr = e.Current.NPtr;
          Module1.Matrix3DVector_PushBack(m_nv, /* const value_type & */ matrixPtr);
        } while (e.MoveNext());
      GC.KeepAlive(this);
    }
    /// <summary>
    /// This allocates and constructs an owned, empty native vector in 24 bytes. If the allocation
    /// fails, m_nv is null.
    /// </summary>
    public unsafe MbMatrix3D_StdVector() {
      /* std::vector<MbMatrix3D> * */ global::Native.LayoutRecord56* _tmpv = (global::Native.LayoutRecord56*) Module1.@new(24ul);
      if (/* std::vector<MbMatrix3D> * */ _tmpv != null)
          m_nv = Module1.Matrix3DVector_Construct(_tmpv);
      else
          m_nv = null;
      m_pointerOwner = true;
      GC.KeepAlive(this);
    }
      
    /// <summary>
    /// This wraps a vector owned elsewhere. Because m_pointerOwner is false, p_dispose never
    /// destroys or frees it.
    /// </summary>
    unsafe internal MbMatrix3D_StdVector(/* std::vector<MbMatrix3D> * */ global::Native.LayoutRecord56* src) {
      m_nv = src;
      m_pointerOwner = false;
    }
    

    /// <summary>
    /// NPtr and NRef return the same pointer. The two forms mirror pointer and reference uses on
    /// the native side.
    /// </summary>
    unsafe internal /* std::vector<MbMatrix3D> * */ global::Native.LayoutRecord56* MbMatrix3D_StdVectorNPtr() {
        return m_nv;
    }
    
    

    unsafe internal /* std::vector<MbMatrix3D> & */ global::Native.LayoutRecord56* MbMatrix3D_StdVectorNRef() {
        return m_nv;
    }
    

    
    

    /// <summary>
    /// Only an owning wrapper releases the vector. It runs the destructor first and then frees the
    /// same 24 bytes that were allocated.
    /// </summary>
    private unsafe void p_dispose() {
      if (m_pointerOwner) {
      /* std::vector<MbMatrix3D> * */ global::Native.LayoutRecord56* _tmpv = m_nv;
      if (/* std::vector<MbMatrix3D> * */ _tmpv != null) {
        Module1.Matrix3DVector_Destruct(_tmpv);
        Module1.delete(_tmpv, 24ul);
        // Setting the pointer to null makes a second call a no-op. This covers Dispose followed by
        // a finalizer that was not suppressed.
        m_nv = null;
      }
    }
      // Keeps the wrapper reachable until the native release has finished.
      GC.KeepAlive(this);
    }

    /// <summary>
      /// Удаляет массив MbMatrix3D_StdVector из памяти
      /// </summary>
      ~MbMatrix3D_StdVector() {
        p_dispose();
    }
    public IEnumerator<MbMatrix3D> GetEnumerator() {
        return new Enumerator(this);
    }

    public Enumerator GetEnumeratorEx()
    {
        return new Enumerator(this);
    }

    unsafe internal System.Collections.IEnumerator __GetEnumerator()
    {
        return GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.__GetEnumerator();
    }

    
    
    
 /// <summary>
      /// Назначение: Проверка на пустоту.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: Пуст массив или нет.
      /// Записей: 1
      /// </summary>
      public unsafe bool Empty { 
      [return: MarshalAs(UnmanagedType.U1)]
      get {
          bool _tmpRes = Module1.Matrix3DVector_Empty(m_nv);
          GC.KeepAlive(this);
          return _tmpRes;
        }
      }

    
    
 /// <summary>
      /// Назначение: Размер массива.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: 
      /// Записей: 1
      /// </summary>
      public unsafe SizeT Size { 
      get {
            ulong _tmpRes = Module1.Matrix3DVector_Size(m_nv);
          GC.KeepAlive(this);
          return (SizeT)_tmpRes;
        }
      }


 /// <summary>
      /// Назначение: Максимально возможный размер массива.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: 
      /// Записей: 1
      /// </summary>
      public unsafe SizeT MaxSize { 
      get {
            ulong _tmpRes = Module1.Matrix3DVector_MaxSize(m_nv);
          GC.KeepAlive(this);
          return (SizeT)_tmpRes;
        }
      }

    
    
 /// <summary>
      /// Назначение: Резервирование памяти под элементы массива.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: Устанавливает размер занимаемой массивом памяти, равный newSize элементов.
      /// Записей: 1
      /// </summary>
      public unsafe SizeT Reserve { 
      set {
            // Parameters[0]
          SizeT _tmpValue = value;
          Module1.Matrix3DVector_Reserve(m_nv, _tmpValue.Value);
          GC.KeepAlive(this);
        }
      }

    
    
 /// <summary>
      /// Назначение: Размер резервированной памяти массива.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: Размер зарезервированной под массив памяти.
      /// Записей: 1
      /// </summary>
      public unsafe SizeT Capacity { 
      get {
            ulong _tmpRes = Module1.Matrix3DVector_Capacity(m_nv);
          GC.KeepAlive(this);
          return (SizeT)_tmpRes;
        }
      }

    
    
 /// <summary>
      /// Назначение: Освобождение памяти под массив.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: Устанавливает зарезервированный размер память равным действительному размеру массива.
      /// Записей: 1
      /// </summary>
  public unsafe void ShrinkToFit() {
      Module1.Matrix3DVector_ShrinkToFit(m_nv);
      GC.KeepAlive(this);
  }

    
    
 /// <summary>
      /// Назначение: Освободить массив.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: 
      /// Записей: 2
      /// </summary>
  public unsafe void Clear() {
      Module1.Matrix3DVector_Clear(m_nv);
      GC.KeepAlive(this);
  }

  public unsafe void PushBack(MbMatrix3D /* const MbMatrix3D & */ v) {
      // Parameters[0]
      /* const MbMatrix3D & */ global::MbMatrix3D* vPtr = v.NPtr;
    Module1.Matrix3DVector_PushBack(m_nv, /* const MbMatrix3D & */ vPtr);
    GC.KeepAlive(this);
  }

  
    /// <summary>
    /// Назначение: Вставить элемент в конец массива.
    /// Входные параметры:
    ///  v - данные для вставки.
    /// Выходные параметры: 
    /// Замечания: 
    /// Записей: 2
    /// </summary>
    public void Add(MbMatrix3D v) {
          PushBack(v);
    }
    
    
 /// <summary>
      /// Назначение: Удаление последнего элемента.
      /// Входные параметры:
      /// Выходные параметры: 
      /// Замечания: 
      /// Записей: 1
      /// </summary>
  public unsafe void PopBack() {
      Module1.Matrix3DVector_PopBack(m_nv);
      GC.KeepAlive(this);
  }

    
    
 /// <summary>
      /// Назначение: Изменение размера массива.
      /// Входные параметры:
      ///  newSize - новый размер массива.
      /// Выходные параметры: 
      /// Замечания: Изменят размер массива путем добавления (удаления) элементов с конца. 
      /// Элементам ставится в соответствие указанное значение value. 
      /// Если размер массива увеличивается, то он также перезаполняется указанным значением value. 
      /// Если размер массива уменьшается, то лишние элементы исключаются из массива с конца. 
      /// Записей: 1
      /// </summary>
      public unsafe void Resize(SizeT newSize , MbMatrix3D /* const MbMatrix3D & */ value) {
      // Parameters[1]
      /* const MbMatrix3D & */ global::MbMatrix3D* valuePtr = value.NPtr;

      // Parameters[0]
      SizeT _tmpValue = newSize;
      // The element pointer is obtained before the size is read. The native call adds copies of
      // value when the vector grows and trims from the end when it shrinks.
      Module1.Matrix3DVector_Resize(m_nv, _tmpValue.Value, /* const MbMatrix3D & */ valuePtr);
      GC.KeepAlive(this);
  }

    public unsafe void Resize(SizeT newSize)
    {
      // Parameters[0]
      SizeT _tmpValue = newSize;
      // This overload passes no fill value, so any new elements come from the native default.
      Module1.Matrix3DVector_Resize(m_nv, _tmpValue.Value);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Both branches release the same way, so the native vector is freed whether disposal comes
    /// from Dispose or from the finalizer.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          p_dispose();
      }
      else {
          p_dispose();
      }
    }

    /// <summary>
    /// Releases native memory now and suppresses the finalizer, so it will not run p_dispose again.
    /// </summary>
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    private unsafe /* std::vector<MbMatrix3D> * */ global::Native.LayoutRecord56* m_nv;
    private bool m_pointerOwner;
    

    public sealed class Enumerator : IEnumerator<MbMatrix3D>
    {
        
        MbMatrix3D_StdVector m_v;
        MbMatrix3D m_item;
        bool m_resetState;
        ulong m_index;

        unsafe internal Enumerator(MbMatrix3D_StdVector v)
        {
            m_v = v;
            m_item = new MbMatrix3D(IntPtr.Zero, false);
            Reset();
        }

        /// <summary>
        /// The first call after Reset or construction stays on index 0, and every later call
        /// advances by one. For example, with a size of 3 the calls give indices 0, 1 and 2, and
        /// the fourth call returns false. An empty vector returns false at once, and once past the
        /// end no further advance happens.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool MoveNext()
        {
            // The size is read live on every call, so resizing the vector during enumeration moves
            // the stop point.
            SizeT size = m_v.Size;
            var m_index_copy = m_index;
            if (m_index_copy >= size.Value)
                return false;

            if (m_resetState)
                m_resetState = false;
            else
                ++m_index;

            size = m_v.Size;
            return m_index < size.Value;
        }

        /// <summary>
        /// This throws IndexOutOfRangeException when index is not below the current size. After a
        /// successful move, the next MoveNext advances to index + 1.
        /// </summary>
        public void MoveTo(SizeT index)
        {
            SizeT size = m_v.Size;
            if (index.Value >= size.Value)
                throw new System.IndexOutOfRangeException();
            m_index = index.Value;
            m_resetState = false;
        }

        public void Reset()
        {
            m_resetState = true;
            m_index = 0;
        }

        /// <summary>
        /// The same MbMatrix3D instance is returned every time and only repointed at the element at
        /// m_index, without ownership. A reference kept from an earlier read follows later moves.
        /// </summary>
        public unsafe MbMatrix3D Current { get {
            m_item.ReplaceNPtr(/* value_type& */ Module1.Matrix3DVector_At(m_v.MbMatrix3D_StdVectorNRef(), m_index), false, false);
            GC.KeepAlive(this);
            return m_item;
        } }

        object System.Collections.IEnumerator.Current { get { return Current; } }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
};
}

namespace BelneNor
{
  public class MbFloatPoint : WrappedObject {

    public MbFloatPoint(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) {}
    public MbFloatPoint(IntPtr ptr) : base(ptr) {}


    /// <summary>
    /// This frees 8 bytes directly, with no destructor call before it.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      void* cObj = MPtr.ToPointer();
      Module1.delete(cObj, 8ul);
      GC.KeepAlive(this);
    }

    

    internal unsafe /* MbFloatPoint * */ global::MbFloatPoint* NPtr {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbFloatPoint * */ global::MbFloatPoint*) cObj;
      }
    }
    
    

    internal unsafe /* MbFloatPoint & */ global::MbFloatPoint* NRef {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbFloatPoint & */ global::MbFloatPoint*) cObj;
      }
    }
    
    
    
    internal override IntPtr SysIntPtr { get { return MPtr; } }

  

    /// <summary>
    /// isPointerOwner decides whether this wrapper later frees the new pointer.
    /// needDeleteExistingObj decides whether the old object is freed when the pointer is replaced.
    /// </summary>
    internal unsafe void ReplaceNPtr(/* MbFloatPoint * */ global::MbFloatPoint* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj) {
        base.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          base.Dispose(true);
      } else {
          base.Dispose(false);
      }
    }

    

    
  }
}

namespace BelneNor
{
  public class MbPlanarGrid : WrappedObject {

    public MbPlanarGrid(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) {}
    public MbPlanarGrid(IntPtr ptr) : base(ptr) {}


    internal unsafe /* MbPlanarGrid * */ global::MbPlanarGrid* NPtr {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbPlanarGrid * */ global::MbPlanarGrid*) cObj;
      }
    }
    
    

    internal unsafe /* MbPlanarGrid & */ global::MbPlanarGrid* NRef {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbPlanarGrid & */ global::MbPlanarGrid*) cObj;
      }
    }
    
    
    
    internal override IntPtr SysIntPtr { get { return MPtr; } }

  

    internal unsafe void ReplaceNPtr(/* MbPlanarGrid * */ global::MbPlanarGrid* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj) {
        base.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          base.Dispose(true);
      } else {
          base.Dispose(false);
      }
    }

    

    
  }
}

namespace BelneNor
{
  public partial class MbMiterValues : MbClosedCornerValues {

    public MbMiterValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) {}
    public MbMiterValues(IntPtr ptr) : base(ptr) {}


    /// <summary>
    /// A null pointer is skipped. Otherwise the destructor runs first and then 104 bytes are freed.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
        /* MbMiterValues * */ global::MbMiterValues* cObj = (/* MbMiterValues * */ global::MbMiterValues*) MPtr.ToPointer();
      if (cObj != null) {
          Module1.MbMiterValues_Destruct(cObj);
          Module1.delete(cObj, 104ul);
      }
      GC.KeepAlive(this);
    }

    

    internal unsafe /* MbMiterValues * */ global::MbMiterValues* NPtr {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbMiterValues * */ global::MbMiterValues*) cObj;
      }
    }
    
    

    internal unsafe /* MbMiterValues & */ global::MbMiterValues* NRef {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbMiterValues & */ global::MbMiterValues*) cObj;
      }
    }
    
    
    
    internal override IntPtr SysIntPtr { get { return MPtr; } }

  

    internal unsafe void ReplaceNPtr(/* MbMiterValues * */ global::MbMiterValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj) {
        base.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          base.Dispose(true);
      } else {
          base.Dispose(false);
      }
    }

    

    
  }
}

namespace BelneNor
{
  public partial class MbSlotValues : WrappedObject {

    public MbSlotValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) {}
    public MbSlotValues(IntPtr ptr) : base(ptr) {}


    /// <summary>
    /// This frees 24 bytes directly, with no destructor call before it.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      void* cObj = MPtr.ToPointer();
      Module1.delete(cObj, 24ul);
      GC.KeepAlive(this);
    }

    

    internal unsafe /* MbSlotValues * */ global::MbSlotValues* NPtr {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbSlotValues * */ global::MbSlotValues*) cObj;
      }
    }
    
    

    internal unsafe /* MbSlotValues & */ global::MbSlotValues* NRef {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbSlotValues & */ global::MbSlotValues*) cObj;
      }
    }
    
    
    
    internal override IntPtr SysIntPtr { get { return MPtr; } }

  

    internal unsafe void ReplaceNPtr(/* MbSlotValues * */ global::MbSlotValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj) {
        base.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          base.Dispose(true);
      } else {
          base.Dispose(false);
      }
    }

    

    
  }
}

namespace BelneNor
{
  public class MbEdgeFacesIndexes : WrappedObject {

    public MbEdgeFacesIndexes(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) {}
    public MbEdgeFacesIndexes(IntPtr ptr) : base(ptr) {}


    /// <summary>
    /// Release goes through a dedicated native delete function instead of a sized free.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
          void* cObj = MPtr.ToPointer();
      Module1.MbEdgeFacesIndexes_Delete(cObj);
      GC.KeepAlive(this);
    }

    

    internal unsafe /* MbEdgeFacesIndexes * */ global::MbEdgeFacesIndexes* NPtr {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbEdgeFacesIndexes * */ global::MbEdgeFacesIndexes*) cObj;
      }
    }
    
    

    internal unsafe /* MbEdgeFacesIndexes & */ global::MbEdgeFacesIndexes* NRef {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbEdgeFacesIndexes & */ global::MbEdgeFacesIndexes*) cObj;
      }
    }
    
    
    
    internal override IntPtr SysIntPtr { get { return MPtr; } }

  

    internal unsafe void ReplaceNPtr(/* MbEdgeFacesIndexes * */ global::MbEdgeFacesIndexes* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj) {
        base.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          base.Dispose(true);
      } else {
          base.Dispose(false);
      }
    }

    

    
  }
}

namespace BelneNor
{
  public class MbCoonsPatchSurface : MbSurface {
    /// <summary>
    /// Construction is handed straight to MbSurface.
    /// </summary>
    public MbCoonsPatchSurface(MbRefItemPtr /* const MbRefItemPtr & */ ptr) : base(ptr) {}
    public unsafe MbCoonsPatchSurface(/* const MbRefItem * const & */ global::MbRefItem* ptr) : base(ptr) {}

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          base.Dispose(true);
      } else {
          base.Dispose(false);
      }
    }

  }
}

namespace BelneNor
{
    public sealed class ExceptionMode
    {
      /// <summary>
      /// This reads and writes a single process-wide native switch that is shared by all threads
      /// and callers.
      /// </summary>
      public static /* MbBool & */ bool Enable {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
          return Module1.ExceptionMode_GetEnable();
        }
        
        [param: MarshalAs(UnmanagedType.U1)]
        set {
          Module1.ExceptionMode_SetEnable(value);
        }
        
      }
    }
}



namespace BelneNor
{
  // Класс для работы операции FatalErrorHandler
    public sealed class FatalErrorHandler
    {
      /// <summary>
      /// The error code is cast to and from the native result enumeration on each access.
      /// </summary>
      public static MbResultType Error {
        get {
          return ( MbResultType ) Module1.FatalErrorHandler_GetError();
        }
        
        set {
          Module1.FatalErrorHandler_SetError( ( /* MbResultType */ global::MbResultType ) value);
        }
        
      }
      public static /* MbBool */ bool HasError {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
          return Module1.FatalErrorHandler_HasError();
        }
        
      }
      [return: MarshalAs(UnmanagedType.U1)]
      public static /* MbBool */ bool Init() {
        return Module1.FatalErrorHandler_Init();
      }
      
      public static void Recover() {
        Module1.FatalErrorHandler_Recover();
      }
      
      [return: MarshalAs(UnmanagedType.U1)]
      public static /* MbBool */ bool IsEnoughMemory() {
        return Module1.FatalErrorHandler_IsEnoughMemory();
      }
    }
}

namespace BelneNor
{
    /// <summary>
    /// The struct holds no state, and both members forward one native call each.
    /// </summary>
    public struct ParallelRegion
    {
      public static void EnterParallelRegion() {
          Module1.EnterParallelRegion();
      }
      public static void ExitParallelRegion() {
          Module1.ExitParallelRegion();
      }
    }
}


namespace BelneNor
{
  public partial class MbPrimitive : MbRefItem, IMbAttributeContainer {
    /// <summary>
    /// The managed pointer is converted implicitly to the raw native item before the base
    /// constructor is called.
    /// </summary>
    public unsafe MbPrimitive(MbRefItemPtr /* const MbRefItemPtr & */ ptr) : base(/*MbRefItemPtr*/ptr.op_Implicit()) {}
    public unsafe MbPrimitive(/* const MbRefItem * const & */ global::MbRefItem* ptr) : base(ptr) {}

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          base.Dispose(true);
      } else {
          base.Dispose(false);
      }
    }

  }
}


namespace BelneNor
{
  public partial class MbGrid : MbPrimitive {
    public MbGrid(MbRefItemPtr ptr) : base(ptr) {}
    public unsafe MbGrid(/* const MbRefItem * const & */ global::MbRefItem* ptr) : base(ptr) {}

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          base.Dispose(true);
      } else {
          base.Dispose(false);
      }
    }

  }
}

namespace BelneNor
{
  public partial class MbCube : WrappedObject {

    /// <summary>
    /// Both point views start empty and are created only when pmin or pmax is first read.
    /// </summary>
    public MbCube(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) {
      m_pmin = null;
      m_pmax = null;
    }
    public MbCube(IntPtr ptr) : base(ptr) {
      m_pmin = null;
      m_pmax = null;
    }

    // Проверить точку на принадлежность габариту
    [return: MarshalAs(UnmanagedType.U1)]
      public unsafe /* MbBool */ bool Contains(MbFloatPoint3D /* const MbFloatPoint3D & */ p , double eps) {

      // Parameters[0]
      /* const MbFloatPoint3D & */ global::MbFloatPoint3D* pointPtr = p.NPtr;

      // Parameters[1]
      double _tmpValue = eps;
      // eps is passed as the tolerance for the containment test.
      bool _tmpRes = Module1.MbCube_ContainsFloatPoint((/* const MbCube * const this */ global::MbCube*) MPtr.ToPointer(), /* const MbFloatPoint3D & */ pointPtr, _tmpValue);
          GC.KeepAlive(this);
          return _tmpRes;

  }

    // Проверить точку на принадлежность габариту
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe /* MbBool */ bool Contains(MbFloatPoint3D /* const MbFloatPoint3D & */ p) {

      // Parameters[0]
      /* const MbFloatPoint3D & */ global::MbFloatPoint3D* pointPtr = p.NPtr;
      // This overload passes no tolerance, so the native default tolerance applies.
      bool _tmpRes = Module1.MbCube_ContainsFloatPoint((/* MbCube * */ global::MbCube*) MPtr.ToPointer(), /* const MbFloatPoint3D & */ pointPtr);
          GC.KeepAlive(this);
          return _tmpRes;

  }

    // Проверить точку на принадлежность габариту
    [return: MarshalAs(UnmanagedType.U1)]
      public unsafe /* MbBool */ bool Contains(MbCartPoint3D /* const MbCartPoint3D & */ p , double eps) {

      // Parameters[0]
      /* const MbCartPoint3D & */ global::MbCartPoint3D* pointPtr = p.NPtr;

      // Parameters[1]
      double _tmpValue = eps;
      // eps is passed as the tolerance for the containment test.
      bool _tmpRes = Module1.MbCube_ContainsCartPoint((/* const MbCube * const this */ global::MbCube*) MPtr.ToPointer(), /* const MbCartPoint3D & */ pointPtr, _tmpValue);
          GC.KeepAlive(this);
          return _tmpRes;

  }

    // Проверить точку на принадлежность габариту
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe /* MbBool */ bool Contains(MbCartPoint3D /* const MbCartPoint3D & */ p) {

      // Parameters[0]
      /* const MbCartPoint3D & */ global::MbCartPoint3D* pointPtr = p.NPtr;
      // This overload passes no tolerance, so the native default tolerance applies.
      bool _tmpRes = Module1.MbCube_ContainsCartPoint((/* MbCube * */ global::MbCube*) MPtr.ToPointer(), /* const MbCartPoint3D & */ pointPtr);
          GC.KeepAlive(this);
          return _tmpRes;

  }

    

    MbCartPoint3D m_pmin;
    /// <summary>
    /// pmin is created lazily and cached on first read. It is a non-owning view built from the
    /// cube's own native pointer, so disposing it never frees the cube's memory.
    /// </summary>
    public unsafe /* MbCartPoint3D & */ MbCartPoint3D pmin { get {
            /* MbCube * */ global::MbCube* cObj = (global::MbCube*) MPtr.ToPointer();

      if ((MbCartPoint3D) null == m_pmin)
      {
          m_pmin = new MbCartPoint3D((global::MbCartPoint3D *) cObj, false);
      }
      return m_pmin;
    } }

    
    MbCartPoint3D m_pmax;
    
    public unsafe /* MbCartPoint3D & */ MbCartPoint3D pmax { get {
            /* MbCube * */ global::MbCube* cObj = (global::MbCube*) MPtr.ToPointer();
      if ((MbCartPoint3D) null == m_pmax)
      {
          m_pmax = new MbCartPoint3D((global::MbCartPoint3D *) ((byte *) cObj + 24), false);
      }
      return m_pmax;
    } }


    /// <summary>
    /// Release goes through a dedicated native delete function.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      void* cObj = MPtr.ToPointer();
      Module1.MbCube_Delete(cObj);
      GC.KeepAlive(this);
    }

    

    internal unsafe /* MbCube * */ global::MbCube* NPtr {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbCube * */ global::MbCube*) cObj;
      }
    }
    
    

    internal unsafe /* MbCube & */ global::MbCube* NRef {
        get {
        void* cObj = MPtr.ToPointer();
        return (/* MbCube & */ global::MbCube*) cObj;
      }
    }
    
    
    
    internal override IntPtr SysIntPtr { get { return MPtr; } }

  

    internal unsafe void ReplaceNPtr(/* MbCube * */ global::MbCube* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj) {
        base.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
          base.Dispose(true);
      } else {
          base.Dispose(false);
      }
    }

    

    
  }
}
