/*
 * Lets outside code extend a room's form through a static OnShowForm delegate, and caches the
 * room's native IMcRoom pointer. Fire_OnShowForm passes the sender and an args object whose
 * controlList handlers can fill, while GetImpObj and mcs_reset keep the same build-once,
 * clear-on-reset cache as the other wrappers.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.CPrototypes;

namespace Pelvira.Architecture
{
    public class OnShowFormEventArgs : EventArgs 
    {
        public List<object> controlList;

        public OnShowFormEventArgs()
        {
            // Starts empty so handlers can add to it without a null check.
            this.controlList = new List<object>();
        }
    }

    public partial class McRoom : McSquare
    {
        public static void Fire_OnShowForm(object sender, OnShowFormEventArgs @params)
        {
            // With no handler attached the call does nothing and @params comes back unchanged.
            if (McRoom.OnShowForm != null)
            {
                McRoom.OnShowForm(sender, @params);
            }
        }

        [NonSerialized]
        internal unsafe IMcRoom* m_pClass;

        /// <summary>
        /// A public static field, not an event: any code can assign, replace or invoke it, and one
        /// delegate serves all rooms.
        /// </summary>
        public static EventHandler<OnShowFormEventArgs> OnShowForm;

        internal unsafe IMcRoom* GetImpObj()
        {
            if (this.m_pClass == null)
            {
                IntPtr intPtr = (IntPtr)base.GetIntPtr();
                RoomHandle handle = new RoomHandle((IUnknown*)((void*)intPtr));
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
            this.m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
