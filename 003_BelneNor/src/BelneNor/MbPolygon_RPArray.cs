/*
 * Presents a native array, reached through m_na, as an enumerable collection of MbPolygon objects,
 * with GC.KeepAlive(this) after every native call. Wrappers built by ActualTypeObjFactory.wkl are
 * cached in a PolygonWrapperMap keyed by the element pointer. Because that map ignores an Add for
 * a key it already holds, the first wrapper stored for an address is the one that later reads
 * return. DetachAll, RemoveInd and Adjust update the cache when the native array changes, and the
 * Enumerator reads through the indexer.
 */
using System;
using System.Runtime.InteropServices;
namespace BelneNor {

/** <summary>Dynamic array of MbPolygon pointers</summary> */
	public sealed partial class MbPolygon_RPArray : System.Collections.Generic.IEnumerable<MbPolygon>,  IDisposable {

	/// <summary>
	/// Native array used by every member; both the NPtr and the NRef accessors return it unchanged.
	/// </summary>
	unsafe private Block40Record44* m_na;
	private bool m_pointerOwner;
	/// <summary>
	/// Cache keyed by the element pointer stored in each slot; it is shared by the indexer and
	/// Update.
	/// </summary>
	private readonly TelvoVel.PolygonWrapperMap m_holdWrappers;

	/// <summary>
	/// Calls Module1.ngm on each slot from index 0 upward. The Module1.myu bound is re-read on
	/// every pass, and an array where that bound is 0 gets no call.
	/// </summary>
	unsafe private void DeleteItems()
	{
		ulong n = 0;
		if (0 < Module1.myu(m_na))
		{
			do
			{
				Module1.ngm(Module1.nfh(m_na, n));
				n++;
			} while (n < Module1.myu(m_na));
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Keeps src and pointerOwner as given and starts with an empty PolygonWrapperMap; src is not
	/// checked for null.
	/// </summary>
	unsafe internal MbPolygon_RPArray( Block40Record44* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
	{
		m_na = src;
		m_pointerOwner = pointerOwner;
		m_holdWrappers = new TelvoVel.PolygonWrapperMap();
	}

	unsafe internal Block40Record44* MbPolygon_RPArrayNPtr()
	{
		return m_na;
	}

	unsafe internal Block40Record44* MbPolygon_RPArrayNRef()
	{
		return m_na;
	}

	/// <summary>
	/// After AdjustHoldWrappers, visits every slot and wraps, with wkl, each element for which
	/// Module1.myb returns zero. An address that is already cached keeps its old wrapper, because
	/// PolygonWrapperMap.Add returns early for a duplicate key.
	/// </summary>
	unsafe internal void Update([MarshalAs(UnmanagedType.U1)] bool needWrapElems)
	{
		AdjustHoldWrappers();
		ulong n = 0;
		if (0 < Module1.myu(m_na))
		{
			do
			{
				global::MbPolygon** slot;
				global::MbPolygon** ptr = Module1.nfh(m_na, n);
				if (0L == Module1.myb(*(long*)ptr))
				{
					MbPolygon wrapper = (MbPolygon)ActualTypeObjFactory.wkl(*(long*)Module1.nfh(m_na, n));
					slot = Module1.nfh(m_na, n);
					IntPtr key = new IntPtr(*(long*)slot); ;
                    m_holdWrappers.Add(key, wrapper);
				}
				n++;
			} while (n < Module1.myu(m_na));
		}
		GC.KeepAlive(this);
	}

	public System.Collections.Generic.IEnumerator<MbPolygon> GetEnumerator()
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
	/// Both accessors go to Module1.myv; no range check is done here.
	/// </summary>
	public unsafe ushort Delta
	{
		get
		{
			ushort value = Module1.myv(m_na);
			GC.KeepAlive(this);
			return value;
		}
		set
		{
			Module1.myv(m_na, value);
			GC.KeepAlive(this);
		}
	}
	
	public unsafe SizeT Upper
	{
		get
		{
			SizeT value = Module1.myw(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	public unsafe bool Empty
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			
			bool value = Module1.myt(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	public unsafe SizeT Size
	{
		get
		{
			SizeT value = Module1.mys(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	public unsafe SizeT Reserve
	{
		set
		{
			SizeT value_num = value;
			Module1.myr(m_na, value_num.Value);
			GC.KeepAlive(this);
		}
	}
	
	public unsafe SizeT Capacity
	{
		get
		{
			SizeT value = Module1.myq(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	/// <summary>
	/// Looks up the slot's element pointer in the cache and builds a wrapper only on a miss. That
	/// means two reads of the same unchanged slot return the same MbPolygon object. The index is
	/// not bounds-checked on the managed side.
	/// </summary>
	public unsafe MbPolygon this[SizeT i]
	{
		get
		{
			MbPolygon wrapper;
			SizeT local_index = i;
			global::MbPolygon** slot = Module1.nfh(m_na, local_index.Value);
			IntPtr key = new IntPtr(*(long*)slot);
			if (m_holdWrappers.ContainsKey(key))
			{
				wrapper = m_holdWrappers[key];
			}
			else
			{
				SizeT local_index2 = i;
				ulong index = local_index2.Value;
				wrapper = (MbPolygon)ActualTypeObjFactory.wkl(*(long*)Module1.nfh(m_na, index));
				m_holdWrappers.Add(key, wrapper);
			}
			GC.KeepAlive(this);
			return wrapper;
		}
	}
	
	/// <summary>
	/// Forwards to Add unchanged.
	/// </summary>
	public void PushBack(MbPolygon obj)
	{
		Add(obj);
	}
	
	/// <summary>
	/// Passes each element to Module1.ngm, then calls Module1.nfe on the array, and clears the
	/// cache only after both native steps.
	/// </summary>
	public unsafe void DetachAll()
	{
		DeleteItems();
		Module1.nfe(m_na);
		m_holdWrappers.DetachAll();
		GC.KeepAlive(this);
	}
	
	/// <summary>
	/// Drops the cache entry whose key is the value returned by Module1.nfg for the index;
	/// PolygonWrapperMap.Detach does nothing for a key that is not present.
	/// </summary>
	public unsafe void RemoveInd(SizeT index)
	{
		SizeT local_index = index;
		m_holdWrappers.Detach(new IntPtr(Module1.nfg(m_na, local_index.Value)));
		GC.KeepAlive(this);
	}
	
	/// <summary>
	/// Module1.nff runs before AdjustHoldWrappers, so the cache is adjusted against the array as it
	/// stands after that call.
	/// </summary>
	public unsafe void Adjust()
	{
		Module1.nff(m_na);
		AdjustHoldWrappers();
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Steps through indices and reads Size again at each move, so changing the array during a walk
	/// changes where it ends.
	/// </summary>
	public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbPolygon>
	{
		private MbPolygon_RPArray m_array;
		private bool m_resetState;
		private ulong m_index;

		internal Enumerator(MbPolygon_RPArray array)
		{
			m_array = array;
			Reset();
		}

		/// <summary>
		/// After Reset, the first call stays at 0 instead of advancing. With Size 1 the calls
		/// return true and then false; with Size 0 the first call already returns false.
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
		/// Uses the array indexer, so the wrapper returned is the cached one for that slot.
		/// </summary>
		public MbPolygon Current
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
