/*
 * Declares the integer-backed enumerations and the unmanaged callback delegates used to exchange
 * property kinds, object and topology type codes, operation and result codes, diagnostic message
 * ids and flag sets with native code. A member without an initializer takes the previous value
 * plus one, so inserting or reordering members changes every later number. Several enums split
 * their range into numbered blocks, one per family, each closed by a sentinel member. The
 * delegates use the Cdecl convention so they can be marshalled to and from native function
 * pointers.
 */
namespace NetMELROZO
{
	using System;
	using System.Runtime.InteropServices;





    /// <summary>
    /// Members sit in bands with gaps between them: 1-8, 21-29, 51-63, 91-98 and 121-169, plus
    /// 1000. A new member needs an unused number inside its band, and changing an existing number
    /// changes what that integer means wherever it is stored or exchanged.
    /// </summary>
    public enum PrePropType
    {
		/// <summary>
		/// Zero is also default(PrePropType), so a field that was never set, or a zeroed struct,
		/// reads as UndefinedProp.
		/// </summary>
		UndefinedProp    = 0, 

		
		BoolProp         =  1, 
	
		IntProp          =  2, 
		UIntProp         =  3, 
		
		DoubleProp       =  4, 
		
		/// <summary>
		/// No member has the value 5, so (PrePropType)5 is legal C# but matches no name, and
		/// Enum.IsDefined returns false for it.
		/// </summary>
		StringProp       =  6, 
		
		CharProp         =  7, 
		
		VersionProp      =  8, 
		
		CartPointProp     =  21, 
		
		VectorProp        =  22, 
		DirectionProp     =  23, 
		PlacementProp     =  24, 
		MatrixProp        =  25, 
		
		CurveProp         =  26, 
		
		MultilineProp     =  27,
		
		RegionProp        =  28,
		
		PntMatingProp     =  29,
		
		
		CartPoint3DProp   =  51, 
		
		Vector3DProp      =  52, 
		Placement3DProp   =  53, 
		Matrix3DProp      =  54, 

		
		FloatPointProp    =  55,
		FloatPoint3DProp  =  56, 
		FloatVector3DProp =  57, 
		
		TriangleProp      =  58,
		QuadrangleProp    =  59, 

		ElementProp       =  60, 

		
		Apex3DProp        =  61,

		Polygon3DProp     =  62, 

		
		GridProp          =  63, 
		
		
		FunctionProp      =  91, 

		Curve3DProp       =  92, 
		
		SurfaceProp       =  93, 
		
		Point3DProp       =  94, 
		
		MarkerProp        =  95, 
		SymbolProp        =  96, 
		ThreadProp        =  97, 

		
		Pnt3DMatingProp   =  98, 
		
		
		CreatorProp       = 121,
		VertexProp        = 122,
		EdgeProp          = 123,
		CurveEdgeProp     = 124,
		OrientedEdgeProp  = 125,
		LoopProp          = 126,
		FaceProp          = 127,
		FaceShellProp     = 128,
		/// <summary>
		/// NameProp is tied to CreatorProp by arithmetic, so moving CreatorProp moves NameProp with
		/// it.
		/// </summary>
		NameProp          = CreatorProp+8,           // = 129
		
		
		/// <summary>
		/// CreatorProp+30 is 151, one below CollectionProp at 152, so a larger CreatorProp would
		/// push this member onto the explicit values that follow.
		/// </summary>
		AssistingItemProp = CreatorProp+30,
		CollectionProp    = 152,
		PointFrameProp    = 153,
		WireFrameProp     = 154,
		SolidProp         = 155,
		InstanceProp      = 156,
		AssemblyProp      = 157,
		ConstraintSystem  = 158,
		MeshProp          = 159,
		
		SpaceInstanceProp = 160,
		PlaneInstanceProp = 161,
		
		ConstraintModelProp = 162,

		ItemProp          = 163,
		ModelProp         = 164,
		TransactionsProp  = 165,
		AttributeContainerProp = 166,
		AttributeProp     = 167,
		NamedAttributeContainerProp = 168,
		AttributeActionProp = 169,

		
		/// <summary>
		/// At 1000 this lies above every other member, the highest of which is 169.
		/// </summary>
		LastPropType      =  1000
    }



