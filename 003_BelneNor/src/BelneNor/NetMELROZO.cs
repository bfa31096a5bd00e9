using System;
using System.Runtime.InteropServices;
using NetMELROZODetail;

namespace BelneNor
{
    /// <summary>
    /// Result of base action enumerator
    /// </summary>
    public enum MbResultType
    {
        rt_Success               = 0,  // Successful execution
        rt_Empty                 = 1,  // Empty result
        rt_ToManyAxis            = 2,  // Too many contours for revolution operations
        rt_ToFewAxis             = 3,  // No Revolution axis 
        rt_ToManyContours        = 4,  // Too many contours for the current operation
        rt_Stars                 = 5,  // Invalid star composite
        rt_SelfIntersection      = 6,  // Self-intersection appeared during curve
        rt_SelfIntWhenExtended   = 7,  // Self-intersection appeared during curve's extension
        rt_Intersection          = 8,  // Intermediate intersection of central axis and contours
        rt_NoIntersectSolid      = 9,  // No intersection between frame and main solid
        rt_NoIntersectSection    = 10, // No intersection between frame and section
        rt_LibNotFound           = 11, // Can't initialize resource library
        rt_MustBeClosed          = 12, // Curve have to be closed
        rt_MustBeOpen            = 13, // Curve has to be open
        rt_AxisIntersection      = 14, // Axis intersect contour
        rt_DegenerateAxis        = 15, // Axis is degenerated
        rt_MultiSolid            = 16, // Multiple solidity were disclosed
        rt_CurveError            = 17, // Error in curve creation
        rt_ContourError          = 18, // Error in contour creation
        rt_SurfaceError          = 19, // Error in surface creation
        rt_SolidError            = 20, // Error in solid creation
        rt_ParameterError        = 21, // Error in input parameters
        rt_ThicknessError        = 22, // Alert to small thickness value
        rt_NoSequenceCurveAndSections = 23, // Can't build boolean with step
        rt_SelfIntersect         = 24, // Self-intersection appeared during surface creation
        rt_NoIntersect           = 25, // Curve does not intersect surface
        rt_OffsetIntersectError  = 26, // Error in building wire by intersection of offset surfaces of two faces
        rt_BooleanError          = 27, // Error in boolean operations
        rt_NoEdges               = 28, // No edge for fillet or chamfer
        rt_PrepareError          = 29, // Couldn't build drafts
        rt_ChamferError          = 30, // Error in chamfer operation
        rt_FilletError           = 31, // Error in fillet operation
        rt_PartlyChamfer         = 32, // Part of edges were not chamfered
        rt_PartlyFillet          = 33, // Part of edges were not filleted
        rt_ChamferSurfaceError   = 34, // Error in chamfer surface situated between specified faces
        rt_FilletSurfaceError    = 35, // Error in fillet surface situated between specified faces
        rt_TooLargeChamfer       = 36, // Our chamfer operation is so complicated
        rt_TooLargeFillet        = 37, // Our fillet operation is so complicated
        rt_SemiChamfer           = 38, // Not all edges were chamfered
        rt_SemiFillet            = 39, // Not all edges were filleted
        rt_CuttingError          = 40, // Error in cutting operation
        rt_ThinError             = 41, // Error in thin operation
        rt_OffsetError           = 42, // Error in offset operation
        /// <summary>
        /// rt_BeginOfInvalidRange (59) and rt_EndOfInvalidRange (79) bracket a block of codes.
        /// Several names in this block share a number: 60, 62 and 63 each have more than one name,
        /// and 61 has none. Casting an int to this enum and calling ToString returns only one of
        /// the names that share the value.
        /// </summary>
        rt_FaceError             = 43, // No main face in selected edges 
        rt_RibError              = 44, // Error in rib operation
        rt_DraftError            = 45, // Error in draft
        rt_NoObjectForDirection  = 46, // There isn't any target object in both directions
        rt_AbsorptionSolid       = 47, // Boolean operation generate solid of redusing data amount
        rt_Error                 = 48, // Some error in geometry conformation
        rt_None                  = 49, // Nothing done
        rt_Intersect             = 50, // Intersect has been appeared
        rt_InvalidType           = 51, // Illegal type for brep-item, brep-basis was detect
        rt_NoConvertTextToNurbs  = 52, // Current font does not support conversion from text to curves
        rt_SplitWireNotSplitFace = 53, // Projection of wire onto face isn't divide it onto two parts
        rt_SplitWireNotIntersectFace = 54, // Not all edges of wire intersect edge of face
        rt_MustBeOnlyOnePoint    = 55, // The condition has to occurs at only one point
        rt_InvalidPoleUsage      = 56, // Both of the pole's end are free from   connections
        rt_ThinWithPole          = 57, // Thin not supported with both pole's end free from connections
        rt_TopologyError         = 58,
        rt_BeginOfInvalidRange   = 59,
        /// <summary>
        /// Because names in this block share values, a switch cannot list both rt_OneEdge and
        /// rt_NoSuitedSketch as separate cases; C# rejects duplicate case labels.
        /// </summary>
        rt_ErBodyCloosed         = 60,
        rt_OneEdge               = 62,
        rt_SomeEdge              = 63,
        rt_NoSuitedSketch        = 62,
        rt_SketchNoProj          = 63,
        rt_NoSheetFace           = 62,
        rt_ErHeight              = 62,
        rt_ErSketch              = 63,
        rt_UpdatePlaceWrong      = 60,
        rt_ErDegree              = 60,
        rt_EndOfInvalidRange     = 79,
        /// <summary>
        /// Numbering carries on above rt_EndOfInvalidRange, so codes 80 and up lie outside the
        /// bracketed block.
        /// </summary>
        rt_NoObjectInDirNormal   = 80, // There isn't any target object in positive boolean direction
        rt_NoObjectInDirReverse  = 81, // There isn't any target object in negative boolean direction
        rt_SolidAffectedByBoolean      = 82, // A simple solid is affected by overlapping solids in Boolean operation
        rt_HaveDegenerateSegment       = 83, // There are zero-length segments in the contour
        rt_NotAllSourcesFound          = 84, // Some source edges for mitering are not found
        rt_InvalidEmptyContour         = 85, // Resulting contour is empty
        rt_UnnecessaryVariables        = 86, // An expression does not depend on secifecated paramentes
        rt_DomainMismatch              = 87, // An expressions's domains witch are using in data exchange are different
        rt_UnknownTranslatorError      = 88, // Unknown error in tranlator module 
        rt_UnknownParserError          = 89, // Unknown error in expression parser module 
        rt_UnknownSymbol               = 90, // Unknown symbol in expression 
        rt_NoClosingBracket            = 91, // No closing bracket in expression 
        rt_NoOpeningBracket            = 92, // No opening bracket in expression 
        rt_ImpossibleOperation         = 93, // Solid have been deleted during Bend operation 
        rt_LostObject                  = 94, // Object have been lost during Bend operation
        rt_NotAllBendsProcessed        = 95, // Some objects have been lost during Bend operation
        rt_ValueScalingError           = 96, // Error in oblique of dimension correction
        rt_RatioScalingError           = 97, // Error in coefficient of dimension correction
        rt_MultiSolidDeflected         = 98, // Solid have been split during Bend operation and one of solids deflected
        rt_MultiSolidDefused           = 99, // Solid have been split during Bend operation and more than one solids were not deflected
        rt_TransitionError             = 100,// Error in generating fillet over previous bend.
        rt_MeshCrossingError           = 101,// Self-Intersection appeared during planar mesh creation
        rt_ClosedError                 = 102,// Contour must have open segments for closing operation
        rt_TooGreatCurve               = 103,// Too great curve. Base surface cannot be created
        rt_ClosedOrUnClosedError       = 104,// Contour must have unclosed segments when open contour must have closed segments
        rt_SketchNoSheet               = 105,// The sketch is not over surface
        rt_BadSketch                   = 106,// The sketch has bad geometry incompatible with normal sheets's building
        rt_ConnectionError             = 107,// The contour cannot create full connection with other objects

        rt_MeshSmoothError             = 108,// Wrong smooth curve

        rt_NoIntersectContour          = 109, // The contour differs from face contour by more than tolerance

        rt_ErShMtHeight                = 110, // Error in height control for SheetMetal operation
        rt_DegenerateSurface           = 111, // This action can't be made  for degenerate surface

        rt_SurfaceEdgesIntersect       = 112, // Global self-intersection appeared in extension surface

