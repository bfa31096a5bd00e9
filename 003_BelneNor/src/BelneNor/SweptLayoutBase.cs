/*
 * Holds the native swept-layout pointer and ownership flag for layout wrappers; unlike the other
 * swept bases, deletion goes through the abstract DeleteNObj so each subclass calls its own native
 * destructor.
 */
using System;

namespace BelneNor
{
	public abstract partial class SweptLayoutBase : IDisposable
	{
		private unsafe global::MbSweptLayout* _ptr;
		bool _isPointerOwner;
		/// <summary>
		/// DeleteNObj runs only for an owned, non-null pointer, and the pointer is cleared
		/// afterwards so repeated disposal does nothing.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (_isPointerOwner && _ptr != null) DeleteNObj(); _ptr = null; }

		protected abstract void DeleteNObj();

		protected unsafe global::MbSweptLayout* RootNPtr
		{
			get
			{
				return _ptr;
			}
		}

		protected unsafe global::MbSweptLayout* RootNRef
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
		/// <summary>
		/// The old object is deleted only when asked and only if this wrapper owned it.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbSweptLayout* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
		{
			if(needDeleteExistingObj) TryDeleteNObj();
			_ptr = newPtr;
			_isPointerOwner = isPointerOwner;
		}
		#region Constructors

		unsafe protected SweptLayoutBase(global::MbSweptLayout* ptr, bool pointerOwner)
		{
			_ptr = ptr;
			_isPointerOwner = pointerOwner;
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
