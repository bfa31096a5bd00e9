/*
 * Runs scripted regression commands for a parametric pipe-liner element that is inserted into a 3D
 * solid. Each test command reads reference points and faces from fixed handles and GS markers in
 * the active drawing. It then drives the interactive "stdselected" command through a text script
 * that chooses a placement mode, picks geometry and enters numbers, and regenerates with
 * McObjectManager.UpdateAll. Next it finds the new element with findPipeLiner and compares its
 * direction and origin through checkPipeLiner, adding checkPipeLiner_Arr for array modes, before
 * erasing the element and passing the outcome to Common.SetTestResult. All tests share the static
 * solid handle and element ID, and each one reports a pass without running when the 3dinpart
 * option is not positive.
 */
using System;
using System.Collections.Generic;

using Pelvira;
using Pelvira.Attributes;
using Pelvira.Runtime;
using Pelvira.AttributeHolders;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

using Pelvira.Geometry;

using Pelvira.Mc3D;

using Pelvira.ApplicationServices;
using Pelvira.AplicationServices;

using Pelvira.Objects;


namespace Action3D
{
    /// <summary>
    /// Groups the pipe-liner test commands with the lookup and comparison helpers they call; the
    /// only state is the two static fields below.
    /// </summary>
    class IPP
    {
        /// <summary>
        /// Element ID of the pipe-liner part: findPipeLiner matches McParametricObject.ElementID
        /// against it, and every script passes it as the opt= argument in hexadecimal through
        /// ToString("X").
        /// </summary>
        static long sPipeLinerUID = 4803858385997729280;
        /// <summary>
        /// Handle of the host solid that every test inserts into. 2333 is 0x91D, the same solid the
        /// scripts address as obj=0x91d, so the field and the script text must change together. The
        /// field is static and writable; test_ippm3d_reverting sets it back to 2333 on each pass.
        /// </summary>
        static long hSolid = 2333;