        rt_TooLargeExtension           = 113, // The extension is too large

        rt_TooSmallExtension           = 114, // The extension is too small

        rt_VertexExtensionError        = 115, // Can't extend body in vertex direction

        rt_SurfaceExtensionError       = 116, // Can't extend body in surface direction

        rt_NoEdgesConection            = 117, // There are not edges connected to border edges of the surface

        rt_TooManyPoints               = 118, // There are too many points in the point's list

        rt_TooManyPoints_1             = 119, //  There are too many points

        rt_DirectionExtensionError     = 120, // The direction for making the deviation doesn't exist

        rt_ExtensionPoleError          = 121, // There is a small 'poles' gap in the extended Nurbs surface

        rt_MustBeOpenOrClosed          = 122, // Curve has to be open or closed

        rt_TooComplicatedItemsSet      = 123, // Too complex situation - too many items involved in calculation 

        rt_NoAxesIntersection          = 124, // No correct axis-based body creation possible (for example, because of discontinuity of neighbour surfaces).

        rt_TooFarItems                 = 125, // Some of resulting items are farther than 10000 units of length from argins.

        rt_ProcessIsStopped            = 126, // Process is stopped by user.

        rt_ContourSweptError           = 127,
        rt_SomeContourError            = 128,

        rt_SplitWireNotAllFaces        = 129, // Not each edge of wire cuts face into two parts

        rt_GeneratrixColinearGuide     = 130, // The generatrix of the surface is colinear to the first, the last or the middle guide curves

        rt_NotEnoughMemory             = 131, // Not enough memory in heap

        rt_BorderColinearCurve         = 132, // Border section or section's tangent along the way curve

        rt_ObjectNotFound              = 133, // Object is not found

        rt_PoleBrokenError             = 134, // Extreme poles are broken off in the result NURBS surface

        rt_ApproxError                 = 135, // Approximation was failed

        rt_AccuracyError               = 136, // Resulting surface is rude

        rt_BadVariable                 = 137, // Wrong variable or function

        rt_BadEdgesForChamfer          = 138, // Bad edges for chamfer

        rt_RevokeStopFillet            = 139, // Avoid stop fillet

        rt_AdjacentTransitionError     = 140, // Error in generating fillet adjacent to previous bend.

        rt_ObjectAccessDenied          = 141, // It is impossible to get access to the object

        rt_TooManySegments             = 142, // too many segments

        rt_GapShiftError               = 143, // Error in shifting of gaps at operations Chamfer and Fillet

        rt_CutBySilhouetteError        = 144, // The silhouette curve is not closed and it cuts half of the connecting surface

        rt_DegeneratedProjection       = 145, // The wire projection is degenerated

        rt_NotAllContoursUsed          = 146,  // Not all contours were used in RIB sketch

        rt_ChangedParameter            = 147, // Wrong Parameter value was corrected

        rt_NotAllObjectsUsed           = 148, // Not all objects were used in SWEEP with spine operation
          
        rt_ZeroJumperError             = 149, // Jumper is zero in NURBS curve. We can not determine knot's order.

        rt_FullFilletError             = 150, // Error in full-filleting

        rt_IncorrectData               = 151, // Incorrect structure params       

        rt_IncorrectPolylines          = 152, // Incorrect structure of polylines

        rt_IncorrectStructure          = 153, // Incorrect structure of curves and fairing conditions

        rt_TooFewPoints                = 154, // Insufficient points for computation

        rt_CoincidentPoints            = 155, // The points coincide and fairing curve is not constructed

        rt_TooSharpAngle               = 156, // Too sharp angle between the segments, fairing curve is constructed over the first three points

        rt_ReverseMotion               = 157, // Fairing curve with reverse motion is constructed over the first three points

        rt_SharpTorsion                = 158, // Sharply changing spatial torsion of a fairing curve

        rt_IncorrectFirstDirection     = 159, // Incorrect first direction

        rt_IncorrectLastDirection      = 160, // Incorrect last direction

        rt_FirstTangentVector          = 161, // The first vector of bezie-polyline tangents is parallel to a chord, fairing curve is created without the conditions

        rt_LastTangentVector           = 162, // The last vector of bezie-polyline tangents is parallel to a chord, fairing curve is created without the conditions

        rt_TangentVectorsUnsuitable    = 163, // In pairs of adjacent bezie-polyline tangents one element is parallel to a chord, fairing curve is created without the conditions.

        rt_IncorrectBezier             = 164, // Incorrect structure of bezie-polyline, tangents have been rebuilt

        rt_NoIntersection              = 165, // Tangents don't intersect, tangents have been rebuilt

        rt_CriticalConfiguration       = 166, // Critical configuration

        rt_IncorrectInitialData        = 167, // Incorrect initial data

        rt_NotImplemented              = 168, // The method is not implemented

        rt_InsufficientMemory          = 169, // Room is not enough

        rt_IncorrectFirstTangent       = 170, // The first tangent vector coincides with the direction of the nearest chord

        rt_IncorrectLastTangent        = 171, // The last tangent vector coincides with the direction of the nearest chord

        rt_StraightenLastSite          = 172, // Straigthen last site of polyline between the last two polylines's vertices

        rt_IncorrectPolylineStructure  = 173, // Incorrect structure of polylines

        rt_IncorrectDataStructure      = 174, // Incorrect structure of input data

        rt_ObjectIsNotPolyline         = 175, // With this method it is not working with a polyline

        rt_MissingKnots                = 176, // A polyline is defined, but it does not have enough parameters

        rt_ClosedSpline                = 177, // A polyline is closed, strictly speaking, a curve is not

        rt_ObjectNotSelected           = 178, // It is necessary to satisfy one of the condition

        rt_SharpChangeCurvature        = 179, // A sharp change of curvature of the fairing curve

        rt_CloseToStraightness         = 180, // A vertex is too close to strictly straight section, can result in unexpected curvature changing

        rt_TooFewStartPoints           = 181, // Insufficient number of starting points to select cubic alghorithm

        rt_BanClosedConfiguration      = 182, // No configuration containing a closed condition

        rt_IncorrectDeterminant        = 183, // Incorrect value of determinant

        rt_DimensionsPointsArrays      = 184, // Points arrays are incompatible by dimensions

        rt_TangentsNotIntersect        = 185, // Tangents do not intersect

        rt_PointsCoincided             = 186, // Points is collocated

        rt_FewPointsForClosed          = 187, // Insufficient number of points for potting of a closed curve

        rt_TooFewPointsOnSite          = 188, // Too few points on a site

        rt_PointsOnLine                = 189, // Points on one line and a fairing curve is created without geometric requirements over the first two points

        rt_TooManyApexes               = 190, // To line up more than two apexes remove some vertices from a polyline

        rt_SiteNotConvex               = 191, // The site is not convex

        rt_CurvatureRange              = 192, // The range of curvatures is incorrect

        rt_ObjectNotHermiteGD          = 193, // The curve is not hermite geometric design

        rt_ObjectNotNURBS              = 194, // Building the curve on the NURBS bases is impossible

        rt_DerivativeContinuityErr     = 195, // It is not possible to restore the first derivative on both sides

        rt_NotEnoughBuildData          = 196, // Insufficient initial data for construction

        rt_InternalError               = 197, // Internal error

        rt_DerivativeGap               = 198, // There is no continuity of first-order derivative on a common boundary

        rt_DerivativeGapU              = 199, // There is no continuity of first-order derivative directed along the U-parameter line on a common boundary

        rt_DerivativeGapV              = 200, // There is no continuity of first-order derivative directed along the V-parameter line on a common boundary

        rt_ContourGapError             = 201, // There is a gap between segments of contour

        rt_ContourSegmentsOverlapError = 202, // Two segments of contour are overlapping each other

        rt_ContourSegmentsNoTangentJoint = 203, // Segments' neighbouring isn't tangent

        rt_ExtensionOutOfRange         = 204, // It is impossible to extend the surface in parametric range, 

        rt_BuildSheetBySolidError      = 205, // Error in building of a sheet imitating a solid.

        rt_BendEdgeError               = 206, // Attempt of bending a sheet metal item relative to its internal edge.

        rt_StampToolPositionError      = 207, // Stamp's tool has incorrect position.

        rt_NoEdgesForBuild             = 208, // There are no edges for creation of an item.

        rt_NoCurvesForBuild            = 209, // There are no curves and sections for creation of an item.

