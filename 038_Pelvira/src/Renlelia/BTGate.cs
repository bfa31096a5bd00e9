/*
 * Holds one replaceable BTGate instance through the static Gate property, and McObject.Create
 * forwards to Gate.Create. Every method here is virtual and returns null, default, Guid.Empty or
 * false, or does nothing, so real lookups and object creation come only from a subclass assigned
 * to Gate.
 */
namespace Renlelia
{
	using System;
	using System.Runtime.Serialization;


	/// <summary>
	/// вход (ворота) в базу данных
	/// </summary>

	internal class BTGate
	{
		private static BTGate g_gate = new BTGate();
		public static BTGate Gate
		{
			get { return g_gate; }
			// Assignment replaces the gate for every caller in the process, including
			// McObject.Create.
			set { g_gate = value; }
		}

		public virtual global::Pelvira.McObjectId FromOldIdPtr(nint ptr)
		{
			global::Pelvira.McObjectId mcsharp_gen_ret;
			mcsharp_gen_ret = default;
			return mcsharp_gen_ret;
		}

		public virtual nint ToOldIdPtr(global::Pelvira.McObjectId id)
		{
			nint mcsharp_gen_ret;
			mcsharp_gen_ret = default;
			return mcsharp_gen_ret;
		}

		public virtual global::Pelvira.McObject GetObject(global::Pelvira.McObjectId id)
		{
			return null;
		}

		public virtual System.Guid QueryObjectTypeID(global::Pelvira.McObjectId id)
		{
			return System.Guid.Empty;
		}

		public virtual Type QueryObjectType(global::Pelvira.McObjectId id)
		{
			return null;
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] 
		public virtual bool QuickKindOf(global::Pelvira.McObjectId id, System.Guid typeID)
		{
			return false;
		}

		/// <summary>
		/// This base version returns null, so McObject.Create yields null until a derived gate is
		/// installed.
		/// </summary>
		public virtual global::Pelvira.McObject Create(System.Guid clid)
		{
			return null;
		}

		public virtual void McObjectIdOnSerializedMethod(ref global::Pelvira.McObjectId id, StreamingContext context)
		{
		}

		public virtual void McObjectIdOnDeserializedMethod(ref global::Pelvira.McObjectId id, StreamingContext context)
		{
		}

		public virtual unsafe global::Pelvira.McObject GetObjNativeToManaged(IMcObject* nativeObject)
		{
			return null;
		}
	}
}
