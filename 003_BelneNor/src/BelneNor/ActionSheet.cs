using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary>
    /// Operations on sheet-metal objects
    /// </summary>
    public partial class ActionSheet
    {
        /// <summary> 
        /// The function creates three solids of a sheet defined by the solid <paramref name="params.solid1"/>:
        /// 1. "small" a part of the solid solid1 inside the sphere;
        /// 2. "full" quarter of the sphere;
        /// 3. "large" a part of the solid solid1 outside the sphere.
        /// </summary>  
        public static MbResultType CreateSphericalStampParts(
            MbSphericalStampPartsParams @params,
            ref MbSphericalStampPartsResult resultSolids)
         {
             unsafe
             {
                 // The native result is written through this pointer, so the caller's existing
                 // result object supplies the storage the kernel fills.
                 _C3D.MbSphericalStampPartsResult* resultSolidsPtr = Module1.GetSphericalStampPartsResultPointer(resultSolids);
                 global::MbResultType __result_ = Module1.CreateSphericalStampParts(@params.NPtr, resultSolidsPtr );
                
                 // The rebuilt wrapper takes over the old wrapper's ownership, so the native
                 // result keeps a single owner and is freed once.
                 bool owner = resultSolids.IsPointerOwner;
                 resultSolids.ReplaceNPtr(resultSolidsPtr, false, false);
                 resultSolids = new MbSphericalStampPartsResult(resultSolidsPtr, pointerOwner: owner );
                 // The native result code is cast straight to the managed enum, so the two enums
                 // must keep identical member order and values.
                 return (MbResultType)__result_;
             }
         }
        /// <summary>
        ///  Allows or prohibits an union of sheets (union is a sheet too).
        ///  Sheets can lie at be in contact along bend edges only.
        ///  A union is possible if the sheets are on the same side and 
        ///  their segments are in contact along bend edges or on opposite sides 
        ///  and their segments are facing and in contact opposite bends or covered bends.
        ///  Method changes the sheets.
        /// </summary>        
        /// <param name="solid1">
        ///   <para>Sheet=Union of the second solid and the first one.</para>
        ///   <para>Positive X direction from the side of the first solid "left" is positive direction for the bend angle and direction from the side of the first solid "right" is negative.</para>
        ///   <para>The first solid wall is located at the right.</para>
        /// </param>
        /// <param name="solid2">
        ///   <para>Positive X direction from the side of the first solid "left" is positive direction for the bend angle and direction from the side of the first solid "right" is negative.</para>
        ///   <para>The second solid wall is located at the left independently on the opposite side is or on the one side.</para>
        /// </param>        
        /// <returns>TRUE if unions are possible.</returns>
         [return: MarshalAs(UnmanagedType.U1)]
         public static bool CanUnionSheetSolids(
            MbSolid solid1, 
            MbSolid solid2)
         {
             unsafe
             {
                 // Both solids are passed by pointer because the union check may change the
                 // sheets, as the summary states.
                 global::MbSolid* solid1Ptr = Module1.GetSolidPointer(solid1);
                 global::MbSolid* solid2Ptr = Module1.GetSolidPointer(solid2);
                 return Module1.CanUnionSheetSolids(
                    solid1Ptr, 
                    solid2Ptr);
             }
         }
         [return: MarshalAs(UnmanagedType.U1)]
         public static bool IsSuitableForFixed(MbFace face)
         {
             unsafe
             {
                 // The face is passed as a reference rather than as a pointer, so a null face
                 // cannot be expressed here.
                 return Module1.IsSuitableForFixed(Module1.GetFaceReference(face));
             }
         }
         public static MbFace FindSheetFace(MbCurveEdge edge /*RPC_IN_Opt*/)
         {
             unsafe
             {
                 // The factory wraps the native face by its actual runtime type, so the cast to
                 // MbFace holds for any face subtype.
                 return (MbFace)ActualTypeObjFactory.CreateWrapper(Module1.FindSheetFace(Module1.GetCurveEdgePointer(edge)));
             }
         }
         public static MbFace FindPairBendFace(MbFace face /*RPC_IN_Opt*/)
         {
             unsafe
             {
                 return (MbFace)ActualTypeObjFactory.CreateWrapper(Module1.FindPairBendFace(Module1.GetFaceReference(face)));
             }
         }
         public static MbFace GetPairPlanarFaceByEdge(
            MbCurveEdge curveEdge,
            double begDistance, 
            double endDistance)
         {
             unsafe
             {
                 // The distances are passed through unchanged; any range check on them happens on
                 // the native side.
                 return (MbFace)ActualTypeObjFactory.CreateWrapper(Module1.GetPairPlanarFaceByEdge(
                    Module1.GetCurveEdgePointer(curveEdge),
                    begDistance, 
                    endDistance));
             }
         }
         public static MbFace GetPairPlanarFaceByCurve(
            MbFace sheetFace,
            MbCurve3D curve)
         {
             unsafe
             {
                 global::MbFace* sheetFacePtr = Module1.GetFaceReference(sheetFace);
                 global::MbCurve3D* curvePtr = Module1.GetCurve3DPointer(curve);
                 return (MbFace)ActualTypeObjFactory.CreateWrapper(Module1.GetPairPlanarFaceByCurve(
                    sheetFacePtr,
                    curvePtr));
             }
         }
         public static double GetDistanceIfSameAndOpposite(
            MbFace face1,
            MbFace face2)
         {
             unsafe
             {
                 // The first face is taken as a reference and the second as a pointer, so the two
                 // arguments follow different null rules.
                 global::MbFace* face1Ptr = Module1.GetFaceReference(face1);
                 global::MbFace* face2Ptr = Module1.GetFacePointer(face2);
                 return Module1.GetDistanceIfSameAndOpposite(
                    face1Ptr,
                    face2Ptr);
             }
         }
         [return: MarshalAs(UnmanagedType.U1)]
         public static bool CalculateTangentPoint(
            MbFace face,
            MbPlane plane, 
            MbCartPoint tangentPoint)
         {
             unsafe
             {
                 global::MbFace* facePtr = Module1.GetFaceReference(face);
                 global::MbPlane* planePtr = Module1.GetPlanePointer(plane);
                 // The tangent point is written into the caller's native point, so the caller must
                 // keep the MbCartPoint alive and read it after a true result.
                 global::MbCartPoint* tangentPointPtr = Module1.GetCartPointPointer(tangentPoint);
                 return Module1.CalculateTangentPoint(
                    facePtr, 
                    planePtr, 
                    tangentPointPtr);
             }
         }
         [return: MarshalAs(UnmanagedType.U1)]
         public static bool CalculateConicAxisLine(
            MbFace face,
            MbLineSegment axisLineSegment)
         {
             unsafe
             {
                 global::MbFace* facePtr = Module1.GetFaceReference(face);
                 // The caller's segment receives the axis line; its contents are meaningful only
                 // when the call returns true.
                 global::MbLineSegment* axisLineSegmentPtr = Module1.GetLineSegmentPointer(axisLineSegment);
                 return Module1.CalculateConicAxisLine(
                    facePtr,
                    axisLineSegmentPtr);
             }
         }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool BuildBends3DCenterLines(
                    MbBends3DLinesParams @params,
                    ref MbBends3DLinesResult result)
        {
            unsafe
            {
                // As with the stamp parts, the kernel fills the caller's result storage, and the
                // rebuilt wrapper takes over the old wrapper's ownership.
                global::MbBends3DLinesResult* resultPtr = Module1.GetBends3DLinesResultPointer(result);
                bool __result_ = Module1.BuildBends3DCenterlines(
                   @params.NPtr,
                   resultPtr);
                bool owner = result.IsPointerOwner;
                result.ReplaceNPtr(resultPtr, false, false);
                result = new MbBends3DLinesResult(resultPtr, pointerOwner: owner );
                return __result_;
            }
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GetParamsForCloseCorner(
            MbCloseCornerParams @params,
            MbCloseCornerResults result)
        {
            unsafe
            {
                // Unlike the other result parameters, this one is passed by value, so the native
                // object inside the caller's wrapper is filled in place and no new wrapper is
                // made.
                global::MbCloseCornerResults* resultPtr = result.NPtr;
                return Module1.GetParamsForCloseCorner(@params.NPtr, resultPtr);
            }
        }
        /// <summary>
        /// Builds a sheet solid from the contours on the placement; the kernel's new solid is handed
        /// back in <paramref name="result"/>.
        /// </summary>
        public static MbResultType CreateSheetSolid(
            MbPlacement3D placement,
            MbContour_RPArray contours,
            [MarshalAs(UnmanagedType.U1)] bool unbended,
            MbSheetMetalValues @params,
            MbSNameMaker_RPArray operNames,
            MbSMBendNames_RPArray resultBends,
            ref MbSolid result)
        {
            unsafe
            {
                global::MbSolid* resultPtr = null;
                global::MbResultType __result_ = Module1.CreateSheetSolid(
                   (global::MbPlacement3D*)placement.Ptr(), contours.MbContour_RPArrayNPtr(), unbended,
                   (global::MbSheetMetalValues*)@params.Ptr(), operNames.MbSNameMaker_RPArrayNPtr(),
                   resultBends.MbSMBendNames_RPArrayNPtr(), &resultPtr);
                result = resultPtr == null ? null : ActualTypeObjFactory.wjy(resultPtr);
                return (MbResultType)__result_;
            }
        }
    }
}