        rt_NotCorrectDataForBuild      = 210, // Given dada is not sufficient for creation an item.

        rt_NotEnoughDataForBuild       = 211, // There is not enough data for creation an item.

        rt_ReferenceCurveError         = 212, // The reference curve is incorrect.

        rt_GuideCurveError             = 213, // The guide curve is incorrect.

        rt_ApexCurveError              = 214, // The apex curve is incorrect.

        rt_DiscriminantFunctionError   = 215, // The discriminant is very small, it could lead to creation error.

        rt_DiscriminantCurveError      = 216, // The discriminant curve is incorrect.

        rt_DiscriminantSurfaceError    = 217, // The discriminant surface is incorrect.

        rt_AngleFunctionError          = 218, // The rotational angle curve is incorrect.

        rt_ReferenceCurveBuildFailed   = 219, // There were builded the only piece of the reference curve. Try to rebuild it using evolution.

        rt_GuideCurveBuildFailed       = 220, // There were builded the only piece of the guide curve. Try to rebuild it using evolution.

        rt_ApexCurveBuildFailed        = 221, // There were builded the only piece of the apex curve. Try to rebuild it using evolution.

        rt_VertexCurveBuildFailed      = 222, // There were builded the only piece of the tool curve. Try to rebuild it using evolution.

        rt_ApexDiscriminantBuildFailed = 223, // There were builded the only piece of the apex's discriminant. Try to rebuild it using evolution. 

        rt_DiscriminantBuildFailed     = 224, // There were builded the only piece of the discriminant. Try to rebuild it using evolution. 

        rt_PatternCurveError           = 225, // Curve for pattern polylines construction does not intersect them

        rt_SynchronizeParameterError   = 226, // It is impossible to synchronize parameters of discriminant and apex curves.

        rt_ReparamBuildFailed          = 227, // An error in reparameterization of discriminant. Disabled mode: trim surface at subparameterized side.

        rt_TriangleSectionFailed       = 228, // An error in construction of a section with triangles policy. Using easy shape, switching into trapezoid policy.

        rt_DiscriminantFunctionWrong   = 229, // A discriminant function could be inappropriate for a  constructed object. It is recommended to check this function.

        rt_DiscriminantCurveWrong      = 230, // A discriminant curve could be inappropriate for a  constructed object. It is recommended to check this curve.

        rt_DiscriminantSurfaceWrong    = 231, // A discriminant surface could be inappropriate for a  constructed object. It is recommended to check this surface.

        rt_SectionMovementWrong        = 232, // There is a self-intersection and it is impossible to continue the swept surface on the next step.

        rt_DiscriminantSurfaceFar      = 233, // Swept surface goes far away from a discriminant surface. Autoisoparameterize mode has been disabled.

        rt_CrossOrderError             = 234, // The order of curves crossing

        rt_WrongExtensionLength        = 235, // The discriminant cuts the swept surface in two pieces. Trim mode has been disabled.

        rt_WrongExtensionWayValue      = 236, // The side of cut for the swept surface is not defined. Trim mode has been disabled.

        rt_StampToolHoleError          = 237, // The stamp's tool is hollow. Geometric calculations could be imprecision.

        rt_CurveClosedAtStart          = 238, // The element of profilation curve is crossed into itself with a segment of constant field of directions.

        rt_CurveClosedAtEnd            = 239, // The element of profilation curve is crossed into itself with a segment of unconstant field of directions.

        rt_CurveClosedBothSides        = 240, // The element of profilation curve is crossed into itself: fields of directions are turning away.

        rt_BeyondLimitsExtension       = 241, // The points is too far from the curve. The extension is too large.

        rt_NonBijectiveFunc            = 242, // Non-one-to-one dependence between the curve and driving scalar function.

        rt_LicenseError                = 243, // System does`t have license key for the functionality used.

        rt_NoRayIntersection           = 244, // There are no intersections of ray and object

        rt_ExtremesRequestExceeded     = 245, // Identifies the necessity for construction of spline surface with number of extremes greater than maximum value.

        rt_ConstraintSurfaceDomainError = 246, // Constraint surface parameter gap is differ greater than several times of other one.

        rt_ConstraintCurveEmptyDomain   = 247, // The parameter value of constraint curve is too small even for beginning of its domain.

        rt_ConstraintCurveDomainError   = 248, // Constraint curve parameter gap is several times greater than the sum of another ones.

        rt_ConstraintCurveNoBijection   = 249, // Constraint curve does't provide unambiguous parametrisation since the length of its tangent is smaller than 1e-200.

        rt_FacesGroupsOverlapError      = 250, // Faces sets in given rollback states overlap.
        
        rt_StitchShellsError            = 251, // Error when stitching shells.

        /// <summary>
        /// rt_ErrorTotal marks the end of the list rather than a result. It can serve as an
        /// exclusive upper bound, as in code &lt; (int)rt_ErrorTotal.
        /// </summary>
        rt_ErrorTotal                   = 252, // End of enumeration
        // The sheet-metal features' (012) own results, each a meaning of its own (they lie above rt_ErrorTotal).
        r1354_ObjectMissing             = 253, // The faces or edges to work on are missing
        mrErrInvalidProjection          = 254, // The sketch does not project onto a face
        UnionBoolean                    = 255, // The difference found the solids to be united
        InvalidCurve                    = 256, // The bend line is not a curve
        NullObject                      = 257, // An object is null
        cmNonFatalWarn                  = 258, // Non-fatal warning
        cmSevereError                   = 259, // Severe error
        ArgumentNull                    = 260, // An argument is null
        EmptyArgumentItem               = 261, // An argument holds no item
        VariableCreationError           = 262, // A variable could not be created
        NotSketchPlaneOrSolidResult     = 263, // Neither a sketch plane nor a solid
        IsNotFaceCreateSolid            = 264, // No face to create the solid on
        taKillerSilenced                = 265, // The section sketch is missing
        eExprError                      = 266, // Expression error
        mrPRECOND_FAIL                  = 267, // A precondition failed
        OperationCompleteFailed         = 268, // The operation failed
        mrcFatalGeomworksError          = 269, // Fatal error of the geometry kernel
        mrGeometryHasAlreadybeenModified = 270, // The geometry has already been modified
    };

    /// <summary>
    /// Dimension symbols types.
    /// </summary>
    public enum MbeDefinedDimensionSymbol
    {
        ArcLength = 0,
        ConicalTaper = 1,
        Counterbore = 2,
        Countersink = 3,
        Depth = 4,
        Diameter = 5,
        PlusMinus = 6,
        Radius = 7,
        Slope = 8,
        SphericalDiameter = 9,
        SphericalRadius = 10,
        Square = 11,
        MetricThread = 12
    };

    /// <summary>
    /// Attributes identifier
    /// </summary>
    public enum MbeAttributeType
    {
        /// <summary>
        /// Values are grouped by hundreds. Elementary kinds run from 101 up to at_ElementaryLast
        /// (200), and common value-holding kinds start at 201.
        /// </summary>
        at_Undefined = 0,
        at_ElementaryAttribute = 101,
        at_Identifier = 102,
        at_Color = 103,      
        at_Width = 104,
        at_Style = 105,      
        at_Visual = 106,
        at_Selected = 107,   
        at_Visible = 108,
        at_WireCount = 109,  
        at_Changed = 110,
        at_Dencity = 111,
        at_NameAttribute = 112,
        at_UpdateStamp = 113,
        at_Embodiment = 114,
        at_Elasticity = 115,
        at_Strains = 116,
        at_ElementaryLast = 200,
        at_CommonAttribute = 201,
        at_BoolAttribute = 202,
        at_IntAttribute = 203,
        at_DoubleAttribute = 204,
        at_StringAttribute = 205,
        at_GeomAttribute = 206,
        at_StampRibAttribute = 207,
        at_Int64Attribute = 208,
        at_BinaryAttribute = 209,
        at_SweptFlangeAttribute = 210,
        at_LinkingAttribute = 301,
        at_AnchorAttribute = 302,
        at_DirectiveAttribute = 401,
        at_KeepUniqueKey = 402,
        at_ProductAttribute = 501,
        at_ModelInfo = 502,
        at_PersonOrganizationInfo = 503,
        at_ProductInfo = 504,
        at_STEPTextDescription = 505,
        at_STEPReferenceHolder = 506,
        /// <summary>
        /// at_UserFirst..at_UserLast (602..900) is an inclusive range for user-defined attribute
        /// kinds. Values placed in it must not collide with the named kinds.
        /// </summary>
        at_UserAttribute = 601,
        at_UserFirst = 602,
        at_UserLast = 900,
        at_ExternalAttribute = 901,
        at_ExternalAttributeImp = 902,
        at_FreeItem = 1000
    };

