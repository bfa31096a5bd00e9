/*
 * Wraps a native MbRefItem as a hot-point attribute, passing either pointer form straight to
 * MbCommonAttribute and declaring the hot-point kinds as a ushort enum.
 */
using TelvoVel;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbBaseHotPointAttribute : MbCommonAttribute
	{
		/// <summary>
		/// Members run 0 through 6 in declaration order; endHP is pinned at 32767 instead of
		/// following on.
		/// </summary>
		public enum MbeHotPointType : ushort
		{
			undefinedHP,
			draftHP,
			conicSectionHP,
			DMFilletRadiusSetHP,
			elementaryHP,
			DMReplaceFacesHP,
			DMOffsetFacesHP,
			endHP = 32767
		}

		public MbBaseHotPointAttribute(MbRefItemPtr ptr) : base(ptr)
		{
			return;
		}

		public unsafe MbBaseHotPointAttribute(global::MbRefItem* ptr) : base(ptr)
		{
			return;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				try
				{
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}
	}
}