        /// <summary>
        /// True only when the integer option 3dinpart in the Nano3d section is above zero. The -1
        /// default makes an absent option read as false, and in that case every test records a pass
        /// and returns without inserting anything.
        /// </summary>
        static bool IsOnInpartStd
        {
            get
            {
                int nInpartStd = McContext.GetIntOption("3dinpart", -1, "Nano3d");
                if (nInpartStd > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Reports whether any circular-arc edge of the solid at handle hSol in the active document
        /// has its center within Service.Tol3d of one of the given points, comparing all three
        /// coordinates. Edges whose geometry is null are skipped, but an edge whose geometry yields
        /// no curve ends the search with false, even if a later edge would match. An empty point
        /// list or a body without edges also gives false.
        /// </summary>
        bool CheckCircarcAvail_arrays(long hSol, List<DbPoint> dbPoints)
        {
            
            McObjectId idSol = McObjectId.FromHandle(hSol, McDocumentsManager.GetActiveDoc().ID);
            // A null body is handled just below; the solid lookup itself is not null-checked, so
            // calling GetSolidBody on a null result would throw.
            SolidBody sb = (idSol.GetObjectOfType<Mc3dSolid>()).GetSolidBody();
            if (sb==null)
                return false;

            Point3d center;

            long[] aEdges = sb.GetEdges();
            if (aEdges == null)
            {
                return false;
            }
            

            for (int i=0; i<aEdges.Length; i++)
            {
                EntityGeometry geom = sb.GetSubentGeometry(aEdges[i]);
                if (geom != null)
                {
                    Curve3d curve = geom.AsCurve();
                    if (curve == null)
                    {
                        return false;
                    }
                    // Only geCircArc3d curves have a center to compare; the first point within
                    // tolerance returns true at once, so the order of the points does not change
                    // the result.
                    if (curve.Type == GeEntityId.geCircArc3d)
                    {
                        center = (curve as CircArc3d).Center;
                        for (int k = 0; k < dbPoints.Count; k++)
                        {
                            if (center.IsEqualTo(dbPoints[k].Position, Service.Tol3d))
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
        /// Single-point variant of CheckCircarcAvail_arrays. It compares only the X and Y of an arc
        /// center with dbpt, each through Util.FNE with Service.dTol3d, so a difference in Z is
        /// ignored; it returns true when Util.FNE reports false for both coordinates.
        /// </summary>
        bool CheckCircarcAvail(long hSol, DbPoint dbpt)
        {
            
            McObjectId idSol = McObjectId.FromHandle(hSol, McDocumentsManager.GetActiveDoc().ID);
            SolidBody sb = (idSol.GetObjectOfType<Mc3dSolid>()).GetSolidBody();

            Point3d center;
            DbPoint cent = dbpt;
            if (sb==null)
                return false;

            long[] aEdges = sb.GetEdges();
            if (aEdges == null)
            {
                return false;
            }
            for (int i = 0; i < aEdges.Length; i++)
            {
                EntityGeometry geom = sb.GetSubentGeometry(aEdges[i]);
                if (geom != null)
                {
                    Curve3d curve = geom.AsCurve();
                    if (curve == null)
                    {
                        return false;
                    }
                    if (curve.Type == GeEntityId.geCircArc3d)
                    {
                        
                        center = (curve as CircArc3d).Center;
                        // X and Y must both pass before true is returned; a center that matches
                        // only in X falls through to the code after the arc branch.
                        if (!Util.FNE(cent.Position.X, center.X,Service.dTol3d))
                        {
                            if (!Util.FNE(cent.Position.Y, center.Y, Service.dTol3d))
                            {
                                return true;
                            }
                        }
                        

                    }
                    else
                        if(curve.Type != GeEntityId.geCircArc3d)
                    {
                        i++;
                        if (i== aEdges.Length)
                        return false; 
                     continue;
                }
            }
                return false;
            }

            return false;
        }


        /// <summary>
        /// Searches the solid's part contents, read through its Mc3dAlienSolid view with
        /// GetPartContents(true), for the first object whose parametric element ID equals
        /// sPipeLinerUID. It returns that object's id, or McObjectId.Null when nothing matches.
        /// Only the first match in enumeration order is returned, so a pipe-liner left behind by an
        /// earlier run could be found in place of the new one; each test erases its own element
        /// after checking.
        /// </summary>
        public McObjectId findPipeLiner(McObjectId idSol)
        {
            IEnumerable<McObjectId> idsC = (idSol.GetObjectOfType<Mc3dAlienSolid>()).GetPartContents(true);
            foreach (McObjectId id in idsC)
            {
                McParametricObject mpo = id.GetObjectOfType<McParametricObject>();
                // Entries that yield no parametric object are skipped rather than compared.
                if (mpo != null)
                {
                    if (mpo.ElementID == IPP.sPipeLinerUID)
                    {
                        return id;
                    }
                }
            }
            return McObjectId.Null;
        }
        /// <summary>
        /// Passes only when the element's Direction matches vN and its Origin matches ptCheck, both
        /// within Service.Tol3d. An id that yields no McParametricObject gives false instead of an
        /// exception, so a failed insertion shows up as a failed check.
        /// </summary>
        public bool checkPipeLiner(McObjectId idPipeLiner, Vector3d vN, Point3d ptCheck)
        {
            McParametricObject mpo = idPipeLiner.GetObjectOfType<McParametricObject>();
            if (mpo == null)
                return false;        
            
            if (mpo.Direction.IsEqualTo(vN, Service.Tol3d))
            {
                if (mpo.Origin.IsEqualTo(ptCheck, Service.Tol3d))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Checks the arrays created by the array modes. It walks the solid's part contents, read
        /// with GetPartContents(false) on its Mc3dSolid view, and for each array feature that is
        /// not yet suppressed takes the transform of the middle item, found by integer division of
        /// both sizes: a 3 by 2 array gives item (1, 1). The direction and origin of source item 0
        /// are moved by that transform and compared with vN and with each listed point.
        /// </summary>
        public bool checkPipeLiner_Arr(McObjectId idSol,Vector3d vN, List <DbPoint> dbPoints)
        {
            IEnumerable<McObjectId> idsC = (idSol.GetObjectOfType<Mc3dSolid>()).GetPartContents(false);
            foreach (McObjectId id in idsC)
            {
                
                ArrayFeature arrPl = id.GetObjectOfType<ArrayFeature>();
                if (arrPl != null)
                {
                    // Suppressed arrays are skipped, so an array that an earlier call matched and
                    // suppressed is not examined again.
                    if (!arrPl.IsSuppressed)
                    {
                        
                        Matrix3d m = arrPl.GetItemTransform(arrPl.Size1 / 2, arrPl.Size2 / 2);
                        McObjectId idSource = arrPl.GetSourceItemFeature(0);
                        McParametricObject mporeg = idSource.GetObjectOfType<McParametricObject>();
                        Vector3d v = mporeg.Direction;
                        v = v.TransformBy(m);
                        Point3d originPT = mporeg.Origin;
                        originPT = originPT.TransformBy(m);
                        // This return ends the whole walk, so any array whose transformed
                        // direction differs from vN decides the result before later arrays are
                        // tried.
                        if (!v.IsEqualTo(vN, Service.Tol3d))
                            return false;
                        foreach (DbPoint dbpt in dbPoints)
                        {
                            if (originPT.IsEqualTo(dbpt.Position, Service.Tol3d))
                            {
                                // A match has a side effect on the drawing: the array is switched
                                // off, and the result is whatever Suppress reports. If Suppress
                                // does not return true, the loop goes on to the remaining points
                                // and arrays.
                                if (arrPl.Suppress() == true)
                                {
                                    return true;

                                }
                            }
                        }
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Inserts in mode cmdid=5, picking face 33 of the solid and the point at handle 0x71D. It
        /// then expects the element's direction to equal that face's normal and its origin to lie
        /// on the picked point. The face queried for the expected normal is the same face the
        /// script picks, because 0x21 is 33.
        /// </summary>
        [CommandMethod("test_ippm3d_PtOnPlane",
    CommandFlags.Modal
    | CommandFlags.Redraw
    | CommandFlags.NoPaperSpace
    | CommandFlags.NoMultiple |
       CommandFlags.NoBlockEditor)]
        public bool test_2dctrs_ippm3d_PtOnPlane()
        {
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }
            // Every test sets parameter 1051 to true in this way before it builds its geometry and
            // runs its script.
            McParamManager.SetParam(true, 1051);

            bool err = false;
            bool testRes;
            try
            {
                DbPoint ptRef = McObjectId.FromHandle(0x71DL).GetObjectOfType<DbPoint>();         
                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
                // GS marker 0x21 picks a face of the solid at hSolid; that face's plane supplies
                // the expected direction of the inserted element.
                Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x21), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида
            
                // The script passes the element ID in hex, chooses the mode with cmdid=5, picks
                // obj=0x91d at gsm=33 and a formatted point, and ends with cmdid=1603 followed by
                // three dialog WM_COMMAND messages, including IDOK and IDCANCEL. Every
                // single-insertion test uses the same ending.
                McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") +
                    " cmdid=1601 cmdid=5 obj=0x91d,gsm=33 pt=" + Acad3dModeling.FormatPoint(ptRef.Position) +
                    " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");

                // Regenerates the drawing after the scripted command and before the new element is
                // looked up and measured; every test keeps this order.
                McObjectManager.UpdateAll();

                McObjectId idEmbedSolid = findPipeLiner(idSolid);
                testRes=checkPipeLiner(idEmbedSolid, plane.Normal, ptRef.Position);//проверка регенки

                McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                // Erasing returns the drawing to its starting state for the next test. A failed
                // check still reaches this line, but an exception earlier in the block skips it.
                mde.Erase();
            }
            catch
            {
                // Any exception, for example from a missing handle or a null element, is turned
                // into a failed result rather than aborting the command.
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;
        }


        /// <summary>
        /// Mode cmdid=1 picks face 33, edge 86 at the midpoint of its line segment, marker 18 at
        /// its midpoint and the start point at 0x71D, and enters 250 for cmdid=1607 and 200 for
        /// cmdid=1608. The element must face along the face-33 normal with its origin at the point
        /// at 0x1854. If it does, a second step edits the element and requires the origin to move.
        /// </summary>
        [CommandMethod("test_ippm3d_2edges",
    CommandFlags.Modal
    | CommandFlags.Redraw
    | CommandFlags.NoPaperSpace
    | CommandFlags.NoMultiple |
       CommandFlags.NoBlockEditor)]

        public bool test_2dctrs_ippm3d_2edges()
        {
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }
            McParamManager.SetParam(true, 1051);
            bool err = false;
            bool testRes;
            try
            {
                DbPoint ptDest = McObjectId.FromHandle(0x1854, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); //отрезка
                DbPoint ptRef = McObjectId.FromHandle(0x71DL, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); // точка старта PipeLiner (самая нижняя левая)
                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
                Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x21), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида
                McObjectId idEdge = McObjectId.FromGsMarker(idSolid, 0x56);
                McObjectId idWA = McObjectId.FromGsMarker(idSolid, 0x12);
                EntityGeometry geomEdge = Service.GetFEVGeometry(idEdge, FEVGeometryQueryMode.Outer);
                EntityGeometry geomWA = Service.GetFEVGeometry(idWA, FEVGeometryQueryMode.Outer);
                // ptWASeg comes from geomEdge (marker 0x56, which is 86) and ptEdgeSeg from geomWA
                // (marker 0x12, which is 18). The script pairs them the same way, gsm=86 with
                // ptWASeg and gsm=18 with ptEdgeSeg, so each midpoint lies on the edge it is
                // picked with.
                Point3d ptWASeg = geomEdge.LineSeg.MidPoint;
                Point3d ptEdgeSeg = geomWA.LineSeg.MidPoint;
                McContext.TestExecuteCommand("stdselected", " opt=" + sPipeLinerUID.ToString("X") +
                    " cmdid=1601 cmdid=1 obj=0x91d,gsm=33 obj=0x91d,gsm=86," + "pt=" + Acad3dModeling.FormatPoint(ptWASeg)
                    + " obj=0x91d,gsm=18,pt=" + Acad3dModeling.FormatPoint(ptEdgeSeg) + " pt=" + Acad3dModeling.FormatPoint(ptRef.Position) +
                    " cmdid=1607 num=" + "250" + " cmdid=1608 num=" + "200" +
                    " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");

                McObjectManager.UpdateAll();

                McObjectId idEmbedSolid = findPipeLiner(idSolid);
                testRes = checkPipeLiner(idEmbedSolid, plane.Normal, ptDest.Position);//проверка регенки
                if (testRes)
                {
                    // Edits the existing element in place through CALLEDIT, addressing it by
                    // handle and changing the two values to 100 and 150; the element is not
                    // inserted again.
                    McContext.TestExecuteCommand("CALLEDIT(flags=0x08000000)", "obj=" + idEmbedSolid.Handle + " cmdid=1607 num=" + "100" + " cmdid=1608 num=" + "150" + " cmdid=1603");
                    McObjectManager.UpdateAll();
                    McParametricObject mpo = idEmbedSolid.GetObjectOfType<McParametricObject>();
                    // After the edit the origin must differ from the point at 0x1854. An element
                    // that stays on that point fails the test, even though the first check passed.
                    if (mpo.Origin == ptDest.Position)
                        testRes = false;
                }
                McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                mde.Erase();
            }
            catch
            {
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;
        }


        /// <summary>
        /// Mode cmdid=2 picks face 33 and markers 19 and 51, then the start point at 0x71D, and
        /// enters 200 for both cmdid=1607 and cmdid=1608. The origin must land on the corner point
        /// at 0x1EB7, with the direction along the face-33 normal.
        /// </summary>
        [CommandMethod("test_ippm3d_2vertices",
    CommandFlags.Modal
    | CommandFlags.Redraw
    | CommandFlags.NoPaperSpace
    | CommandFlags.NoMultiple |
       CommandFlags.NoBlockEditor)]

        public bool test_2dctrs_ippm3d_2vertices()
        {
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }

            McParamManager.SetParam(true, 1051);
         
            bool err = false;
           
            bool testRes;

            try
            {
                DbPoint ptRef = McObjectId.FromHandle(0x71D, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); // точка старта PipeLiner (самая нижняя левая)
                DbPoint ptDest = McObjectId.FromHandle(0x1EB7, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); //угловая точка

                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
                Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x21), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида

                //3. Указавается вершино с одной стороны.
                McContext.TestExecuteCommand("stdselected", " opt="
                                + sPipeLinerUID.ToString("X") + " cmdid=1601" +
                                 " cmdid=2 obj=0x91d,gsm=33 obj=0x91d,gsm=19 obj=0x91d,gsm=51 pt=" +
                                 Acad3dModeling.FormatPoint(ptRef.Position) +
                                " cmdid=1607 num=" + "200" +
                                " cmdid=1608 num=" + "200" +
                                " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");


                McObjectManager.UpdateAll();
                McObjectId idEmbedSolid = findPipeLiner(idSolid);
                testRes = checkPipeLiner(idEmbedSolid, plane.Normal, ptDest.Position);

                McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                mde.Erase();



            }
            catch
            {
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;



        }

        /// <summary>
        /// Mode cmdid=4 picks face 33, marker 19 and edge 86 at its midpoint, then the start point
        /// at 0x71D. It enters 45 for cmdid=1608 and then 250 for cmdid=1607, in that order here.
        /// The origin must reach the point at 0x1CF6.
        /// </summary>
        [CommandMethod("test_ippm3d_AngleAndLenght",
    CommandFlags.Modal
    | CommandFlags.Redraw
    | CommandFlags.NoPaperSpace
    | CommandFlags.NoMultiple |
       CommandFlags.NoBlockEditor)]

        public bool test_2dctrs_ippm3d_AngleAndLenght()
        {
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }

            McParamManager.SetParam(true, 1051);
            bool err = false;
            bool testRes;

            try
            {
               
                DbPoint ptRef = McObjectId.FromHandle(0x71D, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); // точка старта PipeLiner (самая нижняя левая)
                DbPoint ptScnd = McObjectId.FromHandle(0x1CF6, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); //ток на длину вытягивания
                
                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
                Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x21), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида
                McObjectId idEdgeSeg = McObjectId.FromGsMarker(idSolid, 0x56);
                EntityGeometry geomEdgeSeg = Service.GetFEVGeometry(idEdgeSeg, FEVGeometryQueryMode.Outer);
                Point3d ptEdgeSeg = geomEdgeSeg.LineSeg.MidPoint;

                McContext.TestExecuteCommand("stdselected", "opt="
                                + sPipeLinerUID.ToString("X") + " cmdid=1601" +
                                 " cmdid=4 obj=0x91d,gsm=33 obj=0x91d,gsm=19 obj=0x91d,gsm=86,pt=" +
                                 Acad3dModeling.FormatPoint(ptEdgeSeg) + " pt=" + Acad3dModeling.FormatPoint(ptRef.Position) +
                                " cmdid=1608 num=" + "45" +
                                " cmdid=1607 num=" + "250" +
                                " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");

                McObjectManager.UpdateAll();
                McObjectId idEmbedSolid = findPipeLiner(idSolid);
                testRes = checkPipeLiner(idEmbedSolid, plane.Normal, ptScnd.Position);

                McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                mde.Erase();

            }
            catch
            {
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;

        }

        /// <summary>
        /// Mode cmdid=3 picks only face 33 and marker 110, with no point and no numbers. The
        /// expected origin is the point at 0xB7D brought to the face's height.
        /// </summary>
        [CommandMethod("test_ippm3d_alignment",
    CommandFlags.Modal
    | CommandFlags.Redraw
    | CommandFlags.NoPaperSpace
    | CommandFlags.NoMultiple |
       CommandFlags.NoBlockEditor)]

        public bool test_2dctrs_ippm3d_alignment()
        {
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }

            McParamManager.SetParam(true, 1051);
          
            bool err = false;
            bool testRes;

            try
            {

                DbPoint ptDest = McObjectId.FromHandle(0xB7D, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); //угловая точка
                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
                Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x21), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида

                // Keeps the X and Y of the point at 0xB7D and takes Z from the face plane's
                // origin; this equals a projection onto the plane only when the plane's normal
                // runs along Z.
                Point3d planePos = ptDest.Position;
                planePos.Z = plane.Origin.Z;
                     //10. Указывается вершина с другой стороны.
                     McContext.TestExecuteCommand("stdselected", "opt="
                                + sPipeLinerUID.ToString("X") + " cmdid=1601" +
                                 " cmdid=3 obj=0x91d,gsm=33 obj=0x91d,gsm=110" +
                                " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");


                    McObjectManager.UpdateAll();
                    McObjectId idEmbedSolid = findPipeLiner(idSolid);
                   testRes= checkPipeLiner(idEmbedSolid, plane.Normal, planePos);

                
                    McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                    mde.Erase();


            }
            catch
            {
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;

        }

        /// <summary>
        /// Mode cmdid=102 picks face 33, edge 58 at its midpoint, and after cmdid=1616 edge 46 at
        /// its midpoint, then the start point at 0x71D. It then enters values under cmdid=1617,
        /// 1619 and 1618: 80, 40, 40, 40, 3 and 2. The element itself must sit at the point at
        /// 0x1FF8, and the middle array item must land on one of six listed points.
        /// </summary>
        [CommandMethod("test_ippm3d_squareArray",
                CommandFlags.Modal
                | CommandFlags.Redraw
                | CommandFlags.NoPaperSpace
                | CommandFlags.NoMultiple |
                   CommandFlags.NoBlockEditor)]

        public bool test_2dctrs_ippm3d_squareArray()
        {
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }
            McParamManager.SetParam(true, 1051);
            bool err = false;
            bool testRes;

            try
            {
                DbPoint ptRef = McObjectId.FromHandle(0x71D, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); // точка старта PipeLiner (самая нижняя левая)
                DbPoint ptScnd = McObjectId.FromHandle(0x1FF8).GetObjectOfType<DbPoint>(); // отрезок

                DbPoint arr_pt1 = McObjectId.FromHandle(0x30C3).GetObjectOfType<DbPoint>(); // угловая точка
                DbPoint arr_pt2 = McObjectId.FromHandle(0x30BF).GetObjectOfType<DbPoint>(); //точка на оси
                DbPoint arr_pt3 = McObjectId.FromHandle(0x30C2).GetObjectOfType<DbPoint>(); //ось по х
                DbPoint arr_pt4 = McObjectId.FromHandle(0x30C0).GetObjectOfType<DbPoint>(); //ось по у
                DbPoint arr_pt5 = McObjectId.FromHandle(0x30C1).GetObjectOfType<DbPoint>(); //точка на конце оси

                // The list holds the 0x1FF8 point and five more; checkPipeLiner_Arr accepts a
                // match on any of them, in any order.
                List<DbPoint> dbPoints = new List<DbPoint>();
                dbPoints.Add(ptScnd);
                dbPoints.Add(arr_pt1); dbPoints.Add(arr_pt2); dbPoints.Add(arr_pt3); dbPoints.Add(arr_pt4); dbPoints.Add(arr_pt5);

                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
                Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x21), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида
                // Markers 0x3A and 0x2E are the decimal 58 and 46 picked in the script, so the
                // computed midpoints lie on the picked edges.
                EntityGeometry geomEdgeDir = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x3A), FEVGeometryQueryMode.Outer);
                Point3d seg_E = geomEdgeDir.LineSeg.MidPoint;
                EntityGeometry geomEdgeColl = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x2E), FEVGeometryQueryMode.Outer);
                Point3d seg_N = geomEdgeColl.LineSeg.MidPoint;

                McContext.TestExecuteCommand("stdselected", "opt="
                                + sPipeLinerUID.ToString("X") + " cmdid=1601 cmdid=102" +
                               " obj=0x91d,gsm=33 obj=0x91d,gsm=58,pt=" + Acad3dModeling.FormatPoint(seg_E) +
                               " cmdid=1616 obj=0x91d,gsm=46,pt=" + Acad3dModeling.FormatPoint(seg_N) +
                               " pt=" + Acad3dModeling.FormatPoint(ptRef.Position) +
                               " cmdid=1617 cmdid=1623 num=" + "80" +
                               " cmdid=1617 cmdid=1624 num=" + "40" +
                               " cmdid=1619 cmdid=1627 num=" + "40" +
                               " cmdid=1619 cmdid=1628 num=" + "40" +
                               " cmdid=1618 cmdid=1625 num=" + "3" +
                               " cmdid=1618 cmdid=1626 num=" + "2" +
                               " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");

                McObjectManager.UpdateAll();
                McObjectId idEmbedSolid = findPipeLiner(idSolid);
                testRes = checkPipeLiner(idEmbedSolid, plane.Normal, ptScnd.Position);
                // checkPipeLiner_Arr is the left operand, so it always runs and may suppress the
                // array even when the element check has already failed; the test passes only when
                // both checks pass.
                testRes = checkPipeLiner_Arr(idSolid, plane.Normal, dbPoints) && testRes;

                McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                mde.Erase();

            }
            catch
            {
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;

          
        }
        /// <summary>
        /// Mode cmdid=101 picks face 41 at the point at 0xB7D, edge 98 at its midpoint and the
        /// point at 0x153E, and enters 90, 90, 45 and 3 under cmdid=1613, 1612, 1611 and 1609. The
        /// element must sit at the point at 0x149D with its direction along the normal of face 41.
        /// The middle array item must match that point or the point at 0x14A0 or 0x149E.
        /// </summary>
        [CommandMethod("test_ippm3d_circArray",
                CommandFlags.Modal
                | CommandFlags.Redraw
                | CommandFlags.NoPaperSpace
                | CommandFlags.NoMultiple |
                   CommandFlags.NoBlockEditor)]

        public bool test_2dctrs_ippm3d_circArray()
        {
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }

            McParamManager.SetParam(true, 1051);

            
            bool err = false;
            bool testRes;

            try
            {
                DbPoint center = McObjectId.FromHandle(0x149D, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                DbPoint p1 = McObjectId.FromHandle(0x14A0, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                DbPoint p2 = McObjectId.FromHandle(0x149E, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                List<DbPoint> dbpts = new List<DbPoint>();
                dbpts.Add(center); dbpts.Add(p1); dbpts.Add(p2);
                DbPoint dbPt = McObjectId.FromHandle(0xB7D, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                DbPoint refPt = McObjectId.FromHandle(0x153E, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();




                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
                // This mode uses face marker 0x29 (41) in place of 0x21, matching gsm=41 in the
                // script; edge marker 0x62 below is the gsm=98 pick.
                Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x29), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида

                EntityGeometry geomEdgeDir = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x62), FEVGeometryQueryMode.Outer);
                Point3d seg_E = geomEdgeDir.LineSeg.MidPoint;

                McContext.TestExecuteCommand("stdselected", "opt="
                                + sPipeLinerUID.ToString("X") + " cmdid=1601 cmdid=101" +
                               " obj=0x91d,gsm=41 pt=" + Acad3dModeling.FormatPoint(dbPt.Position) +
                               " obj=0x91d,gsm=98,pt=" + Acad3dModeling.FormatPoint(seg_E) +
                               " pt=" + Acad3dModeling.FormatPoint(refPt.Position) +
                               " cmdid=1613 num=" + "90" +
                               " cmdid=1612 num=" + "90" +
                               " cmdid=1610 cmdid=1614 cmdid=1611 num=" + "45" +
                               " cmdid=1609 num=" + "3" +
                               " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");
                McObjectManager.UpdateAll();

                McObjectId idEmbedSolid = findPipeLiner(idSolid);
                testRes = checkPipeLiner(idEmbedSolid, plane.Normal, center.Position);
                testRes = checkPipeLiner_Arr(idSolid, plane.Normal, dbpts) && testRes;

                McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                mde.Erase();

            }
            catch
            {
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;



        }

        /// <summary>
        /// Runs all five placement modes one after another within a single insertion, in the order
        /// cmdid=3, 1, 2, 4, 5. The result must match only the last mode: origin at 0x71D and
        /// direction along the face-33 normal, the same outcome test_ippm3d_PtOnPlane expects from
        /// cmdid=5.
        /// </summary>
        [CommandMethod("test_ippm3d_reverting",
  CommandFlags.Modal
  | CommandFlags.Redraw
  | CommandFlags.NoPaperSpace
  | CommandFlags.NoMultiple |
     CommandFlags.NoBlockEditor)]
        public bool test_2dctrs_ippm3d_reverting()
        {
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }
            McParamManager.SetParam(true, 1051);


            // The setup and the final check run outside any try block, so an exception there
            // escapes the command and no test result is recorded.
            DbPoint ptDest = McObjectId.FromHandle(0x71DL, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); // точка старта PipeLiner (самая нижняя левая)

            McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
            Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x21), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида
            McObjectId idEdge = McObjectId.FromGsMarker(idSolid, 0x56);
            McObjectId idWA = McObjectId.FromGsMarker(idSolid, 0x12);
            EntityGeometry geomEdge = Service.GetFEVGeometry(idEdge, FEVGeometryQueryMode.Outer);
            EntityGeometry geomWA = Service.GetFEVGeometry(idWA, FEVGeometryQueryMode.Outer);
            Point3d ptWASeg = geomEdge.LineSeg.MidPoint;
            Point3d ptEdgeSeg = geomWA.LineSeg.MidPoint;



            // Each pass runs a separate stdselected command with one mode; the script array is
            // rebuilt on every pass with the same contents.
            for (int i = 0; i < 5; i++)
            {
                // Mode scripts in run order. They repeat the picks and values of the alignment,
                // 2edges, 2vertices, AngleAndLenght and PtOnPlane tests, without the closing
                // sequence those tests append.
                string[] cmdsShort = {" cmdid=3 obj=0x91d,gsm=33 obj=0x91d,gsm=110",
                    " cmdid=1 obj=0x91d,gsm=33 obj=0x91d,gsm=86," + "pt=" + Acad3dModeling.FormatPoint(ptWASeg)
                    + " obj=0x91d,gsm=18,pt=" + Acad3dModeling.FormatPoint(ptEdgeSeg) + " pt=" + Acad3dModeling.FormatPoint(ptDest.Position) +
                    " cmdid=1607 num=" + "250" + " cmdid=1608 num=" + "200",
                  " cmdid=2 obj=0x91d,gsm=33 obj=0x91d,gsm=19 obj=0x91d,gsm=51 pt=" +
                             Acad3dModeling.FormatPoint(ptDest.Position) +
                            " cmdid=1607 num=" + "200" +
                            " cmdid=1608 num=" + "200",
                              " cmdid=4 obj=0x91d,gsm=33 obj=0x91d,gsm=19 obj=0x91d,gsm=86,pt=" +
                              Acad3dModeling.FormatPoint(ptWASeg) + " pt=" + Acad3dModeling.FormatPoint(ptDest.Position) +
                             " cmdid=1608 num=" + "45" + " cmdid=1607 num=" + "250",
                            " cmdid=5 obj=0x91d,gsm=33 pt=" + Acad3dModeling.FormatPoint(ptDest.Position)};
                
                // An exception in one mode is swallowed here, so the loop still runs the remaining
                // modes and only the final check decides the result.
                try
                {
                    // Sets the shared solid handle back to 2333 on every pass.
                    IPP.hSolid = 2333;

                    string modeScript = cmdsShort[i];
                    // (i+1)==5 holds only for i=4, the last entry, which gets cmdid=1603 and the
                    // dialog messages; the first four entries end with cmdid=1602 instead.
                    if ((i+1)==5)
                        modeScript = modeScript + " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL";
                    else
                        modeScript = modeScript + " cmdid=1602";
                    McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") + " cmdid=1601" +  modeScript);

                    McObjectManager.UpdateAll();
                }
                catch
                {

                }


            }
            McObjectId idEmbedSolid = findPipeLiner(idSolid);
            bool testRes = checkPipeLiner(idEmbedSolid, plane.Normal, ptDest.Position);
            McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
            // Unlike the other tests, this one erases only when a McDbEntity was obtained, so a
            // missing element does not throw here.
            if (mde != null)
                mde.Erase();
            Common.SetTestResult(testRes);
            return testRes;
        }



        //----------------ошибки------------

        [CommandMethod("test_ippm3d_EdgeAndWA",
                CommandFlags.Modal
                | CommandFlags.Redraw
                | CommandFlags.NoPaperSpace
                | CommandFlags.NoMultiple |
                   CommandFlags.NoBlockEditor)]
        public bool test_2dctrs_ippm3d_EdgeAndWA()
        {
            // Uses the same mode and values as test_ippm3d_2edges, but the second pick is the
            // object at 0x2C4D in place of solid edge 18. The origin must still reach the point at
            // 0x1854, with the direction along the face-33 normal.
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }
            McParamManager.SetParam(true, 1051);

           
            bool err = false;
            bool testRes;

            try
            {
                DbPoint ptDest = McObjectId.FromHandle(0x1854, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); //отрезка
                DbPoint ptRef = McObjectId.FromHandle(0x71D, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); // точка старта PipeLiner (самая нижняя левая)
                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
                Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x21), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида
                EntityGeometry geomWA = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x56), FEVGeometryQueryMode.Outer);
                Point3d ptEdgeSeg = geomWA.LineSeg.MidPoint;

                // 0x2C4D.ToString() writes that handle as decimal digits, while obj=0x91d
                // elsewhere in the script is spelled in hex.
                McContext.TestExecuteCommand("stdselected", " opt=" + sPipeLinerUID.ToString("X") +
                    " cmdid=1601 cmdid=1 obj=0x91d,gsm=33 obj=0x91d,gsm=86," + "pt=" + Acad3dModeling.FormatPoint(ptEdgeSeg)
                    + " obj=" + 0x2C4D.ToString() + " pt=" + Acad3dModeling.FormatPoint(ptRef.Position) +
                    " cmdid=1607 num=" + "250" + " cmdid=1608 num=" + "200" +
                    " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");

                McObjectManager.UpdateAll();

                McObjectId idEmbedSolid = findPipeLiner(idSolid);
                testRes = checkPipeLiner(idEmbedSolid, plane.Normal, ptDest.Position);

                McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                mde.Erase();
            }
            catch
            {
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;
        }
        [CommandMethod("test_ippm3d_WPtOnPlane",
CommandFlags.Modal
| CommandFlags.Redraw
| CommandFlags.NoPaperSpace
| CommandFlags.NoMultiple |
   CommandFlags.NoBlockEditor)]
        public bool test_2dctrs_ippm3d_WPtOnPlane()
        {
            // Mode cmdid=5 picks face 33 and then the object at 0x2D6F in place of a point. The
            // origin must land on the point at 0x2D6E, with the direction along the face-33
            // normal.
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }
            McParamManager.SetParam(true, 1051);
            

