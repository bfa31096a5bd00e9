/*
 * Maps native object addresses to their MbCurve3D wrappers, so that a given address keeps yielding
 * the same wrapper. Add ignores a key that is already present instead of throwing, Detach removes
 * one entry, and DetachAll clears them all.
 */
using BelneNor;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TelvoVel
{
	using BelneNor; // the wrappers, not the native structs of the same name
	internal class WrapperRegistry
	{
		/// <summary>
		/// The parameterless constructor relies on this initializer; the other constructors replace
		/// it with a new dictionary.
		/// </summary>
		public readonly Dictionary<IntPtr, MbCurve3D> entries = new Dictionary<IntPtr, MbCurve3D>();

		public WrapperRegistry(WrapperRegistry other)
		{
			// Copies the entries into a new dictionary; both registries then share the same
			// wrapper objects.
			this.entries = new Dictionary<IntPtr, MbCurve3D>(other.entries);
		}

		public WrapperRegistry(int size)
		{
			this.entries = new Dictionary<IntPtr, MbCurve3D>(size);
		}

		public WrapperRegistry()
		{
		}

		public void Add(IntPtr key, MbCurve3D mObj)
		{
			if (!this.entries.ContainsKey(key))
			{
				this.entries.Add(key, mObj);
			}
		}

		public Dictionary<IntPtr, MbCurve3D>.KeyCollection GetKeys()
		{
			return this.entries.Keys;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ContainsKey(IntPtr key)
		{
			return this.entries.ContainsKey(key);
		}

		public MbCurve3D this[IntPtr key]
		{
			get
			{
				return this.entries[key];
			}
		}

		public void Detach(IntPtr key)
		{
			this.entries.Remove(key);
		}

		public void DetachAll()
		{
			this.entries.Clear();
		}
	}
}
