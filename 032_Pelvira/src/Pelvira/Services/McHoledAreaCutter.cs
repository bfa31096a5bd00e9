/*
 * Exposes a native IHoledAreaCutter interface, taken lazily from the object's own pointer and
 * cached until mcs_reset clears it.
 */
namespace Pelvira.Services
{
   using System;
   using System.ComponentModel;
   using System.Runtime.InteropServices;

   /// <summary>
   /// Вырезатель областей;
   /// </summary>
   public partial class McHoledAreaCutter : McObject
   {
      [NonSerialized]
      internal unsafe IHoledAreaCutter* m_pClass;

      /// <summary>
      /// The first call wraps GetIntPtr in a temporary NativeHoledAreaCutterRef and keeps its
      /// Pointer after that wrapper is disposed; later calls reuse it.
      /// </summary>
      internal unsafe IHoledAreaCutter* GetImpObj()
      {
         if (this.m_pClass == null)
         {
            using (var wrapper = new NativeHoledAreaCutterRef((IUnknown*)this.GetIntPtr()))
            {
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
         this.m_pClass = (IHoledAreaCutter*)0;
         base.mcs_reset(bCallFromDispose);
      }
   }
}
