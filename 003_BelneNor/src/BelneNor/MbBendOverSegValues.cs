/*
 * Wraps a native bend-over-segment parameter block whose address is held by the MbBendValues base.
 * Every member reads the base's RootNPtr and casts it to the derived native type. Init copies or
 * sets the native parameters, IsSame compares two blocks within a tolerance, and MPtr exposes or
 * re-points the native address.
 */
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary> Parameters of borygo bend creation. </summary>
    public partial class MbBendOverSegValues : MbBendValues
    {
        /// <summary>
        /// Takes the base native pointer type so one address can be viewed as this derived type;
        /// pointerOwner is passed on to the base unchanged.
        /// </summary>
        internal unsafe MbBendOverSegValues(global::MbBendValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbBendOverSegValues* NPtr
        {
            get
            {
                unsafe
                {
                    return (global::MbBendOverSegValues*)this.RootNPtr;
                }
            }
        }

        internal unsafe global::MbBendOverSegValues* NRef
        {
            get
            {
                unsafe
                {
                    return (global::MbBendOverSegValues*)this.RootNPtr;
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

            // The setter re-points the wrapper with owner false and replace false, so the wrapper
            // does not take ownership of the new address and the previously held object is not
            // deleted here.
            set
            {
                unsafe
                {
                    System.IntPtr aux_ = value;
                    ReplaceNPtr((global::MbBendValues*)aux_.ToPointer(), /*RPC_Owner*/false, /*RPC_Replace*/false);
                }
            }
        }

        /// Init(const MbBendOverSegValues &)
        public unsafe void Init(MbBendOverSegValues other /* RPC_IN_Opt*/)
        {
            unsafe
            {
                global::MbBendOverSegValues* otherPtr = (global::MbBendOverSegValues*)other.RootNPtr;
                Module1.InitBendOverSegValues((global::MbBendOverSegValues*)this.RootNPtr, otherPtr);
                // KeepAlive keeps this wrapper reachable until the native call returns, so a
                // finalizer cannot release the block while the call still uses it.
                System.GC.KeepAlive(this);
            }
        }

        /// Init(double, double, double, double, double, bool, MbeReleaseType)
        public unsafe void Init(
            double coef,
            double rad,
            double ang,
            double coneAng,
            double displ,
             [MarshalAs(UnmanagedType.U1)]  bool left,
            MbeReleaseType tp)
        {
            unsafe
            {
                // The managed release type is cast to the native enum by value, so the two enums
                // must keep matching member values.
                Module1.InitBendOverSegValues((global::MbBendOverSegValues*)this.RootNPtr, coef, rad, ang, coneAng, displ, left, (global::MbeReleaseType)tp);
                System.GC.KeepAlive(this);
            }
        }

        /// IsSame(const MbBendOverSegValues &, double) const
         [return: MarshalAs(UnmanagedType.U1)]
         public unsafe bool IsSame(MbBendOverSegValues other,  double accuracy) 
         {
             unsafe
             {
                 global::MbBendOverSegValues* otherPtr = (global::MbBendOverSegValues*)other.RootNPtr;
                 // accuracy is the tolerance for the native comparison; a null other throws
                 // NullReferenceException when its RootNPtr is read, before any native call.
                 bool __result_ = Module1.IsSameBendOverSegValues((global::MbBendOverSegValues*)this.RootNPtr, otherPtr, accuracy);
                 System.GC.KeepAlive(this);
                 return __result_;
             }
         }
    }
}
