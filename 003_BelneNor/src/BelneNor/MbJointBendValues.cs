/*
 * Wraps native curvilinear bend parameters over the root address kept by MbBendValues, casting
 * RootNPtr to the joint-bend type in every member. It offers a copying Init, a tolerance-based
 * IsSame, and an MPtr that reads or re-points the address.
 */
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary> Parameters of curvilinear bend creation. </summary>
    public partial class MbJointBendValues : MbBendValues
    {
        /// <summary>
        /// Takes the root bend pointer type so the same address serves both views; ownership is
        /// decided by pointerOwner in the base.
        /// </summary>
        internal unsafe MbJointBendValues(global::MbBendValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbJointBendValues* NPtr
        {
            get
            {
                unsafe
                {
                    return (global::MbJointBendValues*)this.RootNPtr;
                }
            }
        }

        internal unsafe global::MbJointBendValues* NRef
        {
            get
            {
                unsafe
                {
                    return (global::MbJointBendValues*)this.RootNPtr;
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
                    // The setter passes owner false and replace false, so the wrapper does not own
                    // the new address and the current object is not deleted.
                    ReplaceNPtr((global::MbBendValues*)aux_.ToPointer(), /*RPC_Owner*/false, /*RPC_Replace*/false);
                }
            }
        }

        /// Init(const MbJointBendValues &)
        public unsafe void Init(MbJointBendValues other /* RPC_IN_Opt*/)
        {
            unsafe
            {
                global::MbJointBendValues* otherPtr = (global::MbJointBendValues*)other.RootNPtr;
                // Copies the values of other into this block; a null other fails when its RootNPtr
                // is read, before the native call.
                Module1.InitJointBendValues((global::MbJointBendValues*)this.RootNPtr, otherPtr);
                System.GC.KeepAlive(this);
            }
        }

        /// IsSame(const MbJointBendValues &, double) const
         [return: MarshalAs(UnmanagedType.U1)]
         public unsafe bool IsSame(MbJointBendValues other,  double accuracy) 
         {
             unsafe
             {
                 global::MbJointBendValues* otherPtr = (global::MbJointBendValues*)other.RootNPtr;
                 bool __result_ = Module1.IsSameJointBendValues((global::MbJointBendValues*)this.RootNPtr, otherPtr, accuracy);
                 // Keeps this wrapper reachable until the comparison returns.
                 System.GC.KeepAlive(this);
                 return __result_;
             }
         }
    }
}
