/*
 * Gives MbPatchCurve_RPArray its IDisposable cleanup. Dispose calls Dispose(true) and then
 * suppresses finalization, and Dispose(bool) calls MbPatchCurve_RPArrayNDestruct whichever value
 * disposing has.
 */
using System;
using System.Runtime.InteropServices;
namespace BelneNor
{

	         public sealed partial class MbPatchCurve_RPArray
	{
	         [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	         protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	         {
	             if (disposing)
	             {
	                 MbPatchCurve_RPArrayNDestruct();
	             }
	             else
	             {
                     MbPatchCurve_RPArrayNDestruct();
				}
			}
	
	
	         public void Dispose()
	         {                 
	             Dispose(true);
	             GC.SuppressFinalize(this); 
	         }
}
}
