/*
 * Declares the numbered positions for tree-item icons, tree-item status marks and toolbar images.
 * Members take values from zero upward in declared order, so inserting, removing or reordering one
 * shifts the value of every later member and of whatever those values index.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	enum TreeItemImageIndex // FeatureImageIndex
	{
		Unknown,
		Assembly,
		Part,
		Solid,
		Extrusion,
		Revolution,
		Loft,
		Sweep,
		Rib,
		Fillet,
		Chamfer,
		RectangularPattern,
		CircularPattern,
		Mirror,
		Occurrence,
		WorkPlane,
		WorkAxis,
		WorkPoint,
		UserCoordinateSystem,
		GroundedPoint,
		Sketch,
		Profile,
		Projection,
		Warning,
		Edges,
		EndOfPart,
		ClosedFolder,
		OpenedFolder,
		Shared,
		Pin,
		Anchor,
		AsmScheme,
		View,
		Section,
		SweepPath,
		/// <summary>
		/// LoftPath is set to 34, the value SweepPath already gets implicitly, so the two share one
		/// position and LoftSection continues from 35.
		/// </summary>
		LoftPath = 34,
		LoftSection,
		LoftGuideRail,
		ExternalReference,
		Mate3dConstraint,
		CodirectionalMate3dConstraint,
		Insert3dConstraint,
		Angle3dConstraint,
		Tangent3dConstraint,
		Symmetry3dConstraint,
		Intersection,
		Subtraction,
		Union,
		PartBlock,
		PartReference,
		AssemblyBlock,
		AssemblyReference,
		Thread,
		Hole,
		ElementaryParamBody,
		AssocMove,
		AssocRotate,
		AssocScale,
		// Sheet-metal...
		SheetMetalSolid,
		SheetBead,
		SheetBend,
		SheetBendByEdges,
		SheetBendOverSegment,
		SheetCorner,
		SheetCurling,
		SheetEdge,
		SheetHole,
		SheetJalousie,
		SheetJog,
		SheetJointBend,
		SheetJumper,
		SheetPlate,
		SheetReamer,
		SheetRib,
		SheetRuledSolid,
		SheetRuledLine,
		SheetSolid,
		SheetStamp,
		SheetUnbend
	}

	/// <summary>
	/// Status marks are numbered separately from item icons, from Unknown at 0 to Warning at 5.
	/// </summary>
	enum TreeItemStatusImageIndex // FeatureStatusImageIndex
	{
		Unknown,
		Error,
		NeedUpdate,
		Suppressed,
		Erased,
		Warning,
	}

	/// <summary>
	/// Toolbar positions run from Spy at 0 to UpdateModel at 8.
	/// </summary>
	enum ToolBarImageIndex
	{
		Spy,
		RegenerateTree,
		ExpandParts,
		ExpandPartsWithErrors,
		CollapseParts,
		Update,
		Rebuild,
		Filter,
		UpdateModel,
	}
}
