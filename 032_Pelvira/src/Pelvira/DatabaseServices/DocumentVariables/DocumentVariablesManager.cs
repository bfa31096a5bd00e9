using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices.DocumentVariables
{
	/// <summary>
	/// Представляет менеджер объектов-величин
	/// </summary>
	public sealed partial class DocumentVariablesManager : IDisposable
	{
		/// <summary>
		/// Native manager interface released through afet on dispose.
		/// </summary>
		private unsafe IMcsDocVariablesManager* _pNativeDVM;

		private void DisposeManaged()
		{
			afet();
		}

		public List<McObjectId> GetAllVariables()
		{
			// Shorthand for all variable types.
			return GetAllVariables(DocumentVariableType.All);
		}

		/// <summary>
		/// Устанавливает новое значение для объекта-величины
		/// </summary>
		/// <param name="variableId">Идентификатор объекта-величины</param>
		/// <param name="newValue">Новое значение объекта-величины</param>
		/// <returns>В случае успешной установки значения возвращает true, в противном случае - false.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetVariableValue(McObjectId variableId, double newValue)
		{
			// The final argument is passed as false.
			return SetVariableValue(variableId, newValue, false);
		}
		
		/// <summary>
		/// Добавляет новый объект-величину к элементу "Документ"
		/// </summary>
		/// <param name="value">Значение объекта-величины</param>
		/// <returns>Идентификатор объекта-величины</returns>
		public McObjectId AddVariable(double value)
		{
			// A null name is passed, so naming is left to the native side.
			return AddVariable(null, value);
		}

		/// <summary>
		/// Удаляет объект-величину у элемента "Документ"
		/// </summary>
		/// <param name="variableId">Идентификатор объекта-величины</param>
		/// <returns>В случае успешного удаления объекта возвращает true, в противном случае - false.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool DeleteVariable(McObjectId variableId)
		{
			// Default deletion method is EraseWithObject.
			return DeleteVariable(variableId, DeletionMethod.EraseWithObject);
		}

		/// <summary>
		/// Рассчитывает все объекты-величины, привязанные к элементу "Документ"
		/// </summary>
		/// <returns>В случае успешного расчета возвращает true, в противном случае - false.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool EvaluateAllVariables()
		{
			return EvaluateAllVariables(false);
		}

		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
				return;
			}
			// Both dispose paths make the same release call.
			afet();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
