/*
 * Wraps native jog parameters as a further specialization of MbBendOverSegValues, over the same
 * root address held by MbBendValues. Every member casts RootNPtr to the jog type. Init copies
 * another jog block or sets all nine values, IsSame compares two blocks within a tolerance, and
 * MPtr reads or re-points the address.
 */
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary> Parameters for jog creation. </summary>
    public partial class MbJogValues : MbBendOverSegValues
    {
        /// <summary>
        /// Accepts the root bend pointer type so the shared base chain can store it; pointerOwner
        /// passes on unchanged.
        /// </summary>
        internal unsafe MbJogValues(global::MbBendValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbJogValues* NPtr
        {
            get
            {
                unsafe
                {
                    return (global::MbJogValues*)this.RootNPtr;
                }
            }
        }

        internal unsafe global::MbJogValues* NRef
        {
            get
            {
                unsafe
                {
                    return (global::MbJogValues*)this.RootNPtr;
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
                    // Re-points without taking ownership and without deleting the old object, so
                    // the caller keeps responsibility for both addresses.
                    ReplaceNPtr((global::MbBendValues*)aux_.ToPointer(), /*RPC_Owner*/false, /*RPC_Replace*/false);
                }
            }
        }

        /// Init(const MbJogValues &)
        public unsafe void Init(MbJogValues other /* RPC_IN_Opt*/)
        {
            unsafe
            {
                global::MbJogValues* otherPtr = (global::MbJogValues*)other.RootNPtr;
                // Copies the other jog block's values into this native block; a null other throws
                // when its RootNPtr is read.
                Module1.InitJogValues((global::MbJogValues*)this.RootNPtr, otherPtr);
                System.GC.KeepAlive(this);
            }
        }

        /// Init(double, double, double, double, bool, MbeReleaseType, double, bool, bool)
        public unsafe void Init(
            double coef,
            double rad,
            double ang,
            double displ,
             [MarshalAs(UnmanagedType.U1)]  bool left,
            MbeReleaseType tp,
            double elev,
             [MarshalAs(UnmanagedType.U1)]  bool addMat,
             [MarshalAs(UnmanagedType.U1)]  bool byInner)
        {
            unsafe
            {
                // The release type is cast to the native enum by value, and the three bools are
                // marshalled as one-byte values to match the native signature.
                Module1.InitJogValues((global::MbJogValues*)this.RootNPtr, coef, rad, ang, displ, left, (global::MbeReleaseType)tp, elev, addMat, byInner);
                System.GC.KeepAlive(this);
            }
        }

        /// IsSame(const MbJogValues &, double) const
         [return: MarshalAs(UnmanagedType.U1)]
         public unsafe bool IsSame(MbJogValues other,  double accuracy) 
         {
             unsafe
             {
                 global::MbJogValues* otherPtr = (global::MbJogValues*)other.RootNPtr;
                 // The native routine decides equality within accuracy; KeepAlive afterwards holds
                 // this wrapper until the call has returned.
                 bool __result_ = Module1.IsSameJogValues((global::MbJogValues*)this.RootNPtr, otherPtr, accuracy);
                 System.GC.KeepAlive(this);
                 return __result_;
             }
         }
    }
}
