namespace Pelvira.CustomObjectBase
{
   using System;
   using System.ComponentModel;
   using System.Runtime.InteropServices;

   using Pelvira.Geometry;
   using Pelvira.Graphics;

   /// <summary>
   /// The GeometryBuilder class is intended for drawing geometric objects in complex symbolic objects
   /// </summary>
   public partial class GeometryBuilder : McObject
   {
      [NonSerialized]
      internal unsafe IMcGeometryBuilder* m_pClass;

      /// <summary>
      /// Caches the builder interface after the first lookup.
      /// </summary>
      internal unsafe IMcGeometryBuilder* GetImpObj()
      {
         if (this.m_pClass == null)
         {
            using (var wrapper = new NativeGeometryBuilderRef((IUnknown*)this.GetIntPtr()))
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
         // Next drawing call will query the interface again.
         this.m_pClass = (IMcGeometryBuilder*)0;
         base.mcs_reset(bCallFromDispose);
      }

      /// <summary>
      ///  Draw a segment with specified width
      /// </summary>
      /// <param name="start">First point of the segment</param>
      /// <param name="end">Second point of the segment</param>
      /// <param name="globalWidth">Line width</param>
      public void DrawLine(Point3d start, Point3d end, double globalWidth)
      {
         // -1 is the marker value that every overload without an explicit marker passes.
         this.DrawLine(start, end, globalWidth, -1);
      }

      /// <summary>
      /// Draw a segment with width 0
      /// </summary>
      /// <param name="start">First point of the segment</param>
      /// <param name="end">Second point of the segment</param>
      public void DrawLine(Point3d start, Point3d end)
      {
         // Width 0 draws a plain segment.
         this.DrawLine(start, end, 0.0d, -1);
      }

      /// <summary>
      ///  Draws an image in 3D space
      /// </summary>
      /// <param name="Image3d">The image for drawing</param>
      /// <returns>Returns true if the image is drawn correctly</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public bool Draw3dImage(McCxImage Image3d)
      {
         // Both colors use the same fixed ARGB value passed by this overload.
         var drawn = this.Draw3dImage(Image3d, Module1.ColorFromArgbUInt(4227858432u), Module1.ColorFromArgbUInt(4227858432u));
         // Keeps this object alive until the native drawing call returns.
         GC.KeepAlive(this);
         return drawn;
      }

      /// <summary>
      /// Draws a leader with an arrow
      /// </summary>
      /// <param name="start">The first point of the leader</param>
      /// <param name="end">The second point of the leader</param>
      /// <param name="tp">Arrow type</param>
      /// <param name="size">The size of the arrow</param>
      /// <returns>Returns true if drawing was successful</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe bool DrawLeader(Point3d start, Point3d end, Arrows tp, double size)
      {
         var impObj = this.GetImpObj();
         var startPoint = start.op_Implicit();
         var endPoint = end.op_Implicit();
         // Width 0, marker -1 and a null last argument are the defaults for this overload.
         var drawn = Module1.GeometryBuilderDrawLeader(impObj, startPoint, endPoint, tp, size, 0.0, -1, null);
         GC.KeepAlive(this);
         return drawn;
      }

      /// <summary>
      /// Draws a leader with an arrow
      /// </summary>
      /// <param name="start">The first point of the leader</param>
      /// <param name="end">The second point of the leader</param>
      /// <param name="tp">Arrow type</param>
      /// <param name="size">The size of the arrow</param>
      /// <param name="width">The line width</param>
      /// <returns>Returns true if drawing was successful</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe bool DrawLeader(Point3d start, Point3d end, Arrows tp, double size, double width)
      {
         var impObj = this.GetImpObj();
         var startPoint = start.op_Implicit();
         var endPoint = end.op_Implicit();
         // Same as the four-argument form but with an explicit line width; the marker stays -1.
         var drawn = Module1.GeometryBuilderDrawLeader(impObj, startPoint, endPoint, tp, size, width, -1, null);
         GC.KeepAlive(this);
         return drawn;
      }

      /// <summary>
      /// Draws a leader with an arrow
      /// </summary>
      /// <param name="start">The first point of the leader</param>
      /// <param name="end">The second point of the leader</param>
      /// <param name="tp">Arrow type</param>
      /// <param name="size">The size of the arrow</param>
      /// <param name="width">The line width</param>
      /// <param name="iStartGSMarker">Marker to start an attached geometry</param>
      /// <returns>Returns true if drawing was successful</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe bool DrawLeader(Point3d start, Point3d end, Arrows tp, double size, double width, int iStartGSMarker)
      {
         var impObj = this.GetImpObj();
         var startPoint = start.op_Implicit();
         var endPoint = end.op_Implicit();
         // Only the last argument stays null; the marker comes from the caller.
         var drawn = Module1.GeometryBuilderDrawLeader(impObj, startPoint, endPoint, tp, size, width, iStartGSMarker, null);
         GC.KeepAlive(this);
         return drawn;
      }

      /// <summary>
      /// Draws an arrow in a given direction
      /// </summary>
      /// <param name="start">The first point of the arrow</param>
      /// <param name="direction">Direction, the vector may not be single length</param>
      /// <param name="tp">Arrow type</param>
      /// <param name="size">The size of the arrow</param>
      /// <returns>Returns true if drawing was successful</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe bool DrawArrow(Point3d start, Vector3d direction, Arrows tp, double size)
      {
         var impObj = this.GetImpObj();
         var startPoint = start.op_Implicit();
         var nativeDirection = direction.op_Implicit();
         // The direction need not be unit length; width 0 and marker -1 are the defaults.
         var drawn = Module1.GeometryBuilderDrawArrow(impObj, startPoint, nativeDirection, tp, size, 0.0, -1);
         GC.KeepAlive(this);
         return drawn;
      }

      /// <summary>
      /// Draws an arrow in a given direction
      /// </summary>
      /// <param name="start">The first point of the arrow</param>
      /// <param name="direction">Direction, the vector may not be single length</param>
      /// <param name="tp">Arrow type</param>
      /// <param name="size">The size of the arrow</param>
      /// <param name="width">The line width</param>
      /// <returns>Returns true if drawing was successful</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe bool DrawArrow(Point3d start, Vector3d direction, Arrows tp, double size, double width)
      {
         var impObj = this.GetImpObj();
         var startPoint = start.op_Implicit();
         var nativeDirection = direction.op_Implicit();
         // Explicit width, default marker -1.
         var drawn = Module1.GeometryBuilderDrawArrow(impObj, startPoint, nativeDirection, tp, size, width, -1);
         GC.KeepAlive(this);
         return drawn;
      }

      /// <summary>
      /// Draws an arrow in a given direction
      /// </summary>
      /// <param name="start">The first point of the arrow</param>
      /// <param name="direction">Direction, the vector may not be single length</param>
      /// <param name="tp">Arrow type</param>
      /// <param name="size">The size of the arrow</param>
      /// <param name="width">The line width</param>
      /// <param name="iStartGSMarker">Marker to start an attached geometry</param>
      /// <returns>Returns true if drawing was successful</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe bool DrawArrow(Point3d start, Vector3d direction, Arrows tp, double size, double width, int iStartGSMarker)
      {
         var impObj = this.GetImpObj();
         var startPoint = start.op_Implicit();
         var nativeDirection = direction.op_Implicit();
         // All arguments come from the caller.
         var drawn = Module1.GeometryBuilderDrawArrow(impObj, startPoint, nativeDirection, tp, size, width, iStartGSMarker);
         GC.KeepAlive(this);
         return drawn;
      }
   }
}
