namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// spec standard fields
    /// </summary>
    public enum SpecStandartFields
    {
#pragma warning disable CS1591
        iPartition = 0,
        iFormat = 1,
        /// <summary>
        /// Implicit values run from iZone 2 to iFile 12; adding a member here pushes iFile onto 13.
        /// </summary>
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
        iTCHrUID = 14,
        iTCHlKod = 15,
        iTCHlParam = 16,
        iFileLastModifyTime = 17,
        iSortOrder = 18,
        iAttributes = 19,

        iStdPartString = 22,
        iTehReqVars = 23,
        iShowCount = 25,
        iDefaultPartition = 26,
        iAdditionalPartition = 27,

        /// <summary>
        /// iTechId 999 lies well outside the other field ids.
        /// </summary>
        iTechId = 999
#pragma warning restore CS1591
    }
}
