using System; 

#pragma warning disable 1591
namespace Teigha.Geometry
{
    using Teigha.Runtime;
    using Teigha.Core;

    /// <summary>
    /// Represents a 3D point on a surface.
    /// </summary>
    [WrapperAttribute("OdGePointOnSurface")]
    public sealed class PointOnSurface: PointEntity3d
    {
        #region internal
        // unique member - both pointer to tored and pointer to entity class
        internal unsafe NativeRecord23* GetImpStoragePtr()
        {
            return (NativeRecord23*)UnmanagedObject.ToPointer();
        }

        /// <summary>
        /// Wraps the native point on a surface; the pointer must outlive this object.
        /// </summary>
        internal PointOnSurface(IntPtr unmanagedPointer) : base(unmanagedPointer)
        {
        }
        // substitute for analsis
        public static unsafe PointOnSurface Create( NativeObjectBase* unmanagedPointer )
        {
          var ptr = new IntPtr( unmanagedPointer );
          return new PointOnSurface( ptr );
        }
        #endregion
    }
#pragma warning restore 1591
}
