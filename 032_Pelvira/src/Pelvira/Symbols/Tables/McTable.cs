namespace Pelvira.Symbols.Tables
{
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;

    using Pelvira.Geometry;
    using Pelvira.DatabaseServices;

    /// <summary>
    /// Объект МВ "Таблица".
    /// </summary>
    public partial class McTable: McEntity
    {
		// Служебное поле для работы с объектом внутри gcroot
		// Служебное свойство - не использовать!
		// Экземпляр упакованного класса.
		[System.NonSerialized]
		unsafe internal IMcTable2 *m_pClass = null;

		internal unsafe IMcTable2 *GetImpObj()
		{
			// The native pointer is fetched once and cached in m_pClass. The holder is disposed at
			// the end of the using statement, which calls ReleasePointer, but NativePointer has
			// already been copied into the field by then. Later calls reuse the cached value until
			// mcs_reset clears it.
			if (m_pClass == null)
				using (var holder = new ComPointerHolder((IUnknown*)GetIntPtr()))
					m_pClass = holder.NativePointer;
			return m_pClass;
		}

		// Служебный метод - не использовать!
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override unsafe void mcs_reset(bool bCallFromDispose)
		{
			// The cached pointer is cleared before the base reset runs, so the next GetImpObj call
			// fetches a fresh pointer from GetIntPtr instead of returning one left over from
			// before the reset.
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}

		/// <summary>
		/// Индексатор ячейки таблицы. Стиль индексирования - [строка, столбец] начиная с нуля.
		/// Системная информация таблицы так же включена в индексирование.
		/// Данное обращение работает медленно. 
		/// Для быстрого обращения воспользуйтесь методом Cell.
		/// </summary>
		public Cell this[int row, int col] {	get { return row < GetRowCountAbs() && col < GetColCount() ? new Row(this, row).Cells[col] : null; } }
        /// <summary>
        /// Возвращает коллекколекцию колонок.
        /// </summary>
        public ColumnCollection Columns { get { return new ColumnCollection(this); } }
        /// <summary>
        /// Возвращает коллекцию строк.
        /// </summary>
        public RowsCollection Rows { get { return new RowsCollection(this); }  }
        /// <summary>
        /// Shortcat для первичных свойств ячеек.
        /// </summary>
        public DefCell DefaultCell { get { return new DefCell(this); }  }
        /// <summary>
        /// Переключатель по страницам.Работает только с таблицей.
        /// </summary>
        public PagesTable Pages { get { return new PagesTable(this); }  }

        /// <summary>
        /// Short version SetCellGraphics.
        /// </summary>
		public bool SetCellGraphics(int row, int col, System.Collections.Generic.ICollection<Pelvira.Geometry.EntityGeometry> geoms, bool shrink)
		{ return SetCellGraphics(row, col, geoms, shrink, false); }

        /// <summary>
        /// Cообщает о возможности сериализации объекта.
        /// </summary>
        /// <returns>Возвращает true, если поддерживает сериализацию.</returns>
        public override bool SupportMcStreamSerialization()
        { return true; }


		/// <summary>
		/// Структура для задания диапазона ячеек таблицы.
		/// </summary>
		public struct RectRange
		{
			/// <summary>
			/// левый край
			/// </summary>
			public int Left;
			/// <summary>
			/// верхний край
			/// </summary>
			public int Top;
			/// <summary>
			/// правый край
			/// </summary>
			public int Right;
			/// <summary>
			/// нижний край
			/// </summary>
			public int Bottom;

			/// <summary>
			/// Конструктор диапазона ячеек таблицы.
			/// Индексация от начала.
			/// </summary>
			/// <param name="left">левый край</param>
			/// <param name="top">верхний край</param>
			/// <param name="right">правый край</param>
			/// <param name="bottom">нижний край</param>
			public RectRange(int left, int top, int right, int bottom)
			{ Left = left; Top = top; Right = right; Bottom = bottom; }
		}
        //--------------------------------------------------------
        //-----------------------DefCell--------------------------
        //--------------------------------------------------------
        /// <summary>
        /// Данный класс предназначен для работы с глобальными параметрами таблици,
        /// которые действительны для всех ячеек. Класс является shortcat для первичных свойств
        /// ячеек таблици.
        /// </summary>
        public class DefCell:MarshalByRefObject,IDisposable                                                                         
        {
            #region defaults
            /// <summary>
            /// Every property forwards straight to the owning table. No values are cached, so reads
            /// always reflect the current table defaults.
            /// </summary>
            internal DefCell(McTable own){ owner = own;}
            
            ///<summary>
            /// Деструктор.
            ///</summary>
            ~DefCell()
            {
                // The finalizer exists only to call the empty Dispose(bool). This class owns no
                // resources of its own.
                Dispose(false);
            }
            #endregion

            #region private_fields
            private McTable owner;
            #endregion

            #region properties
            /// <summary>
            /// Возвращает или устанавливает горизонтальное выравнивание текста в ячейках.
            /// </summary>
            public HorizTextAlign HorizontalTextAlign
            {
                get{ return owner.GetHorizAlign();}
                set{ owner.SetHorizAlign(value);}
            }
            /// <summary>
            /// Вертикальное выравнивание текста в ячейках.
            /// </summary>
            public VertTextAlign VerticalTextAlign
            {
                get{ return owner.GetVertAlign();}
                set{ owner.SetVertAlign(value);}
            }
            /// <summary>
            /// Выравнивание текста по горизонтали.
            /// </summary>
            public HorizontalFitsEnum HorzFits
            {
                get{ return owner.GetHorzFit();}
                set{ owner.SetHorzFit(value);}
            }

            /// <summary>
            /// Выравнивание текста по вертикали.
            /// </summary>
            public VerticalFitsEnum VertFits
            {
                get{return owner.GetVertFit();} 
                set{ owner.SetVertFit(value);}
            }
            /// <summary>
            /// Cтиль текста таблици.
            /// </summary>
            public string TextStyle
            {
                get{return owner.GetTextStyle();} 
                set{owner.SetTextStyle(value);}
            }

            /// <summary>
            /// Высота букв в ячейках.
            /// </summary>
            public double TextHeight
            {
                get{return owner.GetTextHeight();} 
                set{owner.SetTextHeight(value);}
            }
            /// <summary>
            /// Возвращает или устанавливает сжатие текста в ячейках.
            /// </summary>
            public double TextXScale
            {
                get{return owner.GetTextScale();} 
                set{owner.SetTextScale(value);}
            }
            /// <summary>
            /// Возвращает или устанавливает отступ текста от границ ячейки в ячейках.
            /// </summary>
            public double TextIndent
            {
                get{return owner.GetTextIndent();} 
                set{owner.SetTextIndent(value);} 
            }
            /// <summary>
            /// Возвращает или устанавливает накладывании букв в ячейках.
            /// </summary>
            public int TextWidth
            {
                // The property name differs from the accessors it calls, GetTextWeight and
                // SetTextWeight.
                get{return owner.GetTextWeight();} 
                set{owner.SetTextWeight(value);}
            }
            /// <summary>
            /// Возвращает или устанавливает текста цвет в ячейках.
            /// </summary>
            public Color TextColor
            {
                get{return owner.GetTextColor();} 
                set{ owner.SetTextColor(value);}
            }
            #endregion
        
            #region IDisposable Members

            /// <summary>
            /// Nothing to release. The owner table is not disposed by this wrapper.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
            }

            /// <summary>
            /// Implementation of <see cref="System.IDisposable.Dispose"/> method
            /// </summary>
            /// <seealso cref="IDisposable"/>
            public void Dispose()
            {
                Dispose(true);
                // Suppressing finalization avoids a second, redundant Dispose(false) call from the
                // finalizer.
                GC.SuppressFinalize(this);
            }
            #endregion
        
        }
        #region row_class

        //--------------------------------------------------------
        //-----------------------Row--------------------------
        //--------------------------------------------------------

		/// <summary>
		/// Описывает объект Коллекция, состоящий из одной строки таблицы.
		/// Данный класс предназначен для обращения к ячейкам строки и представляется
		/// в виде массива ячеек. Для получения индексатора необходимо вызвать
		/// свойство Cells.
		/// </summary>
		public class Row: MarshalByRefObject,IDisposable
        {
            #region defaults
            /// <summary>
            /// The index is fixed at construction. After rows are moved, inserted or deleted above
            /// it, this Row refers to whichever row now sits at rowIndex.
            /// </summary>
            internal Row (McTable ownT, int rInd){ownerTable = ownT; rowIndex = rInd; cells = new CellsCollection(ownT, rInd, true);}
            
            ///<summary>
            /// Деструктор.
            ///</summary>
            ~Row()
            {
                Dispose(false);
            }
            #endregion

            #region field
            internal CellsCollection cells;
            internal int rowIndex;
            internal McTable ownerTable;
            #endregion
        
            #region properties
            /// <summary>
            /// Возвращает индекс строки.
            /// </summary>
            public int RowIndex { get { return rowIndex; } }

			/// <summary>
			/// Возвращает/устанавливает высоту данной строки.
			/// </summary>
			public double Height
			{
				// Height reads and writes go to the table using the stored index, so they apply to
				// whatever row currently has that index.
				get { return ownerTable.GetRowHeight(rowIndex); }
				set { ownerTable.SetRowHeight(rowIndex, value); }
			}

			/// <summary>
			/// Возвращает тип объекта коллекция.
			/// Для свойства анализируется индекс высоты rowIndex.
			/// </summary>
			public SectionTypeEnum SectionType { get { return ownerTable.GetSectionType(rowIndex); } }
			/// <summary>
			/// Возвращает позицию коллекция.
			/// </summary>
			public int[] SectionPosition { get { return ownerTable.GetSectionPos(rowIndex); } }

            /// <summary>
            /// Возвращает идентификационный номер объекта коллекция.
            /// </summary>
            public McObjectId RowObject { get { return ownerTable.GetRowObject(rowIndex); } }

			/// <summary>
			/// Делает секцию, к которой относится строка, статической.
			/// </summary>
			public bool MakeReportSectionStatic()
			{ return ownerTable.MakeReportSectionStatic(rowIndex); }

            /// <summary>
            /// Возвращает видимость строки. Для свойства анализируется
            /// индекс высоты rowIndex.
            /// </summary>
			public bool Hidden { get { return ownerTable.GetRowHiddenAbs(rowIndex); } }
            /// <summary>
            /// Свойство строки которое возвращает номер страници на котром эта строка лежит.
            /// </summary>
            public int NumberPage { get { return ownerTable.GetPageOfRow(rowIndex); } }
            /// <summary>
            /// Устанавливает разрыв таблици начиная с выбраной строки.
            /// </summary>
            /// <returns>Если успешно устанвлено разделение таблици, то возвращает 
            /// true иначе false.</returns>
			public bool SetPageBreak()
			{ return ownerTable.SetPageBreak(rowIndex); }
            /// <summary>
            /// Отменяет разделение таблици с данной строки.
            /// </summary>
            /// <returns>Если разделение успешно удалено , то возвращает true иначе false.</returns>
			public bool DelPageBreak()
			{ return ownerTable.DelPageBreak(rowIndex); }
            /// <summary>
            /// Возвращает индексатор ячеек строки.
            /// </summary>
			public CellsCollection Cells { get { return cells; } }
            #endregion
            #region IDisposable Members

            /// <summary>
            /// Empty. Disposing a Row neither disposes its cells collection nor the table.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
            }

            /// <summary>
            /// Implementation of <see cref="System.IDisposable.Dispose"/> method
            /// </summary>
            /// <seealso cref="IDisposable"/>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }
        //--------------------------------------------------------
        //--------------------CellsCollection---------------------
        //--------------------------------------------------------
		/// <summary>
		/// Если m_bIsRowCollection=true, то m_currentIndex это индекс строки.
		/// </summary>
		public class CellsCollection: MarshalByRefObject,IDisposable, IEnumerable<Cell>
        {
            #region defaults
            ///<summary>
            /// Деструктор.
            ///</summary>
            ~CellsCollection()
            {
                Dispose(false);
            }
            /// <summary>
            /// The collection stores only the table and an index, not cells. Every access creates
            /// new Cell objects, so cells obtained earlier may refer to a different position after
            /// rows or columns are moved, inserted or deleted.
            /// </summary>
            internal CellsCollection(McTable ownerT, int rowOwn, bool bIsRowCollection) { m_table = ownerT; m_currentIndex = rowOwn; m_bIsRowCollection = bIsRowCollection; }
            #endregion

            #region code
            internal class CellsEnumerator: IEnumerator<Cell>
            {
                internal CellsCollection m_Collectoin;
                internal int position;
                public CellsEnumerator (CellsCollection collectoin) { m_Collectoin = collectoin; position = -1;}
                ///<summary>
                /// Деструктор.
                ///</summary>
                ~CellsEnumerator()
                {
                    Dispose(false);
                }
                public virtual bool MoveNext()
                {
                    position++;

					CellsCollection current = m_Collectoin;
					if (current.m_bIsRowCollection)
					{
						// The bound is re-read from the table on every step, so inserting or
						// deleting columns during enumeration changes where the loop stops. No
						// version check is made.
						return position < current.m_table.GetColCount();
					}

                    // Column collections iterate over the absolute row count, which includes
                    // system rows. This matches the count used by the table indexer.
                    return position < current.m_table.GetRowCountAbs();

                }
                public virtual void Reset() { position = -1; }

				object IEnumerator.Current
				{
					get
					{
						CellsCollection current = m_Collectoin;
						if (current.m_bIsRowCollection)
						{
							// In a row collection, position is the column and m_currentIndex is
							// the row. Cell takes (column, row) here, the same order used by the
							// indexer, First and Last.
							Cell toReturn = new Cell(position, current.m_currentIndex, current.m_table);
							// Keeps the enumerator reachable until the Cell has been built from
							// its fields, because the class has a finalizer.
							GC.KeepAlive(this);
							return toReturn;
						}
						else
						{
							// In a column collection, m_currentIndex is the column and position
							// walks the rows. The arguments keep the (column, row) order.
							Cell toReturn = new Cell(current.m_currentIndex, position, current.m_table);
							GC.KeepAlive(this);
							return toReturn;
						}
					}
				}
				public virtual  Cell Current
				{
					get
					{
						CellsCollection current = m_Collectoin;
						if (current.m_bIsRowCollection)
						{
							Cell toReturn = new Cell(position, current.m_currentIndex, current.m_table);
							GC.KeepAlive(this);
							return toReturn;
						}
						else
						{
							Cell toReturn = new Cell(current.m_currentIndex, position, current.m_table);
							GC.KeepAlive(this);
							return toReturn;
						}
					}
				}
				#region IDisposable Members

				protected virtual void Dispose(bool disposing)
				{                                                     
				}

				/// <summary>
				/// Implementation of <see cref="System.IDisposable.Dispose"/> method
				/// </summary>
				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
				}
				#endregion
			}
            #endregion

            #region field
            internal McTable m_table;
            internal int m_currentIndex;
            internal bool m_bIsRowCollection;
            #endregion
        
            #region indexator
            /// <summary>
            /// Возвращает ячейку по указанному индексу (начиная с нуля).
            /// </summary>
            public Cell this[int index]
            {
                get
                {
					// The same flag that selects the bound also selects the argument order. A row
					// collection bounds by column count, a column collection by row count. An
					// index at or above the bound returns null instead of throwing.
					if (m_bIsRowCollection)
					{
						if (index < m_table.GetColCount())
						{
							Cell toReturn = new Cell(index, m_currentIndex, m_table);
							// KeepAlive is placed on every return path so this collection, which
							// has a finalizer, stays reachable until the native-backed count and
							// Cell constructor calls finish.
							GC.KeepAlive(this);
							return toReturn;
						}
						else
						{
							GC.KeepAlive(this);
							return null;
						}
					}
					else
					{
						if (index < m_table.GetRowCountAbs())
						{
							Cell toReturn = new Cell(m_currentIndex, index, m_table);
							GC.KeepAlive(this);
							return toReturn;
						}
						else
						{
							GC.KeepAlive(this);
							return null;
						}
					}
				}
            }
            #endregion
			
			#region iterators
			public virtual IEnumerator<Cell> GetEnumerator()
			{
				return new CellsEnumerator(this);
			}

			public virtual IEnumerator GetEnumerator2()
			{
				return new CellsEnumerator(this);
			}
        
			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator2();
			}
			#endregion
            #region properties

            /// <summary>
			/// Возвращает количество объектов в коллекции.
            /// </summary>
			public int Count
			{
				get
				{
					// The count is read live from the table on each access and is not cached, so
					// it reflects structural changes made through any other wrapper.
					if (m_bIsRowCollection)
						return m_table.GetColCount(); 
					else 
						return m_table.GetRowCountAbs();
				}
			}	
            /// <summary>
            /// Возвращает последнюю ячейку в коллекции.
            /// </summary>
            /// <returns>Возвращает последнюю ячейку в коллекции.</returns>
			public Cell Last()
			{
				if (m_bIsRowCollection)
				{
					if (m_table.GetColCount() > 0)
					{
						// For a row collection, the last cell is in column GetColCount()-1 of this
						// row. An empty table gives null, not a cell at index -1.
						Cell toReturn = new Cell(m_table.GetColCount()-1, m_currentIndex, m_table);
						GC.KeepAlive(this);
						return toReturn;
					}
					else
					{
						GC.KeepAlive(this);
						return null;
					}
				}
				else
				{
					if (m_table.GetRowCountAbs() > 0)
					{
						// For a column collection, the last cell is in the last absolute row,
						// including system rows, of this column.
						Cell toReturn = new Cell(m_currentIndex, m_table.GetRowCountAbs()-1, m_table);
						GC.KeepAlive(this);
						return toReturn;
					}
					else
					{
						GC.KeepAlive(this);
						return null;
					}
				}
			}        

            /// <summary>
            /// Возвращает первую ячейку в коллекции.
            /// </summary>
            /// <returns>Возвращает первую ячейку в коллекции.</returns>
			public Cell First()
			{
				if (m_bIsRowCollection)
				{
					if (m_table.GetColCount() > 0)
					{
						Cell toReturn = new Cell(0, m_currentIndex, m_table);
						GC.KeepAlive(this);
						return toReturn;
					}
					else
					{
						GC.KeepAlive(this);
						return null;
					}
				}
				else
				{
					if (m_table.GetRowCountAbs() > 0)
					{
						Cell toReturn = new Cell(m_currentIndex, 0, m_table);
						GC.KeepAlive(this);
						return toReturn;
					}
					else
					{
						GC.KeepAlive(this);
						return null;
					}
				}
			}
            #endregion
        
            #region IDisposable Members

            protected virtual void Dispose(bool disposing)
            {
            }

            /// <summary>
            /// Implementation of <see cref="System.IDisposable.Dispose"/> method
            /// </summary>
            /// <seealso cref="IDisposable"/>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }
        #endregion

        #region column_class

        //--------------------------------------------------------
        //-----------------------Column---------------------------
        //--------------------------------------------------------

		/// <summary>
		/// Описывает объект Коллекция, состоящий из одного столбца таблицы.
		/// Данный класс предназначен для обращения к ячейкам столбца и представляется
		/// в виде массива ячеек. Для получения индексатора необходимо вызвать
		/// свойство Cells.
		/// </summary>
		public class Column: MarshalByRefObject,IDisposable
        {
            #region defaults
            /// <summary>
            /// The column index is fixed at construction. The cells collection is built in column
            /// mode (false), so its enumerator walks rows.
            /// </summary>
            internal Column (McTable ownT, int colInd) { ownerTable = ownT; colIndex = colInd; cells = new CellsCollection(ownT, colInd, false); }
            
            ///<summary>
            /// Деструктор.
            ///</summary>
            ~Column()
            {
                Dispose(false);
            }
            #endregion

            #region field
            internal CellsCollection cells;
            internal int colIndex;
            internal McTable ownerTable;
            #endregion
        
            #region properties
            /// <summary>
            /// Возвращает или устанавливает ширину объекта.
            /// </summary>
            public double Width
			{
				get { return ownerTable.GetColumnWidth(colIndex); }
				set { ownerTable.SetColumnWidth(colIndex, value); }
			}

			/// <summary>
			/// Возвращает индекс столбца.
			/// </summary>
            public int ColumnIndex { get { return colIndex; } }

            /// <summary>
            /// Возвращает достаточную ширину для данного столбца.
            /// Вычисление производится со всеми ячейками принадлежащих столбцу.
            /// </summary>
			public double GetSufficientColWidth()
			{ return ownerTable.GetSufficientColWidth(colIndex); }

			/// <summary>
			/// Возвращает или устанавливает видимость столбца.
			/// </summary>
			public bool Hidden
			{
				get { return ownerTable.GetColHidden(colIndex); }
				set { ownerTable.SetColHidden(colIndex, value); }
			}

            /// <summary>
            /// Возвращает индексатор ячеек столбца.
            /// </summary>
			public CellsCollection Cells { get { return cells; } }
            #endregion

            #region IDisposable Members

            protected virtual void Dispose(bool disposing)
            {
            }

            /// <summary>
            /// Implementation of <see cref="System.IDisposable.Dispose"/> method
            /// </summary>
            /// <seealso cref="IDisposable"/>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }

        //--------------------------------------------------------
        //--------------------ColumnCollection--------------------
        //--------------------------------------------------------
		/// <summary>
		/// Описывает объект Коллекция, состоящий из столбцов таблицы.
		/// Данный класс предназначен для обращения к столбцам и представляется
		/// в виде массива столбцов. Для получения индексатора необходимо вызвать
		/// свойство Columns.
		/// </summary>
		public class ColumnCollection: MarshalByRefObject,IDisposable, IEnumerable<Column>
        {
            #region defaults
            internal McTable owner;
            internal ColumnCollection(McTable _owner){owner = _owner;}
            
            ///<summary>
            /// Деструктор.
            ///</summary>
            ~ColumnCollection()
            {
                Dispose(false);
            }
            #endregion

            #region classcode
            internal class ColumnEnumertor: IEnumerator<Column>
            {
                internal McTable owner;
                internal int position;
                public ColumnEnumertor(McTable inOwner){owner = inOwner; position = -1;}
                ///<summary>
                /// Деструктор.
                ///</summary>
                ~ColumnEnumertor()
                {
                    Dispose(false);
                }
                
                public virtual bool MoveNext() 
				{ 
					position++; 
					// The bound is re-read from the table on every step, not fixed when
					// enumeration starts.
					return position < owner.GetColCount(); 
				}

                public virtual void Reset(){position = -1;}

                /// <summary>
                /// Each read of Current builds a new Column, so two reads at the same position give
                /// different wrapper objects for the same index.
                /// </summary>
                public virtual Column Current { get { return new Column(owner, position); } }
				object IEnumerator.Current { get { return new Column(owner, position); } }
                #region IDisposable Members

                protected virtual void Dispose(bool disposing)
                {
                }

                /// <summary>
                /// Implementation of <see cref="System.IDisposable.Dispose"/> method
                /// </summary>
                /// <seealso cref="IDisposable"/>
                public void Dispose()
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                }
                #endregion
            }
            #endregion

            #region indexator
            /// <summary>
            /// Возвращает объект Column по указанному индексу (начиная с нуля). 
            /// Модификация дочерних объектов оказывает мгновенное действие на родительский объект.
            /// </summary>
            public Column this[int index]
            {
 				get
				{
					// Only the upper bound is checked. An index at or above the column count
					// returns null.
					if (index < owner.GetColCount())
						return new Column(owner, index);
					return null;
				}               
            }
            #endregion

            #region methods
            /// <summary>
            /// Перемещает выбранную группу столбцов в количестве count, начиная с
            /// столбца col_from, в столбец с номером col_to.
            /// Индексация начинается с отсчета от нуля.
            /// </summary>
            /// <returns>Если операция успешна, то возвращает true.</returns>
			public bool MoveRange(int col_from, int col_to, int count)
			{ return owner.MoveCol(col_from, col_to, count); }            
            /// <summary>
            /// Перемещает столбец col_from, в столбец с номером col_to.
            /// Индексация начинается с отсчета от нуля. 
            /// </summary>
            /// <returns>Если операция успешна, то возвращает true.</returns>
			public bool Move(int col_from, int col_to)
			{ return owner.MoveCol(col_from, col_to, 1); }
            /// <summary>
            /// Удаляет группу столбцов количеством count, начиная с col_from. 
            /// Столбоц и сохраняемая информация удаляется навсегда.
            /// </summary>
            /// <returns>Возвращает true, если все удачно.</returns>
			public bool DeleteRange(int col_from, int count)
			{ return owner.DeleteCol(col_from, count); }
            /// <summary>
            /// Удаляет столбец с номером col_from. 
            /// Столбоц и сохраняемая информация удаляется навсегда.
            /// </summary>
            /// <returns>Возвращает true, если все удачно.</returns>
			public bool Delete(int col_from)
			{ return owner.DeleteCol(col_from, 1); }
            /// <summary>
            /// Добавляет пустой столбец в конец таблицы.
            /// </summary>
            /// <returns>Если все успешно, то возвращает true.</returns>
			public bool Add()
			{ return owner.InsertCol(-1, 1);}
            /// <summary>
            /// Вставляет в таблицу группу столбцов в количестве count, 
            /// начиная с столбца col_to.
            /// </summary>
            /// <returns>Если все успешно, то возвращает true.</returns>
			public bool AddRange(int col_to, int count)
			{ return owner.InsertCol(col_to, count);}
            /// <summary>
            /// Копирует группу столбцов в количестве count cо столбца 
            /// col_source в столбец с номером col_to. Если параметр WithContent равен false то
            /// копирование будет происходить без содержимого. Если же равен true, то копию 
            /// произойдет с содержием. 
            /// </summary>
            /// <returns>Если все успешно, то возвращает true.</returns>
			public bool CopyRange(int col_source, int col_to, int count, bool WithContent)
			{return owner.CopyCol(col_source, col_to, count, WithContent); }
             /// <summary>
            /// Копирует столбец содержимым с номером col_source в конец таблицы. 
            /// Индексация начинается с отсчета от нуля.
            /// </summary>
            /// <returns>Если все успешно, то возвращает true.</returns>
			public bool Copy(int col_source)
			{return owner.CopyCol(col_source, -1, 1, true); }
            #endregion

            #region properties
            /// <summary>
			/// Возвращает количество объектов в коллекции.
            /// </summary>
			public int Count { get { return owner.GetColCount(); } }

            /// <summary>
            /// Возвращает последний столец в коллекции.
            /// </summary>
            /// <returns>Возвращает последний столец в коллекции.</returns>
			public Column Last() 
			{
				// Count is read twice from the table. If the table changes between the reads, the
				// index used may not match the count that was tested.
				if ( Count > 0 )
					return new Column(owner, Count - 1);
				return null;
			}

            /// <summary>
            /// Возвращает первый столец в коллекции.
            /// </summary>
            /// <returns>Возвращает первый столец в коллекции.</returns>
			public Column First() 
			{
				if ( Count > 0 )
					return new Column(owner, 0);
				return null;
			}	
            #endregion

			#region iterators
			public virtual IEnumerator<Column> GetEnumerator()
			{
				return new ColumnEnumertor(owner);
			}

			public virtual IEnumerator GetEnumerator2()
			{
				return new ColumnEnumertor(owner);
			}
        
			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			#endregion
        
            #region IDisposable Members

            protected virtual void Dispose(bool disposing)
            {
            }

            /// <summary>
            /// Implementation of <see cref="System.IDisposable.Dispose"/> method
            /// </summary>
            /// <seealso cref="IDisposable"/>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }
        #endregion

        #region rows_class

        //--------------------------------------------------------
        //-----------------------Rows-----------------------------
        //--------------------------------------------------------
		/// <summary>
		/// Описывает объект Коллекция, состоящий из строк таблицы.
		/// Данный класс предназначен для обращения к объектам таблицы и представляется
		/// в виде массива объектов. Для получения индексатора необходимо вызвать
		/// свойство Rows.
		/// </summary>
		public class RowsCollection: MarshalByRefObject,IDisposable, IEnumerable<Row>
        {
            #region defaults
            internal McTable owner;
            internal RowsCollection(McTable _owner){owner = _owner;}
            
            ///<summary>
            /// Деструктор.
            ///</summary>
            ~RowsCollection()
            {
                Dispose(false);
            }
            #endregion
            #region code

            internal class RowsEnumerator: IEnumerator<Row>
            {
                internal McTable owner;
                internal int position;
                public RowsEnumerator(McTable inOwner){owner = inOwner; position = -1;}
                ///<summary>
                /// Деструктор.
                ///</summary>
                ~RowsEnumerator()
                {
                    Dispose(false);
                }
                public virtual bool MoveNext() 
				{ 
					position++; 
					// Enumeration covers all absolute rows, system rows included, and the bound is
					// re-read on every step.
					return position < owner.GetRowCountAbs(); 
				}
				public virtual void Reset(){position = -1;}

				object IEnumerator.Current
				{
					get
					{ 
						// A new Row, along with its own CellsCollection, is created on every
						// Current read.
						return new Row(owner, position);
					}
				}
				public virtual Row Current 
				{ 
					get
					{ 
						return new Row(owner, position);
					}
				}

                #region IDisposable Members

                protected virtual void Dispose(bool disposing)
                {
                }

                /// <summary>
                /// Implementation of <see cref="System.IDisposable.Dispose"/> method
                /// </summary>
                public void Dispose()
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                }
                #endregion
            }
            #endregion

            #region indexator
            /// <summary>
            /// Возвращает объект по указанному индексу (начиная с нуля). 
            /// Модификация дочерних объектов оказывает мгновенное действие на родительский объект.
            /// </summary>
            public Row this[int index]
            {
 				get
				{
					// Uses the absolute row count, so system rows are included in the index range.
					if (index < owner.GetRowCountAbs())
						return new Row(owner, index);
					return null;
				}               
            }
            #endregion

            #region methods
            /// <summary>
            /// Перемещает выбранную группу строк в количестве count, начиная с
            /// строки row_from, в строку с номером row_to.
            /// Индексация начинается с отсчета от нуля.
            /// </summary>
            /// <returns>Истину, если все удачно.</returns>
			public bool MoveRange(int row_from, int row_to, int count)
			{ return owner.MoveRow(row_from, row_to, count); }       
            /// <summary>
            /// Перемещает строку с номером row_from, в строку с номером row_to.
            /// Индексация начинается с отсчета от нуля.
            /// </summary>
            /// <returns>Истину, если все удачно.</returns>
			public bool Move(int row_from, int row_to)
			{ return owner.MoveRow(row_from, row_to, 1); }
            /// <summary>
            /// Удаляет группу строкy в количестве count, начиная с row_from. 
            /// Строка и сохраняемая информация удаляется навсегда.
            /// </summary>
            /// <returns>Истину, если все удачно.</returns>
			public bool DeleteRange(int row_from, int count)
			{ return owner.DeleteRow(row_from, count); }
            /// <summary>
            /// Удаляет строку с номером row_from. 
            /// Строка и сохраняемая информация удаляется навсегда.
            /// </summary>
            /// <returns>Истину, если все удачно.</returns>
			public bool Delete(int row_from)
			{ return owner.DeleteRow(row_from, 1); }
            /// <summary>
            /// Вставляет в таблицу группу строк в количестве count, 
            /// начиная со строки row_to.
            /// </summary>
            /// <returns>Истину, если все удачно.</returns>
			public bool AddRange(int row_to, int count)
			{ return owner.InsertRow(row_to, count); }
            /// <summary>
            /// Добавляет пустую строку в конец таблицы.
            /// </summary>
            /// <returns>Истину, если все удачно.</returns>
			public bool Add()
			{ return owner.InsertRow(-1, 1);}
            /// <summary>
            /// Копирует строку с содержанием или без с номером sourceRowIndex в конец таблицы. 
            /// Если параметр WithContent равен false то
            /// копирование будет происходить без содержимого. Если же равен true, то копию 
            /// произойдет с содержием. 
            /// Индексация начинается с отсчета от нуля.
            /// </summary>
            /// <returns>Истину, если все удачно.</returns>
			public bool Copy(int sourceRowIndex, bool withContent)
			{return owner.CopyRow(sourceRowIndex, -1, 1, withContent); }
            /// <summary>
            /// Копирует строку с содержанием в конец таблицы. 
            /// Индексация начинается с отсчета от нуля.
            /// </summary>
            /// <returns>Истину, если все удачно.</returns>
			public bool Copy(int sourceRowIndex)
			{return owner.CopyRow(sourceRowIndex, -1, 1, true); }
            /// <summary>
            /// Копирует группу строк в количестве count cо строки 
            /// row_source в строку с номером row_to. Если параметр WithContent равен false то
            /// копирование будет происходить без содержимого. Если же равен true, то копию 
            /// произойдет с содержием. Индексация начинается с отсчета от нуля.
            /// </summary>
            /// <returns>Истину, если все удачно.</returns>
			public bool CopyRange(int sourceRowIndex, int destinationRowIndex, int count, bool withContent)
			{ return owner.CopyRow(sourceRowIndex, destinationRowIndex, count, withContent); }
            /// <summary>
            /// Размножает строку row_source в количестве count копий, начиная со строки 
            /// с номером row_to. Если row_to меньше нуля, то копии добавляются в конец таблицы.
            /// Если параметр WithContent равен false то
            /// копирование будет происходить без содержимого. Если же равен true, то копию 
            /// произойдет с содержием. Индексация начинается с отсчета от нуля.
            /// </summary>
			public void DuplicateRow(int row_source, int row_to, int count, bool WithContent)
			{
				// Copies are made by doubling. After the first single-row copy, each pass copies
				// the whole block of copies made so far, so count copies take about log2(count) +
				// 1 calls to CopyRow. For example, with count=5 and row_to=10: pass 1 copies 1 row
				// to 10, pass 2 copies 1 row to 11, pass 3 copies rows 10-11 to 12, and pass 4
				// copies 1 row to 14, giving 5 copies in 4 calls.
				int sched = 0;
				int numberRow = row_source;
				int startNumberRow = row_to;
				// A negative row_to appends. Count is read once here, before any copy, so the
				// destination stays fixed while the table grows.
				if( row_to < 0 ) startNumberRow = Count;
				int oldCount = 1;
				// The loop does nothing when count is zero or negative. The bool result of each
				// CopyRow is discarded, so a failed copy does not stop the loop and is not
				// reported.
				while(sched<count)
				{
					owner.CopyRow(numberRow,startNumberRow,oldCount,WithContent);
					// Only on the first pass (sched == 0) does the source move to the first copy
					// at startNumberRow. Every later pass copies from that contiguous run of
					// copies, not from row_source.
					numberRow = (sched) != 0 ? numberRow : startNumberRow;
					startNumberRow += oldCount;
					sched += oldCount;
					// The next block is at most the number of rows already copied (sched) and
					// never more than what is still needed (count - sched). This keeps the total
					// at exactly count.
					oldCount = ((count - sched) >= sched) ? sched : count - sched;
				}
			}
            /// <summary>
            /// Вставляет объект коллекция в таблицу указанного размера.
            /// </summary>
            /// <param name="stp">Тип объекта коллекция.</param>
            /// <param name="rowIndex">Номер строки.</param>
            /// <returns>Истину, если все удачно.</returns>
			public bool InsertSection(SectionTypeEnum stp, int rowIndex)
			{ return owner.AddSection(rowIndex, stp, 1); }
            /// <summary>
            /// Вставляет объект коллекция в таблицу указанного вида.
            /// </summary>
            /// <param name="stp">Тип объекта коллекция.</param>
            /// <param name="rowIndex">Номер строки.</param>
            /// <param name="count">Количество.</param>
            /// <returns>Истину, если все удачно.</returns>
			public bool InsertSection(SectionTypeEnum stp, int rowIndex, int count)
			{ return owner.AddSection(rowIndex, stp, count); }


            #endregion

            #region properties
            /// <summary>
			/// Возвращает количество объектов в коллекции.
            /// </summary>
			public int Count	{ get { return owner.GetRowCountAbs(); } }

            /// <summary>
            /// Возвращает последний строк в коллекции.
            /// </summary>
            /// <returns>Возвращает последний строк в коллекции.</returns>
			public Row Last() 
			{
				if ( Count > 0 )
					return new Row(owner, Count - 1);
				return null;
			}

            /// <summary>
            /// Возвращает первый строк в коллекции.
            /// </summary>
            /// <returns>Возвращает первый строк в коллекции.</returns>
			public Row First() 
			{
				if ( Count > 0 )
					return new Row(owner, 0);
				return null;
			}	
            /// <summary>
            /// Возращает сверху вниз ли располагаются объекты коллекция.
            /// </summary>
			public bool UpToDown { get{return owner.UpToDown();} set{owner.UpToDown(value);} }
            /// <summary>
            /// Вызывает специальную процедуру для обновления системной строки и выполняет ее.
            /// </summary>
			public bool UpdateSystemRow(){return owner.UpdateSystemRow();}
            #endregion
			#region iterators
			public virtual IEnumerator<Row> GetEnumerator()
			{
				return new RowsEnumerator(owner);
			}

			public virtual IEnumerator GetEnumerator2()
			{
				return new RowsEnumerator(owner);
			}
        
			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator2();
			}
			#endregion
			#region IDisposable Members

            protected virtual void Dispose(bool disposing)
            {
            }

            /// <summary>
            /// Implementation of <see cref="System.IDisposable.Dispose"/> method
            /// </summary>
            /// <seealso cref="IDisposable"/>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }
        #endregion

        #region pages_table
        //--------------------------------------------------------
        //--------------------Pages Table---------------------------
        //--------------------------------------------------------
		/// <summary>
		/// Описывает объект для работы с страницами таблицы.
		/// </summary>
		public class PagesTable 
		{
			internal McTable owner;
			/// <summary>
			/// Unlike the other nested wrappers, this constructor is public and the class does not
			/// implement IDisposable.
			/// </summary>
			public PagesTable(McTable own) 
			{
				owner = own;
			}

			/// <summary>
			/// Возвращает страничный режим таблицы.
			/// </summary>
			public PageModeEnum Mode { get { return owner.GetPageMode(); } }
		
			/// <summary>
			/// Возвращает координаты начала отсчета (левого нижнего угла) указанной страницы 
			/// таблицы.
			/// </summary>
			public Point3d GetOriginPage(int numberPage) { return owner.GetPageOrigin(numberPage); }

			/// <summary>
			/// Устанавливает координаты начала отсчета (левого нижнего угла) указанной страницы 
			/// таблицы.
			/// </summary>
			public bool SetOriginPage(int numberPage, Point3d point) { return owner.SetPageOrigin(numberPage, point); }

			/// <summary>
			/// Своойство количества страниц таблицы.
			/// </summary>
			public int Count { get { return owner.GetPageCount(); } }
		
			/// <summary>
			/// Возвращает или устанавливает длину страниц в страничном режиме.
			/// </summary>
			public int Length { 
				// The getter reads live from the table and is not stored here.
				get { return owner.GetPageLength(); } 
				set { owner.SetPageLength(value); }
			}
		
			/// <summary>
			/// Возвращает или устанавливает высоту страниц в страничном режиме.
			/// </summary>
			public double Height { 
				get { return owner.GetPageHeight(); } 
				// This setter and SetPageHeight call the same table method. The setter discards
				// the bool result, while SetPageHeight returns it.
				set { owner.SetPageHeight(value); }
			}
		
			/// <summary>
			/// Возвращает рамку страницы.
			/// </summary>
			public McFormat GetFrame(int page) { return owner.GetPageFrame(page); }
		
			/// <summary>
			/// Переводит таблицу в одностраничный режим.
			/// </summary>
			public bool SetPageSingle() { return owner.SetPageSingle(); }
		
			/// <summary>
			/// Возвращает габариты указанной страницы.
			/// </summary>
			public BoundBlock GetPageBounds(int page) { return owner.GetPageBounds(page); }
		
			/// <summary>
			/// Устанавливает разрыв страницы по строке.
			/// </summary>
			public bool SetPageBreak(int row) { return owner.SetPageBreak(row); }
		
			/// <summary>
			/// Удаляет разрыв страницы по строке.
			/// </summary>
			public bool DelPageBreak(int row) { return owner.DelPageBreak(row); }
		
			/// <summary>
			/// Устанавливает максимальную высоту страниц таблици.
			/// </summary>
			public bool SetPageHeight(double maxHeight) { return owner.SetPageHeight(maxHeight); }
	    }
		#endregion
    }
}
