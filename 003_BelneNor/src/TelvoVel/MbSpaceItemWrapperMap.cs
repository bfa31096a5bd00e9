using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NetMELROZO;

namespace TelvoVel
{
    /// <summary>
    /// Map from native element address to its MbSpaceItem wrapper, ensuring at most one wrapper per
    /// address.
    /// </summary>
    internal class MbSpaceItemWrapperMap
    {
        public readonly Dictionary<IntPtr, MbSpaceItem> entries = new Dictionary<IntPtr, MbSpaceItem>();

        /// <summary>
        /// Copies the other map's entries; both maps then hold the same wrapper objects.
        /// </summary>
        public MbSpaceItemWrapperMap(MbSpaceItemWrapperMap other)
        {
            entries = new Dictionary<IntPtr, MbSpaceItem>(other.entries);
        }

        public MbSpaceItemWrapperMap(int size)
        {
            entries = new Dictionary<IntPtr, MbSpaceItem>(size);
        }

        public MbSpaceItemWrapperMap()
        {
        }

        /// <summary>
        /// Duplicates are ignored, so an existing wrapper is never replaced and Add never throws on
        /// a repeated key.
        /// </summary>
        public void Add(IntPtr key, MbSpaceItem mObj)
        {
            if (!entries.ContainsKey(key))
            {
                entries.Add(key, mObj);
            }
        }

        public Dictionary<IntPtr, MbSpaceItem>.KeyCollection GetKeys()
        {
            return entries.Keys;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ContainsKey(IntPtr key)
        {
            return entries.ContainsKey(key);
        }

        public MbSpaceItem this[IntPtr key] => entries[key];

        /// <summary>
        /// Removing an absent key is a no-op.
        /// </summary>
        public void Detach(IntPtr key)
        {
            entries.Remove(key);
        }

        public void DetachAll()
        {
            entries.Clear();
        }
    }
}
