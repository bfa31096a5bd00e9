/*
 * Gives a wall object typed, lazily cached access to its native interface and a lazily created
 * sub-object collection. GetImpObj turns the base's GetIntPtr result into an IMcPTBaseWall pointer
 * through a short-lived PtBaseWallHandle and keeps it in m_pClass, and mcs_reset clears that cache
 * so the next GetImpObj call rebuilds it.
 */
using Renlelia.Types.Generics;
using Pelvira.CPrototypes;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.Architecture
{
    public partial class McPTBaseWall : McPtObject
    {
        // Fields
        [NonSerialized]
        internal unsafe IMcPTBaseWall* m_pClass;

        internal McPTBaseWall.WallSubObjectsCollection m_pCollection;

        // Properties
        public McPTBaseWall.WallSubObjectsCollection SubObjects
        {
            get
            {
                // Built once on first read and reused afterwards; the collection holds this wall
                // as its owner.
                if (this.m_pCollection == null)
                {
                    this.m_pCollection = new McPTBaseWall.WallSubObjectsCollection(this);
                }
                return this.m_pCollection;
            }
        }

        // Methods
        internal unsafe IMcPTBaseWall* GetImpObj()
        {
            IntPtr ptr;
            PtBaseWallHandle handle;
            if (this.m_pClass == null)
            {
                ptr = (IntPtr)base.GetIntPtr();
                handle = new PtBaseWallHandle((IUnknown*)(void*)ptr);
                // Set only after the pointer is copied, so the finally disposes the handle just
                // when the copy threw; on success the handle is disposed once, by the call after
                // the finally.
                bool pointerTaken = false;
                try
                {
                    this.m_pClass = handle.Pointer;
                    pointerTaken = true;
                }
                finally
                {
                    if (!pointerTaken)
                    {
                        handle.Dispose();
                    }
                }
                handle.Dispose();
            }
            return this.m_pClass;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // This field hides McPtObject's m_pClass; clearing it here and then calling base
            // clears both cached pointers.
            this.m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        // Types
        public partial class WallSubObjectsCollection : CustomICollection<McObjectId>
        {
            // Fields
            internal McPTBaseWall m_owner;

            // Constructors
            internal WallSubObjectsCollection(McPTBaseWall obj)
            {
                this.m_owner = obj;
            }
        }
    }
}
