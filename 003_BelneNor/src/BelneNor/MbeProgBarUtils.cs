/*
 * Two enums give integer progress-bar identifiers to the stages of a points-surface build and of a
 * triangulation, each range bracketed by Beg and End members.
 */
namespace BelneNor
{
    public enum MbeProgBarId_PointsSurface
    {
        /// <summary>
        /// Later members count up by one from 8 (Solve is 9, End is 18), so inserting a member
        /// shifts every number after it.
        /// </summary>
        pbarId_PointsSurface_Beg = 8,
        pbarId_Solve_LinearEquationsSystem,
        pbarId_Remove_RedundantPoints,
        pbarId_Build_ShellByPointsMesh,  // 11
        pbarId_Build_PointsCloudMesh,    // 12
        pbarId_Build_TriangleFaces,      // 13
        pbarId_Find_AdjacentEdges,       // 14
        pbarId_Build_TrianglesShell,     // 15
        pbarId_Prepare_SurfaceData,      // 16
        pbarId_Check_Surface,            // 17
        pbarId_PointsSurface_End         // 18
    }

    public enum MbeProgBarId_Triangulation
    {
        /// <summary>
        /// Every value here is set explicitly, so reordering members keeps their numbers.
        /// </summary>
        pbarId_Triangulation_Beg = 27,  // 27
        pbarId_Calc_Triangulation = 28, // 28
        pbarId_Triangulation_End = 29   // 29
    }
}
