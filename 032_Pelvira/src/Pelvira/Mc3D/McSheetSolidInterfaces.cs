/*
 * Declares the managed contracts for sheet-solid features; every interface here extends
 * ISmFeature, directly or through ISmOverSegCommon, ISmCornerProcessing, ISmBendRelease or
 * ISmEdgeCommon, so each implementer exposes FeatureEnt and Solid. Parameters take three shapes:
 * read-write properties, separate Get and Set methods, and get-only McObjectId properties ending
 * in VarID that no contract here lets a caller replace. ISmEdgeCommon and ISmJointBend both
 * combine corner processing with bend release, and ISmEdge builds on ISmEdgeCommon. The contracts
 * hold no state and require no call order.
 */
using System.Collections.Generic;

namespace Pelvira.Mc3D
{
    /// <summary>
    /// Буртик.
    /// </summary>
    public interface ISmBead : ISmFeature
    {
        /// <summary>
        /// Settable, unlike the five VarID ids below, which callers can only read.
        /// </summary>
        McObjectId SketchID { get; set; }
        bool IsReverse { get; set; }
        double BottomWidth { get; set; }
        SheetSolidBeadType BeadType { get; set; }
        SheetSolidBeadEndType EndType { get; set; }
        McObjectId HeightVarID { get; }
        McObjectId RadiusBaseVarID { get; }
        McObjectId RadiusBottomVarID { get; }
        McObjectId AngleVarID { get; }
        McObjectId GapVarID { get; }
    }

    /// <summary>
    /// Общие параметры сгибов по граням.
    /// </summary>
    public interface ISmBendCommon : ISmFeature
    {
        /// <summary>
        /// One face id; BendFaceIDs holds several, and both can be replaced through their setters.
        /// </summary>
        McObjectId FaceID { get; set; }
        /// <summary>
        /// Callers can edit the returned List in place or assign a new one; only assignment is sure
        /// to reach the implementer's setter.
        /// </summary>
        List<McObjectId> BendFaceIDs { get; set; }
    }

    /// <summary>
    /// Сгиб по линии.
    /// </summary>
    public interface ISmBendOverSeg : ISmOverSegCommon
    {
        /// <summary>
        /// The one member ISmBendOverSeg adds; profile, angle, radius, release and gap settings
        /// come from ISmOverSegCommon.
        /// </summary>
        SheetSolidBendSideType BendSideType { get; set; }
    }

    /// <summary>
    /// Освобождение сгиба.
    /// </summary>
    public interface ISmBendRelease : ISmFeature
    {
        /// <summary>
        /// Flags and sizes here are Get and Set method pairs rather than properties, so
        /// implementers must supply both halves and callers cannot use property syntax; ReleaseType
        /// is the only property.
        /// </summary>
        bool GetBendRelease();
        void SetBendRelease(bool value);
        bool GetRoundedFoldRelease();
        void SetRoundedFoldRelease(bool value);
        double GetWidthSlot();
        void SetWidthSlot(double value);
        double GetDepthSlot();
        void SetDepthSlot(double value);
        bool GetIncludeBendWidth();
        void SetIncludeBendWidth(bool value);
        /// <summary>
        /// Same name and type as ISmOverSegCommon.ReleaseType, yet a separate member of an
        /// unrelated contract.
        /// </summary>
        SheetSolidReleaseType ReleaseType { get; set; }
    }

    /// <summary>
    /// Замыкание угла.
    /// </summary>
    public interface ISmCorner : ISmFeature
    {
        /// <summary>
        /// A List here, whereas ISmCurling and ISmEdgeCommon pass edge ids as an ICollection
        /// through methods.
        /// </summary>
        List<McObjectId> EdgeIDs { get; set; }
        bool IsProlong { get; set; }
        bool IsOverlapSide { get; set; }
        /// <summary>
        /// Read-only id, while the prolong and overlap flags and both enums can be set.
        /// </summary>
        McObjectId GapVarID { get; }
        SheetSolidCloseCornerType CornerType { get; set; }
        SheetSolidCloseBendsType BendsType { get; set; }
    }

