using System; 

namespace Teigha.Geometry
{
    using Teigha.Runtime;
    using Teigha.Core;
#pragma warning disable 1591

    /// <summary>
    /// Represents a 3D ray.
    /// </summary>
    [WrapperAttribute("OdGeRay3d")]
    public sealed class Ray3d: LinearEntity3d
    {
        #region internal

        // unique member - both pointer to tored and pointer to entity class
        internal unsafe NativeRecord29* GetImpStoragePtr()
        {
            return (NativeRecord29*)UnmanagedObject.ToPointer();
        }
        /// <summary>
        /// Internal constructor; callers outside the assembly go through Create.
        /// </summary>
        internal Ray3d(IntPtr unmanagedPointer) : base(unmanagedPointer)
        {
        }
        // substitute for analsis
        public static unsafe Ray3d Create( NativeObjectBase* unmanagedPointer )
        {
          var ptr = new IntPtr( unmanagedPointer );
          return new Ray3d( ptr );
        }
        #endregion
    }
#pragma warning restore 1591
}
