/*
 * Wraps a native torus. Create converts a raw native pointer to an IntPtr and passes it to the
 * private constructor. The second partial part adds an IntersectWith overload that reads
 * Tolerance.Global on each call and forwards it.
 */
using System; 

namespace Teigha.Geometry
{
    using Teigha.Runtime;
    using Teigha.Core;
#pragma warning disable 1591

    /// <summary>
    /// Represents a torus.
    /// </summary>
    [WrapperAttribute("OdGeTorus")]
    public sealed partial class Torus: Surface
    {
        #region internal
        
        // unique member - both pointer to tored and pointer to entity class
        internal unsafe NativeRecord36* GetImpStoragePtr()
        {
            return (NativeRecord36*)UnmanagedObject.ToPointer();
        }

        private Torus( IntPtr unmanagedPointer ) : base( unmanagedPointer )
        {
        }

        // convenient replacement of constructor
        public static unsafe Torus Create( NativeObjectBase* unmanagedPointer )
        {
          var ptr = new IntPtr( unmanagedPointer );
          return new Torus( ptr );
        }
        #endregion
    }
#pragma warning restore 1591

  public partial class Torus : Surface
  {
    public Point3d[] IntersectWith(LinearEntity3d linearEntity)
    {
      Tolerance tol = Tolerance.Global;
      return IntersectWith(linearEntity, tol);
    }
  }
}
