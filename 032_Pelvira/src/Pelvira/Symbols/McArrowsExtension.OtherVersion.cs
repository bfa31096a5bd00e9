/*
 * Base object for elements with extra arrows. It fetches its native IMcArrowsExtension pointer on
 * first use and caches it in m_pClass, and ArrowsExtensionPointer is the disposable holder used
 * for that fetch. mcs_reset clears the cached pointer before the base reset, so a reset object
 * fetches it again on its next GetImpObj call.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.Symbols
{
	/// <summary>
	/// Базовый класс массива Элементов, с дополнительными угловками
	/// Misc->Дополнительные угловки
	/// </summary>
	public class McArrowsExtension : McObject, IArrowsExtension
	{
		#region Поля класса

		/// <summary>
		/// Служебное поле.
		/// </summary>
		[NonSerialized]
		internal unsafe IMcArrowsExtension* m_pClass;

		#endregion


		#region Внутренние методы 

		internal unsafe IMcArrowsExtension* GetImpObj()
		{
			if (m_pClass == null)
			{
				// The holder wraps GetIntPtr and is disposed when this block ends, running
				// Release; m_pClass keeps the copied pointer.
				using var mcArrowsExtension = new ArrowsExtensionPointer((IUnknown*)GetIntPtr());
				m_pClass = mcArrowsExtension.Pointer;
			}
			return m_pClass;
		}

		#endregion

		#region Переопределенные методы класса

		/// <summary>
		/// Функция сброса служебных полей.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override unsafe void mcs_reset(
			[MarshalAs(UnmanagedType.U1)]bool bCallFromDispose)
		{
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}

		#endregion
	}
}

internal partial class ArrowsExtensionPointer : IDisposable
{
	public unsafe IMcArrowsExtension* Pointer;

	public static unsafe implicit operator IMcArrowsExtension*(ArrowsExtensionPointer pointer)
	{
		return pointer.Pointer;
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		Release();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
