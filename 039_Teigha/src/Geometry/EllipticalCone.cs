using System; 

namespace Teigha.Geometry
{
    using Teigha.Runtime;
    using Teigha.Core;

    /// <summary>
    /// Represents elliptical or circular cone.
    /// </summary>
    [WrapperAttribute("OdGeEllipCone")]
    public sealed partial class EllipticalCone: Surface
    {
        #region internal
        
        // unique member - both pointer to tored and pointer to entity class
        internal unsafe NativeEllipticalCone* GetImpStoragePtr()
        {
            return (NativeEllipticalCone*)UnmanagedObject.ToPointer();
        }

        private EllipticalCone( IntPtr unmanagedPointer ) : base( unmanagedPointer )
        {
        }
        // substitute for analsis
        public static unsafe EllipticalCone Create( NativeObjectBase* unmanagedPointer )
        {
          var ptr = new IntPtr( unmanagedPointer );
          return new EllipticalCone( ptr );
        }
        #endregion
    }
#pragma warning restore 1591

  public partial class EllipticalCone : Surface
  {
    /// <summary>
    /// Tests closedness against the global tolerance; the overload takes an explicit tolerance.
    /// </summary>
    public bool IsClosed()
    {
      Tolerance tol = Tolerance.Global;
      return IsClosed(tol);
    }
  }
}
