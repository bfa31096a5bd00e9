/*
 * Both MbSurface constructors pass the given pointer straight to MbSpaceItem.
 */
namespace BelneNor {
    public partial class MbSurface : MbSpaceItem {
        public MbSurface(BelneNor.MbRefItemPtr ptr) : base(ptr) { }
        public unsafe MbSurface(global::MbRefItem* ptr) : base(ptr) { }
    }
}
