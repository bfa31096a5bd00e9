/*
 * Presents a native array, reached through m_na, as an enumerable collection of MbPatchCurve
 * objects. Each member passes m_na to a Module1 function and then calls GC.KeepAlive(this), which
 * keeps this object reachable until that native call has returned. Element wrappers come from
 * ActualTypeObjFactory.wkk and are cached in m_holdWrappers, keyed by the element pointer stored
 * in each slot. The indexer and Update share that cache, DetachAll, RemoveInd and Adjust update it
 * when the native array changes, and the Enumerator reads items back through the indexer.
 */
using System;
using System.Runtime.InteropServices;
namespace BelneNor {

/** <summary>Dynamic array of MbPatchCurve pointers</summary> */
	public sealed partial class MbPatchCurve_RPArray : System.Collections.Generic.IEnumerable<MbPatchCurve>,  IDisposable {

	/// <summary>
	/// Native array that every member works on; MbPatchCurve_RPArrayNPtr and
	/// MbPatchCurve_RPArrayNRef both return this same pointer.
	/// </summary>
	unsafe private Block40Record39* m_na;
	private bool m_pointerOwner;
	/// <summary>
	/// Wrapper cache keyed by the element pointer value read from a slot, not by the slot's own
	/// address; the indexer checks it before building a new wrapper.
	/// </summary>
	private readonly TelvoVel.PatchCurveWrapperMap m_holdWrappers;

