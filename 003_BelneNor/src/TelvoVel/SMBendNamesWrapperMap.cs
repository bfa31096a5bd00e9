/*
 * Caches MbSMBendNames wrappers by the native element pointer they wrap, so MbSMBendNames_RPArray
 * hands out the same wrapper for the same element. Its Add, Insert, RemoveInd and DetachAll keep
 * this map in step with the native array.
 */
using System;
using System.Collections.Generic;

namespace TelvoVel
{
    class SMBendNamesWrapperMap
    {
        public BelneNor.MbSMBendNames this[IntPtr key]
        {
            get
            {
                return wrappersByKey[key];
            }
        }

        public SMBendNamesWrapperMap(SMBendNamesWrapperMap other)
        {
            // Copies the key-wrapper pairs into a new dictionary, but the wrapper objects
            // themselves stay shared with other.
            wrappersByKey = new Dictionary<IntPtr, BelneNor.MbSMBendNames>(other.wrappersByKey);
        }

        public SMBendNamesWrapperMap(int size)
        {
            wrappersByKey = new Dictionary<IntPtr, BelneNor.MbSMBendNames>(size);
        }

        /// <summary>
        /// This initializer runs before every constructor body; the copy and size constructors then
        /// replace the dictionary it creates.
        /// </summary>
        public readonly Dictionary<IntPtr, BelneNor.MbSMBendNames> wrappersByKey = new Dictionary<IntPtr, BelneNor.MbSMBendNames>();

        public SMBendNamesWrapperMap()
        {
        }

        public void Add(IntPtr key, BelneNor.MbSMBendNames mObj)
        {
            if(!wrappersByKey.ContainsKey(key))
            {
                wrappersByKey.Add(key, mObj);
            }
        }

        public Dictionary<IntPtr, BelneNor.MbSMBendNames>.KeyCollection GetKeys()
        {
            return wrappersByKey.Keys;
        }

        public bool ContainsKey(IntPtr key)
        {
            return wrappersByKey.ContainsKey(key);
        }

        public void Detach(IntPtr key)
        {
            wrappersByKey.Remove(key);
        }

        public void DetachAll()
        {
            wrappersByKey.Clear();
        }
    }
}
