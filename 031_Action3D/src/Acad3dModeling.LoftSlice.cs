/*
 * Runs registered test commands for the loft and slice operations of the 3D modeler, plus helpers
 * that check where slice results lie. Each test walks a table of object handles in the working
 * drawing. For each row it builds a token script for the host command, runs it through
 * McContext.TestExecuteCommand, and finds the solids the command added by comparing solid id lists
 * taken before and after. It then judges each row, colours the results green or red, and reports
 * the overall outcome through Common.SetTestResult. The slice tests share CheckSlicedSolids, which
 * uses GetPlaneSideForSolidUsingEdges to decide which side of the section plane a piece lies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Teigha.Colors;
using Teigha.DatabaseServices;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.Runtime;
using Pelvira.ObjectInteraction;
using Pelvira.Mc3D;
using Pelvira.DatabaseServices.StandardObjects;

namespace Action3D
{
    partial class Acad3dModeling
    {
        #region Test methods

        // Выдавливание по сечению вдоль пути
        // Состояние нормальное
        [CommandMethod("test_loft", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.Modal)]
        public bool test_a3dm_loft1()
        {
            // Saves DBMOD, sets it to 0 while the loft commands run, and writes the saved value
            // back after the loop.
            object oldVal = McNativeGate.GetSystemVariable(SystemVariable.DBMOD);
            McNativeGate.SetSystemVariable(SystemVariable.DBMOD, 0);

            TestItem_Loft[] testData = null;

            // The two modeling cores use identical input rows that differ only in their last
            // argument, so the expected results are kept per core. Any other core type fails at
            // once without running anything.
            if (Service.ModelingCoreType == Modeler3dType.Parasolid)
            {
                testData = new TestItem_Loft[]
                {   new TestItem_Loft(1324, 1255, 0, 0, 0, 0, 1535),
                    new TestItem_Loft(1350, 1351, 0, 0, 1428, 1451, 1583),
                    new TestItem_Loft(1448, 1449, 0, 0, 1450, 0, 1540),
                    new TestItem_Loft(1458, 1460, 0, 1462, 0, 0, 1543),
                    // Multisection
                    new TestItem_Loft(1200, 1201, 1202, 0, 0, 0, 1536),
                    new TestItem_Loft(1325, 1326, 1327, 0, 1329, 1330, 1539),
                    new TestItem_Loft(1338, 1339, 1340, 0, 1342, 0, 1542),
                    new TestItem_Loft(1344, 1345, 1346, 1347, 0, 0, 1544),
                };
            }
            else if (Service.ModelingCoreType == Modeler3dType.OpenCascade)
            {
                testData = new TestItem_Loft[]
                {   new TestItem_Loft(1324, 1255, 0, 0, 0, 0, 1661),
                    new TestItem_Loft(1350, 1351, 0, 0, 1428, 1451, 1642),
                    new TestItem_Loft(1448, 1449, 0, 0, 1450, 0, 1677),
                    new TestItem_Loft(1458, 1460, 0, 1462, 0, 0, 1647),
                    // Multisection
                    new TestItem_Loft(1200, 1201, 1202, 0, 0, 0, 1678),
                    new TestItem_Loft(1325, 1326, 1327, 0, 1329, 1330, 1644),
                    new TestItem_Loft(1338, 1339, 1340, 0, 1342, 0, 1679),
                    new TestItem_Loft(1344, 1345, 1346, 1347, 0, 0, 1648),
                };
            }
            else
            {
                // Reporting failure before returning still restores nothing, because DBMOD was
                // only read and set, and the loop that changes the drawing never ran.
                Common.SetTestResult(false);
                return false;
            }

            // A failing row does not stop the loop: every row runs, and res stays false once any
            // row fails.
            bool res = true;
            for (int i = 0; i < testData.Length; i++)
            {
                bool resItem = false;
                try
                {
                    TestItem_Loft td = testData[i];

                    // The script lists two contours, then an optional third, then optional guides,
                    // then an optional path, each group opened by its own opt/cmdid tokens. Zero
                    // handle fields are left out. For example, contours 10 and 11 with only a path
                    // of 12 give "cmdid=3 cmdid=2 obj=10 obj=11 opt= cmdid=2 obj=12 opt= opt=".
                    string command = "cmdid=3 cmdid=2 obj=" + td.mhContour_1.ToString() + " obj=" + td.mhContour_2.ToString();
                    if (td.mhContour_3 != 0)
                        command += " obj=" + td.mhContour_3.ToString();
                    if (td.mhGuide1 != 0)
                        command += " opt= cmdid=1 obj=" + td.mhGuide1.ToString();
                    if (td.mhGuide2 != 0)
                        command += " obj=" + td.mhGuide2.ToString();
                    if (td.mhPath != 0)
                        command += " opt= cmdid=2 obj=" + td.mhPath.ToString();
                    // отказались от выбора касательности (на соединении контурных полилиний т.е. граней будет просто острое ребро)
                    command += " opt= opt=";

                    // The snapshot must be taken before the command runs so that
                    // GetAdded3dSolidsIds can return only the solids this loft created.
                    List<McObjectId> idsBeforeRunning = Get3dSolidsIds();
                    McContext.TestExecuteCommand("loft", command);

                    List<McObjectId> idsAfterRunning = GetAdded3dSolidsIds(idsBeforeRunning);

                    // Only the first added solid is compared with the expected solid, using
                    // SimplifiedTol. If nothing was added, indexing the empty list throws, and the
                    // catch records the row as failed.
                    resItem = Service.Compare3dEntities(McObjectId.FromHandle(td.mhSolid0), idsAfterRunning[0], SimplifiedTol);
                    
                    // Colours the produced solid according to the comparison result so failures
                    // can be seen in the drawing.
                    SetColor(resItem, idsAfterRunning[0]);
                }
                catch { resItem = false; }
                if (!resItem)
                    res = false;
            }

            // Restores the DBMOD value read at the start, after all rows have run.
            McNativeGate.SetSystemVariable(SystemVariable.DBMOD, oldVal);

            Common.SetTestResult(res);
            return res;
        }

        /// <summary>
        /// Writes the coordinates with the invariant culture so the decimal point is always '.',
        /// leaving ',' free to separate coordinates. For example, (1.5, 2, 0) becomes "1.5,2,0";
        /// with a comma-decimal culture, 1.5 would become "1,5" and clash with the separators.
        /// </summary>
        public static string FormatPoint(Point3d pt)
        { return pt.X.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "," + pt.Y.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "," + pt.Z.ToString(System.Globalization.NumberFormatInfo.InvariantInfo); }

        // Команда SLICE
        [CommandMethod("test_slice", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.Modal)]
        public bool test_a3dm_slice()
        {
            // The first ten rows use the five-argument constructor and the last ten the
            // four-argument one. The body below picks the line or plane branch by whether mhLine
            // or mhPlane is non-zero, and the final number is the solid count CheckSlicedSolids
            // expects.
            TestItem_Slice[] testData = new TestItem_Slice[]
            {
                new TestItem_Slice(2393, 0, 2555, TestItem_Slice.Side.Left, 1),
                new TestItem_Slice(2432, 0, 2742, TestItem_Slice.Side.Right, 1),
                new TestItem_Slice(2471, 0, 2743, TestItem_Slice.Side.Both, 2),
                new TestItem_Slice(2396, 0, 2803, TestItem_Slice.Side.Left, 1),
                new TestItem_Slice(2435, 0, 2798, TestItem_Slice.Side.Right, 1),
                new TestItem_Slice(2474, 0, 2792, TestItem_Slice.Side.Both, 2),
                new TestItem_Slice(2419, 0, 2804, TestItem_Slice.Side.Left, 1),
                new TestItem_Slice(2497, 0, 2793, TestItem_Slice.Side.Both, 1),
                new TestItem_Slice(2422, 0, 2805, TestItem_Slice.Side.Left, 1),
                new TestItem_Slice(2500, 0, 2794, TestItem_Slice.Side.Both, 1),

                new TestItem_Slice(1200, 1443, TestItem_Slice.Side.Left, 1),
                new TestItem_Slice(1623, 1632, TestItem_Slice.Side.Right, 1),
                new TestItem_Slice(1662, 1671, TestItem_Slice.Side.Both, 2),
                new TestItem_Slice(1299, 1520, TestItem_Slice.Side.Left, 1),
                new TestItem_Slice(1626, 1635, TestItem_Slice.Side.Right, 1),
                new TestItem_Slice(1665, 1674, TestItem_Slice.Side.Both, 2),
                new TestItem_Slice(1572, 1582, TestItem_Slice.Side.Left, 1),
                new TestItem_Slice(1688, 1698, TestItem_Slice.Side.Both, 1),
                new TestItem_Slice(1575, 1583, TestItem_Slice.Side.Left, 1),
                new TestItem_Slice(1691, 1699, TestItem_Slice.Side.Both, 1)
            };

            // The transaction serves the Teigha ObjectId.GetObject call in the Region fallback. It
            // is committed in finally whether or not the loop throws.
            Database db = HostApplicationServices.WorkingDatabase;
            Transaction tr = db.TransactionManager.StartTransaction();

            bool res = true;
            try
            {
                for (int i = 0; i < testData.Length; i++)
                {
                    bool resItem = false;
                    // These are declared outside the inner try so the colouring after the catch
                    // can still reach whatever pieces CheckSlicedSolids returned before a failure.
                    Mc3dSolid s1Item = null, s2Item = null;
                    McDbEntity linePlaneItem = null;
                    BoundBlock bbInitial = null;
                    try
                    {
                        TestItem_Slice td = testData[i];

                        McObjectId solId = McObjectId.FromHandle(td.mhSolid, McDocumentsManager.GetActiveDoc().ID);
                        Mc3dSolid srcSol = solId.GetObjectOfType<Mc3dSolid>();
                        // The source solid's bounding box is taken before slicing;
                        // CheckSlicedSolids later requires the remaining piece to lie inside it.
                        bbInitial = srcSol.DbEntity.BoundingBox;

                        // The snapshot must precede the slice so that only solids created by the
                        // command count as new pieces.
                        List<McObjectId> idsBeforeSlicing = Get3dSolidsIds();

                        Plane3d secPlane = null;
                        if (td.mhLine != 0)
                        {
                            McObjectId lineId = McObjectId.FromHandle(td.mhLine, McDocumentsManager.GetActiveDoc().ID);
                            DbGeometry dbLine = lineId.GetObjectOfType<DbGeometry>();
                            linePlaneItem = dbLine.DbEntity;

                            // Only a line segment produces a command. For any other geometry
                            // nothing runs, secPlane stays null, and the check below works on the
                            // unchanged drawing.
                            if (dbLine.Geometry.GeometryType == GeometryType.LineSeg)
                            {
                                Point3d sp = dbLine.Geometry.LineSeg.StartPoint;
                                Point3d ep = dbLine.Geometry.LineSeg.EndPoint;

                                // Orders the endpoints by Y so sp is always the lower one. For
                                // example, a line from (0,10,0) to (0,0,0) gives sp=(0,0,0). The
                                // section plane and the side point are both anchored at sp.
                                if (sp.Y > ep.Y)
                                { var dummy = sp; sp = ep; ep = dummy; }

                                // CheckSlicedSolids expects Left pieces to give a negative signed
                                // distance to this plane and Right pieces a positive one, which
                                // matches the side points placed 50 units along -X or +X below.
                                secPlane = new Plane3d(sp, Vector3d.XAxis);

                                // The solid and the two line endpoints come first; a side point or
                                // "cmdid=1" for keeping both pieces follows.
                                string command = "objset=" + td.mhSolid.ToString() + " pt=" + FormatPoint(sp) + " pt=" + FormatPoint(ep);
                                // Right and Left add a pick point offset 50 units along X from sp.
                                // Both adds "cmdid=1" instead, so exactly one of the three
                                // suffixes is appended.
                                if (td.mSide == TestItem_Slice.Side.Right)
                                { var pt = sp; pt.X += 50; command += " pt=" + FormatPoint(pt); }
                                if (td.mSide == TestItem_Slice.Side.Left)
                                { var pt = sp; pt.X -= 50; command += " pt=" + FormatPoint(pt); }
                                if (td.mSide == TestItem_Slice.Side.Both)
                                    command += " cmdid=1";

                                McContext.TestExecuteCommand("slice", command);
                            }
                        }
                        else if (td.mhPlane != 0)
                        {
                            McObjectId planeId = McObjectId.FromHandle(td.mhPlane, McDocumentsManager.GetActiveDoc().ID);
                            WorkPlane linePlane = planeId.GetObjectOfType<WorkPlane>();
                            Point3d pp;

                            // If the handle is not a WorkPlane, the object is read as a Teigha
                            // Region instead, and its plane's point is used as the anchor.
                            if (linePlane != null)
                            {
                                PlaneEnt3d plane = linePlane.Position as PlaneEnt3d;
                                pp = plane.PointOnPlane;
                                secPlane = new Plane3d(pp, Vector3d.XAxis);
                            }
                            else
                            {
                                // The Region is opened through the Teigha database by the same
                                // handle. This read is why the transaction above is needed.
                                ObjectId linePlaneId = db.GetObjectId(false, new Handle(td.mhPlane), 0);
                                Region linePlaneTst = linePlaneId.GetObject(OpenMode.ForRead) as Region;
                                Teigha.Geometry.Plane plane = linePlaneTst.GetPlane();
                                pp = new Point3d(plane.PointOnPlane.X, plane.PointOnPlane.Y, plane.PointOnPlane.Z);
                                secPlane = new Plane3d(pp, Vector3d.XAxis);
                            }

                            // The plane object itself is passed by handle after "cmdid=15"; the
                            // side suffixes follow the same rules as in the line branch, but with
                            // offsets from pp.
                            string command = "objset=" + td.mhSolid.ToString() + " cmdid=15 obj=" + td.mhPlane.ToString();
                            if (td.mSide == TestItem_Slice.Side.Right)
                            { var pt = pp; pt.X += 50; command += " pt=" + FormatPoint(pt); }
                            if (td.mSide == TestItem_Slice.Side.Left)
                            { var pt = pp; pt.X -= 50; command += " pt=" + FormatPoint(pt); }
                            if (td.mSide == TestItem_Slice.Side.Both)
                                command += " cmdid=1";

                            McContext.TestExecuteCommand("slice", command);

                            // The plane entity is kept so it can be coloured when the slice leaves
                            // no solid to colour.
                            linePlaneItem = planeId.GetObjectOfType<McDbEntity>();
                        }

                        // Returns the remaining pieces even when the check fails, so they can be
                        // coloured below.
                        resItem = CheckSlicedSolids(td, bbInitial, idsBeforeSlicing, secPlane, out s1Item, out s2Item);
                    }
                    catch { resItem = false; }

                    // Each piece that exists is coloured green on success or red on failure.
                    bool someEntFound = false;
                    if (s1Item != null)
                    {
                        someEntFound = true;
                        s1Item.DbEntity.Color = resItem ? System.Drawing.Color.FromArgb(0, 255, 0) : System.Drawing.Color.Red;
                        s1Item.DbEntity.Update();
                    }
                    if (s2Item != null)
                    {
                        someEntFound = true;
                        s2Item.DbEntity.Color = resItem ? System.Drawing.Color.FromArgb(0, 255, 0) : System.Drawing.Color.Red;
                        s2Item.DbEntity.Update();
                    }
                    // Only when the row failed and no piece exists, the cutting line or plane is
                    // coloured instead, so the failing row still shows in the drawing.
                    if ((!resItem) && (!someEntFound) && (linePlaneItem != null))
                    {
                        linePlaneItem.Color = resItem ? System.Drawing.Color.FromArgb(0, 255, 0) : System.Drawing.Color.Red;
                        linePlaneItem.Update();
                    }

                    if (!resItem)
                        res = false;
                }
            }
            catch
            { res = false; }
            finally
            { tr.Commit(); }

            Common.SetTestResult(res);
            return res;
        }

        // Проверка того, что один или оба (сечение по полилинии) результирующих солида находятся внутри исходного солида
        // и другие условия: кол-во оставшихся солидов и их взаимоположение
        // Дополнительно возвращаются оставшиеся солиды
        bool CheckSlicedSolids(TestItem_Slice sliceData, BoundBlock bbInitial, List<McObjectId> idsBeforeSlicing, Plane3d secPlane, out Mc3dSolid s1, out Mc3dSolid s2)
        {
            // Starts valid and is cleared by any failed condition below; a wrong piece count sets
            // it false without running the geometry checks.
            bool valid = true;

            s1 = s2 = null;

            // The sliced solid keeps its handle when a piece of it survives, so looking it up
            // again tells whether the source still exists.
            McObjectId curMcId = McObjectId.FromHandle(sliceData.mhSolid, McDocumentsManager.GetActiveDoc().ID);
            int idsCount = 0;
            s1 = curMcId.GetObjectOfType<Mc3dSolid>();
            if (s1 != null)
                idsCount++;
            // The source still existing counts as one piece, and exactly one added solid counts as
            // another. For example, a Both slice that keeps the source and adds one solid gives
            // idsCount 2, which matches an mCountNS of 2.
            List<McObjectId> idsAfterSlicing = GetAdded3dSolidsIds(idsBeforeSlicing);
            if (idsAfterSlicing.Count == 1)
                idsCount++;
            if (idsAfterSlicing.Count > 0)
                s2 = idsAfterSlicing[0].GetObjectOfType<Mc3dSolid>();
            // When the source is gone but a new solid exists, that solid is moved into s1 so the
            // side checks below always find the single remaining piece in s1.
            if ((s1 == null) && (s2 != null))
            {
                s1 = s2;
                s2 = null;
            }

            // The expected count from the test row must match exactly before any geometry is
            // checked.
            if (sliceData.mCountNS == idsCount)
            {
                // A count of zero matching an expected zero passes without geometry checks.
                if (idsCount > 0)
                {
                    BoundBlock bb = s1.DbEntity.BoundingBox;

                    // For Left, the piece must lie entirely on the negative side of the plane: 0
                    // (straddling) or 1 fails.
                    if ((s1 != null) && (sliceData.mSide == TestItem_Slice.Side.Left) && (GetPlaneSideForSolidUsingEdges(s1, secPlane) >= 0))
                        valid = false;
                    // For Both, the two pieces must lie on opposite sides. Both non-negative or
                    // both non-positive fails, which also rejects any piece that straddles the
                    // plane.
                    if ((s1 != null) && (s2 != null) && (sliceData.mSide == TestItem_Slice.Side.Both))
                        if (((GetPlaneSideForSolidUsingEdges(s1, secPlane) >= 0) && (GetPlaneSideForSolidUsingEdges(s2, secPlane) >= 0))
                        || ((GetPlaneSideForSolidUsingEdges(s1, secPlane) <= 0) && (GetPlaneSideForSolidUsingEdges(s2, secPlane) <= 0))
                        )
                            valid = false;
                    // For Right, the piece must lie entirely on the positive side: 0 or -1 fails.
                    if ((s1 != null) && (sliceData.mSide == TestItem_Slice.Side.Right) && (GetPlaneSideForSolidUsingEdges(s1, secPlane) <= 0))
                        valid = false;

                    // Only s1's bounding box is compared against the source box taken before
                    // slicing.
                    if (!bbInitial.Contains(bb))
                        valid = false;
                }
            }
            else
                valid = false;

            return valid;
        }

        /// <summary>
        /// Reads the position of a vertex sub-entity of a solid by its sub-entity id, in the active
        /// document.
        /// </summary>
        private Point3d GetVertexCoords(long hSolid, long gsVertex)
        {
            McObjectId solId = McObjectId.FromHandle(hSolid, McDocumentsManager.GetActiveDoc().ID);
            Mc3dSolid solItem = solId.GetObjectOfType<Mc3dSolid>();
            SolidBody sb = solItem.GetSolidBody();
            EntityGeometry vGeom = sb.GetSubentGeometry(gsVertex);
            return vGeom.Point;
        }
        /// <summary>
        /// Resolves the handle in the active document and delegates to the overload that takes a
        /// solid.
        /// </summary>
        private int GetPlaneSideForSolidUsingEdges(long hSolid, Plane3d plane)
        {
            McObjectId solId = McObjectId.FromHandle(hSolid, McDocumentsManager.GetActiveDoc().ID);
            Mc3dSolid solItem = solId.GetObjectOfType<Mc3dSolid>();

            return GetPlaneSideForSolidUsingEdges(solItem, plane);
        }
        /// <summary>
        /// Samples points along each edge and returns -1 if every sample off the plane is on the
        /// negative side, 1 if every such sample is on the positive side, and 0 if samples fall on
        /// both sides or none leave the tolerance band.
        /// </summary>
        private int GetPlaneSideForSolidUsingEdges(Mc3dSolid sol, Plane3d plane)
        {
            SolidBody sb = sol.GetSolidBody();
            // A solid without a body or edge list reports 0, which every side check in
            // CheckSlicedSolids treats as a failure.
            if (sb == null)
                return 0;
            long[] edgs = sb.GetEdges();
            if (edgs == null)
                return 0;
            bool isAbove = false;
            bool isBelow = false;
            List<Point3d> pts = null;
            // Edges whose geometry or curve cannot be obtained are skipped, not failed.
            for (int i = 0; i < edgs.Length; i++)
            {
                EntityGeometry eg = sb.GetSubentGeometry(edgs[i]);
                if (eg == null)
                    continue;
                Curve3d curv = eg.AsCurve();
                if (curv == null)
                    continue;

                // Ten sample points per edge; pts is reused across edges through the ref argument.
                curv.GetSamplePoints(10, ref pts);
                foreach (Point3d pt in pts)
                {
                    // Samples within Service.dTol3d of the plane count as on it and set neither
                    // flag. For example, distances -3, -0.5 and 0.0 with a tolerance under 0.5
                    // give -1.
                    double d = plane.SignedDistanceTo(pt);
                    if (d > Service.dTol3d)
                        isAbove = true;
                    if (d < -Service.dTol3d)
                        isBelow = true;
                    // Returns as soon as both sides are seen, without sampling the remaining
                    // edges.
                    if (isBelow && isAbove)
                        return 0;
                }
            }
            if (isBelow)
                return -1;
            if (isAbove)
                return 1;
            return 0;
        }

        // Проверка того, что один или оба результирующих солида находятся внутри исходного солида
        // + проверка того, что оставшиеся солиды располагаются как требуется относительно заданной плоскости
        // Сечение с 3D точками
        [CommandMethod("test_slice_3pt", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.Modal)]
        public bool test_a3dm_slice3()
        {
            // Each row names the solid, the side to keep and the expected piece count. The section
            // plane is taken from the solid's own vertices.
            TestItem_Slice[] testData = new TestItem_Slice[]
            {
                new TestItem_Slice(3051, TestItem_Slice.Side.Right, 1),
                new TestItem_Slice(3124, TestItem_Slice.Side.Left, 1),
                new TestItem_Slice(3134, TestItem_Slice.Side.Both, 2),
            };

            bool res = true;
            for (int i = 0; i < testData.Length; i++)
            {
                bool resItem = false;
                Mc3dSolid s1Item = null, s2Item = null;
                McDbEntity linePlaneItem = null;
                try
                {
                    TestItem_Slice td = testData[i];

                    McObjectId solId = McObjectId.FromHandle(td.mhSolid);
                    Mc3dSolid srcSol = solId.GetObjectOfType<Mc3dSolid>();
                    // Vertex sub-entities 11, 27 and 35 define the plane used for checking; the
                    // same three ids are passed to the command as gsm picks, so the check and the
                    // command use one plane.
                    Point3d pt11 = GetVertexCoords(td.mhSolid, 11);
                    Point3d pt27 = GetVertexCoords(td.mhSolid, 27);
                    Point3d pt35 = GetVertexCoords(td.mhSolid, 35);
                    // The order of the three points sets the plane's normal, and so the sign that
                    // CheckSlicedSolids expects for the Left and Right sides.
                    Plane3d secPlane = new Plane3d(pt27, pt11, pt35);
                    BoundBlock bb = srcSol.DbEntity.BoundingBox;

                    List<McObjectId> idsBeforeSlicing = Get3dSolidsIds();

                    // After "cmdid=24", three picks of the same solid with gsm sub-entity ids give
                    // the command its three plane points.
                    string command = "objset=" + td.mhSolid.ToString() + " cmdid=24 obj=" + td.mhSolid.ToString() + ",gsm=11 obj=" + td.mhSolid.ToString() + ",gsm=27 obj=" + td.mhSolid.ToString() + ",gsm=35";
                    // The side to keep is picked at vertex 31 for Right and vertex 7 for Left,
                    // while Both adds "cmdid=1".
                    if (td.mSide == TestItem_Slice.Side.Right)
                    { Point3d pt = GetVertexCoords(td.mhSolid, 31); command += " pt=" + FormatPoint(pt); }
                    if (td.mSide == TestItem_Slice.Side.Left)
                    { Point3d pt = GetVertexCoords(td.mhSolid, 7); command += " pt=" + FormatPoint(pt); }
                    if (td.mSide == TestItem_Slice.Side.Both)
                        command += " cmdid=1";

                    // The solid id snapshot and bounding box above are taken before this call, so
                    // the check sees only what the slice changed.
                    McContext.TestExecuteCommand("slice", command);

                    // Uses the same count, side and containment rules as the line and plane slice
                    // test.
                    resItem = CheckSlicedSolids(td, bb, idsBeforeSlicing, secPlane, out s1Item, out s2Item);
                }
                catch { resItem = false; }
                bool someEntFound = false;
                if (s1Item != null)
                {
                    someEntFound = true;
                    s1Item.DbEntity.Color = resItem ? System.Drawing.Color.FromArgb(0, 255, 0) : System.Drawing.Color.Red;
                    s1Item.DbEntity.Update();
                }
                if (s2Item != null)
                {
                    someEntFound = true;
                    s2Item.DbEntity.Color = resItem ? System.Drawing.Color.FromArgb(0, 255, 0) : System.Drawing.Color.Red;
                    s2Item.DbEntity.Update();
                }
                if ((!resItem) && (!someEntFound) && (linePlaneItem != null))
                {
                    linePlaneItem.Color = resItem ? System.Drawing.Color.FromArgb(0, 255, 0) : System.Drawing.Color.Red;
                    linePlaneItem.Update();
                }
                if (!resItem)
                    res = false;
            }

            Common.SetTestResult(res);
            return res;
        }

        //сечение поверхности
        [CommandMethod("test_slice_surf", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoUndoMarker | CommandFlags.Modal)]
        public bool test_a3dm_slice_surf()
        {
            // These rows use a third constructor form with the count in the fourth argument. The
            // side comes last, and the order of the line and plane handles matches the two
            // branches below.
            TestItem_Slice[] testData = new TestItem_Slice[]
            {
                new TestItem_Slice(3170, 3173, 0, 2, TestItem_Slice.Side.Both),
                new TestItem_Slice(3177, 3175, 0, 2, TestItem_Slice.Side.Both),
                new TestItem_Slice(3179, 0, 3183, 2, TestItem_Slice.Side.Both),
                new TestItem_Slice(3182, 0, 3184, 2, TestItem_Slice.Side.Both),
                new TestItem_Slice(3205, 3206, 0, 2, TestItem_Slice.Side.Right),
                new TestItem_Slice(3208, 3207, 0, 2, TestItem_Slice.Side.Right),
                new TestItem_Slice(3214, 0, 3218, 2, TestItem_Slice.Side.Right),
                new TestItem_Slice(3217, 0, 3219, 2, TestItem_Slice.Side.Right),
                new TestItem_Slice(3209, 3210, 0, 2, TestItem_Slice.Side.Left),
                new TestItem_Slice(3212, 3211, 0, 2, TestItem_Slice.Side.Left),
                new TestItem_Slice(3220, 0, 3224, 2, TestItem_Slice.Side.Left),
                new TestItem_Slice(3223, 0, 3225, 2, TestItem_Slice.Side.Left),
            };

            Database db = HostApplicationServices.WorkingDatabase;
            // Committed in finally whatever the outcome; newEntsInDB is reassigned for each row
            // inside it.
            Transaction tr = db.TransactionManager.StartTransaction();

            bool res = true;
            try
            {
                List<Entity> newEntsInDB = new List<Entity>();
                for (int i = 0; i < testData.Length; i++)
                {
                    bool resItem = true;
                    Plane3d secPlane = null;
                    try
                    {
                        // The handle seed is read before the command so GetNewSurfEnts can pick
                        // out the entities this row's slice created.
                        long maxHandle = db.Handseed.Value;
                        TestItem_Slice td = testData[i];

                        if (td.mhLine != 0)
                        {
                            McObjectId lineId = McObjectId.FromHandle(td.mhLine, McDocumentsManager.GetActiveDoc().ID);
                            DbGeometry dbLine = lineId.GetObjectOfType<DbGeometry>();

                            if (dbLine.Geometry.GeometryType == GeometryType.LineSeg)
                            {
                                Point3d sp = dbLine.Geometry.LineSeg.StartPoint;
                                Point3d ep = dbLine.Geometry.LineSeg.EndPoint;

                                // Same endpoint ordering as in test_a3dm_slice: sp becomes the
                                // lower point in Y, and the plane and side point are anchored
                                // there.
                                if (sp.Y > ep.Y)
                                { var dummy = sp; sp = ep; ep = dummy; }

                                secPlane = new Plane3d(sp, Vector3d.XAxis);

                                string command = "objset=" + td.mhSolid.ToString() + " pt=" + FormatPoint(sp) + " pt=" + FormatPoint(ep);
                                if (td.mSide == TestItem_Slice.Side.Right)
                                { var pt = sp; pt.X += 50; command += " pt=" + FormatPoint(pt); }
                                if (td.mSide == TestItem_Slice.Side.Left)
                                { var pt = sp; pt.X -= 50; command += " pt=" + FormatPoint(pt); }
                                if (td.mSide == TestItem_Slice.Side.Both)
                                    command += " cmdid=1";

                                McContext.TestExecuteCommand("slice", command);
                            }
                        }
                        else if (td.mhPlane != 0)
                        {
                            McObjectId planeId = McObjectId.FromHandle(td.mhPlane, McDocumentsManager.GetActiveDoc().ID);
                            WorkPlane linePlane = planeId.GetObjectOfType<WorkPlane>();

                            // pp starts at the origin. If the handle is not a WorkPlane, the side
                            // point is offset from the origin and secPlane stays null when it
                            // reaches CheckSlicedSurface.
                            Point3d pp = new Point3d(0,0,0);
                            if (linePlane != null)
                            {
                                PlaneEnt3d plane = linePlane.Position as PlaneEnt3d;
                                pp = plane.PointOnPlane;
                                secPlane = new Plane3d(pp, Vector3d.XAxis);
                            }

                            string command = "objset=" + td.mhSolid.ToString() + " cmdid=15 obj=" + td.mhPlane.ToString();
                            if (td.mSide == TestItem_Slice.Side.Right)
                            { var pt = pp; pt.X += 50; command += " pt=" + FormatPoint(pt); }
                            if (td.mSide == TestItem_Slice.Side.Left)
                            { var pt = pp; pt.X -= 50; command += " pt=" + FormatPoint(pt); }
                            if (td.mSide == TestItem_Slice.Side.Both)
                                command += " cmdid=1";

                            McContext.TestExecuteCommand("slice", command);
                        }


                        // The new entities are gathered relative to the handle seed saved before
                        // this row's command.
                        newEntsInDB = GetNewSurfEnts(db, maxHandle);
                        // The result depends on the new entities, the section plane and the
                        // requested side, all passed to CheckSlicedSurface.
                        resItem = CheckSlicedSurface(newEntsInDB, secPlane,td.mSide);
                        //Здесь начинается покраска
                      
                        McObjectId solId = McObjectId.FromHandle(td.mhSolid);
                        // The source object and every new entity are coloured by the row result;
                        // new Teigha entities are first mapped back to their ids.
                        SetColor(resItem, solId);

                        foreach (var ent in newEntsInDB)
                        {
                            SetColor(resItem, GetMcIdByOdObj(ent));
                        }
                    }
                    catch { resItem = false; }
                    if (!resItem)
                        res = false;
                }
            }
            catch
            { res = false; }
            finally
            { tr.Commit(); }

            Common.SetTestResult(res);
            return res;
        }

        #endregion
    }
}
