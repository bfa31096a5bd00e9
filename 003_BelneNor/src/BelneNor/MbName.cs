/*
 * Wraps a native name record. Each method passes the inherited RootNPtr to the matching static on
 * the native MbName type, returns its result, and then calls GC.KeepAlive(this), so the wrapper
 * cannot be finalized and its record released while that call is still running. Name parts are
 * read through getters and count methods, set through setter methods and write-only properties,
 * and compared with ==, != and op_LessThan. Operand names, as in SetName, Assign and the
 * comparisons, are read through their own RootNPtr.
 */
using System;
using System.Runtime.InteropServices;
using TelvoVel;
using MbName_wrapper = global::MbName; // the native name record, named so in this file only
using MbProperties_wrapper = global::MbProperties;

namespace BelneNor
{
	using MbName_coreType = System.IntPtr;

	public unsafe class MbName : NameHandleBase
	{
		#region MbName wrapper internal members
		/// <summary>
		/// NPtr and NRef return the same pointer.
		/// </summary>
		internal unsafe MbName_wrapper* NPtr { get { return RootNPtr; } }		
		internal unsafe MbName_wrapper* NRef { get { return RootNPtr; } }		
		/// <summary>
		/// MPtr exposes the pointer as an IntPtr; its setter hands the new pointer to ReplaceNPtr
		/// with both flags false.
		/// </summary>
		public unsafe MbName_coreType MPtr { 
			get { return new MbName_coreType(RootNPtr); } 
			set { ReplaceNPtr( (MbName_wrapper*)value.ToPointer(), false, false ); }  
		}
		/// <summary>
		/// Only code in this assembly can build a wrapper around an existing native record.
		/// </summary>
		internal unsafe MbName( MbName_wrapper* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner ) : base( ptr, pointerOwner ) { }
		#endregion

		/// <summary>
		/// The uint is passed through unchanged, and the native result says whether it was set.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetMainName(uint n)
		{
			bool retValue = MbName_wrapper.SetMainName(RootNPtr, n);
			GC.KeepAlive(this);
			return retValue;
		}

		/// <summary>
		/// Total is 3, the number of members before it.
		/// </summary>
		public enum BaseNameIndex{ Main = 0, First, Cut ,Total}

		/// <summary>
		/// All members are negative, from EmergencyName at -5 up to DefaultName at -1.
		/// </summary>
		public enum ReservedMainNames {
			EmergencyName = -5,
			DummyFaceName = -4,
			ReservedName = -3,
			SectionItemName = -2,
			DefaultName = -1    // name is not assigned
		}

// extended component
		public enum ExtraNameIndex { Copy = 0, Extra, Total }

