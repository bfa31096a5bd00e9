/*
 * Managed settings for cutting: inside/outside creation, deletion and skip flags, a tolerance and
 * a SkipLineGost list, filled from a native CutterParams pointer by Init.
 */
namespace Pelvira.Services
{
   using System.Collections.Generic;

   public partial class CutterParameters
   {
      public bool CreateInside;
      public bool CreateOutside;
      public bool DeleteCoincident;
      public bool DeleteReverse;
      public bool WatchSkipGost;
      public System.ValueType CutTolerance;
      public bool SkipDesignElement;
      /// <summary>
      /// Starts empty, since copying a new empty list adds nothing.
      /// </summary>
      public readonly List<int> SkipLineGost = new List<int>(new List<int>());

      internal unsafe CutterParameters(CutterParams* @params)
      {
         this.Init(@params);
      }
   }
}
