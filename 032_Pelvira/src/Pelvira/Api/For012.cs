// Pelvira API members that 012 (VelleVel, sheet-metal features) calls: the sheet-metal feature
// interfaces its features implement, the feature version attribute and the ids of the host's
// sheet-metal commands that its editors bind their fields to.
using System;

namespace Pelvira
{
    /// <summary>Ids of the host's sheet-metal commands (distinct numbers: only compared and passed on).</summary>
    public static class CommandID
    {
        public const int MCADCMD_SMCOMMAND_ANGLE_PROFILE = 33001;
        public const int MCADCMD_SMCOMMAND_CHECKPROFILEDEFLECTION = 33002;
        public const int MCADCMD_SMCOMMAND_DEPTH_DEFLECTION = 33003;
        public const int MCADCMD_SMCOMMAND_DEPTH_PROFILE = 33004;
        public const int MCADCMD_SMCOMMAND_GAP_SHIFT_ANGLE_1 = 33005;
        public const int MCADCMD_SMCOMMAND_GAP_SHIFT_INTERVAL = 33006;
        public const int MCADCMD_SMCOMMAND_GAP_SHIFT_PERCENT = 33007;
        public const int MCADCMD_SMCOMMAND_GETVAR_ALLOWPROFILEDEF = 33008;
        public const int MCADCMD_SMCOMMAND_GETVAR_LENGTH_INDENTATION_1 = 33009;
        public const int MCADCMD_SMCOMMAND_GETVAR_LENGTH_INDENTATION_2 = 33010;
        public const int MCADCMD_SMCOMMAND_GETVAR_RIB_ANGLE = 33011;
        public const int MCADCMD_SMCOMMAND_LENGTH_GAP = 33012;
        public const int MCADCMD_SMCOMMAND_LINECOEFFICIENT = 33013;
        public const int MCADCMD_SMCOMMAND_LINECYLINDERRADIUS = 33014;
        public const int MCADCMD_SMCOMMAND_LINECYLINDERS = 33015;
        public const int MCADCMD_SMCOMMAND_LINEDIRECTION = 33016;
        public const int MCADCMD_SMCOMMAND_LINENORMAL = 33017;
        public const int MCADCMD_SMCOMMAND_LINETHICKNESS = 33018;
        public const int MCADCMD_SMCOMMAND_OPERATIONTYPERIBS = 33019;
        public const int MCADCMD_SMCOMMAND_PROFILE_WIDTH = 33020;
        public const int MCADCMD_SMCOMMAND_RADIUS_CONCAVE = 33021;
        public const int MCADCMD_SMCOMMAND_RADIUS_CONVEX = 33022;
        public const int MCADCMD_SMCOMMAND_REVERSEOPERATIONDIR = 33023;
        public const int MCADCMD_SMCOMMAND_RIB_CONCAVE = 33024;
        public const int MCADCMD_SMCOMMAND_RIB_CONV = 33025;
        public const int MCADCMD_SMCOMMAND_RULED_BASE_IS_GENER_NORM = 33026;
        public const int MCADCMD_SMCOMMAND_SELECTCONTOUR_BASE = 33027;
        public const int MCADCMD_SMCOMMAND_SELECTCONTOUR_SECOND_BASE = 33028;
        public const int MCADCMD_SMCOMMAND_SELECT_MODEL_EDGE = 33029;
        public const int MCADCMD_SMCOMMAND_SETTYPEGAPSHIFT = 33030;
        public const int MCADCMD_SMCOMMAND_VARIABLE_OFFSET_RIBS = 33031;
    }
}

namespace Pelvira.Mc3D
{
    public abstract partial class McCustom3dFeature
    {
        /// <summary>Set by a feature when its geometry (or only its position) changed since the last build.</summary>
        public virtual bool GeomChanged { get; set; }
        public virtual bool PosChanged { get; set; }

        /// <summary>Grips of the feature: none unless the feature adds them.</summary>
        public virtual bool GetGripPoints(Pelvira.CustomObjectBase.GripPointsInfo info) => false;

        /// <summary>Called before the feature is erased from the document.</summary>
        public virtual void OnErase() { }
    }

    public interface ISmBend : ISmBendCommon { }
    public interface ISmUnbend : ISmFeature { }
    public interface ISmFlanging : ISmEdgeCommon { }
}

namespace Pelvira.Runtime
{
    /// <summary>Version of a custom 3D feature's stored data.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class Custom3dFeatureAttribute : Attribute
    {
        public int Version { get; set; }
    }
}
