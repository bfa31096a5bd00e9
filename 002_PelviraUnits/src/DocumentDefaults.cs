using System;

namespace Pelvira.Units
{
    /// <summary>
    /// The document's unit settings that UnitUtils falls back to where a caller passes a Default
    /// value (Name.Default, -1, the Default enum members or DEF_BASE_ANGLE).
    /// </summary>
    public class DocumentDefaults
    {
        /// <summary>
        /// Marks a base angle that is not given, so that the document's base angle is taken.
        /// </summary>
        public const double DEF_BASE_ANGLE = -1.0e10;

        public static bool isDefaultBaseAngle(double baseAngle)
        {
            return baseAngle <= DEF_BASE_ANGLE / 2;
        }

        public Name LinearUnitName { get; set; } = Name.Millimeters;
        public Name AngularUnitName { get; set; } = Name.Degrees;
        public int LinearPrecision { get; set; } = 2;
        public int AngularPrecision { get; set; } = 2;
        /// <summary>1 - clockwise, 0 - counterclockwise.</summary>
        public int AngleDirection { get; set; }
        public double BaseAngle { get; set; }
        public LinearMode LinearMode { get; set; } = LinearMode.Decimal;
        public LinearSuppressZero LinearSuppressZero { get; set; } = LinearSuppressZero.NoSuppress;
        public AngularMode AngularMode { get; set; } = AngularMode.DecimalDegrees;
        public AngularSuppressZero AngularSuppressZero { get; set; } = AngularSuppressZero.DisplayAll;
        public DisplayFormat DisplayFormat { get; set; } = DisplayFormat.UsingSpaces;

        public Name getUnitName(MeasureCategory category)
        {
            switch (category)
            {
                case MeasureCategory.Linear:
                case MeasureCategory.Areal:
                case MeasureCategory.Volumetric:
                    return LinearUnitName;
                case MeasureCategory.Angular:
                case MeasureCategory.AngularDif:
                    return AngularUnitName;
                default:
                    return Name.Default;
            }
        }
    }
}
