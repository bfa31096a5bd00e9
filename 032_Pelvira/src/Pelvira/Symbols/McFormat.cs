using System;

using McEntityHandle = System.Int64; // handle данного
using McObjectId = System.Int64; // objectId данного

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Symbols;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace Pelvira.Symbols
{
	/// <summary>
	/// Sheet format entity; also defines paper sizes, sheet kinds and standard template codes.
	/// </summary>
	public partial class McFormat : McEntity
	{
		[NonSerialized]
		unsafe internal IMcFormat* m_pClass;

		/// <summary>
		/// Lazily queries and caches the format interface until mcs_reset clears it.
		/// </summary>
		unsafe internal IMcFormat* GetImpObj()
		{
			if(m_pClass == null)
			{
				using(var _p_ = new McFormatHandle((IUnknown*)GetIntPtr()))
				{
					m_pClass = _p_.Pointer;
				}
			}
			return m_pClass;
		}

		unsafe internal McFormat(IMcFormat* p) : base((IMcEntity*)p)
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override unsafe void mcs_reset(bool bCallFromDispose)
		{
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}

		/// <summary>
		/// Negative values mark sizes outside the listed A series; A0 to A5 map to 0 to 5.
		/// </summary>
		public enum FormatSize : int
		{
			Unknown = -2, //Неопределенный формат
			Custom = -1, //Нестандартный формат
			A0 = 0, //Размер А0
			A1 = 1, //Размер А1
			A2 = 2, //Размер А2
			A3 = 3, //Размер А3
			A4 = 4, //Размер А4
			A5 = 5, //Размер А5
		}

		public enum FormatType : int
		{
			Drawing = 0, //Формат 2-го и последующих листов.
			Title = 1, //Формат титульного листа
			Cover = 2, //Формат обложки.
		}
		/// <summary>
		/// Template codes are zero or negative doubles; GOST is 0, the others count down, and no
		/// template is -20.
		/// </summary>
		public static double Template_GOST = 0.0; //ГОСТ
		public static double Template_ISO = -1.0; //ISО
		public static double Template_DIN = -2.0; //DIN standart (Deutsches Institut fur Normung) Германия
		public static double Template_SPDS = -3.0; //Main system for project documentation (СПДС).
		public static double Template_GB = -4.0; //China national standard (GB)
		public static double Template_NF = -5.0; //Norme Franaise
		public static double Template_IS = -6.0; //Indian Standards (IS)
		public static double Template_NONE = -20.0; //Без шаблона
	}
}

internal partial class McFormatHandle : IDisposable
{
	public unsafe IMcFormat* Pointer;

	private void ReleaseOnFinalize()
	{
		Release();
	}

	public static unsafe implicit operator IMcFormat*(McFormatHandle handle)
	{
		return handle.Pointer;
	}

	protected virtual void Dispose(bool disposing)
	{
		Release();
	}

	/// <summary>
	/// Explicit disposal releases the native reference and skips the finalizer path.
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