    /// <summary>
    /// Обработка углов.
    /// </summary>
    public interface ISmCornerProcessing : ISmFeature
    {
        /// <summary>
        /// Members form three groups, starting, middle and ending corners, each with a process
        /// flag, corner type, bends type and gap; only the starting and ending groups have an
        /// angle.
        /// </summary>
        bool GetProcessStartingCornersClosure();
        void SetProcessStartingCornersClosure(bool value);
        double GetStartingCornersClosureAngle();
        void SetStartingCornersClosureAngle(double value);
        void SetStartingCornersClosureCornerType(SheetSolidCloseCornerType enumElement);
        SheetSolidCloseCornerType GetStartingCornersClosureCornerType();
        void SetStartingCornersClosureBendsType(SheetSolidCloseBendsType enumElement);
        SheetSolidCloseBendsType GetStartingCornersClosureBendsType();
        double GetStartingCornersClosureGap();
        void SetStartingCornersClosureGap(double value);
        /// <summary>
        /// Middle group: flag, corner type, bends type and gap, with no angle.
        /// </summary>
        bool GetProcessMiddleCornersClosure();
        void SetProcessMiddleCornersClosure(bool value);
        void SetMiddleCornersClosureCornerType(SheetSolidCloseCornerType enumElement);
        SheetSolidCloseCornerType GetMiddleCornersClosureCornerType();
        void SetMiddleCornersClosureBendsType(SheetSolidCloseBendsType enumElement);
        SheetSolidCloseBendsType GetMiddleCornersClosureBendsType();
        double GetMiddleCornersClosureGap();
        void SetMiddleCornersClosureGap(double value);
        /// <summary>
        /// The ending group mirrors the starting group member for member, angle included.
        /// </summary>
        bool GetProcessEndingCornersClosure();
        void SetProcessEndingCornersClosure(bool value);
        double GetEndingCornersClosureAngle();
        void SetEndingCornersClosureAngle(double value);
        void SetEndingCornersClosureCornerType(SheetSolidCloseCornerType enumElement);
        SheetSolidCloseCornerType GetEndingCornersClosureCornerType();
        void SetEndingCornersClosureBendsType(SheetSolidCloseBendsType enumElement);
        SheetSolidCloseBendsType GetEndingCornersClosureBendsType();
        double GetEndingCornersClosureGap();
        void SetEndingCornersClosureGap(double value);
    }

    /// <summary>
    /// Закатка.
    /// </summary>
    public interface ISmCurling : ISmFeature
    {
        /// <summary>
        /// Same method pair and signature as GetEdgesIds and SetEdgesIds in ISmEdgeCommon, but the
        /// two contracts are unrelated.
        /// </summary>
        ICollection<McObjectId> GetEdgesIds();
        void SetEdgesIds(ICollection<McObjectId> EdgesIds);
        SheetSolidCurlingType CurlingType { get; set; }
        /// <summary>
        /// A read-write double Coefficient also appears in ISmEdgeCommon, ISmJalousie,
        /// ISmJointBend, ISmJumping and ISmOverSegCommon, each a separate member.
        /// </summary>
        double Coefficient { get; set; }
        /// <summary>
        /// Lengths and radii come in numbered pairs of read-only ids; the contract states no link
        /// between them and IsEqualRadius.
        /// </summary>
        McObjectId BendLengthVarID { get; }
        McObjectId BendLength2VarID { get; }
        bool IsReversedDirection { get; set; }
        bool IsCuttingCorners { get; set; }
        bool IsEqualRadius { get; set; }
        McObjectId CuttingAngleVarID { get; }
        McObjectId SweepingAngleVarID { get; }
        McObjectId RadiusVarID { get; }
        McObjectId Radius2VarID { get; }
    }

    /// <summary>
    /// Сгиб по ребру.
    /// </summary>
    public interface ISmEdge : ISmEdgeCommon
    {
        /// <summary>
        /// ISmEdge adds only overlap handling and a gap width to what ISmEdgeCommon supplies.
        /// </summary>
        SheetSolidOverlapingsProcessingType OverlapingsProcessingType { get; set; }
        double GapWidth { get; set; }
    }

