/*
 * Three parallel abstract bases each wrap a raw native pointer, to MbSweptData, MbSweptSide or
 * SweptValues, together with a flag saying whether the wrapper owns that object. Derived wrappers
 * read the pointer through RootNPtr or RootNRef and cast it to their own native type before
 * passing it to Module1 calls. Ownership decides release: TryDeleteNObj calls the matching Module1
 * delete only for an owned, non-null pointer, then clears the pointer either way, so Dispose,
 * ReplaceNPtr and IsEmptyWrapper all see the same state afterwards.
 */
using System;

namespace BelneNor
{
	public abstract partial class SweptDataBase : IDisposable
	{
		private unsafe global::MbSweptData* _ptr;
		/// <summary>
		/// True when this wrapper must free the native object; a borrowed pointer (false) is only
		/// forgotten, never deleted.
		/// </summary>
		bool _isPointerOwner;
		/// <summary>
		/// Clearing _ptr even when nothing was deleted makes a second call a no-op, so after
		/// Dispose IsEmptyWrapper reports true and a repeated Dispose finds null.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (_isPointerOwner && _ptr != null) Module1.DeleteMbSweptData(_ptr); _ptr = null; }

		protected unsafe global::MbSweptData* RootNPtr
		{
			get
			{
				return _ptr;
			}
		}

		protected unsafe global::MbSweptData* RootNRef
		{
			get
			{
				return _ptr;
			}
		}

		internal bool IsPointerOwner
		{
			get
			{
				return _isPointerOwner;
			}
		}
		#region Constructors

		unsafe protected SweptDataBase(global::MbSweptData* ptr, bool pointerOwner)
		{
			_ptr = ptr;
			_isPointerOwner = pointerOwner;
		}

		#endregion


		#region Properties
		public bool IsEmptyWrapper
		{
			get { unsafe { return _ptr == null; } }
		}

		/// <summary>
		/// Swaps in another native object; with needDeleteExistingObj false the old object is
		/// simply dropped from this wrapper even if it was owned, so someone else must then free
		/// it. The MPtr setters pass false, false, turning the wrapper into a non-owning view.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbSweptData* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
		{
			if(needDeleteExistingObj) TryDeleteNObj();
			_ptr = newPtr;
			_isPointerOwner = isPointerOwner;
		}
		#endregion

		#region IDisposable Support

		/// <summary>
		/// The disposing and finalizer paths release the native object the same way, through
		/// TryDeleteNObj.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				TryDeleteNObj();
			}
			else
			{
				TryDeleteNObj();
			}

		}

		public void Dispose()
		{
			Dispose(true);
			// Finalization is skipped once the native object has been released explicitly.
			GC.SuppressFinalize(this);
		}
		#endregion
	}

	public abstract partial class SweptSideBase : IDisposable
	{
		private unsafe global::MbSweptSide* _ptr;
		bool _isPointerOwner;
		private unsafe void TryDeleteNObj() { if (_isPointerOwner && _ptr != null) Module1.DeleteMbSweptSide(_ptr); _ptr = null; }

		protected unsafe global::MbSweptSide* RootNPtr
		{
			get
			{
				return _ptr;
			}
		}

		protected unsafe global::MbSweptSide* RootNRef
		{
			get
			{
				return _ptr;
			}
		}

		internal bool IsPointerOwner
		{
			get
			{
				return _isPointerOwner;
			}
		}
		#region Constructors

		unsafe protected SweptSideBase(global::MbSweptSide* ptr, bool pointerOwner)
		{
			_ptr = ptr;
			_isPointerOwner = pointerOwner;
		}

		#endregion


		#region Properties
		public bool IsEmptyWrapper
		{
			get { unsafe { return _ptr == null; } }
		}

		internal unsafe void ReplaceNPtr(global::MbSweptSide* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
		{
			if(needDeleteExistingObj) TryDeleteNObj();
			_ptr = newPtr;
			_isPointerOwner = isPointerOwner;
		}
		#endregion

		#region IDisposable Support

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				TryDeleteNObj();
			}
			else
			{
				TryDeleteNObj();
			}

		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}

	public abstract partial class SweptValuesBase : IDisposable
	{
		private unsafe global::SweptValues* _ptr;
		bool _isPointerOwner;
		private unsafe void TryDeleteNObj() { if (_isPointerOwner && _ptr != null) Module1.DeleteSweptValues(_ptr); _ptr = null; }

		protected unsafe global::SweptValues* RootNPtr
		{
			get
			{
				return _ptr;
			}
		}

		protected unsafe global::SweptValues* RootNRef
		{
			get
			{
				return _ptr;
			}
		}

		internal bool IsPointerOwner
		{
			get
			{
				return _isPointerOwner;
			}
		}
		#region Constructors

		unsafe protected SweptValuesBase(global::SweptValues* ptr, bool pointerOwner)
		{
			_ptr = ptr;
			_isPointerOwner = pointerOwner;
		}

		#endregion


		#region Properties
		public bool IsEmptyWrapper
		{
			get { unsafe { return _ptr == null; } }
		}

		internal unsafe void ReplaceNPtr(global::SweptValues* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
		{
			if(needDeleteExistingObj) TryDeleteNObj();
			_ptr = newPtr;
			_isPointerOwner = isPointerOwner;
		}
		#endregion

		#region IDisposable Support

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				TryDeleteNObj();
			}
			else
			{
				TryDeleteNObj();
			}

		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}

}
