using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Pelvira.CustomJig;
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices
{
	/// <summary>
	/// Класс CIM-объекта MC6.
	/// </summary>
	public partial class McDbObject : McPropertySource, ICloneable
	{
		#region Поля
		[NonSerialized]
		internal unsafe IMcDbObject* m_pClass;
		#endregion

		#region Типы и константы (Для внутреннего использования)
		/// <summary>
		/// Тип описания изменений объекта.
		/// </summary>
		[Flags]
		public enum ObjChangesType
		{
			/// <summary>
			///  Объект изменился в чем-то, что связано с геометрией (Размер объекта).
			/// </summary>
			Geom = 0x00000002,
			/// <summary>
			/// Изменилось положение объекта в пространстве.
			/// </summary>
			Position = 0x00000004,
			/// <summary>
			/// Изменился список реакторов объекта.
			/// </summary>
			Reactors = 0x00000008,
			/// <summary>
			/// Изменилась информация о наличии в объекте ссылок на другие объекты.
			/// </summary>
			KmView_ObjCnt = 0x00000100,
			/// <summary>
			/// Изменилась информация о наличии в объекте ссылок на другие объекты сборки.
			/// </summary>
			KmView_DesignObjCnt = 0x00000200,
			/// <summary>
			/// Объект изменился в чем-то, что связано с местной осью координат.
			/// </summary>
			KmView_CS = 0x00000400,
			/// <summary>
			/// Изменилось название (текст) объекта для Таблицы сжатых чертежей.
			/// </summary>
			KmView_AsmNameChanged = 0x00000800,
			/// <summary>
			/// Изменились данные в жетоне "Текст примечания" для объекта.
			/// </summary>
			KmObj_MarkNoteContents = 0x00000100,
			/// <summary>
			/// Изменились данные в жетоне "Текст примечания" для объекта.
			/// </summary>
			KmPlate_MarkNoteContents = 0x00000100
		};
		#endregion

		#region Класс с описанием CIM-объекта
		/// <summary>
		/// Коллекция параметров CIM-объекта.
		/// </summary>
		public class Parameters : IDisposable
		{
			/// <summary>
			/// Конструктор коллекции параметров
			/// </summary>
			/// <param name="obj">Владелец коллекции параметров</param>
			internal Parameters(McDbObject obj)
			{
				this.@object = obj;
			}

			/// <summary>
			/// Holds no native resource; the owning object is only referenced, never released.
			/// </summary>
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			internal McDbObject @object;
		}
		#endregion

		internal unsafe IMcDbObject* GetImpObj()
		{
			// Lazy cache of the native interface, the same as McDocument.GetImpObj; cleared by
			// mcs_reset.
			if (this.m_pClass == null)
			{
				using (DbObjectPointer impObj = new DbObjectPointer((IUnknown*)this.GetIntPtr()))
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
			this.m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}

		/// <summary>
		/// Добавляет CIM-объект в активный документ.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddToCurrentDocument()
		{
			return McObjectManager.Add2Document(this);
		}

		/// <summary>
		/// Клонирует CIM-объект. Никакого контекста не происходит.
		/// </summary>
		public virtual object Clone()
		{
			return this.Clone(false);
		}

		/// <summary>
		/// Получить статус объекта (на регенерацию или на обновление).
		/// </summary>
		public uint UpdateStatusInQueue {
			get {
				// Looked up by ID on each read, so the value is never cached.
				return McObjectManager.GetObjStatusInUpdateQueue(this.ID);
			}
		}

		/// <summary>
		/// Получить параметры CIM-объекта.
		/// </summary>
		public McDbObject.Parameters Params {
			get {
				// Builds a new Parameters wrapper on each access; it holds only a reference back
				// to this object.
				return new McDbObject.Parameters(this);
			}
		}

		/// <summary>
		/// Статус поддержки CIM-объектом процесса сериализации или десериализации.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool SupportMcStreamSerialization()
		{
			return true;
		}
	}
}