    /// <summary>
    /// Общие параметры сгибов по рёбрам.
    /// </summary>
    public interface ISmEdgeCommon : ISmCornerProcessing, ISmBendRelease
    {
        /// <summary>
        /// ISmEdgeCommon inherits ISmCornerProcessing and ISmBendRelease, which both extend
        /// ISmFeature, so an implementer still provides one FeatureEnt and one Solid.
        /// </summary>
        ICollection<McObjectId> GetEdgesIds();
        void SetEdgesIds(ICollection<McObjectId> EdgesIds);
        SheetSolidBendLocationType BendLocationType { get; set; }
        double BendWidth { get; set; }
        /// <summary>
        /// Left and right sides mirror each other: distance, bend extension, bend slope id, slope
        /// id and widening each appear once per side.
        /// </summary>
        double GetLeftDistance();
        void SetLeftDistance(double value);
        double GetRightDistance();
        void SetRightDistance(double value);
        bool IsReversedDirection { get; set; }
        double Coefficient { get; set; }
        /// <summary>
        /// LengthType can be set, while the LengthVarID beside it can only be read.
        /// </summary>
        SheetSolidLengthType LengthType { get; set; }
        McObjectId LengthVarID { get; }
        /// <summary>
        /// Radius and angle types use Set and Get methods, while DisplacementType is a property;
        /// all three VarID ids stay read-only.
        /// </summary>
        void SetRadiusType(SheetSolidRadiusType enumElement);
        SheetSolidRadiusType GetRadiusType();
        McObjectId RadiusVarID { get; }
        void SetAngleType(SheetSolidAngleType enumElement);
        SheetSolidAngleType GetAngleType();
        McObjectId AngleVarID { get; }
        SheetSolidDisplacementEdgeType DisplacementType { get; set; }
        McObjectId DisplacementVarID { get; }
        bool GetLeftBendExtension();
        void SetLeftBendExtension(bool value);
        McObjectId BendSlopeLeftVarID { get; }
        McObjectId SlopeLeftVarID { get; }
        double GetLeftWidening();
        void SetLeftWidening(double value);
        bool GetRightBendExtension();
        void SetRightBendExtension(bool value);
        McObjectId BendSlopeRightVarID { get; }
        McObjectId SlopeRightVarID { get; }
        double GetRightWidening();
        void SetRightWidening(double value);
    }

    /// <summary>
    /// Развёртка.
    /// </summary>
    public interface ISmFlatten : ISmFeature
    {
        McObjectId FaceID { get; set; }
        bool IsUnbended { get; set; }
        bool IsBuildToSeparatePart { get; set; }
        bool IsExcludeFromProjections { get; set; }
    }

    /// <summary>
    /// Отверстие в листовом теле.
    /// </summary>
    public interface ISmHole : ISmFeature
    {
        /// <summary>
        /// Thickness here is a settable double, whereas ISmPlate exposes thickness only as a
        /// read-only id.
        /// </summary>
        McObjectId ProfileID { get; set; }
        bool InThickness { get; set; }
        bool IsCutting { get; set; }
        bool IsOppositeDirection { get; set; }
        double Thickness { get; set; }
    }

    /// <summary>
    /// Жалюзи.
    /// </summary>
    public interface ISmJalousie : ISmFeature
    {
        /// <summary>
        /// The sketch id is settable; the width, height and radius ids are read-only.
        /// </summary>
        McObjectId SketchID { get; set; }
        McObjectId WidthVarID { get; }
        McObjectId HeightVarID { get; }
        McObjectId RadiusVarID { get; }
        double Coefficient { get; set; }
        bool IsReversedDirection { get; set; }
        bool IsOppositeSide { get; set; }
        bool IsNormToThick { get; set; }
        bool IsStretching { get; set; }
        SheetSolidHeightType HeightType { get; set; }
    }

    /// <summary>
    /// Подсечка.
    /// </summary>
    public interface ISmJog : ISmOverSegCommon
    {
        /// <summary>
        /// ISmJog adds height, material, elevation and direction settings to those from
        /// ISmOverSegCommon, which has no IsReversedDirection of its own.
        /// </summary>
        SheetSolidHeightType HeightType { get; set; }
        bool AddedMaterial { get; set; }
        McObjectId ElevationVarID { get; }
        bool IsReversedDirection { get; set; }
    }

