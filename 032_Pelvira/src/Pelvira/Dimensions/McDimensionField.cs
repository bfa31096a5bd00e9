/*
 * Dimension field codes named by letter. Lower fields run 0–27 and upper fields 28–55 in the same
 * letter order, so an upper field equals its lower field plus 28: LowerH is 10 and UpperH is 38.
 */
namespace Pelvira.Dimensions
{
    public enum McDimensionField
    {
        LowerA = 0,
        LowerB = 1,
        LowerC = 2,
        LowerCd = 3,
        LowerD = 4,
        LowerE = 5,
        LowerEf = 6,
        LowerF = 7,
        LowerFg = 8,
        LowerG = 9,
        LowerH = 10,
        /// <summary>
        /// Js (11) comes before J (12) here, so the numeric order is not alphabetical; UpperJs and
        /// UpperJ follow the same pattern.
        /// </summary>
        LowerJs = 11,
        LowerJ = 12,
        LowerK = 13,
        LowerM = 14,
        LowerN = 15,
        LowerP = 16,
        LowerR = 17,
        LowerS = 18,
        LowerT = 19,
        LowerU = 20,
        LowerV = 21,
        LowerX = 22,
        LowerY = 23,
        LowerZ = 24,
        LowerZa = 25,
        LowerZb = 26,
        LowerZc = 27,
        UpperA = 28,
        UpperB = 29,
        UpperC = 30,
        UpperCd = 31,
        UpperD = 32,
        UpperE = 33,
        UpperEf = 34,
        UpperF = 35,
        UpperFg = 36,
        UpperG = 37,
        UpperH = 38,
        UpperJs = 39,
        UpperJ = 40,
        UpperK = 41,
        UpperM = 42,
        UpperN = 43,
        UpperP = 44,
        UpperR = 45,
        UpperS = 46,
        UpperT = 47,
        UpperU = 48,
        UpperV = 49,
        UpperX = 50,
        UpperY = 51,
        UpperZ = 52,
        UpperZa = 53,
        UpperZb = 54,
        UpperZc = 55,
        /// <summary>
        /// none is -1, outside both ranges, so a range check on 0–55 rejects it.
        /// </summary>
        none = -1
    }
}
