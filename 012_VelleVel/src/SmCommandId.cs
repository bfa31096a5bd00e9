/*
 * Holds integer ids for the modeling panel and repository, split into numeric blocks: enumeration
 * values 10–115, parameters 1000–1128, boolean values 5000 and 5001, selector types 10000–10011,
 * and panel commands 100001–100003. Because the blocks do not overlap, every id declared here is
 * distinct, so a single int is enough to tell which constant it is. GetIdByName turns a constant's
 * field name into its value through reflection. It returns -1 when the name is empty, unknown or
 * maps to zero.
 */
using System.Reflection;

namespace VelleVel
{
  /// <summary>
  /// Константы для элементов репозитория и панели моделирования.
  /// </summary>
  public static partial class SmCommandId
  {
    #region Excluded Members
    // Список перечислений.
    // Репорт и репозиторий используют их в качестве значений параметров.
    public const int enum_All = 10;
    /// <summary>
    /// Enumeration values run without gaps from 10 up to 115, so the next free enumeration value is
    /// 116, far below the parameter block that starts at 1000.
    /// </summary>
    public const int enum_AllLength = 11;
    public const int enum_AlongFoldLine = 12;
    public const int enum_AngleBend = 13;
    public const int enum_Bend = 14;
    public const int enum_BendLineInside = 15;
    public const int enum_BendLineOutside = 16;
    public const int enum_betChopped = 17;
    public const int enum_betClosed = 18;
    public const int enum_btHalfRound = 19;
    public const int enum_btRound = 20;
    public const int enum_btUType = 21;
    public const int enum_btVType = 22;
    public const int enum_ByDepthAndAngle = 23;
    public const int enum_ByProjection = 24;
    public const int enum_BySideAndAngle = 25;
    public const int enum_BySketch = 26;
    public const int enum_ByTwoSides = 27;
    public const int enum_cbChord = 28;
    public const int enum_cbCircle = 29;
    public const int enum_cbEdge = 30;
    public const int enum_cbNone = 31;
    public const int enum_ccOverlap = 32;
    public const int enum_ccRip = 33;
    public const int enum_ccTight = 34;
    public const int enum_Center = 35;
    public const int enum_cmByManyEdges = 36;
    public const int enum_cmByWidth = 37;
    public const int enum_cmToEnd = 38;
    public const int enum_ComplementaryAngle = 39;
    public const int enum_Distance = 40;
    public const int enum_Down = 41;
    public const int enum_dt_Center = 42;
    public const int enum_dt_InIn = 43;
    public const int enum_dt_InOut = 44;
    public const int enum_dt_InProj = 45;
    public const int enum_dt_OutIn = 46;
    public const int enum_dt_OutOut = 47;
    public const int enum_dt_OutProj = 48;
    public const int enum_External = 49;
    public const int enum_Forward = 50;
    public const int enum_Full = 51;
    public const int enum_gsAngle = 52;
    public const int enum_gsLength = 53;
    public const int enum_gsRatio = 54;
    public const int enum_gsSegmentRatio = 55;
    public const int enum_Inside = 56;
    public const int enum_Internal = 57;
    public const int enum_Left = 58;
    public const int enum_LeftMargin = 59;
    public const int enum_LeftOffset = 60;
    public const int enum_lengthType_Bend = 61;
    public const int enum_lengthType_ContourIn = 62;
    public const int enum_lengthType_ContourOut = 63;
    public const int enum_lengthType_TangetIn = 64;
    public const int enum_lengthType_TangetOut = 65;
    public const int enum_MedianPlane = 66;
    public const int enum_No = 67;
    public const int enum_OffsetInside = 68;
    public const int enum_OffsetOutside = 69;
    public const int enum_OneEdge = 70;
    public const int enum_Only = 71;
    public const int enum_Opposite = 72;
    public const int enum_Outside = 73;
    public const int enum_Right = 74;
    public const int enum_RightMargin = 75;
    public const int enum_RightOffset = 76;
    public const int enum_SequenceEdge = 77;
    public const int enum_Stamp_Full = 78;
    public const int enum_Stamp_Inside = 79;
    public const int enum_Stamp_Outside = 80;
    public const int enum_Surface = 81;
    public const int enum_TwoDirection = 82;
    public const int enum_TwoIndent = 83;
    public const int enum_Up = 84;

