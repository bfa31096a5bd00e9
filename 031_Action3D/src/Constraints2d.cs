/*
 * Runs command-driven checks of 2D geometric and dimensional constraints on fixed objects of the
 * active drawing, each addressed by a literal handle. Each test builds an option string of obj, pt
 * and cmdid tokens and runs geomconstraint or a DC command through McContext.TestExecuteCommand.
 * It then asks the sheet's Constraints2D manager for the constraints on the driven entity and
 * expects exactly one. The geometry is reread through the private helpers, often after a 3dmove or
 * a new parameter value, and compared within Mc3D.Service tolerances, with block members first
 * mapped through their block reference's Tfm. Each case runs inside an McUndoPoint that is undone
 * afterwards, and any mismatch or exception clears the local Result flag that is finally handed to
 * Common.SetTestResult.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Mc3D = Pelvira.Mc3D;
using Pelvira.McAD.MCADServices;
using Pelvira.Runtime;
using Pelvira.Symbology;
using Pelvira.UI;
using System;
using System.Collections.Generic;
using System.Ribbon;

namespace Action3D
{
    class Constraints2d
	{
		/// <summary>
		/// Описывает тестовый элемент для геометрических ограничений
		/// </summary>
		private class TestItem_GConst
		{
			//Первый объект
			public Curve3d mCrv1;
			//Второй объект
			public Curve3d mCrv2;
			//Параметр точки на первом объекте
			public double mRelPrm1 = 0.0;
			//Параметр точки на втором объекте
			public double mRelPrm2 = 0.0;

			/// <summary>
			/// Handle of the first object; only the handle-based constructor sets it, and it stays
			/// 0 when the item is built from curves.
			/// </summary>
			public long mhCrv1 = 0;
			/// <summary>
			/// Handle of the second object, filled the same way as mhCrv1.
			/// </summary>
			public long mhCrv2 = 0;
			public long mhCrv3 = 0; // второй объект по второй точке огр.
			/// <summary>
			/// Neither constructor assigns this field, so it starts at 0.
			/// </summary>
			public long mhColSol = 0;

			/// <summary>
			/// Curve-based constructor: stores both curves and their point parameters exactly as
			/// passed, while all four handle fields keep their default of 0.
			/// </summary>
			public TestItem_GConst(Curve3d Crv1, double RelPrm1, Curve3d Crv2, double RelPrm2)
			{
				mCrv1 = Crv1;
				mCrv2 = Crv2;
				mRelPrm1 = RelPrm1;
				mRelPrm2 = RelPrm2;
			}

			/// <summary>
			/// Handle-based constructor: the int handles widen into the long fields, and mCrv1 and
			/// mCrv2 stay null because only handles are given.
			/// </summary>
			public TestItem_GConst(int hCrv1, double RelPrm1, int hCrv2, int hCrv3, double RelPrm2)
			{
				mhCrv1 = hCrv1;
				mhCrv2 = hCrv2;
				mhCrv3 = hCrv3;

				mRelPrm1 = RelPrm1;
				mRelPrm2 = RelPrm2;
			}

		}

		/// <summary>
		/// Resolves a handle to its database object and returns that object's geometry as a curve.
		/// It returns null when the object is not DbGeometry, and AsCurve's result is passed
		/// through unchanged. The test methods dereference the result directly, so a handle that
		/// yields null ends the case in the method's catch block, which counts it as a failure.
		/// </summary>
		private Curve3d GetCurveByHandle(long hCurve)
		{
			McObjectId id = McObjectId.FromHandle(hCurve);
			DbGeometry _geom = id.GetObjectOfType<DbGeometry>();
			if (_geom == null)
				return null;
			return _geom.Geometry.AsCurve();
		}

		/// <summary>
		/// Same lookup as GetCurveByHandle, but it returns the raw EntityGeometry so the caller can
		/// also handle point objects. Returns null when the handle does not lead to DbGeometry.
		/// </summary>
		private EntityGeometry GetObjByHandle(long hObj)
		{
			McObjectId id = McObjectId.FromHandle(hObj);
			DbGeometry _geom = id.GetObjectOfType<DbGeometry>();
			if (_geom == null)
				return null;
			return _geom.Geometry;
		}

		/// <summary>
		/// Maps a point index on an object to a location. For curves, the index is first matched
		/// against the DimOptPoints values that need special handling, and any other index is read
		/// as a count of halves along the parameter range. For point geometry, every index yields
		/// the point's own position. Returns false when the object is missing, the index does not
		/// apply to that curve type, or the geometry is neither curve nor point. The tests treat
		/// false as "skip this combination", not as a failure.
		/// </summary>
		private bool GetRelPointOnObject(long hObj, int idxPoint, out Point3d pt)
		{
			// Assigned up front because an out parameter must be set on every return path,
			// including the early false returns.
			pt = new Point3d();
			EntityGeometry _geom = GetObjByHandle(hObj);
			if (_geom == null)
				return false;
			Curve3d _crv = _geom.AsCurve();
			if (_crv != null)
			{
				// A closed curve turns down both external-point indexes. The calling tests then
				// skip that pairing instead of counting it as failed.
				if (_crv.IsClosed())
				{
					if (idxPoint == (int)DimOptPoints.eExtrnPtOnObj1 ||
								idxPoint == (int)DimOptPoints.eExtrnPtOnObj2)
						return false;
				}
				// The internal-point index is refused only for elliptic arcs and splines. Other
				// curves continue to the checks below.
				if (idxPoint == (int)DimOptPoints.eInternalPoint)
				{
					if (_crv is EllipArc3d || _crv is SplineEnt3d)
					{
						return false;
					}

				}
				// Only circular and elliptic arcs can answer the center index, and they return
				// their Center as-is. Any other curve type returns false for this index.
				if (idxPoint == (int)DimOptPoints.eCenter)
				{
					if (_crv is CircArc3d)
					{
						pt = (_crv as CircArc3d).Center;
					}
					else if (_crv is EllipArc3d)
					{
						pt = (_crv as EllipArc3d).Center;
					}
					else
						return false;
					return true;
				}
				// Any remaining index is halved to give the relative parameter. Index 0 gives
				// the start, 1 the middle, 2 the far end.
				pt = GetRelPointOnCurve(_crv, idxPoint / 2.0);
				return true;
			}
			else if (_geom.GeometryType == EntityGeomType.kPoint)
			{
				pt = _geom.Point;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Turns a relative parameter into a point. The value -1 is a sentinel for the center:
		/// circular and elliptic arcs return their center, and any other curve returns the origin.
		/// Other values map linearly onto the curve's interval before evaluation. For example, with
		/// interval [2, 6] and relPrm 0.25 the evaluated parameter is 2 + 4 × 0.25 = 3. So 0 gives
		/// the start of the interval and 1 its end.
		/// </summary>
		private Point3d GetRelPointOnCurve(Curve3d crv, double relPrm)
		{
			if (relPrm == -1.0)
			{
				if (crv is CircArc3d)
				{
					return (crv as CircArc3d).Center;
				}
				else if (crv is EllipArc3d)
				{
					return (crv as EllipArc3d).Center;
				}

				return Point3d.Origin;
			}
			Interval crvIn = crv.GetInterval();
			double val = crvIn.Lower + (crvIn.Length * relPrm);
			return crv.EvalPoint(val);
		}

		/// <summary>
		/// Builds a curve's unbounded carrier so that point-on, closest-point, intersection and
		/// tangency checks do not depend on where a segment or arc is trimmed. A line becomes a
		/// Line3d through the same point and direction. A circular arc is rebuilt from center,
		/// normal and radius only, and an elliptic arc from center, axes and radii only. Splines,
		/// other types and null come back unchanged.
		/// </summary>
		private Curve3d GetBaseCurve(Curve3d curve)
		{
			if (curve == null)
				return curve;
			if (curve is LineEnt3d)
			{
				LineEnt3d ln = curve as LineEnt3d;
				return new Line3d(ln.PointOnLine, ln.Direction);
			}
			else if (curve is CircArc3d)
			{
				CircArc3d cr = curve as CircArc3d;
				return new CircArc3d(cr.Center, cr.Normal, cr.Radius);
			}
			else if (curve is EllipArc3d)
			{
				EllipArc3d el = curve as EllipArc3d;
				return new EllipArc3d(el.Center, el.MajorAxis, el.MinorAxis, el.MajorRadius, el.MinorRadius);
			}
			return curve;
		}

		/// <summary>
		/// True when pt lies on the carrier from GetBaseCurve within tol, or equals the center of a
		/// circular or elliptic arc. The center rule lets coincident and concentric checks accept a
		/// center as matching its curve. For example, (5,5,0) passes for a circle of radius 3
		/// centered there, although it is 3 units from the circle itself. A null curve gives false.
		/// </summary>
		private bool isPointOnCurveObject(Curve3d curve, Point3d pt, Tolerance tol)
		{
			if (curve == null)
				return false;
			Curve3d curve_ = GetBaseCurve(curve);
			if (curve_.IsOn(pt, tol))
				return true;
			if (curve_ is CircArc3d)
			{
				if ((curve_ as CircArc3d).Center.IsEqualTo(pt, tol))
					return true;
			}
			else if (curve_ is EllipArc3d)
			{
				if ((curve_ as EllipArc3d).Center.IsEqualTo(pt, tol))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Decides tangency by intersecting the two curves (with Vector3d.ZAxis handed to the
		/// intersector) and comparing first derivatives at each intersection. It returns true as
		/// soon as one intersection has parallel tangent vectors within tol. A line crossing a
		/// circle at a slant meets it twice with non-parallel tangents and gives false; a line
		/// touching it gives true.
		/// </summary>
		private bool CheckTangency(Curve3d c1, Curve3d c2, Tolerance tol)
		{
			CurveCurveInt3d inters = new CurveCurveInt3d();
			inters.Set(c1, c2, Vector3d.ZAxis, tol);
			int count = inters.NumIntPoints;
			if (count == 0)
				return false;//проверять самопересечения нет смысла

			double prm1 = 0, prm2 = 0;
			for (int i = 0; i < count; i++)
			{
				// GetIntParams gives the parameter of this intersection on each curve. EvalPoint
				// with derivative order 1 fills a list per curve; only when each list holds
				// exactly one vector are the two compared, and any other shape skips the
				// intersection.
				inters.GetIntParams(i, ref prm1, ref prm2);
				List<Vector3d> _vect1;
				c1.EvalPoint(prm1, 1, out _vect1);
				List<Vector3d> _vect2;
				c2.EvalPoint(prm2, 1, out _vect2);
				if (_vect1 != null && _vect2 != null)
				{
					if (_vect1.Count == 1 && _vect2.Count == 1)
					{
						if (_vect1[0].IsParallelTo(_vect2[0], tol))
							return true;
					}
				}
			}
			return false;
		}


		//ограничения совпадения
		[CommandMethod("test_Coincident")]
		public bool test_2dctrs_COINCIDENT()
		{
			// Coincident test. hobjs holds the objects to constrain and hRef1 the reference
			// objects they are paired with. hRef2 holds, by the same index as hobjs, the curves
			// used to compute the transformed pick point in the block pass. All handles are
			// literal values resolved in the active sheet.
			long[] hobjs = {
				2816 /* DbPiont */, 2197 /* line #0*/, 2157 /* circl */, 2158 /* arc */,
				2159 /* ellipt */, 2160 /* arcel */, 2161/* spline*/ };
			long[] hRef1 = {
				3369 /* DbPiont */, 2238 /* line #6*/, 2233 /* circl */, 2234 /* arc */,
				2235 /* ellipt */, 2236 /* arcel */, 2237/* spline*/ };
			long[] hRef2 = {
				3465 /* DbPiont */, 3464 /* line #6*/, 3459 /* circl */, 3460 /* arc */,
				3461/* ellipt */, 3462 /* arcel */, 3463/* spline*/ };
			long hBlRef = 3467;

			bool bStop = false;
			bool Result = true;
			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();
			// iBl 0 runs the plain objects; iBl 1 repeats every combination and also computes a
			// block-transformed pick point. Each pass tries 7 objects × 7 references × 15 index
			// pairs, since 4 × 4 pairs minus the skipped (3,3) leaves 15. That gives up to 735
			// pairs, less those whose points cannot be resolved.
			for (int iBl = 0; iBl < 2; iBl++)
				for (int idx1 = 0; idx1 < 7; idx1++)
				{
					long curve1 = hobjs[idx1];
					long hRef1L = hRef2[idx1];
					for (int idx2 = 0; idx2 < 7; idx2++)
					{
						long curve2 = hRef1[idx2];
						for (int ip1 = 0; ip1 < 4; ip1++)
						{
							// relPrm1 follows ip1 in halves: ip1 0, 1 and 2 give 0, 0.5 and 1, and
							// index 3 is replaced by 0.1. It only places the transformed point in
							// the block pass; ip1 itself is what GetRelPointOnObject receives as a
							// point index.
							double relPrm1 = (double)ip1 / 2;
							if (ip1 == 3) relPrm1 = 0.1;
							for (int ip2 = 0; ip2 < 4; ip2++)
							{
								// The pairing of index 3 on both objects is never tried.
								if (ip1 == 3 && ip2 == 3)
									continue;
								double relPrm2 = (double)ip2 / 2;
								//задаем расположение точек ограничения
								Point3d pt1;
								// A point that cannot be resolved for this index and object type
								// skips the pairing before the undo point exists, so there is
								// nothing to undo.
								if (!GetRelPointOnObject(curve1, ip1, out pt1))
									continue;
								Point3d pt2;
								if (!GetRelPointOnObject(curve2, ip2, out pt2)) //не работает для Сплайна
									continue;

								//запускаем транзакцию
								using (McUndoPoint undoPnt = new McUndoPoint())
								{
									// From here until Undo below, the case's changes belong to
									// this undo point. Undo runs after the try whether the case
									// passed, failed or threw.
									undoPnt.Start();
									try
									{
										DbGeometry _geom1 = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();
										DbGeometry _geom2 = McObjectId.FromHandle(curve2).GetObjectOfType<DbGeometry>();

										// Both objects are registered with the undo point before
										// the constraint command and the move change them.
										undoPnt.AddObject(_geom1.ID);
										undoPnt.AddObject(_geom2.ID);

										//создаем ограничение
										Point3d pt_tr = new Point3d();
										// In the block pass, the pick point is taken on the hRef2
										// curve at relPrm1 and mapped through the block
										// reference's Tfm. This puts the pick where that member
										// appears in the drawing.
										if (iBl == 1)
										{
											McBlockRef _ref = McObjectId.FromHandle(hBlRef).GetObjectOfType<McBlockRef>();
											Curve3d _crv = GetCurveByHandle(hRef1L);
											pt_tr = GetRelPointOnCurve(_crv, relPrm1).TransformBy(_ref.Tfm);
										}
										// specpt starts as null, and in C# concatenating onto null
										// yields just the appended text. The two center forms are
										// tested first, so a block pass with a center index sends
										// the plain handles. The center forms add an extra cmdid
										// token and leave out the pick point on the object whose
										// center is used.
										String specpt = null;
										if (ip1 == (int)(DimOptPoints.eCenter))
											specpt = specpt + " cmdid=8 cmdid=16 obj=" + curve1.ToString() + " obj=" + curve2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " opt=";
										else if (ip2 == (int)(DimOptPoints.eCenter))
											specpt = specpt + " cmdid=8 obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt1) + " cmdid=18 obj=" + curve2.ToString() + " opt=";
										else if (iBl == 1)
											specpt = specpt + " cmdid=8 obj=0xd61/" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt_tr) + " obj=" + curve2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " opt=";
										else
											specpt = specpt + " cmdid=8 obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt1) + " obj=" + curve2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " opt=";
										// Runs the command with the prepared options. UpdateAll
										// follows so the constraints manager is queried after the
										// objects have been processed.
										McContext.TestExecuteCommand("geomconstraint", specpt);
										McObjectManager.UpdateAll();
										if (bStop)
											return false;

										// Exactly one constraint must reference the first object.
										// Any other count fails the case, and no move or deletion
										// is tried.
										List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
										if (cons.Count == 1)
										{
											// Moves the first object from (65,20,0) to (80,35,0),
											// a shift of (15,15,0). The checks below then require
											// the constrained points to still coincide after the
											// solver reacts.
											String comd = " objset=" + curve1.ToString() + " pt=65,20,0 pt=80,35,0 opt=";
											McContext.TestExecuteCommand("3dmove", comd);
											McObjectManager.UpdateAll();
											McObjectManager.RaiseCurrentSession();

											// Both points are reread at the same indexes on the
											// moved geometry. Their return values are ignored
											// because both calls succeeded for this pairing before
											// the move.
											GetRelPointOnObject(curve1, ip1, out pt1);
											GetRelPointOnObject(curve2, ip2, out pt2);
											// When one side is a center, the other side's point
											// need only lie on the carrier of the curve whose
											// center is used, or equal that center. Otherwise the
											// two points must be equal within Tol3d.
											if (ip1 == (int)(DimOptPoints.eCenter))
											{
												Curve3d _crv = GetCurveByHandle(curve1);
												if (!isPointOnCurveObject(_crv, pt2, Mc3D.Service.Tol3d))
													Result = false;
											}
											else if (ip2 == (int)(DimOptPoints.eCenter))
											{
												Curve3d _crv = GetCurveByHandle(curve2);
												if (!isPointOnCurveObject(_crv, pt1, Mc3D.Service.Tol3d))
													Result = false;
											}
											else if (!pt1.IsEqualTo(pt2, Mc3D.Service.Tol3d))
												Result = false;

											if (bStop)
												return false;
											// The constraint is deleted while still inside the
											// undo point, and a false return from DeleteConstraint
											// counts as a failure.
											if (!geomConMgr.DeleteConstraint(cons[0]))
												Result = false;
										}
										else
										{
											Result = false;
										}
									}
									catch
									{
										Result = false;
									}
									//отменяем транзакцию
									undoPnt.Undo();
									// After Undo, the objects are updated and the session raised
									// so the next pairing starts from the restored drawing.
									McObjectManager.UpdateAll();
									McObjectManager.RaiseCurrentSession();
									if (bStop)
										return false;
								}
							}
						}
					}
				}

			// Reports the combined outcome to the test harness. A single failed pairing makes the
			// whole command fail, but every later pairing still runs.
			Common.SetTestResult(Result);
			return Result;
		}

		/// <summary>
		/// Collinear test. A pair of lines is constrained, the first line is moved, and the start
		/// point of the second line must then lie on the unbounded line through the first. The
		/// block pass uses a line member of block references, and the handles 3503 and 3467 are
		/// read as McBlockRef there.
		/// </summary>
		[CommandMethod("test_Collinear")]
		public bool test_2dctrs_COLLINEAR()
		{
			bool bStop = false;
			bool Result = true;
			McDocument acDoc = McDocument.ActiveSheet;

			long[] hCurve1 = { 2197 /* line  */, 3464 /* line 1 in blRef*/ };
			long[] hCurve2 = { 2238 /* line #6*/, 3464 /* line 1 in blRef*/ };
			long hBlRef = 3467;
			Constraints2D geomConMgr = acDoc.Get2dConstraintsManager();

			for (int iBl = 0; iBl < 3; iBl++)
			{
				//запускаем транзакцию
				using (McUndoPoint undoPnt = new McUndoPoint())
				{
					undoPnt.Start();
					try
					{
						long curve1 = hCurve1[iBl];
						long curve2 = hCurve2[iBl];
						Curve3d _crv = GetCurveByHandle(curve1);
						Curve3d _crv_2 = GetCurveByHandle(curve2);

						if (iBl == 1)
						{
							McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
						}
						else
						{
							McObjectId.FromHandle(hCurve2[iBl]).GetObjectOfType<McDbEntity>();
						}
						// refObj is the entity whose constraints are counted after the command; in
						// the plain pass that is the first line.
						McDbEntity refObj = McObjectId.FromHandle(curve1).GetObjectOfType<McDbEntity>();
						if (iBl == 2)
						{
							McObjectId.FromHandle(3503).GetObjectOfType<McDbEntity>();
							refObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
						}

						//задаем расположение точек ограничения

						Point3d pt1;
						GetRelPointOnCurve(_crv, 0.0);
						Point3d pt2 = GetRelPointOnCurve(_crv_2, 0.0);

						if (iBl == 1)
						{
							McBlockRef _ref = McObjectId.FromHandle(3503).GetObjectOfType<McBlockRef>();
							Curve3d crv1 = GetCurveByHandle(3464);
							pt1 = GetRelPointOnCurve(crv1, 0.0);
							pt1.TransformBy(_ref.Tfm);

							_ref = McObjectId.FromHandle(3467).GetObjectOfType<McBlockRef>();
							crv1 = GetCurveByHandle(3464);
							pt2 = GetRelPointOnCurve(crv1, 0.0).TransformBy(_ref.Tfm);
						}

						if (iBl == 2)
						{
							McBlockRef _ref = McObjectId.FromHandle(3503).GetObjectOfType<McBlockRef>();
							Curve3d crv1 = GetCurveByHandle(3464);
							pt2 = GetRelPointOnCurve(crv1, 0.0);
							pt2.TransformBy(_ref.Tfm);
						}

						// comd starts null, so the first concatenation yields just the option
						// text. The block form names both objects with block-qualified obj tokens
						// instead of plain decimal handles.
						String comd = null;
						if (iBl == 1)
							comd = comd + " cmdid=10 obj=0xdaf/0xd88 " + " obj=0xd8b/0xd88 opt=";
						else if (iBl == 2)
							comd = comd + " cmdid=10 obj=0xdaf/0xd88 " + " obj=" + curve2.ToString() + " opt=";
						else
							comd = comd + " cmdid=10 obj=" + curve1.ToString() + " obj=" + curve2.ToString() + " opt=";
						McContext.TestExecuteCommand("geomconstraint", comd);
						McObjectManager.UpdateAll();

						if (bStop)
							return false;

						// Exactly one constraint must reference refObj, or the case fails without
						// a move.
						List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { refObj.ID });
						if (cons.Count == 1)
						{
							// Shifts the first line from (65,20,10) to (80,35,30), a move of
							// (15,15,20), so the solver must reestablish collinearity on moved
							// geometry.
							comd = " objset=" + curve1.ToString() + " pt=65,20,10 pt=80,35,30 opt=";
							McContext.TestExecuteCommand("3dmove", comd);
							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();

							//расчет значения размера для новой геометрии
							Curve3d _crv1 = GetCurveByHandle(curve1);
							Curve3d _crv2 = GetCurveByHandle(curve2);

							if (iBl == 1)
							{
								McBlockRef _ref = McObjectId.FromHandle(3503).GetObjectOfType<McBlockRef>();
								Curve3d crv1 = GetCurveByHandle(3464);
								pt1 = GetRelPointOnCurve(crv1, 0.0);
								pt1.TransformBy(_ref.Tfm);

								_ref = McObjectId.FromHandle(3467).GetObjectOfType<McBlockRef>();
								crv1 = GetCurveByHandle(3464);
								pt2 = GetRelPointOnCurve(crv1, 0.0);
								pt2.TransformBy(_ref.Tfm);
							}
							if (iBl == 2)
							{
								McBlockRef _ref = McObjectId.FromHandle(3503).GetObjectOfType<McBlockRef>();
								Curve3d crv1 = GetCurveByHandle(3464);
								pt2 = GetRelPointOnCurve(crv1, 0.0);
								pt2.TransformBy(_ref.Tfm);
							}
							// The checked points are the starts of the reread first and second
							// curves. These replace any block-transformed values computed earlier
							// in the case.
							pt1 = GetRelPointOnCurve(_crv1, 0.0);
							pt2 = GetRelPointOnCurve(_crv2, 0.0);

							// Collinearity is judged from one point: the second line's start must
							// lie on the carrier of the first. For a first line along the X axis,
							// a start at (40,0,0) passes, and a start at (40,1,0) fails for any
							// tolerance below 1.
							if (!isPointOnCurveObject(_crv1, pt2, Mc3D.Service.Tol3d))
								Result = false;

							if (bStop)
								return false;

							if (!geomConMgr.DeleteConstraint(cons[0]))
								Result = false;
						}
						else
						{
							Result = false;
						}
					}
					catch
					{
						Result = false;
					}
					//отменяем транзакцию
					undoPnt.Undo();
					McObjectManager.UpdateAll();
					McObjectManager.RaiseCurrentSession();
					if (bStop)
						return false;
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_CONCENTRIC")]
		public bool test_2dctrs_CONCENTRIC()
		{
			// Concentric test. Each entry of hCircles is constrained against every entry of
			// hCircles_2. hRef2 gives, by the same index, the block member used in place of the
			// hCircles entry in the block pass. Two passes of 4 × 4 make 32 cases.
			long[] hCircles = { 2157 /*#7*/, 2158 /*#12*/, 2159 /*#14*/, 2160 /*#25*/ };
			long[] hCircles_2 = { 2233 /*#4*/, 2234 /*#6*/, 2235 /*#19*/, 2236 /*#21*/ };
			long[] hRef2 = { 3459 /*#9   */, 3460 /*#11  */, 3461 /*19   */, 3462  /*21*/ };
			long hBlRef = 3467;

			bool bStop = false;
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			for (int iBl = 0; iBl < 2; iBl++)
				for (int idx1 = 0; idx1 < 4; idx1++)
				{
					long via_obj1 = hCircles[idx1];
					long ref_obj1 = hRef2[idx1];
					for (int idx2 = 0; idx2 < 4; idx2++)
					{
						long via_obj2 = hCircles_2[idx2];
						
						//запускаем транзакцию
						using (McUndoPoint undoPnt = new McUndoPoint())
						{
							undoPnt.Start();
							try
							{
								Curve3d crv_v1 = GetCurveByHandle(via_obj1);
								Curve3d crv_v2 = GetCurveByHandle(via_obj2);

								// _geomRef is the entity whose constraints are counted: the block
								// reference in the block pass, otherwise the first curve itself.
								McDbEntity _geomRef = null;
								if (iBl == 1)
								{
									_geomRef = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
								}
								else
								{
									_geomRef = McObjectId.FromHandle(via_obj1).GetObjectOfType<McDbEntity>();
								}
								McDbEntity _geom2 = McObjectId.FromHandle(via_obj2).GetObjectOfType<McDbEntity>();

								undoPnt.AddObject(_geomRef.ID);
								undoPnt.AddObject(_geom2.ID);

								//создаем ограничение
								String comd = " cmdid=9";
								// The block form names the block reference handle and its member
								// handle joined by a slash. The plain form names both curves.
								if (iBl == 1)
									comd = comd + " obj=" + hBlRef.ToString() + "/" + ref_obj1.ToString() + " obj=" + via_obj2.ToString() + " opt=";
								else
									comd = comd + " obj=" + via_obj1.ToString() + " obj=" + via_obj2.ToString() + " opt=";

								McContext.TestExecuteCommand("geomconstraint", comd);
								McObjectManager.UpdateAll();
								if (bStop)
									return false;

								List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geomRef.ID });
								if (cons.Count == 1)
								{
									// This move passes the entity's object id string rather than a
									// handle and shifts it by (15,15,0).
									comd = " objset=" + _geomRef.ID.ToString() + " pt=65,20,0 pt=80,35,0 opt=";
									McContext.TestExecuteCommand("3dmove", comd);
									McObjectManager.UpdateAll();
									McObjectManager.RaiseCurrentSession();

									Curve3d _crv1 = null;
									// In the block pass, the member curve is read by handle and
									// mapped through the block reference's Tfm. This way its
									// center is compared in the same space as the second curve.
									if (iBl == 1)
									{
										McBlockRef _mBlRef = _geomRef.ID.GetObjectOfType<McBlockRef>();
										_crv1 = GetCurveByHandle(ref_obj1);
										_crv1.TransformBy(_mBlRef.Tfm);
									}
									else
									{
										_crv1 = GetCurveByHandle(via_obj1);
									}

									// A relative parameter of -1 makes GetRelPointOnCurve return
									// the curve's center.
									Point3d p1 = GetRelPointOnCurve(_crv1, -1.0);

									Curve3d _crv2 = GetCurveByHandle(via_obj2);
									Point3d p2 = GetRelPointOnCurve(_crv2, -1.0);

									// Each center is tested against the other curve. Because
									// isPointOnCurveObject accepts a point equal to the curve's
									// center, equal centers pass in both directions. Centers
									// (10,10,0) and (10,10,0) pass; (10,10,0) against (12,10,0)
									// fails unless that point happens to lie on the other curve's
									// carrier.
									if (!isPointOnCurveObject(_crv2, p1, Mc3D.Service.Tol3d) ||
										!isPointOnCurveObject(_crv1, p2, Mc3D.Service.Tol3d))
										Result = false;

									if (bStop)
										return false;

									if (!geomConMgr.DeleteConstraint(cons[0]))
										Result = false;
								}
								else
								{
									Result = false;
								}
							}
							catch
							{
								Result = false;
							}
							//отменяем транзакцию
							undoPnt.Undo();
							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();
							if (bStop)
								return false;
						}
					}
				}

			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_fix")]
		public bool test_2dctrs_FIX()
		{
			// The test_fix command fixes each object in hCurve1 at four point indexes, or in the
			// block pass the same-index member in hCurve2. It then moves the object by (15,15,0)
			// and expects the fixed point or shape to stay where it was.
			long[] hCurve1 = {2197 /* line #0*/, 2157 /* circle */, 2158 /* arc */, 2159 /* ellipt */,
							  2160 /* ellipt arc */, 2161 /* spline #63*/ };
			long[] hCurve2 = {3464 /* line #18*/, 3459 /* circle */, 3460 /* arc */, 3461 /* ellipt */,
							  3462 /* ellipt arc */, 3463 /* spline #65*/ };
			long hBlRef = 3467;

			bool bStop = false;
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			for (int iBl = 0; iBl < 2; iBl++)
				for (int idx1 = 0; idx1 < 6; idx1++)
				{
					long curve1 = hCurve1[idx1];
					long curve2 = hCurve2[idx1];
					for (int ip = 0; ip < 4; ip++)
					{
						// ip 0, 1 and 2 give relative parameters 0, 0.5 and 1; ip 3 uses 0.1.
						double relPrm1 = (double)ip/2;
						if (ip == 3) relPrm1 = 0.1;
						//запускаем транзакцию
						using (McUndoPoint undoPnt = new McUndoPoint())
						{
							undoPnt.Start();
							try
							{
								//получаем объекты сущности
								Curve3d _crv = GetCurveByHandle(curve1);
								Point3d cent_tr = new Point3d();
								double r1 = 0;
								McDbEntity _geomRef = null;
								if (iBl == 1)
								{
									_geomRef = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
								}
								else
								{
									_geomRef = McObjectId.FromHandle(curve1).GetObjectOfType<McDbEntity>();
								}
								undoPnt.AddObject(_geomRef.ID);
								Point3d center = new Point3d();
								Point3d pt2 = new Point3d();

								Curve3d _crv_2 = GetCurveByHandle(curve2);
								// In the block pass, cent_tr is the point at relPrm1 on the member
								// curve, mapped into drawing space by the block reference's Tfm.
								// It becomes the pick point of the block command.
								if (iBl == 1)
								{
									McBlockRef _mBlRef2 = McObjectId.FromHandle(3467).GetObjectOfType<McBlockRef>();
									cent_tr = GetRelPointOnCurve(_crv_2, relPrm1).TransformBy(_mBlRef2.Tfm);
								}

								// pt2 is the reference location before the move, always taken on
								// the plain first curve at relPrm1.
								pt2 = GetRelPointOnCurve(_crv, relPrm1);
								// _crv2 is the curve whose center, and for a circular arc also
								// radius, is recorded before the move: the plain first curve, or
								// the block member in the block pass. For other curve types,
								// center keeps its default value and r1 stays 0.
								Curve3d _crv2 = GetCurveByHandle(curve1);
								if (iBl == 1)
									_crv2 = _crv_2;
								if (_crv2 is EllipArc3d)
								{
									EllipArc3d _cx = (_crv2 as EllipArc3d);
									new EllipArc3d(_cx.Center, _cx.MajorAxis, _cx.MinorAxis, _cx.MajorRadius, _cx.MinorRadius);
									center = _cx.Center;
								}
								else if (_crv2 is CircArc3d)
								{
									CircArc3d _cx = (_crv2 as CircArc3d);
									new CircArc3d(_cx.Center, _cx.Normal, _cx.Radius);
									center = _cx.Center;
									r1 = _cx.Radius;
								}

								//задаем команду
								String comd = " cmdid=13";
								if (ip == (int)(DimOptPoints.eCenter))
									comd = comd + " cmdid=22 obj=" + curve1.ToString();
								else if (iBl == 1)
									comd = comd + " obj=0xd8b/" + curve2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(cent_tr);
								else														  
									comd = comd + " obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2);

								comd = comd + " opt=";
								McContext.TestExecuteCommand("geomconstraint", comd);
								McObjectManager.UpdateAll();
								if (bStop)
									return false;

								List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geomRef.ID });
								if (cons.Count == 1)
								{
									// Moves the first object by (15,15,0). The checks below expect
									// the fixed part not to follow this move.
									comd = " objset=" + curve1.ToString() + " pt=65,20,0 pt=80,35,0 opt=";
									McContext.TestExecuteCommand("3dmove", comd);

									McObjectManager.UpdateAll();
									McObjectManager.RaiseCurrentSession();

									Curve3d _crv1 = null;
									// The moved curve is reread; in the block pass, the member
									// curve is mapped through the block reference's Tfm.
									if (iBl == 1)
									{
										McBlockRef _mBlRef = _geomRef.ID.GetObjectOfType<McBlockRef>();
										_crv1 = GetCurveByHandle(curve2);
										_crv1.TransformBy(_mBlRef.Tfm);
									}
									else
									{
										_crv1 = GetCurveByHandle(curve1);
									}

									Point3d pt = new Point3d();
									// pt is the point at the same relative parameter after the
									// move.
									pt = GetRelPointOnCurve(_crv1, relPrm1);
									// The check depends on the reread type. An elliptic arc must
									// keep its center, and a circular arc its center and radius. A
									// line fixed by the center index must still pass through pt2,
									// and anything else must keep its point at relPrm1. For
									// example, a line fixed at its start (0,0,0) passes only if
									// the start is still (0,0,0) after the (15,15,0) move.
									if (_crv1 is EllipArc3d)
									{
										EllipArc3d _cx = (_crv1 as EllipArc3d);
										new EllipArc3d(_cx.Center, _cx.MajorAxis, _cx.MinorAxis, _cx.MajorRadius, _cx.MinorRadius);
										Point3d cent1 = new Point3d(), cent2 = new Point3d();
										cent2 = _cx.Center;
										if (!center.IsEqualTo(cent2, Mc3D.Service.Tol3d))
											Result = false;
									}
									else if (_crv1 is CircArc3d)
									{
										CircArc3d _cx = (_crv1 as CircArc3d);
										new CircArc3d(_cx.Center, _cx.Normal, _cx.Radius);
										Point3d cent1 = new Point3d(), cent2 = new Point3d();
										cent2 = _cx.Center;
										double r2 = _cx.Radius;
										// This fails when either the center or the radius
										// changed.
										if (!center.IsEqualTo(cent2, Mc3D.Service.Tol3d) || (r1 != r2))
											Result = false;
									}
									else if (ip == (int)(DimOptPoints.eCenter) && (_crv2 is LineEnt3d))
									{
										if (!isPointOnCurveObject(_crv1, pt2, Mc3D.Service.Tol3d))
											Result = false;
									}
									else if (!pt2.IsEqualTo(pt, Mc3D.Service.Tol3d))
										Result = false;

									if (bStop)
										return false;

									if (!geomConMgr.DeleteConstraint(cons[0]))
										Result = false;
								}
								else
								{
									Result = false;
								}
							}
							catch
							{
								Result = false;
							}
							//отменяем транзакцию
							undoPnt.Undo();
							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();
							if (bStop)
								return false;
						}
					}
				}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_PARALLEL")]
		public bool test_2dctrs_PARALLEL()
		{
			bool bStop = false;
			bool Result = true;

			long hLine1 = 2197;//Линия для ограничения
			long hLine2 = 2238;//Линия - эталон
			long hLineBl = 3464;//Линия - эталон в блоке
			long hBlRef = 3467;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();
			// Three passes. iBl 0 constrains two plain lines. iBl 1 pairs a plain line with a line
			// member of a block reference. iBl 2 pairs the same member as it appears in two block
			// references, 3503 and hBlRef.
			for (int iBl = 0; iBl < 3; iBl++)
			{
				//запускаем транзакцию
				using (McUndoPoint undoPnt = new McUndoPoint())
				{
					undoPnt.Start();
					try
					{
						Curve3d _crv1 = GetCurveByHandle(hLine1);
						Curve3d _crv2 = GetCurveByHandle(hLine2);

						// mSelObj is the second selection and refObj the entity whose constraints
						// are counted. In iBl 2, refObj is the block reference hBlRef and mSelObj
						// the reference at 3503.
						McDbEntity mSelObj = null;
						if (iBl == 1)
						{
							mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
						}
						else
						{
							mSelObj = McObjectId.FromHandle(hLine2).GetObjectOfType<McDbEntity>();
						}
						McDbEntity refObj = McObjectId.FromHandle(hLine1).GetObjectOfType<McDbEntity>();
						if (iBl == 2)
						{
							mSelObj = McObjectId.FromHandle(3503).GetObjectOfType<McDbEntity>();
							refObj= McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
						}

						undoPnt.AddObject(refObj.ID);
						undoPnt.AddObject(mSelObj.ID);
						//создаем ограничение
						String comd = " cmdid=5";
						if (iBl == 0)
							comd = comd + " obj=" + hLine1.ToString() + " obj=" + hLine2.ToString() + " opt=";
						if (iBl == 1)
							comd = comd + " obj=" + hLine1.ToString() + " obj=0xd8b/" + hLineBl.ToString() + " opt=";
						if (iBl == 2)
							comd = comd + " obj=0xdaf/" + hLineBl.ToString() + " obj=0xd8b/" + hLineBl.ToString() + " opt=";
						McContext.TestExecuteCommand("geomconstraint", comd);

						McObjectManager.UpdateAll();
						if (bStop)
							return false;

						//проверка результата
						//геометрия должна быть параллельной

						List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { refObj.ID });
						if (cons.Count == 1)
						{
							// This test makes no move: the lines are reread right after the
							// constraint is added and compared directly.
							_crv1 = GetCurveByHandle(hLine1);
							_crv2 = GetCurveByHandle(hLine2);

							LineEnt3d _line1 = _crv1 as LineEnt3d;
							LineEnt3d _line2 = _crv2 as LineEnt3d;

							// Block members are read by handle and mapped by the Tfm of the
							// reference that holds them. In iBl 2, both lines therefore come from
							// the same member placed twice.
							if (iBl == 1)
							{
								McBlockRef _ref = mSelObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv1 = GetCurveByHandle(hLineBl);
								crv1.TransformBy(_ref.Tfm);
								_line2 = crv1 as LineEnt3d;
							}
							if (iBl == 2)
							{
								McBlockRef _ref = refObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv1 = GetCurveByHandle(hLineBl);
								crv1.TransformBy(_ref.Tfm);
								_ref = mSelObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv2 = GetCurveByHandle(hLineBl);
								crv2.TransformBy(_ref.Tfm);
								_line2 = crv2 as LineEnt3d;
								_line1 = crv1 as LineEnt3d;
							}

							// The lines are compared as carriers of LineEnt3d. A curve that is not
							// a LineEnt3d leaves a null here, and the resulting exception is
							// caught and counted as a failure.
							if (!_line1.IsParallelTo(_line2, Mc3D.Service.Tol3d))
								Result = false;

							if (bStop)
								return false;

							if (!geomConMgr.DeleteConstraint(cons[0]))
								Result = false;
						}
						else Result = false;

					}
					catch
					{
						Result = false;
					}
					//отменяем транзакцию
					undoPnt.Undo();
					McObjectManager.UpdateAll();
					McObjectManager.RaiseCurrentSession();
					if (bStop)
						return false;
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		/// <summary>
		/// Perpendicular test: the same three passes, selections and block mapping as the parallel
		/// test, with the result checked by IsPerpendicularTo. No move is made before the check.
		/// </summary>
		[CommandMethod("test_PERPENDICULAR")]
		public bool test_2dctrs_PERPENDICULAR()
		{
			bool bStop = false;
			bool Result = true;

			long hLine1 = 2197;//Линия для ограничения
			long hLine2 = 2238;//Линия - эталон
			long hLineBl = 3464;
			long hBlRef = 3467;


			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();
			for (int iBl = 0; iBl < 3; iBl++)
			{
				//запускаем транзакцию
				using (McUndoPoint undoPnt = new McUndoPoint())
				{
					undoPnt.Start();
					try
					{
						Curve3d _crv1 = GetCurveByHandle(hLine1);
						Curve3d _crv2 = GetCurveByHandle(hLine2);

						McDbEntity mSelObj = null;
						if (iBl == 1)
						{
							mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
						}
						else
						{
							mSelObj = McObjectId.FromHandle(hLine2).GetObjectOfType<McDbEntity>();
						}
						McDbEntity refObj = McObjectId.FromHandle(hLine1).GetObjectOfType<McDbEntity>();
						if (iBl == 2)
						{
							mSelObj = McObjectId.FromHandle(3503).GetObjectOfType<McDbEntity>();
							refObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
						}

						undoPnt.AddObject(refObj.ID);
						undoPnt.AddObject(mSelObj.ID);

						//создаем ограничение
						String comd = " cmdid=4";
						if (iBl == 0)
							comd = comd + " obj=" + hLine1.ToString() + " obj=" + hLine2.ToString() + " opt=";
						if (iBl == 1)
							comd = comd + " obj=" + hLine1.ToString() + " obj=0xd8b/" + hLineBl.ToString() + " opt=";
						if (iBl == 2)
							comd = comd + " obj=0xdaf/" + hLineBl.ToString() + " obj=0xd8b/" + hLineBl.ToString() + " opt=";
						McContext.TestExecuteCommand("geomconstraint", comd);
						McObjectManager.UpdateAll();
						if (bStop)
							return false;

						//проверка результата
						List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { refObj.ID });
						if (cons.Count == 1)
						{
							_crv1 = GetCurveByHandle(hLine1);
							_crv2 = GetCurveByHandle(hLine2);

							LineEnt3d _line1 = _crv1 as LineEnt3d;
							LineEnt3d _line2 = _crv2 as LineEnt3d;

							if (iBl == 1)
							{
								McBlockRef _ref = mSelObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv1 = GetCurveByHandle(hLineBl);
								crv1.TransformBy(_ref.Tfm);
								_line2 = crv1 as LineEnt3d;
							}
							if (iBl == 2)
							{
								McBlockRef _ref = refObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv1 = GetCurveByHandle(hLineBl);
								crv1.TransformBy(_ref.Tfm);
								_ref = mSelObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv2 = GetCurveByHandle(hLineBl);
								crv2.TransformBy(_ref.Tfm);
								_line2 = crv2 as LineEnt3d;
								_line1 = crv1 as LineEnt3d;
							}

							// Perpendicularity is checked within Tol3d; for a reference along X, a
							// constrained line along Y passes.
							if (!_line1.IsPerpendicularTo(_line2, Mc3D.Service.Tol3d))
								Result = false;

							if (bStop)
								return false;

							if (!geomConMgr.DeleteConstraint(cons[0]))
								Result = false;
						}
						else Result = false;
					}
					catch
					{
						Result = false;
					}
					//отменяем транзакцию
					undoPnt.Undo();
					McObjectManager.UpdateAll();
					McObjectManager.RaiseCurrentSession();
					if (bStop)
						return false;
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		/// <summary>
		/// Horizontal test, built like the parallel test but sending its own cmdid. The check below
		/// compares the two lines only with each other; it does not measure their angle to the X
		/// axis.
		/// </summary>
		[CommandMethod("test_HORIZONTAL")]
		public bool test_HORIZONTAL()
		{
			bool bStop = false;
			bool Result = true;

			long hLine1 = 2197;//Линия для ограничения
			long hLine2 = 2238;//Линия - эталон
			long hLineBl = 3464;
			long hBlRef = 3467;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();
			for (int iBl = 0; iBl < 3; iBl++)
			{
				//запускаем транзакцию
				using (McUndoPoint undoPnt = new McUndoPoint())
				{
					undoPnt.Start();
					try
					{
						Curve3d _crv1 = GetCurveByHandle(hLine1);
						Curve3d _crv2 = GetCurveByHandle(hLine2);

						McDbEntity mSelObj = null;
						if (iBl == 1)
						{
							mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
						}
						else
						{
							mSelObj = McObjectId.FromHandle(hLine2).GetObjectOfType<McDbEntity>();
						}
						McDbEntity refObj = McObjectId.FromHandle(hLine1).GetObjectOfType<McDbEntity>();
						if (iBl == 2)
						{
							mSelObj = McObjectId.FromHandle(3503).GetObjectOfType<McDbEntity>();
							refObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
						}

						undoPnt.AddObject(refObj.ID);
						undoPnt.AddObject(mSelObj.ID);

						//создаем ограничение
						String comd = " cmdid=2";
						if (iBl == 0)
							comd = comd + " obj=" + hLine1.ToString() + " obj=" + hLine2.ToString() + " opt=";
						if (iBl == 1)
							comd = comd + " obj=" + hLine1.ToString() + " obj=0xd8b/" + hLineBl.ToString() + " opt=";
						if (iBl == 2)
							comd = comd + " obj=0xdaf/" + hLineBl.ToString() + " obj=0xd8b/" + hLineBl.ToString() + " opt=";
						McContext.TestExecuteCommand("geomconstraint", comd);
						McObjectManager.UpdateAll();

						//проверка результата
						List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { refObj.ID });
						if (cons.Count == 1)
						{
							_crv1 = GetCurveByHandle(hLine1);
							_crv2 = GetCurveByHandle(hLine2);

							LineEnt3d _line1 = _crv1 as LineEnt3d;
							LineEnt3d _line2 = _crv2 as LineEnt3d;

							if (iBl == 1)
							{
								McBlockRef _ref = mSelObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv1 = GetCurveByHandle(hLineBl);
								crv1.TransformBy(_ref.Tfm);
								_line2 = crv1 as LineEnt3d;
							}
							if (iBl == 2)
							{
								McBlockRef _ref = refObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv1 = GetCurveByHandle(hLineBl);
								crv1.TransformBy(_ref.Tfm);
								_ref = mSelObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv2 = GetCurveByHandle(hLineBl);
								crv2.TransformBy(_ref.Tfm);
								_line2 = crv2 as LineEnt3d;
								_line1 = crv1 as LineEnt3d;
							}

							// Lines made horizontal must be parallel to each other.
							if (!_line1.IsParallelTo(_line2, Mc3D.Service.Tol3d))
								Result = false;

							if (bStop)
								return false;

							if (!geomConMgr.DeleteConstraint(cons[0]))
								Result = false;
						}
						else Result = false;

					}
					catch
					{
						Result = false;
					}
					//отменяем транзакцию
					undoPnt.Undo();
					McObjectManager.UpdateAll();
					McObjectManager.RaiseCurrentSession();
					if (bStop)
						return false;
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		/// <summary>
		/// Vertical test, built like the horizontal test with its own cmdid. Its check is likewise
		/// that the two lines end up parallel to one another.
		/// </summary>
		[CommandMethod("test_VERTICAL")]
		public bool test_VERTICAL()
		{
			bool bStop = false;
			bool Result = true;

			long hLine1 = 2197;//Линия для ограничения
			long hLine2 = 2238;//Линия - эталон
			long hLineBl = 3464;
			long hBlRef = 3467;


			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();
			for (int iBl = 0; iBl < 3; iBl++)
			{
				//запускаем транзакцию
				using (McUndoPoint undoPnt = new McUndoPoint())
				{
					undoPnt.Start();
					try
					{
						Curve3d _crv1 = GetCurveByHandle(hLine1);
						Curve3d _crv2 = GetCurveByHandle(hLine2);

						McDbEntity mSelObj = null;
						if (iBl == 1)
						{
							mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
						}
						else
						{
							mSelObj = McObjectId.FromHandle(hLine2).GetObjectOfType<McDbEntity>();
						}
						McDbEntity refObj = McObjectId.FromHandle(hLine1).GetObjectOfType<McDbEntity>();
						if (iBl == 2)
						{
							mSelObj = McObjectId.FromHandle(3503).GetObjectOfType<McDbEntity>();
							refObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
						}

						undoPnt.AddObject(refObj.ID);
						undoPnt.AddObject(mSelObj.ID);

						//создаем ограничение
						String comd = " cmdid=3";
						if (iBl == 0)
							comd = comd + " obj=" + hLine1.ToString() + " obj=" + hLine2.ToString() + " opt=";
						if (iBl == 1)
							comd = comd + " obj=" + hLine1.ToString() + " obj=0xd8b/" + hLineBl.ToString() + " opt=";
						if (iBl == 2)
							comd = comd + " obj=0xdaf/" + hLineBl.ToString() + " obj=0xd8b/" + hLineBl.ToString() + " opt=";
						McContext.TestExecuteCommand("geomconstraint", comd);
						McObjectManager.UpdateAll();

						//проверка результата
						List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { refObj.ID });
						if (cons.Count == 1)
						{
							_crv1 = GetCurveByHandle(hLine1);
							_crv2 = GetCurveByHandle(hLine2);

							LineEnt3d _line1 = _crv1 as LineEnt3d;
							LineEnt3d _line2 = _crv2 as LineEnt3d;

							if (iBl == 1)
							{
								McBlockRef _ref = mSelObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv1 = GetCurveByHandle(hLineBl);
								crv1.TransformBy(_ref.Tfm);
								_line2 = crv1 as LineEnt3d;
							}
							if (iBl == 2)
							{
								McBlockRef _ref = refObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv1 = GetCurveByHandle(hLineBl);
								crv1.TransformBy(_ref.Tfm);
								_ref = mSelObj.ID.GetObjectOfType<McBlockRef>();
								Curve3d crv2 = GetCurveByHandle(hLineBl);
								crv2.TransformBy(_ref.Tfm);
								_line2 = crv2 as LineEnt3d;
								_line1 = crv1 as LineEnt3d;
							}

							// Lines made vertical must be parallel to each other.
							if (!_line1.IsParallelTo(_line2, Mc3D.Service.Tol3d))
								Result = false;

							if (bStop)
								return false;

							if (!geomConMgr.DeleteConstraint(cons[0]))
								Result = false;
						}
						else Result = false;
					}
					catch
					{
						Result = false;
					}
					//отменяем транзакцию
					undoPnt.Undo();
					McObjectManager.UpdateAll();
					McObjectManager.RaiseCurrentSession();
					if (bStop)
						return false;
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_TANGENT")]
		public bool test_2dctrs_TANGENT()
		{
			// Tangent test. hline1 entries are made tangent to hline2 entries, and hline3 gives,
			// by the same index, the block member used in place of the hline1 entry in the block
			// passes.
			long[] hline1 = { 2197 /* line #0*/, 2157 /* circle */, 2158 /* arc */, 2159 /* ellipt */, 2160 /* ellipt arc */ };
			long[] hline2 = { 2238 /* line #6*/, 2233 /* circle */, 2234 /* arc */, 2235 /* ellipt */, 2236 /* ellipt arc */ };
			long[] hline3 = { 3464 /* line #18*/, 3459 /*circle*/, 3460 /*arc*/, 3461/*ellipt*/,  3462 /*ellipt arc */ };
			long hBlRef = 3467;

			bool bStop = false;
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			// Three passes of 5 × 5 pairs, minus the pairing of the first entries of both lists,
			// give 24 cases per pass.
			for (int iBl = 0; iBl < 3; iBl++)
				for (int idx1 = 0; idx1 < 5; idx1++)
				{
					long curve1 = hline1[idx1];
					long curve1_2 = hline3[idx1];
					for (int idx2 = 0; idx2 < 5; idx2++)
					{
						long curve2 = hline2[idx2];
						if (idx1 == 0 && idx2 == 0)
							continue;
						//запускаем транзакцию
						using (McUndoPoint undoPnt = new McUndoPoint())
						{
							undoPnt.Start();
							try
							{
								//получаем объекты сущности
								Curve3d _crv = GetCurveByHandle(curve1);
								Curve3d _crv2 = GetCurveByHandle(curve2);

								// mSelObj owns the constraint that is counted: the first curve in
								// the plain pass, and the block reference hBlRef in both block
								// passes. In iBl 2, refObj becomes the reference at 3503.
								McDbEntity mSelObj = null;
								if (iBl == 1)
								{
									mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
								}
								else
								{
									mSelObj = McObjectId.FromHandle(curve1).GetObjectOfType<McDbEntity>();
								}
								McDbEntity refObj = McObjectId.FromHandle(curve2).GetObjectOfType<McDbEntity>();
								if (iBl == 2)
								{
									refObj = McObjectId.FromHandle(3503).GetObjectOfType<McDbEntity>();
									mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
								}

								undoPnt.AddObject(mSelObj.ID);
								undoPnt.AddObject(refObj.ID);

								//создаем ограничение
								String comd = " cmdid=6";
								// iBl 1 pairs a block member with the plain second curve. iBl 2
								// pairs the same member as placed in two block references, so the
								// hline2 entry does not appear in that command.
								if (iBl == 0)
									comd = comd + " obj=" + curve1.ToString() + " obj=" + curve2.ToString() + " opt=";
								if (iBl == 1)
									comd = comd + " obj=0xd8b/" + curve1_2.ToString() + " obj=" + curve2.ToString() + " opt=";
								if (iBl == 2)
									comd = comd + " obj=0xdaf/" + curve1_2.ToString() + " obj=0xd8b/" + curve1_2.ToString() + " opt=";

								McContext.TestExecuteCommand("geomconstraint", comd);
								McObjectManager.UpdateAll();
								if (bStop)
									return false;

								List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { mSelObj.ID });
								if (cons.Count == 1)
								{
									Curve3d _crv1= GetCurveByHandle(curve1);
									Curve3d _crv21 = GetCurveByHandle(curve2);

									// Block members are mapped into drawing space with the Tfm of
									// the reference that holds them before tangency is tested.
									if (iBl == 1)
									{
										McBlockRef _mBlRef = mSelObj.ID.GetObjectOfType<McBlockRef>();
										_crv1 = GetCurveByHandle(curve1_2);
										_crv1.TransformBy(_mBlRef.Tfm);
									}
									if (iBl == 2)
									{
										McBlockRef _mBlRef = mSelObj.ID.GetObjectOfType<McBlockRef>();
										_crv1 = GetCurveByHandle(curve1_2);
										_crv1.TransformBy(_mBlRef.Tfm);
										McBlockRef _mBlRef2 = refObj.ID.GetObjectOfType<McBlockRef>();
										_crv21 = GetCurveByHandle(curve1_2);
										_crv21.TransformBy(_mBlRef2.Tfm);
									}

									if (bStop)
										return false;

									// Tangency is tested on the unbounded carriers, so a line that
									// touches a circle beyond the end of its segment still counts
									// as tangent.
									if (!CheckTangency(GetBaseCurve(_crv1), GetBaseCurve(_crv21), Mc3D.Service.Tol3d))
										Result = false;

									if (bStop)
										return false;

									if (!geomConMgr.DeleteConstraint(cons[0]))
										Result = false;
								}
								else
								{
									Result = false;
								}
							}
							catch
							{
								Result = false;
							}
							//отменяем транзакцию
							undoPnt.Undo();
							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();
							if (bStop)
								return false;
						}
					}
				}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_SYMMETRIC")]
		public bool test_2dctrs_SYMMETRIC()
		{
			// Symmetric test. Only pairs with the same index in hline1 and hline2 are used, so
			// each pass has 5 cases. The object at handle 2782 is passed as the third object of
			// every command.
			long[] hline1 = { 2197 /* line #0*/, 2157 /* circle */, 2158 /* arc */, 2159 /* ellipt */, 2160 /* ellipt arc */ };
			long[] hline2 = { 2238 /* line #6*/, 2233 /* circle */, 2234 /* arc */, 2235 /* ellipt */, 2236 /* ellipt arc */ };
			long[] hline3 = { 3464 /* line #18*/, 3459 /*circle*/, 3460 /*arc*/, 3461/*ellipt*/,  3462 /*ellipt arc */ };
			long hBlRef = 3467;

			bool bStop = false;
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			for (int iBl = 0; iBl < 3; iBl++)
				for (int idx1 = 0; idx1 < 5; idx1++)
				{
					long curve1 = hline1[idx1];
					long curve1_2 = hline3[idx1];
					for (int idx2 = 0; idx2 < 5; idx2++)
					{
						long curve2 = hline2[idx2];
						if (idx1 != idx2)
							continue;
						//запускаем транзакцию
						using (McUndoPoint undoPnt = new McUndoPoint())
						{
							undoPnt.Start();
							try
							{
								//получаем объекты сущности
								Curve3d _crv = GetCurveByHandle(curve1);
								Curve3d _crv2 = GetCurveByHandle(curve2);

								// _crv3 is read fresh in each case, and its start point is the
								// reference point for the line check below.
								Curve3d _crv3  = GetCurveByHandle(2782);

								McDbEntity mSelObj = null;
								if (iBl == 1)
								{
									mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
								}
								else
								{
									mSelObj = McObjectId.FromHandle(curve1).GetObjectOfType<McDbEntity>();
								}
								McDbEntity refObj = McObjectId.FromHandle(curve2).GetObjectOfType<McDbEntity>();
								if (iBl == 2)
								{
									refObj = McObjectId.FromHandle(3503).GetObjectOfType<McDbEntity>();
									mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
								}

								undoPnt.AddObject(mSelObj.ID);
								undoPnt.AddObject(refObj.ID);

								//создаем ограничение
								String comd = " cmdid=11";
								if (iBl == 0)
									comd = comd + " obj=" + curve1.ToString() + " obj=" + curve2.ToString() + " obj=" + 2782.ToString() + " opt=";
								if (iBl == 1)
									comd = comd + " obj=0xd8b/" + curve1_2.ToString() + " obj=" + curve2.ToString() + " obj=" + 2782.ToString() + " opt=";
								if (iBl == 2)
									comd = comd + " obj=0xd8b/" + curve1_2.ToString() + " obj=0xdaf/" + curve1_2.ToString() + " obj=" + 2782.ToString() + " opt=";

								McContext.TestExecuteCommand("geomconstraint", comd);
								McObjectManager.UpdateAll();
								if (bStop)
									return false;

								List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { mSelObj.ID });
								if (cons.Count == 1)
								{
									Curve3d _crv1 = GetCurveByHandle(curve1);
									Curve3d _crv21 = GetCurveByHandle(curve2);

									if (iBl == 1)
									{
										McBlockRef _mBlRef = mSelObj.ID.GetObjectOfType<McBlockRef>();
										_crv1 = GetCurveByHandle(curve1_2);
										_crv1.TransformBy(_mBlRef.Tfm);
									}
									if (iBl == 2)
									{
										McBlockRef _mBlRef = mSelObj.ID.GetObjectOfType<McBlockRef>();
										_crv1 = GetCurveByHandle(curve1_2);
										_crv1.TransformBy(_mBlRef.Tfm);
										McBlockRef _mBlRef2 = refObj.ID.GetObjectOfType<McBlockRef>();
										_crv21 = GetCurveByHandle(curve1_2);
										_crv21.TransformBy(_mBlRef2.Tfm);
									}

									//расчет значения размера для новой геометрии
									double r1 = 0.0, r2 = 0.0, r3 = 0.0, r4 = 0.0;
									// Line case: from the start of the third curve, the closest
									// point on each line is found. The two distances must match
									// within dTol3d, and the segments from that start to the two
									// closest points must be perpendicular. With the start at
									// (0,0,0) and closest points (3,0,0) and (0,3,0), both
									// distances are 3 and the segments are perpendicular, so the
									// case passes.
									if (_crv1 is LineEnt3d)
									{
										Point3d p1 = GetRelPointOnCurve(_crv3, 0.0);
										Point3d pt = new Point3d();
										pt = _crv1.ClosestPointTo(p1, Mc3D.Service.Tol3d);

										Point3d pp1 = GetRelPointOnCurve(_crv3, 0.0);
										Point3d ppt = new Point3d();
										ppt = _crv21.ClosestPointTo(pp1, Mc3D.Service.Tol3d);

										if (Util.FNE(p1.DistanceTo(pt), pp1.DistanceTo(ppt), Mc3D.Service.dTol3d))
											Result = false;

										LineSeg3d l1 = new LineSeg3d(p1, pt);
										LineSeg3d l2 = new LineSeg3d(pp1, ppt);

										if (!l1.IsPerpendicularTo(l2, Mc3D.Service.Tol3d))
											Result = false;
									}
									// Circular case: the second curve must also be a circular arc
									// of the same radius. On each arc, the point closest to its
									// own center is found, replacing the start of the third curve.
									// The two center-to-point distances must match, and the two
									// segments must be perpendicular.
									if (_crv1 is CircArc3d)
									{
										r1 = (_crv1 as CircArc3d).Radius;
										if (!(_crv21 is CircArc3d))
											Result = false;
										else
										{
											r2 = (_crv21 as CircArc3d).Radius;
											if (Util.FNE(r1, r2, Mc3D.Service.dTol3d))
												Result = false;

											Point3d p1 = GetRelPointOnCurve(_crv3, 0.0);
											Point3d pt = new Point3d();
											pt = (_crv1 as CircArc3d).Center;
											p1 = _crv1.ClosestPointTo(pt, Mc3D.Service.Tol3d);

											Point3d pp1 = GetRelPointOnCurve(_crv3, 0.0);
											Point3d ppt = new Point3d();
											ppt = (_crv21 as CircArc3d).Center;
											pp1 = _crv21.ClosestPointTo(ppt, Mc3D.Service.Tol3d);

											if (Util.FNE(p1.DistanceTo(pt), pp1.DistanceTo(ppt), Mc3D.Service.dTol3d))
												Result = false;

											LineSeg3d l1 = new LineSeg3d(p1, pt);
											LineSeg3d l2 = new LineSeg3d(pp1, ppt);

											if (!l1.IsPerpendicularTo(l2, Mc3D.Service.Tol3d))
												Result = false;
										}
									}
									// Elliptic case: both major and minor radii must match,
									// followed by the same center-to-closest-point comparison as
									// for circular arcs.
									if (_crv1 is EllipArc3d)
									{
										r1 = (_crv1 as EllipArc3d).MajorRadius;
										r2 = (_crv1 as EllipArc3d).MinorRadius;
										if (!(_crv21 is EllipArc3d))
											Result = false;
										else
										{
											r3 = (_crv21 as EllipArc3d).MajorRadius;
											r4 = (_crv21 as EllipArc3d).MinorRadius;

											if (Util.FNE(r1, r3, Mc3D.Service.dTol3d))
												Result = false;

											if (Util.FNE(r2, r4, Mc3D.Service.dTol3d))
												Result = false;

											Point3d p1 = GetRelPointOnCurve(_crv3, 0.0);
											Point3d pt = new Point3d();
											pt = (_crv1 as EllipArc3d).Center;
											p1 = _crv1.ClosestPointTo(pt, Mc3D.Service.Tol3d);
									
											Point3d pp1 = GetRelPointOnCurve(_crv3, 0.0);
											Point3d ppt = new Point3d();
											ppt = (_crv21 as EllipArc3d).Center;
											pp1 = _crv21.ClosestPointTo(ppt, Mc3D.Service.Tol3d);

											if (Util.FNE(p1.DistanceTo(pt), pp1.DistanceTo(ppt), Mc3D.Service.dTol3d))
												Result = false;

											LineSeg3d l1 = new LineSeg3d(p1, pt);
											LineSeg3d l2 = new LineSeg3d(pp1, ppt);

											if (!l1.IsPerpendicularTo(l2, Mc3D.Service.Tol3d))
												Result = false;

										}
											
									}
									if (bStop)
										return false;

									if (!geomConMgr.DeleteConstraint(cons[0]))
										Result = false;
								}
								else
								{
									Result = false;
								}
							}
							catch
							{
								Result = false;
							}
							//отменяем транзакцию
							undoPnt.Undo();
							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();
							if (bStop)
								return false;
						}
					}
				}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_EQUAL")]
		public bool test_2dctrs_EQUAL()
		{
			// Equal test over three same-index pairs. Lines must end with equal segment lengths
			// and circular arcs with equal radii. Both are read right after the constraint is
			// added, without a move.
			long[] hline1 = { 2197 /* line #0*/, 2157 /* circle */, 2158 /* arc */ };
			long[] hline2 = { 2238 /* line #6*/, 2233 /* circle */, 2234 /* arc */ };
			long[] hline3 = { 3464 /* line #18*/, 3459 /*circle*/, 3460 /*arc*/ };
			long hBlRef = 3467;

			bool bStop = false;
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			for (int iBl = 0; iBl < 3; iBl++)
				for (int idx1 = 0; idx1 < 3; idx1++)
				{
					long curve1 = hline1[idx1];
					long curve1_2 = hline3[idx1];
					for (int idx2 = 0; idx2 < 3; idx2++)
					{
						long curve2 = hline2[idx2];
						if (idx1 != idx2)
							continue;
						//запускаем транзакцию
						using (McUndoPoint undoPnt = new McUndoPoint())
						{
							undoPnt.Start();
							try
							{
								//получаем объекты сущности
								Curve3d _crv = GetCurveByHandle(curve1);
								Curve3d _crv2 = GetCurveByHandle(curve2);

								McDbEntity mSelObj = null;
								if (iBl == 1)
								{
									mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
								}
								else
								{
									mSelObj = McObjectId.FromHandle(curve1).GetObjectOfType<McDbEntity>();
								}
								McDbEntity refObj = McObjectId.FromHandle(curve2).GetObjectOfType<McDbEntity>();
								if (iBl == 2)
								{
									refObj = McObjectId.FromHandle(3503).GetObjectOfType<McDbEntity>();
									mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
								}

								undoPnt.AddObject(mSelObj.ID);
								undoPnt.AddObject(refObj.ID);
								
								//создаем ограничение
								String comd = " cmdid=12";
								if (iBl == 0)
									comd = comd + " obj=" + curve1.ToString() + " obj=" + curve2.ToString() + " opt=";
								if (iBl == 1)
									comd = comd + " obj=0xd8b/" + curve1_2.ToString() + " obj=" + curve2.ToString() + " opt=";
								if (iBl == 2)
									comd = comd + " obj=0xdaf/" + curve1_2.ToString() + " obj=0xd8b/" + curve1_2.ToString() + " opt=";

								McContext.TestExecuteCommand("geomconstraint", comd);
								McObjectManager.UpdateAll();
								if (bStop)
									return false;

								List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { mSelObj.ID });
								if (cons.Count == 1)
								{
									Curve3d _crv1 = GetCurveByHandle(curve1);
									Curve3d _crv21 = GetCurveByHandle(curve2);

									if (iBl == 1)
									{
										McBlockRef _mBlRef = mSelObj.ID.GetObjectOfType<McBlockRef>();
										_crv1 = GetCurveByHandle(curve1_2);
										_crv1.TransformBy(_mBlRef.Tfm);
									}
									if (iBl == 2)
									{
										McBlockRef _mBlRef = mSelObj.ID.GetObjectOfType<McBlockRef>();
										_crv1 = GetCurveByHandle(curve1_2);
										_crv1.TransformBy(_mBlRef.Tfm);
										McBlockRef _mBlRef2 = refObj.ID.GetObjectOfType<McBlockRef>();
										_crv21 = GetCurveByHandle(curve1_2);
										_crv21.TransformBy(_mBlRef2.Tfm);
									}

									//расчет значения размера для новой геометрии
									double r1 = 0.0;
									// The type test is on LineEnt3d but the cast is to LineSeg3d,
									// so Length is that of a bounded segment. A curve that is not
									// a LineSeg3d leaves null, and the resulting exception ends
									// the case as a failure.
									if (_crv1 is LineEnt3d)
									{
										LineSeg3d _line1 = (_crv1 as LineSeg3d);
										LineSeg3d _line2 = (_crv21 as LineSeg3d);
										if (Util.FNE(_line1.Length, _line2.Length, Mc3D.Service.dTol3d))
											Result = false;
									}
									else if (_crv1 is CircArc3d)
									{
										r1 = (_crv1 as CircArc3d).Radius;
										double r2 = (_crv21 as CircArc3d).Radius;
										if (Util.FNE(r1, r2, Mc3D.Service.dTol3d))
											Result = false;
									}

									if (bStop)
										return false;

									if (!geomConMgr.DeleteConstraint(cons[0]))
										Result = false;
								}
								else
								{
									Result = false;
								}
							}
							catch
							{
								Result = false;
							}
							//отменяем транзакцию
							undoPnt.Undo();
							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();
							if (bStop)
								return false;
						}
					}
				}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_SMOOTH")]
		public bool test_2dctrs_SMOOTH()
		{
			bool bStop = false;
			bool Result = true;
			long hBlRef = 3467;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			// Smooth test. ip3 selects plain objects, one block member, or block members in two
			// references. ip1 takes the first curve's start or end (relative parameter 0 or 1),
			// and ip2 the second curve's start, middle or end (0, 0.5, 1). That gives 3 × 2 × 3 =
			// 18 cases.
			for (int ip3 = 0; ip3 < 3; ip3++)
			{
				for (int ip1 = 0; ip1 < 2; ip1++)
				{
					//нулевой параметр
					double relPrm1 = 0.0;
					if (ip1 == 0) relPrm1 = 0.0;
					else relPrm1 = 1.0;
					for (int ip2 = 0; ip2 < 3; ip2++)
					{
						double relPrm2 = (double)ip2 / 2;

						using (McUndoPoint undoPnt = new McUndoPoint())
						{
							undoPnt.Start();
							try
							{
								// The first curve is always handle 2161 and the second 2238;
								// hline3 is the block member read in the block passes.
								long hline1 = 2161 /*spline #63*/;
								long hline2 = 2238 /* line #6*/;
								long hline3 = 3464 /* line #18*/;

								//получаем объекты сущности
								Curve3d _crv1 = GetCurveByHandle(hline1);
								Curve3d _crv2 = GetCurveByHandle(hline2);

								McDbEntity mSelObj = null;
								if (ip3 == 1)
								{
									mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
								}
								else
								{
									mSelObj = McObjectId.FromHandle(hline1).GetObjectOfType<McDbEntity>();
								}
								McDbEntity refObj = McObjectId.FromHandle(hline2).GetObjectOfType<McDbEntity>();
								if (ip3 == 2)
								{
									refObj = McObjectId.FromHandle(3503).GetObjectOfType<McDbEntity>();
									mSelObj = McObjectId.FromHandle(hBlRef).GetObjectOfType<McDbEntity>();
								}

								undoPnt.AddObject(mSelObj.ID);
								undoPnt.AddObject(refObj.ID);

								// Pick points are taken on the plain curves before the command, in
								// the block passes too.
								Point3d pt1 = GetRelPointOnCurve(_crv1, relPrm1);
								Point3d pt2 = GetRelPointOnCurve(_crv2, relPrm2);

								//создаем ограничение
								String comd = " cmdid=7";
								if (ip3 == 1)
								{
									McBlockRef _ref = McObjectId.FromHandle(hBlRef).GetObjectOfType<McBlockRef>();
									Curve3d crv1 = GetCurveByHandle(hline3);
									Point3d pref = GetRelPointOnCurve(crv1, 0.0);
									Point3d p1= pref.TransformBy(_ref.Tfm);
									string smpoint1 = "obj=0xd61\0xd5e,pt=" + Acad3dModeling.FormatPoint(p1) + "";
								}

								// The plain pass sends a pick point on each curve. The block forms
								// replace the curve tokens with block-qualified ones but keep the
								// same picks.
								if (ip3 == 0)
									comd = comd + " obj=" + hline1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt1) + " obj=" + hline2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " opt=";
								if (ip3 == 1)
									comd = comd + " obj=0xD8B/" + hline1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt1) + " obj=" + hline2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " opt=";
								if (ip3 == 2)
									comd = comd + " obj=0xD8B/" + hline1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt1) + " obj=0xdaf/" + hline2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " opt=";

								McContext.TestExecuteCommand("geomconstraint", comd);
								McObjectManager.UpdateAll();
								if (bStop)
									return false;

								// The list is used without a count check, and its first entry is
								// deleted at the end. An empty list therefore ends the case
								// through the catch, which counts it as a failure.
								List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { mSelObj.ID });

								_crv1 = GetCurveByHandle(hline1);
								_crv2 = GetCurveByHandle(hline2);

								if (ip3 == 1)
								{
									McBlockRef _ref = mSelObj.ID.GetObjectOfType<McBlockRef>();
									_crv1 = GetCurveByHandle(hline3);
									_crv1.TransformBy(_ref.Tfm);
								}
								if (ip3 == 2)
								{
									McBlockRef _ref = mSelObj.ID.GetObjectOfType<McBlockRef>();
									_crv1 = GetCurveByHandle(hline3);
									_crv1.TransformBy(_ref.Tfm);

									_ref = refObj.ID.GetObjectOfType<McBlockRef>();
									_crv2 = GetCurveByHandle(hline3);
									_crv2.TransformBy(_ref.Tfm);
								}

								// Smoothness is checked as two conditions: the points at the
								// chosen parameters must coincide, and the carriers must have
								// parallel tangents at some intersection. Joining the end of the
								// first curve to the middle of a line passes only if that end
								// lands on the middle and such a tangent intersection exists.
								pt1 = GetRelPointOnCurve(_crv1, relPrm1);
								pt2 = GetRelPointOnCurve(_crv2, relPrm2);

								if (!pt1.IsEqualTo(pt2, Mc3D.Service.Tol3d))
									Result = false;
								if (!CheckTangency(GetBaseCurve(_crv1), GetBaseCurve(_crv2), Mc3D.Service.Tol3d))
									Result = false;
								if (bStop)
									return false;
								if (!geomConMgr.DeleteConstraint(cons[0]))
									Result = false;
							}
							catch
							{
								Result = false;
							}
							//отменяем транзакцию
							undoPnt.Undo();
							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();
							if (bStop)
								return false;
						}
					}
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_DCALIGNED_linept")]
		public bool test_2dctrs_DCALIGNED_linept()
		{
			bool bStop = false;
			// Aligned dimension between the point object 2816 and each object in obj, at three
			// point indexes. A case passes when the distance survives a move of the object, and
			// setting the value to 200 leaves the object 200 units from the point.
			long[] obj = { 2197 /* line #0*/, 2157 /* circle */, 2158 /* arc */, 2159 /* ellipt */, 2160 /* ellipt arc */, 2161 /* spline #63*/ };
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			// eSetDimSrbj is set to false once, before the first case runs.
			McParamManager.SetParam(false, (int)SystemVariables.eSetDimSrbj);

			for (int idx = 0; idx < 6; idx++)
			{
				for (int ip2 = 0; ip2 < 3; ip2++)
				{
					using (McUndoPoint undoPnt = new McUndoPoint())
					{
						undoPnt.Start();
						try
						{
							long ent1 = obj[idx];
							long pt1 = 2816 /* DbPiont */;
							//получаем объекты сущности
							DbGeometry _geom1 = McObjectId.FromHandle(ent1).GetObjectOfType<DbGeometry>();
							DbGeometry _geom2 = McObjectId.FromHandle(pt1).GetObjectOfType<DbGeometry>();

							undoPnt.AddObject(_geom1.ID);
							undoPnt.AddObject(_geom2.ID);

							//задаем расположение точек ограничения
							Point3d p1 = new Point3d();
							// For a point object, GetRelPointOnObject ignores the index and
							// returns the position, so p1 is where the point lies.
							if (!GetRelPointOnObject(pt1, (int)(DimOptPoints.eFisrtExtr), out p1))
								continue;

							Point3d p2 = new Point3d();
							if (!GetRelPointOnObject(ent1, ip2, out p2))
								continue;

							//создаем ограничение
							String comd = " obj=" + pt1.ToString() + " obj=" + ent1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(p2) +
									 " pt=0,0,0 opt=";

							// The option string names the point, then the object with a pick at
							// p2, then a placement point at the origin.
							McContext.TestExecuteCommand("DCALIGNED", comd);

							McObjectManager.UpdateAll();
							if (bStop)
								return false;

							List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
							if (cons.Count == 1)
							{
								//расчет значения размера
								double len1 = 0.0, len2 = 0.0;

								McObjectId constraintId = cons[0];
								ConstraintInfo info = geomConMgr.GetConstraintInfo(constraintId);
								double value = geomConMgr.GetConstraintParamValue(constraintId);
								DbPoint _point = McObjectId.FromHandle(2816/*pt1*/, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
								// len1 is the distance from the pick location on the object to the
								// point right after the dimension is created.
								len1 = p2.DistanceTo(_point.Position);

								// Moves the object by (15,15,20). The point at the same index is
								// then reread, and its distance to the point object must still
								// equal len1.
								String comd1 = " objset=" + ent1.ToString() + " pt=65,20,10 pt=80,35,30 opt=";
								McContext.TestExecuteCommand("3dmove", comd1);
								McObjectManager.UpdateAll();
								McObjectManager.RaiseCurrentSession();

								if (!GetRelPointOnObject(ent1, ip2, out p2))
									continue;
								len2 = p2.DistanceTo(_point.Position);

								if (Util.FNE(len1, len2, Mc3D.Service.dTol3d))
									Result = false;

								McObjectManager.UpdateAll();
								McObjectManager.RaiseCurrentSession();
								// Drives the dimension to 200. The closest point on the bounded
								// curve to the point object must then be 200 away within dTol3d.
								// For a point at (0,0,0) and a horizontal line spanning x = 0
								// solved onto y = 200, the closest point is (0,200,0) and the
								// distance is 200.
								geomConMgr.SetConstraintParamValue(constraintId, 200);

								McObjectManager.UpdateAll();
								McObjectManager.RaiseCurrentSession();

								//определяем новое расстояние
								Curve3d _crv1 = GetCurveByHandle(ent1);

								Point3d pt = new Point3d();
								if (!GetRelPointOnObject(pt1, (int)(DimOptPoints.eFisrtExtr), out pt))
									continue;

								double sLen = 0.0;
								Point3d s2 = new Point3d();
								s2 = _crv1.ClosestPointTo(pt, Mc3D.Service.Tol3d);
								sLen = pt.DistanceTo(s2);

								if (Util.FNE(200, sLen, Mc3D.Service.dTol3d))
									Result = false;

								if (bStop)
									return false;

								if (!geomConMgr.DeleteConstraint(cons[0]))
									Result = false;
							}
							else
							{
								Result = false;
							}
						}
						catch
						{
							Result = false;
						}

						undoPnt.Undo();
						McObjectManager.UpdateAll();
						McObjectManager.RaiseCurrentSession();
						if (bStop)
							return false;
					}
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_DCALIGNED_obj")]
		public bool test_2dctrs_DCALIGNED_obj()
		{
			bool bStop = false;
			// Aligned dimension on each object in refObjs, picked at its first extremity, with the
			// point 2816 as the second object. The size is measured as the straight distance
			// between the curve's start and end points.
			long[] refObjs = { 2197 /* line #0*/, 2157 /* circle */, 2158 /* arc */, 2159 /* ellipt */, 2160 /* ellipt arc */, 2161 /* spline #63*/ };
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			McParamManager.SetParam(false, (int)SystemVariables.eSetDimSrbj);
			for (int idx1 = 0; idx1 < 6; idx1++)
			{
				using (McUndoPoint undoPnt = new McUndoPoint())
				{
					undoPnt.Start();
					try
					{
						long curve1 = refObjs[idx1];
						//получаем объекты сущности
						Curve3d _crv = GetCurveByHandle(curve1);
						DbGeometry _geom = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();

						undoPnt.AddObject(_geom.ID);

						//задаем расположение точек ограничения
						Point3d p1 = new Point3d();
						if (!GetRelPointOnObject(curve1, (int)(DimOptPoints.eFisrtExtr), out p1))
							continue;

						//создаем ограничение
						String comd = " cmdid=31 obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(p1) +
								 " obj=" + 2816 /*DbPiont */+ " opt=";

						// 2816 is concatenated as an int literal, so the option string carries its
						// decimal value.
						McContext.TestExecuteCommand("DCALIGNED", comd);

						McObjectManager.UpdateAll();
						if (bStop)
							return false;

						List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom.ID });
						if (cons.Count == 1)
						{
							double len1 = 0.0, len2 = 0.0;

							McObjectId constraintId = cons[0];
							geomConMgr.GetConstraintParamValue(constraintId);
							// len1 is the chord from start to end: for a line its length, for an
							// arc the straight distance between its ends. A curve that is none of
							// the three handled types leaves the value as it was.
							if (_crv is LineEnt3d)
							{
								LineSeg3d _line1 = _crv as LineSeg3d;
								len1 = _line1.StartPoint.DistanceTo(_line1.EndPoint);
							}
							else if (_crv is CircArc3d)
							{
								CircArc3d _arc1 = _crv as CircArc3d;
								len1 = _arc1.StartPoint.DistanceTo(_arc1.EndPoint);
							}
							else if (_crv is EllipArc3d)
							{
								EllipArc3d _ell = _crv as EllipArc3d;
								len1 = _ell.StartPoint.DistanceTo(_ell.EndPoint);
							}

							// Moves the object by (15,15,20); the chord measured afterwards must
							// equal len1.
							String comd1 = " objset=" + curve1.ToString() + " pt=65,20,10 pt=80,35,30 opt=";
							McContext.TestExecuteCommand("3dmove", comd1);
							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();
							_crv = GetCurveByHandle(curve1);

							if (_crv is LineEnt3d)
							{
								LineSeg3d _line1 = _crv as LineSeg3d;
								len2 = _line1.StartPoint.DistanceTo(_line1.EndPoint);
							}
							else if (_crv is CircArc3d)
							{
								CircArc3d _arc1 = _crv as CircArc3d;
								len2 = _arc1.StartPoint.DistanceTo(_arc1.EndPoint);
							}
							else if (_crv is EllipArc3d)
							{
								EllipArc3d _ell = _crv as EllipArc3d;
								len2 = _ell.StartPoint.DistanceTo(_ell.EndPoint);
							}
							if (Util.FNE(len1, len2, Mc3D.Service.dTol3d))
								Result = false;

							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();
							geomConMgr.SetConstraintParamValue(constraintId, 200);

							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();
							_crv = GetCurveByHandle(curve1);

							if (_crv is LineEnt3d)
							{
								LineSeg3d _line1 = _crv as LineSeg3d;
								len2 = _line1.StartPoint.DistanceTo(_line1.EndPoint);
							}
							else if (_crv is CircArc3d)
							{
								CircArc3d _arc1 = _crv as CircArc3d;
								len2 = _arc1.StartPoint.DistanceTo(_arc1.EndPoint);
							}
							else if (_crv is EllipArc3d)
							{
								EllipArc3d _ell = _crv as EllipArc3d;
								len2 = _ell.StartPoint.DistanceTo(_ell.EndPoint);
							}
							if (Util.FNE(200, len2, Mc3D.Service.dTol3d))
								Result = false;

							if (bStop)
								return false;

							if (!geomConMgr.DeleteConstraint(cons[0]))
								Result = false;
						}
						else
						{
							Result = false;
						}
					}
					catch
					{
						Result = false;
					}

					undoPnt.Undo();
					McObjectManager.UpdateAll();
					McObjectManager.RaiseCurrentSession();
					if (bStop)
						return false;
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_HORIZONTAL_2pt")]
		public bool test_2dctrs_HORIZONTAL_2pt()
		{
			bool bStop = false;
			bool Result = true;

			// Horizontal constraint between two points. Each point index on an object of hobjs is
			// paired with each point index on an object of hRef1, and after the command both
			// points must share the same Y.
			long[] hobjs = {
				2816 /* DbPiont */, 2197 /* line #0*/, 2157 /* circle */, 2158 /* arc */,
				2159 /* ellipt */, 2160 /* arcel */, 2161/* spline*/ };
			long[] hRef1 = {
				3369 /* DbPiont */, 2238 /* line #6*/, 2233 /* circle */, 2234 /* arc */,
				2235 /* ellipt */, 2236 /* arcel */, 2237/* spline*/ };
			// pEnable turns off the middle index 1 for the last three objects of each list; the
			// loop conditions below skip index 1 for them.
			bool[] pEnable = {
				true, true, true, true,
				false, false, false};
			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();
			for (int idx1 = 0; idx1 < 7; idx1++)
			{
				long curve1 = hobjs[idx1];
				for (int idx2 = 0; idx2 < 7; idx2++)
				{
					long curve2 = hRef1[idx2];
					for (int ip1 = 0; ip1 < 3; ip1++)
						if (ip1 != 1 || pEnable[idx1])
						{
							double relPrm1 = (double)ip1 / 2;
							for (int ip2 = 0; ip2 < 3; ip2++)
								if (ip2 != 1 || pEnable[idx2])
								{
									double relPrm2 = (double)ip2 / 2;

									using (McUndoPoint undoPnt = new McUndoPoint())
									{
										undoPnt.Start();
										try
										{
											if ((ip1 == 1 && idx1 == 5) || (idx2 == 5 && ip2 == 1))
												continue;

											//получаем объекты сущности
											DbGeometry _geom1 = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();
											DbGeometry _geom2 = McObjectId.FromHandle(curve2).GetObjectOfType<DbGeometry>();
											undoPnt.AddObject(_geom1.ID);
											undoPnt.AddObject(_geom2.ID);

											//задаем расположение точек ограничения
											Point3d pt1 = new Point3d();
											if (!GetRelPointOnObject(curve1, ip1, out pt1))
												continue;

											Point3d pt2 = new Point3d();
											if (!GetRelPointOnObject(curve2, ip2, out pt2))//не работает для Сплайна
												continue;

											//создаем ограничение
											String comd = " cmdid=2 cmdid=14 obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt1) + " obj=" + curve2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " opt=";
											// The option string carries two cmdid tokens and a
											// pick point on each object.
											McContext.TestExecuteCommand("geomconstraint", comd);
											McObjectManager.UpdateAll();

											//проверка результата
											List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
											if (cons.Count == 1)
											{
												//получение текущего расположения точек и сравнение их координат
												if (!GetRelPointOnObject(curve1, ip1, out pt1))
													continue;
												if (!GetRelPointOnObject(curve2, ip2, out pt2))
													continue;

												// Only the Y coordinates are compared. Points
												// (10,25,0) and (80,25,0) pass whatever their X.
												if (Util.FNE(pt1.Y, pt2.Y, Mc3D.Service.dTol3d))
													Result = false;

												if (bStop)
													return false;

												if (!geomConMgr.DeleteConstraint(cons[0]))
													Result = false;

											}
											else
											{
												Result = false;
											}
										}
										catch
										{
											Result = false;
										}
										//отменяем транзакцию
										undoPnt.Undo();
										McObjectManager.UpdateAll();
										McObjectManager.RaiseCurrentSession();
										if (bStop)
											return false;
									}
								}
						}
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_DCALIGNED_2line")]
		public bool test_2dctrs_DCALIGNED_2line()
		{
			// A single case: an aligned dimension between two lines. It is measured as the
			// distance from the first line's start to the closest point on the reference line's
			// unbounded carrier.
			bool bStop = false;
			bool Result = true;
			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();
			// The doubled braces below only scope the one case; no loop runs here.
			McParamManager.SetParam(false, (int)SystemVariables.eSetDimSrbj);
			{
				{
					using (McUndoPoint undoPnt = new McUndoPoint())
					{
						undoPnt.Start();
						try
						{
							long curve1 = 2197 /*Line */;
							long refObj1 = 2238 /*Line */;

							//получаем объекты сущности
							Curve3d _crv = GetCurveByHandle(curve1);
							Curve3d _crv2 = GetCurveByHandle(refObj1);
							DbGeometry _geom1 = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();
							DbGeometry _geom2 = McObjectId.FromHandle(refObj1).GetObjectOfType<DbGeometry>();

							undoPnt.AddObject(_geom1.ID);
							undoPnt.AddObject(_geom2.ID);

							//задаем расположение точек ограничения
							Point3d pt1 = GetRelPointOnCurve(_crv, 0.0);
							Point3d pt2 = GetRelPointOnCurve(_crv2, 0.0);

							//создаем ограничение
							String comd = " cmdid=33 obj=" + curve1.ToString() + " obj=" + refObj1.ToString() + " pt=0,0,0 opt=";

							McContext.TestExecuteCommand("DCALIGNED", comd);

							McObjectManager.UpdateAll();
							if (bStop)
								return false;

							List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
							if (cons.Count == 1)
							{
								//расчет значения размера для новой геометрии
								double len1 = 0.0, len2 = 0.0;

								McObjectId constraintId = cons[0];
								geomConMgr.GetConstraintParamValue(constraintId);
								_crv = GetCurveByHandle(curve1);
								_crv2 = GetCurveByHandle(refObj1);
								// v1 is that distance right after creation. Because the carrier is
								// unbounded, it is the perpendicular distance even when the foot
								// falls outside the reference segment.
								pt1 = GetRelPointOnCurve(_crv, 0.0);
								pt2 = GetBaseCurve(_crv2).ClosestPointTo(pt1, Mc3D.Service.Tol3d);
								double v1 = pt1.DistanceTo(pt2);

								String comd1 = " objset=" + curve1.ToString() + " pt=65,20,10 pt=80,35,30 opt=";
								// Moves the first line by (15,15,20); the same measurement must
								// still give v1.
								McContext.TestExecuteCommand("3dmove", comd1);
								McObjectManager.UpdateAll();
								McObjectManager.RaiseCurrentSession();

								Curve3d _crv1 = GetCurveByHandle(curve1);
								Curve3d _crv22 = GetCurveByHandle(refObj1);
								pt1 = GetRelPointOnCurve(_crv1, 0.0);
								pt2 = GetBaseCurve(_crv22).ClosestPointTo(pt1, Mc3D.Service.Tol3d);
								len2 = pt1.DistanceTo(pt2);

								if (Util.FNE(v1, len2, Mc3D.Service.dTol3d))
									Result = false;

								// Drives the dimension to 200 and measures again the same way. If
								// the start is at (0,0,0) and the reference line runs along y =
								// 200, the closest point is (0,200,0) and the distance is 200.
								geomConMgr.SetConstraintParamValue(constraintId, 200);

								McObjectManager.UpdateAll();
								McObjectManager.RaiseCurrentSession();

								//определяем новое расстояние
								Curve3d _crv3 = GetCurveByHandle(curve1);
								Curve3d _crv4 = GetCurveByHandle(refObj1);
								pt1 = GetRelPointOnCurve(_crv3, 0.0);

								pt2 = GetBaseCurve(_crv4).ClosestPointTo(pt1, Mc3D.Service.Tol3d);
								len2 = pt1.DistanceTo(pt2);
								if (Util.FNE(200, len2, Mc3D.Service.dTol3d))
									Result = false;

								if (bStop)
									return false;

								if (!geomConMgr.DeleteConstraint(cons[0]))
									Result = false;
							}
							else
							{
								Result = false;
							}
						}
						catch
						{
							Result = false;
						}

						undoPnt.Undo();
						McObjectManager.UpdateAll();
						McObjectManager.RaiseCurrentSession();
						if (bStop)
							return false;
					}
				}
			}

			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_DCALIGNED_2pt")]
		public bool test_2dctrs_DCALIGNED_2pt()
		{
			bool bStop = false;
			// Aligned dimension between a point index on each object of hobjs and one on each
			// object of hRef1, three indexes each. The distance between the two points must
			// survive a move and then become 200.
			long[] hobjs = { 2816 /* DbPiont */, 2197 /* line #0*/, 2157 /* circle */, 2158 /* arc */, 2159 /* ellipt */, 2160 /* arcel */, 2161 /* spline*/ };
			long[] hRef1 = { 3369 /* DbPiont */, 2238 /* line #6*/, 2233 /* circle */, 2234 /* arc */, 2235 /* ellipt */, 2236 /* arcel */, 2237/* spline*/ };
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			McParamManager.SetParam(false, (int)SystemVariables.eSetDimSrbj);
			for (int idx1 = 0; idx1 < 7; idx1++)
			{
				long curve1 = hobjs[idx1];
				for (int idx2 = 0; idx2 < 7; idx2++)
				{
					long curve2 = hRef1[idx2];
					for (int ip1 = 0; ip1 < 3; ip1++)
					{
						for (int ip2 = 0; ip2 < 3; ip2++)
						{
							Point3d pt1 = new Point3d();
							Point3d pt2 = new Point3d();
							// Points are resolved before the undo point is opened, and
							// combinations that cannot be resolved are skipped.
							if (!GetRelPointOnObject(curve1, ip1, out pt1))
								continue;
							if (!GetRelPointOnObject(curve2, ip2, out pt2))
								continue;

							using (McUndoPoint undoPnt = new McUndoPoint())
							{
								undoPnt.Start();
								try
								{
									// A point object gives the same position for every index, so
									// only index 0 is used for it.
									if ((idx1 == 0 && ip1 != 0) || (idx2 == 0 && ip2 != 0))
										continue;

									//получаем объекты сущности
									DbGeometry _geom1 = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();
									DbGeometry _geom2 = McObjectId.FromHandle(curve2).GetObjectOfType<DbGeometry>();
									undoPnt.AddObject(_geom1.ID);
									undoPnt.AddObject(_geom2.ID);

									//создаем ограничение
									Point3d pt = pt1;
									// The placement point sits midway in X and 50 above the higher
									// of the two points; pt1 (0,0) and pt2 (100,20) give (50,70).
									pt.X = (pt1.X + pt2.X) / 2.0;
									pt.Y = Math.Max(pt1.Y, pt2.Y) + 50;
									String comd = " obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt1) + " obj=" + curve2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " pt=" + Acad3dModeling.FormatPoint(pt) + " opt=";

									McContext.TestExecuteCommand("DCALIGNED", comd);

									McObjectManager.UpdateAll();

									//проверка результата
									List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
									if (cons.Count == 1)
									{
										//расчет значения размера для новой геометрии
										double len1 = 0.0, len2 = 0.0;

										McObjectId constraintId = cons[0];
										geomConMgr.GetConstraintParamValue(constraintId);

										// len1 is taken from points reread after the command, so
										// any solver adjustment made at creation is included.
										if (!GetRelPointOnObject(curve2, ip2, out pt2))
											continue;
										if (!GetRelPointOnObject(curve1, ip1, out pt1))
											continue;

										len1 = pt1.DistanceTo(pt2);

										String comd1 = " objset=" + curve1.ToString() + " pt=65,20,10 pt=80,35,30 opt=";
										McContext.TestExecuteCommand("3dmove", comd1);
										McObjectManager.UpdateAll();
										McObjectManager.RaiseCurrentSession();


										if (!GetRelPointOnObject(curve2, ip2, out pt2))
											continue;
										if (!GetRelPointOnObject(curve1, ip1, out pt1))
											continue;

										len2 = pt1.DistanceTo(pt2);

										if (Util.FNE(len1, len2, Mc3D.Service.dTol3d))
											Result = false;

										// Driving the value to 200 must leave the two reread
										// points 200 apart.
										geomConMgr.SetConstraintParamValue(constraintId, 200);

										McObjectManager.UpdateAll();
										McObjectManager.RaiseCurrentSession();
										//определяем новое расстояние
										if (!GetRelPointOnObject(curve2, ip2, out pt2))
											continue;
										if (!GetRelPointOnObject(curve1, ip1, out pt1))
											continue;
										len2 = pt1.DistanceTo(pt2);
										if (Util.FNE(200, len2, Mc3D.Service.dTol3d))
											Result = false;

										if (bStop)
											return false;

										if (!geomConMgr.DeleteConstraint(cons[0]))
											Result = false;
									}
									else
									{
										Result = false;
									}
								}
								catch
								{
									Result = false;
								}

								undoPnt.Undo();
								McObjectManager.UpdateAll();
								McObjectManager.RaiseCurrentSession();
								if (bStop)
									return false;
							}
						}
					}
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_DCLINEAR")]
		public bool test_2dctrs_DCLINEAR()
		{
			bool bStop = false;
			// Linear dimensions: idx1 0 runs DCVERTICAL and idx1 1 runs DCHORIZONTAL, over every
			// pair of hobjs and hRef1 with three point indexes each. The size checked is the
			// difference along Y or X respectively.
			long[] hobjs = { 2816 /* DbPiont */, 2197 /* line #0*/, 2157 /* circle */, 2158 /* arc */, 2159 /* ellipt */, 2160 /* arcel */, 2161 /* spline*/ };
			long[] hRef1 = { 3369 /* DbPiont */, 2238 /* line #6*/, 2233 /* circle */, 2234 /* arc */, 2235 /* ellipt */, 2236 /* arcel */, 2237/* spline*/ };
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			McParamManager.SetParam(false, (int)SystemVariables.eSetDimSrbj);

			for (int idx1 = 0; idx1 < 2; idx1++)
			{
				for (int idx2 = 0; idx2 < 7; idx2++)
				{
					long curve1 = hobjs[idx2];
					for (int idx3 = 0; idx3 < 7; idx3++)
					{
						long curve2 = hRef1[idx3];
						for (int ip1 = 0; ip1 < 3; ip1++)
						{
							for (int ip2 = 0; ip2 < 3; ip2++)
							{
								// Point objects use only index 0, since their position does not
								// depend on the index.
								if (idx2 == 0 && ip1 != 0)
									continue;
								if (idx3 == 0 && ip2 != 0)
									continue;
								//получаем объекты сущности
								DbGeometry _geom1 = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();
								DbGeometry _geom2 = McObjectId.FromHandle(curve2).GetObjectOfType<DbGeometry>();

								Point3d pt1 = new Point3d();
								Point3d pt2 = new Point3d();
								if (!GetRelPointOnObject(curve1, ip1, out pt1))
									continue;
								if (!GetRelPointOnObject(curve2, ip2, out pt2))
									continue;

								using (McUndoPoint undoPnt = new McUndoPoint())
								{
									undoPnt.Start();
									try
									{
										undoPnt.AddObject(_geom1.ID);
										undoPnt.AddObject(_geom2.ID);

										//создаем ограничение

										Point3d pt = pt1;
										// Same placement rule as the aligned two-point test:
										// midpoint in X and 50 above the higher point.
										pt.X = (pt1.X + pt2.X) / 2.0;
										pt.Y = Math.Max(pt1.Y, pt2.Y) + 50;

										// Point objects are named without a pick point. The four
										// branches cover the combinations of point or curve on the
										// two sides.
										String comd = null;
										if (idx2 == 0 && idx3 != 0)
											comd = comd + " obj=" + curve1.ToString() + " obj=" + curve2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " pt=" + Acad3dModeling.FormatPoint(pt) + " opt=";
										else if (idx3 == 0 && idx2 != 0)
											comd = comd + " obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt1) + " obj=" + curve2.ToString() + " pt=" + Acad3dModeling.FormatPoint(pt) + " opt=";
										else if (idx3 == 0 && idx2 == 0)
											comd = comd + " obj=" + curve1.ToString() + " obj=" + curve2.ToString() + " pt=" + Acad3dModeling.FormatPoint(pt) + " opt=";
										else
											comd = comd + " obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt1) + " obj=" + curve2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " pt=" + Acad3dModeling.FormatPoint(pt) + " opt=";

										if (idx1 == 0)
										{
											McContext.TestExecuteCommand("DCVERTICAL", comd);
										}
										if (idx1 == 1)
										{
											McContext.TestExecuteCommand("DCHORIZONTAL", comd);
										}
										McObjectManager.UpdateAll();

										//проверка результата
										List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
										if (cons.Count == 1)
										{
											//расчет значения размера для новой геометрии
											double len1 = 0.0, len2 = 0.0, y1 = 0.0, y2 = 0.0;

											// In this test the value is read and set through the
											// parameter id from GetConstraintParamId, not the
											// constraint id.
											McObjectId paramId = geomConMgr.GetConstraintParamId(cons[0]);
											geomConMgr.GetConstraintParamValue(paramId);

											if (!GetRelPointOnObject(curve2, ip2, out pt2))
												continue;
											if (!GetRelPointOnObject(curve1, ip1, out pt1))
												continue;
											y1 = (idx1 == 1) ? pt1.X : pt1.Y;
											y2 = (idx1 == 1) ? pt2.X : pt2.Y;
											// A horizontal dimension compares the X difference,
											// a vertical one the Y difference.
											len1 = y2 - y1;

											String comd1 = " objset=" + curve1.ToString() + " pt=65,20,10 pt=80,35,30 opt=";
											McContext.TestExecuteCommand("3dmove", comd1);
											McObjectManager.UpdateAll();
											McObjectManager.RaiseCurrentSession();


											if (!GetRelPointOnObject(curve2, ip2, out pt2))
												continue;
											if (!GetRelPointOnObject(curve1, ip1, out pt1))
												continue;

											y1 = (idx1 == 1) ? pt1.X : pt1.Y;
											y2 = (idx1 == 1) ? pt2.X : pt2.Y;
											len2 = y2 - y1;

											// The signed difference must be unchanged by the move
											// of (15,15,20), so the order of the two points
											// matters here.
											if (Util.FNE(len1, len2, Mc3D.Service.dTol3d))
												Result = false;

											geomConMgr.SetConstraintParamValue(paramId, 200);

											McObjectManager.UpdateAll();
											McObjectManager.RaiseCurrentSession();
											//определяем новое расстояние

											if (!GetRelPointOnObject(curve2, ip2, out pt2))
												continue;
											if (!GetRelPointOnObject(curve1, ip1, out pt1))
												continue;

											y1 = (idx1 == 1) ? pt1.X : pt1.Y;
											y2 = (idx1 == 1) ? pt2.X : pt2.Y;
											len2 = y2 - y1;
											// The final difference is made positive before the
											// comparison with 200, so either order of the points
											// passes. For example, y1 = 10 and y2 = -190 give
											// -200, which becomes 200.
											if (len2 < 0)
												len2 = y1 - y2;
											if (Util.FNE(200, len2, Mc3D.Service.dTol3d))
												Result = false;

											if (bStop)
												return false;

											if (!geomConMgr.DeleteConstraint(cons[0]))
												Result = false;
										}
										else
										{
											Result = false;
										}
									}
									catch
									{
										Result = false;
									}

									undoPnt.Undo();
									McObjectManager.UpdateAll();
									McObjectManager.RaiseCurrentSession();
									if (bStop)
										return false;
								}
							}
						}
					}
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_VERTICAL_2pt")]
		public bool test_2dctrs_VERTICAL_2pt()
		{
			bool bStop = false;
			// Vertical constraint between two points, built like the horizontal two-point test
			// with its own cmdid. The points must share the same X afterwards.
			long[] hobjs = {
				2816 /* DbPiont */, 2197 /* line #0*/, 2157 /* circle */, 2158 /* arc */,
				2159 /* ellipt */, 2160 /* arcel */, 2161/* spline*/ };
			long[] hRef1 = {
				3369 /* DbPiont */, 2238 /* line #6*/, 2233 /* circle */, 2234 /* arc */,
				2235 /* ellipt */, 2236 /* arcel */, 2237/* spline*/ };
			bool[] pEnable = {
				true, true, true, true,
				false, false, false};

			bool Result = true;
			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();
			for (int idx1 = 0; idx1 < 7; idx1++)
			{
				long curve1 = hobjs[idx1];
				for (int idx2 = 0; idx2 < 7; idx2++)
				{
					long curve2 = hRef1[idx2];
					for (int ip1 = 0; ip1 < 3; ip1++)
						if (ip1 != 1 || pEnable[idx1])
						{
							for (int ip2 = 0; ip2 < 3; ip2++)
								if (ip2 != 1 || pEnable[idx2])
								{
									using (McUndoPoint undoPnt = new McUndoPoint())
									{
										undoPnt.Start();
										try
										{
											if ((ip1 == 1 && idx1 == 5) || (idx2 == 5 && ip2 == 1))
												continue;

											//получаем объекты сущности
											DbGeometry _geom1 = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();
											DbGeometry _geom2 = McObjectId.FromHandle(curve2).GetObjectOfType<DbGeometry>();

											undoPnt.AddObject(_geom1.ID);
											undoPnt.AddObject(_geom2.ID);

											//задаем расположение точек ограничения
											Point3d pt1 = new Point3d();
											if (!GetRelPointOnObject(curve1, ip1, out pt1))//не работает для Сплайна
												continue;
											Point3d pt2 = new Point3d();
											if (!GetRelPointOnObject(curve2, ip2, out pt2))//не работает для Сплайна
												continue;

											//создаем ограничение
											String comd = " cmdid=3 cmdid=14 obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt1) + " obj=" + curve2.ToString() + ",pt=" + Acad3dModeling.FormatPoint(pt2) + " opt=";
											McContext.TestExecuteCommand("geomconstraint", comd);
											McObjectManager.UpdateAll();

											//проверка результата
											List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
											if (cons.Count == 1)
											{
												//получение текущего расположения точек и сравнение их координат
												if (!GetRelPointOnObject(curve1, ip1, out pt1))
													continue;
												if (!GetRelPointOnObject(curve2, ip2, out pt2))
													continue;

												// Only X is compared, so (30,5,0) and (30,90,0)
												// pass.
												if (Util.FNE(pt1.X, pt2.X, Mc3D.Service.dTol3d))
													Result = false;

												if (bStop)
													return false;

												if (!geomConMgr.DeleteConstraint(cons[0]))
													Result = false;

											}
											else
											{
												Result = false;
											}
										}
										catch
										{
											Result = false;
										}
										//отменяем транзакцию
										undoPnt.Undo();
										McObjectManager.UpdateAll();
										McObjectManager.RaiseCurrentSession();
										if (bStop)
											return false;
									}
								}
						}
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_DCANGULAR_obj")]
		public bool test_2dctrs_DCANGULAR_obj()
		{
			bool bStop = false;
			// Angular dimension on a line together with the line at 2238, or on a circular arc
			// alone. Each object is dimensioned twice, with the pick 50 units left or right of its
			// start.
			long[] refObjs = { 2197 /* line #0*/, 2157 /* circle */ };
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			McParamManager.SetParam(false, (int)SystemVariables.eSetDimSrbj);
			for (int idx1 = 0; idx1 < 2; idx1++)
			{
				for (int ip1 = 0; ip1 < 2; ip1++)
				{
					using (McUndoPoint undoPnt = new McUndoPoint())
					{
						undoPnt.Start();
						try
						{
							long curve1 = refObjs[idx1];
							//получаем объекты сущности
							Curve3d _crv = GetCurveByHandle(curve1);
							DbGeometry _geom1 = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();
							DbGeometry _geom2 = null;

							// Only the line case brings in the second line at 2238, so only then
							// is it added to the undo point.
							if (_crv is LineSeg3d)
							{
								_geom2 = McObjectId.FromHandle(2238).GetObjectOfType<DbGeometry>();
								undoPnt.AddObject(_geom2.ID);
							}
							undoPnt.AddObject(_geom1.ID);
							//задаем расположение точек ограничения
							Point3d pt1 = new Point3d();
							pt1 = GetRelPointOnCurve(_crv, 0.0);
							// ip1 0 puts the pick 50 left of the start and ip1 1 puts it 50 right;
							// a start at (20,10,0) gives (-30,10,0) or (70,10,0).
							if (ip1 == 0)
							{
								pt1.X = pt1.X - 50;
							}
							if (ip1 == 1)
							{
								pt1.X = pt1.X + 50;
							}

							//создаем ограничение
							String comd = null;
							if (_crv is LineSeg3d)
							{
								comd = comd + " obj=" + curve1.ToString() + " obj=" + 2238.ToString() + " pt=" + Acad3dModeling.FormatPoint(pt1) + " opt=";
							}
							else
							{
								comd = comd + " obj=" + curve1.ToString() + " pt=" + Acad3dModeling.FormatPoint(pt1) + " opt=";
							}
							McContext.TestExecuteCommand("DCANGULAR", comd);
							McObjectManager.UpdateAll();
							if (bStop)
								return false;

							//проверка результата
							List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
							if (cons.Count == 1)
							{
								//расчет значения размера для новой геометрии
								double len1 = 0.0;
								McObjectId constraintId = cons[0];

								Point3d pt_center = new Point3d();
								Point3d pt_start = new Point3d();
								Point3d pt_end = new Point3d();

								// The angle is measured at a vertex between two points. For an
								// arc, the vertex is its center and the points are its ends. For
								// two lines, the vertex is where their carriers intersect and the
								// points are each line's start; if IntersectWith reports no
								// intersection, the case fails.
								if (_crv is CircArc3d)
								{
									CircArc3d _crv1 = _crv as CircArc3d;
									pt_center = _crv1.Center;
									pt_start = _crv1.StartPoint;
									pt_end = _crv1.EndPoint;
								}
								if (_crv is LineSeg3d)
								{
									LineSeg3d _crv1 = _crv as LineSeg3d;
									Curve3d _crv2 = GetCurveByHandle(2238);
									LineSeg3d _crv3 = _crv2 as LineSeg3d;
									pt_start = _crv1.StartPoint;
									pt_end = _crv3.StartPoint;
									LineEnt3d l1 = GetBaseCurve(_crv) as LineEnt3d;
									LineEnt3d l2 = GetBaseCurve(_crv2) as LineEnt3d;
									if (!l1.IntersectWith(l2, ref pt_center, Mc3D.Service.Tol3d))
										Result = false;
								}
								// The angle between the vertex-to-start and vertex-to-end vectors.
								// With the vertex at the origin, start (1,0,0) and end (0,1,0), it
								// is π/2.
								len1 = (pt_start - pt_center).GetAngleTo(pt_end - pt_center);

								String comd1 = " objset=" + curve1.ToString() + " pt=65,20,10 pt=80,35,30 opt=";
								McContext.TestExecuteCommand("3dmove", comd1);
								McObjectManager.UpdateAll();
								McObjectManager.RaiseCurrentSession();
								_crv = GetCurveByHandle(curve1);
								if (_crv is CircArc3d)
								{
									CircArc3d _crv1 = _crv as CircArc3d;
									pt_center = _crv1.Center;
									pt_start = _crv1.StartPoint;
									pt_end = _crv1.EndPoint;
								}
								if (_crv is LineSeg3d)
								{
									LineSeg3d _crv1 = _crv as LineSeg3d;
									Curve3d _crv2 = GetCurveByHandle(2238);
									LineSeg3d _crv3 = _crv2 as LineSeg3d;
									pt_start = _crv1.StartPoint;
									pt_end = _crv3.StartPoint;
									LineEnt3d l1 = GetBaseCurve(_crv) as LineEnt3d;
									LineEnt3d l2 = GetBaseCurve(_crv2) as LineEnt3d;
									if (!l1.IntersectWith(l2, ref pt_center, Mc3D.Service.Tol3d))
										Result = false;
								}

								double len2 = (pt_start - pt_center).GetAngleTo(pt_end - pt_center);

								if (Util.FNE(len1, len2, Mc3D.Service.dTol3d))
									Result = false;


								// The value 90 is set and the remeasured angle is compared with
								// π/2, so this check expects the parameter to be read in degrees.
								geomConMgr.SetConstraintParamValue(constraintId, 90);

								McObjectManager.UpdateAll();
								McObjectManager.RaiseCurrentSession();

								//определяем новое расстояние
								_crv = GetCurveByHandle(curve1);

								if (_crv is CircArc3d)
								{
									CircArc3d _crv1 = _crv as CircArc3d;
									pt_center = _crv1.Center;
									pt_start = _crv1.StartPoint;
									pt_end = _crv1.EndPoint;
								}
								if (_crv is LineSeg3d)
								{
									LineSeg3d _crv1 = _crv as LineSeg3d;
									Curve3d _crv2 = GetCurveByHandle(2238);
									LineSeg3d _crv3 = _crv2 as LineSeg3d;
									pt_start = _crv1.StartPoint;
									pt_end = _crv3.StartPoint;
									LineEnt3d l1 = GetBaseCurve(_crv) as LineEnt3d;
									LineEnt3d l2 = GetBaseCurve(_crv2) as LineEnt3d;
									if (!l1.IntersectWith(l2, ref pt_center, Mc3D.Service.Tol3d))
										Result = false;
								}
								len2 = (pt_start - pt_center).GetAngleTo(pt_end - pt_center);

								if (Util.FNE(Math.PI / 2, len2, Mc3D.Service.dTol3d))
									Result = false;

								if (bStop)
									return false;

								if (!geomConMgr.DeleteConstraint(cons[0]))
									Result = false;
							}
							else
							{
								Result = false;
							}
						}
						catch
						{
							Result = false;
						}

						undoPnt.Undo();
						McObjectManager.UpdateAll();
						McObjectManager.RaiseCurrentSession();
						if (bStop)
							return false;
					}
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_DCANGULAR_3pt")]
		public bool test_2dctrs_DCANGULAR_3pt()
		{
			bool bStop = false;
			// Three-point angular dimension on four objects, with two pick placements each. The
			// loop bound follows refObjs.Length.
			long[] refObjs = { 2197 /* line #0*/, 2157 /* circle */, 2159 /* ellipt */, 2161 /* spline #63*/ };
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			McParamManager.SetParam(false, (int)SystemVariables.eSetDimSrbj);
			for (int idx1 = 0; idx1 < refObjs.Length; idx1++)
			{
				for (int ip1 = 0; ip1 < 2; ip1++)
				{
					using (McUndoPoint undoPnt = new McUndoPoint())
					{
						undoPnt.Start();
						try
						{
							long curve2 = 2816 /* DbPiont */;
							long curve1 = refObjs[idx1];
							//получаем объекты сущности
							Curve3d _crv = GetCurveByHandle(curve1);
							DbGeometry _geom1 = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();
							DbGeometry _geom2 = null;

							undoPnt.AddObject(_geom1.ID);

							Point3d cent = new Point3d();
							Point3d sta = new Point3d();
							Point3d end = new Point3d();
							Point3d pt1 = new Point3d();

							pt1 = GetRelPointOnCurve(_crv, 0.0);
							if (ip1 == 0) pt1.X -= 50;
							if (ip1 == 1) pt1.X += 50;

							String comd = " cmdid=35";
							// The first and last entries use the point 2816 as the vertex, with
							// the curve's start and end, read through HasStartPoint and
							// HasEndPoint, as the two other points. The others use the arc's own
							// center, start and end. The option string lists vertex, first point
							// and second point, each as an object with a pick, followed by the
							// placement.
							if (idx1 == 0 || idx1 == 3)
							{
								_geom2 = McObjectId.FromHandle(curve2).GetObjectOfType<DbGeometry>();
								undoPnt.AddObject(_geom2.ID);
								cent = _geom2.Geometry.Point;
								_crv.HasStartPoint(ref sta);
								_crv.HasEndPoint(ref end);
								comd = comd + " obj=" + _geom2.ID.Handle.ToString() + ",pt=" + Acad3dModeling.FormatPoint(cent) + " obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(sta) + " obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(end) + " pt=" + Acad3dModeling.FormatPoint(pt1) + " opt=";
							}
							else
							{
								if (_crv is CircArc3d)
								{
									CircArc3d _arc = _crv as CircArc3d;
									cent = _arc.Center;
									sta = _arc.StartPoint;
									end = _arc.EndPoint;
								}
								if (_crv is EllipArc3d)
								{
									EllipArc3d _arc = _crv as EllipArc3d;
									cent = _arc.Center;
									sta = _arc.StartPoint;
									end = _arc.EndPoint;
								}
								comd = comd + " obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(cent) + " obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(sta) + " obj=" + curve1.ToString() + ",pt=" + Acad3dModeling.FormatPoint(end) + " pt=" + Acad3dModeling.FormatPoint(pt1) + " opt=";
							}
							McContext.TestExecuteCommand("DCANGULAR", comd);
							McObjectManager.UpdateAll();
							if (bStop)
								return false;

							//проверка результата
							List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
							if (cons.Count == 1)
							{
								//расчет значения размера для новой геометрии
								McObjectId constraintId = cons[0];
								double len1 = 0.0, len2 = 0.0;
								geomConMgr.GetConstraintParamValue(constraintId);

								Point3d pt_center = new Point3d();
								Point3d pt_start = new Point3d();
								Point3d pt_end = new Point3d();
								// The angle is computed from the same three points as in the
								// command, first right after creation.
								if (idx1 == 0 || idx1 == 3)
								{
									pt_center = _geom2.ID.GetObjectOfType<DbPoint>().Position;
									_crv.HasStartPoint(ref pt_start);
									_crv.HasEndPoint(ref pt_end);
									len1 = (pt_start - pt_center).GetAngleTo(pt_end - pt_center);
								}
								else
								{
									if (_crv is CircArc3d)
									{
										CircArc3d _crv1 = _crv as CircArc3d;
										pt_center = _crv1.Center;
										pt_start = _crv1.StartPoint;
										pt_end = _crv1.EndPoint;
									}
									if (_crv is EllipArc3d)
									{
										EllipArc3d _crv1 = _crv as EllipArc3d;
										pt_center = _crv1.Center;
										pt_start = _crv1.StartPoint;
										pt_end = _crv1.EndPoint;
									}
									len1 = (pt_start - pt_center).GetAngleTo(pt_end - pt_center);
								}

								String comd1 = " objset=" + curve1.ToString() + " pt=65,20,10 pt=80,35,30 opt=";
								McContext.TestExecuteCommand("3dmove", comd1);
								McObjectManager.UpdateAll();
								McObjectManager.RaiseCurrentSession();
								// After the move by (15,15,20), the angle must match len1.
								_crv = GetCurveByHandle(curve1);

								if (idx1 == 0 || idx1 == 3)
								{
									pt_center = _geom2.ID.GetObjectOfType<DbPoint>().Position;
									_crv.HasStartPoint(ref pt_start);
									_crv.HasEndPoint(ref pt_end);
									len2 = (pt_start - pt_center).GetAngleTo(pt_end - pt_center);
								}
								else
								{
									if (_crv is CircArc3d)
									{
										CircArc3d _crv1 = _crv as CircArc3d;
										pt_center = _crv1.Center;
										pt_start = _crv1.StartPoint;
										pt_end = _crv1.EndPoint;
									}
									if (_crv is EllipArc3d)
									{
										EllipArc3d _crv1 = _crv as EllipArc3d;
										pt_center = _crv1.Center;
										pt_start = _crv1.StartPoint;
										pt_end = _crv1.EndPoint;
									}
									len2 = (pt_start - pt_center).GetAngleTo(pt_end - pt_center);
								}

								if (Util.FNE(len1, len2, Mc3D.Service.dTol3d))
									Result = false;

								// Vivod records whether the manager accepted 90. A rejected value
								// fails the case without measuring; otherwise the remeasured angle
								// must come out as π/2.
								bool Vivod = geomConMgr.SetConstraintParamValue(constraintId, 90);
								geomConMgr.GetConstraintParamValue(constraintId);

								McObjectManager.UpdateAll();
								McObjectManager.RaiseCurrentSession();
								if (bStop)
									return false;
								if (Vivod == false)
								{
									Result = false; // Не отработала команда изменения размера
								}
								else
								{
									_crv = GetCurveByHandle(curve1);

									if (idx1 == 0 || idx1 == 3)
									{
										pt_center = _geom2.ID.GetObjectOfType<DbPoint>().Position;
										_crv.HasStartPoint(ref pt_start);
										_crv.HasEndPoint(ref pt_end);
										len2 = (pt_start - pt_center).GetAngleTo(pt_end - pt_center);
									}
									else
									{
										if (_crv is CircArc3d)
										{
											CircArc3d _crv1 = _crv as CircArc3d;
											pt_center = _crv1.Center;
											pt_start = _crv1.StartPoint;
											pt_end = _crv1.EndPoint;
										}
										if (_crv is EllipArc3d)
										{
											EllipArc3d _crv1 = _crv as EllipArc3d;
											pt_center = _crv1.Center;
											pt_start = _crv1.StartPoint;
											pt_end = _crv1.EndPoint;
										}

										len2 = (pt_start - pt_center).GetAngleTo(pt_end - pt_center);
									}
									if (Util.FNE(Math.PI / 2, len2, Mc3D.Service.dTol3d))
										Result = false;
								}
								// This test deletes by constraintId, which holds the same id as
								// cons[0].
								if (!geomConMgr.DeleteConstraint(constraintId))
									Result = false;
							}
							else
							{
								Result = false;
							}
						}
						catch
						{
							Result = false;
						}

						undoPnt.Undo();
						McObjectManager.UpdateAll();
						McObjectManager.RaiseCurrentSession();
						if (bStop)
							return false;
					}
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_DCRADIAL")]
		public bool test_2dctrs_DCRADIAL()
		{
			bool bStop = false;
			// Radial dimension on two circular curves, each picked 50 units right of its start.
			// The size is measured as the distance from the start point to the center.
			long[] refObjs = { 2157 /* circle */, 2158 /* arc */ };
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			McParamManager.SetParam(false, (int)SystemVariables.eSetDimSrbj);
			for (int idx1 = 0; idx1 < 2; idx1++)
			{
				long curve1 = refObjs[idx1];
				using (McUndoPoint undoPnt = new McUndoPoint())
				{
					undoPnt.Start();
					try
					{
						//получаем объекты сущности
						Curve3d _crv = GetCurveByHandle(curve1);
						DbGeometry _geom1 = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();

						undoPnt.AddObject(_geom1.ID);
						Point3d pt1 = new Point3d();
						pt1 = GetRelPointOnCurve(_crv, 0.0);
						pt1.X = pt1.X + 50;

						//создаем ограничение
						String comd = null;
						comd = comd + " obj=" + curve1.ToString() + " pt=" + Acad3dModeling.FormatPoint(pt1) + " opt=";

						McContext.TestExecuteCommand("DCRADIAL", comd);
						McObjectManager.UpdateAll();
						if (bStop)
							return false;

						//проверка результата
						List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
						if (cons.Count == 1)
						{
							//расчет значения размера для новой геометрии
							Point3d sta = new Point3d();
							Point3d cent = new Point3d();
							double len1 = 0.0;
							McObjectId constraintId = cons[0];
							geomConMgr.GetConstraintParamValue(constraintId);

							_crv = GetCurveByHandle(curve1);
							CircArc3d _arc1 = _crv as CircArc3d;

							sta = _arc1.StartPoint;
							cent = _arc1.Center;
							// For a circular arc, the start-to-center distance is the radius; a
							// circle of radius 25 gives 25.
							len1 = sta.DistanceTo(cent);

							String comd1 = " objset=" + curve1.ToString() + " pt=65,20,10 pt=80,35,30 opt=";
							McContext.TestExecuteCommand("3dmove", comd1);
							_crv = GetCurveByHandle(curve1);

							CircArc3d _arc2 = _crv as CircArc3d;

							sta = _arc2.StartPoint;
							cent = _arc2.Center;
							double len2 = sta.DistanceTo(cent);

							if (Util.FNE(len1, len2, Mc3D.Service.dTol3d))
								Result = false;

							// Setting the value to 60 must make the measured radius 60.
							geomConMgr.SetConstraintParamValue(constraintId, 60);

							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();

							//определяем новое расстояние
							_crv = GetCurveByHandle(curve1);

							CircArc3d _arc3 = _crv as CircArc3d;

							sta = _arc3.StartPoint;
							cent = _arc3.Center;
							len2 = sta.DistanceTo(cent);
							if (Util.FNE(60, len2, Mc3D.Service.dTol3d))
								Result = false;

							if (bStop)
								return false;

							if (!geomConMgr.DeleteConstraint(cons[0]))
								Result = false;
						}
						else
						{
							Result = false;
						}
					}
					catch
					{
						Result = false;
					}

					undoPnt.Undo();
					McObjectManager.UpdateAll();
					McObjectManager.RaiseCurrentSession();
					if (bStop)
						return false;
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}

		[CommandMethod("test_DCDIAMETER")]
		public bool test_2dctrs_DCDIAMETER()
		{
			bool bStop = false;
			// Diameter dimension built the same way as the radial test. The size is still measured
			// as the start-to-center radius.
			long[] refObjs = { 2157 /* circle */, 2158 /* arc */ };
			bool Result = true;

			Constraints2D geomConMgr = McDocument.ActiveSheet.Get2dConstraintsManager();

			McParamManager.SetParam(false, (int)SystemVariables.eSetDimSrbj);
			for (int idx1 = 0; idx1 < 2; idx1++)
			{
				long curve1 = refObjs[idx1];
				using (McUndoPoint undoPnt = new McUndoPoint())
				{
					undoPnt.Start();
					try
					{
						//получаем объекты сущности
						Curve3d _crv = GetCurveByHandle(curve1);
						DbGeometry _geom1 = McObjectId.FromHandle(curve1).GetObjectOfType<DbGeometry>();

						undoPnt.AddObject(_geom1.ID);
						Point3d pt1 = new Point3d();
						pt1 = GetRelPointOnCurve(_crv, 0.0);
						pt1.X = pt1.X + 50;

						//создаем ограничение
						String comd = null;
						comd = comd + " obj=" + curve1.ToString() + " pt=" + Acad3dModeling.FormatPoint(pt1) + " opt=";

						McContext.TestExecuteCommand("DCDIAMETER", comd);
						McObjectManager.UpdateAll();
						if (bStop)
							return false;

						//проверка результата
						List<McObjectId> cons = geomConMgr.GetConstraints(new List<McObjectId>() { _geom1.ID });
						if (cons.Count == 1)
						{
							//расчет значения размера для новой геометрии
							Point3d sta = new Point3d();
							Point3d cent = new Point3d();
							double len1 = 0.0;
							McObjectId constraintId = cons[0];
							geomConMgr.GetConstraintParamValue(constraintId);

							_crv = GetCurveByHandle(curve1);
							CircArc3d _arc1 = _crv as CircArc3d;

							sta = _arc1.StartPoint;
							cent = _arc1.Center;
							len1 = sta.DistanceTo(cent);

							String comd1 = " objset=" + curve1.ToString() + " pt=65,20,10 pt=80,35,30 opt=";
							McContext.TestExecuteCommand("3dmove", comd1);
							_crv = GetCurveByHandle(curve1);

							CircArc3d _arc2 = _crv as CircArc3d;

							sta = _arc2.StartPoint;
							cent = _arc2.Center;
							double len2 = sta.DistanceTo(cent);

							if (Util.FNE(len1, len2, Mc3D.Service.dTol3d))
								Result = false;

							geomConMgr.SetConstraintParamValue(constraintId, 60);

							McObjectManager.UpdateAll();
							McObjectManager.RaiseCurrentSession();

							//определяем новое расстояние
							_crv = GetCurveByHandle(curve1);

							CircArc3d _arc3 = _crv as CircArc3d;

							sta = _arc3.StartPoint;
							cent = _arc3.Center;
							len2 = sta.DistanceTo(cent);
							// The value 60 is a diameter, so the measured radius must be 30.
							if (Util.FNE(30, len2, Mc3D.Service.dTol3d))
								Result = false;

							if (bStop)
								return false;

							if (!geomConMgr.DeleteConstraint(cons[0]))
								Result = false;
						}
						else
						{
							Result = false;
						}
					}
					catch
					{
						Result = false;
					}

					undoPnt.Undo();
					McObjectManager.UpdateAll();
					McObjectManager.RaiseCurrentSession();
					if (bStop)
						return false;
				}
			}
			Common.SetTestResult(Result);
			return Result;
		}
	}
}