            bool err = false;
            bool testRes;
            try
            {
                DbPoint ptRef = McObjectId.FromHandle(0x2D6EL, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
                Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x21), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида
                McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") +
                    " cmdid=1601 cmdid=5 obj=0x91d,gsm=33 obj=" + 0x2D6F.ToString() + " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");

                McObjectManager.UpdateAll();

                McObjectId idEmbedSolid = findPipeLiner(idSolid);
                testRes=checkPipeLiner(idEmbedSolid, plane.Normal, ptRef.Position);

              
  
                McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                mde.Erase();
            }
            catch
            {
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;
        }

        [CommandMethod("test_ippm3d_PtOnWP",
CommandFlags.Modal
| CommandFlags.Redraw
| CommandFlags.NoPaperSpace
| CommandFlags.NoMultiple |
CommandFlags.NoBlockEditor)]

        public bool test_2dctrs_ippm3d_PtOnWP()
        {
            // Mode cmdid=5 picks the work plane at 0x2BDB, written in decimal, in place of a solid
            // face, plus the point at 0x71D. The expected direction is the work plane's normal,
            // and the expected origin is that point with its Z replaced by the work plane origin's
            // Z.
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }
            McParamManager.SetParam(true, 1051);
           
            bool err = false;
            bool testRes;
            try
            {
                DbPoint ptRef = McObjectId.FromHandle(0x71DL, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
              
                McObjectId idWP = McObjectId.FromHandle(0x2BDB);
                // The expected plane comes from the WorkPlane object's Position rather than from a
                // solid face's FEV geometry.
                Plane3d plane = idWP.GetObjectOfType<WorkPlane>().Position;

                Point3d planePos = ptRef.Position;
                planePos.Z = plane.Origin.Z;
                McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") +
                    " cmdid=1601 cmdid=5 obj=" + 0x2BDB.ToString() + " pt=" + Acad3dModeling.FormatPoint(ptRef.Position) + 
                    " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");

                McObjectManager.UpdateAll();
                McObjectId idEmbedSolid = findPipeLiner(idSolid);
                testRes = checkPipeLiner(idEmbedSolid, plane.Normal, planePos);

                McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                mde.Erase();
            }
            catch
            {
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;
        }

