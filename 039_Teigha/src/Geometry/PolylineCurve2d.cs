using System; 

namespace Teigha.Geometry
{
    using Teigha.Runtime;
    using Teigha.Core;
#pragma warning disable 1591

    /// <summary>
    /// Represents a 2D polyline curve.
    /// </summary>
    [WrapperAttribute("OdGePolyline2d")]
    public sealed class PolylineCurve2d: SplineEntity2d
    {
        #region internal
        
        // unique member - both pointer to tored and pointer to entity class
        internal unsafe NativeRecord24* GetImpStoragePtr()
        {
            return (NativeRecord24*)UnmanagedObject.ToPointer();
        }

        /// <summary>
        /// Wraps an existing native polyline curve; Create is the public entry point.
        /// </summary>
        internal PolylineCurve2d( IntPtr unmanagedPointer ) : base( unmanagedPointer )
        {
        }
        // substitute for analsis
        public static unsafe PolylineCurve2d Create( NativeObjectBase* unmanagedPointer )
        {
          var ptr = new IntPtr( unmanagedPointer );
          return new PolylineCurve2d( ptr );
        }
        #endregion
    }
#pragma warning restore 1591
}