    /// <summary>
    /// Function types.
    /// </summary>
    public enum MbeFunctionType
    {
        /// <summary>
        /// Values 8..100 are not used, so analytic kinds and character or analytical kinds sit in
        /// separate hundreds.
        /// </summary>
        Undefined = 0,
        Function = 1,
        ConstFunction = 2,
        LineFunction = 3,
        CubicFunction = 4,
        CubicSplineFunction = 5,
        PowerFunction = 6,
        SinusFunction = 7,
        CharacterFunction = 101,
        AnalyticalFunction = 102,
        FreeItem = 600
    };

    /// <summary>
    /// Types of placement operation into plane.
    /// </summary>
    public enum MbePlaneType
    {
        /// <summary>
        /// Values are grouped by hundreds: 2D curves start at 201, contours at 301, multilines at
        /// 401 and regions at 501.
        /// </summary>
        Undefined = 0,
        PlaneItem = 1,
        Curve = 201,
        Line = 202,
        LineSegment = 203,
        Arc = 204,
        Cosinusoid = 205,
        PolyCurve = 206,
        Polyline = 207,
        Bezier = 208,
        Hermit = 209,
        Nurbs = 210,
        CubicSpline = 211,
        TrimmedCurve = 212,
        OffsetCurve = 213,
        ReparamCurve = 214,
        PointCurve = 215,
        CharacterCurve = 216,
        ProjCurve = 217,
        SweptImageCurve = 218,
        TransformedCurve = 219,
        ConeBendedCurve = 220,
        ConeUnbendedCurve = 221,
        Contour = 301,
        ContourWithBreaks = 302,
        FreeCurve = 400,
        Multiline = 401,
        Region = 501,
        FreeItem = 600
    };

    /// <summary>
    /// Cloth for apex of called subround angle (indent). The rotation angle is positive counter clockwise.
    /// </summary>
    public enum MbePoleLocation
    {
        /// <summary>
        /// pln_None (-1) means no pole. The other four values start at 0 and run in the order MinU,
        /// MaxU, MinV, MaxV.
        /// </summary>
        pln_None = -1,
        pln_MinU = 0,
        pln_MaxU = 1,
        pln_MinV = 2,
        pln_MaxV = 3
    }

    /// <summary>
    /// edge 's types.
    /// </summary>
    public enum MbeConnectingType
    {
        ft_Fillet = 0,
        ft_OnSurface = 1,
        ft_Spline = 2,
        ft_Double = 3,
        ft_Bridge = 4,
    }

    /// <summary>
    /// Types of computing transitive surface between two shell's faces. 
    /// </summary>
    public enum MbeFacePropagation
    {
        fp_None = 0,
        fp_All = 1,
        fp_SmoothlyJointedAlong = 2,
        fp_SmoothlyJointedOrtho = 3,
        fp_SmoothlyJointed = 4
    }

    /// <summary>
    /// Types of operations to processs faces.
    /// </summary>
    public enum MbeFaceHandling
    {
        face_Non = 0,
        face_Cut = 1,
        face_Sew = 2,
    }

    /// <summary>
    /// Limitation conditions for parameter of curve.
    /// </summary>
    public enum MbeCurveExtensionWays
    {
        cew_Linear = 0,
        cew_Circular = 1,
        cew_CommonNatural = 2,
        cew_BaseNatural = 3,
        cew_Undefined = 4
    }

    /// <summary>
    /// Mathematical models of connecting surfaces.
    /// </summary>
    public enum MbeCoonsSurfaceCalcType
    {
         DefaultType = 0,       // Default type
         LoftSurfType = 1,      // Coons Rotated Surface        
         GregoryPatchType = 2  // Bezier Surface Filling Hole
    }

    /// <summary>
    /// Result of newton's method.
    /// </summary>
    public enum MbeNewtonResult
    {
        nr_Failure = -1,
        nr_Special = 0,
        nr_Success = 1,
        nr_Specific = 2
    }

    /// <summary>
    /// Item's procceesing state.
    /// </summary>
    public enum MbeProcessState
    {
        /// <summary>
        /// Negative values are the outcomes that are not success. Code that tests value &lt; 0
        /// treats Error, Skip and Stop alike.
        /// </summary>
        mps_Error = -3,
        mps_Skip = -2,
        mps_Stop = -1,
        mps_Success = 0,
        /// <summary>
        /// mps_SelfIntersect has the same number (24) as MbResultType.rt_SelfIntersect, so a cast
        /// between the two enums keeps that meaning for this one value.
        /// </summary>
        mps_SelfIntersect = 24
    }

    /// <summary>
    /// Progress Bar Id's.
    /// </summary>
    public enum MbeProgBarId_Common
    {
        /// <summary>
        /// Beg and End bracket the real stage ids, which are 1..6. A loop over stages runs from Beg
        /// + 1 while the id is below End.
        /// </summary>
        pbarId_Common_Beg = 0,        // for internal use.
        pbarId_Read_Data = 1,         // reading of the input data.
        pbarId_Prepare_Data = 2,      // preparing of the input data.
        pbarId_Process_Data = 3,      // mathematical calculations.
        pbarId_Finish_Data  = 4,      // results of calculations.
        pbarId_Draw_Data    = 5,      // draw of result,
        pbarId_Write_Data   = 6,      // writing of the result.
        pbarId_Common_End   = 7       // for internal use.
    }

    /// <summary>
    /// Progress Bar Id for converters.
    /// </summary>
    public enum MbeProgBarId_Converters
    {
        /// <summary>
        /// Converter ids start at 19 so they do not overlap the common ids 0..7.
        /// pbarId_Cnv_Write_Model has no comment of its own and is the last stage before the End
        /// marker.
        /// </summary>
        pbarId_Cnv_Beg             = 19,
        pbarId_Cnv_Parse_Data      = 20, // conversion of data to internal formats.
        pbarId_Cnv_Create_Objects  = 21, // creation of objects.
        pbarId_Cnv_Process_Surfaces = 22,// fillet of surfaces.
        pbarId_Cnv_Process_Annotation = 23, // adjust of annotation.
        pbarId_Cnv_Create_Model     = 24, // creation of model.
        pbarId_Cnv_Write_Model      = 25,
        pbarId_Cnv_End              = 26  // for internal use.
    };

    /// <summary>
    /// Progress Bar Id for mass-inertia calculations.
    /// </summary>
    public enum MbeProgBarId_MassInertiaProperties
    {
        /// <summary>
        /// These ids (30..32) lie above the converter range (19..26), so they do not overlap it.
        /// </summary>
        pbarId_MassInertiaProperties_Beg = 30,    // for internal use.
        pbarId_Calc_MassInertiaProperties = 31,   // mass-inertia calculations. 
        pbarId_MassInertiaProperties_End = 32     // for internal use.
    }

    /// <summary>
    /// Progress Bar Id for mesh objects.
    /// </summary>
    public enum MbeProgBarId_Mesh
    {
        /// <summary>
        /// These ids use 19..22, the same numbers as the first converter ids. An id on its own does
        /// not tell a mesh stage from a converter stage; the enum type does.
        /// </summary>
        pBar_SimplifyMesh_byTrianglesCount = 19,      // Simplify mesh by triangles count
        pBar_SimplifyMesh_byTolerance = 20,           // Simplify mesh by tolerance
        pBar_AlignObjects = 21,                       // Align objects
        pBar_Remesh = 22 ,                            // Build best possible manifold surface from given mesh
    }

    /// <summary>
    /// Primitive types.
    /// </summary>
    public enum MbePrimitiveType
    {
        Apex3D          = 0,  // Mesh, required point coordinates.
        ExactApex3D     = 1,  // Exact mesh, does not generate internal points.
        FloatApex3D     = 2,  // Float mesh, required floating point coordinates.
        Polygon3D       = 3,  // Meshed polygon.       
        ExactPolygon3D  = 4,  // Exact meshed polygon, does not generate internal points.
        FloatPolygon3D  = 5,  // Float meshed polygon, required floating point coordinates.
        Grid            = 6,  // Grid, permissible adduction.
        ExactGrid       = 7,  // Exact grid, adduction is not permissible.
        FloatGrid       = 8   // Float grid, permissible adduction, required floating point coordinates.
    }

