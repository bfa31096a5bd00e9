using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using System.CodeDom.Compiler;

namespace Pelvira.DatabaseServices.Constraints
{
    /// <summary>
    /// Auto is zero and so the default selection.
    /// </summary>
    public enum Constraint2dNetType
    {
        Auto,
        ACAD,
        MCS
        , AutoCAD, Constraint2dNetType1, DC2WithSizeContraints, Development, c2Mc3d, ng // names 012 uses
    }

    /// <summary>
    /// Geometric bits are 0x1 to 0x800, dimensional bits 0x4000 to 0x80000; 0x1000 to 0x2000 are
    /// unused.
    /// </summary>
    public enum ConstraintType
    {
        CT_Null = 0,
        GeomCoincident = 0x00001, // геометрическое наложение
        GeomCollinear = 0x00002, // геометрическое совпадение
        GeomConcentric = 0x00004, // геометрическое совпадение центров
        GeomFix = 0x00008, // фиксация
        GeomParallel = 0x00010, // геометрическое параллельное условие
        GeomPerpendicular = 0x00020, // геометрическое перпендикулярное условие
        GeomHorizontal = 0x00040, // геометрическое горизонтальное условие
        GeomVertical = 0x00080, // геометрическое вертикальное условие
        GeomTangent = 0x00100, // геометрическое условие на касательную
        GeomSmooth = 0x00200, // геометрическое условие на плавный переход
        GeomSymmetric = 0x00400, // геометрическое условие на симметрию
        GeomEqual = 0x00800, // геометрическое условие на равенство
        /// <summary>
        /// Geom 0x00FFF covers all twelve geometric bits.
        /// </summary>
        Geom = 0x00FFF, // все геометрические условия
        DimHorizontal = 0x04000, // размерное горизонтальное условие
        DimVertical = 0x08000, // размерное вертикальное условие
        /// <summary>
        /// DimLinear is 0x0C000, so testing it matches either direction.
        /// </summary>
        DimLinear = DimHorizontal | DimVertical, // размерное линейное условие (горизонтальное или вертикальное)
        DimAligned = 0x10000, // размерное выровненное условие
        DimRadial = 0x20000, // размерное радиальное условие
        DimDiametrical = 0x40000, // размерное диаметральное условие
        DimAngular = 0x80000, // размерное угловое условие
        /// <summary>
        /// Dim 0xFC000 covers the six dimensional bits.
        /// </summary>
        Dim = 0xFC000, // все размерные условия
        /// <summary>
        /// Any = Geom | Dim = 0x00FFF | 0xFC000 = 0xFCFFF.
        /// </summary>
        Any = 0xFCFFF
    }

    /// <summary>
    /// Low 24 bits hold an index, bits 24 to 27 the subtype; e.g. End with index 3 is 0x5000003.
    /// </summary>
    public enum SubentSubType
    {
        Unknown = 0,

        Curve = 0x1000000,
        Point = 0x2000000,
        Start = 0x3000000,
        Mid = 0x4000000,
        End = 0x5000000,
        Center = 0x6000000,

        /// <summary>
        /// value &amp; IdxMask gives the index; value &amp; SubTypeMask gives the subtype.
        /// </summary>
        IdxMask = 0xFFFFFF,
        SubTypeMask = 0xF000000
    }

    /// <summary>
    /// Values run 0 to 3 in declaration order.
    /// </summary>
    public enum AngularSectorType
    {
        Fw1_Fw2_NCW = 0,
        Fw1_Bk2_CW, // ангулярное условие по часовой стрелке между двумя векторами от первой точки первого объекта до первой точки второго объекта и от второй точки второго объекта до первой точки первого объекта
        Fw1_Fw2_CW,
        Fw1_Bk2_NCW // ангулярное условие против часовой стрелки между двумя векторами от первой точки первого объекта до первой точки второго объекта и от второй точки второго объекта до первой точки первого объекта
    }
}