	/// <summary>
    /// Форма отображения текстовых объектов (используется для типа Marker)
    /// </summary>
	public enum eTextForm
    {
        /// <summary> Отображается только текст </summary>
        exf_TextOnly, 
		/// <summary> Только отрезки рамки без текста </summary>
		exf_GeometryOnly 
    }

    /// <summary> Ориентация текста </summary>
	public enum eTextPath
    {
        /// <summary>Текст располагается справа налево от начальной точки</summary>
        Left, 
		/// <summary>Текст располагается слева направо от начальной точки</summary>
        Right, 
		/// <summary>Текст располагается снизу вверх от начальной точки</summary>
        Up, 
		/// <summary>Текст располагается сверху вниз от начальной точки</summary>
		Down 
    }



	public enum MbeSurfaceType    { sst_OrdinarySurface, sst_SpecificSurface }


	#region FT-enums
	
	public enum ThreeStates
	{
		negative	= -1,
		neutral		= 0,
		positive	= 1
	};

	#endregion FT-enums


	#region MELROZO internal exchange 

	/// <summary>
	/// These are bit flags without the Flags attribute: cspt_Revolution is 2|4 = 6 and
	/// cspt_Extrusion is 16|8 = 24, and one bit is tested with (value &amp; cspt_RevolutionAxis) !=
	/// 0. cspt_None is 0, with no bits set, and a combination such as 1|8 = 9 has no name, so
	/// ToString prints the number.
	/// </summary>
	public enum MbeSurfaceProlongType
	{
		cspt_None, 
		cspt_Planar=1, 
		cspt_RevolutionAxis=2, 
		cspt_RevolutionAngle=4, 
		cspt_Revolution=cspt_RevolutionAxis|cspt_RevolutionAngle, 
		cspt_ExtrusionGeneratrix=8, 
		cspt_ExtrusionDistance=16, 
		cspt_Extrusion=cspt_ExtrusionDistance|cspt_ExtrusionGeneratrix
	};

	public enum MbeRefType
	{
		RefItem, 
		PlaneItem, 
		SpaceItem, 
		TopItem, 
		Creator, 
		Attribute, 
		Primitive
	};


	public enum MbeReleaseType
	{
		No, 
		Only, 
		Bend, 
		All
	}


	public enum MbeSectionShape
	{
		cs_Round, 
		cs_Linea, 
		cs_Conic, 
		cs_Cubic, 
		cs_Shape, 
		cs_Disked, 
		cs_Fillet
	}


	public enum MbeSegmentationMethod
	{
		sm_Quantity, 
		sm_Length, 
		sm_Angle, 
		sm_Height
	};

	/// <summary>
	/// orient_BOTH is 0, not FORWARD|BACK, which is 3, so a value with both bits set does not
	/// compare equal to orient_BOTH.
	/// </summary>
	public enum MbeSenseValue { orient_BOTH=0x0, orient_FORWARD=0x01, orient_BACK=0x02 };
	
	public enum MbeSideShape {
		side_Non, 
		side_Min, 
		side_Max, 
		side_Cut, 
		side_Tau
	};


	/// <summary>
	/// Only the first two members are explicit, so st_Fillet follows st_Span as 0, then st_Chamfer
	/// is 1, st_Slant1 2 and st_Slant2 3. The default value is therefore st_Fillet, not st_Unknown.
	/// </summary>
	public enum MbeSmoothForm {
		st_Unknown=-2, 
		st_Span=-1, 
		st_Fillet, 
		st_Chamfer, 
		st_Slant1, 
		st_Slant2
	};

	public enum MbeState 	{ dp_NoChanged = 0, dp_Changed = 1, dp_Degenerated = 2 };

	/// <summary>
	/// srm_Default shares the value 1 with srm_NoGrids, so the two compare equal and ToString of
	/// that value may yield either name.
	/// </summary>
	public enum MbeSurfReconstructMode
	{
		srm_All, 
		srm_NoGrids, 
		srm_CanonicOnly, 
		srm_Default=srm_NoGrids
	}


