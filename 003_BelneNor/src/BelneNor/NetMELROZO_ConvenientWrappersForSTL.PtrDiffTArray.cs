/*
 * Wraps a native array of PtrDiffT values behind IEnumerable. The mutating members unwrap their
 * SizeT and PtrDiffT arguments and pass them, with the stored pointer, to Module1 calls. Each call
 * is followed by GC.KeepAlive, so the wrapper stays reachable for the whole call. The nested
 * Enumerator walks the array by index against its Size, which it reads again on every step.
 * Dispose hands cleanup to ycr.
 */
using System;
using System.Collections.Generic;
using TelvoVel;

namespace BelneNor {
	public sealed partial class PtrDiffT_SArray : System.Collections.Generic.IEnumerable<TelvoVel.PtrDiffT>, IDisposable {
		private unsafe Block40Record108* m_na;
		private bool m_pointerOwner;
		internal unsafe PtrDiffT_SArray(Block40Record108* src, 	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pointerOwner) {
			m_na = src;
			m_pointerOwner = pointerOwner;
		}
		internal unsafe Block40Record108* PtrDiffT_SArrayNPtr() { return m_na; }
		internal unsafe Block40Record108* PtrDiffT_SArrayNRef() { return m_na; }
		
		public System.Collections.Generic.IEnumerator<TelvoVel.PtrDiffT> GetEnumerator() {
			return new PtrDiffT_SArray.Enumerator(this);
		}
		
		internal System.Collections.IEnumerator __GetEnumerator() {
			return GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.__GetEnumerator();
		}
		public unsafe SizeT Reserve {
			set { SizeT _1_reference_to_temp = value;
				Module1.kbc(this.m_na, _1_reference_to_temp.Value, false);
				System.GC.KeepAlive(this);
				}
		}
		/// <summary>
		/// Add together with IEnumerable lets collection initializer syntax fill the array through
		/// PushBack.
		/// </summary>
		public void Add(TelvoVel.PtrDiffT v) {
			this.PushBack(v);
		}
		public unsafe void PopBack() {
			Module1.kap(m_na);
			System.GC.KeepAlive(this);
		}
		public unsafe void Resize(SizeT newSize, TelvoVel.PtrDiffT iniVal) { global::TelvoVel.PtrDiffT _1_reference_to_temp = iniVal;SizeT _2_reference_to_temp = newSize;	Module1.kbm(m_na, (_2_reference_to_temp.Value), (_1_reference_to_temp.Value));	System.GC.KeepAlive(this); }
		/// <summary>
		/// Without an initial value, new elements are filled with 0.
		/// </summary>
		public unsafe void Resize(SizeT newSize) { SizeT _1_reference_to_temp = newSize;		Module1.kbm(m_na, (_1_reference_to_temp.Value), 0L);	System.GC.KeepAlive(this); }
		/// <summary>
		/// Returns the native call's result; fillCount is passed first and startIndex second, the
		/// same order as the parameters.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool FillZero(SizeT fillCount, SizeT startIndex) { bool _ret_val_; SizeT _1_reference_to_temp = startIndex;SizeT _2_reference_to_temp = fillCount;	_ret_val_ = Module1.kbs(m_na, (_2_reference_to_temp.Value), (_1_reference_to_temp.Value));	System.GC.KeepAlive(this); return _ret_val_; }
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			ycr();
		}
		public void Dispose() {
			Dispose(true );
			 System.GC.SuppressFinalize(this);
		}
		
		
		public sealed partial class Enumerator : System.Collections.Generic.IEnumerator<TelvoVel.PtrDiffT> {
			
			private PtrDiffT_SArray m_a;
			
			/// <summary>
			/// True right after Reset, meaning the next MoveNext yields index 0 instead of
			/// advancing past it.
			/// </summary>
			private bool m_resetState;
			private ulong m_index;
			
			// No copy constructing allowed (it cannot be guaranteed
			// that the original object will not change or be deleted).
			//
			// Constructible by an enclosing object only.
			internal Enumerator(PtrDiffT_SArray a) {
				m_a = a;
				Reset();
			}
			
			/// <summary>
			/// With Size 2, the first call keeps index 0 and returns true, the second moves to 1
			/// and returns true, and the third moves to 2 and returns false. Later calls stop at
			/// the early check. With Size 0 the early check returns false at once.
			/// </summary>
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			public bool MoveNext() {
				ulong index;
				SizeT size;
				
				size = m_a.Size;
				index = m_index;
				if (!(index < (size.Value))) {
					return false;
				}
				
				if (m_resetState) {
					m_resetState = false;
				} else {
					m_index = (index + 1uL);
				}
				// Size is read again after advancing, so a shrink between calls ends the walk.
				size = m_a.Size;
				return (m_index < (size.Value));
			}
			
			public void Reset() {
				m_resetState = true;
				m_index = 0uL;
			}
			
			
			object System.Collections.IEnumerator.Current {
				get {
					return this.Current;
				}
			}
			[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
			protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			}
			public void Dispose() {
				Dispose(true );
				 System.GC.SuppressFinalize(this);
			}
		}
	}
}
namespace vc.cppcli.attributes.kl {
	/// <summary>
	/// Assembly-level marker that may be applied several times; its name argument is not stored.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
	internal class CppInlineNamespaceAttribute : Attribute {
		public CppInlineNamespaceAttribute(string /*ignored*/ name) {}
	}
}
