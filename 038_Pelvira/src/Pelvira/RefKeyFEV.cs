namespace Pelvira
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Ключ-описание подключения вершины, ребра, грани модели к FEV-объекту.
	/// </summary>
	public partial class RefKeyFEV : IDisposable
	{
		/// <summary>
		/// Тип топологии.
		/// </summary>
		public enum Topology { Null, Face, Edge, Vertex, RKV_LOOP, TPLG_LINK, EDGE = Edge, FACE = Face, VERTEX = Vertex, kEdge = Edge, kFace = Face, kVertex = Vertex /* names 012 uses */ };
		/// <summary>
		/// Explicit values: New is 0 and Modify is 0xA0. DoubleRef is 9001, so FEATURE_PROLONG,
		/// FEATURE_UNION, NoAction and none are 9002 to 9005.
		/// </summary>
		public enum FeatureMode { New = 0, Modify = 0xA0, DoubleRef = 9001, FEATURE_PROLONG, FEATURE_UNION, NoAction, none /* names 012 uses */ };

		/// Указатель на структуру McFEVRefKeyData.
		internal unsafe McFEVRefKeyData* m_pRKD;

		/// <summary>
		/// Заглушка
		/// </summary>
		internal static unsafe McFEVRefKeyData* s_pDummyRKD;

		/// <summary>
		/// Builds one 9-byte native McFEVRefKeyData shared by every default key. It is freed if
		/// construction throws. If allocation returns null, s_pDummyRKD stays null.
		/// </summary>
		static unsafe RefKeyFEV()
		{
			McFEVRefKeyData* mem = (McFEVRefKeyData*)NativeMethods.operator_new(9ul);
			McFEVRefKeyData* pData = null;
			bool constructed = false;
			try
			{
				if (mem != null)
					pData = NativeMethods.McFEVRefKeyData_construct(mem);
				constructed = true;
			}
			finally
			{
				if (!constructed)
					NativeMethods.operator_delete(mem, 9ul);
			}
			// isDummy compares against this pointer, so every default key is recognised by
			// identity, not by content.
			s_pDummyRKD = pData;
		}

		/// <summary>
		/// Определить, что параметры ключа установлены в значение по умолчанию
		/// </summary>
		/// <returns>True - параметры ключа установлены в значение "по умолчанию". False - в ключе установлены какиие-нибудь другие значения.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe bool isDummy()
		{ return m_pRKD == s_pDummyRKD; }

		/// <summary>
		/// Установить значение параметров ключа по умолчнию.
		/// </summary>
		internal unsafe void setToDummy()
		{ m_pRKD = s_pDummyRKD; }

		/// <summary>
		/// Стандартный пустой конструктор без параметров.
		/// </summary>
		public unsafe RefKeyFEV()
		{
			// New keys share the dummy rather than allocating, so there is nothing of their own to
			// free.
			m_pRKD = s_pDummyRKD;
		}

		/// <summary>
		/// Деструктор.
		/// </summary>
		~RefKeyFEV()
		{ Dispose(false); }

		/// <summary>
		/// The finalizer and Dispose both clear; clearing again finds the dummy and frees nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			fev_RefKeyFEV_clear();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	/// <summary>
	/// Внутренняя служебная функция
	/// </summary>
	private unsafe void fev_RefKeyFEV_clear() {
		// Only key data of its own, which is neither the dummy nor null, is destructed and freed
		// with the same 9 bytes it was allocated with. The shared dummy is never freed here.
		if (!isDummy())
		{
			McFEVRefKeyData* pData = m_pRKD;
			if (pData != null)
			{
				NativeMethods.McFEVRefKeyData_destruct(pData);
				NativeMethods.operator_delete(pData, 9ul);
			}
		}
		// Pointing back at the dummy after the free keeps a freed pointer from being kept or freed
		// twice.
		setToDummy();
		GC.KeepAlive(this);
	}

				/// <summary>
				/// Пустой ли данный ключ (т.е. характеризует невыделенный топологический примитив).
				/// </summary>
		public unsafe bool IsNull
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// A default key hands the shared dummy to the native check.
				bool ret = (NativeMethods.fev_RefKeyFEV_isNull(m_pRKD));
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Длина вершинной части ключа в байтах. Методы и свойства, обращёнными к вершинам топологического примитива, могут работать корректно, если длина вершинной части больше 5 (больше чем размер FeatureMode + ID топ. примитива.)
		/// </summary>
		public unsafe int Length
		{
			get
			{
				int ret = NativeMethods.fev_RefKeyFEV_length(m_pRKD);
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Тип топологии.
		/// </summary>
		public unsafe RefKeyFEV.Topology TopologyType
		{
			get
			{
				// Converted by numeric value: Null=0, Face=1, Edge=2, Vertex=3, RKV_LOOP=4,
				// TPLG_LINK=5. The aliases reuse these values.
				McModSubentType ret = NativeMethods.fev_RefKeyFEV_topologyType(m_pRKD);
				GC.KeepAlive(this);
				return (RefKeyFEV.Topology)ret;
			}
		}

		/// <summary>
		/// Получить идентификатор грани.
		/// </summary>
		public unsafe int FeatureID
		{
			get
			{
				uint ret = NativeMethods.fev_RefKeyFEV_FeatureID(m_pRKD, 0);
				GC.KeepAlive(this);
				// The uint is reinterpreted as int, so values above int.MaxValue turn negative;
				// 0xFFFFFFFF becomes -1.
				return (int)ret;
			}
		}

		/// <summary>
		/// Получить идентификатор ребра, на которое указывает данный ключ.
		/// </summary>
		public unsafe int ElementID
		{
			get
			{
				uint ret = NativeMethods.fev_RefKeyFEV_ElementID(m_pRKD);
				GC.KeepAlive(this);
				// Same reinterpretation as FeatureID: 0xFFFFFFFF comes back as -1.
				return (int)ret;
			}
		}

		#region - #methods -

		/// <summary>
		/// Функция-мутатор, задающая идентификатор грани, заменяя значение, заданное ранее.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool InitByFeatureID(RefKeyFEV.Topology TopologyType)
		{
			// Uses CurrentFeatureID as the id.
			return InitByFeatureID(TopologyType, CurrentFeatureID);
		}

		/// <summary>
		/// Функция-модификатор, добавляющая id-грани к ранее установленным(ключ на вершину).
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AppendFeatureID(int FeatureID)
		{
			// Appends with FeatureMode.New, which is 0.
			return AppendFeatureID(FeatureID, RefKeyFEV.FeatureMode.New);
		}

		/// <summary>
		/// Слияние двух ключей-вершин, либо ключей-граней.
		/// </summary>
		/// <param name="KeyMergeFrom">ключ, из которого берется "добавка", добавляется к данному ключу</param>
		/// <returns>слаживает ли получившийся в результате "домерживания (или же "добавки") ключ с вершиной (или гранью) данного ключа</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool MergeFrom(RefKeyFEV KeyMergeFrom)
		{
			// Passes 0 as the second argument.
			return MergeFrom(KeyMergeFrom, 0);
		}

		/// <summary>
		/// Отсоединяет последний топологический примитив от ключа.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Split(out RefKeyFEV SplitNewKey)
		{
			// Passes 0 as the second argument.
			return Split(out SplitNewKey, 0);
		}

		/// <summary>
		/// Хэш-код ключа.
		/// </summary>
		public override unsafe int GetHashCode()
		{
			uint ret = NativeMethods.fev_RefKeyFEV_getHash(m_pRKD);
			GC.KeepAlive(this);
			// The uint hash is reinterpreted, so it can be negative.
			return (int)ret;
		}

		/// <summary>
		/// Проверка равенства ключей.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool Equals(object obj)
		{
			RefKeyFEV other = obj as RefKeyFEV;
			// Null or a non-RefKeyFEV gives false; otherwise the native comparison decides, and
			// default keys pass the same dummy pointer.
			if (other == null)
				return false;
			bool ret = NativeMethods.fev_RefKeyFEV_isEqual(m_pRKD, other.m_pRKD);
			GC.KeepAlive(this);
			return ret;
		}
		#endregion
	}
}