    /// <summary>
    /// Parametric dirrection.
    /// </summary>
    public enum MbeParamDir
    {
        pd_DirU = 0,
        pd_DirV = 1
    }

    /// <summary>
    /// Types of initial curves.
    /// </summary>
    public enum MbePatchMatingType
    {
        pmt_None    = 0,
        pmt_Tangent = 1,
        pmt_SmoothG2 = 2 
    }

    /// <summary>
    /// Types of mesh surface data.
    /// </summary>
    public enum MbeMeshSurfaceVersion
    {
        Ver0  = 0,      // Surface with restricted functionality and bad diagnostic, 32-bit indexes, embedded list of segments, adjacent items.
        Ver1  = 1,      // Surface (for example), 32-bit indexes, embedded list of segments, adjacent items.
        Ver2  = 2,      // Surface, 32-bit indexes, embedded list of segments, adjacent items, normals, edges lines and marks.
        /// <summary>
        /// Count is 6 although only versions 0..2 are named, so values 3..5 are still valid numbers
        /// for this type.
        /// </summary>
        Count = 6       // Number of versions.
    } 

    /// <summary>
    /// Types of conical surface.
    /// </summary>
    public enum MbeHoleType
    {
        BorerValues = 0,       // With the opening, allocated by the strip.
        PocketValues = 1,      // Round pocket with the extension into strip.
        SlotValues = 2         // Adjusted pocket without rounding in ends.
    };

    /// <summary>
    /// Type of creating duplicates.  
    /// </summary>
    public enum MbeDuplicatesType
    {
        dt_Grid = 0,   // creation of  rectangular array of objects.
        dt_Polar = 1,   // creation of array of circular objects.
        dt_Matrix = 2  // performs a changes in location of objects.
    };

    /// <summary>
    /// Local systems types.
    /// </summary>
    public enum MbeLocalSystemType
    {
        CartesSystem = 0,     //Cartesian system of coordinates.
        PolarSystem = 1,      //Polar system of coordinates.
    }

    /// <summary>
    /// Local systems types in 3D spaces.
    /// </summary>
    public enum MbeLocalSystemType3D
    {
        CartesianSystem = 0,     //Cartesian system of coordinates.
        CylindricalSystem = 1,   //Cylindrical system of coordinates.
        SphericalSystem = 2,     //Spherical system of coordinates.
    }

    /// <summary>
    ///  Types of conjugation operation.
    /// </summary>
    public enum MbeConjugationType
    {
        /// <summary>
        /// Values are paired: even values are the plus (direct) variant and odd values the minus
        /// (inverse) variant, for the normal and G1 cases.
        /// </summary>
        cjt_NormPlus = 0, 	// Self-congruence to normal direct contact
        cjt_NormMinus = 1, 	// Inverse congruence to normal reverse contact
        cjt_G1Plus = 2, 	// Self-congruence to tangent need contact
        cjt_G1Minus = 3 	// Inverse congruence to tangent need contact
    }

    /// <summary>
    /// Euclidean curve placement results.
    /// </summary>
    public enum MbeItemLocation
    {
        /// <summary>
        /// The negative values are the results that do not place the point on or in the item. 0 and
        /// above mean the point touches the item in some way.
        /// </summary>
        iloc_Undefined = -3,  // Undefined parameter value.
        iloc_Unknown = -2,    // Undefined location.
        iloc_OutOfItem = -1,  // The point is not on the item or it is outside of the item.
        iloc_OnItem = 0,      // The point is on the item.
        iloc_InItem = 1,      // The point is inside the item
        iloc_ByItem = 2,      // The point is on the passage through an item or it is in the item and also passes through it.
    }

    /// <summary>
    /// Types of continuous connections.
    /// </summary>
    public enum MbeMatingType
    {
        /// <summary>
        /// The non-negative values rise with continuity order: position 0, G1 1, normal 2, G2 3, G3
        /// 4. trt_None (-1) sorts below them all.
        /// </summary>
        trt_None     = -1,  // No-mating.
        trt_Position =  0,  // Position.
        trt_Tangent  =  1,  // Tangent (G1).
        trt_Normal   =  2,  // Normal.
        trt_SmoothG2 =  3,  // Smooth (G2).
        trt_SmoothG3 =  4   // Smooth (G3).
    }

    /// <summary>
    /// Values of constants to determine location of point relative to curve.
    /// </summary>
    public enum MbeLocation
    {
        /// <summary>
        /// MbeLocation uses the same numbers as MbeItemLocation for outside (-1), on (0) and inside
        /// (1). Undefined, however, is -2 here and -3 there.
        /// </summary>
        loc_Undefined = -2,	 // Undefined belonging
        loc_Outside   = -1,	 // Is not belonging
        loc_OnCurve   = 0,   // Is on curve
        loc_Inside    = 1	 // Is inside curve
    }

    /// <summary>
    /// Conversion result struct.
    /// </summary>
    public enum MbeConvResType
    {
        cnv_Success = 0,                // Operation successfully completed.
        cnv_PartialSuccess = 1,         // Operation partially completed.
        cnv_Error = 2,                  // Error has occurred.
        cnv_UserCanceled = 3,           // Operation is cancelled by user.
        cnv_NoBody = 4,                 // 3d-objects is not detected. (Attention: there may be other objects) – for reading.
        cnv_NoObjects = 5,              // No objects detected. (Attention: there may be the 3D-objects under the 3D-annotations) – for reading.
        cnv_FileOpenError = 6,          // Unable to open the file – for reading.
        cnv_FileWriteError = 7,         // Unable to write down – for reading.
        cnv_FileDeleteError = 8,        // Unable to delete the created file – for reading.
        cnv_ImpossibleReadAssembly = 9, // Assembly losing.
        cnv_LicenseNotFound = 10,       // Unable to find a license or all licensed channels are busy. 
        cnv_NotEnoughMemory = 11,       // Input file is too large. Possible effective solution: divide surfaces into smaller files. 
        cnv_UnknownExtension = 12,      // Unknown file extension 
        cnv_UnsupportedVersion = 13     // Unsupported version
    }

    /// <summary>
    ///  Constants to designate the fixed channels of the data exchange Converter.Type. 
    ///  Attention – the each enum can be used only by some converter.
    /// </summary>
    public enum MbeConverterStrings
    {
        /// <summary>
        /// cvs_BEGIN and cvs_END are markers, so the usable channels are 1..6.
        /// </summary>
        cvs_BEGIN                 = 0,  // for internal use.
        cvs_STEPAuthor            = 1,  // Name of the model author.Type “string” – for writing.
        cvs_STEPOrganization      = 2,  // Name of the authors organization.Type “string” – for writing.
        cvs_STEPComment           = 3,  // Comments about the model. Type “string” – for writing.
        cvs_CAD_NAME              = 4,  // Information about CAD.Type “string” – for writing.
        cvs_STEPPreprocessorVersion = 5,// Preprocessor version. Type “string” – for writing.
        cvs_STEPAuthorization     = 6,  //  Access ID. Type “string” – for writing.
        cvs_END                   = 7,  // for internal use.
    };

    /// <summary>
    ///  Dot markers simbols
    /// </summary>
    public enum MbeDotMarkerSymbol
    {
	    /// <summary>
	    /// dms_BEGIN and dms_END are markers, so the usable symbols are 1..7.
	    /// </summary>
	    dms_BEGIN		= 0,	 // for internal use
	    dms_STEPdot     = 1,     // Symbol type of the dots diagram  (•)
	    dms_STEPx       = 2,     // Symbol type of the asterisk diagram  (x)
	    dms_STEPplus    = 3,     // Symbol type of the cross diagram  (+)
	    dms_STEPasterisk = 4,    // Symbol type of the star diagram  (*)
	    dms_STEPring    = 5,     // Symbol type of the circle diagram  (0)
	    dms_STEPsquare  = 6,     // Symbol type of the square diagram   
	    dms_STEPtriangle = 7,    // Symbol type of the triangle diagram  
	    dms_END			= 8		 // for internal use
    };

