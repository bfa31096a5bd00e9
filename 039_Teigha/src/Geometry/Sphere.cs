/*
 * Wraps a native sphere. Create turns a raw native pointer into an IntPtr for the private
 * constructor. The second partial part gives IntersectWith and IsClosed overloads that read
 * Tolerance.Global on each call and forward it to the overloads taking a tolerance.
 */
using System; 

namespace Teigha.Geometry
{
    using Teigha.Runtime;
    using Teigha.Core;

    /// <summary>
    /// Represents a sphere.
    /// </summary>
    [WrapperAttribute("OdGeSphere")]
    public sealed partial class Sphere: Surface
    {
        #region internal
        
        // unique member - both pointer to tored and pointer to entity class
        internal unsafe NativeRecord30* GetImpStoragePtr()
        {
            return (NativeRecord30*)UnmanagedObject.ToPointer();
        }

        private Sphere( IntPtr unmanagedPointer ) : base( unmanagedPointer )
        {
        }
        // substitute for analsis
        public static unsafe Sphere Create( NativeObjectBase* unmanagedPointer )
        {
          var ptr = new IntPtr( unmanagedPointer );
          return new Sphere( ptr );
        }
        #endregion
    }
#pragma warning restore 1591

  public partial class Sphere : Surface
  {
    public Point3d[] IntersectWith(LinearEntity3d linearEntity)
    {
      Tolerance tol = Tolerance.Global;
      return IntersectWith(linearEntity, tol);
    }

    public bool IsClosed()
    {
      Tolerance tol = Tolerance.Global;
      return IsClosed(tol);
    }
  }
}