        [CommandMethod("test_ippm3d_Edit",
 CommandFlags.Modal
 | CommandFlags.Redraw
 | CommandFlags.NoPaperSpace
 | CommandFlags.NoMultiple |
    CommandFlags.NoBlockEditor)]
        public bool test_2dctrs_ippm3d_Edit()
        {
            // Inserts as test_ippm3d_PtOnPlane does, then edits the same element through CALLEDIT
            // into mode cmdid=101 with the inputs test_ippm3d_circArray uses. It expects the
            // element at the point at 0x149D, its direction along the normal of marker 0x29, and
            // the middle array item on one of three points.
            if (!IsOnInpartStd)
            {
                Common.SetTestResult(true);
                return true;
            }
            McParamManager.SetParam(true, 1051);

           
            bool err = false;
            bool testRes;
            try
            {
                DbPoint ptRef = McObjectId.FromHandle(0x71DL).GetObjectOfType<DbPoint>();
                McObjectId idSolid = McObjectId.FromHandle(IPP.hSolid);
                Plane3d plane = Service.GetFEVGeometry(McObjectId.FromGsMarker(idSolid, 0x21), FEVGeometryQueryMode.Outer).Plane;//берем плоскость у солида
                // idEdgeSeg (marker 0x62, which is 98) and idEdgeDir (marker 0x29, which is 41)
                // are the edge and face that circArray picks; here they go into the edit script as
                // ids rather than as gsm values.
                McObjectId idEdgeSeg = McObjectId.FromGsMarker(idSolid, 0x62);
                McObjectId idEdgeDir = McObjectId.FromGsMarker(idSolid, 0x29);

                McContext.TestExecuteCommand("stdselected", "opt=" + sPipeLinerUID.ToString("X") +
                    " cmdid=1601 cmdid=5 obj=0x91d,gsm=33 pt=" + Acad3dModeling.FormatPoint(ptRef.Position) +
                    " cmdid=1603 wm=DLG,WM_COMMAND,32901 wm=DLG,WM_COMMAND,IDOK wm=DLG,WM_COMMAND,IDCANCEL");

                McObjectManager.UpdateAll();

                McObjectId idEmbedSolid = findPipeLiner(idSolid);
                testRes = checkPipeLiner(idEmbedSolid, plane.Normal, ptRef.Position);
                if (testRes)
                {
                    testRes = false;
                    DbPoint arr_pt1 = McObjectId.FromHandle(0x149D, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                    DbPoint arr_pt2 = McObjectId.FromHandle(0x14A0, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                    DbPoint arr_pt3 = McObjectId.FromHandle(0x149E, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();


                    List<DbPoint> dbpts = new List<DbPoint>();
                    dbpts.Add(arr_pt1); dbpts.Add(arr_pt2); dbpts.Add(arr_pt3);


                    DbPoint bp1 = McObjectId.FromHandle(0xB7D, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>(); // точил отсов для решёток 
                    DbPoint bp2 = McObjectId.FromHandle(0x153E, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();

                    EntityGeometry geomEdgeDir = Service.GetFEVGeometry(idEdgeDir, FEVGeometryQueryMode.Outer);
                    // A missing face geometry is turned into an exception, which the catch below
                    // records as a failure.
                    if (geomEdgeDir == null)
                        throw new System.NullReferenceException();
                    Plane3d plane2 = geomEdgeDir.Plane;
                    // The edit script addresses the element by handle and places the face and edge
                    // ids directly in the text, each followed by its point. It then repeats
                    // circArray's values 90, 90, 45 and 3 and closes with cmdid=1603 alone,
                    // without dialog messages.
                    McContext.TestExecuteCommand("CALLEDIT(flags=0x08000000)",
                       "obj=" + idEmbedSolid.Handle + " cmdid=1601 cmdid=101" +
                          " obj=" + idEdgeDir + " pt=" + Acad3dModeling.FormatPoint(bp1.Position) + " obj=" + idEdgeSeg + " pt=" + Acad3dModeling.FormatPoint(bp2.Position) +
                         " cmdid=1613 num=" + "90" +
                         " cmdid=1612 num=" + "90" +
                         " cmdid=1610 cmdid=1614 cmdid=1611 num=" + "45" +
                         " cmdid=1609 num=" + "3" +
                         " cmdid=1603");
                   McObjectManager.UpdateAll();
                    // The second round of checks uses plane2, the normal of marker 0x29, and no
                    // longer the face-33 normal from the first check.
                    testRes = checkPipeLiner(idEmbedSolid, plane2.Normal, arr_pt1.Position);
                    testRes = checkPipeLiner_Arr(idSolid, plane2.Normal, dbpts) && testRes;

                }

                // The element is erased whether or not the edit checks passed, unless an exception
                // came first.
                McDbEntity mde = idEmbedSolid.GetObjectOfType<McDbEntity>();
                mde.Erase();
            }
            catch
            {
                testRes = false;
            }
            if (err)
                return false;
            Common.SetTestResult(testRes);
            return testRes;
        }
    }
}
