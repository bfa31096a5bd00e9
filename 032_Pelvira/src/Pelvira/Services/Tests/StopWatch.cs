/*
 * Owns a native stopwatch held in a 200-byte block, constructed in place, then destroyed and freed
 * on Dispose. Reset, BeginMeasure, Measure and CurrentTime each forward to it, with GC.KeepAlive
 * holding the wrapper alive through the native call. The nested StopWatchInterval holds zeroed
 * figures for one interval.
 */
namespace Pelvira.Services.Tests
{
   using System;
   using System.Runtime.InteropServices;

   public unsafe class StopWatch : IDisposable
   {
      internal McsStopWatch* m_pNativeSW;
      /// <summary>
      /// A non-null m_name makes ReleaseNative leave the native stopwatch alone; the constructor
      /// sets null, so this wrapper frees what it built.
      /// </summary>
      internal string m_name;

      public StopWatch()
      {
         var memory = (McsStopWatch*)Module1.@new(200ul);
         McsStopWatch* created = null;
         // If construction throws, the block is freed with the same 200-byte size and the
         // exception rethrown; a null allocation leaves m_pNativeSW null.
         try
         {
            if (memory != null)
            {
               created = Module1.ConstructStopWatch(memory);
            }
         }
         catch
         {
            Module1.delete(memory, 200ul);
            throw;
         }

         this.m_pNativeSW = created;
         this.m_name = null;
         GC.KeepAlive(this);
      }

      public void Reset()
      {
         Module1.ResetStopWatch(this.m_pNativeSW);
         GC.KeepAlive(this);
      }

      public void BeginMeasure()
      {
         Module1.BeginStopWatchMeasure(this.m_pNativeSW);
         GC.KeepAlive(this);
      }

      public void Measure(int idxInterval)
      {
         Module1.StopWatchMeasure(this.m_pNativeSW, idxInterval);
         GC.KeepAlive(this);
      }

      public double CurrentTime()
      {
         var time = Module1.StopWatchCurrentTime(this.m_pNativeSW);
         GC.KeepAlive(this);
         return time;
      }

      private void ReleaseNative()
      {
         if (this.m_name == null)
         {
            var native = this.m_pNativeSW;
            if (native != null)
            {
               Module1.DestroyStopWatch(native);
               // Destruction runs before the block is freed, with the size matching the
               // allocation.
               Module1.delete(native, 200ul);
            }
         }

         // Cleared in every case, so a second Dispose finds null and does nothing.
         this.m_pNativeSW = null;
         GC.KeepAlive(this);
      }

      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
         this.ReleaseNative();
      }

      public void Dispose()
      {
         this.Dispose(true);
         GC.SuppressFinalize(this);
      }

      public class StopWatchInterval
      {
         public double Percentage;
         public double TotalTime;
         public double AvarageTime;
         public int MeasureCount;

         /// <summary>
         /// The internal constructor means only this assembly creates intervals, all starting at
         /// zero.
         /// </summary>
         internal StopWatchInterval()
         {
            this.Percentage = 0.0;
            this.TotalTime = 0.0;
            this.AvarageTime = 0.0;
            this.MeasureCount = 0;
         }
      }
   }
}