	/// <summary>Унифицированные форматы геометрических шагов.</summary>
	public enum MbeStepType
	{
		/// <summary>
		/// Each member is a separate bit from 1 to 32 and none is 0, so default(MbeStepType)
		/// matches no named member.
		/// </summary>
		ist_SpaceStep=1, 
		ist_DeviationStep=2, 
		ist_MetricStep=4, 
		ist_ParamStep=8, 
		ist_CollisionStep=16, 
		ist_MipStep=32
	};

	/// <summary>
	/// Counting up from -4 gives bo_External -3, bo_Intersect -2 and bo_Difference -1. After the
	/// explicit bo_Union = 1 come bo_Base 2 and bo_Variety 3, and the default value is bo_Unknown.
	/// </summary>
	public enum OperationType 
	{ 
		bo_Internal=-4, 
		bo_External, 
		bo_Intersect, 
		bo_Difference, 
		bo_Unknown=0, 
		bo_Union=1, 
		bo_Base, 
		bo_Variety 
	};


    /// <summary>
    /// Intersect, difference, unknown and union have the same integers here as the like-named
    /// OperationType members, -2, -1, 0 and 1, so a cast between the two enums keeps those four.
    /// </summary>
    public enum RegionOperationType   {  rbo_Intersect = (-2), 
                                         rbo_Difference,   //-1
                                         rbo_Unknown = 0,  
                                         rbo_Union = 1  };

	public enum TaeTwoRectPos
	{
		FirstInside, 
		SecondInside, 
		Intersect, 
		NoIntersect
	}

	/// <summary>
	/// Each family owns a hundred-wide block closed by a Free* member: Point3D 101 before
	/// FreePoint3D 200, then curves from 201, surfaces from 301, legends from 401 and items from
	/// 501, up to FreeItem 600. Each block restarts from its explicit sentinel, so an added member
	/// shifts only later members of its own block. A block that grew past 99 entries would silently
	/// take the same value as its sentinel.
	/// </summary>
	public enum MbeSpaceType {  Undefined = 0, 
                                SpaceItem = 1, 
								Point3D = SpaceItem+100, 
								FreePoint3D = 200, 
								Curve3D = FreePoint3D+1, 
								Line3D, 
								LineSegment3D, 
								Arc3D, 
								Spiral, 
								ConeSpiral, 
								CurveSpiral, 
								CrookedSpiral, 
								PolyCurve3D, 
								Polyline3D, 
								Nurbs3D, 
								Bezier3D, 
								Hermit3D, 
								CubicSpline3D, 
								PlaneCurve, 
								OffsetCurve3D, 
								TrimmedCurve3D, 
								ReparamCurve3D, 
								BridgeCurve3D, 
								CharacterCurve3D, 
								ContourOnSurface, 
								ContourOnPlane, 
								SurfaceCurve, 
								SilhouetteCurve,
								SurfaceIntersectionCurve, 
								BSpline, 
								Contour3D,
								/// <summary>
								/// The curve block runs from Curve3D 201 to Contour3D 227, and
								/// Surface is then set to 301.
								/// </summary>
								FreeCurve3D = 300, 
								Surface = FreeCurve3D+1, 
								ElementarySurface, 
								Plane, 
								ConeSurface, 
								CylinderSurface, 
								SphereSurface, 
								TorusSurface, 
								SweptSurface, 
								ExtrusionSurface, 
								RevolutionSurface, 
								EvolutionSurface, 
								ExactionSurface, 
								ExpansionSurface, 
								SpiralSurface, 
								RuledSurface, 
								SectorSurface, 
								PolySurface, 
								HermitSurface, 
								SplineSurface, 
								GridSurface, 
								TriBezierSurface, 
								TriSplineSurface, 
								OffsetSurface, 
								DeformedSurface, 
								NurbsSurface, 
								CornerSurface, 
								CoverSurface, 
								CoonsPatchSurface, 
								GregoryPatchSurface, 
								LoftedSurface,
								ElevationSurface,
								MeshSurface,
								GregorySurface,
								SmoothSurface, 
								ChamferSurface, 
								FilletSurface, 
								ChannelSurface, 
								FullFilletSurface, 
								JoinSurface, 
								CurveBoundedSurface, 
								BendedUnbendedSurface, 
								CylindricBendedSurface, 
								CylindricUnbendedSurface, 
								ConicBendedSurface, 
								ConicUnbendedSurface,
								GregoryRibbonPatchSurface,
								ExplorationSurface,
								SectionSurface,
								SimplexSpline,
								FreeSurface = 400, 
								Legend = FreeSurface+1, 
								Marker, 
								Thread, 
								Symbol, 
								PointsSymbol, 
								Rough, 
								Leader,
								Dimension3D,   
								LinearDimension3D, 
								DiameterDimension3D, 
								RadialDimension3D, 
								AngularDimension3D, 
								FreeLegend = 500, 
								Item = FreeLegend+1, 
								AssistedItem, 
								PointFrame, 
								WireFrame, 
								Solid,
								Instance,
								Assembly,
								Mesh,
								SpaceInstance, 
								PlaneInstance, 
								Collection,
								/// <summary>
								/// Item 501 through Collection 511 form the last block, below this
								/// sentinel at 600.
								/// </summary>
								FreeItem = 600
							};	// тип объекта


