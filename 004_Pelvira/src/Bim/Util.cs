/*
 * Supplies angle conversion and tolerant comparisons of doubles. Each comparison has one overload
 * that uses DefTol and one that takes an explicit tolerance. FNE, FLT and FLE negate FEQ, FGE and
 * FGT, and Max, Min and Sign are built on them.
 */
using Pelvira.Geometry;
using Pelvira.Runtime;

namespace Pelvira.Bim
{
   public static class Util
   {
      /// <summary>
      /// Точность вычислений - 1.0/10000 = 0.0001
      /// </summary>
      public static double DefTol
      {
         get { return 1.0 / 10000.0; }
      }
      public static double _PI
      {
         get { return 3.1415926535897931; }
      }
      /// <summary>
      /// Converts degrees to radians and back, so AtoR(180) gives _PI and RtoA(_PI) gives 180.
      /// </summary>
      public static double AtoR(double rAngle) { return _PI * rAngle / 180.0; }
      public static double RtoA(double rAngle) { return rAngle * 180.0 / _PI; }
      public static double Max (double r1, double r2)
      {
         // When the two values are within tolerance of each other, r1 is returned. For example,
         // Max(1.0, 1.00005) gives 1.0.
         if (FGE (r1, r2))
            return r1;
         return r2;
      }
      public static double Min (double r1, double r2)
      {
         if (FLE (r1, r2))
            return r1;
         return r2;
      }
      /// <summary>
      /// FEQ is true when b lies within tol of a, ends included, so FEQ(1.0, 1.00005) is true. FGT
      /// needs a to exceed b by more than tol, so FGT(1.00005, 1.0) is false and FLE of the same
      /// pair is true.
      /// </summary>
      public static bool FEQ(double a, double b) { return (a - DefTol <= b && b <= DefTol + a) ? true : false; }
      public static bool FEQ(double a, double b, double tol) { return (a - tol <= b && b <= a + tol) ? true : false; }
      public static bool FNE(double a, double b) { return !FEQ(a, b) ? true : false; }
      public static bool FNE(double a, double b, double tol) { return !FEQ(a, b, tol) ? true : false; }
      public static bool FGT(double a, double b) { return (a - DefTol > b) ? true : false; }
      public static bool FGT(double a, double b, double tol) { return (a - tol > b) ? true : false; }
      public static bool FGE(double a, double b) { return (a >= b - DefTol) ? true : false; }
      public static bool FGE(double a, double b, double tol) { return (a >= b - tol) ? true : false; }
      public static bool FLT(double a, double b) { return !FGE(a, b) ? true : false; }
      public static bool FLT(double a, double b, double tol) { return !FGE(a, b, tol) ? true : false; }
      public static bool FLE(double a, double b) { return !FGT(a, b) ? true : false; }
      public static bool FLE(double a, double b, double tol) { return !FGT(a, b, tol) ? true : false; }
      /// <summary>
      /// Values within tolerance of zero give 0.0. For example, Sign(0.00005) is 0.0 and Sign(-0.5)
      /// is -1.0.
      /// </summary>
      public static double Sign(double a) { return (FEQ(a,0.0,DefTol)) ? 0.0 : ((FGT(a, 0.0, DefTol)) ? 1.0 : -1.0); }
      public static double Sign(double a, double tol) { return (FEQ(a, 0.0, tol)) ? 0.0 : ((FGT(a, 0.0, tol)) ? 1.0 : -1.0); }
   }
}
