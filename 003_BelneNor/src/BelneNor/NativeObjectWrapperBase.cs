/*
 * Holds one native displacement-calculator pointer together with a flag saying whether this
 * wrapper must delete it. TryDeleteNObj deletes only an owned, non-null pointer and then always
 * clears the field, so a repeated Dispose does nothing more. Both ReplaceNPtr and Dispose go
 * through TryDeleteNObj.
 */
using System;
using TelvoVel;

namespace BelneNor
{
	public abstract unsafe partial class NativeObjectWrapperBase : IDisposable
	{
		private unsafe global::MbDisplacementCalculator* m_ptr;
		private bool m_pointerOwner;
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbDisplacementCalculator(m_ptr); m_ptr = null; }

		protected unsafe global::MbDisplacementCalculator* RootNPtr
		{
			get { return m_ptr; }
		}

		protected unsafe global::MbDisplacementCalculator* RootNRef
		{
			get { return m_ptr; }
		}

		internal bool IsPointerOwner
		{
			get { return m_pointerOwner; }
		}

		protected unsafe NativeObjectWrapperBase(global::MbDisplacementCalculator* ptr, bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		/// <summary>
		/// True when the wrapper holds no native object.
		/// </summary>
		public bool IsEmptyWrapper { get { return m_ptr == null; } }

		/// <summary>
		/// With needDeleteExistingObj false, the old pointer is simply dropped.
		/// MbDisplacementCalculator's MPtr setter passes false for both flags, so a pointer set
		/// that way is not deleted on Dispose.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbDisplacementCalculator* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
			{
				TryDeleteNObj();
			}

			m_ptr = newPtr;
			m_pointerOwner = isPointerOwner;
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose(bool disposing)
		{
			TryDeleteNObj();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
