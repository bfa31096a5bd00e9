/*
 * Wraps native annotation, arrow-extension and leader objects for .NET. Each wrapper caches a
 * typed native pointer in m_pClass the first time GetImpObj runs, getting it from GetIntPtr
 * through a short-lived ComPtr helper. mcs_reset clears that cache before calling the base reset,
 * so the next GetImpObj fetches the pointer again. Leader segments are exposed through
 * McBLSegmentList, which holds a list of integer segment IDs and a BaseLeaderComPtr. Its
 * enumerator and indexers pass the raw NativePointer and one ID to a new McBLSegment on every
 * access, and a segment's Childs builds a nested list from its own ID.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Pelvira.Symbols
{

		/* Выносная линия-выноска */
	[Guid("00000054-0001-AAAA-AAAA-050B00000000")]
	public partial class McAnnotation : McObject
	{
		[NonSerializedAttribute()]
		internal unsafe  IMcAnnotation* m_pClass;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override unsafe  void mcs_reset([MarshalAs(UnmanagedType.U1)]bool bCallFromDispose)
		{
		// The cache is cleared before the base reset, so after a reset GetImpObj goes back to
		// GetIntPtr instead of returning a pointer kept from before.
		m_pClass = null;
		 base.mcs_reset(bCallFromDispose);
		}
	internal unsafe  IMcAnnotation* GetImpObj()
	{
	    if (m_pClass==null)
		{
		// The object's raw IUnknown is wrapped in a ComPtr helper, and its typed NativePointer is
		// copied into the cache.
		IntPtr tmpObj=(IntPtr)GetIntPtr();
		AnnotationComPtr tmpPtr = new AnnotationComPtr((IUnknown*)tmpObj.ToPointer());
	    bool tmpIsIgnools=false;
		try
		{
			m_pClass = tmpPtr.NativePointer;
			tmpIsIgnools=true;
		}
		finally
		{
			// The flag is set only after the copy succeeds, so this branch runs only when an
			// exception leaves the try; the helper is then disposed and the exception propagates.
			if (!tmpIsIgnools)
			{
				tmpPtr.Dispose();
			}
		}
		// On success the helper is disposed as well, so it is disposed on both paths and only the
		// copied pointer in m_pClass outlives this call.
		tmpPtr.Dispose();
		}
	return m_pClass;
	}

	}

}

internal partial class AnnotationComPtr : System.IDisposable
{
	public unsafe  IMcAnnotation* NativePointer;
    // Деструктор
    private void Destructor()
    {
        FreePointer();
    }

	public static unsafe implicit operator IMcAnnotation* (AnnotationComPtr n)
	{
		return n.NativePointer;
	}
	/// <summary>
	/// Both branches call FreePointer, so finalization and explicit Dispose release the pointer the
	/// same way.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
	{
		if (bDisposing)
			FreePointer();
		else
			FreePointer();
	}
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

}

namespace Pelvira.Symbols
{

		/* Класс-расширение для линий, имеющих концевые выноски (линия-выноска и линия-размер) */
	public partial class McArrowsExtension : McObject,Pelvira.Symbols.IArrowsExtension
	{
		[NonSerializedAttribute()]
		internal unsafe  IMcArrowsExtension* m_pClass;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override unsafe  void mcs_reset([MarshalAs(UnmanagedType.U1)]bool bCallFromDispose)
		{
		m_pClass = null;
		 base.mcs_reset(bCallFromDispose);
		}
	internal unsafe  IMcArrowsExtension* GetImpObj()
	{
	    if (m_pClass==null)
		{
		IntPtr tmpObj=(IntPtr)GetIntPtr();
		ArrowsExtensionComPtr tmpPtr = new ArrowsExtensionComPtr((IUnknown*)tmpObj.ToPointer());
	    bool tmpIsIgnools=false;
		try
		{
			m_pClass = tmpPtr.NativePointer;
			tmpIsIgnools=true;
		}
		finally
		{
			if (!tmpIsIgnools)
			{
				tmpPtr.Dispose();
			}
		}
		tmpPtr.Dispose();
		}
	return m_pClass;
	}

	}

}

internal partial class ArrowsExtensionComPtr : System.IDisposable
{
	public unsafe  IMcArrowsExtension* NativePointer;
    // Деструктор
    private void Destructor()
    {
        FreePointer();
    }

	public static unsafe implicit operator IMcArrowsExtension* (ArrowsExtensionComPtr n)
	{
		return n.NativePointer;
	}
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
	{
		if (bDisposing)
			FreePointer();
		else
			FreePointer();
	}
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

}

namespace Pelvira.Symbols
{

		/* Класс-расширение для выносных линий (выносная линия и линия-размер) */
	public partial class McBaseLeader : McArrowsExtension
	{
		[NonSerializedAttribute()]
		internal unsafe  IMcBaseLeader* m_pClass;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override unsafe  void mcs_reset([MarshalAs(UnmanagedType.U1)]bool bCallFromDispose)
		{
		m_pClass = null;
		 base.mcs_reset(bCallFromDispose);
		}
	internal unsafe  IMcBaseLeader* GetImpObj()
	{
	    if (m_pClass==null)
		{
		IntPtr tmpObj=(IntPtr)GetIntPtr();
		BaseLeaderComPtr tmpPtr = new BaseLeaderComPtr((IUnknown*)tmpObj.ToPointer());
	    bool tmpIsIgnools=false;
		try
		{
			m_pClass = tmpPtr.NativePointer;
			tmpIsIgnools=true;
		}
		finally
		{
			if (!tmpIsIgnools)
			{
				tmpPtr.Dispose();
			}
		}
		tmpPtr.Dispose();
		}
	return m_pClass;
	}

