using System;
using System.Runtime.InteropServices;

namespace Pelvira.Geometry
{
	/// <summary>
    /// Треугольник на плоскости
	/// </summary>
    [Serializable()]
    public unsafe partial class Triangle : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		#region Служебные

		/// <summary>
        /// Неявное преобразование <code>Triangle</code> в <code>mcsTriangle*</code>.
		/// </summary>
        /// <param name="inTr">Ссылка на  начальный объект.</param>
        unsafe static public implicit operator mcsTriangle*(Triangle inTr)
        {
            // Returns the wrapped native pointer without a copy; it is valid only while this
            // wrapper is alive and not disposed.
            return (mcsTriangle*)inTr.m_pUmObj;
        }

		/// <summary>
        /// Конструктор объекта треугольника при работе в ОДА
		/// </summary>
        /// <param name="inTr">Незакрытый <code>mcsTriangle</code> объект для
		/// инициализации.</param>
		/// <param name="needDelete">Флаг передачи владения объектом для его
		/// последующего закрытия в методе <code>Close</code>.</param>
        internal Triangle(mcsTriangle* inTr, GeEntityDelFlag needDelete)
			: base(needDelete)
		{
			// Stays false until the pointer is stored, so the finally block can tell whether
			// construction finished.
			bool bOk = false;
			try
			{
                // A null pointer is refused so every Triangle always wraps a native object.
                if (inTr == null)
				{
					string lcNameMet = this.GetType().ToString();				
					throw new NullReferenceException("Исключение в конструкторе объекта типа " + lcNameMet);
				}
                m_pUmObj = inTr;
				bOk = true;
			}
			finally
			{
				if (!bOk)
				{
					// If construction fails, the base resources are released here because the
					// caller never gets a reference to dispose.
					base.Dispose(true);
				}
			}
		}

		#endregion

		#region Методы

		#region Методы McStreamSerializable

		/// <summary>
		/// Добавляет треугольник в поток.
		/// </summary>
		/// <param name="stream">Поток.</param>
		public virtual hresult write(McStream stream)
		{
            hresult retVal = MCRING_PINVOKE.GeTriangle_write(this, stream);
			// Keeps this object alive until the native write returns, so the finalizer cannot free
			// the triangle mid-call.
			GC.KeepAlive(this);
			return retVal;
		}

		/// <summary>
		/// Читает примитив из потока.
		/// </summary>
		/// <param name="stream">Поток.</param>
        public virtual hresult read(McStream stream)
		{
            hresult retVal = MCRING_PINVOKE.GeTriangle_read(this, stream);
			// Same reason as in write: the native read fills this object, so it must not be
			// collected first.
			GC.KeepAlive(this);
			return retVal;
		}

		// <summary>
        // Проверяет, что тремольник поддерживает сериализацию в поток.
		// </summary>
        // <returns>TRUE</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}

		#endregion

		/// <summary>
        /// Определяет, является ли объект геометрии объектом указанного типа <see cref="Geometry.GeEntityId">entType</see>
		/// </summary>
        /// <param name="entType">Тип проверяемого объекта</param>
        /// <returns>true, если объект является объектом указанного типа</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(GeEntityId entType)
		{
            // Only the exact triangle type matches; no other geometry type is accepted.
            return (entType == GeEntityId.geTriangle);
		}

		/// <summary>
		/// Возвращает тип текущего объекта геометрии
		/// </summary>
        public override GeEntityId Type { get { return GeEntityId.geTriangle; } }
		#endregion

        #region Интерфейс ICloneable
		/// <summary>
		/// Возвращает копию объекта.
		/// </summary>
		public override object Clone()
		{
            return new Triangle(this);
		}
		#endregion
	}
}
