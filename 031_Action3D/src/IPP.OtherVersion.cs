/*
 * Command-driven tests that insert a parametric object into one shared solid through a scripted
 * "stdselected" command, then check where it landed. Each test first reads the "3dinpart" option
 * and, when it is not positive, reports success without doing anything. Otherwise it sets a
 * parameter, replays a command script, refreshes objects, and finds the inserted object through
 * findPipeLiner. It then uses checkPipeLiner to compare the object's direction and origin with an
 * expected normal and point, erases the object and passes the result to Common.SetTestResult. The
 * array tests also call checkPipeLiner_Arr, which suppresses the array it matches. All tests share
 * the static solid handle and element ID, so they assume the same drawing and run one at a time.
 */
using System;
using System.Collections.Generic;
using Pelvira.AplicationServices;
using Pelvira.Constants;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Collections;
using Pelvira.Mc3D;
using Pelvira.Runtime;

using Pelvira;
using Pelvira.Objects;
using Pelvira.Objects.MxObjects;

namespace Action3D
{
    class IPP
    {
		/// <summary>
		/// Element ID used in two places: it is the ElementID that findPipeLiner looks for, and,
		/// formatted as upper-case hex, it is the opt= value of every script. Changing it changes
		/// both the object that is inserted and the object that is searched for.
		/// </summary>
		private static long sPipeLinerUID = 4803858385997729280L;
		/// <summary>
		/// Handle of the solid that every test inserts into and reads geometry from. Most tests
		/// resolve it with McObjectId.FromHandle(hSolid) without a document ID. The value 2333 is
		/// 0x91d, the obj= value used throughout the scripts, so the gsm markers in the scripts and
		/// in the code refer to the same solid.
		/// </summary>
		private static long hSolid = 2333L;

