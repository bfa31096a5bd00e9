/*
 * Gives MbPolyline3D_RPArray its IDisposable cleanup. Dispose calls Dispose(true) and suppresses
 * finalization, and Dispose(bool) runs MbPolyline3D_RPArrayNDestruct for either value of
 * disposing.
 */
using System;
using System.Runtime.InteropServices;
namespace BelneNor
{

	         public sealed partial class MbPolyline3D_RPArray
	{
	         [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	         protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	         {
	             if (disposing)
	             {
	                 MbPolyline3D_RPArrayNDestruct();
	             }
	             else
	             {
                     MbPolyline3D_RPArrayNDestruct();
				}
			}
	
	
	         public void Dispose()
	         {                 
	             Dispose(true);
	             GC.SuppressFinalize(this); 
	         }
}
}