	/// <summary>
	/// Passes each slot, from index 0 upward, to Module1.ngl. The bound from Module1.mzc is read
	/// again on every pass, and the guard before the do-while means no call is made when that bound
	/// is 0.
	/// </summary>
	unsafe private void DeleteItems()
	{
		ulong n = 0;
		if (0 < Module1.mzc(m_na))
		{
			do
			{
				Module1.ngl(Module1.nen(m_na, n));
				n++;
			} while (n < Module1.mzc(m_na));
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Stores the pointer and the pointerOwner flag as given and starts with an empty cache; src is
	/// not copied or checked for null here.
	/// </summary>
	unsafe internal MbPatchCurve_RPArray( Block40Record39* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
	{
		m_na = src;
		m_pointerOwner = pointerOwner;
		m_holdWrappers = new TelvoVel.PatchCurveWrapperMap();
	}

	unsafe internal Block40Record39* MbPatchCurve_RPArrayNPtr()
	{
		return m_na;
	}

	unsafe internal Block40Record39* MbPatchCurve_RPArrayNRef()
	{
		return m_na;
	}

	/// <summary>
	/// Runs AdjustHoldWrappers first and then visits every slot. When Module1.myb returns zero for
	/// a slot's element pointer, it builds a wrapper with ActualTypeObjFactory.wkk and adds it to
	/// the cache under that pointer.
	/// </summary>
	unsafe internal void Update([MarshalAs(UnmanagedType.U1)] bool needWrapElems)
	{
		AdjustHoldWrappers();
		ulong n = 0;
		if (0 < Module1.mzc(m_na))
		{
			do
			{
				global::MbPatchCurve** slot;
				global::MbPatchCurve** ptr = Module1.nen(m_na, n);
				if (0L == Module1.myb(*(long*)ptr))
				{
					MbPatchCurve wrapper = (MbPatchCurve)ActualTypeObjFactory.wkk(*(long*)Module1.nen(m_na, n));
					slot = Module1.nen(m_na, n);
					// The key is the element pointer read from the slot, which is the same key the
					// indexer builds, so both paths find each other's wrappers.
					IntPtr key = new IntPtr(*(long*)slot); ;
                    m_holdWrappers.Add(key, wrapper);
				}
				n++;
			} while (n < Module1.mzc(m_na));
		}
		GC.KeepAlive(this);
	}

	public System.Collections.Generic.IEnumerator<MbPatchCurve> GetEnumerator()
	{
		return new Enumerator(this);
	}

	internal System.Collections.IEnumerator __GetEnumerator()
	{
		return GetEnumerator();
	}

	//explicit
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return __GetEnumerator();
    }

	/// <summary>
	/// Get and set both go to Module1.mzd on the native array; the managed side does no range
	/// check.
	/// </summary>
	public unsafe ushort Delta
	{
		get
		{
			ushort value = Module1.mzd(m_na);
			GC.KeepAlive(this);
			return value;
		}
		set
		{
			Module1.mzd(m_na, value);
			GC.KeepAlive(this);
		}
	}
	
	public unsafe SizeT Upper
	{
		get
		{
			SizeT value = Module1.mze(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	public unsafe bool Empty
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			
			bool value = Module1.mzb(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	public unsafe SizeT Size
	{
		get
		{
			SizeT value = Module1.mza(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	public unsafe SizeT Reserve
	{
		set
		{
			SizeT value_num = value;
			Module1.myz(m_na, value_num.Value);
			GC.KeepAlive(this);
		}
	}
	
	public unsafe SizeT Capacity
	{
		get
		{
			SizeT value = Module1.myx(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	/// <summary>
	/// Reads the element pointer at index i and returns the cached wrapper for it when there is
	/// one. Otherwise it builds a wrapper with ActualTypeObjFactory.wkk and caches it under that
	/// key. The index goes to native code without a bounds check.
	/// </summary>
	public unsafe MbPatchCurve this[SizeT i]
	{
		get
		{
			MbPatchCurve wrapper;
			SizeT local_index = i;
			global::MbPatchCurve** slot = Module1.nen(m_na, local_index.Value);
			IntPtr key = new IntPtr(*(long*)slot);
			if (m_holdWrappers.ContainsKey(key))
			{
				wrapper = m_holdWrappers[key];
			}
			else
			{
				SizeT local_index2 = i;
				ulong index = local_index2.Value;
				wrapper = (MbPatchCurve)ActualTypeObjFactory.wkk(*(long*)Module1.nen(m_na, index));
				m_holdWrappers.Add(key, wrapper);
			}
			GC.KeepAlive(this);
			return wrapper;
		}
	}
	
	/// <summary>
	/// Forwards to Add unchanged.
	/// </summary>
	public void PushBack(MbPatchCurve obj)
	{
		Add(obj);
	}
	
	/// <summary>
	/// The steps run in this order: every element goes through DeleteItems, then Module1.nek runs
	/// on the array, and only then is the cache cleared, so no cached wrapper remains after the
	/// call.
	/// </summary>
	public unsafe void DetachAll()
	{
		DeleteItems();
		Module1.nek(m_na);
		m_holdWrappers.DetachAll();
		GC.KeepAlive(this);
	}
	
	/// <summary>
	/// The value Module1.nem returns for the index is used as the key to drop from the wrapper
	/// cache.
	/// </summary>
	public unsafe void RemoveInd(SizeT index)
	{
		SizeT local_index = index;
		m_holdWrappers.Detach(new IntPtr(Module1.nem(m_na, local_index.Value)));
		GC.KeepAlive(this);
	}
	
	/// <summary>
	/// The native Module1.nel runs first, so AdjustHoldWrappers then sees the array after that
	/// change.
	/// </summary>
	public unsafe void Adjust()
	{
		Module1.nel(m_na);
		AdjustHoldWrappers();
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Walks indices from 0 up to Size minus 1 and reads Size again at each step, so items added or
	/// removed during a walk change where it stops.
	/// </summary>
	public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbPatchCurve>
	{
		private MbPatchCurve_RPArray m_array;
		private bool m_resetState;
		private ulong m_index;

		internal Enumerator(MbPatchCurve_RPArray array)
		{
			m_array = array;
			Reset();
		}

		/// <summary>
		/// The first call after Reset stays at index 0 instead of advancing. With Size 2, the calls
		/// return true at 0, true at 1, and then false; with Size 0, the first call returns false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool MoveNext()
		{
			ulong index = m_index;
			if (index >= m_array.Size.Value)
			{
				return false;
			}
			if (m_resetState)
			{
				m_resetState = false;
			}
			else
			{
				m_index = index + 1;
			}
			return m_index < m_array.Size.Value;
		}

		public void Reset()
		{
			m_resetState = true;
			m_index = 0;
		}

		/// <summary>
		/// Goes through the array indexer, so it returns the cached wrapper for the slot at the
		/// current index.
		/// </summary>
		public MbPatchCurve Current
		{
			get
			{
				SizeT index = (SizeT)m_index;
				return m_array[index];
			}
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}

		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	}
}
