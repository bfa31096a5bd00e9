using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
  public sealed partial class MbSheetMetalBend_RPArraysRPArray : IDisposable
  {
    // Use Block40Record76 in calls to unmanaged functions
    unsafe internal Block40Record76* MbSheetMetalBend_RPArraysRPArrayNPtr () { return m_naa; }

    // Use Block40Record76 in calls to unmanaged functions
    unsafe internal Block40Record76* MbSheetMetalBend_RPArraysRPArrayNRef () { return m_naa; }

    // ADAPTIVE BASE API - interface of base array: see its interface in DConstArrays library


    // Always use NPtr below
    unsafe public ushort Delta { get  {var __ret__ = Module1.nmf (m_naa); GC.KeepAlive (this); return __ret__; } set {Module1.nmf (m_naa, value); GC.KeepAlive (this); }  }

    // Upper bound of allocated memory - this is actual upper limit in array
    // Always use NPtr below
    unsafe public ulong Upper { get  {var __ret__ = Module1.nmg (m_naa); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public bool Empty { [return: MarshalAs(UnmanagedType.U1)] get  {var __ret__ = Module1.nmd (m_naa); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public ulong Size { get  {var __ret__ = Module1.nmc (m_naa); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public SizeT Reserve { set  {Module1.nmb (m_naa, value.Value); GC.KeepAlive (this); }  }

    // Always use NPtr below
    unsafe public ulong Capacity { get  {var __ret__ = Module1.nma (m_naa); GC.KeepAlive (this); return __ret__; }  }

    // In debug build checks that i < Size and throws exception if not.
    // Returns reference to an object existing at position "i" in array.
    // Always use NPtr below
    unsafe public MbSheetMetalBend_RPArray this[SizeT i]
    {
      get
      {
        SizeT _i = i;
        // The sub-array address at i is the key; a sub-array added through Add returns the wrapper
        // given there.
        Block40Record51** naTempLink = Module1.nmu(m_naa, _i.Value);
        IntPtr iNPtrKey = new IntPtr(*naTempLink);
        MbSheetMetalBend_RPArray item;
        if(m_subArrays.ContainsKey(iNPtrKey))
        {
          _i = i;
          Block40Record51** wTempLink = Module1.nmu(m_naa, _i.Value);
          IntPtr wNPtrKey = new IntPtr(*wTempLink);
          // Looks the address up again under the same index and returns the stored wrapper.
          item = m_subArrays[wNPtrKey];
        }

        else
        {
          _i = i;
          // A sub-array with no stored wrapper gets a new non-owning wrapper on every access,
          // because this one is not stored in the map.
          item = new MbSheetMetalBend_RPArray (*Module1.nmu (m_naa, _i.Value), false);
        }
        
        GC.KeepAlive(this);
        return item;
      }
    }

    // Add()
    // Function is dims: created and released in an one module (programm or dll).
    // Always use NPtr functions below.
    unsafe public void Add (MbSheetMetalBend_RPArray obj)
    {
      // Appends natively and then stores the wrapper under its native address, so later indexing
      // returns this same object.
      Module1.nmt (m_naa, obj.MbSheetMetalBend_RPArrayNPtr());
      IntPtr iNPtrKey = new IntPtr (obj.MbSheetMetalBend_RPArrayNPtr());
      m_subArrays.Add(iNPtrKey, obj);
      GC.KeepAlive(this);
    }

    [HandleProcessCorruptedStateExceptions]
    protected void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        // Both branches release through xie.
        this.xie ();
      }

      else
      {
        this.xie ();
      }
    }

    public void Dispose ()
    {
      this.Dispose (true);
      GC.SuppressFinalize (this);
    }

    // Private data

    unsafe private Block40Record76* m_naa;
    private readonly TelvoVel.RPArrayWrapperMap m_subArrays;
    /* enumerator not introduced */
  }
}
