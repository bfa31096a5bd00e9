using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using Pelvira.Runtime;
using System.Linq;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Symbols.Occupants;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;

namespace Pelvira.Symbols {
	[Serializable]
	public partial class LocationLoops : IDisposable {
		[NonSerialized]
		internal LocationLoopsCollection m_pUmObj;
		internal int m_indexInCollection;
		internal List<Pelvira.Geometry.Polyline3d> m_Internal;
		internal Polyline3d m_External;
		public LocationLoops(LocationLoops src) {
			// The copy constructor deep-copies every contour and leaves the new object detached
			// from any collection (index -1).
			m_External = new Pelvira.Geometry.Polyline3d(src.External);
			// A null inner list in the source stays null in the copy rather than becoming an empty
			// list.
			if (src.Internal != null) {
				m_Internal = new List<Pelvira.Geometry.Polyline3d>();
				foreach (Pelvira.Geometry.Polyline3d c in src.Internal) {
					m_Internal.Add(new Pelvira.Geometry.Polyline3d(c));
				}
			}

			m_indexInCollection = -1;
		}
		/// <summary>
		/// This constructor stores the given contour and list by reference without copying them.
		/// </summary>
		public LocationLoops(Polyline3d OuterContour, List<Polyline3d> InnerContours) {
			m_External = OuterContour;
			m_Internal = InnerContours;
			m_indexInCollection = -1;
		}
		public LocationLoops(Polyline3d OuterContour) {
			m_Internal = new List<Pelvira.Geometry.Polyline3d>();
			m_External = OuterContour;
			m_indexInCollection = -1;
		}
		public LocationLoops() {
			m_indexInCollection = -1;
		}
		/// <summary>
		/// Internal constructor called by generated Squares Collecton methods to init Loop item.
		/// </summary>
		/// <param name="arr"></param>
		/// <param name="number"></param>
		internal LocationLoops(LocationLoopsCollection arr, int number) {
			// Items built this way are bound to a collection slot, and their contours are read
			// through the collection rather than the local fields.
			m_pUmObj = arr;
			m_indexInCollection = number;
		}
		void OnStateChanged() {
			m_pUmObj = null;
		}

		private void UpdateState() {
			m_pUmObj = null;
		}

