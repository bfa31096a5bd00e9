using Pelvira.DatabaseServices;

namespace VelleVel
{
    /// <summary>
    /// Shared state that is mutable across the whole process.
    /// </summary>
    public static class SmGlobals
    {
        public static InputResult.ResultCode RESULT_CODE;

        public static bool USER_CLOSED_SELECTOR = false;

        /// <summary>Whether features show grips (the GripPointsOnFeatures option, read at start).</summary>
        public static bool GRIP_POINTS_ON_FEATURES;
    }
}