		/// <summary>
		/// The option is read with a default of -1, so a missing option counts as off. Only a value
		/// above zero enables the tests.
		/// </summary>
		static bool IsOnInpartStd
		{
            get
            {
                return Pelvira.AplicationServices.McContext.GetIntOption("3dinpart", -1, "Nano3d") > 0 ? true : false;
            }
		}
		#region Check_functions
		/// <summary>
		/// Walks the edges of the solid's body and returns true at the first circular-arc edge
		/// whose center equals any point in the list within Service.Tol3d. It returns false when
		/// the body or edge list is null, when the list of points is empty, or when no center
		/// matches. Edges whose geometry is null are skipped.
		/// </summary>
		private bool CheckCircarcAvail_arrays(long hSol, List<DbPoint> dbPoints)
		{
			McObjectId idSol = McObjectId.FromHandle(hSol, McDocumentsManager.GetActiveDoc().ID);
			// The handle is resolved in the active document's ID space, unlike the plain
			// FromHandle(hSolid) calls in the tests.
			SolidBody sb = idSol.GetObjectOfType<Mc3dSolid>().GetSolidBody();
			if (sb == null) return false;
			EntityGeometry geom;
			long[] SubItems;
			SubItems = sb.GetEdges();
			if (SubItems == null) return false;
			for (int i = 0; i < SubItems.Length; i++)
			{
				geom = sb.GetSubentGeometry(SubItems[i]);
				if (geom != null)
				{
					Curve3d c3d = geom.AsCurve();
					// An edge whose geometry cannot be read as a curve ends the whole search with
					// false; it is not skipped like a null geometry.
					if (c3d == null)
						return false;
					else
					if (c3d.Type == GeEntityId.CircArc3d)
					{
						Point3d geomCircArcCenter = (c3d as CircArc3d).Center;
						for (int j = 0; j < dbPoints.Count; j++)
						{
							// The points are tried in list order for each arc. The first hit ends
							// the method, so the remaining edges are never examined.
							if (geomCircArcCenter.IsEqualTo(dbPoints[j].Position, Service.Tol3d))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Single-point variant of the arc-center search. Unlike the list version, it compares only
		/// the planar coordinates of the point and the arc center.
		/// </summary>
		private bool CheckCircarcAvail(long hSol, DbPoint dbpt)
		{
			McObjectId idSol = McObjectId.FromHandle(hSol, McDocumentsManager.GetActiveDoc().ID);
			SolidBody sb = idSol.GetObjectOfType<Mc3dSolid>().GetSolidBody();
			DbPoint pt = dbpt;
			if (sb == null) return false;
			EntityGeometry geom;
			long[] SubItems;
			SubItems = sb.GetEdges();
			if (SubItems == null) return false;
			for (int i = 0; i < SubItems.Length; i++)
			{
				geom = sb.GetSubentGeometry(SubItems[i]);
				if (geom != null)
				{
					Curve3d c3d = geom.AsCurve();
					if (c3d == null)
						return false;
					else
					if (c3d.Type == GeEntityId.CircArc3d)
					{
						Point3d geomCircArcCenter = (c3d as CircArc3d).Center;
						// Only X and Y are passed to Util.FNE with Service.dTol3d, so the Z of the
						// point and of the arc center plays no part in the match.
						if (!Util.FNE(pt.Position.X, geomCircArcCenter.X, Service.dTol3d))
							if (!Util.FNE(pt.Position.Y, geomCircArcCenter.Y, Service.dTol3d))
							{
								return true;
							}
					}
					else
					if (c3d.Type != GeEntityId.CircArc3d)
					{
						if (++i == SubItems.Length)
							return false;
						else
							continue;
					}
				}
				return false;
			}
			return false;
		}
		#endregion Check_functions

		#region Assist_functions
		/// <summary>
		/// Scans the part contents of the solid (the call passes true) and returns the first entry
		/// that is a parametric object with ElementID equal to sPipeLinerUID. If no entry matches,
		/// it returns McObjectId.Null. If several match, the first one in enumeration order wins.
		/// </summary>
		public McObjectId findPipeLiner(McObjectId idSol)
		{
			foreach (McObjectId objLink in idSol.GetObjectOfType<Mc3dAlienSolid>().GetPartContents(true))
			{
				McParametricObject po = objLink.GetObjectOfType<McParametricObject>();
				if (po != null && po.ElementID == sPipeLinerUID)
					return objLink;
			}
			return McObjectId.Null;
		}

		/// <summary>
		/// Метод проверяет трубопровод с учетом направления и смещения
		/// </summary>
		public bool checkPipeLiner(McObjectId idPipeLiner, Vector3d vN, Point3d ptCheck)
		{
			// A missing or non-parametric object gives false rather than an exception, so the
			// tests can treat "not found" as a failure.
			McParametricObject pprm = idPipeLiner.GetObjectOfType<McParametricObject>();
			if (pprm == null)
				return false;
			// Both conditions must hold within Service.Tol3d. A correct origin with a different
			// direction vector, or the reverse, yields false.
			if (pprm.Direction.IsEqualTo(vN, Service.Tol3d))
				if (pprm.Origin.IsEqualTo(ptCheck, Service.Tol3d))
					return true;
			return false;
		}

		/// <summary>
		/// Метод проверяет спрямляемый массив с учетом соответствия направления и соответствия точек вставки массива и трубопровода
		/// </summary>
		public bool checkPipeLiner_Arr(McObjectId idSol, Vector3d vN, List<DbPoint> dbPoints)
		{
			// Scans the solid's part contents (the call passes false) for array features that are
			// not suppressed. For each one it maps the first source feature's direction and origin
			// through the transform of the middle array item. The first active array whose mapped
			// direction differs from vN ends the search with false. When the direction agrees and
			// the mapped origin equals one of the given points, that array is suppressed and the
			// method returns true.
			foreach (McObjectId objLink in idSol.GetObjectOfType<Pelvira.Mc3D.Mc3dSolid>().GetPartContents(false))
			{
				ArrayFeature af = objLink.GetObjectOfType<ArrayFeature>();
				if ((af != null) && (af.IsSuppressed == false))
				{
					// Integer division picks the middle cell: for example, Size1 = 3 and Size2 = 2
					// give item (1, 1). A 1×1 array gives (0, 0).
					Matrix3d mtr = af.GetItemTransform(af.Size1 / 2, af.Size2 / 2);// координаты блока массива (он в любом случае по центру)
					McObjectId idSourceItem = af.GetSourceItemFeature(0);
					McParametricObject parametric = idSourceItem.GetObjectOfType<McParametricObject>();
					Vector3d vPParametric = parametric.Direction;// вектор направления фитинга в массиве
					// Both the direction and the origin are moved by the same item transform, so
					// they are compared in the same space as vN and the expected points.
					vPParametric = vPParametric.TransformBy(mtr);
					Point3d pOriginParametric = parametric.Origin;// точка вставки фитинга в части
					pOriginParametric = pOriginParametric.TransformBy(mtr);
					if (vPParametric.IsEqualTo(vN, Service.Tol3d))
					{
						foreach (DbPoint point in dbPoints)
						{
							if (pOriginParametric.IsEqualTo(point.Position, Service.Tol3d))
								if (af.Suppress())// Если он в массиве не будет работать, то нам без разницы
									return true;
						}
					}
					else
						return false;
				}
			}
			return false;
		}
		#endregion Assist_functions

		#region Tests
		[CommandMethod("test_ippm3d_PtOnPlane", CommandFlags.Modal| CommandFlags.UsePickSet| CommandFlags.NoUndoMarker| CommandFlags.NoBlockEditor| CommandFlags.NoPerspective)]
        public bool test_2dctrs_ippm3d_PtOnPlane()
        {
			// With the option off, the test is recorded as passed and no geometry or commands are
			// touched.
			if (!IsOnInpartStd)
			{
                Common.SetTestResult(true);
				return true;
            }
            // Every test sets this parameter before its script runs.
            McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				// The expected point is resolved without a document ID, like idSol, while most
				// other tests pass the active document's ID.
				DbPoint dbpt_PtOnPlane = McObjectId.FromHandle(1821).GetObjectOfType<DbPoint>();
				McObjectId idSol = McObjectId.FromHandle(hSolid);
				// The plane of sub-entity 33 of the solid, queried with UCS and flip handling. Its
				// Normal is the direction the inserted object must have.
				Plane3d pl3d = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSol, 33), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
				// The script starts with opt= holding sPipeLinerUID in hex, picks sub-entity 33 of
				// object 0x91d (hSolid) and the point of handle 1821, and then confirms. The same
				// point is expected as the object's origin.
				McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
				" cmdid=5 obj=0x91d,gsm=33 pt=" + Acad3dModeling.FormatPoint(dbpt_PtOnPlane.Position) + " cmdid=1603" +
					" wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				// Objects are refreshed after the script and before findPipeLiner reads the
				// solid's part contents.
				McObjectManager.UpdateAll();
				McObjectId idPipeLiner = findPipeLiner(idSol);
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt_PtOnPlane.Position);
				// The inserted object is erased so that the next test starts from the solid
				// without it.
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}

		#region IPP_2Edges
		[CommandMethod("test_ippm3d_2edges", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_2edges()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				McDocument doc = McDocumentsManager.GetActiveDoc();
				// The script picks the point of handle 1821, but the object's origin is expected
				// at handle 6228. The insertion therefore has to move the object away from the
				// picked point.
				DbPoint dbptd = McObjectId.FromHandle(6228, doc.ID).GetObjectOfType<DbPoint>();//1-ая
				DbPoint dbpt = McObjectId.FromHandle(1821, doc.ID).GetObjectOfType<DbPoint>();//остальные

				McObjectId idSol = McObjectId.FromHandle(hSolid);
				Plane3d pl3d = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSol, 33), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
				McObjectId ssid86 = McObjectId.FromGsMarker(idSol, 86);//Вертикальная кромка
				McObjectId ssid18 = McObjectId.FromGsMarker(idSol, 18);//Горизонтальная кромка (верхняя)
				#region Выбор_примитива
				EntityGeometry geomVert1 = Service.GetFEVGeometry(ssid86, FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane);
				EntityGeometry geomHor1 = Service.GetFEVGeometry(ssid18, FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane);
				// The edge midpoints serve as the pick points that accompany gsm 86 and gsm 18 in
				// the script.
				Point3d midVert = geomVert1.LineSeg.MidPoint;//Центр вертикального ребра
				Point3d midHor = geomHor1.LineSeg.MidPoint;//Центр горизонтального ребра
				#endregion Выбор_примитива
				// Mode cmdid=1 picks face 33, two edges with their midpoints and a point, then
				// sets the values 250 and 200 before confirming.
				McContext.TestExecuteCommand("stdselected", " opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
				" cmdid=1 obj=0x91d,gsm=33 obj=0x91d,gsm=86,pt=" +
					Acad3dModeling.FormatPoint(midVert) + " obj=0x91d,gsm=18,pt=" + Acad3dModeling.FormatPoint(midHor) +
					" pt=" + Acad3dModeling.FormatPoint(dbpt.Position) +
					" cmdid=1607 num=250 cmdid=1608 num=200 cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				McObjectManager.UpdateAll();
				McObjectId idPipeLiner = findPipeLiner(idSol);
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbptd.Position);
				if (bTestResult)
				{
					// Edits the inserted object by its handle, changing the same two values to 100
					// and 150 and confirming with 1603. The test only reaches this point when the
					// insertion check passed.
					McContext.TestExecuteCommand("CALLEDIT(flags=0x08000000)",
						"obj=" + idPipeLiner.Handle.ToString() +
						" cmdid=1607 num=100 cmdid=1608 num=150 cmdid=1603");
					McObjectManager.UpdateAll();
					McParametricObject pprm = idPipeLiner.GetObjectOfType<McParametricObject>();
					// Uses exact equality with no tolerance. If the origin still equals the
					// position expected before the edit, the test fails.
					if(pprm.Origin == dbptd.Position)
						bTestResult = false;//Эдит не произошел, значит PI еще цеплял за старые данные
				}
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_2Edges		

		#region IPP_2Vertices		
		[CommandMethod("test_ippm3d_2vertices", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_2vertices()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				McDocument doc = McDocumentsManager.GetActiveDoc();
				DbPoint dbpt_default = McObjectId.FromHandle(1821, doc.ID).GetObjectOfType<DbPoint>();//крайняя нижняя правая точка
				DbPoint dbpt_handle_2 = McObjectId.FromHandle(7863, doc.ID).GetObjectOfType<DbPoint>();

				McObjectId idSol = McObjectId.FromHandle(hSolid);
				Plane3d pl3d = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSol, 33), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
				// Mode cmdid=2 picks face 33, sub-entities 19 and 51 and point 1821, with both
				// values set to 200. The expected origin is handle 7863.
				McContext.TestExecuteCommand("stdselected", " opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
				" cmdid=2 obj=0x91d,gsm=33 obj=0x91d,gsm=19 obj=0x91d,gsm=51 pt=" + Acad3dModeling.FormatPoint(dbpt_default.Position) +
					" cmdid=1607 num=200 cmdid=1608 num=200 cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				McObjectManager.UpdateAll();
				McObjectId idPipeLiner = findPipeLiner(idSol);
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt_handle_2.Position);
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_2Vertices		

		#region IPP_AnglesAndLength		
		[CommandMethod("test_ippm3d_AngleAndLenght", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_AngleAndLenght()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				DbPoint dbpt_handle = McObjectId.FromHandle(1821, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
				DbPoint dbpt_handle_2 = McObjectId.FromHandle(7414, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();

				McObjectId idSol = McObjectId.FromHandle(hSolid);
				Plane3d pl3d = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSol, 33), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
				McObjectId ssid86 = McObjectId.FromGsMarker(idSol, 86);//Вертикальная кромка
				EntityGeometry geomVert1 = Service.GetFEVGeometry(ssid86, FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane);
				Point3d midVert = geomVert1.LineSeg.MidPoint;//Центр вертикального ребра
				// Mode cmdid=4 picks face 33, sub-entity 19, edge 86 with its midpoint and point
				// 1821, then sets 45 and 250. The expected origin is handle 7414.
				McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
				" cmdid=4 obj=0x91d,gsm=33 obj=0x91d,gsm=19 obj=0x91d,gsm=86,pt="
					+ Acad3dModeling.FormatPoint(midVert) + " pt=" + Acad3dModeling.FormatPoint(dbpt_handle.Position) +
				" cmdid=1608 num=45 cmdid=1607 num=250 cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				McObjectManager.UpdateAll();
				McObjectId idPipeLiner = findPipeLiner(idSol);
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt_handle_2.Position);
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_AnglesAndLength	

		#region IPP_AlignmentElevation		
		[CommandMethod("test_ippm3d_alignment", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_alignment()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				DbPoint dbpt = McObjectId.FromHandle(2941, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();

				McObjectId idSol = McObjectId.FromHandle(hSolid);
				// The expected direction again comes from the plane of sub-entity 33.
				Plane3d pl3d = Service.GetFEVGeometry(
						McObjectId.FromGsMarker(idSol, 33), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
				// Example: a point at (10, 20, 5) on a plane whose origin has Z = 0 is compared as
				// (10, 20, 0).
				Point3d dbpt_p3d = dbpt.Position;
				dbpt_p3d.Z = pl3d.Origin.Z;//Для того, чтобы при вычислении расстояния не учитывалось Z, испорченное другими действиями NES_IPP
				// Mode cmdid=3 supplies no point, only sub-entities 33 and 110. The expected
				// origin therefore comes entirely from the projected point 2941.
				McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
					" cmdid=3 obj=0x91d,gsm=33 obj=0x91d,gsm=110 cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				McObjectManager.UpdateAll();
				McObjectId idPipeLiner = findPipeLiner(idSol);
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt_p3d);
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_AlignmentElevation

		#region IPP_SquareArray
		[CommandMethod("test_ippm3d_squareArray", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_squareArray()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				DbPoint dbpt = McObjectId.FromHandle(1821, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[Начальная точка]
				DbPoint dbpt_sq_cntr = McObjectId.FromHandle(8184).GetObjectOfType<DbPoint>();//[Центр квадратного массива]
				DbPoint dbpt_sq1 = McObjectId.FromHandle(12483).GetObjectOfType<DbPoint>();//[Угловая пронумерованная 1]
				DbPoint dbpt_sq2 = McObjectId.FromHandle(12479).GetObjectOfType<DbPoint>();//[Пронумерованная 2]
				DbPoint dbpt_sq3 = McObjectId.FromHandle(12482).GetObjectOfType<DbPoint>();//[Угловая пронумерованная 3]
				DbPoint dbpt_sq4 = McObjectId.FromHandle(12480).GetObjectOfType<DbPoint>();//[Пронумерованная 4]
				DbPoint dbpt_sq5 = McObjectId.FromHandle(12481).GetObjectOfType<DbPoint>();//[Пронумерованная 5]
				// The list holds the array center and the five numbered points. checkPipeLiner_Arr
				// passes if the mapped origin of the middle item equals any one of them.
				List<DbPoint> dbPoints = new List<DbPoint>();
				dbPoints.Add(dbpt_sq_cntr);
				dbPoints.Add(dbpt_sq1);
				dbPoints.Add(dbpt_sq2);
				dbPoints.Add(dbpt_sq3);
				dbPoints.Add(dbpt_sq4);
				dbPoints.Add(dbpt_sq5);

				McObjectId idSol = McObjectId.FromHandle(hSolid);
				Plane3d pl3d = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSol, 33), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
				// Sub-entities 58 and 46 are queried as line segments below, and their midpoints
				// become pick points in the script.
				McObjectId ssid58 = McObjectId.FromGsMarker(idSol, 58);//Нижняя плоскость
				McObjectId ssid46 = McObjectId.FromGsMarker(idSol, 46);//Верхняя
				EntityGeometry geomHor1 = Service.GetFEVGeometry(ssid58, FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane);
				EntityGeometry geomHor2 = Service.GetFEVGeometry(ssid46, FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane);
				Point3d midHor1 = geomHor1.LineSeg.MidPoint;//Центр вертикального ребра
				Point3d midHor2 = geomHor2.LineSeg.MidPoint;//Центр горизонтального ребра
				// Mode cmdid=102 picks face 33, then 58 and 46 with their midpoints and point
				// 1821. It then sets the values 80, 40, 40, 40, 3 and 2 under their command IDs
				// before confirming.
				McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
				" cmdid=102 obj=0x91d,gsm=33 obj=0x91d,gsm=58,pt=" + Acad3dModeling.FormatPoint(midHor1) +
				" cmdid=1616 obj=0x91d,gsm=46,pt=" + Acad3dModeling.FormatPoint(midHor2) +
				" pt=" + Acad3dModeling.FormatPoint(dbpt.Position) + " cmdid=1617 cmdid=1623 num=80" +
				" cmdid=1617 cmdid=1624 num=40" +
				" cmdid=1619 cmdid=1627 num=40" +
				" cmdid=1619 cmdid=1628 num=40" +
				" cmdid=1618 cmdid=1625 num=3" +
				" cmdid=1618 cmdid=1626 num=2" +
				" cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				McObjectManager.UpdateAll();

				McObjectId idPipeLiner = findPipeLiner(idSol);
				// The object itself is expected at the array center, with the normal of face 33.
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt_sq_cntr.Position);
				// checkPipeLiner_Arr runs before the && test, so it runs, and may suppress the
				// array, even when the first check already failed.
				bTestResult = checkPipeLiner_Arr(idSol, pl3d.Normal, dbPoints) && bTestResult;
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_SquareArray

		#region IPP_CircArray
		[CommandMethod("test_ippm3d_circArray", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_circArray()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				DbPoint dbpt = McObjectId.FromHandle(5277, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[Начальная точка]
				DbPoint dbpt_circ1 = McObjectId.FromHandle(5280, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[2]
				DbPoint dbpt_circ2 = McObjectId.FromHandle(5278, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[3]
				List<DbPoint> dbPoints = new List<DbPoint>();
				// Here the start point itself is one of the accepted positions, along with the two
				// numbered points.
				dbPoints.Add(dbpt);
				dbPoints.Add(dbpt_circ1);
				dbPoints.Add(dbpt_circ2);
				DbPoint dbpt_circ_cntr = McObjectId.FromHandle(2941, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[Центр кругового массива]
				DbPoint dbpt_1fitting = McObjectId.FromHandle(5438, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[К какому решению привести]

				McObjectId idSol = McObjectId.FromHandle(hSolid);
				// This test takes its normal from sub-entity 41, not 33, so both checks expect
				// that plane's direction.
				Plane3d pl3d = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSol, 41), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
				McObjectId ssid98 = McObjectId.FromGsMarker(idSol, 98);//Правая грань
				EntityGeometry geomHor1 = Service.GetFEVGeometry(ssid98, FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane);
				Point3d midHor1 = geomHor1.LineSeg.MidPoint;//Центр вертикального ребра
				// Mode cmdid=101 picks 41 with the array center 2941 and 98 with its edge
				// midpoint, then point 5438. It then sets 90, 90, 45 and 3 together with the
				// options 1610 and 1614.
				McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
				" cmdid=101 obj=0x91d,gsm=41 pt=" + Acad3dModeling.FormatPoint(dbpt_circ_cntr.Position) +
				" obj=0x91d,gsm=98,pt=" + Acad3dModeling.FormatPoint(midHor1) + " pt=" + Acad3dModeling.FormatPoint(dbpt_1fitting.Position) +
				" cmdid=1613 num=90 cmdid=1612 num=90 cmdid=1610" +
				" cmdid=1614 cmdid=1611 num=45 cmdid=1609 num=3" +
				" cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				McObjectManager.UpdateAll();

				McObjectId idPipeLiner = findPipeLiner(idSol);
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt.Position);
				bTestResult = checkPipeLiner_Arr(idSol, pl3d.Normal, dbPoints) && bTestResult;
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_CircArray


		#region IPP_reverting
		[CommandMethod("test_ippm3d_reverting", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_reverting()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			DbPoint dbpt = McObjectId.FromHandle(1821, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//1-ая
			McObjectId idSol = McObjectId.FromHandle(hSolid);
			Plane3d pl3d = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSol, 33), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
			McObjectId ssid86 = McObjectId.FromGsMarker(idSol, 86);//Вертикальная кромка
			McObjectId ssid18 = McObjectId.FromGsMarker(idSol, 18);//Горизонтальная кромка (верхняя)
			#region Выбор_примитива
			EntityGeometry geomVert1 = Service.GetFEVGeometry(ssid86, FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane);
			EntityGeometry geomHor1 = Service.GetFEVGeometry(ssid18, FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane);
			Point3d midVert = geomVert1.LineSeg.MidPoint;//Центр вертикального ребра
			Point3d midHor = geomHor1.LineSeg.MidPoint;//Центр горизонтального ребра
			#endregion Выбор_примитива
			// Runs five insertion variants one after another inside one command session. The first
			// four end with cmdid=1602, and only the fifth ends with 1603 and the dialog messages.
			for (int i = 0; i < 5; i++)
			{
				// The array is rebuilt on each pass, but only element i is used. Its last entry is
				// the point-on-face variant, whose result the check after the loop expects.
				string[] handle_command_line = {" cmdid=3 obj=0x91d,gsm=33 obj=0x91d,gsm=110",
												" cmdid=1 obj=0x91d,gsm=33 obj=0x91d,gsm=86,pt=" +
												Acad3dModeling.FormatPoint(midVert) + " obj=0x91d,gsm=18,pt=" + Acad3dModeling.FormatPoint(midHor) +
												" pt=" + Acad3dModeling.FormatPoint(dbpt.Position) +
												" cmdid=1607 num=250 cmdid=1608 num=200",
												" cmdid=2 obj=0x91d,gsm=33 obj=0x91d,gsm=19 obj=0x91d,gsm=51 pt=" + Acad3dModeling.FormatPoint(dbpt.Position) +
												" cmdid=1607 num=200 cmdid=1608 num=200",
												" cmdid=4 obj=0x91d,gsm=33 obj=0x91d,gsm=19 obj=0x91d,gsm=86,pt=" +
												Acad3dModeling.FormatPoint(midVert) +" pt=" + Acad3dModeling.FormatPoint(dbpt.Position) +
												" cmdid=1608 num=45 cmdid=1607 num=250",
												" cmdid=5 obj=0x91d,gsm=33 pt=" + Acad3dModeling.FormatPoint(dbpt.Position)};
				// A failing step is swallowed so the remaining variants still run.
				try
				{
					// Resets the shared handle before each step. idSol was resolved before the
					// loop from the same value.
					hSolid = 2333;
					string sHandle_command_line = handle_command_line[i];
					if (i + 1 == 5)
						sHandle_command_line += " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL";
					else
						sHandle_command_line += " cmdid=1602";
					McContext.TestExecuteCommand("stdselected", "opt="+sPipeLinerUID.ToString("X")+" cmdid=1601"+sHandle_command_line);
					McObjectManager.UpdateAll();
				}
				catch
				{
				}
			}
			// The lookup and check run outside any try block. The erase is guarded by a null check
			// instead.
			McObjectId idPipeLiner = findPipeLiner(idSol);
			// The expectation is point 1821 with the normal of face 33, which matches only the
			// final cmdid=5 variant.
			bool bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt.Position);
			McDbEntity entPipeLiner = idPipeLiner.GetObjectOfType<McDbEntity>();
			if (entPipeLiner != null)
				entPipeLiner.Erase();
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_reverting

		#region IPP_EdgeAndWA
		[CommandMethod("test_ippm3d_EdgeAndWA", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_EdgeAndWA()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				// The expected origin is handle 6228, while the script's pick point is handle
				// 1821.
				DbPoint dbpt_handle = McObjectId.FromHandle(6228, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//1-ая
				DbPoint dbpt_handle_2 = McObjectId.FromHandle(1821, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//остальные

				McObjectId idSol = McObjectId.FromHandle(hSolid);
				Plane3d pl3d = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSol, 33), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
				McObjectId ssid86 = McObjectId.FromGsMarker(idSol, 86);//Вертикальная кромка
				EntityGeometry geomVert1 = Service.GetFEVGeometry(ssid86, FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane);
				Point3d midVert = geomVert1.LineSeg.MidPoint;//Центр вертикального ребра

				// Same mode as the two-edges test, but the second pick is the plain object handle
				// 11341 with no gsm marker, in place of edge 18.
				McContext.TestExecuteCommand("stdselected", " opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
				" cmdid=1 obj=0x91d,gsm=33 obj=0x91d,gsm=86," + "pt=" +
					Acad3dModeling.FormatPoint(midVert) + 
					" obj=" + 11341.ToString() + 
				" pt=" + Acad3dModeling.FormatPoint(dbpt_handle_2.Position) +
					" cmdid=1607 num=250 cmdid=1608 num=200 cmdid=1603" +
						" wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				McObjectManager.UpdateAll();
				McObjectId idPipeLiner = findPipeLiner(idSol);
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt_handle.Position);
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_EdgeAndWA

		#region IPP_Wp
		#region IPP_WPt
		[CommandMethod("test_ippm3d_WPtOnPlane", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_WPtOnPlane()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				// The expected origin is point 11630, while the script selects object 11631
				// instead of giving a coordinate.
				DbPoint dbpt_PtOnPlane = McObjectId.FromHandle(11630, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//DbPoint, который будет задавать плоскость
				McObjectId idSol = McObjectId.FromHandle(hSolid);
				Plane3d pl3d = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSol, 33), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
				McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
				" cmdid=5 obj=0x91d,gsm=33 obj=" + 11631.ToString() + " cmdid=1603" +
					" wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				McObjectManager.UpdateAll();
				McObjectId idPipeLiner = findPipeLiner(idSol);
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt_PtOnPlane.Position);
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_WPt

		#region IPP_PtOnWP
		[CommandMethod("test_ippm3d_PtOnWP", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_PtOnWP()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				DbPoint dbpt = McObjectId.FromHandle(1821, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[Начальная точка]
				McObjectId idSol = McObjectId.FromHandle(hSolid);
				// Both the expected normal and the Z used for comparison come from the work plane
				// with handle 11227, not from a face of the solid.
				Plane3d pl3d = McObjectId.FromHandle(11227).GetObjectOfType<WorkPlane>().Position;
				Point3d dbpt_p3d = dbpt.Position;
				dbpt_p3d.Z = pl3d.Origin.Z;//Для того, чтобы при вычислении расстояния не учитывалось Z, испорченное другими действиями NES_IPP
				// The script selects that work plane by handle where the other tests pick
				// sub-entity 33 of the solid.
				McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
					" cmdid=5 obj=" + 11227.ToString() + " pt=" + Acad3dModeling.FormatPoint(dbpt.Position) + " cmdid=1603" +
					" wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				McObjectManager.UpdateAll();
				McObjectId idPipeLiner = findPipeLiner(idSol);
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt_p3d);
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_PtOnWP
		#endregion IPP_Wp

		
		#region IPP_Edit
		[CommandMethod("test_ippm3d_Edit", CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.NoBlockEditor | CommandFlags.NoPerspective)]
		public bool test_2dctrs_ippm3d_Edit()
		{
			if (!IsOnInpartStd)
			{
				Common.SetTestResult(true);
				return true;
			}
			McParamManager.SetParam(true, 1051);
			bool bTestResult = false;
			try
			{
				DbPoint dbpt_PtOnPlane = McObjectId.FromHandle(1821).GetObjectOfType<DbPoint>();
				McObjectId idSol = McObjectId.FromHandle(hSolid);
				Plane3d pl3d = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSol, 33), FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane).Plane;
				// Both markers are resolved before the insertion because the edit script embeds
				// their ToString forms.
				McObjectId ssid98 = McObjectId.FromGsMarker(idSol, 98);//Правая грань
				McObjectId ssid41 = McObjectId.FromGsMarker(idSol, 41);//WP
				McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +
				" cmdid=5 obj=0x91d,gsm=33 pt=" + Acad3dModeling.FormatPoint(dbpt_PtOnPlane.Position) + " cmdid=1603" +
					" wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
				McObjectManager.UpdateAll();
				McObjectId idPipeLiner = findPipeLiner(idSol);
				bTestResult = checkPipeLiner(idPipeLiner, pl3d.Normal, dbpt_PtOnPlane.Position);
				if (bTestResult)
				{
					// The result is reset so that only the checks made after the edit decide the
					// outcome.
					bTestResult = false;
					DbPoint dbpt = McObjectId.FromHandle(5277, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[Начальная точка]
					DbPoint dbpt_circ1 = McObjectId.FromHandle(5280, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[2]
					DbPoint dbpt_circ2 = McObjectId.FromHandle(5278, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[3]
					List<DbPoint> dbPoints = new List<DbPoint>();
					dbPoints.Add(dbpt);
					dbPoints.Add(dbpt_circ1);
					dbPoints.Add(dbpt_circ2);

					DbPoint dbpt_circ_cntr = McObjectId.FromHandle(2941, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[Центр кругового массива]
					DbPoint dbpt_1fitting = McObjectId.FromHandle(5438, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();//[К какому решению привести]
					// The plane of sub-entity 41 supplies the normal expected after the edit.
					EntityGeometry geomWP = Service.GetFEVGeometry(ssid41, FEVGeometryQueryMode.DoUseUcs | FEVGeometryQueryMode.GetFlipped | FEVGeometryQueryMode.CheckGeometryPlane);
					Plane3d plWP = geomWP.Plane;
					// Re-edits the object inserted on face 33 into the circular-array mode, using
					// the same picks and values as the circular-array test, and confirms with
					// 1603.
					McContext.TestExecuteCommand("CALLEDIT(flags=0x08000000)",
					"obj=" + idPipeLiner.Handle.ToString() + " cmdid=1601" +
					" cmdid=101 obj=" + ssid41.ToString() + " pt=" + Acad3dModeling.FormatPoint(dbpt_circ_cntr.Position) +
					" obj=" + ssid98.ToString() +
					" pt=" + Acad3dModeling.FormatPoint(dbpt_1fitting.Position) + " cmdid=1613 num=90 cmdid=1612 num=90 cmdid=1610" +
					" cmdid=1614 cmdid=1611 num=45 cmdid=1609 num=3" +
					" cmdid=1603");
					McObjectManager.UpdateAll();
					// After the edit, the object must lie at point 5277 with the normal of plane
					// 41, and the array must match one of the three listed points.
					bTestResult = checkPipeLiner(idPipeLiner, plWP.Normal, dbpt.Position);
					bTestResult = checkPipeLiner_Arr(idSol, plWP.Normal, dbPoints) && bTestResult;
				}
				idPipeLiner.GetObjectOfType<McDbEntity>().Erase();
			}
			catch
			{
				bTestResult = false;
			};
			Common.SetTestResult(bTestResult);
			return bTestResult;
		}
		#endregion IPP_Edit
		#endregion Tests
	}
}
