namespace Pelvira.Services
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Runtime.InteropServices;

   using Pelvira.DatabaseServices;
   using Pelvira.Geometry;
   using Pelvira.Symbols;

   /// <summary>
   /// The class McContourBuilder allows searching for geometric contours from objects surrounding a point.
   /// </summary>
   public partial class McContourBuilder : McObject
   {
      [NonSerialized]
      internal unsafe IMcContourBuilder* m_pClass;

      /// <summary>
      /// Public backing delegate for ContourBuild; add and remove on the event only combine into
      /// this field.
      /// </summary>
      public EventHandler<ContourBuildEventArgs> m_pContourBuild;

      /// <summary>
      /// The interface pointer is fetched once and cached; later calls reuse it until mcs_reset
      /// clears it.
      /// </summary>
      internal unsafe IMcContourBuilder* GetImpObj()
      {
         if (this.m_pClass == null)
         {
            // The wrapper is disposed right after the pointer is copied out, so the cached pointer
            // stays valid only as long as the underlying object keeps it alive.
            using (var wrapper = new NativeContourBuilderRef((IUnknown*)this.GetIntPtr()))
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
         // Clearing the cache forces the next GetImpObj call to query the interface again.
         this.m_pClass = (IMcContourBuilder*)0;
         base.mcs_reset(bCallFromDispose);
      }

      /// <summary>
      /// Start getting first point
      /// </summary>
      public event EventHandler<FirstContourPointSelectingEventArgs> FirstPointSelecting;

      protected void raise_FirstPointSelecting(object sender, FirstContourPointSelectingEventArgs e)
      {
         // The handler is copied to a local first so that an unsubscribe on another thread between
         // the check and the call cannot leave a null delegate.
         var handler = this.FirstPointSelecting;
         if (handler != null)
         {
            handler.Invoke(sender, e);
         }
      }

      /// <summary>
      /// Receive the first point
      /// </summary>
      public event EventHandler<FirstContourPointSelectedEventArgs> FirstPointSelected;

      protected void raise_FirstPointSelected(object sender, FirstContourPointSelectedEventArgs e)
      {
         var handler = this.FirstPointSelected;
         if (handler != null)
         {
            handler.Invoke(sender, e);
         }
      }

      public event EventHandler<ContourBuildEventArgs> ContourBuild
      {
         add
         {
            this.m_pContourBuild += value;
         }
         remove
         {
            this.m_pContourBuild -= value;
         }
      }

      /// <summary>
      /// Построение одиночного контура от точки, выбранной PelviRa'ом
      /// </summary>
      /// <returns>Возвращает вычисленный контур от выбранной на чертеже точки</returns>
      public virtual LocationLoops BuildContour()
      {
         // Uses the selection method that was used last, so repeated calls behave like the
         // previous pick.
         return this.BuildContour(this.GetLastMethod());
      }

      /// <summary>
      /// Построение множественных контуров от точки, выбранной PelviRa'ом
      /// </summary>
      /// <returns>Возвращает список вычисленных контуров от выбранной на чертеже точки</returns>
      public virtual List<LocationLoops> BuildContours()
      {
         // Same as BuildContour, but returns every contour found around the point.
         return this.BuildContours(this.GetLastMethod());
      }

      internal unsafe void On1stPtSelecting(Point3d pt) 
      {
         this.raise_FirstPointSelecting(this, new FirstContourPointSelectingEventArgs(pt.op_Implicit()));
      }

      internal unsafe void On1stPtSelected(Point3d pt)
      {
         this.raise_FirstPointSelected(this, new FirstContourPointSelectedEventArgs(pt.op_Implicit()));
      }

      /// <summary>
      /// Event args are built only when someone is subscribed, so unobserved builds skip the
      /// conversion of native contours.
      /// </summary>
      internal unsafe void OnContourBuild(McGePoint3d* pt, CHoledAreaArray* contours)
      {
         if (this.m_pContourBuild != null)
         {
            var handler = this.m_pContourBuild;
            var args = new ContourBuildEventArgs(pt, contours);
            handler.Invoke(this, args);
         }
      }
   }
}
