/*
 * Maps native name-maker addresses to MbSNameMaker wrappers. Add never replaces an existing entry,
 * and Detach and DetachAll only remove dictionary entries while leaving the stored wrappers
 * themselves untouched.
 */
using System;
using System.Collections.Generic;
using BelneNor;

namespace TelvoVel
{
    using BelneNor; // the wrappers, not the native structs of the same name
    internal class NameMakerWrapperMap
    {
        /// <summary>
        /// Every constructor except the parameterless one replaces this initial empty dictionary.
        /// </summary>
        public readonly Dictionary<IntPtr, MbSNameMaker> Entries = new Dictionary<IntPtr, MbSNameMaker>();

        public MbSNameMaker this[IntPtr key] => Entries[key];

        /// <summary>
        /// Copies the entries, so both maps share the same wrapper objects but can be changed
        /// independently.
        /// </summary>
        public NameMakerWrapperMap(NameMakerWrapperMap other)
        {
            Entries = new Dictionary<IntPtr, MbSNameMaker>(other.Entries);
        }
        public NameMakerWrapperMap(System.Int32 size)
        {
            Entries = new Dictionary<IntPtr, MbSNameMaker>(size);
        }

        public NameMakerWrapperMap()
        {
        }

        public void Add(IntPtr key, BelneNor.MbSNameMaker mObj)
        {
            if (!Entries.ContainsKey(key))
            {
                Entries.Add(key, mObj);
            }
        }

        public Dictionary<IntPtr, MbSNameMaker>.KeyCollection GetKeys()
        {
            return Entries.Keys;
        }

        public bool ContainsKey(IntPtr key)
        {
            return Entries.ContainsKey(key);
        }

        public void Detach(IntPtr key)
        {
            Entries.Remove(key);
        }

        public void DetachAll()
        {
            Entries.Clear();
        }


    }

}
