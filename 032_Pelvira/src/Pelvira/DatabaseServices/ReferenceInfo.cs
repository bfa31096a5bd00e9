using System;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices
{
	public partial struct ReferenceInfo
	{
		/// <summary>
		/// Типы свойств объектов-источников
		/// </summary>
		public enum PropertyType
		{
			/// <summary>
			/// Numeric values are fixed and should stay in step with the native side.
			/// </summary>
			Unknown = 0,		//неизвестный тип
			Object = 1,			//свойство объекта PelviRa
			Field = 2,			//поле объекта
			/// <summary>
			/// Project is the Document.Project property, not a drawing object.
			/// </summary>
			Project = 3			//свойство Document.Project
		}

		/// <summary>
		/// Идентификатор объекта-источника ссылочного свойства
		/// </summary>
		private McObjectId _sourceObjectId;

		/// <summary>
		/// Имя свойства в объекте у источника ссылочного свойства
		/// </summary>
		private string _sourcePropertyName;

		/// <summary>
		/// Тип свойства у источника ссылочного свойства
		/// </summary>
		private PropertyType _sourcePropertyType;

		/// <summary>
		/// Имя ссылочного свойства в объекте-приемнике ссылок
		/// </summary>
		private string _targetPropertyName;

		/// <summary>
		/// Формула с учетом спец-сек. для ссылочного свойства
		/// </summary>
		private string _formula;

		/// <summary>
		/// Конструктор для объекта описания ссылки.
		/// </summary>
		/// <param name="sourceObjectId">ID объекта-источника значения ссылочного свойства</param>
		/// <param name="sourcePropertyName">Имя исходного свойства у объекта-источника значения ссылочного свойства</param>
		/// <param name="sourcePropertyType">Тип исходного свойства у объекта-источника значения ссылочного свойства</param>
		/// <param name="targetPropertyName">Имя ссылочного свойства в объекте-приемнике ссылки</param>
		public ReferenceInfo(McObjectId sourceObjectId, string sourcePropertyName, PropertyType sourcePropertyType, string targetPropertyName)
		{
			this._sourceObjectId = sourceObjectId;
			this._sourcePropertyName = sourcePropertyName;
			this._sourcePropertyType = sourcePropertyType;
			this._targetPropertyName = targetPropertyName;
			// Formula starts null; an empty formula is set only by the caller.
			this._formula = null;
		}

		/// <summary>
		/// Возвращает или устанавливает идентификатор объекта-источника ссылочного свойства
		/// </summary>
		public McObjectId SourceObjectId
		{
			get
			{
				return this._sourceObjectId;
			}
			set
			{
				this._sourceObjectId = value;
			}
		}

		/// <summary>
		/// Возвращает или устанавливает имя свойства в объекте у источника ссылочного свойства
		/// </summary>
		public string SourcePropertyName
		{
			get
			{
				return this._sourcePropertyName;
			}
			set
			{
				this._sourcePropertyName = value;
			}
		}

		/// <summary>
		/// Возвращает или устанавливает тип свойства у источника ссылочного свойства
		/// </summary>
		public PropertyType SourcePropertyType
		{
			get
			{
				return this._sourcePropertyType;
			}
			set
			{
				this._sourcePropertyType = value;
			}
		}

		/// <summary>
		/// Возвращает или устанавливает имя ссылочного свойства в объекте-приемнике
		/// </summary>
		public string TargetPropertyName
		{
			get
			{
				return this._targetPropertyName;
			}
			set
			{
				this._targetPropertyName = value;
			}
		}

		/// <summary>
		/// Возвращает или устанавливает формулу в ссылочном свойстве приемнике ссылки
		/// </summary>
		public string Formula
		{
			get
			{
				return this._formula;
			}
			set
			{
				this._formula = value;
			}
		}

		/// <summary>
		/// Редактирует формулу ссылочного свойства
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool EditFormula()
		{
			// IntPtr.Zero is passed as the parent window handle, so the editor has no owner
			// window.
			return this.EditFormula(IntPtr.Zero);
		}

	}
}