    /// <summary>
    ///  Line font types
    /// </summary>
    public enum MbeLineFontPattern
    {
	    /// <summary>
	    /// lfp_BEGIN and lfp_END are markers, so the usable patterns are 1..5.
	    /// </summary>
	    lfp_BEGIN				= 0,	// for internal use
	    lfp_STEPcontinuous      = 1,    // solid font
	    lfp_STEPchain           = 2,    // chain of dots and dashes
	    lfp_STEPchainDoubleDash = 3,    // chain of double dash
	    lfp_STEPdashed          = 4,    // dashed lines
	    lfp_STEPdotted          = 5,    // dotted surface
	    lfp_END					= 6		// for internal use
    };

    /// <summary>
    /// Ways of ACIS objects' identification. 
    /// </summary>
    public enum MbeImplicationType
    {
        ace_Attribute      = 0, // At first, try to use attribute for object identification (obsolete). Default value.
        ace_ModelItem      = 1, // Support of filling of ModelItem ID. Default value.
        ace_TopItem        = 2, // Support of filling of TopItem ID.
        ace_MeshItem       = 3, // Support of filling of MeshItem ID.
        ace_Model          = 4, // Support of filling of Model ID.
        ace_AttribContainer= 5, // Support of filling of AttribContainer ID.
        // Containers like ColorStyle or LayerStyle - not supported.
    };

    /// <summary>
    /// Result of Boolean intersection of items.
    /// </summary>
    public enum MbeIntersectionType
    {
        ipt_Simple  = 0,
        ipt_Tangent = 1
    };

    /// <summary>
    /// Types of direct smoothness.
    /// </summary>
    public enum MbeDirectSmoothType
    {
	    dst_None		= -1,	// no direct smoothness
	    dst_Convex		= 0,	// Convex direct smoothness
	    dst_Concave		= 1,	// Concave direct smoothness
	    dst_Smooth		= 2		// Tangential direct smoothness
    }


    /// <summary>
    /// Function of correcting width of band.
    /// </summary>
    public enum MbeBendWidthType
    {
	    /// <summary>
	    /// No explicit values are given, so these are 0..3 in the order listed. Reordering the
	    /// members changes their numbers.
	    /// </summary>
	    bwt_KFactor,			// Factor-function
	    bwt_Allowance,			// Correction function
	    bwt_Deduction,			// Smoothing function
	    bwt_Table,				// Two-dimentional factor-function
    }

    /// <summary>
    /// Way of cutting surfaces.
    /// </summary>
    public enum MbeCopyMode
    {
        /// <summary>
        /// Only cm_Same is set explicitly. The others follow as 1, 2 and 3 in the order listed.
        /// </summary>
        cm_Same = 0,		// Copy Body with references on same Surface
        cm_KeepHistory,		// Copy Body with references on split Surface
        cm_KeepSurface,		// Copy Surface with references on same Body
        cm_Copy,			// New independent copy of Body and Surface
        // The sheet-metal features' (012) own modes.
        Store = 4,			// The result is stored in the given solid
        kNotCreate = 5,		// No new solid is created
        eSaveSource = 6,	// The source solid is saved for further use
        mcCopyKeepTag = 7,	// Copy that keeps the tags of the topology
    };

    /// <summary>
    /// Mode of item building
    /// </summary>
    public enum MbeCreateBRepMode
    {
        cbm_Strict = 0,    // strict building mode
        cbm_Weak,          // weak building mode  

        /// <summary>
        /// cbm_Default is the same value as cbm_Strict (0). ToString and Enum.GetName may return
        /// either name for it.
        /// </summary>
        cbm_Default = cbm_Strict    // default mode
    }


    /// <summary>
    /// Local systems types for hole placement.
    /// </summary>
    public enum MbePairObjectsSelection
    {
        pos_First  = 0,	// Before the first object in the direction compatible with the selected axis
        pos_Second = 1,	// After the second object in the direction compatible with the selected axis
        pos_Both   = 2	// Cylinder like or capsule like from the first object to the second one
    }

    /// <summary>
    /// Types of instances to determining of model variants
    /// </summary>
    public enum MbeCreatorType 
    {
      Undefined     					= 0,	// Undetermined type.

      /// <summary>
      /// Values are grouped by hundreds by result kind: points 101, curves 2xx, solids and shells
      /// 5xx, sheet metal 6xx, surfaces 7xx, attributes 801.
      /// </summary>
      Creator       					= 1,	// Only parameters creator.

      PointsCreator 					= 101,	// (Wireframe) Creator of the point.
      Curve3DCreator                    = 201,  // (Wireframe) Creator of analytic curve.
      Nurbs3DCreator                    = 202,  // (Wireframe) Creator of NURBS curve.      
      SurfaceSplineCreator              = 203,  // (Surface) Creator of the spline-surface.
      ProjectionCurveCreator            = 204,  // (Wireframe) Creator of the projection curve.
      OffsetCurveCreator                = 205,  // (Wireframe) Creator of the offset curve. 
      IntersectionCurveCreator          = 206,  // (Graphical) Creator of the intersection curve.
      ConnectingCurveCreator            = 207,  // (Wireframe) Creator of the connecting curve.

      ShellCreator  					= 501,	// (Surface) Creator of faces.
      SimpleCreator                     = 502,  // (Solid) Creator of solids bounded with faces.
      ElementarySolid                   = 503,  // (Solid) Creator of elemenary solid.
      CurveSweptSolid                   = 504,  // (Solid) Creator part and items in pre-defined directions relatively to planar regions by given distance.
      CurveExtrusionSolid               = 505,  // (Solid) Creator of part and items in particular direction.
      CurveRevolutionSolid              = 506,  // (Solid) Creator of part and items with circular section.
      CurveEvolutionSolid               = 507,  // (Solid) Creator of part and items using sweeping operation (similar to evolute).
      CurveLoftedSolid                  = 508,  // (Solid) Creator of part and items with interpolating cavity.
      BooleanSolid                      = 509,  // (Solid) Creator of Boolean operations of two items.
      CuttingSolid                      = 510,  // (Solid) Part and items creator by cutting of one part or item by another one.
      SymmetrySolid                     = 511,  // (Solid) Result belonging generator to parts and items by symmetry.
      HoleSolid                         = 512,  // (Solid) Generator of cavity in particular directions.
      SmoothSolid                       = 513,  // (Solid) Generator of smoothing operation for Boolean union and difference
      ChamferSolid                      = 514,  // (Solid) Generator of chamfer operation.
      FilletSolid                       = 515,  // (Solid) Generator of fillet operation.
      FullFilletSolid                   = 516,  // (Solid) Generator of full-fillet operation.
      ShellSolid                        = 517,  // (Solid) Generator of withering operation.
      DraftSolid                        = 518,  // (Solid) Generator of countersuction operation.
      RibSolid                          = 519,  // (Solid) Generator of reinforced rib operation.
      SplitShell                        = 520,  // (Surface) Creator of wire.
      NurbsBlockSolid                   = 521,  // (Solid) Generator of block-based solid.
      FaceModifiedSolid                 = 522,  // (Solid) Generator of solid with edited faces.
      ModifiedNurbsItem                 = 523,  // (Solid) Creator of part and items via modification of NURBS-surfaces on which faces are based.
      NurbsModification                 = 524,  // (Surface) Generator of NURBS surface with changed scalar parameters.
      TransformedSolid                  = 525,  // (Solid) Generator of converted part and items corresponded to the given mathematical formula.
      ThinShellCreator                  = 526,  // (Surface) Generator of planar thin-walled surfaces.     
      UnionSolid                        = 527,  // (Solid) Generator of union operation for part and items corresponded to rollbacks.
      DetachSolid                       = 528,  // (Solid) Generator of result of detach faces from model.
      DuplicationSolid                  = 529,  // (Solid) Generator of batch copying of a solid (by grid, as in Polar...).
      ReverseCreator                    = 530,  // (Solid) Generator of part and items with inverted orientation.
      DividedShell                      = 531,  // (Surface) Generator of separatrixed surface.

