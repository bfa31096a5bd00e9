/*
 * Wraps a native array of name-maker pointers and exposes it as an enumerable list of MbSNameMaker
 * wrappers. Wrappers are created on demand through ActualTypeObjFactory and cached in
 * m_holdWrappers under each element's native address, so repeated reads of one element yield the
 * same managed object. The removal and detach methods change the native array and drop the
 * matching cache entries. The nested Enumerator walks the indices and reads each element through
 * the indexer.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using TelvoVel;

namespace BelneNor
{
    public sealed unsafe partial class MbSNameMaker_RPArray : IEnumerable<MbSNameMaker>, IDisposable
    {
        //   Wrapped object
        private unsafe Block40Record50* m_na;
        //   He holds wrappers of subArrays
        private readonly NameMakerWrapperMap m_holdWrappers;
        //   Belongs to unmanaged code or not
        private bool m_pointerOwner;

        /// <summary>
        /// Makes one native call per element and passes the slot for that index. The count is read
        /// again after every step, and the leading check skips the loop for an empty array, which
        /// the do-while would otherwise enter once with index 0.
        /// </summary>
        private unsafe void DeleteItems()
        {
            UInt64 index = (UInt64)0;

            if ((UInt64)0 < Module1.nap(this.m_na))
            {
                do
                {
                    Module1.ngk(Module1.ndy(this.m_na, index));
                    index++;
                }
                while (index < Module1.nap(this.m_na));
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Stores the native array and the ownership flag as given and starts with an empty wrapper
        /// cache; no native call is made here.
        /// </summary>
        internal unsafe MbSNameMaker_RPArray(Block40Record50* src, bool pointerOwner)
        {
            this.m_na = src;
            this.m_pointerOwner = pointerOwner;
            this.m_holdWrappers = new NameMakerWrapperMap();
        }

        /// <summary>
        ///     Get a native pointer of the wrapper object.
        /// </summary>
        /// <returns>
        ///     The pointer to <see cref="global.MbSNameMaker_RPArray"/> native object.
        /// </returns>
        internal unsafe Block40Record50* MbSNameMaker_RPArrayNPtr()
        {
            return this.m_na;
        }

        /// <summary>
        ///     Get a native pointer of the wrapper object.
        /// </summary>
        /// <returns>
        ///     The pointer to <see cref="global.MbSNameMaker_RPArray"/> native object.
        /// </returns>
        internal unsafe Block40Record50* MbSNameMaker_RPArrayNRef()
        {
            return this.m_na;
        }

        /// <summary>
        /// AdjustHoldWrappers runs first. Then each element for which Module1.myb returns 0 gets a
        /// new wrapper from the factory, stored under the element's address. An address already in
        /// the map keeps its existing wrapper, because NameMakerWrapperMap.Add ignores duplicate
        /// keys.
        /// </summary>
        internal unsafe void Update(bool needWrapElems)
        {
            this.AdjustHoldWrappers();
            UInt64 index = (UInt64)0;

            if ((UInt64)0 < Module1.nap(this.m_na))
            {
                do
                {
                    global::MbSNameMaker** slot = Module1.ndy(this.m_na, index);

                    if (0 == Module1.myb((*(Int64*)slot)))
                    {
                        MbSNameMaker wrapper = (MbSNameMaker)(ActualTypeObjFactory.wjq((*(Int64*)Module1.ndy(this.m_na, index))));
                        global::MbSNameMaker** val0 = Module1.ndy(this.m_na, index);
                        m_holdWrappers.Add(new IntPtr(*(Int64*)val0), wrapper);
                    }

                    index++;
                }
                while (index < Module1.nap(this.m_na));
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Each call returns a fresh Enumerator that starts before the first element.
        /// </summary>
        public IEnumerator<MbSNameMaker> GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// The non-generic path goes through __GetEnumerator to the generic one, so both hand out
        /// the same Enumerator type.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.__GetEnumerator();
        }

        internal IEnumerator __GetEnumerator()
        {
            return this.GetEnumerator();
        }
        
        /// <summary>
        /// Like the other count and capacity members, this makes one native call on m_na followed
        /// by GC.KeepAlive(this), so the wrapper cannot be collected while that call runs.
        /// </summary>
        public ushort Delta { get { ushort r = (ushort)Module1.naq(this.m_na);	GC.KeepAlive(this); return r; 
        } set { Module1.naq(this.m_na, value); GC.KeepAlive(this); } }

        public SizeT Upper { get {				SizeT r = (SizeT)Module1.nar(this.m_na);			GC.KeepAlive(this);			return r; 
        } }

        public bool Empty { get {				bool r = (bool)Module1.nao(this.m_na);			GC.KeepAlive(this);			return r; 
        } }

        public SizeT Size { get {				SizeT r = (SizeT)Module1.nan(this.m_na);			GC.KeepAlive(this);			return r; 
        } }

        /// <summary>
        /// Set-only: the requested capacity is passed to the native call as its raw Value.
        /// </summary>
        public SizeT Reserve { set { SizeT capacity = (SizeT)(value); Module1.nam(this.m_na, capacity.Value); GC.KeepAlive(this); } }

        public SizeT Capacity { get {				SizeT r = (SizeT)Module1.nal(this.m_na);			GC.KeepAlive(this);			return r; 
        } }

        /// <summary>
        /// The element's native address is the cache key. Example: the first read of index 3 finds
        /// no entry, builds a wrapper through the factory and stores it, and a second read of index
        /// 3 returns that same object. Because the key is the address and not the index, a cached
        /// wrapper follows its element if the element changes position.
        /// </summary>
        public MbSNameMaker this[SizeT i] {
            get {
                MbSNameMaker r;
                SizeT val4 = i;
                global::MbSNameMaker** slot = Module1.ndy(this.m_na, i.Value);
                IntPtr key = new IntPtr(*(Int64*)slot);

                if (m_holdWrappers.ContainsKey(key))
                {
                    r = m_holdWrappers[key];
                }
                else
                {
                    UInt64 index = (UInt64)val4.Value;
                    r = (MbSNameMaker)(ActualTypeObjFactory.wjq((*(Int64*)Module1.ndy(this.m_na, index))));
                    m_holdWrappers.Add(key, r);
                }


                GC.KeepAlive(this);
                return r;
            }
        }

        /// <summary>
        /// Identical to Add.
        /// </summary>
        public void PushBack(MbSNameMaker obj)
        {
            this.Add(obj);
        }
        
        /// <summary>
        /// Order matters here: the per-element calls in DeleteItems run while the slots still
        /// exist, then one more native call acts on the array, and last the cache is cleared so
        /// that no stale address can bring back an old wrapper.
        /// </summary>
        public void DetachAll()
        {
            this.DeleteItems();
            Module1.nhb(this.m_na);
            m_holdWrappers.DetachAll();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The value the native call returns for this index is used as the cache key, so the
        /// removed element's wrapper is dropped from the map; a key that was never cached is
        /// ignored.
        /// </summary>
        public void RemoveInd(SizeT index)
        {
            IntPtr key;
            SizeT val2 = index;
            key = new IntPtr(Module1.nha(this.m_na, val2.Value));
            m_holdWrappers.Detach(key);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The native adjust runs before AdjustHoldWrappers, so the cache is brought in line with
        /// the already adjusted array.
        /// </summary>
        public void Adjust()
        {
            Module1.ndx(this.m_na);
            this.AdjustHoldWrappers();
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Only ReleaseNativeObject runs; the disposing flag is not read.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected void Dispose(bool disposing)
        {
            this.ReleaseNativeObject();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Walks indices from 0 to Size-1, reading Size again at every step, and yields each
        /// element through the array's indexer, so every yielded wrapper is the cached one.
        /// </summary>
        public sealed class Enumerator : IEnumerator<MbSNameMaker>
        {
            //   Wrapper contains elements
            private MbSNameMaker_RPArray m_a;
            private bool m_resetState;
            private System.UInt64 m_index;

            internal Enumerator(MbSNameMaker_RPArray a)
            {
                this.m_a = a;
                this.Reset();
            }

            /// <summary>
            /// The first call after Reset stays on index 0 and only clears m_resetState; later
            /// calls advance by one. Example with Size 2: the calls return true at index 0, true at
            /// index 1, then false once the index reaches 2. With Size 0 the first call returns
            /// false.
            /// </summary>
            public bool MoveNext()
            {
                UInt64 index;
                SizeT size = m_a.Size;
                index = this.m_index;

				if (index < size.Value) 
				{
					if (this.m_resetState) 
					{
						this.m_resetState = false;
					}
					else 
					{
						m_index = index + 1;
					}
					
					SizeT val3 = m_a.Size;
					return (this.m_index < val3.Value);
				}

				return false;
            }
            /// <summary>
            /// Sets m_resetState so that the next MoveNext stays on index 0 instead of skipping
            /// past it.
            /// </summary>
            public void Reset()
            {
                this.m_resetState = true;
                m_index = (UInt64)0;
            }

            /// <summary>
            /// Reads m_a at the current index, so it reflects the array as it is now, not as it was
            /// when enumeration began.
            /// </summary>
            public MbSNameMaker Current {
					get {
						SizeT val0 = (SizeT)m_index;
						return m_a[val0];
					}
				}

            object IEnumerator.Current => Current;

            /// <summary>
            /// The enumerator holds no resources, so there is nothing to release.
            /// </summary>
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
            protected void Dispose(bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

    }
}
