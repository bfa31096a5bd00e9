/*
 * Lazily fetches and caches a native ICutter pointer from its own object, clearing it on
 * mcs_reset. The entity query does not use that pointer: it delegates to the held
 * McHoledAreaCutter together with the stored CutterParameters, so m_holedAreaCutter must be set
 * before GetEntitiesInsideContour is called.
 */
namespace Pelvira.Services
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Runtime.InteropServices;

   using Pelvira.DatabaseServices;
   using Pelvira.Symbols;

   /// <summary>
   /// Вырезатель;
   /// </summary>
   public partial class McCutter : McObject
   {
      [NonSerialized]
      internal unsafe ICutter* m_pClass;

      private CutterParameters m_NativeParams;
      private McHoledAreaCutter m_holedAreaCutter;

      internal unsafe ICutter* GetImpObj()
      {
         if (this.m_pClass == null)
         {
            using (var wrapper = new NativeCutterRef((IUnknown*)this.GetIntPtr()))
            {
               // The pointer read inside the using block stays cached after the temporary wrapper
               // is disposed.
               this.m_pClass = wrapper.Pointer;
            }
         }

         return this.m_pClass;
      }

      /// <summary>
      /// Reset class state to state just after desirialization
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
      {
         // Clearing the cache makes the next GetImpObj fetch the pointer again.
         this.m_pClass = (ICutter*)0;
         base.mcs_reset(bCallFromDispose);
      }

      /// <summary>
      /// Возвращает объекты, находящиеся внутри заданного контура.
      /// </summary>
      public ICollection<McObjectId> GetEntitiesInsideContour(LocationLoops contour, ObjectFilter filter, [MarshalAs(UnmanagedType.U1)] bool onlyEntirelyInsideContour)
      {
         // Forwards contour, filter and the entirely-inside flag unchanged, adding this cutter's
         // stored parameters.
         return this.m_holedAreaCutter.GetInsideEntities(contour, filter, this.m_NativeParams, onlyEntirelyInsideContour);
      }

      protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
         // Adds nothing to base disposal; the cached pointer and held cutter are not touched here.
         base.Dispose(disposing);
      }
   }
}