    /// <summary>
    /// Extrusion, stamp, segment, curling, jumper and bend-over-segment values continue the same
    /// sequence after enum_Up at 84 rather than opening new blocks, so they share the enumeration
    /// range and must not reuse any number below 116.
    /// </summary>
    public const int enum_extrusionType_Forward = 85; // Прямое.
    public const int enum_extrusionType_Reverse = 86; // Обратное.
    public const int enum_extrusionType_Both = 87; // В обе стороны.
    public const int enum_extrusionType_MiddlePlane = 88; // От срединной плоскости.

    public const int enum_stampType_close = 89; // Закрытый.
    public const int enum_stampType_open = 90; // Открытый.
    public const int enum_stampType_inside = 91; // Внутрь.
    public const int enum_stampType_outside = 92; // Наружу.

    public const int enum_segmentLength = 93; // Длина.
    public const int enum_segmentAngle = 94; // Угол
    public const int enum_segmentLinearDeviation = 95; // Линейное отклонение.
    public const int enum_segmentQuantity = 96; // Количество.
    public const int enum_noProcessing = 97; // Не обрабатывать.
    public const int enum_automaticAnglesCutting = 98; // Автоматический резов для углов.
    public const int enum_automaticCuttingByWidth = 99; // Автоматический резов по ширине.

    public const int enum_offset = 100; // Зазор.

    public const int enum_curlingType_Closed = 101; // "Закрытый"
    public const int enum_curlingType_Opened = 102; // "Открытый"
    public const int enum_curlingType_SType = 103; // "S-образный"
    public const int enum_curlingType_Double = 104; // "Двойной отгиб"
    public const int enum_curlingType_OpenLoop = 105; // "Открытая петля"
    public const int enum_curlingType_ClosedLoop = 106; // "Закрытая петля"
    public const int enum_curlingType_CenteredContour = 107; // "Отгиб по центру контура"

    public const int enum_jumperType_Final = 108; // Перемычка на конце.
    public const int enum_jumperType_Symmetric = 109; // Симметричная перемычка.
    public const int enum_jumperType_FullInitialEdge = 110; // Перемычка по всему начальному ребру.
    public const int enum_jumperType_FullFinalEdge = 111; // Перемычка по всему конечному ребру.
    public const int enum_jumperType_FullBothEdges = 112; // Перемычка по обоим ребрам.

    public const int enum_bendOverSegment_FixedSide1 = 113; // Фиксированная первая сторона.
    public const int enum_bendOverSegment_FixedSide2 = 114; // Фиксированная вторая сторона.
    public const int enum_bendOverSegment_DoubleSidedBend = 115; // Двухсторонний изгиб.
    #endregion

