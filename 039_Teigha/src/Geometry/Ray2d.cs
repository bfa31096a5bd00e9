using System; 

namespace Teigha.Geometry
{
    using Teigha.Runtime;
    using Teigha.Core;
#pragma warning disable 1591

    /// <summary>
    /// Represents a 2D ray.
    /// </summary>
    [WrapperAttribute("OdGeRay2d")]
    public sealed class Ray2d: LinearEntity2d
    { 
        #region internal
        
        // unique member - both pointer to tored and pointer to entity class
        internal unsafe NativeRecord28* GetImpStoragePtr()
        {
            return (NativeRecord28*)UnmanagedObject.ToPointer();
        }

        /// <summary>
        /// Instances are made through Create, which turns a raw native pointer into a wrapper.
        /// </summary>
        protected Ray2d( IntPtr unmanagedPointer ) : base( unmanagedPointer )
        {
        }
        // substitute for analsis
        public static unsafe Ray2d Create( NativeObjectBase* unmanagedPointer )
        {
          var ptr = new IntPtr( unmanagedPointer );
          return new Ray2d( ptr );
        }
        #endregion
    }
#pragma warning restore 1591
}
