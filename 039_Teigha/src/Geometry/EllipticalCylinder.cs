/*
 * Wraps a native elliptical cylinder. Create turns a raw native pointer into an IntPtr and calls
 * the private constructor, which is the only way to build one from outside. The second partial
 * part adds IntersectWith and IsClosed overloads that pass Tolerance.Global to the overloads
 * taking a tolerance.
 */
using System; 

namespace Teigha.Geometry
{
    using Teigha.Runtime;
    using Teigha.Core;

    /// <summary>
    /// Represents an elliptical cylinder.
    /// </summary>
    [WrapperAttribute("OdGeEllipCylinder")]
    public sealed partial class EllipticalCylinder: Surface
    {
        #region internal
        
        // unique member - both pointer to tored and pointer to entity class
        internal unsafe NativeEllipticalCylinder* GetImpStoragePtr()
        {
            return (NativeEllipticalCylinder*)UnmanagedObject.ToPointer();
        }

        private EllipticalCylinder( IntPtr unmanagedPointer ) : base( unmanagedPointer )
        {
        }
        // substitute for analsis
        public static unsafe EllipticalCylinder Create( NativeObjectBase* unmanagedPointer )
        {
          var ptr = new IntPtr( unmanagedPointer );
          return new EllipticalCylinder( ptr );
        }
        #endregion
    }
#pragma warning restore 1591

  public partial class EllipticalCylinder : Surface
  {
    public Point3d[] IntersectWith(LinearEntity3d linearEntity)
    {
      // Tolerance.Global is read on every call, so a change to the global tolerance affects later
      // calls.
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