    // Параметры.
    public const int param_allowClosedCornersBegin = 1000;
    /// <summary>
    /// Parameter ids run without gaps from 1000 to 1128, so the next free parameter value is 1129,
    /// well below the boolean block at 5000.
    /// </summary>
    public const int param_allowClosedCornersEnd = 1001;
    public const int param_allowClosedCornersMiddle = 1002;
    public const int param_angleBegin = 1003;
    public const int param_Angle = 1004;
    public const int param_Angle2 = 1005;
    public const int param_angleClosingCornersBegin = 1006;
    public const int param_angleProfile = 1007;
    public const int param_angleType = 1008;
    public const int param_baseFilletRadius = 1009;
    public const int param_beadType = 1010;
    public const int param_bendEdgePointParameter = 1011;
    public const int param_bottomFilletRadius = 1012;
    public const int param_bottomWidth = 1013;
    public const int param_CloseBendsWayBegin = 1014;
    public const int param_CloseBendsWayEnd = 1015;
    public const int param_CloseBendsWayMiddle = 1016;
    public const int param_CloseCornerWayBegin = 1017;
    public const int param_CloseCornerWayEnd = 1018;
    public const int param_CloseCornerWayMiddle = 1019;
    public const int param_Coefficient = 1020;
    public const int param_ConeAngle = 1021;
    public const int param_cykBends = 1022;
    public const int param_depthProfile = 1023;
    public const int param_depthSlot = 1024;
    public const int param_direction = 1025;
    public const int param_directionBuild = 1026;
    public const int param_Displacement = 1027;
    public const int param_displacementType = 1028;
    public const int param_distanceBegin = 1029;
    public const int param_distanceEnd = 1030;
    public const int param_distanceSideL = 1031;
    public const int param_distanceSideR = 1032;
    public const int param_distanceSurface = 1033;
    public const int param_Elevation = 1034;
    public const int param_endType = 1035;
    public const int param_bendExtensionLeft = 1036;
    public const int param_bendExtensionRight = 1037;
    public const int param_cutting = 1038;
    public const int param_extrudeSide = 1039;
    public const int param_extrusionType = 1040;
    public const int param_filletRadius = 1041;
    public const int param_gapEnd = 1042;
    public const int param_gapBegin = 1043;
    public const int param_gapMiddle = 1044;
    public const int param_GapShift = 1045;
    public const int param_GapShiftType = 1046;
    public const int param_GapValue = 1047;
    public const int param_generByNorm = 1048;
    public const int param_GuideByNorm = 1049;
    public const int param_Height = 1050;
    public const int param_heightType = 1051;
    public const int param_includeBendWidth = 1052;
    public const int param_InnerSide = 1053;
    public const int param_inThickness = 1054;
    public const int param_joinByVertm = 1055;
    public const int param_leftFixed = 1056;
    public const int param_Length = 1057;
    public const int param_lengthOfIndentation1 = 1058;
    public const int param_lengthOfIndentation2 = 1059;
    public const int param_lengthType = 1060;
    public const int param_MaterialAddingMode = 1061;
    public const int param_methodBuildJointBend = 1062;
    public const int param_normToThick = 1063;
    public const int param_open = 1064;
    public const int param_oppositeDirection = 1065;
    public const int param_overlapSide = 1066;
    public const int param_prologMiddle = 1067;
    public const int param_Radius = 1068;
    public const int param_Radius2 = 1069;
    public const int param_radiusFillet = 1070;
    public const int param_radiusSlot = 1071;
    public const int param_radiusType = 1072;
    public const int param_relativeDepth = 1073;
    public const int param_bendRelease = 1074;
    public const int param_ReleaseType = 1075;
    public const int param_reverse = 1076;
    public const int param_ribCreateMode = 1077;
    public const int param_roundedFoldRelease = 1078;
    public const int param_segments = 1079;
    public const int param_Side = 1080;
    public const int param_sketchFilletRadius = 1081;
    public const int param_bendSlopeLeft = 1082;
    public const int param_bendSlopeRight = 1083;
    public const int param_slopeLeft = 1084;
    public const int param_slopeRight = 1085;
    public const int param_stretching = 1086;
    public const int param_thickness = 1087;
    public const int param_thickness2 = 1088;
    public const int param_typeBendLocation = 1089;
    public const int param_Unbended = 1090;
    public const int param_wallInside = 1091;
    public const int param_wideningLeft = 1092;
    public const int param_wideningRight = 1093;
    public const int param_Width = 1094;
    public const int param_bendWidth = 1095;
    public const int param_widthSlot = 1096;
    public const int param_openStampHeightType = 1097;
    /// <summary>
    /// Зазор.
    /// </summary>
    public const int param_gap = 1098;

    /// <summary>
    /// Ids in this block follow declaration order rather than meaning, so related pairs such as
    /// param_angleBegin at 1003 and param_angleEnd at 1099 are not adjacent numbers.
    /// </summary>
    public const int param_angleEnd = 1099;

    public const int param_gapAngle = 1100;

    public const int param_gapRatio = 1101;

    public const int param_gapLength = 1102;

    public const int param_allowSegmentation = 1103; // Выделять сегменты.

    public const int param_allowRibConvex = 1104; // Ребро выпукло к сгибу.

    public const int param_allowSideConcave = 1105; // Сторона вогнута к сгибу.

    public const int param_allowProfileDeflection = 1106; // Отклонение профиля от ребра.

    public const int param_segmentationMethod = 1107; // Методы разбиения сгиба на сегменты.

    public const int param_SeparateBody = 1108; // Добавить отдельным телом.

    public const int param_overlapingsProcessingType = 1109; // Обработка перекрытий.

    public const int param_gapWidth = 1110; // Зазор до стыка по ширине.

