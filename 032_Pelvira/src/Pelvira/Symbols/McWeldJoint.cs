/*
 * Names the joint, edge-preparation and seam kinds of a weld joint and caches its native
 * IMcWeldJoint pointer. The constructor hands the pointer to McCdEntity only, and GetImpObj builds
 * a typed copy through a WeldJointHandle on first use and again after mcs_reset.
 */
using Pelvira.CPrototypes;
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Pelvira.Symbols
{
    public partial class McWeldJoint : McCdEntity
    {
        // Types
        public enum WeldJointTypes
        {
            /// <summary>
            /// Implicit values 0 to 7, starting at Undefined.
            /// </summary>
            Undefined,
            LapTwoRods,
            LapRodWithPlate,
            TeeRodWithPlate,
            TeeTwoPlates,
            LapTwoPlates,
            ButtTwoPlates,
            CornerTwoPlates
        }

        /// <summary>
        /// TYPE1 shares value 1 with pptHoleCountersinkInPlate, so the two compare equal and
        /// Enum.ToString on that value may give either name.
        /// </summary>
        public enum WeldPartPreparationTypes
        {
            pptNoPreparation,
            pptHoleCountersinkInPlate,
            pptNoChamfer,
            pptChamferOfOneEdge,
            pptTwoSymmetricChamfersOfOneEdge
            , TYPE1 = pptHoleCountersinkInPlate // by number, as 001's tests name it
        }

        /// <summary>
        /// Undefined is 0, so BeadJoint is 3 and TYPE3 is the same value; Enum.GetValues lists 3
        /// twice.
        /// </summary>
        public enum WeldSeamTypes
        {
            Undefined,
            OneSide,
            TwoSide,
            BeadJoint,
            CornerOneSide,
            CornerTwoSide,
            ButtOneSide,
            ButtTwoSide
            , TYPE3 = BeadJoint // by number, as 001's tests name it
        }

        // Fields
        [NonSerialized]
        internal unsafe IMcWeldJoint* m_pClass;

        // Constructors
        internal unsafe McWeldJoint(IMcWeldJoint* p) : base((IMcCdEntity*) p)
        {
        }

        // Methods
        internal unsafe IMcWeldJoint* GetImpObj()
        {
            IntPtr ptr;
            WeldJointHandle handle;
            if (m_pClass == null)
            {
                ptr = (IntPtr)GetIntPtr();
                handle = new WeldJointHandle((IUnknown*)(void*)ptr);
                // Set after the copy, so the finally disposes only when the copy threw; the normal
                // path disposes once below.
                bool pointerTaken = false;
                try
                {
                    m_pClass = handle.Pointer;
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
            return m_pClass;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
