using System;
using System.Runtime.InteropServices;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Представление компаса, позволяющее выполнить его итерацию.
	/// </summary>
	[Serializable()]
	public unsafe partial class RepeatedShape : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		#region Служебные

		/// <summary>
		/// Неявное преобразование компаса в <code>mcsRepeatedShape*</code>.
		/// </summary>
		/// <param name="inRp">Ссылка на начальный объект.</param>
		unsafe static public implicit operator mcsRepeatedShape*(RepeatedShape inRp)
		{
			// The cast exposes the same native pointer this wrapper holds; ownership stays with
			// the wrapper, so the pointer is valid only while this object is alive and not
			// disposed.
			return (mcsRepeatedShape*)inRp.m_pUmObj;
		}

		/// <summary>
		/// Конструктор объекта компаса при работе в ОДА
		/// </summary>
		/// <param name="inRp">Незакрытый <code>mcsRepeatedShape</code> объект для
		/// инициализации.</param>
		/// <param name="needDelete">Флаг передачи владения объектом для его
		/// последующего закрытия в методе <code>Close</code>.</param>
		internal RepeatedShape(mcsRepeatedShape* inRp, GeEntityDelFlag needDelete)
			: base(needDelete)
		{
			// The flag is set only after the pointer is stored, so any throw before that point
			// reaches the finally block with it still false.
			bool bOk = false;
			try
			{
				// A null native pointer is rejected here so no wrapper ever exists with an empty
				// m_pUmObj.
				if (inRp == null)
				{
					string lcNameMet = this.GetType().ToString();
					throw new NullReferenceException("Исключение в конструкторе объекта типа " + lcNameMet);
				}
				m_pUmObj = inRp;
				bOk = true;
			}
			finally
			{
				if (!bOk)
				{
					// On failure the base part set up by the base constructor is disposed at once,
					// since the caller never receives the half-built object.
					base.Dispose(true);
				}
			}
		}

		#endregion

		#region Методы McStreamSerializable

		/// <summary>
		/// Добавляет компас в поток.
		/// </summary>
		/// <param name="stream">Поток.</param>
		public virtual hresult write(McStream stream)
		{
			hresult retVal = MCRING_PINVOKE.GeRepeatedShape_write(this, stream);
			// Keeps the wrapper reachable until the native call returns, so a finalizer cannot
			// release the native object while it is still in use.
			GC.KeepAlive(this);
			return retVal;
		}

		/// <summary>
		/// Читает компас из потока.
		/// </summary>
		/// <param name="stream">Поток.</param>
		public virtual hresult read(McStream stream)
		{
			hresult retVal = MCRING_PINVOKE.GeRepeatedShape_read(this, stream);
			GC.KeepAlive(this);
			return retVal;
		}

		// <summary>
		// Проверяет, что компас поддерживает сериализацию в поток.
		// </summary>
		/// <returns>TRUE</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Путь компаса.
		/// </summary>
		public EntityGeometry Path
		{
			set
			{
				// A null path is ignored and the current path stays unchanged; no exception is
				// thrown.
				if (value != null)
				{
					MCRING_PINVOKE.GeRepeatedShape_SetPath(this, value);
					GC.KeepAlive(this);
				}
			}
			get
			{
				// A new wrapper is built on every read, so two reads return distinct objects.
				return new EntityGeometry(this);
			}
		}

		#endregion

		#region Методы

		/// <summary>
		/// Определяет, является ли объект геометрии объектом указанного типа.
		/// </summary>
		/// <param name="entType">Тип объекта.</param>
		/// <returns>TRUE, если является.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(GeEntityId entType)
		{
			return (entType == GeEntityId.geRepeatedShape);
		}

		/// <summary>
		/// Возвращает тип текущего объекта геометрии
		/// </summary>
		public override GeEntityId Type { get { return GeEntityId.geRepeatedShape; } }
		#endregion

		#region Интерфейс ICloneable
		/// <summary>
		/// Возвращает копию объекта.
		/// </summary>
		public override object Clone()
		{
			// The copy is made by a constructor taking this object.
			return new RepeatedShape(this);
		}
		#endregion
	}
}