    /// <summary>
    /// Сгиб по эскизу.
    /// </summary>
    public interface ISmJointBend : ISmCornerProcessing, ISmBendRelease
    {
        /// <summary>
        /// Like ISmEdgeCommon, this contract joins corner processing and bend release, but it takes
        /// a sketch id and a List of edge ids instead of an ICollection passed through methods.
        /// </summary>
        McObjectId SketchID { get; set; }
        List<McObjectId> SequenceEdgesIDs { get; set; }
        double Coefficient { get; set; }
        McObjectId RadiusVarID { get; }
        void SetRadiusType(SheetSolidRadiusType enumElement);
        SheetSolidRadiusType GetRadiusType();
        SheetSolidJointDirectionBuildType DirectionBuildType { get; set; }
        SheetSolidJointConstructionType ConstructionType { get; set; }
        /// <summary>
        /// Begin and end distances are plain doubles; the contract gives no range.
        /// </summary>
        double DistanceBegin { get; set; }
        double DistanceEnd { get; set; }
    }

    /// <summary>
    /// Перемычка.
    /// </summary>
    public interface ISmJumping : ISmFeature
    {
        List<McObjectId> EdgeIDs { get; set; }
        double Coefficient { get; set; }
        McObjectId LengthVarID { get; }
        McObjectId WidthVarID { get; }
        McObjectId ShiftVarID { get; }
        McObjectId RadiusVarID { get; }
        bool IsReversedDirection { get; set; }
        SheetSolidJumpingType JumpingType { get; set; }
        bool UnitedSolids { get; set; }
    }

    /// <summary>
    /// Общие параметры сгибов по отрезку.
    /// </summary>
    public interface ISmOverSegCommon : ISmFeature
    {
        /// <summary>
        /// Shared by ISmBendOverSeg and ISmJog, so a member added here must be implemented by every
        /// class behind either contract.
        /// </summary>
        McObjectId ProfileID { get; set; }
        void SetAngleType(SheetSolidAngleType enumElement);
        SheetSolidAngleType GetAngleType();
        McObjectId AngleVarID { get; }
        double Coefficient { get; set; }
        void SetRadiusType(SheetSolidRadiusType enumElement);
        SheetSolidRadiusType GetRadiusType();
        McObjectId RadiusVarID { get; }
        SheetSolidReleaseType ReleaseType { get; set; }
        SheetSolidDisplacementType DisplacementType { get; set; }
        /// <summary>
        /// Gap and segment-length options are plain flags and doubles set directly, not ids.
        /// </summary>
        bool IsBySegmentLength { get; set; }
        bool IsGapRound { get; set; }
        double GapDepth { get; set; }
        double GapWidth { get; set; }
    }

    /// <summary>
    /// Пластина.
    /// </summary>
    public interface ISmPlate : ISmFeature
    {
        /// <summary>
        /// The profile id is settable; the thickness is only readable as an id.
        /// </summary>
        McObjectId ProfileID { get; set; }
        McObjectId ThicknessVarID { get; }
        bool InThickness { get; set; }
    }

    /// <summary>
    /// Ребро жёсткости.
    /// </summary>
    public interface ISmRib : ISmFeature
    {
        /// <summary>
        /// Only EdgeID is a settable id; the nine VarID ids below can only be read.
        /// </summary>
        McObjectId EdgeID { get; set; }
        McObjectId PositionVarID { get; }
        McObjectId Length1VarID { get; }
        McObjectId Length2VarID { get; }
        McObjectId AngleProfileVarID { get; }
        McObjectId DepthProfileVarID { get; }
        McObjectId DepthOfDeflectionVarID { get; }
        McObjectId RadiusOfDeflectionVarID { get; }
        McObjectId ThicknessVarID { get; }
        McObjectId AngleVarID { get; }
        bool IsReversedDirection { get; set; }
        /// <summary>
        /// Each allow flag is a separate bool, and the two radii below are plain doubles; the
        /// contract ties no flag to a radius.
        /// </summary>
        bool IsAllowRibConvex { get; set; }
        bool IsAllowSideConcave { get; set; }
        bool IsAllowProfileDeflection { get; set; }
        double RadiusRibConvex { get; set; }
        double RadiusSideConcave { get; set; }
        SheetSolidCreateModeRibType CreateRibType { get; set; }
    }
}