	/// <summary>Типы сплайнов.</summary>
	public enum MbeSplineCreateType
	{
		Version0, 
		Version1, 
		Version2
	};

	/// <summary> Типы параметризации.</summary>
	public enum MbeSplineParamType	
	{
		spt_Unstated = 0, 
		spt_EquallySpaced = 1, 
		spt_ChordLength = 2, 
		spt_Centripetal = 3
	};


	public enum cdet_result
	{
		CDM_RESULT_None = 0, 
		CDM_RESULT_MeasuringSucceed, 
		CDM_RESULT_NoCollisionDetected, 
		CDM_RESULT_CollisionDetected, 
		CDM_RESULT_Error
	} ;


	public enum MbeStitchResType
	{
		/// <summary>
		/// stch_Success is 0, the default, so a result variable that is never assigned reads as
		/// success.
		/// </summary>
		stch_Success, 
		stch_PrepareError, 
		stch_CoorientFaceError, 
		stch_SomeEdgesUnstitched, 
		stch_OutwardOrientError,
		stch_NoEdgeWasStitched, 
		stch_SeparatePartsResult, 
		stch_EdgeStitchError, 
		stch_InputTopologyError
	}


	/// <summary>
	/// Values chain from TopItem: Vertex 101, Edge 201, CurveEdge 202, OrientedEdge 203, Loop 301,
	/// Face 401 and FaceShell 501, while FreeItem is fixed at 600. Changing TopItem would move
	/// every member except FreeItem.
	/// </summary>
	public enum MbeTopologyType
	{ 
		Undefined = 0, 
		TopItem = 1, 
		Vertex = TopItem+100, 
		Edge = Vertex+100, 
		CurveEdge, 
		OrientedEdge, 
		Loop = Edge+100, 
		Face = Loop+100, 
		FaceShell = Face+100, 
		FreeItem = 600
	}
	

	public enum MbeSurfacePoleType
	{
		spt_Undefined, 
		spt_Point, 
		spt_Curve
	}


	/// <summary>
	/// The order sets the two count members: ten point and derivative entries run from sdt_SurPoint
	/// 0 to sdt_DeriveVVV 9, then six normal entries from sdt_Normal 10 to sdt_NormalVV 15. So
	/// sdt_CountNor is 16, and sdt_CountDer, equal to sdt_Normal, is 10.
	/// </summary>
	public enum MbeSurfaceDerivativeType
	{
		sdt_SurPoint, 
		sdt_DeriveU, 
		sdt_DeriveV, 
		sdt_DeriveUU, 
		sdt_DeriveUV, 
		sdt_DeriveVV, 
		sdt_DeriveUUU, 
		sdt_DeriveUUV, 
		sdt_DeriveUVV, 
		sdt_DeriveVVV, 
		sdt_Normal, 
		sdt_NormalU, 
		sdt_NormalV, 
		sdt_NormalUU, 
		sdt_NormalUV, 
		sdt_NormalVV, 
		sdt_CountNor, 
		sdt_CountDer=sdt_Normal
	}


	#endregion MELROZO internal exchange 



