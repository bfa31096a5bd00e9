/*
 * Wraps a native stamping-parameter object through the WrappedObject base, which holds its address
 * as MPtr; NPtr and NRef reinterpret that address as the native type for internal callers.
 */
using System;

namespace BelneNor
{
	/// <summary>
	/// Параметры для объединения тела-инструмента с элементом листового тела.
	/// </summary>
	public partial class MbStampingValues : WrappedObject
	{
		#region Constructors

		public MbStampingValues(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{

		}


		public MbStampingValues(IntPtr ptr) : base(ptr)
		{

		}

		#endregion

		#region Destructor
		/// <summary>
		/// Frees the native object by passing its address and a fixed constant to Module1.delete.
		/// </summary>
		unsafe protected override void DestroyNativeObject()
		{
			Module1.delete(MPtr.ToPointer(), 48);
			GC.KeepAlive(this);
		}

		#endregion

		#region Properties
		internal unsafe global::MbStampingValues* NPtr
		{
			get
			{
				var p = MPtr;
				return (global::MbStampingValues*)p.ToPointer();
			}
		}

		internal unsafe global::MbStampingValues* NRef
		{
			get
			{
			var p = MPtr;
				return (global::MbStampingValues*)p.ToPointer();
			}
		}
		internal override IntPtr SysIntPtr
		{
			get
			{return MPtr;
			}
		}
		/// <summary>
		/// Converts the typed pointer to IntPtr and defers to the base overload, so ownership and
		/// deletion follow the base rules.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbStampingValues* ptr, bool isPointerOwner, bool needDeleteExistingObj)
		{
IntPtr iptr = new IntPtr(ptr);
			this.ReplaceNPtr(iptr, isPointerOwner, needDeleteExistingObj);

		}
		#endregion

		#region IDisposable Support
		/// <summary>
		/// Both branches end in base.Dispose with the same flag; the finally block makes the
		/// disposing branch reach it.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{

				try
				{
				}

				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}

		}


		#endregion

	}

}
