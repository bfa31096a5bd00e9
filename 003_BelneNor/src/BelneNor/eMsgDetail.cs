/*
 * Message detail identifiers, numbered implicitly from zero in declared order up to 116, so each
 * member's value is its position in the list. Inserting a member anywhere before the end shifts
 * every later value up by one.
 */
namespace BelneNor;

public enum eMsgDetail
{
  /// <summary>
  /// Value 0, and therefore the default of an eMsgDetail that is never assigned.
  /// </summary>
  emd_Title,
  /// <summary>
  /// Values 1 to 4 carry the HEAD prefix.
  /// </summary>
  emd_HEADError,
  emd_HEADWarinig,
  emd_HEADInfo,
  emd_HEADDefaultMsg,
  /// <summary>
  /// Values 5 to 10 carry the STOP prefix.
  /// </summary>
  emd_STOPFileOpenError,
  emd_STOPFileOpenErrorOrEmpty,
  emd_STOPHeaderReadError,
  emd_STOPNoOrBadData,
  emd_STOPIncorrectStructure,
  emd_STOPAddressConflict,
  /// <summary>
  /// Values 11 to 52 are Error entries; many of them name an empty list or a list with fewer than
  /// two items.
  /// </summary>
  emd_ErrorNoRootObject,
  emd_ErrorSyntaxIncorrectFormFloat,
  emd_ErrorEmptyLoop,
  emd_ErrorEmptyQueriesList,
  emd_ErrorEmptyObjectsList,
  emd_ErrorEmptyGeomObjectsList,
  emd_ErrorEmptyShellsList,
  emd_ErrorEmptyListOfWrieframes,
  emd_ErrorEmptyCurveCompositesList,
  emd_ErrorEmptyBoundCurvesList,
  emd_ErrorEmptyEdgeList,
  emd_ErrorEmptyFacesList,
  emd_ErrorEmptyReferencesList,
  emd_ErrorEmptyOrMore2ReferencesList,
  emd_ErrorUndefinedFaceSurfaceRef,
  emd_ErrorUndefinedBaseCurveRef,
  emd_ErrorRadiusTooCloseToZero,
  emd_ErrorRadiusValueNegative,
  emd_ErrorEllipseAxisTooCloseToZero,
  emd_ErrorEllipseAxisNegative,
  emd_ErrorNegativeDegree,
  emd_ErrorNegativeUDegree,
  emd_ErrorNegativeVDegree,
  emd_ErrorDegreeFixImpossible,
  emd_ErrorPolylinePointListLess2,
  emd_ErrorPointListLess2,
  emd_ErrorKnotsListLess2,
  emd_ErrorWeightsListLess2,
  emd_ErrorUPointListLess2,
  emd_ErrorUKnotsListLess2,
  emd_ErrorUWeightsListLess2,
  emd_ErrorVPointListLess2,
  emd_ErrorVKnotsListLess2,
  emd_ErrorVWeightsListLess2,
  emd_ErrorListsSizeMismatch,
  emd_ErrorKnotsWeightsListsOrderMismatch,
  emd_ErrorKnotsWeightsListsSizeMismatch,
  emd_ErrorUKnotsWeightsListsSizeMismatch,
  emd_ErrorVKnotsWeightsListsSizeMismatch,
  emd_ErrorSplineCurveNotCreatedUndefinedKnotsVector,
  emd_ErrorSplineSurfaceNotCreatedUndefinedKnotsVectors,
  emd_ErrorInCorrectSplineSurfaceData,
  /// <summary>
  /// Values 53 to 84 are Warning entries.
  /// </summary>
  emd_WarningNoSectionTerminator,
  emd_WarningSyntaxMultipleDotInFloat,
  emd_WarningSyntaxMultipleEInFloat,
  emd_WarningLoopNotClosed,
  emd_WarningContourNotClosed,
  emd_WarningUndefinedRef,
  emd_WarningToroidalSurfaceDegenerated,
  emd_WarningUndefinedBasisCurve,
  emd_WarningUndefinedSweptCurve,
  emd_WarningUndefinedExtrusionDirection,
  emd_WarningUndefinedAxis,
  emd_WarningUndefinedAxisOfRevolution,
  emd_WarningUndefinedBasisSurface,
  emd_WarningUndefinedRepresentation,
  emd_WarningUndefinedTransformationOperator,
  emd_WarningUndefinedObjectTransformBy,
  emd_WarningUndefinedObjectToTransform,
  emd_WarningUndefinedCurve,
  emd_WarningUndefinedCompositeSegment,
  emd_WarningUndefinedDirection,
  emd_WarningUndefinedAxisDirection,
  emd_WarningDegeneratedItemWasSkipped,
  emd_WarningFloatParceFailureDefaultUsed,
  emd_WarningSameShapeEdgeTwiceInLoop,
  emd_WarningIncorrectFaceWasNotAddedToShell,
  emd_WarningBoundsNotConnectedWithSeams,
  emd_WarningIntCurveWasReplacedBySegment,
  emd_WarningOpenSolidsNotSupported,
  emd_WarningOpenMeshesNotSupported,
  emd_WarningClosedSolidBecameOpenMesh,
  emd_WarningEmptyMeshSkipped,
  emd_WarningTriangulationFailed,
  /// <summary>
  /// Value 85 is the first Message entry; from here on, Error, Warning and Message entries are
  /// interleaved rather than grouped.
  /// </summary>
  emd_MessageWeightsFilled,
  /// <summary>
  /// Values 86 to 89 cover single and multiple redefinition of the T and F edge curve flags; only
  /// the two multiple cases carry the STEP tag.
  /// </summary>
  emd_ErrorEdgeCurveFlagTSingleRedefinition,
  emd_ErrorEdgeCurveFlagFSingleRedefinition,
  emd_ErrorSTEPEdgeCurveFlagTMultipleRedefinition,
  emd_ErrorSTEPEdgeCurveFlagFMultipleRedefinition,
  /// <summary>
  /// Values 90 to 95 all carry the STEP tag.
  /// </summary>
  emd_ErrorSTEPUndefinedFaceGeometry,
  emd_ErrorSTEPSyntaxMultipleDotInEnum,
  emd_WarningSTEPPointCorrection,
  emd_WarningSTEPEdgeCurveByVertices,
  emd_MessageSTEPFlagChangedToF,
  emd_MessageSTEPFlagChangedToT,
  emd_WarningBooleanUndefined,
  /// <summary>
  /// Values 97 to 102 carry the ACIS tag; 104 does too, after a VRML entry at 103.
  /// </summary>
  emd_WarningACISUnsupportedInterpoleCurveType,
  emd_WarningACISUnsupportedParametricCurveType,
  emd_WarningACISUnsupportedSplineSurfaceType,
  emd_ErrorACISUnsupportedVersion,
  emd_WarningACISCannotImportEntityId,
  emd_WarningACISIncorrectIntAttribute,
  emd_WarningVRMLGridDuplicatesInMeshes,
  emd_WarningACISLawIntCurveIsNotCreated,
  /// <summary>
  /// Values 105 to 108 are tagged IGES, STL, XT and JT in turn; JT appears again at 111.
  /// </summary>
  emd_ErrorIGESIncorrectExternalReference,
  emd_ErrorSTLTooManyTrianglesForBinary,
  emd_ErrorXTUnsupportedVersion,
  emd_ErrorJTUnsupportedVersion,
  emd_ErrorStringEncoding,
  emd_WarningCurveParametrizationCorrected,
  emd_ErrorJTDuplicatedTriangles,
  emd_WarningCreateEdgeBadInput,
  /// <summary>
  /// Values 113 to 116 carry the Plugin prefix and close the enum.
  /// </summary>
  emd_PluginGeneralProblem,
  emd_PluginLicenceProblem,
  emd_PluginFunctionalityLimitation,
  emd_PluginImportPartialSuccess
}