	#region MELROZO structs -- Excluded from MELROZOTypes.h --

	// eLoggingMode - Logger flags
	public enum eLoggingMode { elm_LoggingOff = 0, elm_LoggingAll, elm_LoggingForId }

	// eMsgDetail - Ids
	public enum eMsgDetail {
	// Common
							emd_Title, 
	// Header
							emd_HEADError, emd_HEADWarinig, emd_HEADInfo, emd_HEADDefaultMsg, 
							/// <summary>
							/// Numbers follow declaration order from emd_Title 0, so the HEAD ids
							/// are 1 to 4 and emd_STOPFileOpenError is 5. Inserting an id anywhere
							/// shifts every id after it.
							/// </summary>
							emd_STOPFileOpenError, emd_STOPFileOpenErrorOrEmpty, emd_STOPHeaderReadError, 
							emd_STOPNoOrBadData, emd_STOPIncorrectStructure, emd_STOPAddressConflict, 
	// errors
							emd_ErrorNoRootObject, emd_ErrorSyntaxIncorrectFormFloat, emd_ErrorEmptyLoop, 
							emd_ErrorEmptyQueriesList, emd_ErrorEmptyObjectsList, emd_ErrorEmptyGeomObjectsList, 
							emd_ErrorEmptyShellsList, emd_ErrorEmptyListOfWrieframes, emd_ErrorEmptyCurveCompositesList, 
							emd_ErrorEmptyBoundCurvesList, emd_ErrorEmptyEdgeList, emd_ErrorEmptyFacesList, 
							emd_ErrorEmptyReferencesList, emd_ErrorEmptyOrMore2ReferencesList, 
							emd_ErrorUndefinedFaceSurfaceRef, emd_ErrorUndefinedBaseCurveRef, 
							emd_ErrorRadiusTooCloseToZero, emd_ErrorRadiusValueNegative, 
							emd_ErrorEllipseAxisTooCloseToZero, emd_ErrorEllipseAxisNegative,
							emd_ErrorNegativeDegree, emd_ErrorNegativeUDegree, emd_ErrorNegativeVDegree, 
							emd_ErrorDegreeFixImpossible, emd_ErrorPolylinePointListLess2, 
							emd_ErrorPointListLess2, emd_ErrorKnotsListLess2, emd_ErrorWeightsListLess2, 
							emd_ErrorUPointListLess2, emd_ErrorUKnotsListLess2, emd_ErrorUWeightsListLess2, 
							emd_ErrorVPointListLess2, emd_ErrorVKnotsListLess2, emd_ErrorVWeightsListLess2, 
							emd_ErrorListsSizeMismatch, emd_ErrorKnotsWeightsListsOrderMismatch, 
							emd_ErrorKnotsWeightsListsSizeMismatch, emd_ErrorUKnotsWeightsListsSizeMismatch, 
							emd_ErrorVKnotsWeightsListsSizeMismatch, 
							emd_ErrorSplineCurveNotCreatedUndefinedKnotsVector, 
							emd_ErrorSplineSurfaceNotCreatedUndefinedKnotsVectors, 
							emd_ErrorInCorrectSplineSurfaceData,
	// warn
							emd_WarningNoSectionTerminator, emd_WarningSyntaxMultipleDotInFloat, 
							emd_WarningSyntaxMultipleEInFloat, emd_WarningLoopNotClosed, 
							emd_WarningContourNotClosed, emd_WarningUndefinedRef, 
							emd_WarningToroidalSurfaceDegenerated, emd_WarningUndefinedBasisCurve, 
							emd_WarningUndefinedSweptCurve, emd_WarningUndefinedExtrusionDirection, 
							emd_WarningUndefinedAxis, emd_WarningUndefinedAxisOfRevolution, 
							emd_WarningUndefinedBasisSurface, emd_WarningUndefinedRepresentation, 
							emd_WarningUndefinedTransformationOperator, emd_WarningUndefinedObjectTransformBy, 
							emd_WarningUndefinedObjectToTransform, emd_WarningUndefinedCurve, 
							emd_WarningUndefinedCompositeSegment, emd_WarningUndefinedDirection,
							emd_WarningUndefinedAxisDirection, emd_WarningDegeneratedItemWasSkipped, 
							emd_WarningFloatParceFailureDefaultUsed, emd_WarningSameShapeEdgeTwiceInLoop, 
							emd_WarningIncorrectFaceWasNotAddedToShell, emd_WarningBoundsNotConnectedWithSeams, 
							emd_WarningIntCurveWasReplacedBySegment, emd_WarningOpenSolidsNotSupported, 
							emd_WarningOpenMeshesNotSupported, emd_WarningClosedSolidBecameOpenMesh, 
							emd_WarningEmptyMeshSkipped, emd_WarningTriangulationFailed, 
	// Messages
							emd_MessageWeightsFilled,
	// STEP-specific
							emd_ErrorEdgeCurveFlagTSingleRedefinition, emd_ErrorEdgeCurveFlagFSingleRedefinition, 
							emd_ErrorSTEPEdgeCurveFlagTMultipleRedefinition, emd_ErrorSTEPEdgeCurveFlagFMultipleRedefinition, 
							emd_ErrorSTEPUndefinedFaceGeometry, emd_ErrorSTEPSyntaxMultipleDotInEnum,
							emd_WarningSTEPPointCorrection, emd_WarningSTEPEdgeCurveByVertices, 
							emd_MessageSTEPFlagChangedToF, emd_MessageSTEPFlagChangedToT, 
	// Boolean MELROZO-specific
							emd_WarningBooleanUndefined, 
	// ACIS and Parasolid formats
							emd_WarningACISUnsupportedInterpoleCurveType, 
							emd_WarningACISUnsupportedParametricCurveType, emd_WarningACISUnsupportedSplineSurfaceType, 
							emd_ErrorACISUnsupportedVersion, emd_WarningACISCannotImportEntityId, 
							emd_WarningACISIncorrectIntAttribute,
	//VRML
							emd_WarningVRMLGridDuplicatesInMeshes,
	//ACIS
							emd_WarningACISLawIntCurveIsNotCreated,
	//IGES
							emd_ErrorIGESIncorrectExternalReference,
	// STL
							emd_ErrorSTLTooManyTrianglesForBinary,
	// XT
							emd_ErrorXTUnsupportedVersion,
	// JT
							emd_ErrorJTUnsupportedVersion,
							emd_ErrorStringEncoding,
							emd_WarningCurveParametrizationCorrected,
							
