/*
 * Adds a parameterless private ApplyConsrtaints overload that forwards to the bool overload with
 * false, so callers need not pass the flag.
 */
namespace Pelvira.DatabaseServices.Constraints
{
    using System.Runtime.InteropServices;
    using Pelvira.DatabaseServices;
    using Pelvira.DatabaseServices.Constraints;
    using Pelvira.DatabaseServices.StandardObjects;
    using Pelvira.Geometry;
    using Pelvira.Runtime;
    using Pelvira.Runtime.Controls;
    using Pelvira.Runtime.Editors;

    public sealed partial class Constraints3D
    {
        /// <summary>
        /// The bool result is marshalled as a one-byte value for native callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool ApplyConsrtaints()
        {
            return ApplyConsrtaints(false);
        }
    }
}
