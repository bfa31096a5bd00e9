/*
 * Wraps a native MbRefItem pointer by passing it straight to the base constructor.
 */
namespace BelneNor
{
    public class MbMeshProcessor : MbRefItem
    {
        internal unsafe MbMeshProcessor(global::MbRefItem* ptr) : base(ptr) { }
        private MbCurvature_StdVector m_curvatures;
    }
}