							emd_ErrorJTDuplicatedTriangles,
							emd_WarningCreateEdgeBadInput, 
	// MELROZOPlugin General Problem
							emd_PluginGeneralProblem,
	// MELROZOPlugin Licence Problem
							emd_PluginLicenceProblem,
	// MELROZOPlugin Functionality Limitation
							emd_PluginFunctionalityLimitation
							}


	// diagnostic messages types 
	public enum eMsgType { emt_ErrorNoId, emt_TextOnly, emt_Info, emt_Warning, emt_Error }


	#region man_enums -- прообразы тэгов структур шаг-файлов


	// AttributeKey - keys for additional file text  header 
	public enum ePromtAttributeKey 
		{ pac_GConverterInternalIsDummy, pac_GeneralIsAssembly, pac_GeneralFileName, 
			  /// <summary>
			  /// Implicit numbering from pac_GConverterInternalIsDummy 0 gives pac_STEPHeader 3
			  /// through pac_STEPAssignedRole 6.
			  /// </summary>
			  pac_STEPHeader, pac_STEPProduct, pac_STEPPersonOrganization, pac_STEPAssignedRole }
	#endregion


	// Escape-functions and escape-lists
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate cdet_query.cback_res cli_delegate(IntPtr qu, int message, IntPtr data);
	/// <summary>
	/// cs_delegate has the same return type and the same int and IntPtr parameters as cli_delegate,
	/// but its first parameter is a managed object instead of a raw pointer. A delegate handed to
	/// native code as a function pointer must stay referenced from managed code for as long as
	/// native code may call it, or it can be collected.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate cdet_query.cback_res cs_delegate(object obj, int message, IntPtr data);

	//alert-function
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void cli_delegate_algindicator(IntPtr msg);

	#endregion


}
