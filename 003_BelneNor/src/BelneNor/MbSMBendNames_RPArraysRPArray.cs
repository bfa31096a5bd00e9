/*
 * Wraps a native array whose elements are themselves native sub-arrays, and keeps managed wrappers
 * for the sub-arrays in a map keyed by their native address. The delta, size and capacity members
 * each make one native call on m_naa. The indexer returns the cached wrapper when an element's
 * address is in the map and otherwise builds a new, uncached one. Add appends natively and caches
 * the wrapper it was given.
 */
using System;
using TelvoVel;

namespace BelneNor
{
    public sealed unsafe partial class MbSMBendNames_RPArraysRPArray : IDisposable
    {
        //   Wrapped object
        private unsafe Block40Record75* m_naa;
        //   He holds wrappers of subArrays
        private readonly BendNameWrapperMap m_subArrays;

        /// <summary>
		///     Get a native pointer of the wrapper object.
		/// </summary>
		/// <returns>
		///     The pointer to <see cref="global.MbSMBendNames_RPArraysRPArray"/> native object.
		/// </returns>
		internal unsafe Block40Record75* MbSMBendNames_RPArraysRPArrayNPtr()
        {
            return this.m_naa;
        }

        /// <summary>
        ///     Get a native pointer of the wrapper object.
        /// </summary>
        /// <returns>
        ///     The pointer to <see cref="global.MbSMBendNames_RPArraysRPArray"/> native object.
        /// </returns>
        internal unsafe Block40Record75* MbSMBendNames_RPArraysRPArrayNRef()
        {
            return this.m_naa;
        }

        /// <summary>
        /// Every accessor ends with GC.KeepAlive(this), so the wrapper stays reachable until the
        /// native call on m_naa has returned.
        /// </summary>
        public ushort Delta { get { ushort r = (ushort)Module1.nmm(this.m_naa);	GC.KeepAlive(this); return r; 
        } set { Module1.nmm(this.m_naa, value); GC.KeepAlive(this); } }

        public ulong Upper { get {				ulong r = (ulong)Module1.nmn(this.m_naa);			GC.KeepAlive(this);			return r; 
        } }

        public bool Empty { get {				bool r = (bool)Module1.nmk(this.m_naa);			GC.KeepAlive(this);			return r; 
        } }

        public ulong Size { get {				ulong r = (ulong)Module1.nmj(this.m_naa);			GC.KeepAlive(this);			return r; 
        } }

        /// <summary>
        /// Set-only: the value is converted to SizeT and its raw Value is what the native call
        /// receives.
        /// </summary>
        public SizeT Reserve { set { SizeT val1 = (SizeT)(value); Module1.nmi(this.m_naa, val1.Value); GC.KeepAlive(this); } }

        public ulong Capacity { get {				ulong r = (ulong)Module1.nmh(this.m_naa);			GC.KeepAlive(this);			return r; 
        } }

        /// <summary>
        /// The slot for index i holds a sub-array pointer, and that address is the key. Example: if
        /// the element at index 2 was added through Add, reading index 2 finds its address in the
        /// map and returns that same wrapper. Otherwise a fresh wrapper, built with false as its
        /// second argument, is returned on each read and is never stored.
        /// </summary>
        public MbSMBendNames_RPArray this[SizeT i] {
            get {
                Block40Record49** val2 = Module1.nmq(this.m_naa, i.Value);
                IntPtr val1 = new IntPtr(*(Int64*)val2);
                MbSMBendNames_RPArray r;

                if (m_subArrays.ContainsKey(val1))
                {
                    Block40Record49** val3 = Module1.nmq(this.m_naa, i.Value);
                    IntPtr val4 = new IntPtr(*(Int64*)val3);
                    r = m_subArrays[val4];
                }
                else
                {
                    r = new MbSMBendNames_RPArray(*(Int64*)Module1.nmq(this.m_naa, i.Value), false);
                }


                GC.KeepAlive(this);
                return r;
            }
        }

        /// <summary>
        /// The native append comes first, then the wrapper is cached under the same address, so a
        /// later indexer read at that position returns obj itself. Adding a wrapper whose address
        /// is already cached leaves the first cached wrapper in place.
        /// </summary>
        public void Add(MbSMBendNames_RPArray obj)
        {
            Module1.nmp(this.m_naa, obj.MbSMBendNames_RPArrayNPtr());
            IntPtr val2 = new IntPtr(obj.MbSMBendNames_RPArrayNPtr());
            m_subArrays.Add(val2, obj);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Both Dispose overloads end in ReleaseNativeObject; the disposing flag is not consulted.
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


    }


}
