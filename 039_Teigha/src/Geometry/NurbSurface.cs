/*
 * Wraps a native geometric NURBS surface. Create turns a native object pointer into a wrapper, and
 * GetImpStoragePtr casts the held pointer for internal use. The short Set overload forwards all
 * the defining data to the full overload.
 */
using System;
using Teigha.Core;
using Teigha.Runtime;
using Teigha.DatabaseServices;

namespace Teigha.Geometry
{
    /// <summary>
    /// .NET wrapper class for the native class OdGeNurbSurface.
    /// </summary>
    [Wrapper("OdGeNurbSurface")]
    public sealed partial class NurbSurface : Surface
    {
        internal unsafe NativeRecord13* GetImpStoragePtr()
        {
            return (NativeRecord13*)UnmanagedObject.ToPointer();
        }

        private protected NurbSurface(System.IntPtr unmanagedPointer)
            : base(unmanagedPointer) {}

        public static unsafe NurbSurface Create(NativeObjectBase* unmanagedPointer)
        {
            return new NurbSurface((System.IntPtr)unmanagedPointer);
        }

        /// <summary>
        /// Sets the defining data for this NURBS surface.
        /// </summary>
        public void Set(int degreeU, int degreeV, int propsInU, int propsInV, int numControlPointsInU, int numControlPointsInV, Point3dCollection controlPoints, DoubleCollection weights, KnotCollection knotsInU, KnotCollection knotsInV)
        {
            // Control points, weights and both knot collections are passed through unchanged; only
            // Tolerance.Global is added as the final argument.
            Set(degreeU, degreeV, propsInU, propsInV, numControlPointsInU, numControlPointsInV, controlPoints, weights, knotsInU, knotsInV, Tolerance.Global);
        }

    }
}
