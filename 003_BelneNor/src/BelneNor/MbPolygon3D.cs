/*
 * Polygon wrapper under MbPrimitive and the base of MbFloatPolygon3D. That subclass calls only the
 * MbRefItemPtr constructor declared here.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Messys;

namespace BelneNor
{
	/// <summary>
	/// Polygon primitive; construction and disposal are forwarded to MbPrimitive.
	/// </summary>
	public class MbPolygon3D : MbPrimitive
	{
		public MbPolygon3D(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbPolygon3D(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// Both branches forward the same flag to MbPrimitive, so explicit disposal and
		/// finalization take one route.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
				return;
			}
			base.Dispose(false);
		}
	}
}
