/*
 * Numbers the standard spec fields and then adds alias names that resolve to the same values.
 * Duplicate values are legal in a C# enum, so a field can be reached by any of its names.
 */
namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// spec standard fields
    /// </summary>
    public enum SpecStandartFields
    {
#pragma warning disable CS1591
        iPartition = 0,
        /// <summary>
        /// iFormat is set explicitly to 1, and iZone through iFile count on from it: iZone is 2,
        /// iName 5, iFile 12.
        /// </summary>
        iFormat = 1,
        iZone,
        iPosition,
        iMark,
        iName,
        iCount,
        iNote,
        iMass,
        iPurchase,
        iMaterial,
        iPerformance,
        iFile,
        /// <summary>
        /// The numbering jumps to 14, so 13 names no field.
        /// </summary>
        iTCHrUID = 14,
        iTCHlKod = 15,
        iTCHlParam = 16,
        iFileLastModifyTime = 17,
        iSortOrder = 18,
        iAttributes = 19,

        /// <summary>
        /// 20 and 21 are skipped here; eGroup below takes 20.
        /// </summary>
        iStdPartString = 22,
        iTehReqVars = 23,
        /// <summary>
        /// 24 is skipped.
        /// </summary>
        iShowCount = 25,
        iDefaultPartition = 26,
        iAdditionalPartition = 27,

        /// <summary>
        /// iTechId stands far from the rest, at 999.
        /// </summary>
        iTechId = 999,

        // The names 008/024 (McSpec) give these fields.
        eSectionID = iPartition, SECTION = iPartition, PartitionID = iPartition, SpecFieldPartition = iPartition, eFld_Partition = iPartition, e0_RecType = iPartition, SPEC_RECORD_GROUP = iPartition,
        /// <summary>
        /// Each alias equals its i-prefixed field, so converting such a value to a string may
        /// return any of its names.
        /// </summary>
        eFormat = iFormat, SpecFieldFormat = iFormat, SPEC_RECORD_FORMAT = iFormat, eFld_Format = iFormat, SpecStandartFields_Format = iFormat,
        ePosition = iPosition, POS = iPosition, eFld_PosOrder = iPosition,
        eDesignation = iMark, e4_Designator = iMark, SPEC_RECORD_DESIGNATION = iMark, eFld_Designation = iMark, SpecStandartFields_Designation = iMark, Label = iMark,
        eDenomination = iName, e5_Denomination = iName, SPEC_RECORD_DENOMINATION = iName, eFld_Denomination = iName, SpecStandartFields_Name = iName, Name = iName,
        eCount = iCount, e6_Count = iCount, eFld_Count = iCount, SpecStandartFields_Count = iCount,
        eWeight = iMass, eFld_UnitWeight = iMass, SpecStandartFields_Weight = iMass,
        SpecFieldComment = iNote,
        e11_PerfIndex = iPerformance, SPEC_RECORD_PERFORMANCE_INDEX = iPerformance, SpecFieldImpl = iPerformance,
        eOrder = iSortOrder, SortOrder = iSortOrder, SpecFieldSortOrder = iSortOrder, SPEC_RECORD_NBR = iSortOrder,
        eMarks = iAttributes, SPEC_RECORD_FLAGS = iAttributes, SpecFieldAttributes = iAttributes,
        /// <summary>
        /// These names take the values the i-fields leave free: 20 and 28 to 32.
        /// </summary>
        eGroup = 20, eFld_IsVisible = 28, eFld_SectionNumber = 29, eFld_GraphNumber = 30, SPEC_RECORD_UFORALL_NBR = 31, Placement = 32
#pragma warning restore CS1591
    }
}
