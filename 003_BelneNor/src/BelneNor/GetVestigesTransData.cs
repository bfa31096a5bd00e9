/*
 * Exposes a native GetVestigesTransData object to managed code. The pointer is kept in
 * VestigesTransDataBase, and native code is reached only through Module1 calls on that root
 * pointer. The constructor runs InitProperty and disposes the base if it throws, so a half-built
 * wrapper does not hold on to an owned native object. Lump methods pass an index or an MbLump
 * pointer straight to native code and wrap returned pointers through ActualTypeObjFactory.wku.
 * Each one then calls GC.KeepAlive, so the wrapper stays reachable until the native call has
 * returned.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public sealed partial class GetVestigesTransData : VestigesTransDataBase
    {
        /// <summary>
        /// These back the read-only properties below and stay null until some member of this
        /// partial class assigns them.
        /// </summary>
        private MbPlacement3D m_FormPlace;
        private MbProjectionsObjects m_PrObjects;
        private MbVEFVestiges m_Vestiges;
        private MbMapVisibilityMode m_VisMode;

        internal unsafe global::GetVestigesTransData* NPtr
        {
            get
            {
                return base.RootNPtr;
            }
        }

        internal unsafe global::GetVestigesTransData* NRef
        {
            get
            {
                return base.RootNPtr;
            }
        }

        public unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(base.RootNPtr);
            }
            set
            {
                // Setting MPtr installs the new address as non-owning and makes no native call on
                // the previous object, so the caller stays responsible for both.
                base.ReplaceNPtr((global::GetVestigesTransData*)((void*)value), false, false);
            }
        }

        internal unsafe GetVestigesTransData(global::GetVestigesTransData* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
            : base(ptr, pointerOwner)
        {
            // The flag stays false if InitProperty throws. The finally block then disposes the
            // base, which deletes the native object when this wrapper owns it, before the
            // exception leaves the constructor.
            bool initialized = false;
            try
            {
                InitProperty();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        public MbPlacement3D FormPlace
        {
            get
            {
                return m_FormPlace;
            }
        }

        public MbProjectionsObjects PrObjects
        {
            get
            {
                return m_PrObjects;
            }
        }

        public MbVEFVestiges Vestiges
        {
            get
            {
                return m_Vestiges;
            }
        }

        public MbMapVisibilityMode VisMode
        {
            get
            {
                return m_VisMode;
            }
        }

        public unsafe void DeleteLumps()
        {
            Module1.okb(base.RootNPtr);
            // Keeps this wrapper reachable until the native call has finished with its root
            // pointer.
            GC.KeepAlive(this);
        }

        public unsafe ulong GetLumpsCount()
        {
            ulong result = Module1.oka(base.RootNPtr);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe MbLump GetLump(uint k)
        {
            // The native result goes through ActualTypeObjFactory.wku, and the cast to MbLump
            // throws if the factory returns an object of another type.
            MbLump result = (MbLump)ActualTypeObjFactory.wku(Module1.ojz(base.RootNPtr, k));
            GC.KeepAlive(this);
            return result;
        }

        public unsafe void AddLump(MbLump lump)
        {
            MbRefItemPtr lumpPtr = lump.MPtr;
            Module1.ojy(base.RootNPtr, (global::MbLump*)lumpPtr.ToPointer());
            GC.KeepAlive(this);
        }

        public unsafe MbLump DetachLump(uint k)
        {
            // Same wrapping as GetLump, using the pointer returned by Module1.ojx for index k.
            MbLump result = (MbLump)ActualTypeObjFactory.wku(Module1.ojx(base.RootNPtr, k));
            GC.KeepAlive(this);
            return result;
        }
    }
}