		/// <summary>
		/// Pushes the locally held contours through the External and Internal properties into the
		/// owning collection, then clears the local fields so the collection slot holds the only
		/// copy.
		/// </summary>
		internal void ConvertToIntegrated(LocationLoopsCollection arr, int n) {
			m_pUmObj = arr;
			m_indexInCollection = n;
			External = m_External;
			Internal = m_Internal;
			m_External = null;
			m_Internal = null;
		}
		/// <summary>
		/// Get all defined contours.
		/// </summary>
		/// <returns></returns>
		public System.Collections.ObjectModel.ReadOnlyCollection<Polyline3d> GetAllContours() {
			// Outer contour first, then the inner ones; null parts are skipped, so a
			// default-constructed object yields an empty collection.
			List<Pelvira.Geometry.Polyline3d> seq = new List<Pelvira.Geometry.Polyline3d>();
			if (External != null)
				seq.Add(External);
			if (Internal != null)
				seq.AddRange(Internal);
			return seq.AsReadOnly();
		}
		/// <summary>
		/// Calculate panel contours area.
		/// </summary>
		/// <returns></returns>
		public double GetArea() {
			// The inner contours are subtracted from the outer area; an inner contour with zero or
			// negative area is ignored. Example: outer 100, inners 20 and 0 gives 80.
			double area = External.GetArea();
			var internals = Internal;
			if (internals != null) {
				double iarea;
				foreach (Pelvira.Geometry.Polyline3d ic in internals) {
					iarea = ic.GetArea();
					if (iarea > 0.0)
						area -= iarea;
				}

			}
			return area;
		}
		/// <summary>
		/// Create new loops with transformed contours.
		/// </summary>
		/// <param name="tfm"></param>
		/// <returns></returns>
		public LocationLoops TransformBy(Matrix3d tfm) {
			Pelvira.Geometry.Polyline3d PanelOuterContour = null;
			var external = External;
			if (external != null) {
				// The contours are cloned before transforming, so this object's geometry is never
				// modified.
				PanelOuterContour = (Pelvira.Geometry.Polyline3d)external.Clone();
				PanelOuterContour = (Pelvira.Geometry.Polyline3d)PanelOuterContour.TransformBy(tfm);
			}

			List<Pelvira.Geometry.Polyline3d> lpg = new List<Pelvira.Geometry.Polyline3d>();
			var internals = Internal;
			if (internals != null) {
				foreach (Pelvira.Geometry.Polyline3d cg in internals) {
					var ngrippts = (Pelvira.Geometry.Polyline3d)cg.Clone();
					ngrippts = (Pelvira.Geometry.Polyline3d)ngrippts.TransformBy(tfm);
					lpg.Add(ngrippts);
				}
			}
			// The result always has a non-null inner list, even when this object had none.
			return new LocationLoops(PanelOuterContour, lpg);
		}
		public Pelvira.Geometry.BoundBlock GetBoundBlock() {
			Pelvira.Geometry.BoundBlock bCube = null;
			Pelvira.Geometry.BoundBlock bc;
			// Returns null when there are no non-null contours; otherwise the first box is merged
			// in place with the others.
			foreach (Pelvira.Geometry.Polyline3d item in GetAllContours()) {
				if (item == null)
					continue;
				bc = item.boundBlock();
				if (bCube == null)
					bCube = bc;
				else
					bCube.MergeWith(bc);
			}

			return bCube;
		}
		/// <summary>
		/// Compare loops for equality.
		/// </summary>
		/// <param name="loops2"></param>
		/// <param name="tol"></param>
		/// <returns></returns>
		public bool IsEqualTo(LocationLoops loops2, Tolerance tol) {
			if (loops2 == null)
				return false;
			// Inner contours are compared pairwise by position, so the same holes in a different
			// order count as unequal.
			if (Internal.Count != loops2.Internal.Count) {
				return false;
			}
			if (External == null && loops2.External != null) {
				return false;
			}
			if (External != null && loops2.External == null) {
				return false;
			}
			if (External != null && loops2.External != null && !External.IsEqualTo(loops2.External, tol)) {
				return false;
			}
			Pelvira.Geometry.Polyline3d ecg;
			Pelvira.Geometry.Polyline3d thisecg;
			int count = Internal.Count;
			for (int i = 0; i < count; i++) {
				ecg = Internal[i];
				thisecg = loops2.Internal[i];
				if (ecg != null) {
					if (thisecg == null)
						return false;
					if (!ecg.IsEqualTo(thisecg, tol))
						return false;
				}
				else {
					if (thisecg != null)
						return false;
				}
			}
			return true;
		}
		public bool IsEqualTo(LocationLoops loops2) {
			Tolerance tol = Polyline3d.DefaultTolerance;
			return IsEqualTo(loops2, tol);
		}
		/// <summary>
		/// Check is point within panel contour.
		/// </summary>
		/// <param name="pt"></param>
		/// <param name="tol"></param>
		/// <returns></returns>
		public bool IsPointIn(Point3d pt, Tolerance tol) {
			// A point is inside only if it lies in the outer contour and in no inner contour, so
			// points in holes return false.
			var external = External;
			if (external == null)
				return false;
			if (!external.IsIn(pt, tol))
				return false;
			int i = 0;
			int icount;
			var creg = Internal;
			if (creg != null) {
				icount = creg.Count;
				Pelvira.Geometry.Polyline3d intcontur;
				for (i = 0; i < icount; i++) {
					intcontur = creg[i];
					if (intcontur != null && intcontur.IsIn(pt, tol) == true)
						return false;
				}

			}
			return true;
		}
		public bool IsPointIn(Point3d pt) {
			var tol = Polyline3d.DefaultTolerance;
			return IsPointIn(pt, tol);
		}
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				m_pUmObj = null;
			}
			else {
				m_pUmObj = null;
			}
		}
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
    }
}
namespace Pelvira.Symbols
{
  public partial class LocationLoopsCollection : Collection<LocationLoops>
  {

