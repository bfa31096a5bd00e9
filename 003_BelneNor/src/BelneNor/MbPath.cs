/*
 * Sealed wrapper over a native path record held by PathWrapperBase, offering a hash, an equality
 * check and clearing, each through a native call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	using MbPath_coreType = System.IntPtr;

	public sealed class MbPath : PathWrapperBase
	{
		#region MbPath wrapper internal members
		internal unsafe MbPath_wrapper* NPtr { get { return RootNPtr; } }		
		internal unsafe MbPath_wrapper* NRef { get { return RootNPtr; } }		
		/// <summary>
		/// Setting MPtr makes the wrapper non-owning, without deleting the record it held before.
		/// </summary>
		public unsafe MbPath_coreType MPtr { 
			get { return new MbPath_coreType(RootNPtr); } 
			set { ReplaceNPtr( (MbPath_wrapper*)value.ToPointer(), false, false ); }  
		}
		internal unsafe MbPath( MbPath_wrapper* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner ) : base( ptr, pointerOwner ) { }
		#endregion

		public unsafe uint Hash
		{
			get
			{
				// The hash is computed by native code on every read.
				uint retValue = MbPath_wrapper.Hash(RootNPtr);
				GC.KeepAlive(this);
				return retValue;
			}
		}

		[SpecialName]
		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool op_Equality(MbPath l, MbPath r)
		{
			MbPath_wrapper* nPtr_0 = r.RootNPtr;
			return MbPath_wrapper.op_Equality(l.RootNPtr, nPtr_0);
		}

		/// <summary>
		/// Reinterprets the path pointer as Block40Record116 and clears it through that type's
		/// static Clear.
		/// </summary>
		public unsafe void clear()
		{
			Block40Record116.Clear((Block40Record116*)RootNPtr);
			GC.KeepAlive(this);
		}
	}
}
