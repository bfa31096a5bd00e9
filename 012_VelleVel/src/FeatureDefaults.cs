/*
 * Default values of the sheet-metal feature parameters, grouped by the parameter set each one
 * serves: bend-relief slot, side and bend radius settings.
 */
using Pelvira.Mc3D;

namespace VelleVel
{
    /// <summary>Defaults of the bend-relief slot settings (BendReleaseParameter).</summary>
    public static class SmBendSouft
    {
        /// <summary>
        /// All slot sizes here default to zero and all switches to false.
        /// </summary>
        public const double DefaultWidthSlot = 0;
        public const bool DefaultBendRelease = false;
        public const bool DefaultRoundedFold = false;
        public const double DefaultDepthSlot = 0;
        public const double DefaultRadiusSlot = 0;
        public const bool DefaultIncludeBendWidth = false;
    }

    /// <summary>Defaults of the side settings (SideParameter).</summary>
    public static class SmSideDefinition
    {
        public const bool DefaultBendExtension = false;
        /// <summary>
        /// Every side setting starts at zero or false, like the slot defaults above.
        /// </summary>
        public const double DefaultBendSlope = 0;
        public const double DefaultDistance = 0;
        public const double DefaultSlope = 0;
        public const double DefaultWidening = 0;
    }

    /// <summary>Defaults of the bend radius settings (RadiusParameter).</summary>
    public static class SmBaseFeatureDefinition
    {
        public const SheetSolidRadiusType DefaultRadiusType = SheetSolidRadiusType.Internal;
        /// <summary>
        /// The radius of 5 is the only nonzero default in these classes, and it is read together
        /// with the Internal radius type above.
        /// </summary>
        public const double DefaultRadius = 5;
    }
}
