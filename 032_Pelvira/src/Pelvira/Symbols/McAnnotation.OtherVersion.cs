/*
 * Managed annotation object that fetches its native IMcAnnotation pointer on first use and caches
 * it. AnnotationPointer is a disposable holder for that pointer with an implicit conversion to it.
 * mcs_reset clears the cache, so the next GetImpObj fetches the pointer again.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.Symbols
{
	/// <summary>
	/// Аннотации.
	/// </summary>
	[Guid("00000054-0001-AAAA-AAAA-050B00000000")]
	public class McAnnotation : McObject
	{
		#region Поля класса

		/// <summary>
		/// Служебное поле.
		/// </summary>
		[NonSerialized]
		internal unsafe IMcAnnotation* m_pClass;

		#endregion

		#region Внутренние методы

		internal unsafe IMcAnnotation* GetImpObj()
		{
			if (m_pClass == null)
			{
				// The holder is built from GetIntPtr and disposed at the end of this block, which
				// runs its Release; only the raw pointer copied into m_pClass is kept.
				using var mcAnnotation = new AnnotationPointer((IUnknown*)GetIntPtr());
				m_pClass = mcAnnotation.Pointer;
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

internal partial class AnnotationPointer : IDisposable
{
	public unsafe IMcAnnotation* Pointer;

	public static unsafe implicit operator IMcAnnotation*(AnnotationPointer pointer)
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
