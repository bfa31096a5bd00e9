/*
 * Both MbMesh constructors pass the given pointer straight to MbItem.
 */
namespace BelneNor {
    public partial class MbMesh : MbItem {
        public MbMesh(BelneNor.MbRefItemPtr ptr) : base (ptr) { }
        public unsafe MbMesh(global::MbRefItem* ptr) : base (ptr) { }
    }
}
