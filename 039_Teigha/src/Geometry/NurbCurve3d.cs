using System;
using Teigha.Core;
using Teigha.Runtime;
using Teigha.DatabaseServices;

namespace Teigha.Geometry
{
  public struct NurbCurve3dData
  {
    internal Point3dCollection controlPoints;
    internal int degree;
    internal KnotCollection knots;
    internal bool periodic;
    internal bool rational;
    internal DoubleCollection weights;

    /// <summary>
    /// A default struct leaves all three collections null; init must run before the fields are read
    /// or filled.
    /// </summary>
    internal void init()
    {
      controlPoints = new Point3dCollection();
      knots = new KnotCollection();
      weights = new DoubleCollection();
    }
    public override bool Equals(object obj)
    {
      if (!(obj is NurbCurve3dData))
        return false;
      NurbCurve3dData other = (NurbCurve3dData)obj;
      return IsEqualTo(other);
    }
    public override int GetHashCode()
    {
      // Hashes via the default struct hash, which can differ between two values that IsEqualTo
      // reports equal, so these values are poor dictionary keys.
      return base.GetHashCode();
    }
    public bool IsEqualTo(NurbCurve3dData curve)
    {
      // Collections are compared with ==, which for reference types means the same instances
      // unless the collection types overload it; degree is not part of the comparison.
      return (rational == curve.rational && periodic == curve.periodic && controlPoints == curve.controlPoints && knots == curve.knots && weights == curve.weights);
    }
    public static bool operator ==(NurbCurve3dData a, NurbCurve3dData b)
    {
      return a.IsEqualTo(b);
    }
    public static bool operator !=(NurbCurve3dData a, NurbCurve3dData b)
    {
      return !a.IsEqualTo(b);
    }

