/*
 * Keeps one MbSheetMetalBend wrapper per native pointer in a dictionary. Additions never replace
 * an existing entry, and entries are removed singly or all at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TelvoVel
{
	internal class SheetMetalBendWrapperMap
	{
		public SheetMetalBendWrapperMap(SheetMetalBendWrapperMap other)
		{
			// Copies the entries into a new dictionary, so later changes to either map stay
			// separate while the wrappers are shared.
			entries = new Dictionary<IntPtr, BelneNor.MbSheetMetalBend>(other.entries);
		}

		public SheetMetalBendWrapperMap(int size)
		{
			entries = new Dictionary<IntPtr, BelneNor.MbSheetMetalBend>(size);
		}

		public readonly Dictionary<IntPtr, BelneNor.MbSheetMetalBend> entries = new Dictionary<IntPtr, BelneNor.MbSheetMetalBend>();

		public BelneNor.MbSheetMetalBend this[IntPtr key]
		{
			get
			{
				// Throws KeyNotFoundException for a missing key, unlike ContainsKey and Detach.
				return entries[key];
			}
		}

		public SheetMetalBendWrapperMap()
		{
		}

		public void Add(IntPtr key, BelneNor.MbSheetMetalBend mObj)
		{
			// When the key already exists, the stored wrapper is kept and mObj is dropped.
			if (!entries.ContainsKey(key))
			{
				entries.Add(key, mObj);
			}
		}

		public Dictionary<IntPtr, BelneNor.MbSheetMetalBend>.KeyCollection GetKeys()
		{
			// The returned key collection is live and changes as entries are added or detached.
			return entries.Keys;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ContainsKey(IntPtr key)
		{
			return entries.ContainsKey(key);
		}

		public void Detach(IntPtr key)
		{
			// A missing key is simply ignored.
			entries.Remove(key);
		}

		public void DetachAll()
		{
			entries.Clear();
		}
	}
}