      SheetMetalSolid                   = 601,  // (Solid) Generator of bands with band radius.
      BendOverSegSolid                  = 602,  // (Solid) Generator of band over specified segment.
      JogSolid                          = 603,  // (Solid) Generator of jogging.
      BendsByEdgesSolid                 = 604,  // (Solid) Generator of band via the band edge.
      BendUnbendSolid                   = 605,  // (Solid) Generator of part and items with one or both of the following properties: unbended on each area; with given rule of unbending.
      ClosedCornerSolid                 = 606,  // (Solid) Generator of part and items with closed corner.
      StampSolid                        = 607,  // (Solid) Generator of forming.
      SphericalStampSolid               = 608,  // (Solid) Generator of spherical formation.
      BeadSolid                         = 609,  // (Solid) Generator of part and items with bids (stamp tool).
      JalousieSolid                     = 610,  // (Solid) Generator of part and items with jalousies.
      JointBendSolid                    = 611,  // (Solid) Generator of bending conversion of part and items corresponding rollbacks.
      StitchedSolid                     = 612,  // (Solid) Generator of part and items that appeard as a result of sharing solids through intersection curves.
      RuledSolid                        = 613,  // (Solid) Generator of curve-based linear surface.
      RestoredEdgesSolid                = 614,  // (Solid) Generator of restored edges with changed heights, solid in bend state is returned.
      SheetUnionSolid                   = 615,  // (Solid) Generator of union operation for part and items corresponding to rollbacks that turned out into sheets.
      StampRibSolid                     = 616,  // (Solid) Generator of stamp-tool-based rib.
      BendAnySolid                      = 617,  // (Solid) Generator of part and items with bendings via path surfaces.
      SimplifyFlatSolid                 = 618,  // (Solid) Generator of flat bodies with simplified creator structure
   
      JoinShell                         = 701,  // (Surface) Creator of complex surface with orientation.
      MeshShell                         = 702,  // (Surface) Creator of mesh shell.
      RuledShell                        = 703,  // (Surface) Generator of curve-based linear surface.
      NurbsSurfacesShell                = 704,  // (Surface) Generator of surface on NURBS bases.
      TruncatedShell                    = 705,  // (Surface) Partial surfce bounder generator.
      ExtensionShell                    = 706,  // (Surface) Extension surface generator.
      PatchSetCreator                   = 707,  // (Surface) Generator of surface-patch.
      FilletShell                       = 708,  // (Surface) Connecting surface generator.
      MedianShell                       = 709,  // (Surface) Median surface generator.

      AttributeProvider                 = 801,  // Attribute generator of geometrical object.
      FreeItem                          = 900   // Free creator type.
    }

    /// <summary>
    /// Constants determing Euclidean curve structures.
    /// </summary>
    public enum MbeNurbsCurveForm
    {
        ncf_Unspecified    = 0, // Not applicable.
        ncf_PolylineForm   = 1,	// Polyline, approximation, curve fit.
        ncf_CircularArc    = 2,	// Circular arc.
        ncf_EllipticArc    = 3,	// Elliptical arc.
        ncf_ParabolicArc   = 4,	// Parabolic arc, not rational.
        ncf_HyperbolicArc  = 5,	// Hyperbolic arc.
        ncf_BezierForm     = 6,	// Bezier spline.
        ncf_HermitForm     = 7,	// Hermit spline.
        ncf_SurfacePoleForm= 8,	// Nodes – poles of the NURBS- area.
        ncf_FairCurveForm  = 9	// Smooth spline.
    };

    /// <summary>
    /// Parameterization and adjustment method types.
    /// </summary>
    public enum MbeFairMethod
    {
        /// <summary>
        /// Values start at 1, so default(MbeFairMethod), which is 0, is not a named method.
        /// </summary>
        fairMethod_Polyline  = 1, // curve fitting using polyline.
	    fairMethod_Tangent   = 2, // to be specified.
	    fairMethod_GDHermite = 3, // curve fitting to adjust line simply and accurately.
    }

    /// <summary>
    /// Types of mismatch warnings.
    /// </summary>
    public enum MbeFairWarning
    {
        fwarn_Success             =  0, // the fit was successfully completed, parameters are correct.
        fwarn_IncorrectFirstTang  =  1, // error in parameters of the first tangent, either is wrong or may lead to inflection of the curve in the initial section, curve is approximated by the initial curve.
        fwarn_StraightFirstSite   =  2, // the first section is close to strictly linear, it is recommended to rebuild curve because it may be approximated by the initial curve.
        fwarn_IncorrectPolylines  =  3, // errors in the polyline structure, curve is approximated by the source curve.
        fwarn_IncorrectFixPntTng  =  4,
        fwarn_BadAccuracyFixPntTng=  5,
        fwarn_BadStructureFixPntTng= 6,
        fwarn_BadPositionFixPntTng=  7,
        fwarn_CriticalConfig      =  8, // irregular configuration.
        fwarn_CantSetCurvature    =  9, // the curvatures have different sign or the category range of curvature is specified incorrectly.
        fwarn_AccuracyCritical    = 10, // for example, it at least means that temporary built initial curve has more than a million of parameters in adjusted structure and work at level of critical precision.
        fwarn_AccuracyStraight    = 11, // for example, it at least means that temporary build initial curve has more than ten points and curve is close to linear.
        /// <summary>
        /// Warning values 12 and 14 are not used.
        /// </summary>
        fwarn_BadAccuracy         = 13, // curve fitted with poorer precision.
        fwarn_BadInflection       = 15, // the inflection is at closed section and fitted curve may differ from the resulting one.
        fwarn_CurvatureOutOfRange = 16, // resulting curve has condition which assume restoring of a new curve. So, it seems that curvature of resulting curve is out of required range.
        fwarn_SawtoothPolyline    = 17  // if the structure of fitted curve 'sawing' is presented in the polyline data.
    }

    /// <summary>
    /// Allowed types of fit condition class FairCurve.
    /// </summary>
    public enum MbeFairCurveType
    {
	    fairCrvType_None         = 0, // constraint from nowhere curve type.
	    fairCrvType_Bezier       = 1, // Bezier cubic array with geometric continuity.
	    fairCrvType_BSpline      = 2, // periodic B-spline.
	    fairCrvType_HermiteGD    = 3, // Hermite array with geometric continuity.
	    fairCrvType_Clothoid     = 4, // clotoid, that has axle in the Descartes coordinate system.
	    fairCrvType_Sectrix      = 5, // curve, that has directing function.
	    fairCrvType_BezierFillet = 6,
	    fairCrvType_Poly         = 7, // Polygon, not a curve, only for input.
	    fairCrvType_PolyTangent  = 8, // In inverse compatibility. It means that additional premitives are working correctly.
    }

    /// <summary>
    /// Result of fit class FairCurve.
    /// </summary>
    public enum MbeFairChangeType
    {
	    fairChange_None      = 0,
	    fairChange_Elevate   = 1,
	    fairChange_Subdivide = 2,
	    fairChange_Change    = 3,
	    fairChange_AddKnot   = 4,
	    fairChange_AddExtr   = 5,
	    fairChange_Conic     = 6,
	    fairChange_Reparam   = 7,
    }

    /// <summary>
    /// Condition of adjusted curve smoothness at fixed points.
    /// </summary>
    public enum MbeFairSmoothing
    {
        fairSmooth_No          = 0, // no fixed condition.
        fairSmooth_Yes         = 1,
        fairSmooth_FixAng      = 2,
        fairSmooth_Noisy       = 3,
        fairSmooth_NoisyMidline= 4,
    }

    /// <summary>
    /// Type of calculation external fixed direction or normalizing bound vector.
    /// </summary>
    public enum MbeFairVector
    {
        fairVector_Tangent       = 0,
        fairSmooth_Segment       = 1,
        fairSuperSmooth_Segment  = 2,
    }

    /// <summary>
    /// Type of fixing curvature in fixed point.
    /// </summary>
    public enum MbeFairCurvature
    {
	    fairCur_No   = 0, // Fixing curvature is not set.
	    fairCur_Start= 1, // Fixing curvature in the initial fixed point.
	    fairCur_End  = 2, // Fixing curvature in the final fixed point.
	    fairCur_Both = 3, // Fixing curvature in each fixed point.
    }

    /// <summary>
    /// Type of adding knots result class FairCurve.
    /// </summary>
    public enum MbeFairSubdivision
    {
        /// <summary>
        /// fairSubdiv_No through fairSubdiv_Thrice equal the number of splits they stand for, 0 to
        /// 3.
        /// </summary>
        fairSubdiv_No    = 0, // each segment is split into two at the times.
        fairSubdiv_Single= 1, // each segment is split into two at the times.
        fairSubdiv_Double= 2, // Each segment is split into two times.
        fairSubdiv_Thrice= 3, // each segment is split into three at the times.
    }

