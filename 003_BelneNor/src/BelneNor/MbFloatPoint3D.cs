/*
 * Wraps a native MbFloatPoint3D pointer on WrappedObject, which stores it as MPtr. Its
 * constructors take only IntPtr forms. DestroyNativeObject passes the address to Module1.lpk.
 * NPtr, NRef and ReplaceNPtr convert between IntPtr and the native pointer type.
 */
namespace BelneNor {
    public partial class MbFloatPoint3D : WrappedObject {
        public MbFloatPoint3D(System.IntPtr ptr, bool autodelete) : base(ptr, autodelete) { }
        public MbFloatPoint3D(System.IntPtr ptr) : base(ptr) { }
        protected override unsafe void DestroyNativeObject() {
            System.IntPtr ptr = MPtr;
            Module1.lpk(ptr.ToPointer());
            System.GC.KeepAlive(this);
        }
        internal unsafe global::MbFloatPoint3D* NPtr { get { return (global::MbFloatPoint3D*)MPtr.ToPointer(); } }
        internal unsafe global::MbFloatPoint3D* NRef { get { return (global::MbFloatPoint3D*)MPtr.ToPointer(); } }
        internal override System.IntPtr SysIntPtr { get { return MPtr; } }
        internal unsafe void ReplaceNPtr(global::MbFloatPoint3D* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
            base.ReplaceNPtr(new System.IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }
    }
}
