/*
 * Holds cutter options as public fields, which Init fills from a native CutterParams pointer.
 * CutTolerance holds a boxed ValueType.
 */
using System;

namespace Pelvira.Cutter
{
   public partial class CutterParameters
   {
      internal unsafe CutterParameters(CutterParams* @params)
      {
         Init(@params);
      }

      public bool CreateInside;
      public bool CreateOutside;
      public bool DeleteCoincident;
      public bool DeleteReverse;
      public ValueType CutTolerance;
   }
}
