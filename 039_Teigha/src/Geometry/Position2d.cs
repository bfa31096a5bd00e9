using System;

namespace Teigha.Geometry
{
    using Teigha.Runtime;
    using Teigha.Core;

    /// <summary>
    /// Represents a 2D position.
    /// </summary>
    [Wrapper("OdGePosition2d")]
    public sealed class Position2d : PointEntity2d
    {
        #region internal
        // unique member - both pointer to tored and pointer to entity class
        internal unsafe NativeRecord26* GetImpStoragePtr()
        {
            return (NativeRecord26*)UnmanagedObject.ToPointer();
        }
        // substitute for analsis
        public static unsafe Position2d Create( NativeObjectBase* unmanagedPointer )
        {
          var ptr = new IntPtr( unmanagedPointer );
          return new Position2d( ptr );
        }
        private Position2d( IntPtr unmanagedPointer ) : base( unmanagedPointer )
        {
        }
        #endregion
    }
}
