/*
 * Finds weld seams between a set of solids. Each solid is split into edge curves and bounded
 * faces, and seam geometry is built for curve–curve, curve–surface and surface–surface pairs that
 * come within a weld width of each other. Computed welds are cached in mWelds under their
 * parent-pair key and then merged into the WeldData's own dictionary, where ExistIn decides which
 * overlapping entries stay. SetWeldData must run before the EntityGeometry overload of BuildWeld,
 * because that overload returns early unless SetWeldData has recorded the two solids as an
 * overlapping pair. The picking methods store the weld nearest a line in the shared EditingState,
 * and DrawWeld and DrawMark show welds through transient graphics.
 */
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace McNet3dCmnObjects
{
	/// <summary>
	/// Holds the primitives of all input solids plus a cache of computed welds, and writes accepted
	/// welds into the WeldData being edited.
	/// </summary>
	internal class WeldBuilder
	{

		#region FIELDS
		/// <summary>
		/// Welds gathered by the latest BuildWeldByLine, BuildAllWelds or RebuildWelds pass; each
		/// of these clears it before filling it.
		/// </summary>
		List<Weld> mFocusedWelds = new List<Weld>();
		/// <summary>
		/// Input solids in the order given to the constructor; SetWeldData pairs them by index, i
		/// &lt; j.
		/// </summary>
		List<McObjectId> mSolidIds;
		/// <summary>
		/// Solid pairs whose bounding boxes overlap once the first box is swelled by the weld
		/// width; only SetWeldData fills this and only isIntersect reads it.
		/// </summary>
		List<PairId> mIntersectedSolids;

		/// <summary>
		/// Edge geometries of every input solid, each tagged with its subentity id so it can be
		/// matched back later.
		/// </summary>
		List<EntityGeometry> mCurves = new List<EntityGeometry>();
		/// <summary>
		/// Bounded faces of every input solid, minus the coincident opposite pairs dropped by
		/// RemoveInvisibleSurfaces.
		/// </summary>
		List<BoundedSurface> mSurfaces = new List<BoundedSurface>();
		Tolerance mTol = Mc3D.Service.Tol3d;

		/// <summary>
		/// Weld data under edit: its mWelds dictionary receives accepted welds, and its mWidth sets
		/// drawing sizes and the ExistIn tolerance.
		/// </summary>
		private WeldData mEdditingWeld;
		public List<BoundedSurface> Surfaces
		{
			get { return mSurfaces; }
		}
		#region Private Fields
		/// <summary>
		/// Point on the chosen weld nearest the picking line; DrawMark compares the weld ends
		/// against it to pick the end that gets the arrow.
		/// </summary>
		Point3d mCapturePoint;

		McTransientGraphics mTG;
		/// <summary>
		/// Shared editing state: the chosen weld, the choosing flag and the end the mark was drawn
		/// from.
		/// </summary>
		EditingState mState;

		/// <summary>
		/// Center of the box around all kept faces and edges; BuildWeldByLine projects it onto the
		/// picking line.
		/// </summary>
		Point3d mCenterOfBlock;
		/// <summary>
		/// Twice the diagonal of that box, so a ray of this half-length through the center spans
		/// the whole model; for a diagonal of 50 the ray runs 100 each way.
		/// </summary>
		double mRayLen;
		#endregion
		#endregion

		#region PUBLIC_PROPERTY
		/// <summary>
		/// Returns the same WeldData object the builder writes into, so width reads always use the
		/// current data.
		/// </summary>
		public WeldData MadeWelds { get { return mEdditingWeld; } }

		/// <summary>
		/// Cache of computed welds keyed by parent pair plus seam id; Dictionary.Add throws if an
		/// equal key is already present.
		/// </summary>
		public Dictionary<PairId, Weld> mWelds = new Dictionary<PairId, Weld>();
		#endregion
		// Public methods
		#region PUBLIC_METHOD

		#region CONSTR
		public WeldBuilder
			(ICollection<McObjectId> objIds, McTransientGraphics TG, EditingState state, WeldData data)
		{
			mTG = TG;
			mState = state;
			mEdditingWeld = data;
			mIntersectedSolids = new List<PairId>();
			// Keeps its own list of the ids, so later changes to the caller's collection do not
			// alter the pairing done in SetWeldData.
			mSolidIds = objIds.ToList();
			foreach (var item in objIds)
			{
				var mcdbent = item.GetObjectOfType<McDbEntity>();
				if (mcdbent != null)
				{
					mcdbent.BoundingBox.Swell(2);
				}
			}
			// Collects edges and faces of every solid into mCurves and mSurfaces before any
			// filtering or bounding.
			foreach (var item in objIds)
			{
				ConvertSolidToPrimitives(item);
			}
			// Coincident opposite faces are removed before the full bound is measured, so the
			// bound covers only the faces that remain.
			RemoveInvisibleSurfaces(ref mSurfaces);
			InitializeFullBound();
		}
		#endregion
		/// <summary>
		/// Initialize fields, which related with full bounding box
		/// Bounding box inculde curves and surfaces bounding boxes
		/// </summary>
		/// 
		# region PUBLIC_METHOD_BUILD
		private void InitializeFullBound()
		{
			// Starts from an empty block and grows it with every face bound and every edge box.
			BoundBlock blc = new BoundBlock();
			foreach (var surf in mSurfaces)
			{
				blc.MergeWith(surf.GetBound(false));
			}
			foreach (var curv in mCurves)
			{
				blc.MergeWith(curv.OrthoBndBlock);
			}

			mCenterOfBlock = blc.Center;
			mRayLen = blc.Diagonal.Length * 2;

		}
		/// <summary>
		/// Builds a surface–surface seam with a fixed tolerance of 1.0 and writes it straight into
		/// the editing data, bypassing the mWelds cache.
		/// </summary>
		public void BuildSurfToSurfWeld(EntityGeometry surfEnt1, EntityGeometry surfEnt2)
		{
			// The faces are rebuilt from their subentity ids, not looked up in mSurfaces, so faces
			// removed as invisible can still be welded here.
			BoundedSurface surf1 = new BoundedSurface(surfEnt1.SubentId);
			BoundedSurface surf2 = new BoundedSurface(surfEnt2.SubentId);
			WeldSurfaceSurface(surf1, surf2, 1.0, out List<Curve3d> builtCurves);
			Weld builtWeld = null;
			// Only the first intersection piece longer than 1.0 is used; any later pieces are
			// ignored.
			foreach (var crv in builtCurves)
			{
				if (crv.LengthOfCurve > 1.0)
				{
					builtWeld = new Weld(WeldType.SurfaceSurface, surfEnt1, surfEnt2, crv, 1.0, 0);
					break;
				}
			}
			if (builtWeld != null)
			{
				// Dictionary.Add throws if the editing data already holds an equal pair key.
				mEdditingWeld.mWelds.Add(new PairId(surfEnt1.SubentId, surfEnt2.SubentId), builtWeld);
			}
		}
		/// <summary>
		/// Rebuilds a weld from the two entities it references, using the weld's own type and the
		/// given width.
		/// </summary>
		public void BuildWeld(Weld weld, double weldWidth, Tolerance tol)
		{
			weld.GetEntities(out EntityGeometry ent1, out EntityGeometry ent2);
			BuildWeld(ent1, ent2, weld.Type, weldWidth);
		}
		/// <summary>
		/// Removes from Surfaces collection opposite invisble surfaces
		/// </summary>
		/// <param name="surfs">Collection of Surfaces</param>
		private void RemoveInvisibleSurfaces(ref List<BoundedSurface> surfs)
		{
			// Works on a copy so entries can be nulled during the double loop while indices into
			// surfs stay aligned.
			List<BoundedSurface> invis = new List<BoundedSurface>(surfs);
			List<Vector3d> du = null;
			Vector3d normal1 = new Vector3d();
			List<Vector3d> dv = null;
			Vector3d normal2 = new Vector3d();
			for (int i = 0; i < surfs.Count; i++)
			{
				for (int j = 0; j < surfs.Count; j++)
				{
					if (j == i)
					{
						continue;
					}
					// Only faces whose bounds touch are tested further, which skips the expensive
					// normal evaluation for distant pairs.
					if (!surfs[i].GetBound(false).IsDisjoint(surfs[j].GetBound(false)))
					{
						if (surfs[i].curveEnts[0].AsCurve().MidPoint.IsEqualTo(surfs[j].curveEnts[0].AsCurve().MidPoint)
							&& surfs[i].surfaseEnt.GeometryType != EntityGeomType.kCylinderSegment && surfs[j].surfaseEnt.GeometryType != EntityGeomType.kCylinderSegment)  //curves intersect at one point when cylinders intersected
						{
							Point3d mid = surfs[i].curveEnts[0].AsCurve().MidPoint;
							Point2d param = surfs[i].surfaseEnt.AsSurface().ParamOf(mid);
							// Evaluating with derivative order 2 also fills the surface normal at
							// the parameter of the shared midpoint.
							surfs[i].surfaseEnt.AsSurface().EvalPoint(
								param, 2, ref du, ref normal1);

							mid = surfs[j].curveEnts[0].AsCurve().MidPoint;
							param = surfs[j].surfaseEnt.AsSurface().ParamOf(mid);
							surfs[j].surfaseEnt.AsSurface().EvalPoint(
								param, 2, ref dv, ref normal2);

							// The angle is compared exactly with pi, so only exactly opposite
							// normals at the same midpoint count; then both faces are dropped.
							if (normal1.GetAngleTo(normal2).Equals(Math.PI))
							{
								invis[i] = null;
								invis[j] = null;
							}
						}
					}
				}
			}
			// Clearing and refilling the list passed by ref changes mSurfaces itself, keeping the
			// survivors in their original order.
			surfs.Clear();
			foreach (var item in invis)
			{
				if (item != null)
				{
					surfs.Add(item);
				}
			}
		}
		// Private methods
		/// <summary>
		/// Method sews splitted in welding by surface child modificators curves
		/// </summary>
		/// <param name="curves">Curves to sew</param>
		private List<NurbCurve3d> SewCurves(List<NurbCurve3d> curves)
		{
			// With fewer than two curves there is nothing to join, so the same list is returned.
			if (curves.Count < 2)
			{
				return curves;
			}
			Point3d p = new Point3d();
			List<Point3d> pnts = new List<Point3d>();
			List<NurbCurve3d> result = new List<NurbCurve3d>();
			bool addPoints = false;
			Interval intrvl;
			int fitPointsTemp;
			int curveListCount = curves.Count;
			// Each curve i is compared with curve i+1, wrapping to 0, so the last curve is also
			// compared with the first.
			int loopCount = curveListCount;
			// With two curves the wrapped pair (1,0) would repeat pair (0,1), so the loop runs
			// once and curve 1 is handled after the loop.
			if (curves.Count == 2)
			{
				loopCount--;
			}

			for (int i = 0; i < loopCount; i++)
			{
				// A polyline at index i is neither compared nor copied into the result at this
				// point.
				if (curves[i].Type == GeEntityId.gePolyline3d)
				{
					continue;
				}
				intrvl = curves[i].GetInterval();
				var x1 = curves[i].EvalPoint(intrvl.Lower);
				var x2 = curves[i].EvalPoint(intrvl.Upper);
				intrvl = curves[(i + 1) % curveListCount].GetInterval();
				var y1 = curves[(i + 1) % curveListCount].EvalPoint(intrvl.Lower);
				var y2 = curves[(i + 1) % curveListCount].EvalPoint(intrvl.Upper);
				// f1 holds when both curves share an end point or both share a start point; f2
				// holds when the start of one meets the end of the other.
				var f1 = (x2.IsEqualTo(y2) || x1.IsEqualTo(y1));
				var f2 = (x1.IsEqualTo(y2) || y1.IsEqualTo(x2));
				if (f1 || f2)
				{
					// The first curve of a chain adds its fit points once; every following joined
					// curve only appends its own.
					if (!addPoints)
					{
						fitPointsTemp = curves[i].NumFitPoints;
						// Shared starts or ends keep the stored fit point order; a start-to-end
						// join reads the fit points in reverse.
						if (f1)
						{
							for (int j = 0; j < fitPointsTemp; j++)
							{
								curves[i].GetFitPointAt(j, ref p);
								pnts.Add(p);
							}
						}
						else
						{
							for (int j = fitPointsTemp - 1; j >= 0; j--)
							{
								curves[i].GetFitPointAt(j, ref p);
								pnts.Add(p);
							}
						}

						addPoints = true;
					}
					fitPointsTemp = curves[(i + 1) % curveListCount].NumFitPoints;
					if (f1)
					{
						for (int j = 0; j < fitPointsTemp; j++)
						{
							curves[(i + 1) % curveListCount].GetFitPointAt(j, ref p);           //for building sew - curves
							pnts.Add(p);
						}
					}
					else
					{
						for (int j = fitPointsTemp - 1; j >= 0; j--)
						{
							curves[(i + 1) % curveListCount].GetFitPointAt(j, ref p);
							pnts.Add(p);
						}
					}

				}
				else if (addPoints)
				{
					// The chain breaks here; curve i was already appended as the neighbour in the
					// previous step, so the points are closed into one fitted NURBS. For curves A,
					// B, C where only A meets B, this emits AB at i = 1 and then copies C at i =
					// 2.
					result.Add(new NurbCurve3d(pnts));
					pnts = new List<Point3d>();
					addPoints = false;
				}
				else
				{
					// A curve joined to neither neighbour is copied unchanged.
					result.Add(curves[i]);
				}
			}

			// When the loop stopped before the last curve, it was never added as curves[i]. It is
			// added here unless it was already absorbed into an open sewn chain.
			if (!addPoints)                                                                 //add current curve if sewing had not done
			{
				if (loopCount < curveListCount)
				{
					result.Add(curves[curves.Count - 1]);
				}
			}
			else                                                                          //add sew if sewing have done
			{
				result.Add(new NurbCurve3d(pnts));
			}

			return result;
		}
		/// <summary>
		/// Welds one face against every edge and every face, then every face against each boundary
		/// curve of the chosen face; if the face is not in mSurfaces, nothing happens.
		/// </summary>
		public void BuildBySurface(EntityGeometry surfEnt, double weldWidth)
		{
			Predicate<BoundedSurface> pred = (BoundedSurface surf) => surf.surfaseEnt.SubentId == surfEnt.SubentId;
			BoundedSurface currSurf = mSurfaces.Find(pred);
			if (currSurf == null)
			{
				return;
			}
			foreach (var item in mCurves)
			{
				BuildWeld(currSurf, null, item, null, WeldType.CurveSurface, weldWidth);
			}
			foreach (var item in mSurfaces)
			{
				// The chosen face also meets itself here, and BuildWeld returns early for that
				// pair because both share a parent.
				BuildWeld(item, currSurf, null, null, WeldType.SurfaceSurface, weldWidth);
			}
			foreach (var item in mSurfaces)
			{
				foreach (var area in currSurf.curveEnts)
				{
					BuildWeld(item, null, area, null, WeldType.CurveSurface, weldWidth);
				}
			}
		}
		/// <summary>
		/// Central builder: a cheap box test first, then the cached seams for this pair, and only
		/// when none are cached does it compute, cache and merge new geometry.
		/// </summary>
		public void BuildWeld(BoundedSurface surf1, BoundedSurface surf2, EntityGeometry curv1, EntityGeometry curv2, WeldType wtype, double weldWidth)
		{
			BoundBlock firstBlock; BoundBlock secondBlock;
			// Picks the boxes to test; for CurveSurface, curv1 and surf1 are the inputs used, and
			// the other two arguments may be empty.
			switch (wtype)
			{
				case WeldType.CurveCurve:
					firstBlock = curv1.OrthoBndBlock;
					secondBlock = curv2.OrthoBndBlock;
					break;
				case WeldType.CurveSurface:
					firstBlock = curv1.OrthoBndBlock;
					secondBlock = new BoundBlock(surf1.GetBound(true));
					break;
				case WeldType.SurfaceSurface:
					firstBlock = new BoundBlock(surf1.GetBound(true));
					secondBlock = new BoundBlock(surf2.GetBound(true));
					break;
				default:
					firstBlock = new BoundBlock(); secondBlock = new BoundBlock();
					surf1 = new BoundedSurface(); surf2 = new BoundedSurface();
					curv1 = new EntityGeometry(); curv2 = new EntityGeometry();
					break;
			}
			// Only the first box is grown by the weld width, so parts that come within one width
			// of each other still pass the test.
			firstBlock.Swell(weldWidth);
			if (firstBlock.IsDisjoint(secondBlock))
			{
				return;
			}
			Weld builtWeld = new Weld();
			switch (wtype)
			{
				case WeldType.CurveCurve:
					builtWeld.Set(WeldType.CurveCurve, curv1, curv2, weldWidth, 0);
					// Parts of the same solid are never welded together; Set is called first so
					// the key is ready for the cache lookup.
					if (curv1.SubentId.ParentId == curv2.SubentId.ParentId)
					{
						return;
					}
					break;
				case WeldType.CurveSurface:
					builtWeld.Set(WeldType.CurveSurface, curv1, surf1.surfaseEnt, weldWidth, 0);
					if (curv1.SubentId.ParentId == surf1.surfaseEnt.SubentId.ParentId)
					{
						return;
					}
					break;
				case WeldType.SurfaceSurface:
					builtWeld.Set(WeldType.SurfaceSurface, surf1.surfaseEnt, surf2.surfaseEnt, weldWidth, 0);
					if (surf1.surfaseEnt.SubentId.ParentId == surf2.surfaseEnt.SubentId.ParentId)
					{
						return;
					}
					break;
			}

			List<Weld> validWelds = new List<Weld>();
			// Probes cached keys from the Set id upward, copying each hit; the loop relies on
			// SetId changing ParentsId, so with ids 0 and 1 cached, both are copied and the probe
			// stops at id 2.
			for (int i = 0; mWelds.TryGetValue(builtWeld.ParentsId, out Weld currWeld); i++)
			{
				validWelds.Add(new Weld(currWeld));
				builtWeld.SetId(i + 1);
			}   
			// No cached seam means this pair is computed for the first time.
			if (validWelds.Count == 0)
			{
				List<NurbCurve3d> builtCurves;
				List<Curve3d> builtSurfaces;
				switch (wtype)
				{
					case WeldType.CurveCurve:
						WeldCurveCurve(curv1.AsCurve(), curv2.AsCurve(), weldWidth, out builtCurves);
						builtSurfaces = new List<Curve3d>();
						break;
					case WeldType.CurveSurface:
						WeldCurveSurface(surf1, curv1.AsCurve(), weldWidth, out builtCurves);
						builtSurfaces = new List<Curve3d>();
						break;
					case WeldType.SurfaceSurface:
						WeldSurfaceSurface(surf1, surf2, weldWidth, out builtSurfaces);
						builtCurves = new List<NurbCurve3d>();
						break;
					default:
						builtCurves = new List<NurbCurve3d>();
						builtSurfaces = new List<Curve3d>();
						break;
				}
				int builtWeldsCount;

				if (wtype != WeldType.SurfaceSurface)
				{
					// Curve-based results are sewn into continuous chains; surface–surface results
					// are used as returned.
					builtCurves = SewCurves(builtCurves);
					builtWeldsCount = builtCurves.Count;
				}
				else
				{
					builtWeldsCount = builtSurfaces.Count;
				}
				for (int i = 0; i < builtWeldsCount; i++)
				{
					// Each piece gets its own id, so every piece of one pair has a distinct key in
					// mWelds.
					builtWeld.SetId(i);
					if (wtype == WeldType.SurfaceSurface)
					{
						builtWeld.WeldGeom = builtSurfaces[i];
					}
					else
					{
						// The simplify tolerance is one hundredth of the width, for example 0.05
						// for a width of 5; when no simpler curve comes back, the fitted curve is
						// kept.
						var simplified = builtCurves[i].Simplify(new Tolerance(weldWidth / 100.0));
						if (simplified != null)
						{
							builtWeld.WeldGeom = simplified;
						}
						else
						{
							builtWeld.WeldGeom = builtCurves[i];
						}
					}

					// The cache stores a copy, so later SetId and WeldGeom changes on builtWeld do
					// not reach it.
					mWelds.Add(new PairId(builtWeld.ParentsId), new Weld(builtWeld));
					// The piece joins the editing data only when no existing weld already covers
					// it; existing welds that it fully covers are removed.
					if (!ExistIn(mEdditingWeld.mWelds, builtWeld, out List<PairId> indices))
					{
						if (!mEdditingWeld.mWelds.ContainsKey(builtWeld.ParentsId))
						{
							mEdditingWeld.mWelds.Add(mWelds.Last().Key, mWelds.Last().Value);
						}
						foreach (var item in indices)
						{
							mEdditingWeld.mWelds.Remove(item);
						}
					}
				}
			}
			else
			{
				// Cached seams are copied into the editing data only under keys it does not hold
				// yet.
				foreach (var item in validWelds)
				{
					if (!mEdditingWeld.mWelds.ContainsKey(item.ParentsId))
					{
						mEdditingWeld.mWelds.Add(new PairId(item.ParentsId), new Weld(item));
					}
				}
			}
		}
		/// <summary>
		/// Constructs welding data
		/// </summary>
		public void BuildWeld(EntityGeometry ent1, EntityGeometry ent2, WeldType wtype, double weldWidth)
		{
			// Returns without building unless SetWeldData recorded the two parent solids as an
			// overlapping pair.
			if (!isIntersect(ent1.SubentId.ParentId, ent2.SubentId.ParentId))
			{
				return;
			}
			McObjectId surfaceId = new McObjectId();
			// The lambda captures the variable surfaceId, so each reassignment before Find changes
			// which face it matches.
			Predicate<BoundedSurface> pred = (BoundedSurface surf) => surf.surfaseEnt.SubentId == surfaceId;
			BoundedSurface surf1; BoundedSurface surf2; EntityGeometry curv1; EntityGeometry curv2;
			switch (wtype)
			{
				case WeldType.CurveCurve:
					curv1 = ent1; curv2 = ent2;
					surf1 = new BoundedSurface(); surf2 = new BoundedSurface();
					break;
				case WeldType.CurveSurface:
					// For CurveSurface, ent1 must be the face and ent2 the edge; Find gives null
					// when the face is not in mSurfaces.
					curv1 = ent2; surf2 = new BoundedSurface(); curv2 = new EntityGeometry();
					surfaceId = ent1.SubentId;
					surf1 = mSurfaces.Find(pred);
					break;
				case WeldType.SurfaceSurface:
					curv1 = new EntityGeometry(); curv2 = new EntityGeometry();
					surfaceId = ent1.SubentId;
					surf1 = mSurfaces.Find(pred);
					surfaceId = ent2.SubentId;
					surf2 = mSurfaces.Find(pred);
					break;
				default:
					surf1 = new BoundedSurface();
					surf2 = new BoundedSurface(); curv1 = new EntityGeometry(); curv2 = new EntityGeometry();
					break;
			}
			BuildWeld(surf1, surf2, curv1, curv2, wtype, weldWidth);
		}
		/// <summary>
		/// Skips welds shorter than 1, expands each remaining weld into every surface pair that
		/// contains its curve, groups the expanded welds by overlapping geometry and keeps one weld
		/// per group.
		/// </summary>
		public List<Weld> SurfacesCheck(List<Weld> startWelds, List<BoundedSurface> startSurfaces)
		{
			List<Weld> welds = new List<Weld>();
			
			foreach (var item in startWelds)
			{
				if (Pelvira.Util.FLT(item.WeldGeom.LengthOfCurve, 1.0, WeldUtil.dTol))
				{
					continue;
				}
				welds.AddRange(FindMatchingSurfaces(item, startSurfaces));
			}

			var weldGroups = GroupWeldsByGeometry(welds);
			return FilterUniqueWelds(weldGroups);
		}

		private List<Weld> FindMatchingSurfaces(Weld weld, List<BoundedSurface> allSurfaces)
		{
			var matchingWelds = new List<Weld>();
			var geom = weld.WeldGeom;

			foreach (var surface1 in allSurfaces)
			{
				// Only faces of other solids are paired, and each ordered pair is visited, so a
				// match is listed once as (a, b) and once as (b, a).
				var otherSurfaces = allSurfaces.Where(s => s.surfaseEnt.SubentId.ParentId != surface1.surfaseEnt.SubentId.ParentId);
				foreach (var surface2 in otherSurfaces)
				{
					if (surface1.Contains(geom) && surface2.Contains(geom))
					{
						matchingWelds.Add(new Weld(weld));
						matchingWelds.Last().SurfEnt1 = surface1.surfaseEnt;
						matchingWelds.Last().SurfEnt2 = surface2.surfaseEnt;
					}
				}
			}
			return matchingWelds;
		}
		/// <summary>
		/// A cylinder segment gets a GeCylinder built from its cylinder surface; any other geometry
		/// is returned as its plain surface.
		/// </summary>
		private SurfaceEnt3d GetSurface(EntityGeometry geometry)
		{
			if (geometry.GeometryType == EntityGeomType.kCylinderSegment)
			{
				return new GeCylinder(geometry.GetCylinderSurf());
			}
			return geometry.AsSurface();
		}
		/// <summary>
		/// Greedy grouping: each weld is compared only with the first member of each existing
		/// group, so the result depends on input order.
		/// </summary>
		private List<List<Weld>> GroupWeldsByGeometry(List<Weld> welds)
		{
			var groups = new List<List<Weld>>();

			foreach (var newWeld in welds)
			{
				bool foundGroup = false;
				var newGeom = (EntityGeometry)newWeld.WeldGeom;

				foreach (var group in groups)
				{
					var existingGeom = (EntityGeometry)group[0].WeldGeom;

					var overlapping = newGeom.CurvesOverlappingStatus(existingGeom, mTol);
					if (overlapping == EntityGeometry.GeomOverlappingStatus.Overlapped)
					{
						group.Add(newWeld);
						foundGroup = true;
						break;
					}

				}

				if (!foundGroup)
				{
					groups.Add(new List<Weld> { newWeld });
				}
			}

			return groups;
		}
		
		private List<Weld> FilterUniqueWelds(List<List<Weld>> weldGroups)
		{
			var filteredWelds = new List<Weld>();

			foreach (var group in weldGroups)
			{
				var bestWeld = FindValidWeld(group);
				if (bestWeld != null)
				{
					filteredWelds.Add(bestWeld);
				}
			}

			return filteredWelds;
		}
		

		/// <summary>
		/// Prefers a weld whose surface normals are almost parallel; otherwise the last weld whose
		/// normals are not nearly opposite is returned, or null.
		/// </summary>
		private Weld FindValidWeld(List<Weld> group)
		{
			Weld bestWeld = null;

			foreach (var weld in group)
			{

				Vector3d normal1 = WeldUtil.GetSurfNormal(weld.WeldGeom.MidPoint, weld.SurfEnt1);
				Vector3d normal2 = WeldUtil.GetSurfNormal(weld.WeldGeom.MidPoint, weld.SurfEnt2);
				double angle = normal1.GetAngleTo(normal2);



				// An angle under 3 degrees is taken at once and ends the search.
				if (Pelvira.Util.FLT(angle, Pelvira.Util.A2R(3), WeldUtil.dTol))
				{
					bestWeld = weld;
					break;
				}

				// True for angles up to about 179 degrees, since GetAngleTo stays within 0..pi;
				// for angles 90 and 180 degrees the 90-degree weld is kept.
				if (!Pelvira.Util.FGT(angle, Pelvira.Util.A2R(179), WeldUtil.dTol) || !Pelvira.Util.FLT(angle, Pelvira.Util.A2R(181), WeldUtil.dTol))
				{
					bestWeld = weld;
				}
			}

			return bestWeld;
		}

		/// <summary>
		/// Draws an arrow, a cone plus a cylinder shaft, pointing out of the weld end nearer the
		/// capture point, and records in mState which end it used.
		/// </summary>
		public void DrawMark(Weld weld)
		{
			if (weld.mTempInterval == null)
			{
				return;
			}
			Interval interval = weld.mTempInterval;
			Point3d fp = weld.WeldGeom.EvalPoint(interval.Lower);
			Point3d sp = weld.WeldGeom.EvalPoint(interval.Upper);

			List<Vector3d> dv = new List<Vector3d>();
			double td = fp.DistanceTo(mCapturePoint);
			double th = sp.DistanceTo(mCapturePoint);
			double weldBlockSizeMult;
			Cone cone;
			Cylinder cyl;
			EntityGeometry tEntGeom;
			// td > th means the capture point is nearer the end point, so the arrow goes at the
			// interval's upper end.
			if (td > th)
			{
				// The size follows on-screen pixel size, so the arrow keeps a steady screen size;
				// with width 2 and pixel size 0.1 it is 3, giving a cone offset of 4.5, radius
				// 0.5, shaft radius 0.25 and length 3.
				weldBlockSizeMult = 15 * MadeWelds.mWidth * McDocumentsManager.GetActiveSheet().ActiveView.GetPixelSize(sp);
				// Derivative order 1 fills dv with the tangent at the end; the tangent is
				// normalised below so offsets are in model units.
				weld.WeldGeom.EvalPoint(interval.Upper, 1, ref dv);
				if (dv == null)
				{
					return;
				}
				dv[0] = dv[0].GetNormal();
				cone = new Cone(sp + 3 * dv[0] * weldBlockSizeMult / 2, dv[0], weldBlockSizeMult / 6, 0.0, weldBlockSizeMult);
				cyl = new Cylinder(sp + dv[0] * weldBlockSizeMult / 2, dv[0], weldBlockSizeMult / 12, weldBlockSizeMult);


				mState.fromStart = false;
			}
			else
			{
				weldBlockSizeMult = 15 * MadeWelds.mWidth * McDocumentsManager.GetActiveSheet().ActiveView.GetPixelSize(fp);
				weld.WeldGeom.EvalPoint(interval.Lower, 1, ref dv);
				if (dv == null)
				{
					return;
				}
				dv[0] = dv[0].GetNormal();
				// At the start the tangent is negated so the arrow points away from the weld.
				cone = new Cone(fp - 3 * dv[0] * weldBlockSizeMult / 2, -dv[0], weldBlockSizeMult / 6, 0.0, weldBlockSizeMult);
				cyl = new Cylinder(fp - dv[0] * weldBlockSizeMult / 2, -dv[0], weldBlockSizeMult / 12, weldBlockSizeMult);

				mState.fromStart = true;
			}
			tEntGeom = cone;
			tEntGeom.Weight = 1000;
			tEntGeom.Color = System.Drawing.Color.MediumSpringGreen;

			mTG.Show(tEntGeom);

			tEntGeom = cyl;
			tEntGeom.Weight = 1000;
			tEntGeom.Color = Color.MediumSpringGreen;
			mTG.Show(tEntGeom);
		}
		/// <summary>
		/// Draws weld at exact weld parameter in context viewer
		/// </summary>
		/// <param name="weld">Weld to draw</param>
		public void DrawWeld(Weld weld)
		{
			EntityGeometry entgeom = new EntityGeometry();
			if (weld.WeldGeom == null)
			{
				return;
			}
			Curve3d drawgeom = weld.WeldGeom.Clone() as Curve3d;
			if (drawgeom == null)
			{
				return;
			}
			else if (drawgeom.Type == GeEntityId.geNurbCurve3d)
			{
				(drawgeom as NurbCurve3d).HardTrimByParams(weld.mTempInterval.Lower, weld.mTempInterval.Upper);
			}
			else
			{
				drawgeom.SetInterval(new Interval(weld.mTempInterval));
			}
			entgeom = new EntityGeometry(drawgeom);
			Interval tt = weld.WeldGeom.GetInterval();



			// The weight scales with the editing width; a width of 0.5 gives 5000.
			entgeom.Weight = (int)(10000 * mEdditingWeld.mWidth);
			// The chosen weld is orange while not choosing and deep sky blue while choosing; all
			// other welds are dodger blue.
			if (weld.Equals(mState.ChooseWeld))
			{
				if (!mState.chosing)
				{
					entgeom.Color = Color.Orange;
				}
				else
				{
					entgeom.Color = Color.DeepSkyBlue;
				}
			}
			else
			{
				entgeom.Color = Color.DodgerBlue;
			}


			mTG.Show(entgeom);
		}
		/// <summary>
		/// Measures from a point to triangle meshes whose face indices come in threes. With
		/// underSurface set, only triangles the point projects into count; otherwise triangle edges
		/// count as well. double.MaxValue means no triangle qualified.
		/// </summary>
		private double DistanceToBoundedSurface(Point3d pnt, List<Image3d> images, bool underSurface) //image - mesh
		{
			LineSeg3d seg = new LineSeg3d();
			Point3d[] face = new Point3d[3];

			Plane3d plane = new Plane3d();
			double minDist = double.MaxValue;
			foreach (var image in images)
			{
				for (int i = 0, num = image.NumFaceIndices; i < num; i += 3)
				{
					bool isOnSurface = false;
					face[0] = image.GetFacePoint(image.GetFacePointIndex(i));
					face[1] = image.GetFacePoint(image.GetFacePointIndex(i + 1));
					face[2] = image.GetFacePoint(image.GetFacePointIndex(i + 2));
					int iv_next = 0;

					plane.Set(face[0], face[1], face[2]);
					double dist = plane.DistanceTo(pnt);
					int pos = 0;
					int neg = 0;
					double nullable = 0;
					for (int j = 0; j < 3; j++)
					{
						iv_next = (j + 1) % 3;
						Vector3d first = pnt - face[j];
						Vector3d second = pnt - face[iv_next];
						// A point lying on a vertex has distance zero, which also avoids a
						// zero-length edge vector below.
						if (first.IsZeroLength())
						{
							return 0;
						}
						// The sign of this product tells which side of edge j the point's
						// projection falls on; neg counts non-zero edges and pos sums their signs.
						nullable = first.CrossProduct(second).DotProduct(plane.Normal);
						if (!WeldUtil.Equ(Math.Abs(nullable), 0))
						{
							neg++;
							if (nullable > 0)
							{
								pos++;
							}
							else
							{
								pos--;
							}
						}
					}

					// Inside, all three signs match (neg 3, pos ±3); on an edge, one term is zero
					// (neg 2, pos ±2); near a vertex neg is 1. A mixed outside case gives neg 3
					// and pos ±1, which fails.
					if (Math.Abs(pos) > 1 && neg > 1 || neg == 1)
					{
						isOnSurface = true;
					}
					if (isOnSurface && dist < minDist)
					{
						minDist = dist;
					}
					if (!underSurface)
					{
						// Distances to the three edges make points beside a triangle count as near
						// it.
						for (int j = 0; j < 3; j++)
						{
							seg.Set(face[j], face[(j + 1) % 3]);
							double d = seg.DistanceTo(pnt);
							if (d < minDist)
							{
								minDist = d;
							}
						}
					}
				}

			}
			return minDist;
		}
		/// <summary>
		/// In perpendicular mode, the foot of the normal must lie inside the curve's interval; if
		/// it does not, or if no normal point is found, double.MaxValue is returned.
		/// </summary>
		private double DistanceToCurve(Point3d pnt, Curve3d crv, bool distanceStraightNormal)
		{
			if (distanceStraightNormal)
			{
				if (crv.GetNormalPoint(pnt, out Point3dOnCurve normp))
				{
					if (!crv.GetInterval().Contains(normp.Parameter))
					{
						return double.MaxValue;
					}
					else
					{
						return pnt.DistanceTo(normp.Pnt3d);
					}
				}
			}
			else
			{
				return crv.DistanceTo(pnt);
			}
			return double.MaxValue;
		}
		/// <summary>
		/// Samples curv1, tracks runs of samples within weldTol of curv2, finds the run ends by
		/// bisection, then builds each seam through the midpoints between curv1 and its closest
		/// points on curv2.
		/// </summary>
		private bool WeldCurveCurve(Curve3d curv1, Curve3d curv2, double weldTol, out List<NurbCurve3d> result)
		{
			if (curv1 == null || curv2 == null)
			{
				result = new List<NurbCurve3d>();
				return false;
			}
			Interval currIntrvl = new Interval(curv1.GetInterval());
			Curve3d clone = (Curve3d)curv1.Clone();
			List<double> prms = new List<double>();
			List<Point3d> pnts = new List<Point3d>();
			List<Interval> intervalList = new List<Interval>();
			clone.Length(currIntrvl.Lower, currIntrvl.Upper);
			// Ten extra subdivisions are requested; a line segment therefore gives 11 samples.
			pnts = getProovePoints(curv1, out prms, 10);
			int prCount = pnts.Count;
			// Starts as true so a run that begins at the first sample keeps the interval's lower
			// end.
			bool isFacting = true;
			for (int i = 0; i < prms.Count; i++)
			{
				if (DistanceToCurve(pnts[i], curv2, true) > weldTol)
				{
					if (isFacting && i > 0)//if we come from Weldable to non-Weldable
					{
						// Arguments are passed swapped on purpose for this overload, so the
						// bisection evaluates curv1 and measures to curv2 between the last near
						// and the first far sample.
						currIntrvl.Set(currIntrvl.Lower, GetParamPointOnDist(curv2, curv1,
							new Interval(prms[i - 1], prms[i]), weldTol));
						// A closed run must exceed half the tolerance plus the point tolerance;
						// with weldTol 4 a run of length 2 or less is dropped.
						if (curv1.Length(currIntrvl.Lower, currIntrvl.Upper) > (weldTol / 2 + mTol.EqualPoint))
						{
							intervalList.Add(new Interval(currIntrvl));
						}
					}
					isFacting = false;
				}
				else // if we come from non-Weldable to Weldable
				{
					if (i > 0 && !isFacting)
					{
						currIntrvl.Set(GetParamPointOnDist(curv2, curv1,
							new Interval(prms[i - 1], prms[i]), weldTol), currIntrvl.Upper);
					}
					isFacting = true;
				}
			}
			// A run still open at the last sample runs to the last sample parameter and is kept
			// whatever its length.
			if (isFacting)
			{
				currIntrvl.Set(currIntrvl.Lower, prms[prms.Count - 1]);
				intervalList.Add(new Interval(currIntrvl));
			}
			result = new List<NurbCurve3d>();
			var secs = new List<Point3d>();
			foreach (var intrvl in intervalList) //make weldable parts overlapping
			{
				// A run is used only if its midpoint is near curv2, which rejects runs that touch
				// curv2 only at their ends.
				if (DistanceToCurve(curv1.EvalPoint((intrvl.Lower + intrvl.Upper) / 2), curv2, true) < weldTol)
				{
					// prCount + 1 evenly spaced points; 11 samples give 12 seam points.
					double step = intrvl.Length / prCount;
					secs.Clear();
					NurbCurve3d seam;
					for (int i = 0; i <= prCount; i++)
					{
						Point3d pnt1 = curv1.EvalPoint(intrvl.Lower + step * i);
						Point3d pnt2 = curv2.ClosestPointTo(pnt1);
						Point3d pnt3 = Point3d.Origin + (((pnt1.GetAsVector() + pnt2.GetAsVector()) / 2));
						secs.Add(pnt3);
					}

					seam = new NurbCurve3d(secs);
					result.Add(seam);
				}
			}
			return (result.Count > 0);
		}
		/// <summary>
		/// Finds by bisection the parameter on the curve where the distance to the surface equals the weld width
		/// </summary>
		/// <param name="images">Collection of images to check</param>
		/// <param name="crv">Curve to make weld</param>
		/// <param name="intrvl">Interval</param>
		/// <returns>Parameter on curv, upon which specified weld width</returns>
		private double GetParamPointOnDist(List<Image3d> images, Curve3d crv, Interval intrvl, double weldWidth)
		{
			double x1 = intrvl.Lower;
			double x2 = intrvl.Upper;
			double c = 0;
			int k = 0;
			Func<double, double> func = x => weldWidth - DistanceToBoundedSurface(crv.EvalPoint(x), images, true);
			double y1 = 0;
			double y2 = 0;
			double y3 = 0;
			do
			{
				k++;
				c = (x1 + x2) / 2;
				y1 = func(x1);
				y2 = func(x2);
				y3 = func(c);
				if (y1 * y3 < 0)
				{
					x2 = c;
				}
				else
				{
					x1 = c;
				}
			} while (!WeldUtil.Equ(Math.Abs(x2 - x1), 0) && k < 50);
			return (x1 + x2) / 2;
		}
		/// <summary>
		/// Same bisection for curves: the second curve is evaluated at x and measured against the
		/// first.
		/// </summary>
		private double GetParamPointOnDist(Curve3d curv1, Curve3d curv2, Interval intrvl, double weldWidth)
		{
			double x1 = intrvl.Lower;
			double x2 = intrvl.Upper;
			double c = 0;
			int k = 0;
			Func<double, double> func = x => weldWidth - DistanceToCurve(curv2.EvalPoint(x), curv1, true);
			double y1 = 0;
			double y2 = 0;
			double y3 = 0;
			do
			{
				k++;
				c = (x1 + x2) / 2;
				y1 = func(x1);
				y2 = func(x2);
				y3 = func(c);
				if (y1 * y3 < 0)
				{
					x2 = c;
				}
				else
				{
					x1 = c;
				}
			} while (!WeldUtil.Equ(Math.Abs(x2 - x1), 0) && k < 50);
			return (x1 + x2) / 2;
		}
		/// <summary>
		/// Samples a curve uniformly; a division count below 2 yields no points. Lines use the
		/// given count, circular arcs one more, elliptic arcs two more, NURBS each knot span, and
		/// all other types 10.
		/// </summary>
		private List<Point3d> getProovePoints(Curve3d crv, out List<double> prms, int additionalDivision = 1)
		{
			Func<double, double, int, List<Point3d>> pntDiv = (lower, upper, countDivision) =>
			{
				List<Point3d> pnts = new List<Point3d>();
				if (countDivision < 2)
				{
					return pnts;
				}
				double step = (upper - lower) / countDivision;
				for (int i = 0; i < countDivision + 1; i++)
				{
					pnts.Add(crv.EvalPoint(lower + step * i));
				}
				return pnts;
			};
			Func<double, double, int, List<double>> parmDiv = (lower, upper, countDivision) =>
			{
				List<double> prms = new List<double>();
				if (countDivision < 2)
				{
					return prms;
				}
				double step = (upper - lower) / countDivision;
				for (int i = 0; i < countDivision + 1; i++)
				{
					prms.Add(lower + step * i);
				}
				return prms;
			};
			List<Point3d> pnts = new List<Point3d>();
			prms = new List<double>();
			Interval intrvl = crv.GetInterval();
			switch (crv.Type)
			{
				case GeEntityId.geLineSeg3d:
					// With the default division of 1, a line segment yields no points at all.
					pnts.AddRange(pntDiv(intrvl.Lower, intrvl.Upper, additionalDivision));
					prms.AddRange(parmDiv(intrvl.Lower, intrvl.Upper, additionalDivision));
					break;
				case GeEntityId.geCircArc3d:
					additionalDivision++;
					pnts.AddRange(pntDiv(intrvl.Lower, intrvl.Upper, additionalDivision));
					prms.AddRange(parmDiv(intrvl.Lower, intrvl.Upper, additionalDivision));
					break;
				case GeEntityId.geEllipArc3d:
					additionalDivision += 2;
					pnts.AddRange(pntDiv(intrvl.Lower, intrvl.Upper, additionalDivision));
					prms.AddRange(parmDiv(intrvl.Lower, intrvl.Upper, additionalDivision));
					break;
				// Each knot span gives its own evenly spaced samples, so the point at a shared
				// knot appears twice and a zero-length span repeats one point.
				case GeEntityId.geNurbCurve3d:
					var knots = (crv as NurbCurve3d).Knots;
					for (int i = 0; i < (knots as IEnumerable<double>).Count() - 1; i++)
					{
						pnts.AddRange(pntDiv(knots[i], knots[i + 1], additionalDivision));
						prms.AddRange(parmDiv(knots[i], knots[i + 1], additionalDivision));
					}
					break;
				default:
					pnts.AddRange(pntDiv(intrvl.Lower, intrvl.Upper, 10));
					prms.AddRange(parmDiv(intrvl.Lower, intrvl.Upper, 10));
					break;
			}

			return pnts;
		}
		/// <summary>
		/// Tests whether a curve lies on the face near its boundary. It returns true with
		/// fulloverlap true when every sample is within weldWidth of both the face and a boundary
		/// curve. For plane faces not near any boundary it returns true with fulloverlap telling
		/// whether the start point is near the face; in every other case it returns false.
		/// </summary>
		private bool Isoverlap(BoundedSurface bndSurf, Curve3d crv, Interval ivl, double weldWidth, out bool fulloverlap)
		{
			List<Point3d> pnts = new List<Point3d>();
			switch (crv.Type)
			{
				case GeEntityId.geLineSeg3d:
					var ls = crv as LineSeg3d;
					pnts.Add(ls.EvalPoint(ivl.Lower));
					pnts.Add(ls.EvalPoint(ivl.Upper));
					break;
				case GeEntityId.geCircArc3d:
					var ca = crv as CircArc3d;
					// For arcs and elliptic arcs the passed interval is replaced by the curve's
					// own interval.
					ivl = ca.GetInterval();
					pnts.Add(ca.EvalPoint(ivl.Lower));
					pnts.Add(ca.EvalPoint((ivl.Lower + ivl.Upper) / 2));
					pnts.Add(ca.EvalPoint(ivl.Upper));
					break;
				case GeEntityId.geEllipArc3d:
					var ea = crv as EllipArc3d;
					ivl = ea.GetInterval();
					pnts.Add(ea.EvalPoint(ivl.Lower));
					pnts.Add(ea.EvalPoint((ivl.Lower * 2 + ivl.Upper) / 3));
					pnts.Add(ea.EvalPoint((ivl.Lower + ivl.Upper * 2) / 3));
					pnts.Add(ea.EvalPoint(ivl.Upper));
					break;
				case GeEntityId.geNurbCurve3d:
					var nc = crv as NurbCurve3d;
					Point3d p = new Point3d();
					for (int i = 0, num = nc.NumFitPoints; i < num; i++)
					{
						nc.GetFitPointAt(i, ref p);
						pnts.Add(p);
					}
					break;
			}
			// Curve types with no sampling rule give no points and count as no overlap.
			if (pnts.Count == 0)
			{
				fulloverlap = false;
				return false;
			}
			bool overlap = true;
			foreach (var pnt in pnts)
			{
				// Any sample farther than weldWidth from the face mesh ends the test with no
				// overlap.
				if (DistanceToBoundedSurface(pnt, bndSurf.images, true) > weldWidth)
				{
					fulloverlap = false;
					return false;
				}
				overlap = false;
				foreach (var ent in bndSurf.curveEnts)
				{
					Curve3d surfCrv = ent.AsCurve();
					if (DistanceToCurve(pnt, surfCrv, true) < weldWidth)
					{
						overlap = true;
						break;
					}
				}
				// Stops at the first sample not near any boundary curve, leaving overlap false.
				if (!overlap)
				{
					break;
				}
			}
			if (overlap)
			{
				fulloverlap = true;
				return true;
			}

			Point3d start = new Point3d();
			if (bndSurf.surfaseEnt.GeometryType == EntityGeomType.kPlaneSegment)
			{
				bool overlapped = false;
				foreach (var item in bndSurf.curveEnts)
				{
					var surf_crv = item.AsCurve();
					// On a plane face, a curve that comes within weldWidth of any boundary curve
					// is rejected.
					if (crv.DistanceTo(surf_crv) < weldWidth)
					{
						overlapped = true;
						break;
					}
				}
				if (overlapped)
				{
					fulloverlap = false;
					return false;
				}
				if (crv.HasStartPoint(ref start))
				{
					double dist = DistanceToBoundedSurface(start, bndSurf.images, false);
					fulloverlap = dist < weldWidth;
					return true;
				}
			}
			fulloverlap = false;
			return false;
			
		}

		/// <summary>
		/// Finds the parts of a curve within weldWidth of a face and turns each into a seam halfway
		/// between the curve and the face.
		/// </summary>
		private bool WeldCurveSurface(BoundedSurface surf, Curve3d crv, double weldWidth, out List<NurbCurve3d> result)
		{
			if (crv == null || surf.images == null)
			{
				result = new List<NurbCurve3d>();
				return false;
			}
			Interval currIntrvl = new Interval(crv.GetInterval());
			Curve3d clone = (Curve3d)crv.Clone();
			List<double> prms; List<Point3d> pnts;
			List<Interval> intervalList = new List<Interval>();
			bool isAutoweld = true;
			// An overlap result decides the whole curve: a full overlap makes it one run, and a
			// partial one produces no weld.
			if (Isoverlap(surf, clone, currIntrvl, weldWidth, out isAutoweld))
			{
				if (!isAutoweld)
				{
					result = new List<NurbCurve3d>();
					return false;
				}
				intervalList.Add(currIntrvl);
			}
			else
			{
				// Otherwise runs are found exactly as in WeldCurveCurve, but with distances
				// measured to the face mesh.
				clone.Length(currIntrvl.Lower, currIntrvl.Upper);
				pnts = getProovePoints(crv, out prms, 10);
				bool isFacting = true;
				for (int i = 0; i < prms.Count; i++)
				{
					if (DistanceToBoundedSurface(pnts[i], surf.images, true) > weldWidth)
					{
						if (isFacting && i > 0)//if we come from Weldable to non-Weldable
						{
							currIntrvl.Set(currIntrvl.Lower, GetParamPointOnDist(surf.images, crv,
								new Interval(prms[i - 1], prms[i]), weldWidth));
							if (crv.Length(currIntrvl.Lower, currIntrvl.Upper) > (weldWidth / 2 + mTol.EqualPoint))
							{
								intervalList.Add(new Interval(currIntrvl));
							}
						}
						isFacting = false;
					}
					else // if we come from non-Weldable to Weldable
					{
						if (i > 0 && !isFacting)
						{
							currIntrvl.Set(GetParamPointOnDist(surf.images, crv,
								new Interval(prms[i - 1], prms[i]), weldWidth), currIntrvl.Upper);
						}
						isFacting = true;
					}
				}
				if (isFacting)
				{
					currIntrvl.Set(currIntrvl.Lower, prms[prms.Count - 1]);
					intervalList.Add(new Interval(currIntrvl));
				}
			}

			result = new List<NurbCurve3d>();
			foreach (var intrvl in intervalList) //make weldable parts overlapping
			{
				if (DistanceToBoundedSurface(crv.EvalPoint((intrvl.Lower + intrvl.Upper) / 2), surf.images, true) < weldWidth)
				{
					// Roughly one seam point per weld width, and never fewer than three points; a
					// run of length 30 with width 4 gives 7 steps and 8 points.
					int mul = (int)(crv.Length(intrvl.Lower, intrvl.Upper) / weldWidth);
					if (mul < 2)
					{
						mul = 2;
					}
					double step = intrvl.Length / mul;
					List<Point3d> secs = new List<Point3d>();
					NurbCurve3d seam; EntityGeometry surf1; Vector3d startToClosestSurf1;
					Vector3d endToClosestSurf1; Vector3d startToEnd1; double termCoff; double dotProduct;
					for (int i = 0; i <= mul; i++)
					{
						Point3d pnt1 = crv.EvalPoint(intrvl.Lower + step * i);
						// The midpoint between the curve and its closest face point puts the seam
						// in the middle of the gap.
						Point3d pnt2 = surf.surfaseEnt.GetClosestPointTo(pnt1, false);
						Point3d pnt3 = Point3d.Origin + (((pnt1.GetAsVector() + pnt2.GetAsVector()) / 2));
						secs.Add(pnt3);
					}

					seam = new NurbCurve3d(secs);
					surf1 = surf.surfaseEnt;

					startToClosestSurf1 = seam.StartPoint - surf1.GetClosestPointTo(seam.StartPoint, false);                        //using for removal selves welds
					endToClosestSurf1 = seam.EndPoint - surf1.GetClosestPointTo(seam.EndPoint, false);
					startToEnd1 = seam.StartPoint - seam.EndPoint;

					// These are cosines between the seam chord and the end-to-face directions; the
					// seam is kept if either end's direction is more than about 25.8 degrees off
					// the chord (absolute cosine below 0.9).
					termCoff = endToClosestSurf1.GetNormal().DotProduct(startToEnd1.GetNormal());
					dotProduct = startToClosestSurf1.GetNormal().DotProduct(startToEnd1.GetNormal());

					if (Math.Abs(termCoff) < 0.9 || Math.Abs(dotProduct) < 0.9)     //self welds can be only perpendicular or same direction as the curve
					{
						result.Add(seam.Clone() as NurbCurve3d);
					}
				}
			}
			return (result.Count > 0);
		}
		/// <summary>
		/// Seams are the intersection curves of the two faces, or their overlapping boundary curves
		/// when the intersection gives none. They are cut at every solid edge, and a piece is kept
		/// only if its middle lies within weldTol of both face meshes.
		/// </summary>
		private bool WeldSurfaceSurface(BoundedSurface surf1, BoundedSurface surf2, double weldTol, out List<Curve3d> result)
		{

			if (surf1.images == null || surf2.images == null)
			{
				result = new List<Curve3d>();
				return false;
			}
			Curve3d[] crvsNew;
			Point3d[] points;
			int curvCount = 0;
			curvCount = Mc3D.Service.IntersectSurfaces(surf1.surfaseEnt, surf2.surfaseEnt, out crvsNew, out points, mTol);


			List<Curve3d> overlaps = new List<Curve3d>();
			EntityGeometry tt = null;
			if (curvCount <= 0) // if surfaces are on one plane -->  curves can be overlapped
			{
				foreach (var curve1 in surf1.curveEnts)
				{
					foreach (var curve2 in surf2.curveEnts)
					{
						// The ref argument tt receives the overlapping portion found for this pair
						// of boundary curves.
						var ov = curve1.CurvesOverlappingStatus(curve2, mTol, ref tt);
						if (ov == EntityGeometry.GeomOverlappingStatus.Overlapped)
						{
							Curve3d overlap = tt.AsCurve();
							if (overlap != null && !overlaps.Contains(overlap))
							{
								overlaps.Add(overlap);
							}
						}
						else if (ov == EntityGeometry.GeomOverlappingStatus.BaseOverlapped)
						{
							Curve3d overlap = tt.AsCurve();
							// A partial base overlap counts only when longer than 1, which drops
							// tiny shared pieces.
							if (overlap != null && !overlaps.Contains(overlap) && Util.FGT(tt.AsCurve().LengthOfCurve, 1.0, WeldUtil.dTol))
							{
								overlaps.Add(overlap);
							}
						}
					}
				}

			}
			if (overlaps.Count < 1 && curvCount < 1)
			{
				result = new List<Curve3d>();
				return false;
			}
			// Any found overlaps replace the intersection curves entirely.
			if (overlaps.Count > 0)
			{
				crvsNew = overlaps.ToArray();

			}
			result = new List<Curve3d>();
			Interval currIntrvl;
			foreach (var crv in crvsNew)
			{
				List<double> distincParams = new List<double>();
				currIntrvl = crv.GetInterval();
				CurveCurveInt3d cci3d = new CurveCurveInt3d();
				distincParams.Add(currIntrvl.Lower);
				// Every parameter where the curve crosses any solid edge becomes a cut point, so a
				// seam does not run across an edge.
				foreach (var item in mCurves)
				{
					Curve3d crvGeom = item.AsCurve();
					if (crvGeom != null)
					{
						cci3d.Set(crv, crvGeom, new Vector3d(), mTol);
						for (int i = 0, count = cci3d.NumIntPoints; i < count; i++)
						{
							distincParams.Add(crv.ParamOf(cci3d.IntPoint(i), mTol));
						}
					}
				}
				distincParams.Add(currIntrvl.Upper);
				distincParams.Sort();
				for (int i = 0; i < distincParams.Count - 1; i++)
				{
					// For an unbounded curve the first and last pieces reach to infinite
					// parameters and are skipped.
					if (currIntrvl.IsUnBounded() && (i == 0 || i == distincParams.Count - 2))
					{
						continue;
					}
					double avg =
						DistanceToBoundedSurface(crv.EvalPoint((distincParams[i] + distincParams[i + 1]) / 2),
						surf1.images, true);
					double avg2 =
						DistanceToBoundedSurface(crv.EvalPoint(
						(distincParams[i] + distincParams[i + 1]) / 2), surf2.images, true);
					bool mid = avg < weldTol;
					bool mid2 = avg2 < weldTol;

					if (mid && mid2)
					{
						Curve3d crvtoadd;
						
						// Linear pieces become bounded segments between the cut points; other
						// curves are cloned and restricted to the piece's interval.
						if(crv.IsKindOf(GeEntityId.geLinearEnt3d))
						{
							crvtoadd = new LineSeg3d(crv.EvalPoint(distincParams[i]), crv.EvalPoint(distincParams[i + 1]));
						}
						else
						{
							crvtoadd = crv.Clone() as Curve3d;
							crvtoadd.SetInterval(new Interval(distincParams[i], distincParams[i + 1]));
						}
						
						result.Add(crvtoadd.Clone() as Curve3d);
					}
				}
			}
			return (result.Count > 0);
		}
		#endregion
		#region PUBLIC_METHODS_OTHERS
		/// <summary>
		/// Replaces the editing data and appends every solid pair (i &lt; j) whose boxes overlap
		/// once the first box is swelled by the new width; isIntersect later reads these pairs.
		/// </summary>
		public void SetWeldData(WeldData data)
		{
			mEdditingWeld = data;
			for (int i = 0; i < mSolidIds.Count; i++)
			{
				McDbEntity ent = mSolidIds[i].GetObjectOfType<McDbEntity>();
				if (ent != null)
				{
					var blc = ent.BoundingBox;
					blc.Swell(data.mWidth);
					for (int j = i + 1; j < mSolidIds.Count; j++)
					{
						ent = mSolidIds[j].GetObjectOfType<McDbEntity>();
						var blc2 = ent.BoundingBox;
						if (!blc.IsDisjoint(blc2))
						{
							mIntersectedSolids.Add(new PairId(mSolidIds[i], mSolidIds[j]));
						}
					}
				}
			}
		}
		/// <summary>
		/// Compares the new weld with every other weld in the dictionary at six points on each. It
		/// returns true when all points of the new weld lie within half a width of an existing
		/// weld. Keys of existing welds lying wholly along the new one are collected in indices.
		/// </summary>
		public bool ExistIn(Dictionary<PairId, Weld> welds, Weld newWeld, out List<PairId> indices)
		{
			indices = new List<PairId>();
			bool a1 = true, a2 = true; //proove weld and user weld
			Interval intervalOfUsersWeld = newWeld.WeldGeom.GetInterval();
			int pointsCheck = 5;                 //amount of points for proove in method
			// Both boxes are swelled by a quarter width as a quick pre-filter; with width 4 each
			// grows by 1 before the point checks.
			BoundBlock usersWeldBlc = newWeld.WeldGeom.boundBlock();
			usersWeldBlc.Swell(mEdditingWeld.mWidth / 4);
			foreach (var item in welds)
			{
				Weld itWeld = item.Value;
				if (itWeld.Equals(newWeld))
				{
					continue;
				}
				a1 = true; a2 = true;
				if (itWeld.WeldGeom == null)
				{
					continue;
				}
				BoundBlock itWeldBlc = itWeld.WeldGeom.boundBlock();
				itWeldBlc.Swell(mEdditingWeld.mWidth / 4);
				if (usersWeldBlc.IsDisjoint(itWeldBlc))
				{
					continue;
				}
				Interval intervalOfProovingWeld = itWeld.WeldGeom.GetInterval();
				double stepUsers = intervalOfUsersWeld.Length / pointsCheck;
				double stepProove = intervalOfProovingWeld.Length / pointsCheck;
				// Six points per curve, from i = 0 to 5, spread evenly over each interval.
				for (int i = 0; i < pointsCheck + 1; i++)
				{
					// a1 tracks whether the existing weld lies along the new weld, and a2 whether
					// the new weld lies along the existing one; the loop ends once both have
					// failed.
					Point3d userPoint = itWeld.WeldGeom.EvalPoint(
						intervalOfProovingWeld.Lower + stepProove * i);
					double distUsersFromProove = newWeld.WeldGeom.DistanceTo(userPoint);
					if (distUsersFromProove > (MadeWelds.mWidth / 2))
					{
						a1 = false;
						if (!a2)
						{
							break;
						}
					}


					Point3d proovePoint = newWeld.WeldGeom.EvalPoint(intervalOfUsersWeld.Lower + stepUsers * i);
					double distProoveFromUsers = itWeld.WeldGeom.DistanceTo(proovePoint);
					if (distProoveFromUsers > (MadeWelds.mWidth / 2))
					{
						a2 = false;
						if (!a1)
						{
							break;
						}
					}
				}
				// Coverage by the new weld is only recorded when the new weld itself is not
				// covered.
				if (a2)
				{
					return true;
				}
				else if (a1)
				{
					indices.Add(item.Key);
				}
			}
			return false;
		}
		/// <summary>
		/// Picks the weld nearest a picking line, computing any missing seams for primitives near a
		/// ray through the model along that line. It returns false when too many candidates lie
		/// near the ray. Otherwise it returns whether any weld was chosen.
		/// </summary>
		public bool BuildWeldByLine(LineSeg3d seg, double checkWidth, double maxCheckWidth)
		{
			List<EntityGeometry> nearCurves = new List<EntityGeometry>();
			List<BoundedSurface> nearSurfaces = new List<BoundedSurface>();
			// The ray passes through the point of the line nearest the model center and is long
			// enough to cross the whole model.
			Point3d center = seg.Line.ClosestPointTo(mCenterOfBlock);
			Vector3d dir = seg.Direction.GetNormal();
			BoundBlock rayBlc = new BoundBlock(new LineSeg3d(center - dir * mRayLen, center + dir * mRayLen).boundBlock());
			rayBlc.Swell(checkWidth);
			foreach (var item in mCurves)
			{
				if (!item.AsCurve().boundBlock().IsDisjoint(rayBlc))
				{
					nearCurves.Add(item);
				}
			}
			foreach (var item in mSurfaces)
			{
				if (!item.GetBound(false).IsDisjoint(rayBlc))
				{
					nearSurfaces.Add(item);
				}
			}
			mFocusedWelds.Clear();
			// A product over 200 curve–surface pairs is refused.
			if (nearCurves.Count * nearSurfaces.Count > 200)
			{
				return false;
			}
			// Too few nearby primitives widen the search by doubling; with width 1 and maximum 5
			// the tries run 1, 2, 4, 8, and the search stops at 8.
			if (nearCurves.Count + nearSurfaces.Count < 2 && checkWidth < maxCheckWidth)
			{
				return BuildWeldByLine(seg, checkWidth * 2, maxCheckWidth);
			}
			for (int i = 0; i < nearCurves.Count; i++)
			{
				for (int j = 0; j < nearSurfaces.Count; j++)
				{
					if (nearSurfaces[j].surfaseEnt.SubentId.ParentId != nearCurves[i].SubentId.ParentId)
					{
						Weld builtWeld = new Weld();
						builtWeld.Set(WeldType.CurveSurface, nearSurfaces[j].surfaseEnt, nearCurves[i], MadeWelds.mWidth, 0);
						List<Weld> validWelds = new List<Weld>();
						int id = 0;
						// Probes cached ids from 1 upward, as in BuildWeld; any cached seams are
						// reused without recomputation.
						while (mWelds.TryGetValue(builtWeld.ParentsId, out Weld currWeld))
						{
							validWelds.Add(new Weld(currWeld));
							id++;
							builtWeld.SetId(id);
						}
						if (validWelds.Count > 0)
						{
							mFocusedWelds.AddRange(validWelds);
						}
						else
						{
							BoundBlock curveBlc = new BoundBlock(nearCurves[i].OrthoBndBlock);
							BoundBlock surfBlc = new BoundBlock(nearSurfaces[j].GetBound(true));
							curveBlc.Swell(MadeWelds.mWidth);
							if (!curveBlc.IsDisjoint(surfBlc))
							{
								WeldCurveSurface(nearSurfaces[j], nearCurves[i].AsCurve(), MadeWelds.mWidth, out List<NurbCurve3d> builtCurves);
								builtCurves = SewCurves(builtCurves);
								for (int k = 0; k < builtCurves.Count; k++)
								{
									builtWeld.SetId(k);
									builtWeld.WeldGeom = builtCurves[k];
									mWelds.Add(new PairId(builtWeld.ParentsId), new Weld(builtWeld));
									mFocusedWelds.Add(mWelds.Last().Value);
								}
							}
						}
					}
				}
			}
			// Surface–surface work is refused above 200 squared surfaces, for example 15 surfaces
			// giving 225; seams already cached above stay in mWelds.
			if (nearSurfaces.Count * nearSurfaces.Count > 200)
			{
				return false;
			}
			for (int i = 0; i < nearSurfaces.Count; i++)
			{
				for (int j = i + 1; j < nearSurfaces.Count; j++)
				{
					if (nearSurfaces[j].surfaseEnt.SubentId.ParentId != nearSurfaces[i].surfaseEnt.SubentId.ParentId)
					{
						Weld builtWeld = new Weld();
						builtWeld.Set(WeldType.SurfaceSurface,
							nearSurfaces[j].surfaseEnt, nearSurfaces[i].surfaseEnt, MadeWelds.mWidth, 0);
						mWelds.TryGetValue(builtWeld.ParentsId, out Weld tw);
						if (tw != null)
						{
							mFocusedWelds.Add(tw);
						}
						else
						{
							BoundBlock lboundBlc = new BoundBlock(nearSurfaces[i].GetBound(true));
							BoundBlock rboundBlc = new BoundBlock(nearSurfaces[j].GetBound(true));
							lboundBlc.Swell(MadeWelds.mWidth);
							if (!lboundBlc.IsDisjoint(rboundBlc))
							{
								WeldSurfaceSurface(nearSurfaces[j], nearSurfaces[i], MadeWelds.mWidth, out List<Curve3d> secsNew);
								if (secsNew.Count != 0)
								{
									for (int k = 0; k < secsNew.Count; k++)
									{
										builtWeld.SetId(k);
										builtWeld.WeldGeom = secsNew[k];
										mWelds.Add(new PairId(builtWeld.ParentsId), new Weld(builtWeld));
										mFocusedWelds.Add(mWelds.Last().Value);
									}
								}
							}
						}
					}
				}
			}
			bool found = false;
			double minDist = double.MaxValue;
			mState.ChooseWeld = null;
			List<Weld> candidates = new List<Weld>();
			// Candidates include editing welds and all cached welds; only those with geometry and
			// a temporary interval can be chosen.
			candidates.AddRange(mEdditingWeld.mWelds.Values);
			candidates.AddRange(mWelds.Values);
			Point3d closestPoint = new Point3d();
			foreach (var item in candidates)
			{
				if (item.WeldGeom == null || item.mTempInterval == null || WeldUtil.Equ(seg.Length, 0.0))
				{
					continue;
				}
				double dist = item.WeldGeom.DistanceTo(seg.Line, mTol);
				if (dist < minDist)
				{
					found = true;
					minDist = dist;
					mState.ChooseWeld = item;
					// The capture point is the point on the weld nearest the line, later used by
					// DrawMark.
					mCapturePoint = item.WeldGeom.ClosestPointTo(seg.Line, ref closestPoint, mTol);
					Interval interv = mState.ChooseWeld.WeldGeom.GetInterval();
					mState.ChooseWeld.WeldGeom.Length(interv.Length, interv.Upper);
				}
			}
			return found;
		}
		/// <summary>
		/// Rebuilds the cache from scratch with every surface–surface seam between different
		/// solids, and returns the editing welds plus the new seams that are at least 1 long and
		/// not already present.
		/// </summary>
		public List<Weld> BuildAllWelds()
		{
			List<BoundedSurface> indeedSurfaces = new List<BoundedSurface>();
			foreach (var item in mSurfaces)
			{
				indeedSurfaces.Add(item);
			}

			mFocusedWelds.Clear();
			mWelds.Clear();
			for (int i = 0; i < indeedSurfaces.Count; i++)
			{
				// Every ordered pair is visited, so each face pair is processed in both orders.
				for (int j = 0; j < indeedSurfaces.Count; j++)
				{
					if (i == j)
					{
						continue;
					}
					if (indeedSurfaces[j].surfaseEnt.SubentId.ParentId != indeedSurfaces[i].surfaseEnt.SubentId.ParentId)
					{
						Weld builtWeld = new Weld();
						builtWeld.Set(WeldType.SurfaceSurface, 
							indeedSurfaces[j].surfaseEnt, indeedSurfaces[i].surfaseEnt, MadeWelds.mWidth, 0);
						mWelds.TryGetValue(builtWeld.ParentsId, out Weld tw);
						if (tw != null)
						{
							mFocusedWelds.Add(tw);
						}
						else
						{
							BoundBlock lboundBlc = new BoundBlock(indeedSurfaces[i].GetBound(true));
							BoundBlock rboundBlc = new BoundBlock(indeedSurfaces[j].GetBound(true));
							lboundBlc.Swell(MadeWelds.mWidth);
							if (!lboundBlc.IsDisjoint(rboundBlc))
							{
								List<Curve3d> secsNew = new List<Curve3d>();
								WeldSurfaceSurface(indeedSurfaces[j], indeedSurfaces[i], MadeWelds.mWidth, out secsNew);
								if (secsNew.Count != 0)
								{
									for (int k = 0; k < secsNew.Count; k++)
									{
										builtWeld.SetId(k);
										builtWeld.WeldGeom = secsNew[k];
										mWelds.Add(new PairId(builtWeld.ParentsId), new Weld(builtWeld));
										mFocusedWelds.Add(mWelds.Last().Value);
									}
								}

							}
						}
					}
				}
			}
			mState.ChooseWeld = null;

			List<Weld> result = new List<Weld>();
			
			result.AddRange(mEdditingWeld.mWelds.Values);
			foreach (Weld wld in mFocusedWelds)
			{
				if(Util.FLT(wld.WeldGeom.LengthOfCurve,1.0,WeldUtil.dTol))
				{
					continue;
				}
				// Adding the first weld to an empty result is harmless, because the check below
				// then finds it equal to itself and does not add it again.
				if(result.Count==0)
				{
					result.Add(wld);
				}
				// A weld is added when no entry joins the same two faces in either order, or when
				// its geometry matches no entry in either direction.
				if (result.All(item => (!wld.SurfEnt1.IsEqualTo(item.SurfEnt1) || !wld.SurfEnt2.IsEqualTo(item.SurfEnt2)) && (!wld.SurfEnt1.IsEqualTo(item.SurfEnt2) || !wld.SurfEnt2.IsEqualTo(item.SurfEnt1)) 
						&& (!wld.SurfEnt2.IsEqualTo(item.SurfEnt1) || !wld.SurfEnt1.IsEqualTo(item.SurfEnt2)) || 
						(!wld.WeldGeom.IsEqualTo(item.WeldGeom) && !wld.WeldGeom.ReverseParam().IsEqualTo(item.WeldGeom))))
				{
					result.Add(wld);
				}
			}
			return result;
		}
		/// <summary>
		/// Refreshes stored welds with the current face geometry and rebuilds their surface–surface
		/// seams. The focused welds are then reduced so that no two kept welds share geometry or
		/// midpoint, and pieces shorter than 1 are dropped.
		/// </summary>
		public List<Weld> RebuildWelds(WeldData data)
		{
			foreach (var item in data.mWelds.Values)
			{
				foreach (var tsurf in mSurfaces)
				{
					// Surfaces are matched by subentity id and replaced by a copy of the builder's
					// current face geometry.
					if (tsurf.surfaseEnt.SubentId == item.SurfEnt1.SubentId)
					{
						item.SurfEnt1 = new EntityGeometry(tsurf.surfaseEnt);
					}
					if (tsurf.surfaseEnt.SubentId == item.SurfEnt2.SubentId)
					{
						item.SurfEnt2 = new EntityGeometry(tsurf.surfaseEnt);
					}
				}
			}

			Dictionary<int, List<BoundedSurface>> positionsSurfs =
				new Dictionary<int, List<BoundedSurface>>();
			int welCount = 0;
			foreach (var item in data.mWelds.Values)
			{
				foreach (var tsurf in mSurfaces)
				{
					// Collects at most two matching faces per stored weld, keyed by its position;
					// the break after the second match caps the list.
					if (item.SurfEnt1.SubentId == tsurf.surfaseEnt.SubentId ||
						item.SurfEnt2.SubentId == tsurf.surfaseEnt.SubentId)
					{
						if (!positionsSurfs.ContainsKey(welCount))
						{
							positionsSurfs.Add(welCount, new List<BoundedSurface>() { tsurf });
						}
						else
						{
							positionsSurfs[welCount].Add(tsurf);
							break;
						}
					}
				}
				welCount++;
			}

			mFocusedWelds.Clear();
			foreach (var key in positionsSurfs)
			{
				// Only welds with exactly two faces from different solids are rebuilt.
				if (key.Value.Count == 2)
				{
					if (key.Value[0].surfaseEnt.SubentId.ParentId != key.Value[1].surfaseEnt.SubentId.ParentId)
					{
						Weld builtWeld = new Weld();
						builtWeld.Set(WeldType.SurfaceSurface, key.Value[0].surfaseEnt, key.Value[1].surfaseEnt, MadeWelds.mWidth, 0);
						mWelds.TryGetValue(builtWeld.ParentsId, out Weld tw);
						if (tw != null)
						{
							mFocusedWelds.Add(tw);
						}
						else
						{
							List<Curve3d> secsNew = new List<Curve3d>();
							WeldSurfaceSurface(key.Value[0], key.Value[1], MadeWelds.mWidth, out secsNew);
							if (secsNew.Count != 0)
							{
								for (int k = 0; k < secsNew.Count; k++)
								{
									builtWeld.SetId(k);
									builtWeld.WeldGeom = secsNew[k];
									mWelds.Add(new PairId(builtWeld.ParentsId), new Weld(builtWeld));
									mFocusedWelds.Add(mWelds.Last().Value);
								}
							}
						}
					}
				}
			}
			mState.ChooseWeld = null;

			List<Weld> result = new List<Weld>();
			
			List<int> indices = new List<int>();
			for (int i = 0; i < mFocusedWelds.Count; i++)
			{
				if (indices.Contains(i))
				{
					continue;
				}
				// The first weld longer than 1 starts the result when it is still empty.
				if (result.Count < 1 && Util.FGT(mFocusedWelds[i].WeldGeom.LengthOfCurve,1,WeldUtil.dTol))
				{
					result.Add(mFocusedWelds[i]);
				}
				for (int j = 0; j < mFocusedWelds.Count; j++)
				{
					if (i == j)
					{ continue; }
					// Welds equal to weld i, shorter than 1 or sharing its midpoint are marked so
					// they are neither added nor used as a reference later.
					if (mFocusedWelds[i].WeldGeom.Equals(mFocusedWelds[j].WeldGeom) 
						|| Util.FLT(mFocusedWelds[j].WeldGeom.LengthOfCurve,1,WeldUtil.dTol)
						||mFocusedWelds[i].WeldGeom.MidPoint.IsEqualTo(mFocusedWelds[j].WeldGeom.MidPoint))
					{
						if (!indices.Contains(j))
						{
							indices.Add(j);
						}
						continue;
					}
					else if (!result.Contains(mFocusedWelds[j]))
					{
						result.Add(mFocusedWelds[j]);
					}
				}
				indices.Add(i);
			}
			return result;
		}
		/// <summary>
		/// Chooses the editing weld nearest the line and records the capture point; with a
		/// zero-length segment nothing is chosen and ChooseWeld stays null.
		/// </summary>
		public void SetWeldByLine(LineSeg3d seg)
		{
			double minDist = double.MaxValue;
			mState.ChooseWeld = null;
			Point3d closestPoint = new Point3d();
			foreach (var item in mEdditingWeld.mWelds)
			{
				if (item.Value.WeldGeom == null || item.Value.mTempInterval == null)
				{
					continue;
				}
				if (WeldUtil.Equ(seg.Length, 0.0))
				{
					continue;
				}
				double fdis = item.Value.WeldGeom.DistanceTo(seg.Line, mTol);
				if (fdis < minDist)
				{
					minDist = fdis;
					mState.ChooseWeld = item.Value;
					mCapturePoint = item.Value.WeldGeom.ClosestPointTo(seg.Line, ref closestPoint, mTol);
				}
			}
		}
		public bool Contain(McObjectId id)
		{
			return ContainCurve(id) || ContainSurface(id);
		}
		/// <summary>
		/// A face found with a default subentity id still counts as absent.
		/// </summary>
		public bool ContainSurface(McObjectId id)
		{
			Predicate<BoundedSurface> predic = x => x.surfaseEnt.SubentId == id;
			BoundedSurface surf = mSurfaces.Find(predic);
			if (surf != null)
			{
				return surf.surfaseEnt.SubentId != new McObjectId();
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Same rule for edges: a default subentity id counts as absent.
		/// </summary>
		public bool ContainCurve(McObjectId id)
		{
			Predicate<EntityGeometry> predic = x => x.SubentId == id;
			EntityGeometry curv = mCurves.Find(predic);
			if (curv != null)
			{
				return curv.SubentId != new McObjectId();
			}
			else
			{
				return false;
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Pairs come only from SetWeldData; PairId.Equal decides whether two ids match a stored
		/// pair.
		/// </summary>
		private bool isIntersect(McObjectId id1, McObjectId id2)
		{
			foreach (var item in mIntersectedSolids)
			{
				if (item.Equal(id1, id2))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Edges are cloned and tagged with their subentity id, and faces are wrapped as bounded
		/// surfaces; a missing entity adds nothing.
		/// </summary>
		private void ConvertSolidToPrimitives(McObjectId id)
		{
			McDbEntity ent = id.GetObjectOfType<McDbEntity>();
			if (ent == null)
			{
				return;
			}
			BoundBlock bb = ent.BoundingBox;
			var curvs = Mc3D.Service.GetLinkedFEVsToObject(id,
					EntityGeomType.Edge, true);
			var surfs = Mc3D.Service.GetLinkedFEVsToObject(id,
				EntityGeomType.Face, true);
			foreach (var index in curvs)
			{
				EntityGeometry temp = Mc3D.Service.GetFEVGeometry(index);
				mCurves.Add(new EntityGeometry(temp.Clone() as EntityGeometry));
				mCurves.Last().SubentId = index;
			}
			InitializeSurfaces(surfs, bb.Center);

		}
		/// <summary>
		/// One bounded surface per face id, appended to mSurfaces in the given order.
		/// </summary>
		private void InitializeSurfaces(List<McObjectId> surfaceIds, Point3d boundCenter)
		{
			foreach (var surfId in surfaceIds)
			{
				BoundedSurface surf = new BoundedSurface(surfId);
				mSurfaces.Add(surf);
			}
		}
		/// <summary>
		/// Reports whether a segment from the midpoint of the face's first boundary curve, built
		/// with the face normal scaled by 100000, intersects any other listed face; the face's own
		/// id is skipped.
		/// </summary>
		private bool IntersectNormalWithSurfs(BoundedSurface bndSurf, List<McObjectId> surfaceIds)
		{
			Point3d mid = bndSurf.curveEnts[0].AsCurve().MidPoint;
			Vector3d normal = WeldUtil.GetSurfNormal(mid, bndSurf.surfaseEnt);
			LineSeg3d line = new LineSeg3d(mid, normal * 100000);
			List<Pelvira.Geometry.Point3d> pnt2ds_proov_wrtinter = null;
			foreach (var item in surfaceIds)
			{
				if (bndSurf.surfaseEnt.SubentId == item)
				{
					continue;
				}
				if (Mc3D.Service.GetFEVGeometry(item).IntersectBy(line, ref pnt2ds_proov_wrtinter))
				{
					return true;
				}
			}
			return false;
		}
	}
}
