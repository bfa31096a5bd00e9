/*
 * Both MbFaceShell constructors pass the given pointer straight to MbTopItem.
 */
namespace BelneNor {
    public partial class MbFaceShell : MbTopItem {
        public MbFaceShell(BelneNor.MbRefItemPtr ptr) : base(ptr) { }
        public unsafe MbFaceShell(global::MbRefItem* ptr) : base(ptr) { }
    }
}
