using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.Symbols
{
	/// <summary>
	/// Базовый класс линии выноски
	/// Underlyings->Выноска->Неуточненная выноска
	/// </summary>
	public class McBaseLeader : McArrowsExtension
	{
		#region Поля класса

		/// <summary>
		/// Служебное поле.
		/// </summary>
		[NonSerialized]
		internal unsafe IMcBaseLeader* m_pClass;

		#endregion

		#region Конструкторы

		/// <summary>
		/// The leader pointer is passed to the base as an arrows-extension pointer; this class
		/// keeps its own separate cache in m_pClass.
		/// </summary>
		internal unsafe McBaseLeader(
			IMcBaseLeader* p) : base((IMcArrowsExtension*)p)
		{ }

		#endregion

		#region Внутренние методы

		/// <summary>
		/// This hides the base GetImpObj and caches a leader interface separately from the base
		/// class's m_pClass.
		/// </summary>
		internal unsafe IMcBaseLeader* GetImpObj()
		{
			if (m_pClass == null)
			{
				// Это штука сама захватит и освободит объекты
				using var leaderPtr = new BaseLeaderPointer((IUnknown*)GetIntPtr());
				m_pClass = leaderPtr.Pointer;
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
			// Only this class's cache is cleared here; the base reset clears the arrows-extension
			// cache.
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Выноска из нескольких линий.
		/// На выноске может быть несколько линий. Свойство возвращает список.
		/// </summary>
		public McBLSegmentList Childs
		{
			get
			{
				unsafe
				{
					// -1 marks the top-level list of the leader rather than the children of one
					// branch.
					return new McBLSegmentList(GetImpObj(), -1);
				}
			}
		}

		#endregion
	}
}

internal partial class BaseLeaderPointer : IDisposable
{
	public unsafe IMcBaseLeader* Pointer;

	public unsafe BaseLeaderPointer()
	{
		Pointer = null;
	}

	public static unsafe implicit operator IMcBaseLeader*(BaseLeaderPointer pointer)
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
