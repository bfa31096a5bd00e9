/*
 * Wraps a native MbShellsDistanceData pointer on WrappedObject, which stores it as MPtr. Unlike
 * the point wrappers, DestroyNativeObject passes the address to Module1.delete with a fixed size
 * argument. The typed accessors cast MPtr to the native type.
 */
namespace BelneNor {
    public partial class MbShellsDistanceData : WrappedObject {
        public MbShellsDistanceData(System.IntPtr ptr, bool autodelete) : base(ptr, autodelete) { }
        /// \brief Конструктор.
        public MbShellsDistanceData(System.IntPtr ptr) : base(ptr) { }
        protected override unsafe void DestroyNativeObject() {
            System.IntPtr ptr = MPtr;
            Module1.delete(ptr.ToPointer(), 104ul);
            System.GC.KeepAlive(this);
        }
        internal unsafe global::MbShellsDistanceData* NPtr { get { return (global::MbShellsDistanceData*)MPtr.ToPointer(); } }
        internal unsafe global::MbShellsDistanceData* NRef { get { return (global::MbShellsDistanceData*)MPtr.ToPointer(); } }
        internal override System.IntPtr SysIntPtr { get { return MPtr; } }
        /// <summary>
        /// Hands the converted pointer to the base, which applies the ownership and deletion flags.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbShellsDistanceData* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
            base.ReplaceNPtr(new System.IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }
    }
}