    /// <summary>
    /// Type of structure fit data.
    /// </summary>
    public enum MbeFairSplineFormat
    {
	    fairFormat_HalfOpened = 0,
	    fairFormat_Open       = 1,
	    fairFormat_Close      = 2,
	    fairFormat_GB         = 3,
    }


    /// <summary>
    /// Initial data.
    /// </summary>
    public enum MbeFairDataType
    {
	    fairData_None     = 0,
	    fairData_Polyline = 1,
	    fairData_Tangent  = 2,
	    fairData_GDHermite= 3,
	    fairData_GDHPoly  = 4,
	    fairData_GDHTangent= 5,
    }

    /// <summary>
    /// Object modification kinds.
    /// </summary>
    public enum MbeModifyingType
    {
        Remove  = 0,          // Removing
        Create  = 1,          // Creating
        Action  = 2,          // Applying some operation 
        Offset  = 3,          // Making offset specified distance over plane
        Fillet  = 4,          // Rounding with specified radius
        Supple  = 5,          // Applying of transitive surface on boundary (with minimum radii of curvature)
        Purify  = 6 		  // Operation purifying flat objects
    };

    /// <summary>
    /// Mode of line smoothing
    /// </summary>
    public enum MbeCurveGlueType 
    {
        cgt_Unknown = 0,	// not defined 
        cgt_Pole = 1,	// default mode of glue. gluing at poload without change of number of poles 
        cgt_Edge = 2,	// adds pole at process of smoothing  
        cgt_Stitch = 3,	// use Stitch method for NURBS surface
        cgt_Split = 4,	// use Splint method for NURBS surface, at rebuild, not so as single
                        // do not return a Rebild result, controlled by callback only.     
    };

    /// <summary>
    /// Ways of sweeping.
    /// </summary>
    public enum MbSweptWay
    {
        scalarValue = -2,
        shell       = -1,
        surface     = 0
    }

    /// <summary>
    /// Ways of creating arcs and ellipses.
    /// </summary>
    public enum MbeArcCreateWay
    {
        CircleByCenterAndRadius    = 0,
        ArcByCenterAnd2Points      = 1,
        ArcByCenterAnd2Angles      = 2,
        ArcBy3Points               = 3,
        EllipseByCenterAndSemiaxis = 4,
        EllipseByCenterAnd3Points  = 5,
        EArcByCenterAnd2Points     = 6
    }

    /// <summary>
    /// Kinds of object changes.
    /// </summary>
    public enum MbeChangedType
    {
        /// <summary>
        /// These are powers of two, so values can be combined with bitwise OR, for example Created
        /// | Deleted gives 18. The enum has no [Flags] attribute, so ToString of a combined value
        /// prints the number rather than the names.
        /// </summary>
        Unchanged   = 0,
        Modified    = 1,
        Created     = 2,
        Transformed = 4,
        Reoriented  = 8,
        Deleted     = 16,
        Truncated   = 32,
        Merged      = 64,
        Replaced    = 128,
        Added       = 256,
        Renamed     = 512
    }

    /// <summary>
    /// Types of curve building.
    /// </summary>
    public enum MbeCurveBuildType
    {
        /// <summary>
        /// cbt_Boundary (-1) is the only negative value, so ordinary and stricter modes are those
        /// at 0 and above.
        /// </summary>
        cbt_Boundary = -1,
        cbt_Ordinary = 0,
        cbt_Specific = 1,
        cbt_Tolerant = 2
    }

    /// <summary>
    /// Curve point and derivatives.
    /// </summary>
    public enum MbeCurveDerivativeType
    {
        /// <summary>
        /// Each value is the derivative order (0 is the point itself). cdt_CountDer (4) is the
        /// number of entries, so an array indexed by this enum needs length 4.
        /// </summary>
        cdt_CurPoint  = 0,
        cdt_FirstDer  = 1,
        cdt_SecondDer = 2,
        cdt_ThirdDer  = 3,
        cdt_CountDer  = 4
    }

    /// <summary>
    /// Approximation types of fairing curves.
    /// </summary>
    public enum MbeFairApprox
    {
        fairApprox_KnotsSpline = 0,
        fairApprox_IsoSpline   = 1,
        fairApprox_IsoNurbs    = 2
    }

    /// <summary>
    /// Fixing of points and tangents.
    /// </summary>
    public enum MbeFixPntTng
    {
        fixPntTng_NotFix = 0,
        fixPntTng_Fix    = 1
    }

    /// <summary>
    /// Read and write permissions of data exchange.
    /// </summary>
    public enum MbeIOPermiss
    {
        /// <summary>
        /// Read permissions are even and write permissions odd, so the write flag for a kind is its
        /// read value + 1. For example iop_rStyle 32 pairs with iop_wStyle 33.
        /// </summary>
        iop_rSolid                = 0,
        iop_wSolid                = 1,
        iop_rSurface              = 2,
        iop_wSurface              = 3,
        iop_rCurve                = 4,
        iop_wCurve                = 5,
        iop_rDrafts               = 6,
        iop_wDrafts               = 7,
        iop_rInvisible            = 8,
        iop_wInvisible            = 9,
        iop_rPoint                = 10,
        iop_wPoint                = 11,
        iop_rDocInfo              = 12,
        iop_wDocInfo              = 13,
        iop_rTextDescription      = 14,
        iop_wTextDescription      = 15,
        iop_rDimensions           = 16,
        iop_wDimensions           = 17,
        iop_rAttributes           = 18,
        iop_wAttributes           = 19,
        iop_rBRep                 = 20,
        iop_wBRep                 = 21,
        iop_rPolygonal            = 22,
        iop_wPolygonal            = 23,
        iop_rLOD0                 = 24,
        iop_wLOD0                 = 25,
        iop_rAssociated           = 26,
        iop_wAssociated           = 27,
        iop_rDensity              = 28,
        iop_wDensity              = 29,
        iop_rValidationProperties = 30,
        iop_wValidationProperties = 31,
        iop_rStyle                = 32,
        iop_wStyle                = 33,
        iop_rCS                   = 34,
        iop_wCS                   = 35,
        /// <summary>
        /// iop_END (36) is the number of permissions. It can size a table indexed by this enum.
        /// </summary>
        iop_END                   = 36
    }

    /// <summary>
    /// Types of item grids.
    /// </summary>
    public enum MbeItemGridType
    {
        igt_Rectangular = 0,
        igt_Concentric  = 1,
        igt_Hexagonal   = 2
    }

    /// <summary>
    /// Label states.
    /// </summary>
    public enum MbeLabelState
    {
        ls_None       = -1,
        ls_Null       = 0,
        ls_Used       = 1,
        ls_Delete     = 2,
        ls_Rebuild    = 3,
        ls_FirstPass  = 4,
        ls_SecondPass = 5,
        ls_Error      = 6,
        ls_Doubtful   = 7,
        ls_TempMark   = 8
    }

    /// <summary>
    /// Types of map views.
    /// </summary>
    public enum MbeMapViewType
    {
        View    = 0,
        Cut     = 1,
        Section = 2
    }

    /// <summary>
    /// Model exchange formats.
    /// </summary>
    public enum MbeModelExchangeFormat
    {
        /// <summary>
        /// mxf_autodetect is 0, so default(MbeModelExchangeFormat) asks for detection rather than
        /// naming a format.
        /// </summary>
        mxf_autodetect = 0,
        mxf_ACIS       = 1,
        mxf_IGES       = 2,
        mxf_JT         = 3,
        mxf_Parasolid  = 4,
        mxf_STEP       = 5,
        mxf_STL        = 6,
        mxf_VRML       = 7,
        mxf_3MF        = 8,
        mxf_OBJ        = 9,
        mxf_GRDECL     = 10,
        mxf_ASCIIPoint = 11,
        mxf_MELROZO        = 12
    }

    /// <summary>
    /// Modes of multithreading.
    /// </summary>
    public enum MbeMultithreadedMode
    {
        /// <summary>
        /// Max (31) is not the next step after Items (3); it is 0b11111.
        /// </summary>
        Off       = 0,
        Standard  = 1,
        SafeItems = 2,
        Items     = 3,
        Max       = 31
    }

    /// <summary>
    /// Types of offset.
    /// </summary>
    public enum MbeOffsetType
    {
        /// <summary>
        /// off_Empty is 0, so default(MbeOffsetType) is the empty offset.
        /// </summary>
        off_Empty = 0,
        off_Const = 1,
        off_Linea = 2,
        off_Cubic = 3
    }
}
