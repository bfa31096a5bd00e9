/*
 * Maps native pointers to MbLineSegment3D wrappers so an owning array can reuse one managed object
 * per element. Add keeps the first wrapper stored for a key, and Detach and DetachAll remove
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TelvoVel
{
	internal class MbLineSegment3DWrapperMap
	{
		public MbLineSegment3DWrapperMap(MbLineSegment3DWrapperMap other)
		{
			// The copy gets its own dictionary holding the same wrapper objects, so later Add or
			// Detach calls on either map do not affect the other.
			entries = new Dictionary<IntPtr, BelneNor.MbLineSegment3D>(other.entries);
		}

		public MbLineSegment3DWrapperMap(int size)
		{
			entries = new Dictionary<IntPtr, BelneNor.MbLineSegment3D>(size);
		}

		public readonly Dictionary<IntPtr, BelneNor.MbLineSegment3D> entries = new Dictionary<IntPtr, BelneNor.MbLineSegment3D>();

		public BelneNor.MbLineSegment3D this[IntPtr key]
		{
			get
			{
				// An absent key throws KeyNotFoundException, so callers check ContainsKey first.
				return entries[key];
			}
		}

		public MbLineSegment3DWrapperMap()
		{
		}

		public void Add(IntPtr key, BelneNor.MbLineSegment3D mObj)
		{
			// A duplicate key is ignored and the wrapper stored earlier wins.
			if (!entries.ContainsKey(key))
			{
				entries.Add(key, mObj);
			}
		}

		public Dictionary<IntPtr, BelneNor.MbLineSegment3D>.KeyCollection GetKeys()
		{
			// Returns the dictionary's live key view, which reflects later changes.
			return entries.Keys;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ContainsKey(IntPtr key)
		{
			return entries.ContainsKey(key);
		}

		public void Detach(IntPtr key)
		{
			// Removing an absent key does nothing.
			entries.Remove(key);
		}

		public void DetachAll()
		{
			entries.Clear();
		}
	}
}
