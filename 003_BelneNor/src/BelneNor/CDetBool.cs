/*
 * Runs the native interference test on two solids and returns its result code. Each managed
 * argument is turned into its native pointer first. The four vectors are passed as their own
 * native storage, so anything the native routine writes into them is read afterward through the
 * same managed objects the caller supplied.
 */
using System.Runtime.ExceptionServices;
// classes
using BelneNor;
using TelvoVel;

#pragma warning disable 1591

namespace BelneNor
{
    public static class CDetBool
    {
        public static MbResultType InterferenceSolids(MbSolid solid1, MbSolid solid2, MbCurveEdgePtr_StdVector edges, SizeTSizeT_StdPair_StdVector intersectedFaces, SizeTSizeT_StdPair_StdVector similarFaces, SizeTSizeT_StdPair_StdVector touchedFaces)
        {
            unsafe
            {
                global::MbSolid* nativeSolid1 = Module1.ToNativeSolid(solid1);
                global::MbSolid* nativeSolid2 = Module1.ToNativeSolid(solid2);
                Native.LayoutRecord37*  nativeEdges  = edges.MbCurveEdgePtr_StdVectorNPtr();
                Native.LayoutRecord129* nativeIntersectedFaces = intersectedFaces.SizeTSizeT_StdPair_StdVectorNPtr();
                Native.LayoutRecord129* nativeSimilarFaces = similarFaces.SizeTSizeT_StdPair_StdVectorNPtr();
                Native.LayoutRecord129* nativeTouchedFaces = touchedFaces.SizeTSizeT_StdPair_StdVectorNPtr();
                // The native result is cast to MbResultType by its numeric value.
                return (MbResultType) Module1.InterferenceSolids(nativeSolid1, nativeSolid2, nativeEdges, nativeIntersectedFaces, nativeSimilarFaces, nativeTouchedFaces);
            }
        }
    }
}
