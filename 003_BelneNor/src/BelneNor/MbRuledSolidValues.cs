using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary> Ruled solid parameters. </summary>
    public sealed partial class MbRuledSolidValues : RuledSolidValuesWrapper
    {
        internal unsafe MbRuledSolidValues(global::MbRuledSolidValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Equipped with how clearance change occurs in swelled gap shift function of angle bended <see cref="MbRuledSolidValues"/> - linear over angle <see cref="MbeGapShiftType.gsAngle"/>, linear over length of bend <see cref="MbeGapShiftType.gsLength"/>, ratio of rib length <see cref="MbeGapShiftType.gsRatio"/>, ration of rib segment length <see cref="MbeGapShiftType.gsSegmentRatio"/>.
        /// </summary>
        public enum MbeGapShiftType
        {
            /// <summary>Linear over angle <see cref="MbeGapShiftType.gsAngle"/>.</summary>
            gsAngle,

            /// <summary>Linear over length of bend <see cref="MbeGapShiftType.gsLength"/>.</summary>
            gsLength,

            /// <summary>Ratio of rib length <see cref="MbeGapShiftType.gsRatio"/>.</summary>
            gsRatio,

            /// <summary>Ratio of rib segment length <see cref="MbeGapShiftType.gsSegmentRatio"/>.</summary>
            gsSegmentRatio,
            
            /// <summary>Over height.</summary>
            ByHeight,

            /// <summary>Over gap, as a ratio.</summary>
            ByGapByRatio,
        }

        /// <summary> Rib position along bend radius.  </summary>
        public MbPlacement3D m_placement1;

        /// <summary> Rib contour, corresponding to the spacer. </summary>
        public MbContour m_contour1;

        /// <summary> Array of ratios of curve length.  </summary>
        public Double_SArray m_breaks1; 

        /// <summary> Rib position along tangential. </summary>
        public MbPlacement3D m_placement2;

        /// <summary> Rib contour corresponding to the spacer. </summary>
        public MbContour m_contour2;

        /// <summary> Array of ratios of curve length. </summary>
        public Double_SArray m_breaks2;        

        internal unsafe global::MbRuledSolidValues* NPtr
        {
            get
            {
                unsafe
                {
                    return this.RootNPtr;
                }
            }
        }

        internal unsafe global::MbRuledSolidValues* NRef
        {
            get
            {
                unsafe
                {
                    return this.RootNPtr;
                }
            }
        }

        public unsafe System.IntPtr MPtr
        {
            get
            {
                unsafe
                {
                    return new System.IntPtr(this.RootNPtr);
                }
            }

            set
            {
                unsafe
                {
                    System.IntPtr aux_ = value;
                    ReplaceNPtr((global::MbRuledSolidValues*)aux_.ToPointer(), /*RPC_Owner*/false, /*RPC_Replace*/false);
                }
            }
        }

        /// IsSame(const MbRuledSolidValues &, double) const
         [return: MarshalAs(UnmanagedType.U1)]
         public unsafe bool IsSame(
            MbRuledSolidValues other,
            double accuracy)
         {
             unsafe
             {
                 // Reaches other's root pointer directly because both wrappers share the same base
                 // class.
                 global::MbRuledSolidValues* otherPtr = other.RootNPtr;
                 bool __result_ = Module1.IsSameRuledSolidValues(this.RootNPtr, otherPtr, accuracy);
                 System.GC.KeepAlive(this);
                 return __result_;
             }
         }

        /// GetPlacement1() const
        public unsafe MbPlacement3D placement1
        {
            get
            {
                // The placement wrapper is created lazily and does not own it, so it must not
                // outlive this object.
                if (((MbPlacement3D)null == this.m_placement1))
                {
                    global::MbRuledSolidValues* tempThis = this.RootNPtr;
                    // The root pointer is cast straight to a placement, which relies on the
                    // placement sitting at the start of the native object.
                    this.m_placement1 = new MbPlacement3D((global::MbPlacement3D*)tempThis, @owner: false);
                }
                
                return this.m_placement1;
            }

            set
            {
                global::MbPlacement3D* valuePtr;
                // The cached wrapper is created here too, so that reads made after a set see the
                // same object.
                if (((MbPlacement3D)null == this.m_placement1))
                {
                    this.m_placement1 = new MbPlacement3D((global::MbPlacement3D*)this.RootNPtr, @owner: false);
                }
                
                valuePtr = value.NPtr;
                // The value's data is copied into the native placement, so value may be disposed
                // afterwards.
                Module1.InitPlacement3D((global::MbPlacement3D*)this.RootNPtr, valuePtr);
                System.GC.KeepAlive(this);
            }
        }
    }
}
