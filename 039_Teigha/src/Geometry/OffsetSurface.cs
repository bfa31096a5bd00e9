using System; 

namespace Teigha.Geometry
{
    using Teigha.Runtime;
    using Teigha.Core;
#pragma warning disable 1591

    /// <summary>
    /// Represents an offset surface.
    /// </summary>
    [WrapperAttribute("OdGeOffsetSurface")]
    public sealed class OffsetSurface: Surface
    {
        #region internal
        
        // unique member - both pointer to tored and pointer to entity class
        internal unsafe NativeRecord16* GetImpStoragePtr()
        {
            return (NativeRecord16*)UnmanagedObject.ToPointer();
        }

        /// <summary>
        /// Private constructor; Create is the only way to build a wrapper.
        /// </summary>
        private OffsetSurface( IntPtr unmanagedPointer ) : base( unmanagedPointer )
        {
        }
        // substitute for analsis
        public static unsafe OffsetSurface Create( NativeObjectBase* unmanagedPointer )
        {
          var ptr = new IntPtr( unmanagedPointer );
          return new OffsetSurface( ptr );
        }
        #endregion
    }
#pragma warning restore 1591
}
