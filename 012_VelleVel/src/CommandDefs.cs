// The application-services names the files use: McContext stands in Pelvira.AplicationServices.
global using Pelvira.AplicationServices;
using Pelvira;

namespace VelleVel
{
    /// <summary>
    /// Ids of the editors' fields and menu items under the names the feature editors use; those that
    /// SmCommandId holds are its ids, the others follow them (the repository and the report look fields
    /// up by these ids, so each is distinct).
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// The numbers written in this class rise by one from 100100 in the order the names are
        /// listed, and CommandIDs continues the same run. Ids that SmCommandId already supplies
        /// take its values instead of a new number.
        /// </summary>
        public const int Command_BendOverSegmentBendSideType = 100100;
        public const int Command_BendOverSegmentFlange_Angle = 100101;
        public const int Command_BendOverSegmentFlange_AngleType = 100102;
        public const int Command_BendOverSegmentFlange_Coefficient = 100103;
        public const int Command_BendOverSegmentFlange_DisplacementType = 100104;
        public const int Command_BendOverSegmentFlange_Radius = 100105;
        public const int Command_BendOverSegmentFlange_RadiusType = 100106;
        public const int Command_BendOverSegmentFlange_Release = 100107;
        public const int Command_ConvexConcave_Coefficient = 100108;
        public const int Command_ConvexConcave_IsEqualRadius = 100109;
        public const int Command_Corner_BendsType = 100110;
        public const int Command_Corner_CornerType = 100111;
        public const int Command_Corner_Gap = 100112;
        public const int Command_Corner_IsOverlapSide = 100113;
        public const int Command_Corner_IsProlong = 100114;
        public const int Command_Curling_BendLength = 100115;
        public const int Command_Curling_BendLength2 = 100116;
        public const int Command_Curling_CurlingType = 100117;
        public const int Command_Curling_CuttingAngle = 100118;
        public const int Command_Curling_EdgeProfileSelect = 100119;
        public const int Command_Curling_IsCuttingCorners = 100120;
        public const int Command_Curling_IsReversedDirection = 100121;
        public const int Command_Curling_Radius = 100122;
        public const int Command_Curling_Radius2 = 100123;
        public const int Command_Curling_SweepingAngle = 100124;
        public const int Command_Flange_GapDepth = 100125;
        public const int Command_Flange_GapWidth = 100126;
        public const int Command_Flange_IsBySegmentLengt = 100127;
        public const int Command_Flange_IsGapRound = 100128;
        public const int Command_Profile_Facet = 100129;
        /// <summary>
        /// These four, together with enum_stampType_close and enum_stampType_open, take
        /// SmCommandId's values. Being const, they are compiled into every caller, so callers must
        /// be rebuilt when SmCommandId changes.
        /// </summary>
        public const int enum_extrusionType_Both = SmCommandId.enum_extrusionType_Both;
        public const int enum_extrusionType_Forward = SmCommandId.enum_extrusionType_Forward;
        public const int enum_extrusionType_MiddlePlane = SmCommandId.enum_extrusionType_MiddlePlane;
        public const int enum_extrusionType_Reverse = SmCommandId.enum_extrusionType_Reverse;
        public const int enum_stampType_close = SmCommandId.enum_stampType_close;
        /// <summary>
        /// Inward and outward have no SmCommandId value, so they take the next numbers after the
        /// Command_ fields, 100130 and 100131, between close and open.
        /// </summary>
        public const int enum_stampType_inward = 100130;
        public const int enum_stampType_open = SmCommandId.enum_stampType_open;
        public const int enum_stampType_outward = 100131;
        /// <summary>
        /// The id_ names continue the run from 100132 to 100155. Lower-case names such as
        /// id_change_direction sort after the capitalised ones, yet their numbers still rise.
        /// </summary>
        public const int id_ConeAngle = 100132;
        public const int id_DistanceSurface = 100133;
        public const int id_GapShiftType = 100134;
        public const int id_GapValue = 100135;
        public const int id_OppositeDirection = 100136;
        public const int id_Radius = 100137;
        public const int id_SheetAngleSlope = 100138;
        public const int id_SheetCoefficient = 100139;
        public const int id_SheetDist1 = 100140;
        public const int id_SheetDist2 = 100141;
        public const int id_SheetHeight = 100142;
        public const int id_SheetOpenTypeFlag = 100143;
        public const int id_SheetThickness = 100144;
        public const int id_SheetTypeHeight = 100145;
        public const int id_WallLocation = 100146;
        public const int id_change_direction = 100147;
        public const int id_cylBends = 100148;
        public const int id_extrusionType = 100149;
        public const int id_openStampHeightType = 100150;
        public const int id_reverseDirection = 100151;
        public const int id_reverseNormal = 100152;
        public const int id_smStampRadius = 100153;
        public const int id_smStampRadiusBase = 100154;
        public const int id_smStampRadiusBottom = 100155;
    }

    /// <summary>Ids of the editors' fields that the newer editors name (see Commands).</summary>
    public static class CommandIDs
    {
        /// <summary>
        /// CommandIDs starts where Commands stops, running from 100156 to 100186, so the two
        /// classes never repeat a number.
        /// </summary>
        public const int BuildMethodOption = 100156;
        public const int BuildToSeparatePart = 100157;
        public const int Coefficient = 100158;
        public const int CountBendWidth = 100159;
        public const int DirDistOptions = 100160;
        public const int DisplacementTypeOption = 100161;
        public const int DistanceEnd = 100162;
        public const int DistanceInitial = 100163;
        public const int EdgeAsProfile = 100164;
        public const int EqualFoldAngle = 100165;
        public const int FixedFace = 100166;
        public const int FixedFaceAndFoldline = 100167;
        public const int GapDepth = 100168;
        public const int GapWidth = 100169;
        public const int HeightTypeOption = 100170;
        public const int InThickness = 100171;
        public const int IsGapRound = 100172;
        public const int JogBySegmentLength = 100173;
        public const int JogFoldRadius = 100174;
        public const int MaterialAdd = 100175;
        public const int ReleaseTypeOption = 100176;
        public const int RelieveFold = 100177;
        public const int Sketch = 100178;
        public const int SketchAndLineOr3DCurves = 100179;
        public const int TypeJumper = 100180;
        public const int Unbended = 100181;
        public const int VariableAngle = 100182;
        public const int VariableElevation = 100183;
        public const int VariableRadius = 100184;
        public const int VariableThickness = 100185;
        /// <summary>
        /// recordGroup_Normal ends the run at 100186; the next new field id here would be 100187,
        /// below the 100200 block.
        /// </summary>
        public const int recordGroup_Normal = 100186;
    }

    /// <summary>Result codes of the stream reading and writing under their older spellings: the API's hresult.</summary>
    internal static class Defs
    {
        /// <summary>
        /// Both failure codes are hresult.e_Fail, so a read failure and a write failure compare
        /// equal and cannot be told apart by value.
        /// </summary>
        public const hresult MC_S_OK = hresult.s_Ok;
        public const hresult MC_E_READFAIL = hresult.e_Fail;
        public const hresult MC_E_WRITEFAIL = hresult.e_Fail;
    }

    /// <summary>Ids of the items every command-line menu holds, of the yes/no answers and of the selectors
    /// the editors share (distinct from the fields' ids above).</summary>
    public enum CommonID { Cancel = 100200, Finish = 100201 }
    /// <summary>
    /// The yes/no answers are False 100202 and True 100203. As enum members they convert to int
    /// only with a cast.
    /// </summary>
    public enum EnumCommun { False = 100202, True = 100203 }
    /// <summary>
    /// The shared selectors continue the 100200 block at 100204 to 100206.
    /// </summary>
    public static class CommonCommands
    {
        public const int sketchSelector = 100204;
        public const int selectFace = 100205;
        public const int foldSelector = 100206;
    }

    /// <summary>Ids of the closed-corner fields (middle, begin and end of a bend) that the editors bind.</summary>
    public static partial class SmCommandId
    {
        /// <summary>
        /// The closed-corner ids run from 100210 to 100223. Allow, close bends way, close corners
        /// way and gap each have begin, end and middle variants; angle has only begin and end.
        /// Numbers follow the alphabetical order of the names, so middle comes after begin and end.
        /// </summary>
        public const int sm_set_closed_corners_allow_begin = 100210;
        public const int sm_set_closed_corners_allow_end = 100211;
        public const int sm_set_closed_corners_allow_middle = 100212;
        public const int sm_set_closed_corners_angle_begin = 100213;
        /// <summary>
        /// With no angle middle, angle_end (100214) is followed directly by close_bends_way_begin
        /// (100215).
        /// </summary>
        public const int sm_set_closed_corners_angle_end = 100214;
        public const int sm_set_closed_corners_close_bends_way_begin = 100215;
        public const int sm_set_closed_corners_close_bends_way_end = 100216;
        public const int sm_set_closed_corners_close_bends_way_middle = 100217;
        public const int sm_set_closed_corners_close_corners_way_begin = 100218;
        public const int sm_set_closed_corners_close_corners_way_end = 100219;
        public const int sm_set_closed_corners_close_corners_way_middle = 100220;
        public const int sm_set_closed_corners_gap_begin = 100221;
        public const int sm_set_closed_corners_gap_end = 100222;
        public const int sm_set_closed_corners_gap_middle = 100223;
    }
}
