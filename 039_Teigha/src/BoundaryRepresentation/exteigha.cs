namespace Teigha.BoundaryRepresentation
{
  using Teigha.Core;
  using Teigha.Runtime;
  using Teigha.DatabaseServices;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrBrep class.
  /// </summary>
  [Wrapper("OdBrBrep")]
  public sealed class Brep : BrepEntity
  {
    #region Excluded from documentation
    internal unsafe OdBrBrep* GetImpObj() { return (OdBrBrep*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Brep class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrBrep class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrBrep object on disposing or finalizing.
    /// </param>
    internal Brep(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    /// <summary>
    /// Constructs a managed collection that enumerates complexes starting from specified value.
    /// </summary>
    /// <param name="startFrom">Complex to start enumeration from.</param>
    /// <returns>Constructed collection of complexes.</returns>
    public BrepComplexCollection GetComplexsStartingFrom(Complex startFrom)
    {
      // Passing null here gives the same collection as the Complexes property.
      return new BrepComplexCollection(this, startFrom);
    }
    /// <summary>
    /// Constructs a managed collection that enumerates edges starting from specified value.
    /// </summary>
    /// <param name="startFrom">Edge to start enumeration from.</param>
    /// <returns>Constructed collection of edges.</returns>
    public BrepEdgeCollection GetEdgesStartingFrom(Edge startFrom)
    {
      return new BrepEdgeCollection(this, startFrom);
    }
    /// <summary>
    /// Constructs a managed collection that enumerates faces starting from specified value.
    /// </summary>
    /// <param name="startFrom">Face to start enumeration from.</param>
    /// <returns>Constructed collection of faces.</returns>
    public BrepFaceCollection GetFacesStartingFrom(Face startFrom)
    {
      return new BrepFaceCollection(this, startFrom);
    }
    /// <summary>
    /// Constructs a managed collection that enumerates shells starting from specified value.
    /// </summary>
    /// <param name="startFrom">Shell to start enumeration from.</param>
    /// <returns>Constructed collection of shells.</returns>
    public BrepShellCollection GetShellsStartingFrom(Shell startFrom)
    {
      return new BrepShellCollection(this, startFrom);
    }
    /// <summary>
    /// Constructs a managed collection that enumerates vertices starting from specified value.
    /// </summary>
    /// <param name="startFrom">Vertex to start enumeration from.</param>
    /// <returns>Constructed collection of vertices.</returns>
    public BrepVertexCollection GetVerticesStartingFrom(Vertex startFrom)
    {
      return new BrepVertexCollection(this, startFrom);
    }
    /// <summary>
    /// Returns a managed collection that enumerates complexes of this instance.
    /// </summary>
    public BrepComplexCollection Complexes
    {
      get
      {
        // A null start means enumeration begins at the first complex. Every call builds a new
        // collection, so the property can be read again to restart the walk.
        return new BrepComplexCollection(this, null);
      }
    }
    /// <summary>
    /// Returns a managed collection that enumerates edges of this instance.
    /// </summary>
    public BrepEdgeCollection Edges
    {
      get
      {
        // A null start means enumeration begins at the first edge of the brep.
        return new BrepEdgeCollection(this, null);
      }
    }
    /// <summary>
    /// Returns a managed collection that enumerates faces of this instance.
    /// </summary>
    public BrepFaceCollection Faces
    {
      get
      {
        // A null start means enumeration begins at the first face of the brep.
        return new BrepFaceCollection(this, null);
      }
    }
    /// <summary>
    /// Returns a managed collection that enumerates shells of this instance.
    /// </summary>
    public BrepShellCollection Shells
    {
      get
      {
        // A null start means enumeration begins at the first shell of the brep.
        return new BrepShellCollection(this, null);
      }
    }
    /// <summary>
    /// Returns a managed collection that enumerates vertices of this instance.
    /// </summary>
    public BrepVertexCollection Vertices
    {
      get
      {
        // A null start means enumeration begins at the first vertex of the brep.
        return new BrepVertexCollection(this, null);
      }
    }
    /// <summary>
    /// Gets or sets a solid which is a boundary representation.
    /// </summary>
    public Solid3d Solid
    {
      get
      {
        // The cast throws InvalidCastException when the stored entity is not a Solid3d, for
        // example when it holds a Surface set through Surf.
        return (Solid3d)m_Entity;
      }
      private set
      {
        m_Entity = value;
      }
    }
    /// <summary>
    /// Gets or sets a surface which is a boundary representation.
    /// </summary>
    public Surface Surf
    {
      get
      {
        // Solid and Surf share one field, so at most one of them can hold a value; this cast
        // throws when the field holds a Solid3d.
        return (Surface)m_Entity;
      }
      private set
      {
        m_Entity = value;
      }
    }

    /// <summary>
    /// This is the single backing store for both Solid and Surf; both setters are private, so only
    /// this class can change it.
    /// </summary>
    Entity m_Entity;
  }
  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrComplex class.
  /// </summary>
  [Wrapper("OdBrComplex")]
  public sealed class Complex : BrepEntity
  {
    #region Excluded from documentation
    internal unsafe OdBrComplex* GetImpObj() { return (OdBrComplex*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Complex class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrComplex class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrComplex object on disposing or finalizing.
    /// </param>
    internal Complex(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    /// <summary>
    /// Constructs a managed collection that enumerates shells starting from specified value.
    /// </summary>
    /// <param name="startFrom">Shell to start enumeration from.</param>
    /// <returns>Constructed collection of shells.</returns>
    public ComplexShellCollection GetShellsStartingFrom(Shell startFrom)
    {
      return new ComplexShellCollection(this, startFrom);
    }
    /// <summary>
    /// Returns a managed collection that enumerates shells of complex of this instance.
    /// </summary>
    public ComplexShellCollection Shells
    {
      get
      {
        // A null start means enumeration begins at the first shell of this complex.
        return new ComplexShellCollection(this, null);
      }
    }
  }
  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrEdge class.
  /// </summary>
  [Wrapper("OdBrEdge")]
  public sealed class Edge : BrepEntity
  {
    #region Excluded from documentation
    internal unsafe OdBrEdge* GetImpObj() { return (OdBrEdge*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Edge class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrEdge class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrEdge object on disposing or finalizing.
    /// </param>
    internal Edge(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    /// <summary>
    /// Constructs a managed collection that enumerates loops starting from specified value.
    /// </summary>
    /// <param name="startFrom">Loop to start enumeration from.</param>
    /// <returns>Constructed collection of loops.</returns>
    public EdgeLoopCollection GetLoopsStartingFrom(BoundaryLoop startFrom)
    {
      return new EdgeLoopCollection(this, startFrom);
    }
    /// <summary>
    /// Returns a managed collection that enumerates loops of edge of this instance.
    /// </summary>
    public EdgeLoopCollection Loops
    {
      get
      {
        // A null start means enumeration begins at the first loop that uses this edge.
        return new EdgeLoopCollection(this, null);
      }
    }
  }
  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrFace class.
  /// </summary>
  [Wrapper("OdBrFace")]
  public sealed class Face : BrepEntity
  {
    #region Excluded from documentation
    internal unsafe OdBrFace* GetImpObj() { return (OdBrFace*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Face class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrFace class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrFace object on disposing or finalizing.
    /// </param>
    internal Face(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    /// <summary>
    /// Constructs a managed collection that enumerates loops starting from specified value.
    /// </summary>
    /// <param name="startFrom">Loop to start enumeration from.</param>
    /// <returns>Constructed collection of loops.</returns>
    public FaceLoopCollection GetLoopsStartingFrom(BoundaryLoop startFrom)
    {
      return new FaceLoopCollection(this, startFrom);
    }
    /// <summary>
    /// Returns a managed collection that enumerates loops of face of this instance.
    /// </summary>
    public FaceLoopCollection Loops
    {
      get
      {
        // A null start means enumeration begins at the first loop of this face.
        return new FaceLoopCollection(this, null);
      }
    }
  }
  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrShell class.
  /// </summary>
  [Wrapper("OdBrShell")]
  public sealed class Shell : BrepEntity
  {
    #region Excluded from documentation
    internal unsafe OdBrShell* GetImpObj() { return (OdBrShell*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Shell class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrShell class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrShell object on disposing or finalizing.
    /// </param>
    internal Shell(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    /// <summary>
    /// Constructs a managed collection that enumerates faces starting from specified value.
    /// </summary>
    /// <param name="startFrom">Face to start enumeration from.</param>
    /// <returns>Constructed collection of faces.</returns>
    public ShellFaceCollection GetFacesStartingFrom(Face startFrom)
    {
      return new ShellFaceCollection(this, startFrom);
    }
    /// <summary>
    /// Returns a managed collection that enumerates faces of shell of this instance.
    /// </summary>
    public ShellFaceCollection Faces
    {
      get
      {
        // A null start means enumeration begins at the first face of this shell.
        return new ShellFaceCollection(this, null);
      }
    }
  }
  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrVertex class.
  /// </summary>
  [Wrapper("OdBrVertex")]
  public sealed class Vertex : BrepEntity
  {
    #region Excluded from documentation
    internal unsafe OdBrVertex* GetImpObj() { return (OdBrVertex*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Vertex class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrVertex class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrVertex object on disposing or finalizing.
    /// </param>
    internal Vertex(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    /// <summary>
    /// Constructs a managed collection that enumerates loops starting from specified value.
    /// </summary>
    /// <param name="startFrom">Loop to start enumeration from.</param>
    /// <returns>Constructed collection of loops.</returns>
    public VertexLoopCollection GetLoopsStartingFrom(BoundaryLoop startFrom)
    {
      return new VertexLoopCollection(this, startFrom);
    }
    /// <summary>
    /// Constructs a managed collection that enumerates edges starting from specified value.
    /// </summary>
    /// <param name="startFrom">Edge to start enumeration from.</param>
    /// <returns>Constructed collection of edges.</returns>
    public VertexEdgeCollection GetEdgesStartingFrom(Edge startFrom)
    {
      return new VertexEdgeCollection(this, startFrom);
    }
    /// <summary>
    /// Returns a managed collection that enumerates edges of vertex of this instance.
    /// </summary>
    public VertexEdgeCollection Edges
    {
      get
      {
        // A null start means enumeration begins at the first edge that meets this vertex.
        return new VertexEdgeCollection(this, null);
      }
    }
    /// <summary>
    /// Returns a managed collection that enumerates loops of vertex of this instance.
    /// </summary>
    public VertexLoopCollection Loops
    {
      get
      {
        // A null start means enumeration begins at the first loop through this vertex.
        return new VertexLoopCollection(this, null);
      }
    }
  }
  /// <summary>
  /// Represents a managed collection that enumerates complexes in boundary representation.
  /// </summary>
  public sealed class BrepComplexCollection : IEnumerable<Complex>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public BrepComplexEnumerator GetEnumerator() { return new BrepComplexEnumerator(m_brep, m_complex); }
    /// <summary>
    /// The non-generic and generic interface paths both forward to the public GetEnumerator, so
    /// foreach binds to the concrete enumerator type while LINQ gets the same behaviour.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Complex> System.Collections.Generic.IEnumerable<Complex>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation

    /// <summary>
    /// Stores only the owner and the start point. No traversal happens until GetEnumerator is
    /// called, and each call returns a fresh enumerator.
    /// </summary>
    internal BrepComplexCollection(Brep brep, Complex complex)
    {
      m_brep = brep;
      m_complex = complex;
    }

    Brep m_brep;
    Complex m_complex;

    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates edges in boundary representation.
  /// </summary>
  public sealed class BrepEdgeCollection : IEnumerable<Edge>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public BrepEdgeEnumerator GetEnumerator() { return new BrepEdgeEnumerator(m_brep, m_edge); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Edge> System.Collections.Generic.IEnumerable<Edge>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation

    internal BrepEdgeCollection(Brep brep, Edge edge)
    {
      m_brep = brep;
      m_edge = edge;
    }

    Brep m_brep;
    Edge m_edge;

    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates faces in boundary representation.
  /// </summary>
  public sealed class BrepFaceCollection : IEnumerable<Face>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public BrepFaceEnumerator GetEnumerator() { return new BrepFaceEnumerator(m_brep, m_face); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Face> System.Collections.Generic.IEnumerable<Face>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation

    internal BrepFaceCollection(Brep brep, Face face)
    {
      m_brep = brep;
      m_face = face;
    }

    Brep m_brep;
    Face m_face;

    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates shells in boundary representation.
  /// </summary>
  public sealed class BrepShellCollection : IEnumerable<Shell>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public BrepShellEnumerator GetEnumerator() { return new BrepShellEnumerator(m_brep, m_shell); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Shell> System.Collections.Generic.IEnumerable<Shell>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation

    internal BrepShellCollection(Brep brep, Shell shell)
    {
      m_brep = brep;
      m_shell = shell;
    }

    Brep m_brep;
    Shell m_shell;

    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates vertices in boundary representation.
  /// </summary>
  public sealed class BrepVertexCollection : IEnumerable<Vertex>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public BrepVertexEnumerator GetEnumerator() { return new BrepVertexEnumerator(m_brep, m_vertex); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Vertex> System.Collections.Generic.IEnumerable<Vertex>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation

    internal BrepVertexCollection(Brep brep, Vertex vertex)
    {
      m_brep = brep;
      m_vertex = vertex;
    }

    Brep m_brep;
    Vertex m_vertex;

    #endregion
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrHit class.
  /// </summary>
  [Wrapper("OdBrHit")]
  public sealed partial class Hit : DisposableWrapper
  {
    #region Excluded from documentation
    internal unsafe OdBrHit* GetImpObj() { return (OdBrHit*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Hit class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrHit class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrHit object on disposing or finalizing.
    /// </param>
    internal Hit(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    [return: MarshalAs(UnmanagedType.U1)]
    public override sealed unsafe bool Equals(object obj)
    {
      Hit x = (obj as Hit);
      if (x == null)
        return false;
      // Equality compares the native objects by value through their native equality operator, not
      // by reference, so two wrappers over different native instances can be equal.
      bool ret = (*GetImpObj()) == (*x.GetImpObj());
      // Keeps this wrapper reachable until the native comparison finishes, so a finalizer cannot
      // free the native object while the dereferenced pointer is still in use.
      GC.KeepAlive(this);
      return ret;
    }
    public override sealed Int32 GetHashCode()
    {
      unsafe
      {
        // The hash comes from the base wrapper, not from the native value that Equals compares, so
        // two Hits that compare equal may hash differently; do not key hash-based collections on
        // value equality.
        return base.GetHashCode();
      }
    }
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrLoop class.
  /// </summary>
  [Wrapper("OdBrLoop")]
  public sealed class BoundaryLoop : BrepEntity
  {
    #region Excluded from documentation
    internal unsafe OdBrLoop* GetImpObj() { return (OdBrLoop*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the BoundaryLoop class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrLoop class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrLoop object on disposing or finalizing.
    /// </param>
    internal BoundaryLoop(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    /// <summary>
    /// Constructs a managed collection that enumerates edges starting from specified value.
    /// </summary>
    /// <param name="startFrom">Edge to start enumeration from.</param>
    /// <returns>Constructed collection of edges.</returns>
    public LoopEdgeCollection GetEdgesStartingFrom(Edge startFrom)
    {
      return new LoopEdgeCollection(this, startFrom);
    }
    /// <summary>
    /// Constructs a managed collection that enumerates vertices starting from specified value.
    /// </summary>
    /// <param name="startFrom">Vertex to start enumeration from.</param>
    /// <returns>Constructed collection of vertices.</returns>
    public LoopVertexCollection GetVerticesStartingFrom(Vertex startFrom)
    {
      return new LoopVertexCollection(this, startFrom);
    }
    /// <summary>
    /// Returns a managed collection that enumerates edges of loop of this instance.
    /// </summary>
    public LoopEdgeCollection Edges
    {
      get
      {
        // A null start means enumeration begins at the first edge of this loop.
        return new LoopEdgeCollection(this, null);
      }
    }
    /// <summary>
    /// Returns a managed collection that enumerates vertices of loop of this instance.
    /// </summary>
    public LoopVertexCollection Vertices
    {
      get
      {
        // A null start means enumeration begins at the first vertex of this loop.
        return new LoopVertexCollection(this, null);
      }
    }
  }
  /// <summary>
  /// Represents a managed collection that enumerates loops in boundary representation.
  /// </summary>
  public sealed class VertexLoopCollection : IEnumerable<BoundaryLoop>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public VertexLoopEnumerator GetEnumerator() { return new VertexLoopEnumerator(m_vertex, m_loop); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<BoundaryLoop> System.Collections.Generic.IEnumerable<BoundaryLoop>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation

    internal VertexLoopCollection(Vertex vertex, BoundaryLoop loop)
    {
      m_vertex = vertex;
      m_loop = loop;
    }

    Vertex m_vertex;
    BoundaryLoop m_loop;

    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates edges in boundary representation.
  /// </summary>
  public sealed class VertexEdgeCollection : IEnumerable<Edge>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public VertexEdgeEnumerator GetEnumerator() { return new VertexEdgeEnumerator(m_vertex, m_edge); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Edge> System.Collections.Generic.IEnumerable<Edge>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation
    internal VertexEdgeCollection(Vertex vertex, Edge edge)
    {
      m_vertex = vertex;
      m_edge = edge;
    }

    Vertex m_vertex;
    Edge m_edge;

    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates shells in boundary representation.
  /// </summary>
  public sealed class ComplexShellCollection : IEnumerable<Shell>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public ComplexShellEnumerator GetEnumerator() { return new ComplexShellEnumerator(m_complex, m_shell); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Shell> System.Collections.Generic.IEnumerable<Shell>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation

    internal ComplexShellCollection(Complex complex, Shell shell)
    {
      m_complex = complex;
      m_shell = shell;
    }

    Complex m_complex;
    Shell m_shell;

    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates loops in boundary representation.
  /// </summary>
  public sealed class EdgeLoopCollection : IEnumerable<BoundaryLoop>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public EdgeLoopEnumerator GetEnumerator() { return new EdgeLoopEnumerator(m_edge, m_loop); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<BoundaryLoop> System.Collections.Generic.IEnumerable<BoundaryLoop>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation

    internal EdgeLoopCollection(Edge edge, BoundaryLoop loop)
    {
      m_edge = edge;
      m_loop = loop;
    }

    Edge m_edge;
    BoundaryLoop m_loop;

    #endregion
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrMeshEntity class.
  /// </summary>
  [Wrapper("AcBrMeshEntity")]
  public abstract class MeshEntity : DisposableWrapper
  {
    #region Excluded from documentation
    internal unsafe OdBrMeshEntity* GetImpObj() { return (OdBrMeshEntity*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the MeshEntity class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrMeshEntity class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrMeshEntity object on disposing or finalizing.
    /// </param>
    internal MeshEntity(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion
    public override Int32 GetHashCode()
    {
      unsafe
      {
        // Hashing is delegated unchanged to the base wrapper; the unsafe block has no effect on
        // the result.
        return base.GetHashCode();
      }
    }
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrElement class.
  /// </summary>
  [Wrapper("AcBrElement")]
  public abstract class Element : MeshEntity
  {
    #region Excluded from documentation
    internal unsafe OdBrElement* GetImpObj() { return (OdBrElement*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Element class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrElement class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrElement object on disposing or finalizing.
    /// </param>
    internal Element(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrNode class.
  /// </summary>
  [Wrapper("AcBrNode")]
  public sealed partial class Node : MeshEntity
  {
    #region Excluded from documentation
    internal unsafe OdBrNode* GetImpObj() { return (OdBrNode*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Node class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrNode class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrNode object on disposing or finalizing.
    /// </param>
    internal Node(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates nodes in boundary representation.
  /// </summary>
  public sealed class Element2dNodeCollection : IEnumerable<Node>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public Element2dNodeEnumerator GetEnumerator() { return new Element2dNodeEnumerator(m_element, m_node); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Node> System.Collections.Generic.IEnumerable<Node>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation
    internal Element2dNodeCollection(Element2d element, Node node)
    {
      m_element = element;
      m_node = node;
    }

    Element2d m_element;
    Node m_node;

    #endregion
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrElement2d class.
  /// </summary>
  [Wrapper("AcBrElement2d")]
  public sealed partial class Element2d : Element
  {
    #region Excluded from documentation
    internal unsafe OdBrElement2d* GetImpObj() { return (OdBrElement2d*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Element2d class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrElement2d class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrElement2d object on disposing or finalizing.
    /// </param>
    internal Element2d(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    /// <summary>
    /// Returns a managed collection that enumerates nodes of element 2d of this instance.
    /// </summary>
    public Element2dNodeCollection Nodes
    {
      get
      {
        // A null start means enumeration begins at the first node of this element.
        return new Element2dNodeCollection(this, null);
      }
    }
    /// <summary>
    /// Constructs a managed collection that enumerates nodes starting from specified value.
    /// </summary>
    /// <param name="startFrom">Node to start enumeration from.</param>
    /// <returns>Constructed collection of nodes.</returns>
    public Element2dNodeCollection GetNodesStartingFrom(Node startFrom)
    {
      return new Element2dNodeCollection(this, startFrom);
    }
  }
  /// <summary>
  /// Represents a managed collection that enumerates loops in boundary representation.
  /// </summary>
  public sealed class FaceLoopCollection : IEnumerable<BoundaryLoop>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public FaceLoopEnumerator GetEnumerator() { return new FaceLoopEnumerator(m_face, m_loop); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<BoundaryLoop> System.Collections.Generic.IEnumerable<BoundaryLoop>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation
    internal FaceLoopCollection(Face Face, BoundaryLoop loop)
    {
      m_face = Face;
      m_loop = loop;
    }

    Face m_face;
    BoundaryLoop m_loop;

    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates edges in boundary representation.
  /// </summary>
  public sealed class LoopEdgeCollection : IEnumerable<Edge>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public LoopEdgeEnumerator GetEnumerator() { return new LoopEdgeEnumerator(m_loop, m_edge); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Edge> System.Collections.Generic.IEnumerable<Edge>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation
    /// <summary>
    /// The arguments come in loop-then-edge order, so callers must pass the owning loop first.
    /// </summary>
    internal LoopEdgeCollection(BoundaryLoop loop, Edge edge)
    {
      m_edge = edge;
      m_loop = loop;
    }

    Edge m_edge;
    BoundaryLoop m_loop;

    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates vertices in boundary representation.
  /// </summary>
  public sealed class LoopVertexCollection : IEnumerable<Vertex>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public LoopVertexEnumerator GetEnumerator() { return new LoopVertexEnumerator(m_loop, m_vertex); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Vertex> System.Collections.Generic.IEnumerable<Vertex>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation
    /// <summary>
    /// The arguments come in loop-then-vertex order, so callers must pass the owning loop first.
    /// </summary>
    internal LoopVertexCollection(BoundaryLoop loop, Vertex vertex)
    {
      m_vertex = vertex;
      m_loop = loop;
    }

    Vertex m_vertex;
    BoundaryLoop m_loop;

    #endregion
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrMesh class.
  /// </summary>
  [Wrapper("AcBrMesh")]
  public abstract class Mesh : MeshEntity
  {
    #region Excluded from documentation
    internal unsafe OdBrMesh* GetImpObj() { return (OdBrMesh*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Mesh class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrMesh class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrMesh object on disposing or finalizing.
    /// </param>
    internal Mesh(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion
  }
  /// <summary>
  /// Represents a managed collection that enumerates 2d elements in boundary representation.
  /// </summary>
  public sealed class Mesh2dElement2dCollection : IEnumerable<Element2d>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public Mesh2dElement2dEnumerator GetEnumerator() { return new Mesh2dElement2dEnumerator(m_mesh, m_element); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Element2d> System.Collections.Generic.IEnumerable<Element2d>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation
    internal Mesh2dElement2dCollection(Mesh2d mesh, Element2d element)
    {
      m_mesh = mesh;
      m_element = element;
    }

    Mesh2d m_mesh;
    Element2d m_element;

    #endregion
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrMeshControl class.
  /// </summary>
  [Wrapper("AcBrMeshControl")]
  public abstract class MeshControl : DisposableWrapper
  {
    #region Excluded from documentation
    internal unsafe OdBrMeshControl* GetImpObj() { return (OdBrMeshControl*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the MeshControl class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrMeshControl class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrMeshControl object on disposing or finalizing.
    /// </param>
    internal MeshControl(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool Equals(object obj)
    {
      MeshControl x = (obj as MeshControl);
      if (x == null)
        return false;
      // Same by-value native comparison as in Hit.Equals; any MeshControl subclass is accepted as
      // the argument because the cast is to the base type.
      bool ret = (*GetImpObj()) == (*x.GetImpObj());
      // Only this wrapper is kept alive here; the argument stays reachable through the local
      // variable x until the comparison is done.
      GC.KeepAlive(this);
      return ret;
    }
    public override Int32 GetHashCode()
    {
      unsafe
      {
        // The hash is not derived from the native value used by Equals, so equal controls may have
        // different hashes.
        return base.GetHashCode();
      }
    }
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrMesh2dControl class.
  /// </summary>
  [Wrapper("AcBrMesh2dControl")]
  public sealed partial class Mesh2dControl : MeshControl
  {
    #region Excluded from documentation
    internal unsafe OdBrMesh2dControl* GetImpObj() { return (OdBrMesh2dControl*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Mesh2dControl class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrMesh2dControl class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrMesh2dControl object on disposing or finalizing.
    /// </param>
    internal Mesh2dControl(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrMesh2dFilter class.
  /// </summary>
  [Wrapper("AcBrMesh2dFilter")]
  public sealed partial class Mesh2dFilter : DisposableWrapper
  {
    /// <summary>
    /// This field is declared, but nothing shown here reads or assigns it.
    /// </summary>
    BrepEntity m_BrepEntity;

    #region Excluded from documentation
    internal unsafe OdBrMesh2dFilter* GetImpObj() { return (OdBrMesh2dFilter*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Mesh2dFilter class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrMesh2dFilter class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrMesh2dFilter object on disposing or finalizing.
    /// </param>
    internal Mesh2dFilter(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdBrMesh2d class.
  /// </summary>
  [Wrapper("AcBrMesh2d")]
  public sealed partial class Mesh2d : Mesh
  {
    #region Excluded from documentation
    internal unsafe OdBrMesh2d* GetImpObj() { return (OdBrMesh2d*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the Mesh2d class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdBrMesh2d class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdBrMesh2d object on disposing or finalizing.
    /// </param>
    internal Mesh2d(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    /// <summary>
    /// Returns a managed collection that enumerates 2d elements of mesh 2d of this instance.
    /// </summary>
    public Mesh2dElement2dCollection Element2ds
    {
      get
      {
        // A null start means enumeration begins at the first element of this mesh.
        return new Mesh2dElement2dCollection(this, null);
      }
    }
    /// <summary>
    /// Constructs a managed collection that enumerates 2d elements starting from specified value.
    /// </summary>
    /// <param name="startFrom">2d element to start enumeration from.</param>
    /// <returns>Constructed collection of 2d elements.</returns>
    public Mesh2dElement2dCollection GetElement2dsStartingFrom(Element2d startFrom)
    {
      return new Mesh2dElement2dCollection(this, startFrom);
    }
  }
  /// <summary>
  /// Represents a managed collection that enumerates faces in boundary representation.
  /// </summary>
  public sealed class ShellFaceCollection : IEnumerable<Face>
  {
    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public ShellFaceEnumerator GetEnumerator() { return new ShellFaceEnumerator(m_shell, m_face); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    System.Collections.Generic.IEnumerator<Face> System.Collections.Generic.IEnumerable<Face>.GetEnumerator() { return GetEnumerator(); }

    #region Excluded from documentation

    internal ShellFaceCollection(Shell shell, Face face)
    {
      m_shell = shell;
      m_face = face;
    }

    Shell m_shell;
    Face m_face;

    #endregion
  }
}

namespace Teigha.DatabaseServices
{
  using Teigha.Core;
  using Teigha.Geometry;
  using Teigha.Runtime;
  using Teigha.ComponentModel;
  using System;
  using System.ComponentModel;
  using System.Runtime.InteropServices;
  using System.Collections.Generic;

  /// <summary>
  /// Represents a managed wrapper over objects of native OdExplicitConstraint class.
  /// </summary>
  [Wrapper("AcExplicitConstraint")]
  [TypeDescriptionProvider(typeof(TypeDescriptionProvider<ExplicitConstraint>))]
  public class ExplicitConstraint : GeometricalConstraint
  {
    #region Excluded from documentation

    internal unsafe OdExplicitConstraint* GetImpObj() { return (OdExplicitConstraint*)UnmanagedObject.ToPointer(); }
    internal ExplicitConstraint(IntPtr unmanagedObjPtr, bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }

    #endregion
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdDbAssoc2dConstraintCallback class.
  /// </summary>
  [Wrapper("OdDbAssoc2dConstraintCallback")]
  [TypeDescriptionProvider(typeof(TypeDescriptionProvider<Assoc2dConstraintCallback>))]
  public partial class Assoc2dConstraintCallback : DisposableWrapper
  {
    #region Excluded from documentation
    internal unsafe OdDbAssoc2dConstraintCallback* GetImpObj() { return (OdDbAssoc2dConstraintCallback*)UnmanagedObject.ToPointer(); }

    /// <summary>
    /// The constructor body is empty and does not chain to a base constructor with the pointer, so
    /// the impObj and autoDelete arguments are not stored here.
    /// </summary>
    public unsafe Assoc2dConstraintCallback(OdDbAssoc2dConstraintCallback* impObj, bool autoDelete)
    {
    }

    #endregion
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdDbGeomRef class.
  /// </summary>
  [Wrapper("AcDbGeomRef")]
  [TypeDescriptionProvider(typeof(TypeDescriptionProvider<GeomRef>))]
  public abstract class GeomRef : RXObject
  {
    internal unsafe OdDbGeomRef* GetImpObj() { return (OdDbGeomRef*)UnmanagedObject.ToPointer(); }
    internal GeomRef(IntPtr unmanagedObjPtr, bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdDbSubentRef class.
  /// </summary>
  [Wrapper("AcDbSubentRef")]
  [TypeDescriptionProvider(typeof(TypeDescriptionProvider<SubentRef>))]
  public abstract class SubentRef : GeomRef
  {
    #region Excluded from documentation
    internal unsafe OdDbSubentRef* GetImpObj() { return (OdDbSubentRef*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the SubentRef class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdDbSubentRef class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdDbSubentRef object on disposing or finalizing.
    /// </param>
    internal SubentRef(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    #endregion

    /// <summary>
    /// Creates an entity (real sub-entity) which corresponds to this subentity reference.
    /// </summary>
    /// <returns>Created entity.</returns>
    public Entity CreateEntity()
    {
      // This always throws NotImplementedYet; no entity is ever returned, so callers need to
      // handle the exception rather than a null result.
      throw new Teigha.Runtime.Exception(ErrorStatus.NotImplementedYet);
    }
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdDbVertexRef class.
  /// </summary>
  [Wrapper("AcDbVertexRef")]
  [TypeDescriptionProvider(typeof(TypeDescriptionProvider<VertexRef>))]
  public class VertexRef : SubentRef
  {
    #region Excluded from documentation
    internal unsafe OdDbVertexRef* GetImpObj() { return (OdDbVertexRef*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the VertexRef class.
    /// </summary>
    /// <param name="unmanagedObjPtr">Pointer to unmanaged object of native OdDbVertexRef class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdDbVertexRef object on disposing or finalizing.
    /// </param>
    internal VertexRef(IntPtr unmanagedObjPtr, bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }
    #endregion
  }

  /// <summary>
  /// Represents a managed wrapper over objects of native OdDbAssocArrayParameters class.
  /// </summary>
  [Wrapper("AcDbAssocArrayParameters")]
  [TypeDescriptionProvider(typeof(TypeDescriptionProvider<AssocArrayParameters>))]
  public abstract class AssocArrayParameters : RXObject
  {
    /// <summary>
    /// Owner is never set by the public surface; only code inside this assembly can assign it, so
    /// it stays null until that code does.
    /// </summary>
    AssocArray m_Owner;

    #region Excluded from documentation
    internal unsafe OdDbAssocArrayParameters* GetImpObj() { return (OdDbAssocArrayParameters*)UnmanagedObject.ToPointer(); }
    /// <summary>
    /// Initializes a new instance of the AssocArrayParameters class.
    /// </summary>
    /// <param name="unmanagedPointer">Pointer to unmanaged object of native OdDbAssocArrayParameters class.</param>
    /// <param name="autoDelete">
    /// Defines whether to delete unmanaged instance of OdDbAssocArrayParameters object on disposing or finalizing.
    /// </param>
    internal AssocArrayParameters(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    public AssocArray Owner
    {
      get
      {
        return m_Owner;
      }
      internal set
      {
        m_Owner = value;
      }
    }
    #endregion

    /// <summary>
    /// Commits customizations to this AssociativeArray parameter set.
    /// </summary>
    public void Commit()
    {
      // Calling Commit always throws NotImplementedYet, so callers must not rely on customizations
      // being written back through this method.
      throw new Teigha.Runtime.Exception(ErrorStatus.NotImplementedYet);
    }
  }
  /// <summary>
  /// Represents a structure that provides methods to work with ItemLocator object.
  /// </summary>
  [Wrapper("AcDbItemLocator")]
  public struct ItemLocator
  {
    /// <summary>
    /// Initializes an instance of the ItemLocator structure with path to item.
    /// </summary>
    /// <param name="itemIndex">The item index.</param>
    /// <param name="rowIndex">The row index.</param>
    /// <param name="levelIndex">The level index.</param>
    public ItemLocator(Int32 itemIndex, Int32 rowIndex, Int32 levelIndex)
    {
      // No range check is made, so any Int32, including a negative value, is stored as given.
      m_ItemIndex = itemIndex;
      m_RowIndex = rowIndex;
      m_LevelIndex = levelIndex;
    }
    /// <summary>
    /// Gets and sets the item Index.
    /// </summary>
    public Int32 ItemIndex
    {
      // The readonly getter lets this property be read on a readonly ItemLocator without a
      // defensive copy of the struct.
      readonly get { return m_ItemIndex; }
      // ItemLocator is a value type, so setting this on a copy, such as one returned by a
      // property, does not change the original.
      set { m_ItemIndex = value; }
    }
    /// <summary>
    /// Gets and sets the row Index.
    /// </summary>
    public Int32 RowIndex
    {
      readonly get { return m_RowIndex; }
      set { m_RowIndex = value; }
    }
    /// <summary>
    /// Gets and sets the level Index.
    /// </summary>
    public Int32 LevelIndex
    {
      readonly get { return m_LevelIndex; }
      set { m_LevelIndex = value; }
    }

    Int32 m_ItemIndex;
    Int32 m_RowIndex;
    Int32 m_LevelIndex;
  }

}
