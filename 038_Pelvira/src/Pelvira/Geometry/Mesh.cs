/*
 * Wraps a native rectangular mesh, reached through the m_pUmObj pointer held by the base entity,
 * and presents it as a grid of vertices, the horizontal and vertical edges between neighbouring
 * vertices, and the faces those edges enclose. Vertices, Edges and Faces each return a fresh view
 * that holds only the owning Mesh and some indices. Rows, single items and enumerators are built
 * the same way, so every property read or write goes straight to native memory and sees current
 * data. Sizes are re-read from the mesh on every check, so bounds follow the live grid. Each
 * native call is followed by GC.KeepAlive, which keeps the wrapper reachable until the call has
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Drawing;
using System.Security.Permissions;
using BaseTypes;

namespace Pelvira.Geometry
{
		[Serializable]
	public partial class Mesh : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		/// <summary>
		/// Hands the wrapped native pointer to interop code. It only casts m_pUmObj and does no
		/// null or lifetime check.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal unsafe mcsMesh* op_Implicit()
		{
			return (mcsMesh*)m_pUmObj;
		}
		/// <summary>
		/// Adopts an existing native mesh. atDel is passed to the base constructor unchanged.
		/// </summary>
		internal unsafe Mesh(mcsMesh* extObj, GeEntityDelFlag atDel) : base(atDel)
		{
						// Set only after the pointer is stored. The finally block uses it to tell
						// whether construction got that far.
						bool nonLeakedAfterConstructor = false;
			try
			{
								// A null native pointer is rejected with an exception naming the
								// runtime type, so this constructor never leaves a wrapper with a
								// null m_pUmObj.
								if (extObj == null)
				{
					System.String typeName = GetType().ToString();
										throw new System.NullReferenceException("Исключение в конструкторе объекта типа " + typeName);
				}
				m_pUmObj = extObj;
								nonLeakedAfterConstructor = true;
			}
			finally
			{
												// On any exception, the base part is disposed before
												// the exception leaves the constructor, so a
												// half-built wrapper is not left for the finalizer.
												if (!nonLeakedAfterConstructor)
				{
															base.Dispose(true);
				}
			}
		}
				public virtual unsafe hresult write(McStream stream)
		{
			// The native call reports success as a bool, which becomes an hresult through that
			// type's conversion from bool. KeepAlive stops the wrapper from being collected and
			// finalized while native code still uses its pointer.
			bool result = Module1.hyc((mcsMesh*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return result;
		}
				public virtual unsafe hresult read(McStream stream)
		{
			// Mirrors write, but fills this mesh in place from the stream.
			bool result = Module1.hyb((mcsMesh*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return result;
		}
				[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			// Always true, so callers may use read and write for meshes.
			return true;
		}
				/// <summary>
		/// Initializes the mesh size.
		/// </summary>
		/// <param name="nRows">Number of rows.</param>
		/// <param name="nCols">Number of columns.</param>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Init(int nRows, int nCols)
		{
			// Passes the sizes straight to native code with no managed check. After this call,
			// NumCols and every view's bounds report the new grid.
			bool result = Module1.hya((mcsMesh*)m_pUmObj, nRows, nCols);
			GC.KeepAlive(this);
			return result;
		}
		/// <summary>
		/// Inits shell mesh from arrays of vertices, normals and indices.
		/// </summary>
		/// <param name="vertices">Vertices array.</param>
		/// <param name="normals">Normals array.</param>
		/// <param name="indices">Indices array.</param>
		/// <returns>True if succeeded.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool InitAsShell(ICollection<Point3d> vertices, ICollection<Vector3d> normals, ICollection<int> indices, ShellInternalEdgesHideMethod edgesHideMethod)
		{
			// Builds the shell first through the three-argument overload and hides edges only if
			// that build succeeded. The returned value reflects the build alone; the result of the
			// hide call is dropped.
			bool ret = InitAsShell(vertices, normals, indices);
			if (ret)
				Module1.iox((mcsMesh*)m_pUmObj, (global::ShellInternalEdgesHideMethod)edgesHideMethod);
			GC.KeepAlive(this);
			return ret;
		}
		/// <summary>
		/// Hide shell internal edges.
		/// </summary>
		/// <returns>True if shell internal edges were just found and hided.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool HideShellInternalEdges(ShellInternalEdgesHideMethod edgesHideMethod)
		{
			// Returns the native result unchanged, with no precondition checked here.
			bool result = Module1.iox((mcsMesh*)m_pUmObj, (global::ShellInternalEdgesHideMethod)edgesHideMethod);
			GC.KeepAlive(this);
			return result;
		}
		/// <summary>
		/// Show all shell internal edges.
		/// </summary>
		public unsafe void ShowShellInternalEdges()
		{
			Module1.iow((mcsMesh*)m_pUmObj);
			GC.KeepAlive(this);
		}
		public unsafe void Clear()
		{
			Module1.hxz((mcsMesh*)m_pUmObj);
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Returns the number of columns.
		/// </summary>
		public unsafe int NumCols
		{
			get
			{
				// Reads the column count as the first int of the native object, with no native
				// call. It is re-read on every access, so it always reflects the current grid.
				int result = *(int*)((mcsMesh*)m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
		}
		/// <summary>
		/// Returns an collection of mesh verticles.
		/// </summary>
		public VertsRows Vertices => new VertsRows(this);

		/// <summary>
		/// Returns collections of mesh edges.
		/// </summary>
		public EdgesData Edges => new EdgesData(this);

		/// <summary>
		/// Returns collections of mesh facets.
		/// </summary>
		public FaceRows Faces => new FaceRows(this);
		/// <summary>
		/// Always geMesh. IsKindOf below accepts exactly this id.
		/// </summary>
		public override GeEntityId Type => GeEntityId.geMesh;

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(GeEntityId entType)
		{
			// Only geMesh matches; no other entity id, including any base kind, is accepted.
			return entType == GeEntityId.geMesh;
		}

		public override Object Clone()
		{
			// Delegates to the Mesh(Mesh) constructor with this mesh as the source.
			return new Mesh(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsOn(Point3d pnt)
		{
			// Uses the global tolerance. Callers that need another tolerance call the two-argument
			// overload directly.
			Tolerance tol = Tolerance.Global;
			return IsOn(pnt, tol);
		}
		/// <summary>
		/// A mesh vertex.
		/// </summary>
		public class Vertex : IDisposable
		{
			/// <summary>
			/// The position is fixed when the Vertex is created. Every access reads the owner at
			/// (currRow, currCol), so after a resize it refers to whatever vertex now lies there.
			/// </summary>
			internal Mesh owner;
			internal int currRow;
			internal int currCol;

			/// <summary>
			/// Constructs class Vertex.
			/// </summary>
			internal Vertex(Mesh own, int row, int col)
			{
				owner = own;
				currRow = row;
				currCol = col;
			}
			/// <summary>
			/// get vertex coordinate.
			/// </summary>
			public unsafe Point3d Coordinate
			{
				get
				{
					// Each read copies the native coordinate into a new Point3d, so changing the
					// result does not change the mesh.
					Point3d result = new Point3d(Module1.hxy((mcsMesh*)owner.m_pUmObj, currRow, currCol));
					GC.KeepAlive(this);
					return result;
				}
			}

			/// <summary>
			/// get normal coordinate.
			/// </summary>
			public unsafe Vector3d Normal
			{
				get
				{
					// Each read copies the native normal into a new Vector3d, so changing the
					// result leaves the mesh untouched.
					Vector3d result = new Vector3d(Module1.hxx((mcsMesh*)owner.m_pUmObj, currRow, currCol));
					GC.KeepAlive(this);
					return result;
				}
			}

			/// <summary>
			/// Color.
			/// </summary>
			public unsafe Color Color
			{
				get
				{
				
				// The colour is stored natively as a 32-bit value at the address ipb returns. gcn
				// turns it into a Color here, and its other overload turns a Color back in the
				// setter.
				System.Drawing.Color result = Module1.gcn(*(uint*)Module1.ipb((mcsMesh*)owner.m_pUmObj, currRow, currCol));
					GC.KeepAlive(this);
					return result;
				}
				set
				{ 
			
					// Converted before the write so the native slot receives its own 32-bit
					// format. The write goes through the same address the getter reads.
					System.UInt32 winValue = Module1.gcn(value);
				*(uint*)Module1.ipb((mcsMesh*)owner.m_pUmObj, currRow, currCol) = winValue;
					GC.KeepAlive(this);
				}
			}
			/// <summary>
			/// These views allocate nothing of their own, so Dispose does nothing. It exists only
			/// so views can be used in using blocks.
			/// </summary>
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		} 
		/// <summary>
		/// A row of vertices.
		/// </summary>
		public class VertsRow : IDisposable, IEnumerable<Vertex>
		{
			/// <summary>
			/// currNumb is the vertex row this view stands for; it is never checked again after the
			/// row indexer created the view.
			/// </summary>
			internal Mesh owner;
			internal int currNumb;

			internal VertsRow(Mesh own, int number)
			{
				owner = own;
				currNumb = number;
			}
			public Vertex this[int index]
			{
				get
				{
					// Valid columns run from 0 to NumCols - 1, checked against the live count.
					// Anything outside that range raises an ArgumentException.
					if (index >= 0 && index < owner.NumCols)
						return new Vertex(owner, currNumb, index);
					throw new ArgumentException("out of range index");
				}
			}
			/// <summary>
			/// Every row has NumCols vertices.
			/// </summary>
			public int Count => owner.NumCols;

			public virtual IEnumerator<Vertex> GetEnumerator()
			{
				return new VertexEnumerator(this);
			}
			/// <summary>
			/// Backs the non-generic IEnumerable interface implemented below.
			/// </summary>
			public virtual System.Collections.IEnumerator GetEnumerator2()
			{
				return new VertexEnumerator(this);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			internal class VertexEnumerator : IEnumerator<Vertex>
			{
				internal VertsRow owner;
				internal int position;
				public VertexEnumerator(VertsRow own)
				{
					owner = own;
					// Starts before the first item, as IEnumerator requires, so MoveNext must be
					// called before Current.
					position = -1;
				}

				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					position = position + 1;
					// The bound is re-read on each step, so enumeration follows the live column
					// count.
					int len = owner.owner.NumCols;
					return position < len;
				}
				public virtual void Reset()
				{
					position = -1;
				}
				System.Object System.Collections.IEnumerator.Current
				{
					get
					{
						VertsRow own = owner;
						// Current does no range check and builds a new Vertex on each call. It is
						// meaningful only after MoveNext has returned true.
						return new Vertex(own.owner, own.currNumb, position);
					}
				}
				public virtual Vertex Current
				{
					get
					{
						VertsRow own = owner;
						return new Vertex(own.owner, own.currNumb, position);
					}
				}
				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}
				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
				}
			}
		} 
		/// <summary>
		/// A collection of mesh vertice rows.
		/// </summary>
		public class VertsRows : IDisposable, IEnumerable<VertsRow>
		{
			internal Mesh owner;
			internal VertsRows(Mesh own)
			{
				owner = own;
			}
			/// <summary>
			/// Access to the vertex.
			/// </summary>
			public Vertex this[int index, int index2]
			{
				get
				{
					// Both indices are checked against the live grid. For example, in a 3-by-4
					// mesh [2,3] is the last vertex and [3,0] throws.
					if (index >= 0 && index < owner.NumRows && index2 >= 0 && index2 < owner.NumCols)
						return new Vertex(owner, index, index2);
					throw new ArgumentException("out of range index");
				}
			}
			public VertsRow this[int index]
			{
				get
				{
					// Valid rows run from 0 to NumRows - 1.
					if (index >= 0 && index < owner.NumRows)
						return new VertsRow(owner, index);
					throw new ArgumentException("out of range index");
				}
			}
			/// <summary>
			/// Returns count of rows.
			/// </summary>
			public int Count => owner.NumRows;
			/// <summary>
			/// Returns count of vertices.
			/// </summary>
			public int AllCount => owner.NumRows * owner.NumCols;
			/// <summary>
			/// Returns all vertices.
			/// </summary>
			public List<Vertex> AllVertices
			{
				get
				{
					int col;
					var row_col_count = owner.NumCols* owner.NumRows;
					// An empty grid yields null rather than an empty list, so callers must check
					// for null.
					if (row_col_count == 0) return null;
					// Filled row by row. For 2 rows and 3 columns the order is (0,0), (0,1),
					// (0,2), (1,0), (1,1), (1,2).
					List<Vertex> col_list = new List<Vertex>(row_col_count);
					int end_row_for_i = owner.NumRows;
					int end_col_for_j = owner.NumCols;
					int row=0;
					if (0 < end_row_for_i)
						do
						{
							col = 0;
							if (0 < end_col_for_j)
								do
								{
									{

										col_list.Add(new Vertex(owner, row, col));

									}
									col = col + 1;
								}
								while (col < end_col_for_j);
							row = row + 1;
						}
						while (row < end_row_for_i);
					return col_list;
				}
			}
			/// <summary>
			/// Purges mesh vertices parameters.
			/// </summary>
			public unsafe void PurgeData()
			{
				// Each purge acts on the whole owner mesh, not on this view.
				Module1.hxw((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges normals info.
			/// </summary>
			public unsafe void PurgeNormals()
			{
				// Acts on every vertex of the owner mesh.
				Module1.hxv((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges vertex colors info.
			/// </summary>
			public unsafe void PurgeColors()
			{
				// Acts on every vertex of the owner mesh.
				Module1.hxu((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}

			public virtual IEnumerator<VertsRow> GetEnumerator()
			{
				return new VertsRowEnumerator(this);
			}
			public virtual System.Collections.IEnumerator GetEnumerator2()
			{
				return new VertsRowEnumerator(this);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			internal class VertsRowEnumerator : IEnumerator<VertsRow>
			{
				internal VertsRows owner;
				internal int position;
				public VertsRowEnumerator(VertsRows own)
				{
					owner = own;
					position = -1;
				}

				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					position = position + 1;
					// Re-read on each step, so the number of rows yielded follows the live grid.
					int len = owner.owner.NumRows;
					return position < len;
				}
				public virtual void Reset()
				{
					position = -1;
				}
				System.Object System.Collections.IEnumerator.Current
				{
					get
					{
						VertsRows own = owner;
						// Builds a new row view with no range check; it is valid only after
						// MoveNext has returned true.
						return new VertsRow(own.owner, position);
					}
				}
				public virtual VertsRow Current
				{
					get
					{
						VertsRows own = owner;
						return new VertsRow(own.owner, position);
					}
				}
				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}
				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
				}
			}
		} // End of VertsRows
		/// <summary>
		/// A mesh edge.
		/// </summary>
		public class Edge : IDisposable
		{
			/// <summary>
			/// isColumn selects the vertical edges, which join consecutive rows, or the horizontal
			/// edges, which join consecutive columns. baseNumber is the column or row carrying the
			/// edge, and number is the edge's position along it.
			/// </summary>
			internal Mesh owner;
			internal int baseNumber;
			internal int number;
			internal bool isColumn;
			/// <summary>
			/// Constructs an edge.
			/// </summary>
			internal Edge(Mesh own, int bnum, int num, [MarshalAs(UnmanagedType.U1)] bool isCol)
			{
				owner = own;
				baseNumber = bnum;
				number = num;
				isColumn = isCol;
			}
			/// <summary>
			/// The type of a line.
			/// </summary>
			public unsafe int LineType
			{
				get
				{
					// The native call returns the address of this edge's slot. The getter reads
					// through it and the setter writes through the same address.
					int result = *Module1.hxt((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number);
					GC.KeepAlive(this);
					return result;
				}
				set
				{
					*Module1.hxt((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number) = value;
					GC.KeepAlive(this);
				}
			}
			/// <summary>
			/// Unique mesh edges identifier for GS.
			/// </summary>
			public unsafe int GsMarker
			{
				get
				{
					// Uses the same slot addressing as LineType, with its own native accessor.
					int result = *Module1.hxs((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number);
					GC.KeepAlive(this);
					return result;
				}
				set
				{
					*Module1.hxs((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number) = value;
					GC.KeepAlive(this);
				}
			}
			public unsafe bool Visibility
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					// Stored as a byte, and any nonzero value reads as visible.
					bool result = *(byte*)Module1.hxr((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number)!=0;
					GC.KeepAlive(this);
					return result;
				}
				[param: MarshalAs(UnmanagedType.U1)]

				set
				{
					*Module1.hxr((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number)= value;
					GC.KeepAlive(this);
				}
			}
			/// <summary>
			/// Color.
			/// </summary>
			public unsafe Color Color
			{
				get
				{
					// Uses the same colour conversion as Vertex.Color, through the edge colour
					// slot.
					System.Drawing.Color result = Module1.gcn(*(uint*)Module1.ipa((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number));
					GC.KeepAlive(this);
					return result;
				}
				set
				{
                    
					System.UInt32 winValue = Module1.gcn(value);
				*(uint*)Module1.ipa((mcsMesh*)owner.m_pUmObj, isColumn, baseNumber, number) = winValue;
					GC.KeepAlive(this);
				}
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		} 
		/// <summary>
		/// One mesh edge array.
		/// </summary>
		public class EdgeRow : IDisposable, IEnumerable<Edge>
		{
			internal Mesh owner;
			internal int currNumb;
			internal bool isColumn;
			internal EdgeRow(Mesh own, int number, [MarshalAs(UnmanagedType.U1)] bool isCol)
			{
				owner = own;
				currNumb = number;
				isColumn = isCol;
			}

			/// <summary>
			/// Get edge by index.
			/// </summary>
			public Edge this[int index]
			{
				get
				{
					// Edges in one line lie between consecutive vertices, so a line of n vertices
					// has n - 1 edges. In a 3-by-4 mesh, a vertical line has 2 edges and a
					// horizontal line has 3.
					if (index >= 0)
					{
						int maxIndex;
						if (isColumn)
							maxIndex = owner.NumRows - 1;
						else
							maxIndex = owner.NumCols - 1;
						if (index < maxIndex)
							return new Edge(owner, currNumb, index, isColumn);
					}
					throw new ArgumentException("out of range index");
				}
			}
			/// <summary>
			/// Count.
			/// </summary>
			public int Count
			{
				get
				{
					int maxIndex;
					// Uses the same bound as the indexer. When the dimension holds a single vertex
					// it is 0, and enumeration yields nothing.
					if (isColumn)
						maxIndex = owner.NumRows - 1;
					else
						maxIndex = owner.NumCols - 1;
					return maxIndex;
				}
			}

			public virtual IEnumerator<Edge> GetEnumerator()
			{
				return new EdgesEnumerator(this);
			}
			public virtual System.Collections.IEnumerator GetEnumerator2()
			{
				return new EdgesEnumerator(this);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			internal class EdgesEnumerator : IEnumerator<Edge>
			{
				internal EdgeRow owner;
				internal int position;
				public EdgesEnumerator(EdgeRow own)
				{
					owner = own;
					position = -1;
				}

				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					position = position + 1;
					// Count is re-read on each step.
					return position < owner.Count;
				}
				public virtual void Reset()
				{
					position = -1;
				}
				System.Object System.Collections.IEnumerator.Current
				{
					get
					{
						EdgeRow own = owner;
						return new Edge(own.owner, own.currNumb, position, own.isColumn);
					}
				}
				public virtual Edge Current
				{
					get
					{
						EdgeRow own = owner;
						return new Edge(own.owner, own.currNumb, position, own.isColumn);
					}
				}
				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}
				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
				}
			}
		} 

		/// <summary>
		/// A collection of edges.
		/// </summary>
		public class EdgesRows : IDisposable, IEnumerable<EdgeRow>
		{
			internal Mesh owner;
			/// <summary>
			/// True for vertical edges grouped by column; false for horizontal edges grouped by
			/// row.
			/// </summary>
			internal bool isColumnArray;
			internal EdgesRows(Mesh own, [MarshalAs(UnmanagedType.U1)] bool asColumnArray)
			{
				owner = own;
				isColumnArray = asColumnArray;
			}

			/// <summary>
			/// Total number of Edges collection (count x rows)
			/// </summary>
			public int AllCount
			{
				get
				{
					int mx;
					// For a 3-by-4 mesh, vertical edges total 4 * 2 = 8 and horizontal edges 3 * 3
					// = 9. A negative product, as from an empty grid, is reported as 0.
					if (isColumnArray)
					{
						var NumRows = owner.NumRows - 1;
						mx = owner.NumCols * NumRows;
					}
					else
					{
						var NumCols = owner.NumCols - 1;
						mx = owner.NumRows * NumCols;
					}
					if (mx < 0) return 0; else return mx;
				}
			}

			/// <summary>
			/// All Edges in Edges collection
			/// </summary>
			public List<Edge> AllEdges
			{
				get
				{
					// Returns null when there are no edge lines. The line count serves only as the
					// list's starting capacity.
					if (Count == 0) return null;
					List<Edge> el_list = new List<Edge>(this.Count);
					int end_col_for;
					if (this.isColumnArray)
						end_col_for = owner.NumCols;
					else
					{
						end_col_for = owner.NumRows;
					}
					int end_row_for;
					if (this.isColumnArray)
						end_row_for = owner.NumRows - 1;
					else
					{
						end_row_for = owner.NumCols - 1;
					}
					int col;
					int elnum = 0;
					if (0 < end_col_for)
						do
						{
							col = 0;
							if (0 < end_row_for)
								do
								{
									// elnum is the line index and col is the position along it,
									// matching Edge's baseNumber and number.
									el_list.Add(new Edge(this.owner, elnum, col, this.isColumnArray));
									col = col + 1;
								}
								while (col < end_row_for);
							elnum = elnum + 1;
						}
						while (elnum < end_col_for);
					return el_list;
				}
			}

			/// <summary>
			/// The number of edge lines: one per column for vertical edges, one per row for
			/// horizontal.
			/// </summary>
			public int Count
			{
				get
				{
					int bmx;
					if (isColumnArray)
						bmx = owner.NumCols;
					else
						bmx = owner.NumRows;
					return bmx;
				}
			}

			/// <summary>
			/// Access to the edge.
			/// </summary>
			/// <param name="index">The first index.</param>
			/// <param name="index2">The second index.</param>
			public Edge this[int index, int index2]
			{
				get
				{
					if (isColumnArray)
					{
						// Vertical edges lie between consecutive rows, so index2 must be below
						// NumRows - 1.
						if (index >= 0 &&
							index < Count &&
							index2 >= 0 &&
							index2 < owner.NumRows - 1)
						{
						} else
						{
							throw new ArgumentException("out of range index");
						}
					} else
					{
						// Horizontal edges lie between consecutive columns, so the second index
						// must be below NumCols - 1.
						if (index >= 0 &&
							index < Count &&
							index2 >= 0 &&
							index2 < owner.NumCols - 1)
						{

						} else
						{
							throw new ArgumentException("out of range index");
						}
					}

					// Reached only when the check above did not throw.
					return new Edge(owner, index, index2, isColumnArray);
				}
			}
			public EdgeRow this[int index]
			{
				get
				{
					// Valid lines run from 0 to Count - 1.
					if (index >= 0 && index < Count)
						return new EdgeRow(owner, index, isColumnArray);
					throw new ArgumentException("out of range index");
				}
			}

			public virtual IEnumerator<EdgeRow> GetEnumerator()
			{
				return new CollectionEdgesEnumerator(this);
			}
			public virtual System.Collections.IEnumerator GetEnumerator2()
			{
				return new CollectionEdgesEnumerator(this);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			internal class CollectionEdgesEnumerator : IEnumerator<EdgeRow>
			{
				internal EdgesRows owner;
				internal int position;
				public CollectionEdgesEnumerator(EdgesRows own)
				{
					owner = own;
					position = -1;
				}

				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					position = position + 1;
					// Count is re-read on each step, so the number of lines yielded follows the
					// live grid.
					return position < owner.Count;
				}
				public virtual void Reset()
				{
					position = -1;
				}
				System.Object System.Collections.IEnumerator.Current
				{
					get
					{
						EdgesRows own = owner;
						return new EdgeRow(own.owner, position, own.isColumnArray);
					}
				}
				public virtual EdgeRow Current
				{
					get
					{
						EdgesRows own = owner;
						return new EdgeRow(own.owner, position, own.isColumnArray);
					}
				}
				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}
				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
				}
			}
		} // End of EdgesRows
		/// <summary>
		/// A mesh edge data collection.
		/// </summary>
		public class EdgesData : IDisposable
		{
			internal Mesh owner;
			internal EdgesData(Mesh own)
			{
				owner = own;
			}

			/// <summary>
			/// The number of edges.
			/// </summary>
			public int Count
			{
				get
				{
					// Horizontal edges form NumRows lines of NumCols - 1, and vertical edges form
					// NumCols lines of NumRows - 1. For a 3-by-4 mesh this gives 9 + 8 = 17; a
					// total of zero or less returns 0.
					var HorizontalAll = owner.NumCols - 1;
					int mult = owner.NumRows * HorizontalAll;
					var VerticalAll = owner.NumRows - 1;
					int offset = owner.NumCols * VerticalAll;
					int num = mult + offset;
						if(num<=0)return 0;else return num;
				}

			}

			/// <summary>
			/// Returns all mesh edges as one list.
			/// </summary>
			public List<Edge> Edges
			{
				get
				{
					// Returns null, not an empty list, when the mesh has no edges.
					if (Count == 0) return null;

					int row;
					int s;
					int currLenOrWid;
					int fCol;
					List<Edge> el_list=new List<Edge>(Count);

						// Pass 0 collects horizontal edges row by row and pass 1 vertical edges
						// column by column. The result therefore matches Horizontal.AllEdges
						// followed by Vertical.AllEdges.
						for (int i = 0; i < 2; i++)
						{
							if (i != 0)
							{
								currLenOrWid = owner.NumCols;
								fCol = owner.NumRows-1;
							}
							else
							{
								currLenOrWid = owner.NumRows;
								fCol = owner.NumCols-1;
							}
							int col = 0;
							long num1 = i;
							if (0 < currLenOrWid)
								do
								{
									row = 0;
									if (0 < fCol)
										do
										{
                                           byte num1_bool;
                                            // The pass number becomes the isColumn flag: 0 gives
                                            // horizontal edges and 1 gives vertical.
                                            if (num1 == 0L) num1_bool = 0; else num1_bool = 1;
                                            bool colArray=num1_bool != 0;
                                             // Despite their names, col holds the line index and
                                             // row the position along that line.
                                             el_list.Add(new Edge(this.owner, col, row,colArray));


											row = row + 1;
										}
										while (row < fCol);
									col = col + 1;
								}
								while (col < currLenOrWid);
						}
						return el_list;
				}
			}
			/// <summary>
			/// Purges mesh edges lines types.
			/// </summary>
			public unsafe void PurgeEdgeLineTypes()
			{
				// Each purge here acts on the whole owner mesh.
				Module1.hxq((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges mesh edges visibilities.
			/// </summary>
			public unsafe void PurgeEdgeVisibilities()
			{
				Module1.hxp((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges mesh GS markers.
			/// </summary>
			public unsafe void PurgeEdgeGsMarkers()
			{
				Module1.hxo((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges mesh edges colors.
			/// </summary>
			public unsafe void PurgeEdgeColors()
			{
				Module1.hxn((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges all mesh edges data.
			/// </summary>
			public unsafe void PurgeEdgesData()
			{
				Module1.hxm((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Returns a fresh view on each access. Horizontal and Vertical share the owner and
			/// differ only in the flag.
			/// </summary>
			public EdgesRows Horizontal => new EdgesRows(owner, false);

			public EdgesRows Vertical => new EdgesRows(owner, true);

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		} 

		/// <summary>
		/// A Mesh polygon.
		/// </summary>
		public class Face : IDisposable
		{
			internal Mesh owner;
			/// <summary>
			/// Valid faces have row in 0 to NumRows - 2 and col in 0 to NumCols - 2; these fields
			/// are not checked again after creation.
			/// </summary>
			internal int row;
			internal int col;
			internal Face(Mesh own, int rw, int cl)
			{
				owner = own;
				row = rw;
				col = cl;
			}

			/// <summary>
			/// The normal.
			/// </summary>
			public unsafe Vector3d Normal
			{
				get
				{
					// Copies the native face normal, so changing the result leaves the mesh
					// unchanged.
					Vector3d result = new Vector3d(Module1.hxl((mcsMesh*)owner.m_pUmObj, row, col));
					GC.KeepAlive(this);
					return result;
				}
			}
			public unsafe int GsMarker
			{
				get
				{
					// Reads and writes through the address returned for this face's slot.
					int result = *Module1.hxk((mcsMesh*)owner.m_pUmObj, row, col);
					GC.KeepAlive(this);
					return result;
				}
				set
				{
					*Module1.hxk((mcsMesh*)owner.m_pUmObj, row, col) = value;
					GC.KeepAlive(this);
				}
			}
			public unsafe bool Visibility
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					// Stored as a byte, and any nonzero value reads as visible.
					bool result = *(byte*)Module1.hxj((mcsMesh*)owner.m_pUmObj, row, col)!=0;
					GC.KeepAlive(this);
					return result;
				}
				[param: MarshalAs(UnmanagedType.U1)]

				set
				{
					*Module1.hxj((mcsMesh*)owner.m_pUmObj, row, col)= value;
					GC.KeepAlive(this);
				}
			}
			public unsafe byte Transparency
			{
				get
				{
					// Read and written as a raw byte, with no range check in managed code.
					byte result = *Module1.hxi((mcsMesh*)owner.m_pUmObj, row, col);
					GC.KeepAlive(this);
					return result;
				}
				set
				{
					*Module1.hxi((mcsMesh*)owner.m_pUmObj, row, col) = value;
					GC.KeepAlive(this);
				}
			}
			public unsafe Color Color
			{
				get
				{
					// Uses the same 32-bit colour conversion as the vertex and edge colours.
					Color result = Module1.gcn(*(uint*)Module1.ioz((mcsMesh*)owner.m_pUmObj, row, col));
					GC.KeepAlive(this);
					return result;
				}
				set
				{
					System.UInt32 winValue = Module1.gcn(value);
					*(uint*)Module1.ioz((mcsMesh*)owner.m_pUmObj, row, col) = winValue;
					GC.KeepAlive(this);
				}
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		} 

		/// <summary>
		/// A row of Mesh faces.
		/// </summary>
		public class FaceRow : IDisposable, IEnumerable<Face>
		{
			internal Mesh owner;
			internal int currNumb;
			internal FaceRow(Mesh own, int number)
			{
				owner = own;
				currNumb = number;
			}
			/// <summary>
			/// A row of n vertices bounds n - 1 faces.
			/// </summary>
			public int Count => owner.NumCols - 1;
			public Face this[int index]
			{
				get
				{
					// Uses the same bound as Count, checked against the live column count.
					if (index >= 0 && index < owner.NumCols - 1)
						return new Face(owner, currNumb, index);
					throw new ArgumentException("out of range index");
				}
			}

			public virtual IEnumerator<Face> GetEnumerator()
			{
				return new MeshFaceEnumerator(this);
			}
			public virtual System.Collections.IEnumerator GetEnumerator2()
			{
				return new MeshFaceEnumerator(this);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			internal class MeshFaceEnumerator : IEnumerator<Face>
			{
				internal FaceRow owner;
				internal int position;
				public MeshFaceEnumerator(FaceRow own)
				{
					owner = own;
					position = -1;
				}

				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					position = position + 1;
					// Re-read on each step, so enumeration follows the live grid.
					int num = owner.owner.NumCols - 1;
					return position < num;
				}
				public virtual void Reset()
				{
					position = -1;
				}
				System.Object System.Collections.IEnumerator.Current
				{
					get
					{
						FaceRow own = owner;
						return new Face(own.owner, own.currNumb, position);
					}
				}
				public virtual Face Current
				{
					get
					{
						FaceRow own = owner;
						return new Face(own.owner, own.currNumb, position);
					}
				}
				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}
				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
				}
			}
		} 
		/// <summary>
		/// A collection of faces.
		/// </summary>
		public class FaceRows : IDisposable, IEnumerable<FaceRow>
		{
			internal Mesh owner;
			internal FaceRows(Mesh own)
			{
				owner = own;
			}
			/// <summary>
			/// There is one face row fewer than vertex rows.
			/// </summary>
			public int Count => owner.NumRows - 1;
			public List<Face> Faces
			{
				get
				{
					int Ln;
					// Returns null when there are fewer than two vertex rows. With a single
					// column, it returns an empty list, because the inner loop is skipped.
					if (owner.NumRows - 1 <= 0) return null;
					// The capacity only seeds the list, which grows as needed. A 3-by-4 mesh gives
					// 2 * 3 = 6 faces, listed in row order.
					List<Face> col_list = new List<Face>(owner.NumRows - 1);
					int end_row_for = owner.NumRows - 1;
					int end_col_for = owner.NumCols - 1;
					int row = 0;
					if (0 < end_row_for)
						do
						{
							Ln = 0;
							if (0 < end_col_for)
								{
									do
									{
										col_list.Add(new Face(owner, row, Ln));
										Ln = Ln + 1;
									}
									while (Ln < end_col_for);
								}
							row = row + 1;
						}
						while (row < end_row_for);
					return col_list;
				}

			}
			public Face this[int index, int index2]
			{
				get
				{
					// Both indices must lie inside the face grid. For example, in a 3-by-4 mesh
					// [1,2] is the last face and [2,0] throws.
					if (index >= 0 && index < owner.NumRows - 1 && index2 >= 0 && index2 < owner.NumCols - 1)
						return new Face(owner, index, index2);
					throw new ArgumentException("out of range index");
				}
			}
			public FaceRow this[int index]
			{
				get
				{
					// Valid face rows run from 0 to NumRows - 2.
					if (index >= 0 && index < owner.NumRows - 1)
						return new FaceRow(owner, index);
					throw new ArgumentException("out of range index");
				}
			}
			/// <summary>
			/// Purges face normals.
			/// </summary>
			public unsafe void PurgeFaceNormals() 
			{
				// Each purge acts on every face of the owner mesh.
				Module1.hxh((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges face visibilities.
			/// </summary>
			public unsafe void PurgeFaceVisibilities() 
			{
				Module1.hxg((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges face transparencies.
			/// </summary>
			public unsafe void PurgeFaceTransparencies() 
			{
				Module1.hxf((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges face GS markers.
			/// </summary>
			public unsafe void PurgeFaceGsMarkers() 
			{
				Module1.hxo((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges face colors.
			/// </summary>
			public unsafe void PurgeFaceColors() 
			{
				Module1.hxe((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Purges all face data.
			/// </summary>
			public unsafe void PurgeFacesData() 
			{
				Module1.hxd((mcsMesh*)owner.m_pUmObj);
				GC.KeepAlive(this);
			}

			public virtual IEnumerator<FaceRow> GetEnumerator()
			{
				return new FacesEnumerator(this);
			}
			public virtual System.Collections.IEnumerator GetEnumerator2()
			{
				return new FacesEnumerator(this);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			internal class FacesEnumerator : IEnumerator<FaceRow>
			{
				internal FaceRows owner;
				internal int position;
				public FacesEnumerator(FaceRows own)
				{
					owner = own;
					position = -1;
				}

				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					position = position + 1;
					// Re-read on each step, so the number of face rows yielded follows the live
					// grid.
					int len = owner.owner.NumRows - 1;
					return position < len;
				}
				public virtual void Reset()
				{
					position = -1;
				}
				System.Object System.Collections.IEnumerator.Current
				{
					get
					{
						FaceRows own = owner;
						return new FaceRow(own.owner, position);
					}
				}
				public virtual FaceRow Current
				{
					get
					{
						FaceRows own = owner;
						return new FaceRow(own.owner, position);
					}
				}
				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}
				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
				}
			}
		} // End of FaceRows

				/// <summary>
				/// Values reach native code by numeric cast, so each value must match its native
				/// counterpart.
				/// </summary>
				public enum ShellInternalEdgesHideMethod
		{
			HideEdgesNone = 0,
			HideEdgesByCounting = 1,
			HideEdgesByNormals = 2
		}


	} // End of Mesh
} // End of namespace Pelvira.Geometry
