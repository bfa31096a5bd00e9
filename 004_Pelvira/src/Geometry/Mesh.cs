/*
 * Wraps a native grid mesh reached through the m_pUmObj pointer and presents it as managed views
 * of vertices, edges and faces. Every constructor except the one that takes an explicit
 * GeEntityDelFlag passes kOwnIt to the base and builds its own native object through Module1. The
 * nested Vertex, Edge and Face classes, and the row and collection classes over them, store only
 * the owning Mesh plus indices. Every property read or write therefore goes straight to the native
 * data at that moment, and counts are re-derived from NumRows and NumCols on each call. A grid of
 * R rows and C columns yields R*C vertices, R*(C-1) horizontal edges, C*(R-1) vertical edges and
 * (R-1)*(C-1) faces. Nearly every member ends with GC.KeepAlive(this), so the wrapper stays
 * reachable until the native call using its pointer has returned.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Pelvira.Geometry
{
	/// <summary>
	/// The Vertices, Edges and Faces properties hand out fresh view objects that all read through
	/// the same m_pUmObj. Serialization goes through McStream via write and read.
	/// </summary>
	[Serializable]
	public class Mesh : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		/// <summary>
		/// Selects how HideShellInternalEdges treats a shell's internal edges. The members carry
		/// the implicit values 0, 1 and 2, and those values are what reach native code.
		/// </summary>
		public enum ShellInternalEdgesHideMethod
		{
			HideEdgesNone,
			HideEdgesByCounting,
			HideEdgesByNormals
		}

		/// <summary>
		/// Lightweight view of one grid vertex that keeps only the Mesh and the (row, col) pair, so
		/// two Vertex objects with the same indices see the same data. Indices are checked only by
		/// the indexers that create a Vertex and are never revalidated against a later NumRows or
		/// NumCols.
		/// </summary>
		public class Vertex : IDisposable
		{
			internal Mesh owner;
			internal int currRow;
			internal int currCol;

			internal Vertex(Mesh own, int row, int col)
			{
				owner = own;
				currRow = row;
				currCol = col;
			}

			/// <summary>
			/// Vertex exposes no setter for the position, so coordinates can only be read through
			/// this view; the value comes from Module1.fog for this row and column.
			/// </summary>
			public unsafe Point3d Coordinate
			{
				get
				{
					Point3d result = new Point3d(Module1.fog((mcsMesh*)owner.m_pUmObj, currRow, currCol));
					// Keeps this Vertex, and through its owner field the Mesh, reachable until the
					// native read has returned, so the garbage collector cannot treat the Mesh as
					// unreachable while its raw pointer is in use.
					GC.KeepAlive(this);
					return result;
				}
			}

			public unsafe Vector3d Normal
			{
				get
				{
					Vector3d result = new Vector3d(Module1.fof((mcsMesh*)owner.m_pUmObj, currRow, currCol));
					GC.KeepAlive(this);
					return result;
				}
			}

			/// <summary>
			/// The native colour slot is read as a 32-bit integer and reinterpreted as uint before
			/// BimCvt.convert. The setter converts the System.Drawing.Color back and casts it to
			/// int before storing it through the same pointer.
			/// </summary>
			public unsafe System.Drawing.Color Color
			{
				get
				{
					System.Drawing.Color result = BimCvt.convert((uint)*(int*)Module1.gfr((mcsMesh*)owner.m_pUmObj, currRow, currCol));
					GC.KeepAlive(this);
					return result;
				}
				set
				{
					*(int*)Module1.gfr((mcsMesh*)owner.m_pUmObj, currRow, currCol) = (int)BimCvt.convert(value);
					GC.KeepAlive(this);
				}
			}

			/// <summary>
			/// Follows the standard dispose pattern, but Dispose(bool) is empty: the view holds no
			/// native resource of its own, so disposing it never releases or changes the mesh.
			/// </summary>
			~Vertex()
			{
				Dispose(false);
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
				GC.KeepAlive(this);
			}
		}
		/// <summary>
		/// One row of vertices identified by currNumb. Its length is NumCols, read from the Mesh on
		/// each access rather than stored.
		/// </summary>
		public class VertsRow : IDisposable, IEnumerable<Vertex>
		{
			/// <summary>
			/// Starts before the first element at position -1. For a 4-column row, MoveNext yields
			/// positions 0 to 3 and its fifth call returns false.
			/// </summary>
			internal class VertexEnumerator : IEnumerator<Vertex>
			{
				internal VertsRow owner;

				internal int position;

				/// <summary>
				/// Both Current properties build a new Vertex from the row number and position on
				/// every read and do no range check, so they are meant to be read only after
				/// MoveNext has returned true.
				/// </summary>
				object IEnumerator.Current
				{
					get
					{
						VertsRow vertsRow = owner;
						return new Vertex(vertsRow.owner, vertsRow.currNumb, position);
					}
				}

				public virtual Vertex Current
				{
					get
					{
						VertsRow vertsRow = owner;
						return new Vertex(vertsRow.owner, vertsRow.currNumb, position);
					}
				}

				public VertexEnumerator(VertsRow own)
				{
					owner = own;
					position = -1;
				}

				~VertexEnumerator()
				{
					Dispose(false);
				}

				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					position++;
					// Count is re-read on every step, so if the mesh is resized during enumeration
					// the new NumCols decides where the loop stops.
					bool result = position < owner.Count;
					GC.KeepAlive(this);
					return result;
				}

				public virtual void Reset()
				{
					position = -1;
				}

				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}

				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
					GC.KeepAlive(this);
				}
			}

			internal Mesh owner;

			internal int currNumb;

			/// <summary>
			/// Checks the index against NumCols only, because the row number was checked when the
			/// row was created. An out-of-range value raises ArgumentException, not
			/// ArgumentOutOfRangeException.
			/// </summary>
			public Vertex this[int index]
			{
				get
				{
					if (index >= 0 && index < owner.NumCols)
					{
						GC.KeepAlive(this);
						return new Vertex(owner, currNumb, index);
					}
					throw new ArgumentException("out of range index");
				}
			}

			public int Count
			{
				get
				{
					int numCols = owner.NumCols;
					GC.KeepAlive(this);
					return numCols;
				}
			}

			internal VertsRow(Mesh own, int number)
			{
				owner = own;
				currNumb = number;
			}

			~VertsRow()
			{
				Dispose(false);
			}

			public virtual IEnumerator<Vertex> GetEnumerator()
			{
				return new VertexEnumerator(this);
			}

			/// <summary>
			/// Non-generic counterpart that the explicit IEnumerable.GetEnumerator below returns.
			/// Every call gives a new enumerator, so concurrent enumerations never share a
			/// position.
			/// </summary>
			public virtual IEnumerator GetEnumerator2()
			{
				return new VertexEnumerator(this);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator2();
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// The whole vertex grid seen as NumRows rows. It adds two-index lookup, a flattened list,
		/// the vertex data flags and purge calls that act on the native mesh directly.
		/// </summary>
		public class VertsRows : IDisposable, IEnumerable<VertsRow>
		{
			internal class VertsRowEnumerator : IEnumerator<VertsRow>
			{
				internal VertsRows owner;
				internal int position;
				/// <summary>
				/// Current builds a VertsRow for the current position against the Mesh itself, not
				/// against this collection, and does no range check.
				/// </summary>
				object IEnumerator.Current => new VertsRow(owner.owner, position);

				public virtual VertsRow Current => new VertsRow(owner.owner, position);

				public VertsRowEnumerator(VertsRows own)
				{
					owner = own;
					position = -1;
				}
				~VertsRowEnumerator()
				{
					Dispose(false);
				}

				[return: MarshalAs(UnmanagedType.U1)]

				public virtual bool MoveNext()
				{
					position++;
					var result = position < owner.Count;
					GC.KeepAlive(this);
					return result;
				}

				public virtual void Reset()
				{
					position = -1;
				}

				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}

				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
					GC.KeepAlive(this);
				}
			}

			internal Mesh owner;

			/// <summary>
			/// Both indices are checked against the live NumRows and NumCols. For a 3 by 4 grid the
			/// valid pairs run from (0,0) to (2,3).
			/// </summary>
			public Vertex this[int index, int index2]
			{
				get
				{
					if (index >= 0 && index < owner.NumRows && index2 >= 0 && index2 < owner.NumCols)
					{
						GC.KeepAlive(this);
						return new Vertex(owner, index, index2);
					}
					throw new ArgumentException("out of range index");
                }
            }

            public VertsRow this[int index]
            {
                get
                {
                    if (index >= 0 && index < owner.NumRows)
                    {
                        GC.KeepAlive(this);
                        return new VertsRow(owner, index);
                    }
                    throw new ArgumentException("out of range index");
                }
            }

            public int Count
            {
                get
                {
                    int numRows = owner.NumRows;
                    GC.KeepAlive(this);
                    return numRows;
                }
            }

            /// <summary>
            /// Total vertex count NumRows*NumCols; a 3 by 4 grid gives 12.
            /// </summary>
            public int AllCount
            {
                get
                {
                    int vertexCount = owner.NumRows * owner.NumCols;
                    GC.KeepAlive(this);
                    return vertexCount;
                }
            }

            /// <summary>
            /// Returns null, not an empty list, when the grid has no vertices. Otherwise it lists
            /// vertices row by row, so in a 3 by 4 grid the vertex at row 1, column 2 sits at index
            /// 1*4+2 = 6.
            /// </summary>
            public List<Vertex> AllVertices
            {
                get
                {
                    int vertexCount = owner.NumCols * owner.NumRows;
                    if (vertexCount == 0)
                    {
                        GC.KeepAlive(this);
                        return null;
                    }
                    List<Vertex> list = new List<Vertex>(vertexCount);
                    // The row and column counts are read once into locals, so the loops do not
                    // call into native code on every test.
                    int rowCount = owner.NumRows;
                    int colCount = owner.NumCols;
                    for (int row = 0; row < rowCount; row++)
                    {
                        for (int col = 0; col < colCount; col++)
                        {
                            list.Add(new Vertex(owner, row, col));
                        }
                    }
                    GC.KeepAlive(this);
                    return list;
                }
            }

            /// <summary>
            /// The value comes straight from Module1.dxc. Vertex.Normal does not consult it before
            /// reading.
            /// </summary>
            public unsafe bool HasVertNormals
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasVertsNormalsData = Module1.dxc((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasVertsNormalsData;
                }
            }

            public unsafe bool HasVertColors
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasVertsColorData = Module1.dxb((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasVertsColorData;
                }
            }

            internal VertsRows(Mesh own)
            {
                owner = own;
            }

            ~VertsRows()
            {
                Dispose(false);
            }

            /// <summary>
            /// The three purge calls change the native mesh rather than this view, so the effect
            /// shows through every other view of the same Mesh.
            /// </summary>
            public unsafe void PurgeData()
            {
                Module1.foe((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeNormals()
            {
                Module1.fod((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeColors()
            {
                Module1.foc((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public virtual IEnumerator<VertsRow> GetEnumerator()
            {
                return new VertsRowEnumerator(this);
            }

            public virtual IEnumerator GetEnumerator2()
            {
                return new VertsRowEnumerator(this);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator2();
            }

            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// View of one edge addressed by isColumn, baseNumber and number. For a horizontal edge
        /// (isColumn false), baseNumber is a row index and number runs 0..NumCols-2. For a vertical
        /// edge, baseNumber is a column index and number runs 0..NumRows-2, matching how EdgeRow
        /// and EdgesRows build it.
        /// </summary>
        public class Edge : IDisposable
        {
            internal Mesh owner;

            internal int baseNumber;

            internal int number;

            internal bool isColumn;

            /// <summary>
            /// The getter and setter both work on the integer slot whose address Module1.fob
            /// returns for this edge, so a write lands in the native mesh at once.
            /// </summary>
            public unsafe int LineType
            {
                get
                {
                    int lineType = *Module1.fob((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number);
                    GC.KeepAlive(this);
                    return lineType;
                }
                set
                {
                    *Module1.fob((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number) = value;
                    GC.KeepAlive(this);
                }
            }

            public unsafe int GsMarker
            {
                get
                {
                    int gsMarker = *Module1.foa((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number);
                    GC.KeepAlive(this);
                    return gsMarker;
                }
                set
                {
                    *Module1.foa((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number) = value;
                    GC.KeepAlive(this);
                }
            }

            /// <summary>
            /// The getter reads the slot as a single byte and treats any nonzero value as true. The
            /// setter stores the bool through the pointer Module1.fnz returns.
            /// </summary>
            public unsafe bool Visibility
            {
                [return: MarshalAs(UnmanagedType.U1)]

                get
                {
                    bool result = *(byte*)Module1.fnz((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number) != 0;
                    GC.KeepAlive(this);
                    return result;
                }
                [param: MarshalAs(UnmanagedType.U1)]
                set
                {
                    *Module1.fnz((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number) = value;
                    GC.KeepAlive(this);
                }
            }

            public unsafe System.Drawing.Color Color
            {
                get
                {
                    System.Drawing.Color result = BimCvt.convert((uint)*(int*)Module1.gfq((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number));
                    GC.KeepAlive(this);
                    return result;
                }
                set
                {
                    *(int*)Module1.gfq((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number) = (int)BimCvt.convert(value);
                    GC.KeepAlive(this);
                }
            }

            /// <summary>
            /// Indices are stored as given; validation happens only in the indexers of EdgeRow and
            /// EdgesRows.
            /// </summary>
            internal Edge(Mesh own, int bnum, int num, [MarshalAs(UnmanagedType.U1)] bool isCol)
            {
                owner = own;
                baseNumber = bnum;
                number = num;
                isColumn = isCol;
            }

            ~Edge()
            {
                Dispose(false);
            }

            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// A line of edges along one row (isColumn false) or one column (isColumn true). Count is
        /// NumCols-1 or NumRows-1 respectively, so a 3 by 4 grid has 3 edges per row and 2 per
        /// column.
        /// </summary>
        public class EdgeRow : IDisposable, IEnumerable<Edge>
        {
            internal class EdgesEnumerator : IEnumerator<Edge>
            {
                internal EdgeRow owner;

                internal int position;

                object IEnumerator.Current
                {
                    get
                    {
                        EdgeRow edgeRow = owner;
                        // Passes isColumn on from the row, so each enumerated edge keeps the
                        // orientation of the EdgeRow that produced it.
                        return new Edge(edgeRow.owner, edgeRow.currNumb, position, edgeRow.isColumn);
                    }
                }

                public virtual Edge Current
                {
                    get
                    {
                        EdgeRow edgeRow = owner;
                        return new Edge(edgeRow.owner, edgeRow.currNumb, position, edgeRow.isColumn);
                    }
                }

                public EdgesEnumerator(EdgeRow own)
				{
					owner = own;
					position = -1;
				}

				~EdgesEnumerator()
				{
					Dispose(false);
				}

				[return: MarshalAs(UnmanagedType.U1)]

				public virtual bool MoveNext()
				{
					position++;
					bool result = position < owner.Count;
					GC.KeepAlive(this);
					return result;
				}

				public virtual void Reset()
				{
					position = -1;
				}

				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}

				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
					GC.KeepAlive(this);
				}
			}

			internal Mesh owner;

			internal int currNumb;

			internal bool isColumn;

			public Edge this[int index]
			{
				get
				{
					// The upper bound matches Count. With a single column, NumCols-1 is 0, so
					// every index on a horizontal row throws.
					if (index < 0 || index >= ((!isColumn) ? (owner.NumCols - 1) : (owner.NumRows - 1)))
					{
						throw new ArgumentException("out of range index");
					}
					GC.KeepAlive(this);
					return new Edge(owner, currNumb, index, isColumn);
				}
			}

			public int Count
			{
				get
				{
					// Can be -1 for an empty grid; enumeration then stops at once, because
					// position 0 is not below -1.
					int result = ((!isColumn) ? (owner.NumCols - 1) : (owner.NumRows - 1));
					GC.KeepAlive(this);
					return result;
				}
			}

			internal EdgeRow(Mesh own, int number, [MarshalAs(UnmanagedType.U1)] bool isCol)
			{
				owner = own;
				currNumb = number;
				isColumn = isCol;
			}

			~EdgeRow()
			{
				Dispose(false);
			}

			public virtual IEnumerator<Edge> GetEnumerator()
			{
				return new EdgesEnumerator(this);
			}

			public virtual IEnumerator GetEnumerator2()
			{
				return new EdgesEnumerator(this);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator2();
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// All edges of one orientation grouped into lines. Horizontal holds NumRows lines of
		/// NumCols-1 edges each, and Vertical holds NumCols lines of NumRows-1 edges each.
		/// </summary>
		public class EdgesRows : IDisposable, IEnumerable<EdgeRow>
		{
			internal class CollectionEdgesEnumerator : IEnumerator<EdgeRow>
			{
				internal EdgesRows owner;

				internal int position;

				/// <summary>
				/// The position becomes the line number of the new EdgeRow: a row index for the
				/// horizontal collection, a column index for the vertical one.
				/// </summary>
				object IEnumerator.Current => new EdgeRow(owner.owner, position, owner.isColumnArray);

				public virtual EdgeRow Current => new EdgeRow(owner.owner, position, owner.isColumnArray);

				public CollectionEdgesEnumerator(EdgesRows own)
				{
					owner = own;
					position = -1;
				}

				~CollectionEdgesEnumerator()
				{
					Dispose(false);
				}

				[return: MarshalAs(UnmanagedType.U1)]

				public virtual bool MoveNext()
				{
					position++;
					bool result = position < owner.Count;
					GC.KeepAlive(this);
					return result;
				}

				public virtual void Reset()
				{
					position = -1;
				}

				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}

				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
					GC.KeepAlive(this);
				}
			}

			internal Mesh owner;

			internal bool isColumnArray;

			/// <summary>
			/// Multiplies the line count by the edges per line and clamps a negative product to 0.
			/// A 3 by 4 grid gives 3*3 = 9 horizontal or 4*2 = 8 vertical edges. For 1 row by 0
			/// columns, the horizontal product 1*(-1) becomes 0.
			/// </summary>
			public int AllCount
			{
				get
				{
					int total;
					int edgesPerRow;
					if (isColumnArray)
					{
						int edgesPerColumn = owner.NumRows - 1;
						total = owner.NumCols * edgesPerColumn;
					}
					else
					{
						edgesPerRow = owner.NumCols - 1;
						total = owner.NumRows * edgesPerRow;
					}
					GC.KeepAlive(this);
					return (total >= 0) ? total : 0;
				}
			}

			/// <summary>
			/// Returns null only when there are no lines; a grid with lines but no edges per line,
			/// such as a 1 by 1 grid, gives an empty list instead. Edges come line by line, so in
			/// the 3 by 4 horizontal case edge (row 2, index 1) is at list index 2*3+1 = 7.
			/// </summary>
			public List<Edge> AllEdges
			{
				get
				{
					if (Count == 0)
					{
						return null;
					}
					List<Edge> list = new List<Edge>(Count);
					int rowCount = isColumnArray ? owner.NumCols : owner.NumRows;
					int edgeCount = isColumnArray ? (owner.NumRows - 1) : (owner.NumCols - 1);
					for (int row = 0; row < rowCount; row++)
					{
						for (int index = 0; index < edgeCount; index++)
						{
							list.Add(new Edge(owner, row, index, isColumnArray));
						}
					}
					GC.KeepAlive(this);
					return list;
				}
			}

			public int Count
			{
				get
				{
					int result = (!isColumnArray) ? owner.NumRows : owner.NumCols;
					GC.KeepAlive(this);
					return result;
				}
			}

			/// <summary>
			/// The first index selects the line and is checked against Count. The second is checked
			/// against the edges per line for this orientation: NumRows-1 for vertical, NumCols-1
			/// for horizontal.
			/// </summary>
			public Edge this[int index, int index2]
			{
				get
				{
					if (isColumnArray)
					{
						if (index < 0 || index >= Count || index2 < 0 || index2 >= owner.NumRows - 1)
						{
							throw new ArgumentException("out of range index");
						}
					}
					else if (index < 0 || index >= Count || index2 < 0 || index2 >= owner.NumCols - 1)
					{
						throw new ArgumentException("out of range index");
					}
					GC.KeepAlive(this);
					return new Edge(owner, index, index2, isColumnArray);
				}
			}

			/// <summary>
			/// Checks the line number against Count only; positions within the line are checked
			/// later by the EdgeRow indexer.
			/// </summary>
			public EdgeRow this[int index]
			{
				get
				{
					if (index < 0 || index >= Count)
					{
						throw new ArgumentException("out of range index");
					}
					return new EdgeRow(owner, index, isColumnArray);
				}
			}

			/// <summary>
			/// asColumnArray true gives the vertical collection, which is what EdgesData.Vertical
			/// passes.
			/// </summary>
			internal EdgesRows(Mesh own, [MarshalAs(UnmanagedType.U1)] bool asColumnArray)
			{
				owner = own;
				isColumnArray = asColumnArray;
			}

			~EdgesRows()
			{
				Dispose(false);
			}

			public virtual IEnumerator<EdgeRow> GetEnumerator()
			{
				return new CollectionEdgesEnumerator(this);
			}

			public virtual IEnumerator GetEnumerator2()
			{
				return new CollectionEdgesEnumerator(this);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator2();
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
				GC.KeepAlive(this);
			}
		}

        /// <summary>
        /// All edges of the mesh, horizontal and vertical together, plus the edge data flags and
        /// purge calls. Horizontal and Vertical create fresh EdgesRows on each access.
        /// </summary>
        public class EdgesData : IDisposable
        {
            internal Mesh owner;

            /// <summary>
            /// Adds NumRows*(NumCols-1) horizontal and NumCols*(NumRows-1) vertical edges, reusing
            /// num for both factors; 3 by 4 gives 9 + 8 = 17. Only the sum is clamped, so with 1
            /// row and 0 columns the parts -1 and 0 give -1, which is returned as 0.
            /// </summary>
            public int Count
            {
                get
                {
                    int num = owner.NumCols - 1;
                    int rowEdges = owner.NumRows * num;
                    num = owner.NumRows - 1;
                    int total = (owner.NumCols * num) + rowEdges;
                    GC.KeepAlive(this);
                    return (total >= 0) ? total : 0;
                }
            }

            /// <summary>
            /// Returns null when Count is 0. Otherwise pass 0 adds every horizontal edge row by row
            /// and pass 1 every vertical edge column by column, so in a 3 by 4 grid indices 0 to 8
            /// are horizontal and 9 to 16 vertical.
            /// </summary>
            public List<Edge> Edges
            {
                get
                {
                    if (Count == 0)
                    {
                        return null;
                    }
                    List<Edge> list = new List<Edge>(Count);
                    for (int pass = 0; pass < 2; pass++)
                    {
                        // Pass 0 maps to isColumn false, which keeps the horizontal group first.
                        // Inverting this test would swap the two groups in the list.
                        bool isColumn = pass != 0;
                        int rowCount = isColumn ? owner.NumCols : owner.NumRows;
                        int edgeCount = isColumn ? (owner.NumRows - 1) : (owner.NumCols - 1);
                        for (int row = 0; row < rowCount; row++)
                        {
                            for (int index = 0; index < edgeCount; index++)
                            {
                                list.Add(new Edge(owner, row, index, isColumn));
                            }
                        }
                    }
                    GC.KeepAlive(this);
                    return list;
                }
            }

            public unsafe bool HasEdgeLineTypes
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasEdgsLineTypeData = Module1.dxa((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasEdgsLineTypeData;
                }
            }

            public unsafe bool HasEdgeVisibilities
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasEdgsVisibilityData = Module1.dwz((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasEdgsVisibilityData;
                }
            }

            public unsafe bool HasEdgeGsMarkers
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasEdgsGsMarkerData = Module1.dwy((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasEdgsGsMarkerData;
                }
            }

            public unsafe bool HasEdgeColors
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasEdgsColorData = Module1.dwx((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasEdgsColorData;
                }
            }

            public EdgesRows Horizontal => new EdgesRows(owner, false);

            public EdgesRows Vertical => new EdgesRows(owner, true);

            internal EdgesData(Mesh own)
            {
                owner = own;
            }

            ~EdgesData()
            {
                Dispose(false);
            }

            /// <summary>
            /// Each purge call acts on the native mesh, so its effect is visible through every edge
            /// view of the same Mesh.
            /// </summary>
            public unsafe void PurgeEdgeLineTypes()
            {
                Module1.fny((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeEdgeVisibilities()
            {
                Module1.fnx((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeEdgeGsMarkers()
            {
                Module1.fnw((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeEdgeColors()
            {
                Module1.fnv((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeEdgesData()
            {
                Module1.fnu((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// View of one face cell at (row, col), where row runs 0..NumRows-2 and col runs
        /// 0..NumCols-2 as FaceRows and FaceRow produce it. Each property reads or writes the
        /// native slot on every access.
        /// </summary>
        public class Face : IDisposable
        {
            internal Mesh owner;

            internal int row;

            internal int col;

            /// <summary>
            /// Read only: Face exposes no setter for the normal, which comes from Module1.fnt for
            /// this cell.
            /// </summary>
            public unsafe Vector3d Normal
            {
                get
                {
                    Vector3d result = new Vector3d(Module1.fnt((mcsMesh*)owner.m_pUmObj, row, col));
                    GC.KeepAlive(this);
                    return result;
                }
            }

            public unsafe int GsMarker
            {
                get
                {
                    int gsMarker = *Module1.fns((mcsMesh*)owner.m_pUmObj, row, col);
                    GC.KeepAlive(this);
                    return gsMarker;
                }
                set
                {
                    *Module1.fns((mcsMesh*)owner.m_pUmObj, row, col) = value;
                    GC.KeepAlive(this);
                }
            }

            public unsafe bool Visibility
            {
                [return: MarshalAs(UnmanagedType.U1)]

                get
                {
                    bool result = *(byte*)Module1.fnr((mcsMesh*)owner.m_pUmObj, row, col) != 0;
                    GC.KeepAlive(this);
                    return result;
                }
                [param: MarshalAs(UnmanagedType.U1)]
                set
                {
                    *Module1.fnr((mcsMesh*)owner.m_pUmObj, row, col) = value;
                    GC.KeepAlive(this);
                }
            }

            /// <summary>
            /// Reads and writes a single byte through the pointer Module1.fnq returns, so the full
            /// 0 to 255 range passes through without conversion.
            /// </summary>
            public unsafe byte Transparency
            {
                get
                {
                    byte result = *Module1.fnq((mcsMesh*)owner.m_pUmObj, row, col);
                    GC.KeepAlive(this);
                    return result;
                }
                set
                {
                    *Module1.fnq((mcsMesh*)owner.m_pUmObj, row, col) = value;
                    GC.KeepAlive(this);
                }
            }

            /// <summary>
            /// Same conversion as Vertex.Color: the slot is read as a 32-bit integer, reinterpreted
            /// as uint for BimCvt.convert, and written back as int.
            /// </summary>
            public unsafe System.Drawing.Color Color
            {
                get
                {
                    System.Drawing.Color result = BimCvt.convert((uint)*(int*)Module1.gfp((mcsMesh*)owner.m_pUmObj, row, col));
                    GC.KeepAlive(this);
                    return result;
                }
                set
                {
                    *(int*)Module1.gfp((mcsMesh*)owner.m_pUmObj, row, col) = (int)BimCvt.convert(value);
                    GC.KeepAlive(this);
                }
            }

            internal Face(Mesh own, int rw, int cl)
            {
                owner = own;
                row = rw;
                col = cl;
            }

            ~Face()
            {
                Dispose(false);
            }

            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// One row of faces. Count is NumCols-1, so a 3 by 4 grid has 3 faces per row, and an empty
        /// grid reports -1, which ends enumeration at once.
        /// </summary>
        public class FaceRow : IDisposable, IEnumerable<Face>
        {
            internal class MeshFaceEnumerator : IEnumerator<Face>
            {
                internal FaceRow owner;

                internal int position;

                object IEnumerator.Current
                {
                    get
                    {
                        FaceRow faceRow = owner;
                        return new Face(faceRow.owner, faceRow.currNumb, position);
                    }
                }

                public virtual Face Current
                {
                    get
                    {
                        FaceRow faceRow = owner;
                        return new Face(faceRow.owner, faceRow.currNumb, position);
                    }
                }

                public MeshFaceEnumerator(FaceRow own)
                {
                    owner = own;
                    position = -1;
                }

                ~MeshFaceEnumerator()
                {
                    Dispose(false);
                }

                [return: MarshalAs(UnmanagedType.U1)]

                public virtual bool MoveNext()
                {
                    position++;
                    bool result = position < owner.Count;
                    GC.KeepAlive(this);
                    return result;
                }

                public virtual void Reset()
                {
                    position = -1;
                }

                protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
                {
                }

                public void Dispose()
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                    GC.KeepAlive(this);
                }
            }

            internal Mesh owner;

            internal int currNumb;

            public int Count
            {
                get
                {
                    int result = owner.NumCols - 1;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            /// <summary>
            /// Checked against Count alone. The row number was checked when FaceRows created this
            /// row, or it came from an enumerator position.
            /// </summary>
            public Face this[int index]
            {
                get
                {
                    if (index < 0 || index >= Count)
                    {
                        throw new ArgumentException("out of range index");
                    }
                    return new Face(owner, currNumb, index);
                }
            }

            internal FaceRow(Mesh own, int number)
            {
                owner = own;
                currNumb = number;
            }

            ~FaceRow()
            {
                Dispose(false);
            }

            public virtual IEnumerator<Face> GetEnumerator()
            {
                return new MeshFaceEnumerator(this);
            }

            public virtual IEnumerator GetEnumerator2()
            {
                return new MeshFaceEnumerator(this);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator2();
            }

            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// The face grid seen as NumRows-1 rows, with two-index lookup, a flattened list, the face
        /// data flags and purge calls.
        /// </summary>
        public class FaceRows : IDisposable, IEnumerable<FaceRow>
        {
            internal class FacesEnumerator : IEnumerator<FaceRow>
            {
                internal FaceRows owner;

                internal int position;

                object IEnumerator.Current => new FaceRow(owner.owner, position);

                public virtual FaceRow Current => new FaceRow(owner.owner, position);

                public FacesEnumerator(FaceRows own)
                {
                    owner = own;
                    position = -1;
                }

                ~FacesEnumerator()
                {
                    Dispose(false);
                }

                [return: MarshalAs(UnmanagedType.U1)]

                public virtual bool MoveNext()
                {
                    position++;
                    bool result = position < owner.Count;
                    GC.KeepAlive(this);
                    return result;
                }

                public virtual void Reset()
                {
                    position = -1;
                }

                protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
                {
                }

                public void Dispose()
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                    GC.KeepAlive(this);
                }
            }

            internal Mesh owner;

            public int Count
            {
                get
                {
                    // NumRows-1, which is -1 for an empty grid and 0 for a single row; both values
                    // make enumeration end at once.
                    int result = owner.NumRows - 1;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            /// <summary>
            /// Returns null when there are no face rows, and an empty list when rows exist but
            /// NumCols is 1 or less. Faces come row by row: a 3 by 4 grid has 2*3 = 6 faces, and
            /// face (1, 2) is at index 1*3+2 = 5.
            /// </summary>
            public List<Face> Faces
            {
                get
                {
                    if (Count <= 0)
                    {
                        return null;
                    }
                    List<Face> list = new List<Face>(Count);
                    int rowCount = owner.NumRows - 1;
                    int colCount = owner.NumCols - 1;
                    for (int row = 0; row < rowCount; row++)
                    {
                        for (int col = 0; col < colCount; col++)
                        {
                            list.Add(new Face(owner, row, col));
                        }
                    }
                    GC.KeepAlive(this);
                    return list;
                }
            }

            public Face this[int index, int index2]
            {
                get
                {
                    // The bounds are NumRows-1 and NumCols-1, matching Faces and FaceRow.Count.
                    if (index < 0 || index >= owner.NumRows - 1 || index2 < 0 || index2 >= owner.NumCols - 1)
                    {
                        throw new ArgumentException("out of range index");
                    }
                    GC.KeepAlive(this);
                    return new Face(owner, index, index2);
                }
            }

            public FaceRow this[int index]
            {
                get
                {
                    if (index < 0 || index >= Count)
                    {
                        throw new ArgumentException("out of range index");
                    }
                    return new FaceRow(owner, index);
                }
            }

            public unsafe bool HasFaceNormals
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasFacesNormalsData = Module1.dww((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasFacesNormalsData;
                }
            }

            public unsafe bool HasFaceVisibilities
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasFacesVisibilityData = Module1.dwv((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasFacesVisibilityData;
                }
            }

            public unsafe bool HasFaceTransparencies
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasFacesTransparencyData = Module1.dwu((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasFacesTransparencyData;
                }
            }

            public unsafe bool HasFaceGsMarkers
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasFacesGsMarkerData = Module1.dwt((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasFacesGsMarkerData;
                }
            }

            public unsafe bool HasFaceColors
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    bool hasFacesColorData = Module1.dws((mcsMesh*)owner.m_pUmObj);
                    GC.KeepAlive(this);
                    return hasFacesColorData;
                }
            }

            internal FaceRows(Mesh own)
            {
                owner = own;
            }

            ~FaceRows()
            {
                Dispose(false);
            }

            /// <summary>
            /// These calls act on the native mesh and so affect every Face view of this Mesh.
            /// </summary>
            public unsafe void PurgeFaceNormals()
            {
                Module1.fnp((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeFaceVisibilities()
            {
                Module1.fno((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeFaceTransparencies()
            {
                Module1.fnn((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeFaceGsMarkers()
            {
                Module1.fnw((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeFaceColors()
            {
                Module1.fnm((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public unsafe void PurgeFacesData()
            {
                Module1.fnl((mcsMesh*)owner.m_pUmObj);
                GC.KeepAlive(this);
            }

            public virtual IEnumerator<FaceRow> GetEnumerator()
            {
                return new FacesEnumerator(this);
            }

            public virtual IEnumerator GetEnumerator2()
            {
                return new FacesEnumerator(this);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator2();
            }

            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Returns the raw native pointer without any GC.KeepAlive. IsEqualTo uses it to hand the
        /// other mesh's pointer to the native comparison.
        /// </summary>
        internal unsafe mcsMesh* op_Implicit()
        {
            return (mcsMesh*)m_pUmObj;
        }

        /// <summary>
        /// Creates an owned native mesh of the given size: Module1.dxl supplies the block, and
        /// Module1.fol builds the mesh in it. When dxl returns null, m_pUmObj stays null and
        /// constructed is still set to true.
        /// </summary>
        public unsafe Mesh(int nRows, int nCols)
            : base(GeEntityDelFlag.kOwnIt)
        {
            bool constructed = false;
            try
            {
                mcsMesh* memory = (mcsMesh*)Module1.dxl(88uL);
                m_pUmObj = (memory != null) ? Module1.fol(memory, nRows, nCols) : null;
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                // Reaching here with constructed still false means construction threw. Disposing the base
                // releases whatever was already attached before the exception leaves the
                // constructor.
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Copy constructor used by Clone. A null argument is replaced by a new empty Mesh, so the
        /// result is built from an empty source rather than throwing.
        /// </summary>
        public unsafe Mesh(Mesh extObj)
            : base(GeEntityDelFlag.kOwnIt)
        {
            bool constructed = false;
            try
            {
                if ((object)extObj == null)
                {
                    extObj = new Mesh();
                }
                mcsMesh* memory = (mcsMesh*)Module1.dxl(88uL);
                // The new native object is built from the source's native object in a separately
                // obtained block, so the two Mesh instances hold different pointers afterwards.
                m_pUmObj = (memory != null) ? Module1.fol(memory, (mcsMesh*)extObj.m_pUmObj) : null;
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Creates an owned, empty native mesh; the copy constructor uses it when given null.
        /// </summary>
        public unsafe Mesh()
            : base(GeEntityDelFlag.kOwnIt)
        {
            bool constructed = false;
            try
            {
                mcsMesh* memory = (mcsMesh*)Module1.dxl(88uL);
                m_pUmObj = (memory != null) ? Module1.fol(memory) : null;
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Builds an owned, empty mesh and fills it as a shell from the three collections, without
        /// hiding any internal edges.
        /// </summary>
        internal unsafe Mesh(ICollection<Point3d> vertices, ICollection<Vector3d> normals, ICollection<int> indices)
            : base(GeEntityDelFlag.kOwnIt)
        {
            bool constructed = false;
            try
            {
                mcsMesh* memory = (mcsMesh*)Module1.dxl(88uL);
                m_pUmObj = (memory != null) ? Module1.fol(memory) : null;
                // InitAsShell's boolean result is ignored here. A shell that fails to initialise
                // still leaves a constructed, empty mesh, and constructed is set to true regardless.
                InitAsShell(vertices, normals, indices);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Wraps an existing native pointer without creating a new object, and hands atDel to the
        /// base to decide ownership. A null pointer throws NullReferenceException, whose message
        /// ends with the runtime type name, and the finally block then disposes the base.
        /// </summary>
        internal unsafe Mesh(mcsMesh* extObj, GeEntityDelFlag atDel)
            : base(atDel)
        {
            bool constructed = false;
            try
            {
                if (extObj == null)
                {
                    throw new NullReferenceException("Исключение в конструкторе объекта типа " + GetType().ToString());
                }
                m_pUmObj = extObj;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Starts from a fresh owned native mesh. When extObj is not null, it passes extObj
        /// together with the new object to Module1.fom; a null extObj leaves the fresh mesh
        /// untouched.
        /// </summary>
        internal unsafe Mesh(mcsMesh* extObj)
            : base(GeEntityDelFlag.kOwnIt)
        {
            bool constructed = false;
            try
            {
                mcsMesh* memory = (mcsMesh*)Module1.dxl(88uL);
                mcsMesh* native = (memory != null) ? Module1.fol(memory) : null;
                m_pUmObj = native;
                if (extObj != null)
                {
                    Module1.fom(native, extObj);
                }
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        internal unsafe Mesh(ref mcsMesh extObj)
            : base(GeEntityDelFlag.kOwnIt)
        {
            bool constructed = false;
            try
            {
                mcsMesh* memory = (mcsMesh*)Module1.dxl(88uL);
                // fixed pins extObj, so its address stays valid while Module1.fol reads through
                // it.
                fixed (mcsMesh* source = &extObj)
                {
                    m_pUmObj = (memory != null) ? Module1.fol(memory, source) : null;
                }
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Always reports support, so callers may pass this Mesh to McStream-based write and read.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}

		/// <summary>
		/// Maps the native bool result to hresult 1 on success and 0 on failure; read below does
		/// the same.
		/// </summary>
		public virtual unsafe hresult write(McStream stream)
		{
			bool result = Module1.fok((mcsMesh*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return (hresult)(result ? 1 : 0);
		}

		public virtual unsafe hresult read(McStream stream)
		{
			bool result = Module1.foj((mcsMesh*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return (hresult)(result ? 1 : 0);
		}

        /// <summary>
        /// Re-sizes the native grid. Views obtained earlier keep their old indices and are not
        /// revalidated against the new size.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Init(int nRows, int nCols)
		{
			bool result = Module1.foi((mcsMesh*)m_pUmObj, nRows, nCols);
			GC.KeepAlive(this);
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool InitAsShell(ICollection<Point3d> vertices, ICollection<Vector3d> normals, ICollection<int> indices)
		{
			// The managed collections go directly to NativeMethods.mcsMesh_InitAsShell, and its
			// bool result is returned unchanged.
			bool result = NativeMethods.mcsMesh_InitAsShell((mcsMesh*)m_pUmObj, vertices, normals, indices);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Hides internal edges only when the shell was built, and returns the build result, not
		/// the result of the hiding step.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool InitAsShell(ICollection<Point3d> vertices, ICollection<Vector3d> normals, ICollection<int> indices, ShellInternalEdgesHideMethod edgesHideMethod)
		{
			bool built = InitAsShell(vertices, normals, indices);
			if (built)
			{
				HideShellInternalEdges(edgesHideMethod);
			}
			GC.KeepAlive(this);
			return built;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsShell()
		{
			bool result = Module1.dxk((mcsMesh*)m_pUmObj);
			GC.KeepAlive(this);
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool HideShellInternalEdges(ShellInternalEdgesHideMethod edgesHideMethod)
		{
			// The managed enum is cast to the global enum by underlying value, so both enums must
			// keep the same numbering for the chosen method to arrive intact.
			bool result = Module1.gfn((mcsMesh*)m_pUmObj, (global::ShellInternalEdgesHideMethod)edgesHideMethod);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe void ShowShellInternalEdges()
		{
			Module1.gfm((mcsMesh*)m_pUmObj);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns null when there is no native object or Module1.dxk returns false. Otherwise it
		/// copies each int from the sequence Module1.eln gives into a new list, so later changes to
		/// the mesh do not alter the returned list.
		/// </summary>
		public unsafe List<int> GetShellIndices()
		{
			mcsMesh* mObj = (mcsMesh*)m_pUmObj;
			List<int> result = null;
			if (mObj != null && Module1.dxk(mObj))
			{
				gp* ptr = Module1.eln(mObj);
				result = new List<int>(Module1.dpd(ptr));
				// The count from Module1.dpd sets the capacity and is read again on each loop
				// test.
				for (int i = 0; i < Module1.dpd(ptr); i++)
				{
					int* val = Module1.hqq(ptr, i);
					result.Add(*val);
				}
			}
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Acts on the native mesh; views created earlier keep their indices and see whatever the
		/// native object holds afterwards.
		/// </summary>
		public unsafe void Clear()
		{
			Module1.foh((mcsMesh*)m_pUmObj);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Read from the native object on every access. Every count and bounds check in the nested
		/// views goes through this and NumCols.
		/// </summary>
		public unsafe int NumRows
		{
			get
			{
				int result = Module1.dxj((mcsMesh*)m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe int NumCols
		{
			get
			{
				int result = Module1.dxi((mcsMesh*)m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe bool HasVertsData
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = Module1.dxh((mcsMesh*)m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe bool HasEdgesData
		{
			[return: MarshalAs(UnmanagedType.U1)]

			get
			{
				bool result = Module1.dxg((mcsMesh*)m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe bool HasFacesData
		{
			[return: MarshalAs(UnmanagedType.U1)]

			get
			{
				bool result = Module1.dxf((mcsMesh*)m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// Checks both indices against NumRows and NumCols, then reads the coordinate the same way
		/// Vertex.Coordinate does, without creating a Vertex view.
		/// </summary>
		public unsafe Point3d this[int index, int index2]
		{
			get
			{
				if (index < 0 || index >= NumRows || index2 < 0 || index2 >= NumCols)
				{
					throw new ArgumentException("out of range index");
				}
				Point3d result = new Point3d(Module1.fog((mcsMesh*)m_pUmObj, index, index2));
				GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// Each access returns a new view object. Views share no state beyond the Mesh, so keeping
		/// one is equivalent to asking again.
		/// </summary>
		public VertsRows Vertices => new VertsRows(this);

		public EdgesData Edges => new EdgesData(this);

		public FaceRows Faces => new FaceRows(this);

		public override GeEntityId Type => GeEntityId.geMesh;

		/// <summary>
		/// Answers true only for geMesh; every other GeEntityId returns false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]

		public override bool IsKindOf(GeEntityId entType)
		{
			return entType == GeEntityId.geMesh;
		}

		/// <summary>
		/// Goes through the copy constructor, so the clone gets its own owned native mesh.
		/// </summary>
		public override object Clone()
		{
			return new Mesh(this);
		}

		/// <summary>
		/// Transforms this mesh in place through Module1.fnk and returns the same instance, not a
		/// copy.
		/// </summary>
		public override unsafe object TransformBy(Matrix3d xfm)
		{
			Module1.fnk((mcsMesh*)m_pUmObj, xfm.op_Implicit());
			GC.KeepAlive(this);
			return this;
		}

		/// <summary>
		/// Uses Tolerance.Global and defers to the IsOn overload that takes a Tolerance.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsOn(Point3d pnt)
		{
			Tolerance tol = Tolerance.Global;
			bool result = IsOn(pnt, tol);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Returns false for null or any non-Mesh object before reaching native code. Otherwise the
		/// native comparison receives fCmpGeomOnly and the tolerance as given.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsEqualTo(object extObj, [MarshalAs(UnmanagedType.U1)] bool fCmpGeomOnly, Tolerance tol)
		{
			if (extObj == null)
			{
				return false;
			}
			if (!(extObj is Mesh))
			{
				return false;
			}
			bool result = Module1.fnh((mcsMesh*)m_pUmObj, ((Mesh)extObj).op_Implicit(), fCmpGeomOnly, tol.op_Implicit());
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Behaves as the three-argument form with fCmpGeomOnly set to false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool IsEqualTo(object extObj, Tolerance tol)
		{
			if (extObj == null)
			{
				return false;
			}
			if (!(extObj is Mesh))
			{
				return false;
			}
			bool result = Module1.fnh((mcsMesh*)m_pUmObj, ((Mesh)extObj).op_Implicit(), false, tol.op_Implicit());
			GC.KeepAlive(this);
			return result;
		}
	}
}
