using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices.Constraints
{
	/// <summary>
	/// Свойства зависимости на плоскости.
	/// </summary>
	public sealed partial class ConstraintInfo : IDisposable
	{
		/// <summary>
		/// Owned native block of 0x298 bytes; null after ReleaseNative, and every accessor below
		/// dereferences it without a null check, so no member may be used after Dispose.
		/// </summary>
		private unsafe Mcs2dConstraintInfo* _pNativeCI;

		/// <summary>
		/// Views over the native block, created on first access and cached; they hold the raw
		/// pointer, so they become invalid once this instance is disposed.
		/// </summary>
		private ConstraintObjectInfo _firstObject;

		private ConstraintObjectInfo _secondObject;

		private ConstraintObjectInfo _thirdObject;

		/// <summary>
		/// Источник зависимости. Базовый класс.
		/// </summary>
		private unsafe sealed partial class ConstraintObjectInfo : IConstraintObjectInfo
		{

			/// <summary>
			/// Borrowed pointer into the owning ConstraintInfo's block; this object never frees it.
			/// </summary>
			private unsafe Mcs2dConstraintInfo* _pNativeCI;

			/// <summary>
			/// Which source slot this view addresses: 0 first, 1 second, 2 third.
			/// </summary>
			private int _objectIndex;

			/// <summary>
			/// Конструктор.
			/// </summary>
			/// <param name="pNativeCI">Указатель на свойства зависимости.</param>
			/// <param name="objectIndex">Индекс источника</param>
			public ConstraintObjectInfo(Mcs2dConstraintInfo* pNativeCI, int objectIndex)
			{
				this._pNativeCI = pNativeCI;
				this._objectIndex = objectIndex;
			}

			
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		public unsafe ConstraintInfo()
		{
			// Allocate raw storage first, then construct the native object in it, so a failed
			// construction can free the storage below.
			Mcs2dConstraintInfo* _tmpCI = (Mcs2dConstraintInfo*)Module1.@new(0x298UL);
			bool constructed = false;
			try
			{
				if (_tmpCI != null)
					_pNativeCI = Module1.acsf(_tmpCI);
				else
					_pNativeCI = null;
				// Set only after construction returns; if it throws, the finally block frees the
				// raw storage so it does not leak.
				constructed = true;
			}
			finally
			{
				if (!constructed)
					Module1.delete(_tmpCI, 0x298UL);
			}

			// Keeps this object reachable until the native calls above have finished.
			GC.KeepAlive(this);
		}

		private unsafe void ReleaseNative()
		{
			// Idempotent: the pointer is cleared after freeing, so a second Dispose or a finalizer
			// run after Dispose does nothing.
			Mcs2dConstraintInfo* pNativeCI = this._pNativeCI;
			if (pNativeCI != null)
			{
				// Native teardown must run before the storage is freed, in the reverse order of
				// the constructor.
				Module1.ubu(pNativeCI);
				// The size passed here must match the 0x298 used in the constructor.
				Module1.delete(pNativeCI, 0x298UL);
				this._pNativeCI = null;
			}
			GC.KeepAlive(this);
		}

		private void DisposeManaged()
		{
			ReleaseNative();
		}

		/// <summary>
		/// Returns the owned pointer without transferring ownership; the caller must not free it or
		/// use it after this instance is disposed.
		/// </summary>
		internal unsafe Mcs2dConstraintInfo* GetNativeConstraintInfo()
		{
			return this._pNativeCI;
		}

		/// <summary>
		/// Установить свойства зависимости в пустые значения.
		/// </summary>
		public unsafe void SetNull()
		{
			Module1.acse(this._pNativeCI);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Установить свойства, определяемые зависимостью.
		/// </summary>
		/// <param name="constraintType">Тип зависимости объектов.</param>
		/// <param name="firstObjectId">Первый объект, участвующий в построении зависимости.</param>
		/// <param name="secondObjectId">Второй объект, участвующий в построении зависимости.</param>
		/// <param name="firstObjectPoint">Точка на первом объекте, используемая для построения зависимости.</param>
		/// <param name="secondObjectPoint">Точка на втором объекте, используемая для построения зависимости.</param>
		public void SetInfo(ConstraintType constraintType, McObjectId firstObjectId, McObjectId secondObjectId, Point3d firstObjectPoint, Point3d secondObjectPoint)
		{
			// Each overload delegates to the shorter one and then sets one more field, so type and
			// first object are always written before points and second object.
			SetInfo(constraintType, firstObjectId, secondObjectId, firstObjectPoint);
			SecondObject.PointRefOnObject = secondObjectPoint;
		}
		
		/// <summary>
		/// Установить свойства, определяемые зависимостью.
		/// </summary>
		/// <param name="constraintType">Тип зависимости объектов.</param>
		/// <param name="firstObjectId">Первый объект, участвующий в построении зависимости.</param>
		/// <param name="secondObjectId">Второй объект, участвующий в построении зависимости.</param>
		/// <param name="firstObjectPoint">Точка на первом объекте, используемая для построения зависимости.</param>
		public void SetInfo(ConstraintType constraintType, McObjectId firstObjectId, McObjectId secondObjectId, Point3d firstObjectPoint)
		{
			SetInfo(constraintType, firstObjectId, secondObjectId);
			FirstObject.PointRefOnObject = firstObjectPoint;
		}

		/// <summary>
		/// Установить свойства, определяемые зависимостью.
		/// </summary>
		/// <param name="constraintType">Тип зависимости объектов.</param>
		/// <param name="firstObjectId">Первый объект, участвующий в построении зависимости.</param>
		/// <param name="secondObjectId">Второй объект, участвующий в построении зависимости.</param>
		public void SetInfo(ConstraintType constraintType, McObjectId firstObjectId, McObjectId secondObjectId)
		{
			SetInfo(constraintType, firstObjectId);
			SecondObject.ObjectId = secondObjectId;
		}
		
		/// <summary>
		/// Установить свойства, определяемые зависимостью.
		/// </summary>
		/// <param name="constraintType">Тип зависимости объектов.</param>
		/// <param name="objectId">Объект, участвующий в построении зависимости.</param>
		/// <param name="objectPoint">Точка на объекте, используемая для построения зависимости.</param>
		public void SetInfo(ConstraintType constraintType, McObjectId objectId, Point3d objectPoint)
		{
			SetInfo(constraintType, objectId);
			FirstObject.PointRefOnObject = objectPoint;
		}

		/// <summary>
		/// Установить свойства, определяемые зависимостью.
		/// </summary>
		/// <param name="constraintType">Тип зависимости объектов.</param>
		/// <param name="objectId">Первый объект, участвующий в построении зависимости.</param>
		public void SetInfo(ConstraintType constraintType, McObjectId objectId)
		{
			// Type is written before the sources, so a caller reading back the sources sees them
			// under the new type.
			Type = constraintType;
			FirstObject.ObjectId = objectId;
		}

		/// <summary>
		/// Свойства зависимости. Тип зависимости.
		/// </summary>
		public unsafe ConstraintType Type{
			get
			{
				// The constraint type is the first int of the native structure.
				return (ConstraintType)(*(int*)this._pNativeCI);
			}
			set
			{
				*(int*)this._pNativeCI = (int)value;
			}
		}

		/// <summary>
		/// Свойства зависимости. Первый источник зависимости.
		/// </summary>
		public unsafe IConstraintObjectInfo FirstObject {
			get
			{
				// The view is cached, so repeated access returns the same instance.
				if (_firstObject == null)
					_firstObject = new ConstraintObjectInfo(_pNativeCI, 0);
				return _firstObject;
			}
		}

		/// <summary>
		/// Свойства зависимости. Второй источник зависимости.
		/// </summary>
		public unsafe IConstraintObjectInfo SecondObject {
			get
			{
				if (_secondObject == null)
					_secondObject = new ConstraintObjectInfo(_pNativeCI, 1);
				return _secondObject;
			}
		}

		/// <summary>
		/// Свойства зависимости. Третий источник зависимости.
		/// </summary>
		public unsafe IConstraintObjectInfo ThirdObject {
			get {
				if (_thirdObject == null)
					_thirdObject = new ConstraintObjectInfo(_pNativeCI, 2);
				return _thirdObject;
			}
		}

		/// <summary>
		/// Свойства зависимости. Признак геометрической зависимости.
		/// </summary>
		public unsafe bool IsGeometrical
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				bool bIsGeometrical = Module1.acsd(this._pNativeCI);
				GC.KeepAlive(this);
				return bIsGeometrical;
			}
		}

		/// <summary>
		/// Свойства зависимости. Признак размерной зависимости.
		/// </summary>
		public unsafe bool IsDimensional
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				bool bIsDimensional = Module1.acsc(this._pNativeCI);
				GC.KeepAlive(this);
				return bIsDimensional;
			}
		}

		/// <summary>
		/// Both branches release the same native block, because it is the only resource held.
		/// </summary>
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
				return;
			}
			ReleaseNative();
		}

		public void Dispose()
		{
			Dispose(true);
			// Native memory is already freed, so finalization is not needed.
			GC.SuppressFinalize(this);
		}
	}
}