		public void SetName(MbName name, [MarshalAs(UnmanagedType.U1)] bool setFlags)
		{
			// A null name throws NullReferenceException here, before any native call is made.
			MbName_wrapper* namePtr = name.RootNPtr;
			MbName_wrapper.SetName(RootNPtr, namePtr, setFlags);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// IsEmpty and SetEmpty query and reset the same native record, and each is guarded by its
		/// own KeepAlive.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsEmpty()
		{
			bool retValue = MbName_wrapper.IsEmpty(RootNPtr);
			GC.KeepAlive(this);
			return retValue;
		}


		public void SetEmpty()
		{
			MbName_wrapper.SetEmpty(RootNPtr);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The native count is converted to BelneNor.SizeT before the KeepAlive; CountBase and
		/// SizeOf follow the same pattern.
		/// </summary>
		public BelneNor.SizeT CountAll()
		{
			BelneNor.SizeT retValue;
			retValue = (BelneNor.SizeT)(MbName_wrapper.CountAll(RootNPtr));
			BelneNor.SizeT retVal_1 = retValue;
			GC.KeepAlive(this);
			return retVal_1;
		}


		public BelneNor.SizeT CountBase()
		{
			BelneNor.SizeT retValue;
			retValue = (BelneNor.SizeT)(MbName_wrapper.CountBase(RootNPtr));
			BelneNor.SizeT retVal_1 = retValue;
			GC.KeepAlive(this);
			return retVal_1;
		}

		/// <summary>
		/// Reads the base part at index i, and GetNameExtra reads the extra part the same way; no
		/// index check is made here.
		/// </summary>
		public uint GetNameBase(uint i)
		{
			uint retValue = MbName_wrapper.GetNameBase(RootNPtr, i);
			GC.KeepAlive(this);
			return retValue;
		}

		public uint GetNameExtra(uint i)
		{
			uint retValue = MbName_wrapper.GetNameExtra( RootNPtr, i );
			GC.KeepAlive(this);
			return retValue;
		}

		/// <summary>
		/// Each Is check below is a separate native query whose bool is marshalled as one byte, as
		/// the U1 attribute declares.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsCutIndex()
		{
			bool retValue = MbName_wrapper.IsCutIndex(RootNPtr);
			GC.KeepAlive(this);
			return retValue;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsCutFlag()
		{
			bool retValue = MbName_wrapper.IsCutFlag(RootNPtr);
			GC.KeepAlive(this);
			return retValue;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsSheet()
		{
			bool retValue = MbName_wrapper.IsSheet(RootNPtr);
			GC.KeepAlive(this);
			return retValue;
		}


		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsInnerBend()
		{
			bool retValue = MbName_wrapper.IsInnerBend(RootNPtr);
			GC.KeepAlive(this);
			return retValue;
		}


		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsOuterBend()
		{
			bool retValue = MbName_wrapper.IsOuterBend(RootNPtr);
			GC.KeepAlive(this);
			return retValue;
		}


		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsSideBend()
		{
			bool retValue = MbName_wrapper.IsSideBend(RootNPtr);
			GC.KeepAlive(this);
			return retValue;
		}


		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsStampRibBend()
		{
			bool retValue = MbName_wrapper.IsStampRibBend(RootNPtr);
			GC.KeepAlive(this);
			return retValue;
		}


		/// <summary>
		/// Row and column are copied to locals, and their raw Value fields are passed to native
		/// code, which reports success as a bool.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetCopyPosition(BelneNor.SizeT row, BelneNor.SizeT col)
		{
			bool retValue;
			BelneNor.SizeT retValue_0;
			BelneNor.SizeT col_0 = col;
			retValue_0 = row;
			retValue = MbName_wrapper.SetCopyPosition( RootNPtr, retValue_0.Value, col_0.Value );
			GC.KeepAlive(this);
			return retValue;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsCopied()
		{
			bool retValue = MbName_wrapper.IsCopied(RootNPtr);
			GC.KeepAlive(this);
			return retValue;
		}

		public uint Hash()
		{
			uint retValue = MbName_wrapper.Hash(RootNPtr);
			GC.KeepAlive(this);
			return retValue;
		}

		/// <summary>
		/// When either operand is null the operands are compared by reference; otherwise the
		/// comparison is done entirely by native code.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator ==(MbName left, MbName right)
		{
			if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
				return ReferenceEquals(left, right);
			MbName_wrapper* rightPtr = right.RootNPtr;
			return MbName_wrapper.op_EqualityEquality(left.RootNPtr, rightPtr);
		}


		/// <summary> Меньше? </summary>
        [System.Runtime.CompilerServices.SpecialName]
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool op_LessThan(MbName left, MbName right)
		{
			// A null operand throws NullReferenceException, because both operands are dereferenced
			// without a check.
			MbName_wrapper* rightPtr = right.RootNPtr;
			return MbName_wrapper.op_LessThan(left.RootNPtr, rightPtr);
		}


		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator !=(MbName left, MbName right)
		{
			// Mirrors ==: with a null operand the result is true unless both are null; otherwise
			// native code decides.
			if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
				return !ReferenceEquals(left, right);
			MbName_wrapper* rightPtr = right.RootNPtr;
			return MbName_wrapper.op_InequalityEquality(left.RootNPtr, rightPtr);
		}


		/// <summary>
		/// Passes the MbProperties wrapper's NPtr to native code together with this name's pointer;
		/// SetProperties does the same with its own native call.
		/// </summary>
		public void GetProperties(MbProperties props)
		{
			MbProperties_wrapper* propsPtr = props.NPtr;
			MbName_wrapper.GetProperties(RootNPtr, propsPtr);
			GC.KeepAlive(this);
		}

		public void SetProperties(MbProperties props)
		{
			MbProperties_wrapper* propsPtr = props.NPtr;
			MbName_wrapper.SetProperties(RootNPtr, propsPtr);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// PseudoCopy sits at -1, outside the 0 to 4 run of the other indexes.
		/// </summary>
		public enum EIndexes
		{
			Main = 0,
			First = 1,
			Cut = 2,
			Copy = 3,
			Extra = 4,
			PseudoCopy = -1
		}

		public BelneNor.SizeT SizeOf()
		{
			BelneNor.SizeT retValue;
			retValue = (BelneNor.SizeT)(MbName_wrapper.SizeOf(RootNPtr));
			BelneNor.SizeT retVal_1 = retValue;
			GC.KeepAlive(this);
			return retVal_1;
		}

		/// <summary>
		/// Hands both pointers to the native Assign; other must not be null, because its pointer is
		/// read first.
		/// </summary>
		public void Assign(MbName other)
		{
			MbName_wrapper* otherPtr = other.RootNPtr;
			MbName_wrapper.Assign(RootNPtr, otherPtr);
			GC.KeepAlive(this);
		}

		/// Основное имя
		public uint mainName
		{
			// The native main name is fetched on every access and is not cached.
			get
			{
				uint retValue = MbName_wrapper.ReadMainName(RootNPtr);
				GC.KeepAlive(this);
				return retValue;
			}
		}

		/// Первое имя
		public uint firstName
		{
			get
			{
				uint retValue = MbName_wrapper.ReadFirstName(RootNPtr);
				GC.KeepAlive(this);
				return retValue;
			}
		}

		/// Первое имя (без проверок, для отладки)
		public uint firstNameDirect
		{
			// Reads and writes the first name through the Direct native entry points rather than
			// the ones firstName uses.
			get
			{
				uint retValue = MbName_wrapper.ReadFirstNameDirect(RootNPtr);
				GC.KeepAlive(this);
				return retValue;
			}
			set
			{
				MbName_wrapper.WriteFirstNameDirect(RootNPtr, value);
				GC.KeepAlive(this);
			}
		}

		/// Индекс имени-источника копии
		public uint copySourceName
		{
			get
			{
				uint retValue = MbName_wrapper.ReadCopySourceName(RootNPtr);
				GC.KeepAlive(this);
				return retValue;
			}
		}

		/// Индекс разрезаемого имени
		public uint cutIndex
		{
			// This property and the ones below have setters only; each passes its value to a
			// single native Write call and then keeps the wrapper alive.
			set
			{
				MbName_wrapper.WriteCutIndex(RootNPtr, value);
				GC.KeepAlive(this);
			}
		}

		/// Признак разрезания имени
		public bool cutFlag
		{
			set
			{
				MbName_wrapper.WriteCutFlag(RootNPtr, value);
				GC.KeepAlive(this);
			}

		}

		/// Лист
		public bool sheet
		{
			set
			{
				MbName_wrapper.WriteSheet(RootNPtr, value);
				GC.KeepAlive(this);
			}

		}

		/// Внутренний сгиб
		public bool innerBend
		{
			set
			{
				MbName_wrapper.WriteInnerBend(RootNPtr, value);
				GC.KeepAlive(this);
			}

		}

		/// Внешний сгиб
		public bool outerBend
		{
			set
			{
				MbName_wrapper.WriteOuterBend(RootNPtr, value);
				GC.KeepAlive(this);
			}
		}

		/// Боковой сгиб
		public bool sideBend
		{
			set
			{
				MbName_wrapper.WriteSideBend(RootNPtr, value);
				GC.KeepAlive(this);
			}
		}

		/// Сгиб ребра жесткости
		public bool stampRibBend
		{
			set
			{
				MbName_wrapper.WriteStampRibBend(RootNPtr, value);
				GC.KeepAlive(this);
			}
		}

		/// Индекс копии
		public uint copyIndex
		{
			set
			{
				MbName_wrapper.WriteCopyIndex(RootNPtr, value);
				GC.KeepAlive(this);
			}
		}

		public void MakeTemplate()
		{
			MbName_wrapper.MakeTemplate(RootNPtr);
			GC.KeepAlive(this);
		}
	}
}
