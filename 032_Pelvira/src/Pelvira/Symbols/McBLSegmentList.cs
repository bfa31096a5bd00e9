using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Pelvira.Symbols
{
	/// <summary>
	/// Вспомагательный класс для работы с отдельными сегментами главной линии выноски.
	/// </summary>
	public class McBLSegmentList : MarshalByRefObject, IDisposable, IEnumerable
	{
		#region Поля

		/// <summary>
		/// Count, the indexer and the enumerator all work from these segment IDs; an index out of
		/// range throws.
		/// </summary>
		internal List<int> m_SegmentsId;

		/// <summary>
		/// Указатель на объект - выноска.
		/// </summary>
		internal readonly BaseLeaderPointer m_pPtr; 

		/// <summary>
		/// Идентификатор ветки, в случе с вложеным McBLSegmentList. Иначе -1.
		/// </summary>
		internal int ID;

		#endregion

		#region Public properties

		/// <summary>
		/// Свойство:  количество видимых сегментов в линий.
		/// </summary>
		public int Count
		{
			get
			{
				// This reports the number of stored segment IDs.
				return m_SegmentsId.Count;
			}
		}

		#endregion

		#region Методы

		/// <summary>
		/// Метод возвращающий описание ветви главной линии выноски.
		/// </summary>
		/// <param name="index">Индекс ветви.</param>
		/// <returns>Описания ветви главной линии выноски.</returns>
		[System.Runtime.CompilerServices.IndexerName("Segments")]
		public unsafe McBLSegment this[int index]
		{
			get
			{
				// Each access creates a new McBLSegment that the caller owns and should dispose.
				return new McBLSegment(m_pPtr.Pointer, m_SegmentsId[index]);
			}
		}

		/// <summary>
		/// Метод, возвращающий итератор класса.
		/// </summary>
		/// <returns>Итератор.</returns>
		public virtual IEnumerator GetEnumerator()
		{
			return new McBLSegmentListEnum(this);
		}

		/// <summary>
		/// Метод возвращающий описание ветви главной линии выноски.
		/// </summary>
		/// <param name="index">Индекс ветви.</param>
		/// <returns>Описния ветви главной линии выноски.</returns>
		public unsafe McBLSegment Item(int index)
		{
			return new McBLSegment(m_pPtr.Pointer, m_SegmentsId[index]);
		}

		#endregion

		#region Внутренний класс

		/// <summary>
		/// Класс для итерирации коллекции отдельных сегментов линий выноски.
		/// </summary>
		public class McBLSegmentListEnum : IEnumerator
		{
			internal McBLSegmentList m_list;

			internal int position = -1;

			internal McBLSegmentListEnum(McBLSegmentList list)
			{
				m_list = list;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				position++;
				// The position is advanced before the check, so the first MoveNext moves from -1
				// to 0, and it returns false once the position reaches Count.
				return (position < m_list.m_SegmentsId.Count);
			}

			public virtual unsafe object Current
			{
				get
				{
					try
					{
						McBLSegmentList segList = m_list;
						List<int> list = segList.m_SegmentsId;

						// Each read of Current builds a new segment object.
						return new McBLSegment(segList.m_pPtr.Pointer, list[position]);
					}
					catch (System.ArgumentOutOfRangeException)
					{
						// Reading Current before MoveNext or after the end becomes
						// InvalidOperationException, as IEnumerator expects.
						throw new System.InvalidOperationException();
					}
				}
			}

			public virtual void Reset()
			{
				position = -1;
			}
		}

		#endregion

		#region The IDisposable pattern

		private unsafe void ReleasePointer()
		{
			m_pPtr.op_Assign(null);
		}

		/// <summary>
		/// As in McBLSegment, the wrapper is disposed only when disposing is true; otherwise only
		/// the pointer is cleared.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleasePointer();
				}
				finally
				{
					m_pPtr.Dispose();
				}
			}
			else
				ReleasePointer();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