    public int Degree { get { return degree; } }
    public bool Rational { get { return rational; } }
    public bool Periodic { get { return periodic; } }
    public Point3dCollection ControlPoints { get { return controlPoints; } }
    public KnotCollection Knots { get { return knots; } }
    public DoubleCollection Weights { get { return weights; } }
  }
  /// <summary>
  ///
  /// Provides an interface to tell the engine the degree information,
  ///      tangent conditions and fit tolerance to be applied when fitting in
  ///      a NURB curve.
  /// Corresponds to C++ class OdGeNurbCurve3dFitData.
  ///
  /// </summary>
  public struct NurbCurve3dFitData
  {
    /// <summary>
    ///
    /// Returns the degree of the NURB curve.
    ///
    /// </summary>
    internal int degree;
    /// <summary>
    ///
    /// Returns the direction of the end tangent.
    ///
    /// </summary>
    internal Vector3d endTangent;
    /// <summary>
    ///
    /// Returns the array of points to which to fit the NURB curve.
    ///
    /// </summary>
    internal Point3dCollection fitPoints;
    /// <summary>
    ///
    /// Returns the tolerance to apply to the fit points.
    ///
    /// </summary>
    internal Tolerance fitTolerance;
    /// <summary>
    ///
    /// Returns the direction of the start tangent.
    ///
    /// </summary>
    internal Vector3d startTangent;
    /// <summary>
    ///
    /// Returns true if tangent conditions exist for this curve.
    ///
    /// </summary>
    internal bool tangentsExist;
    /// <summary>
    ///
    /// Returns the parameterization to use when creating the curve.
    ///
    /// </summary>
    internal KnotParameterizationEnum knotParam;
    internal void init()
    {
      // Only the fit point list is created here; the other fields keep their default values.
      fitPoints = new Point3dCollection();
    }
    /// <summary>
    ///
    /// Compares another NurbCurve3dFitData object for equality.
    /// 
    ///The methods "equal to"(==) and "not equal to" (!=) are related to this method.
    /// 
    ///Below you can see the comparison of these methods.This method comparing variables directly.
    ///  (&#038;a==&#038;b) || (object.Equals(a, b)) == ((a==b) || a.IsEqualTo(b))
    /// 
    ///  (a==b) == (a.IsEqualTo(b))
    ///  a!=b == !a.IsEqualTo(b)
    /// 
    ///  (a==b) || (Teigha.Core.Object.Equals(a, b)) == (a.IsEqualTo(b)) == !(a!=b)
    /// 
    /// 
    /// 
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is NurbCurve3dFitData))
        return false;
      NurbCurve3dFitData other = (NurbCurve3dFitData)obj;
      return IsEqualTo(other);
    }
    public override int GetHashCode()
    {
      // The default struct hash may not agree with IsEqualTo, so equal values are not promised
      // equal hashes.
      return base.GetHashCode();
    }
    /// <summary>
    ///
    /// Compares another NurbCurve3dFitDat object for equality.
    /// 
    ///The methods "equal to"(==) and "not equal to" (!=) are related to this method.
    /// 
    ///Below you can see the comparison of these methods.This method comparing variables directly.
    ///  (&#038;a==&#038;b) || (object.Equals(a, b)) == ((a==b) || a.IsEqualTo(b))
    /// 
    ///  (a==b) == (a.IsEqualTo(b))
    ///  a!=b == !a.IsEqualTo(b)
    /// 
    ///  (a==b) || (Teigha.Core.Object.Equals(a, b)) == (a.IsEqualTo(b)) == !(a!=b)
    /// 
    /// 
    /// 
    /// </summary>
    public bool IsEqualTo(NurbCurve3dFitData other)
    {
      // Fit tolerance and knot parameterization are left out, so two fit data values that differ
      // only in those compare equal.
      if (fitPoints == other.fitPoints && degree == other.degree && tangentsExist == other.tangentsExist &&
      startTangent == other.startTangent && endTangent == other.endTangent)
        return true;
      return false;
    }
    /// <summary>
    ///
    /// Equality operator (==): compares two NurbCurve3dFitData objects for equality.
    /// 
    ///The methods "equal to"(==) and "not equal to" (!=) are related to Equals and IsEqualTo Methods.
    /// 
    ///Below you can see the comparison of these methods.
    ///The Equal to comparison (==) method comparing variables directly
    ///  (&#038;a==&#038;b) || (object.Equals(a, b)) == ((a==b) || a.IsEqualTo(b))
    /// 
    ///  (a==b) == (a.IsEqualTo(b))
    ///  a!=b == !a.IsEqualTo(b)
    /// 
    ///  (a==b) || (Teigha.Core.Object.Equals(a, b)) == (a.IsEqualTo(b)) == !(a!=b)
    /// 
    /// 
    /// 
    /// </summary>
    public static bool operator ==(NurbCurve3dFitData a, NurbCurve3dFitData b)
    {
      return a.IsEqualTo(b);
    }
    /// <summary>
    ///
    /// Inequality operator (!=): compares two NurbCurve3dFitData objects for equality.
    /// 
    ///The methods "equal to"(==) and "not equal to" (!=) are related to Equals and IsEqualTo Methods.
    /// 
    ///Below you can see the comparison of these methods.
    ///The Equal to comparison (==) method comparing variables directly.
    ///  (&#038;a==&#038;b) || (object.Equals(a, b)) == ((a==b) || a.IsEqualTo(b))
    /// 
    ///  (a==b) == (a.IsEqualTo(b))
    ///  a!=b == !a.IsEqualTo(b)
    /// 
    ///  (a==b) || (Teigha.Core.Object.Equals(a, b)) == (a.IsEqualTo(b)) == !(a!=b)
    /// 
    /// 
    /// 
    /// </summary>
    public static bool operator !=(NurbCurve3dFitData a, NurbCurve3dFitData b)
    {
      return !a.IsEqualTo(b);
    }
    public int Degree { get { return degree; } }
    public Vector3d EndTangent { get { return endTangent; } }
    public Vector3d StartTangent { get { return startTangent; } }
    public Point3dCollection FitPoints { get { return fitPoints; } }
    public bool TangentsExist { get { return tangentsExist; } }
    public Tolerance FitTolerance { get { return fitTolerance; } }
    public KnotParameterizationEnum KnotParam { get { return knotParam; } }
  }

  /// <summary>
  /// .NET wrapper class for the native class OdGeNurbCurve3d.
  /// </summary>
  [Wrapper("OdGeNurbCurve3d")]
  public sealed partial class NurbCurve3d : SplineEntity3d
  {
    internal unsafe NativeRecord12* GetImpStoragePtr()
    {
      // The cast assumes the native object behind this wrapper is a 3D NURBS curve.
      return (NativeRecord12*)UnmanagedObject.ToPointer();
    }
    private NurbCurve3d(System.IntPtr unmanagedPointer)
      : base(unmanagedPointer)
    {
      ;
    }

    public static unsafe NurbCurve3d Create(NativeObjectBase* unmanagedPointer)
    {
      return new NurbCurve3d((System.IntPtr)unmanagedPointer);
    }

    public DoubleCollection GetParametersOfC1Discontinuity()
    {
      // Discontinuities are found under the global tolerance, so changing Tolerance.Global changes
      // which parameters come back.
      return GetParametersOfC1Discontinuity(Tolerance.Global);
    }
    public DoubleCollection GetParametersOfG1Discontinuity()
    {
      return GetParametersOfG1Discontinuity(Tolerance.Global);
    }
    /// <summary>
    /// Defines the spline by its fit points and corresponding knot parameters.
    /// </summary>
    public void SetFitData(KnotCollection fitKnots, Point3dCollection fitPoints, Vector3d startTangent, Vector3d endTangent, bool periodic)
    {
      // Uses the global tolerance for the fit; fitKnots are expected to match fitPoints one for
      // one.
      SetFitData(fitKnots, fitPoints, startTangent, endTangent, Tolerance.Global, periodic);
    }
    /// <summary>
    /// Defines the spline by its fit points.
    /// </summary>
    public void SetFitData(Point3dCollection fitPoints, Vector3d startTangent, Vector3d endTangent)
    {
      SetFitData(fitPoints, startTangent, endTangent, Tolerance.Global);
    }
    /// <summary>
    /// Defines the spline by its interpolation points and corresponding degree.
    /// </summary>
    public void SetFitData(int degree, Point3dCollection fitPoints)
    {
      SetFitData(degree, fitPoints, Tolerance.Global);
    }
  }
}