	internal int iUpdateState;
	internal bool m_InInit;
	/// <summary>
	/// Parent entity to operate with.
	/// </summary>
    internal McSquare m_room;

		/// <summary>
		/// Constructor. Used internaly by generated Squares methods, where 'room' is the parent entity.
		/// </summary>
		/// <param name="room"></param>
		internal LocationLoopsCollection(McSquare room) {
			m_room = room;
			m_InInit = false;
		}
	protected override void SetItem(int index,
		LocationLoops nItem) {
			LocationLoops item = nItem;		// if item belongs to collection, do copy object item
			// An item already attached to a collection is copied, so one object is never bound to
			// two slots.
			if (nItem.m_pUmObj != null)
				item = new LocationLoops(nItem.External, nItem.Internal);
			base.SetItem(index, item);
			// The item is bound to this collection and index only after it has been stored.
			item.ConvertToIntegrated(this, index);
		}
		/// <summary>
		/// Copy collection items into a new list.
		/// </summary>
		/// <returns></returns>
		public List<LocationLoops> ToList() {
			List<LocationLoops> lstContours = new List<LocationLoops>();
			foreach (LocationLoops ctr in this) {
				lstContours.Add(new LocationLoops(ctr));
			}
			return lstContours;
		}
	}
  /// <summary>
  /// <para>This is a polyline based entity class.</para>
  /// </summary>
  /// <remarks>
  /// <list type="bullet">
  /// <item>
  ///       It has all the methods and properties of the base class <see cref="PolylineBasedEntity"/>.
  /// </item>
  /// </list>
  /// </remarks>
  public partial class McSquare : PolylineBasedEntity
  {
		
		[NonSerialized]
		unsafe internal global::ISpdsEntitySquare* m_pClass;
		
		public LocationLoopsCollection m_loops;
    	/// <summary>
    	/// The collection of all (of one) contours of the panel.
    	/// </summary>
    	public LocationLoopsCollection Loops
    	{
    	    get
    	    {
			  // The collection is created once and then re-initialised on every read, so each
			  // access reflects the current entity.
			  if (m_loops == null) {
				m_loops = new LocationLoopsCollection(this);
			  }
			  m_loops.Init();
			  return this.m_loops;
    	    }
    	}

		internal unsafe ISpdsEntitySquare* GetImpObj() {
			// The interface pointer is obtained on first use and cached until mcs_reset clears it.
			if (m_pClass == null)
			{
				using global::NativeSquareHandle intPtr = new global::NativeSquareHandle((global::IUnknown*)GetIntPtr());
					m_pClass = intPtr.Pointer;
				
			}
			return m_pClass;
		}
		
		/// <summary>
		/// Default implementation overridden mcs_reset
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public override void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose) {
			m_pClass = (global::ISpdsEntitySquare*)0;
			base.mcs_reset(bCallFromDispose);
		}
	}
}
internal partial class NativeSquareHandle : global::System.IDisposable
{
	public unsafe ISpdsEntitySquare* Pointer;
	
	private void Destroy()
	{
		ReleasePointer();
	}
	
	public static unsafe implicit operator ISpdsEntitySquare*(global::NativeSquareHandle handle)
	{
		return handle.Pointer;
	}
	
	/// <summary>
	/// Free all resoursers
	/// </summary>
	/// <param name="disposing">An boolean flag to call form dispose(true) == call from Dispose() == call from destructor, (false) == call from system Finalize</param>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// The pointer is released on both the dispose and finalize paths.
		if (disposing)
		{
			ReleasePointer();
		}
		else
		{
			ReleasePointer();
		}
	}
	
	public void Dispose()
	{
		Dispose(true);
		// Suppressing finalization keeps the pointer from being released twice.
		global::System.GC.SuppressFinalize(this);
	}
}
