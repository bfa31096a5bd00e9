using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Pelvira.Animation3D;
using Pelvira.CustomJig;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.UI.TransactionManager;

namespace Pelvira.DatabaseServices
{
	/// <summary>
	/// Документ.
	/// </summary>
	public partial class McDocument : McPropertySource
	{
		#region Поля
		[NonSerialized]
		internal unsafe IMcDocument* m_pClass;
		#endregion


		#region Типы и константы (Для внутреннего использования)

		/// <summary>
		/// Режимы исправления имен блоков
		/// </summary>
		public enum BlockNameRepairMode
		{
			/// <summary>
			/// Молчать
			/// </summary>
			Silent,

			/// <summary>
			/// Показать уведомляющее окно
			/// </summary>
			ShowInfoNotice,

			/// <summary>
			/// Спросить о переиспользовании существующего имени
			/// </summary>
			AskForReuseExisting,
        rm_CORRECT_ERASED_COPY = 3
		}

		/// <summary>
		///  3D-тип документа
		/// </summary>
		public enum Doc3dType
		{
			/// <summary>
			/// Values do not follow declaration order: Auto is 1 and Drawing is 2, and they must
			/// match the native codes.
			/// </summary>
			Unk = 0,				//!< Тип неизвестен
			Drawing = 2,			//!< Чертеж (Spaces)
			Auto = 1,				//!< Определится автоматически 
			Part = 3,				//!< Деталь (Part)
			Asm = 4,				//!< Сборка (Assembly)
			Std = 5					//!< Стандартное изделие (Standart)
		}

		/// <summary>
		/// Типы документов
		/// </summary>
		[Flags]
		public enum DocType
		{
			Undef = 0,		//!< Тип документа не известен
			/// <summary>
			/// Flags: a document can combine bits, e.g. Sub|DWG = 0x18; Undef 0 means no bit is
			/// set.
			/// </summary>
			_3D = 0x02,		//!< 3D-документ (все равно какой - деталь, сборка или стандарт)
			DWG = 0x08,		//!< Картинка-чертеж (может содержать и любые объекты из 3D)
			Sub = 0x10,		//!< Подчиненный чертеж-лист
			Layout = 0x20,  //!< Мутный лайаут из пространства Бумага
			Model = 0x40,	//!< Пространство Модель
			XRef = 0x80,	//!< Подчиненный документ (XRef)
			DynBlock = 0x100 //!< Документ описания динамического блока
		}


		#endregion


		#region МетодыДляВределенияКлассаВНаследство
		/// <summary>
		/// Возвращает указатель интерфейса PelviRa.
		/// </summary>
		internal unsafe IMcDocument* GetImpObj()
		{
			// The pointer is resolved once and cached; mcs_reset clears it, so the next call
			// resolves it again.
			if (this.m_pClass == null)
			{
				// The helper is disposed right away, after its Pointer has been copied into
				// m_pClass.
				using (DocumentPointer impObj = new DocumentPointer((IUnknown*)this.GetIntPtr()))
				{
					this.m_pClass = impObj.Pointer;
				}
			}
			return this.m_pClass;
		}

		/// <summary>
		/// Сбрасывает указатель.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
		{			
			// The cached pointer is cleared before the base reset so nothing reads it during the
			// reset.
			this.m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}
		#endregion


		#region Свойства

		/// <summary>
		/// Свойство возвращает путь к директории, в которой находится документ, 
		/// а также имя файла самого документа.
		/// </summary>
		public String Path
		{
			get
			{
				return this.GetPath();
			}
		}

		/// <summary>
		/// При рекурсивном проходе по всем чертежам открываются подчиненные документы,
		/// которым нет ссылок из любого другого документа. Стало быть, для них будет вызван 
		/// обработчик Close. Но если в процессе запустить обновление связей из процесса сохранения, 
		/// то документ теоретически окажется не сохраненным.
		/// </summary>
		public McDocument TopDoc
		{
			get
			{
				// Only subordinate documents resolve a parent; every other document is its own
				// top.
				if (this.IsSub)
					return this.GetTopDoc();
				return this;
			}
		}

		/// <summary>
		/// Свойство возвращает активный лист основного чертежа, если
		/// текущий чертеж подчиненный.
		/// </summary>
		public McDocument ActiveDocSheet
		{
			get
			{
				return this.GetActiveSheet();
			}
		}
		#endregion


		#region Методы

		/// <summary>
		/// Создает подчиненный лист
		/// </summary>
		public McDocument CreateSheet()
		{
			return this.CreateSheet(null);
		}

		/// <summary>
		/// Предложить имя для исправления блока с недопустимым именем
		/// </summary>
		/// <param name="DesiredName">Предложенное имя</param>
		/// <param name="SubstSymbol">Символ, заменяющий недопустимые для имени блока символы</param>
		/// <param name="hObjInBlock">Индекс объекта в блоке, в котором возникла проблема</param>
		/// <param name="ShowNotifications">Показывать ли уведомление о изменении имени</param>
		/// <returns>Скорректированное имя блока</returns>
		public String RepairBlockName(String DesiredName, [MarshalAs(UnmanagedType.U2)] Char SubstSymbol, Int64 hObjInBlock, [MarshalAs(UnmanagedType.U1)] bool ShowNotifications)
		{
			String forAssignName = null;
			// Maps the flag to a mode: false gives Silent (0), true gives ShowInfoNotice (1);
			// AskForReuseExisting is never produced here.
			int modeValue;
			if (!ShowNotifications)
				modeValue = 0;
			else
				modeValue = 1;
			BlockNameRepairMode mode = (BlockNameRepairMode)modeValue;
			int result = this.RepairBlockName(DesiredName, SubstSymbol, hObjInBlock, mode, out forAssignName);

			// A negative result is a failure code and yields null; zero and positive results
			// return the repaired name.
			if (result < 0)
			{
				return null;
			}
			return forAssignName;
		}

		/// <summary>
		/// Добавляет несколько объектов в документ.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddObjects(List<McDbObject> objs)
		{
			// A null or empty list returns false rather than true.
			if (objs != null && objs.Count != 0)
			{
				for (int index = 0; index < objs.Count; ++index)
				{
					// Stops at the first failure; objects already added stay in the document, so a
					// false result can mean a partial add.
					bool added = this.AddObject(objs[index]);
					if (!added)
						return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Получить менеджер зависимостей на плоскости.
		/// </summary>
		/// <param name="plane">Плоскость построения.</param>
		public Constraints2D Get2dConstraintsManager(Plane3d plane)
		{
			// Auto network type with a null object id; the plane chooses the sketch plane.
			McObjectId forAssignObjectId = McObjectId.Null;
			return this.Get2dConstraintsManager(Constraint2dNetType.Auto, forAssignObjectId, plane);
		}

		/// <summary>
		/// Получить менеджер зависимостей на плоскости.
		/// </summary>
		public Constraints2D Get2dConstraintsManager()
		{
			McObjectId forAssignObjectId = McObjectId.Null;
			// A null plane is passed and the native side picks the plane.
			return this.Get2dConstraintsManager(Constraint2dNetType.Auto, forAssignObjectId, null);
		}

		/// <summary>
		/// Получить менеджер объектов-величин
		/// </summary>
		public DocumentVariablesManager GetDocumentVariablesManager()
		{
			return this.GetDocumentVariablesManager(Constraint2dNetType.Auto);
		}

		/// <summary>
		/// Получить менеджер анимации документа
		/// </summary>
		public PeldeNorManager GetAnimationManager()
		{
			return PeldeNorManager.GetInstance(base.ID);
		}

		#endregion

	}
}
