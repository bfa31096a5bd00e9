/*
 * Presents a native array, reached through m_na, as an enumerable collection of MbPolyline3D
 * objects, calling GC.KeepAlive(this) after each native call. Wrappers made by
 * ActualTypeObjFactory.wkm are cached in a Polyline3DWrapperMap keyed by the element pointer.
 * Because that map keeps the first wrapper stored for a key, the indexer and Update hand out one
 * object per address. DetachAll, RemoveInd and Adjust keep the cache in line with native changes,
 * and the Enumerator reads through the indexer.
 */
using System;
using System.Runtime.InteropServices;
namespace BelneNor {

/** <summary>Dynamic array of MbPolyline3D pointers</summary> */
	public sealed partial class MbPolyline3D_RPArray : System.Collections.Generic.IEnumerable<MbPolyline3D>,  IDisposable {

	/// <summary>
	/// Native array pointer shared by every member and returned unchanged by both the NPtr and the
	/// NRef accessors.
	/// </summary>
	unsafe private Block40Record45* m_na;
	private bool m_pointerOwner;
	/// <summary>
	/// Maps the element pointer held in each slot to its wrapper; both the indexer and Update fill
	/// it.
	/// </summary>
	private readonly TelvoVel.Polyline3DWrapperMap m_holdWrappers;

	/// <summary>
	/// Calls Module1.ngn for each slot from index 0 upward. Module1.ngz is re-read each pass, and
	/// an array where that value is 0 is skipped entirely.
	/// </summary>
	unsafe private void DeleteItems()
	{
		ulong n = 0;
		if (0 < Module1.ngz(m_na))
		{
			do
			{
				Module1.ngn(Module1.ngy(m_na, n));
				n++;
			} while (n < Module1.ngz(m_na));
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Stores src and pointerOwner as given and creates an empty map; src is not copied or checked.
	/// </summary>
	unsafe internal MbPolyline3D_RPArray( Block40Record45* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
	{
		m_na = src;
		m_pointerOwner = pointerOwner;
		m_holdWrappers = new TelvoVel.Polyline3DWrapperMap();
	}

	unsafe internal Block40Record45* MbPolyline3D_RPArrayNPtr()
	{
		return m_na;
	}

	unsafe internal Block40Record45* MbPolyline3D_RPArrayNRef()
	{
		return m_na;
	}

	/// <summary>
	/// Runs AdjustHoldWrappers, then wraps with wkm each element whose test through Module1.myb
	/// returns zero. The cache ignores addresses that already have a wrapper.
	/// </summary>
	unsafe internal void Update([MarshalAs(UnmanagedType.U1)] bool needWrapElems)
	{
		AdjustHoldWrappers();
		ulong n = 0;
		if (0 < Module1.ngz(m_na))
		{
			do
			{
				global::MbPolyline3D** slot;
				global::MbPolyline3D** ptr = Module1.ngy(m_na, n);
				// Unlike the test in the polygon array, the value passed to Module1.myb here is
				// the stored element pointer plus 24. The key and the wkm argument still use the
				// pointer itself.
				if (0L == Module1.myb(*(long*)ptr + 24L))
				{
					MbPolyline3D wrapper = (MbPolyline3D)ActualTypeObjFactory.wkm(*(long*)Module1.ngy(m_na, n));
					slot = Module1.ngy(m_na, n);
					IntPtr key = new IntPtr(*(long*)slot); ;
                    m_holdWrappers.Add(key, wrapper);
				}
				n++;
			} while (n < Module1.ngz(m_na));
		}
		GC.KeepAlive(this);
	}

	public System.Collections.Generic.IEnumerator<MbPolyline3D> GetEnumerator()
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
	/// Both accessors go to Module1.naw with no managed range check.
	/// </summary>
	public unsafe ushort Delta
	{
		get
		{
			ushort value = Module1.naw(m_na);
			GC.KeepAlive(this);
			return value;
		}
		set
		{
			Module1.naw(m_na, value);
			GC.KeepAlive(this);
		}
	}
	
	public unsafe SizeT Upper
	{
		get
		{
			SizeT value = Module1.nax(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	public unsafe bool Empty
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			
			bool value = Module1.nav(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	public unsafe SizeT Size
	{
		get
		{
			SizeT value = Module1.nau(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	public unsafe SizeT Reserve
	{
		set
		{
			SizeT value_num = value;
			Module1.nat(m_na, value_num.Value);
			GC.KeepAlive(this);
		}
	}
	
	public unsafe SizeT Capacity
	{
		get
		{
			SizeT value = Module1.nas(m_na);
			GC.KeepAlive(this);
			return value;
		}
	}
	
	/// <summary>
	/// Returns the cached wrapper for the slot's element pointer or builds one with wkm and caches
	/// it, so repeated reads of an unchanged slot give the same object. The index is not checked
	/// before the native call.
	/// </summary>
	public unsafe MbPolyline3D this[SizeT i]
	{
		get
		{
			MbPolyline3D wrapper;
			SizeT local_index = i;
			global::MbPolyline3D** slot = Module1.ngy(m_na, local_index.Value);
			IntPtr key = new IntPtr(*(long*)slot);
			if (m_holdWrappers.ContainsKey(key))
			{
				wrapper = m_holdWrappers[key];
			}
			else
			{
				SizeT local_index2 = i;
				ulong index = local_index2.Value;
				wrapper = (MbPolyline3D)ActualTypeObjFactory.wkm(*(long*)Module1.ngy(m_na, index));
				m_holdWrappers.Add(key, wrapper);
			}
			GC.KeepAlive(this);
			return wrapper;
		}
	}
	
	/// <summary>
	/// Forwards to Add unchanged.
	/// </summary>
	public void PushBack(MbPolyline3D obj)
	{
		Add(obj);
	}
	
	/// <summary>
	/// Elements go through Module1.ngn first and the array through Module1.ngv second; the cache is
	/// cleared last.
	/// </summary>
	public unsafe void DetachAll()
	{
		DeleteItems();
		Module1.ngv(m_na);
		m_holdWrappers.DetachAll();
		GC.KeepAlive(this);
	}
	
	/// <summary>
	/// The value Module1.ngu returns for the index is the key dropped from the cache; a key that is
	/// not present is ignored.
	/// </summary>
	public unsafe void RemoveInd(SizeT index)
	{
		SizeT local_index = index;
		m_holdWrappers.Detach(new IntPtr(Module1.ngu(m_na, local_index.Value)));
		GC.KeepAlive(this);
	}
	
	/// <summary>
	/// Module1.ner runs first, so AdjustHoldWrappers sees the array after that change.
	/// </summary>
	public unsafe void Adjust()
	{
		Module1.ner(m_na);
		AdjustHoldWrappers();
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Visits indices while they are below Size, re-reading Size at each move.
	/// </summary>
	public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbPolyline3D>
	{
		private MbPolyline3D_RPArray m_array;
		private bool m_resetState;
		private ulong m_index;

		internal Enumerator(MbPolyline3D_RPArray array)
		{
			m_array = array;
			Reset();
		}

		/// <summary>
		/// After Reset, the first call does not advance. With Size 3 it yields indices 0, 1 and 2
		/// and then returns false; with Size 0 it returns false at once.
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
		/// Reads through the array indexer, so repeated reads at one index return the cached
		/// wrapper.
		/// </summary>
		public MbPolyline3D Current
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
