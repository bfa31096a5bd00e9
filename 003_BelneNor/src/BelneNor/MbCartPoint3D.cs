/*
 * Wraps a native MbCartPoint3D pointer on top of WrappedObject, which holds it as MPtr. All four
 * constructors pass the address, given as IntPtr, native pointer or long, to the base.
 * DestroyNativeObject hands the address to Module1.lpl.
 */
namespace BelneNor {
    public partial class MbCartPoint3D : WrappedObject {
        public MbCartPoint3D(System.IntPtr ptr, bool autodelete) : base(ptr, autodelete) { }
        public MbCartPoint3D(System.IntPtr ptr) : base(ptr) { }
        internal unsafe MbCartPoint3D(global::MbCartPoint3D* ptr, bool autodelete) : base(new System.IntPtr(ptr), autodelete) { }
        internal MbCartPoint3D(long ptr, bool autodelete) : base(new System.IntPtr(ptr), autodelete) { }
        protected override unsafe void DestroyNativeObject() {
            System.IntPtr ptr = MPtr;
            Module1.lpl(ptr.ToPointer());
            System.GC.KeepAlive(this);
        }
        internal unsafe global::MbCartPoint3D* NPtr { get { return (global::MbCartPoint3D*)MPtr.ToPointer(); } }
        internal unsafe global::MbCartPoint3D* NRef { get { return (global::MbCartPoint3D*)MPtr.ToPointer(); } }
        internal override System.IntPtr SysIntPtr { get { return MPtr; } }
        /// <summary>
        /// Converts the typed pointer to IntPtr so the base handles ownership and any deletion.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbCartPoint3D* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
            base.ReplaceNPtr(new System.IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }
    }
}