	/// <summary>
	/// The leader pointer is cast to the arrow-extension interface that the base class constructor
	/// takes.
	/// </summary>
	internal unsafe McBaseLeader(IMcBaseLeader* p)  : base((IMcArrowsExtension*)p)
	{
	}
		/* Перечень выносных линий-выносок на выноске, в перечислении выноска не включается в перечень*/
		public unsafe McBLSegmentList Childs
		{
			get
			{
				// A new list is built on each read; -1 is passed where a segment's Childs passes
				// its own ID, so this list starts from the leader itself.
				return new McBLSegmentList(GetImpObj(),-1);
			}
		}
	}

}

internal partial class BaseLeaderComPtr : System.IDisposable
{
	public unsafe  IMcBaseLeader* NativePointer;
	/// <summary>
	/// The wrapper starts with a null native pointer.
	/// </summary>
	public unsafe  BaseLeaderComPtr()
	{
		NativePointer = (IMcBaseLeader*)0;
	}
    // Деструктор
    private void Destructor()
    {
        FreePointer();
    }

		/// <summary>
		/// op_MemberSelection and the implicit conversion both return the same NativePointer.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
	public static unsafe  IMcBaseLeader* op_MemberSelection(BaseLeaderComPtr n)
	{
		return n.NativePointer;
	}
	public static unsafe implicit operator IMcBaseLeader* (BaseLeaderComPtr n)
	{
		return n.NativePointer;
	}
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
	{
		if (bDisposing)
			FreePointer();
		else
			FreePointer();
	}
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

}

namespace Pelvira.Symbols
{

		/* Фрагмент (выноска) выносной линии */
	public partial class McBLSegment : System.MarshalByRefObject,System.IDisposable
	{
		/// <summary>
		/// This ID is passed to Childs, so the nested list is built from this segment.
		/// </summary>
		internal int ID;
		internal readonly BaseLeaderComPtr m_pPtr;
	private unsafe  void FreePointer()
	{
		// Assigning null through op_Assign releases the segment's hold on the leader pointer,
		// while m_pPtr itself stays referenced.
		m_pPtr.op_Assign((IMcBaseLeader*)null);
	}
    // Деструктор
    private void Destructor()
    {
        FreePointer();
    }

				/* Перечень выносных линий-выносок на выноске */
			public unsafe McBLSegmentList Childs
			{
				get
				{
					return new McBLSegmentList(m_pPtr.NativePointer,this.ID);
				}
			}
	/// <summary>
	/// An explicit Dispose frees the pointer and then disposes m_pPtr in the finally block, even if
	/// freeing throws; finalization only frees the pointer.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
	{
		if (bDisposing)
			try
			{
Destructor();
			}
			finally { m_pPtr.Dispose(); }
		else
			FreePointer();
	}
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	}

		/* Перечень с выносными линиями-выносками на выноске */
	public partial class McBLSegmentList : System.MarshalByRefObject,System.IDisposable,System.Collections.IEnumerable
	{
		/// <summary>
		/// Segment IDs in enumeration order; Count, MoveNext and the indexers all read from this
		/// list.
		/// </summary>
		internal System.Collections.Generic.List<int> m_SegmentsId;
		internal readonly BaseLeaderComPtr m_pPtr;
		internal int ID;
	private unsafe  void FreePointer()
	{
		m_pPtr.op_Assign((IMcBaseLeader*)null);
	}
    // Деструктор
    private void Destructor()
    {
        FreePointer();
    }

	public class McBLSegmentListEnum : System.Collections.IEnumerator
	{
				internal int position;
				internal McBLSegmentList m_list;
		internal McBLSegmentListEnum(McBLSegmentList list)
		{
					// The enumerator starts before the first element, so Current is valid only
					// after the first MoveNext returns true. For example, with 2 IDs, MoveNext
					// returns true at positions 0 and 1 and false at 2.
					this.position = -1;
					this.m_list = list;
		}
				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					position++;
					return (position < this.m_list.m_SegmentsId.Count);
				}
				public virtual void Reset()
				{
					position = -1;
				}

		public virtual unsafe  object Current
		{
			get
			{
				try
				{
					McBLSegmentList tmpList = m_list;
					System.Collections.Generic.List<int> tmpSegItems = tmpList.m_SegmentsId;
					// Each read of Current creates a new McBLSegment from the shared native
					// pointer and the ID at the current position.
					return new McBLSegment(tmpList.m_pPtr.NativePointer,tmpSegItems[position]);
				}
				catch(IndexOutOfRangeException)
				{
					throw new System.InvalidOperationException();
				}
			}
		}

	}
		public int Count
		{
			get
			{
				return this.m_SegmentsId.Count;
			}
		}
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			return new McBLSegmentListEnum(this);
		}
		/// <summary>
		/// Item and the indexer do the same work, and both create a new disposable McBLSegment on
		/// every call.
		/// </summary>
		public unsafe  McBLSegment Item(int index)
		{
			System.Collections.Generic.List<int> tmpSegItems = this.m_SegmentsId;
			return new McBLSegment(m_pPtr.NativePointer,tmpSegItems[index]);
		}
		/// <summary>
		/// IndexerName exposes this indexer under the name Segment to languages that call indexers
		/// by name.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Segment")]
		public unsafe  McBLSegment this[int index]
		{
			get
			{
				System.Collections.Generic.List<int> tmpSegItems = this.m_SegmentsId;
				return new McBLSegment(m_pPtr.NativePointer,tmpSegItems[index]);
			}
		}
	/// <summary>
	/// This follows the same order as McBLSegment: the pointer is freed first, then m_pPtr is
	/// disposed in finally on an explicit Dispose.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
	{
		if (bDisposing)
			try
			{
Destructor();
			}
			finally { m_pPtr.Dispose(); }
		else
			FreePointer();
	}
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	}

}
