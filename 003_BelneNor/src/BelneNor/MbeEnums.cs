/*
 * Declares plain integer enums for shell shapes, EnML tip and vertex tracing kinds, GCM alignment
 * and geometry types, text and annotation kinds, default tangents and mapped curve kinds. Some
 * lists set values explicitly, leave gaps or give one value several names.
 */
using System;

namespace BelneNor
{
    /// <summary>
    /// With et_Undefined at -1, the shapes run from et_Sphere = 0 to et_Octapipe = 12.
    /// </summary>
    public enum ElementaryShellType
    {
        et_Undefined = -1,
        et_Sphere,
        et_Torus,
        et_Cylinder,
        et_Cone,
        et_Block,
        et_Wedge,
        et_Prism,
        et_Pyramid,
        et_Plate,
        et_Icosahedron,
        et_Polyhedron,
        et_Tetrapipe,
        et_Octapipe
    }

    /// <summary>
    /// The names overlap with EnMLTipType but the values do not: LinearTip is 2 here and 1 there,
    /// and ArcTip is 3 here and 2 there, so an integer cast between the two gives a different
    /// member.
    /// </summary>
    public enum EnMLInnerTipType
    {
        UndefTip,
        VerticesTip,
        LinearTip,
        ArcTip
    }

    public enum EnMLTipType
    {
        UndefTip,
        LinearTip,
        ArcTip,
        PolylineTip,
        ObliqueTip
    }

    public enum EnMLVertexTracingType
    {
        ShearType = 0,
        FilletType,
        SpecFilletType
    }

    /// <summary>
    /// -1 is shared by MIN_ALIGNMENT, OPPOSITE and REVERSE_0, and 1 by COORIENTED, ALIGNED and
    /// ALIGNED_0, so a switch can list only one name per value and ToString may return any of them.
    /// </summary>
    public enum GCM_alignment
    {
        MIN_ALIGNMENT = -1,
        OPPOSITE = -1,
        CLOSEST = 0,
        COORIENTED = 1,
        ALIGNED = 1,
        NO_ALIGNMENT = 2,
        ALIGNED_0 = 1,
        ALIGNED_1 = 3,
        ALIGNED_2 = 4,
        ALIGNED_3 = 5,
        REVERSE_0 = -1,
        REVERSE_1 = 6,
        REVERSE_2 = 7,
        REVERSE_3 = 8,
        ROTATED = 9,
        ALIGN_WITH_AXIAL_GEOM = 10,
        MAX_ALIGNMENT = 11
    }

    public enum GCM_g_type
    {
        NULL_GTYPE,
        POINT,
        LINE,
        PLANE,
        CYLINDER,
        CONE,
        SPHERE,
        TORUS,
        CIRCLE,
        LCS,
        MARKER,
        SPLINE,
        VECTOR,
        /// <summary>
        /// Setting 14 after VECTOR = 12 leaves 13 unnamed and makes LAST_GTYPE 15.
        /// </summary>
        UNKNOWN_GTYPE = 14,
        LAST_GTYPE
    }

    public enum MaeTextFormatTag
    {
        Enumeration,
        Paragraph,
        Ground,
        Upper,
        Lower,
        Fraction,
        Index,
        OverUnder,
        Undefined
    }

    public enum MaeTextType
    {
        CompositeText,
        TextLiteral,
        TextLiteralExtent,
        SpecificSymbol
    }

    public enum Mae_AnnotationType
    {
        AnnotationItem,
        Dimension,
        LinearDimension,
        DiameterDimension,
        RadialDimension,
        AngularDimension,
        Callout,
        Marking,
        Datum,
        /// <summary>
        /// Datum is 8, so 9 to 12 stay unnamed and ShapeTolerance follows as 14.
        /// </summary>
        SurfaceRoughness = 13,
        ShapeTolerance
    }

    public enum MbDefaultTngs
    {
        onAffin,
        onCircle
    }

    public enum MbMapSpaceCurveType
    {
        Unset,
        Degenerate,
        Line,
        Circle,
        Ellipse,
        Arbitrary
    }
}
