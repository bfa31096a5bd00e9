/*
 * Exposes a native IMcInObjectPainter interface, taken lazily from the object's own pointer and
 * cached until mcs_reset clears it.
 */
namespace Pelvira.Services
{
   using System;
   using System.ComponentModel;
   using System.Runtime.InteropServices;

   /// <summary>
   /// Закрашивание объекта внутри объекта
   /// </summary>
   public class InObjectPainter : McObject
   {
      [NonSerialized]
      internal unsafe IMcInObjectPainter* m_pClass;

      /// <summary>
      /// The first call wraps GetIntPtr in a temporary NativeInObjectPainterRef and keeps its
      /// Pointer after that wrapper is disposed; later calls reuse the cached pointer.
      /// </summary>
      internal unsafe IMcInObjectPainter* GetImpObj()
      {
         if (this.m_pClass == null)
         {
            using (var wrapper = new NativeInObjectPainterRef((IUnknown*)this.GetIntPtr()))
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
         this.m_pClass = (IMcInObjectPainter*)0;
         base.mcs_reset(bCallFromDispose);
      }
   }
}