    public const int param_curling_type = 1111; // Тип отгиба.
    public const int param_curling_cuttingCorners = 1112; // Резать углы.
    public const int param_curling_equalRadius = 1113; // Равный радиус.
    public const int param_curling_cuttingAngle = 1114; // Угол выреза.
    public const int param_curling_sweepingAngle = 1115; // Угол развертки.
    public const int param_curling_radius = 1116; // Радиус. 
    public const int param_curling_flangeLength = 1117; // Длина полки.
    public const int param_curling_flangeLength2 = 1118; // Длина полки 2.
    public const int param_curling_radius2 = 1119; // Радиус 2.

    public const int param_jumper_type = 1120; // Тип перемычки.
    public const int param_jumper_length = 1121; // Длина.
    public const int param_jumper_width = 1122; // Ширина.
    public const int param_jumper_shift = 1123; // Смещение.
    public const int param_jumper_changeDirection = 1124; // Сменить направление.

    public const int param_excludeFromProjections = 1125; // Исключить из подсчета шаблонов.
    public const int param_ruledBase_changeDirection = 1126; // Сменить направление сечения.
    public const int param_jumper_merge = 1127; // Объединить перемычку.

    public const int param_bendOverSegment_BendSideType = 1128; // Сторона сгиба.

    // Логическое значение.
    public const int bool_no = 5000;
    /// <summary>
    /// Truth values are represented by ids rather than by bool, 5000 for no and 5001 for yes, which
    /// keeps them in the same int space as every other constant here.
    /// </summary>
    public const int bool_yes = 5001;

    // Тип селектора.
    public const int selector_bends = 10000;
    /// <summary>
    /// Selector ids occupy 10000–10011, one per kind of selectable input, and sit above the boolean
    /// pair so a selector id can never equal a yes/no value.
    /// </summary>
    public const int selector_edge = 10001;
    public const int selector_face = 10002;
    public const int selector_fixedFace = 10003;
    public const int selector_foldLine = 10004;
    public const int selector_planeForSketch = 10005;
    public const int selector_sequenceEdges = 10006;
    public const int selector_sketch = 10007;
    public const int selector_sketch2 = 10008;
    public const int selector_angleOfBend = 10009;
    public const int selector_solid = 10010;
    public const int selector_surface = 10011;

    // Команды панели моделирования.
    public const int command_finish = 100001;
    /// <summary>
    /// Panel command ids start at 100001, above every other block, so none of them can be mistaken
    /// for a selector, parameter or enumeration value.
    /// </summary>
    public const int command_cancel = 100002;
    public const int command_back = 100003;

    // Метод получения константы по имени.
    public static int GetIdByName(string nameField)
    {
      // A null or empty name is rejected before reflection, since Type.GetField throws on a null
      // name; the caller gets -1 and an error is logged.
      if (string.IsNullOrEmpty(nameField))
      {
        Logger.LogError("Не задано имя поля");
        // -1 is the failure result on every path, and every constant declared here is positive, so
        // a caller can test for -1 without it colliding with a real id.
        return -1;
      }

      // GetField with default binding flags finds public static or instance fields by exact,
      // case-sensitive name, so "param_Angle" finds 1004 while "param_angle" returns null.
      // Constants declared in any part of this partial class are found, since all parts form one
      // type.
      var fieldInfo = typeof(SmCommandId).GetField(nameField);

      if (fieldInfo == null)
      {
        // The placeholders receive the requested name and the class name, so the log shows which
        // lookup failed.
        Logger.LogError("Не удалось найти поле с именем {0}, в классе {1}", nameField, nameof(SmCommandId));
        return -1;
      }

      // For a static field the target argument of GetValue is ignored, so passing the Type object
      // still works; a const field yields its boxed int value, for example 1004 for param_Angle.
      var fieldValue = fieldInfo.GetValue(typeof(SmCommandId));

      // Convert.ToInt32 unboxes the stored int, so for command_finish it returns 100001 unchanged.
      int id = System.Convert.ToInt32(fieldValue);

      // Zero is treated as a failed conversion, so a field holding 0 yields -1 just like an
      // unknown name; every id declared here is at least 10, which keeps this check from rejecting
      // any of them.
      if (id == 0)
      {
        Logger.LogError("Не удалось конвертировать объект {0} в id", fieldValue);
        return -1;
      }

      // The result is the constant's own value, for example GetIdByName("bool_yes") returns 5001
      // and GetIdByName("selector_edge") returns 10001.
      return id;
    }
  }
}
