/*
 * Region-union checks run against a prepared drawing with fixed handles. Each test passes a set of
 * handles to the host's "union" command through TestExecuteCommand. It then looks the handles up
 * again in the Teigha database and expects exactly one non-erased survivor. It compares that
 * survivor with a template region using dRgnTol, paints the inputs green or red via SetColor and
 * records the verdict through Common.SetTestResult. The rest of the file holds a slice-side
 * classifier, a scanner for newly created surface entities, id and colour helpers, and small
 * classes that hold the handles of each test case.
 */
using System.Collections.Generic;
using System.Linq;

using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using mah = Pelvira.AplicationServices.McContext;
using tas = Pelvira.TransientServices.McTransientManager;
using mos = Pelvira.DatabaseServices.McObjectManager;
using transactionManager = Pelvira.ApplicationServices.Services.McTransactionManager;
using transactionScope = Pelvira.ApplicationServices.Services.McTransactionScope;
using tol = Pelvira.Geometry.Tolerance;
using Pelvira.Mc3D;

namespace Action3D
{
    internal partial class Acad3dModeling
    {
        /// <summary>
        /// Base linear tolerance. Tol below is built from it once, when the type is initialised;
        /// this works only because dTol is declared first, and later changes to dTol do not reach
        /// Tol.
        /// </summary>
        public static double dTol = 0.00001;
        public static Pelvira.Geometry.Tolerance Tol = new Pelvira.Geometry.Tolerance(dTol, 1.0e-8);
        /// <summary>
        /// Looser variant: 0.001 takes the place of dTol, with the same second argument as Tol.
        /// </summary>
        public static Pelvira.Geometry.Tolerance SimplifiedTol = new Pelvira.Geometry.Tolerance(0.001, 1.0e-8);
        /// <summary>
        /// Tolerance that both union tests hand to ChechRegionsAreTheSame when comparing the
        /// surviving region with its template; a larger value makes the comparison more lenient.
        /// </summary>
        public static double dRgnTol = 0.1;

        /// <summary>
        /// Runs the host's union over each TestItem_USI and checks that the four inputs collapse
        /// into one region that matches the template. One transaction is opened for all items and
        /// is committed whether or not a check threw.
        /// </summary>
        [CommandMethod("test_union_reg_spec", CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.NoHistory |
            CommandFlags.NoBlockEditor | CommandFlags.NoPaperSpace | CommandFlags.Session)]
        public bool test_a3dm_union_reg_spec()
        {
            // Four input handles followed by the handle of the template region, which the
            // five-argument constructor stores in mhSolTemp.
            TestItem_USI[] testItemUSIs = new TestItem_USI[1] {new TestItem_USI(3085, 3088, 3086, 3087, 2371) };
            Teigha.DatabaseServices.Database dwg = HostApplicationServices.WorkingDatabase;
            Teigha.DatabaseServices.Transaction tr = dwg.TransactionManager.StartTransaction();
            bool tst = true;
            try
            {
                for (int i = 0; i < testItemUSIs.Length; i++)
                {
                    // Reset for each item. tst only ever moves from true to false, so one failing
                    // item fails the whole command.
                    bool ok = true;
                    // Pelvira ids are declared outside the try so the objects can still be
                    // coloured when the check throws.
                    Pelvira.McObjectId o11 = Pelvira.McObjectId.Null;
                    Pelvira.McObjectId o22 = Pelvira.McObjectId.Null;
                    Pelvira.McObjectId o33 = Pelvira.McObjectId.Null;
                    Pelvira.McObjectId o44 = Pelvira.McObjectId.Null;
                    try
                    {
                        TestItem_USI TItem = testItemUSIs[i];
                        // Joins the handles into " objset=h1,h2,h3,h4", the criteria string passed
                        // along with the command name.
                        string criteria = " objset=" + TItem.mhEnt_1.ToString() + "," +
                            TItem.mhEnt_2.ToString() + "," +
                            TItem.mhEnt_3.ToString() + "," +
                            TItem.mhEnt_4.ToString();

                        // The union runs before any lookup, so every id below reflects the drawing
                        // after the command has merged or erased the inputs.
                        mah.TestExecuteCommand("union", criteria);

                        // These McObjectId values come from the same handles in the active
                        // document and serve only for colouring afterwards; they play no part in
                        // the verdict.
                        o11 = Pelvira.McObjectId.FromHandle(TItem.mhEnt_1, Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc().ID);
                        o22 = Pelvira.McObjectId.FromHandle(TItem.mhEnt_2, Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc().ID);
                        o33 = Pelvira.McObjectId.FromHandle(TItem.mhEnt_3, Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc().ID);
                        o44 = Pelvira.McObjectId.FromHandle(TItem.mhEnt_4, Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc().ID);

                        // An erased input becomes a Null id, so the count below sees only live
                        // objects. A handle for which GetObjectId returns a Null id is counted the
                        // same way.
                        Teigha.DatabaseServices.ObjectId objId1 = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(TItem.mhEnt_1), 0);
                        if (objId1.IsErased)
                        {
                            objId1 = Teigha.DatabaseServices.ObjectId.Null;
                        }

                        Teigha.DatabaseServices.ObjectId objId2 = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(TItem.mhEnt_2), 0);
                        if (objId2.IsErased)
                        {
                            objId2 = Teigha.DatabaseServices.ObjectId.Null;
                        }

                        Teigha.DatabaseServices.ObjectId objId3 = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(TItem.mhEnt_3), 0);
                        if (objId3.IsErased)
                        {
                            objId3 = Teigha.DatabaseServices.ObjectId.Null;
                        }

                        Teigha.DatabaseServices.ObjectId objId4 = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(TItem.mhEnt_4), 0);
                        if (objId4.IsErased)
                        {
                            objId4 = Teigha.DatabaseServices.ObjectId.Null;
                        }

                        // Exactly one of the four inputs must remain; zero survivors, or two or
                        // more, fail the item. Example: inputs 1 and 3 are erased while 2 and 4
                        // are live, so the count is 2 and ok becomes false.
                        if (((!objId1.IsNull ? 1 : 0) + (!objId2.IsNull ? 1 : 0) + (!objId3.IsNull ? 1 : 0) + (!objId4.IsNull ? 1 : 0)) != 1)
                        {
                            ok = false;
                        }
                        else
                        {
                            // Walks the inputs in order and keeps the first live one. The count
                            // check above means exactly one qualifies, so the order only decides
                            // which id is tried first.
                            Teigha.DatabaseServices.ObjectId resBRegionID = objId1;
                            if (resBRegionID.IsNull || (resBRegionID.IsErased))
                            {
                                resBRegionID = objId2;
                            }
                            if (resBRegionID.IsNull || (resBRegionID.IsErased))
                            {
                                resBRegionID = objId3;
                            }
                            if (resBRegionID.IsNull || (resBRegionID.IsErased))
                            {
                                resBRegionID = objId4;
                            }

                            // The template is looked up without the erased check, because it is
                            // not one of the union inputs.
                            Teigha.DatabaseServices.ObjectId solTempObjID = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(TItem.mhSolTemp), 0);

                            // The as casts give null when an object is not a Region; how that is
                            // handled is left to ChechRegionsAreTheSame.
                            Teigha.DatabaseServices.Region resRegionObj = resBRegionID.GetObject(OpenMode.ForRead) as Teigha.DatabaseServices.Region;
                            Teigha.DatabaseServices.Region solTempObj = solTempObjID.GetObject(OpenMode.ForRead) as Teigha.DatabaseServices.Region;

                            ok = ChechRegionsAreTheSame(resRegionObj, solTempObj, dRgnTol);
                        }
                    }
                    catch
                    {
                        // Any exception during the union or the lookups fails only this item, and
                        // the loop goes on with the next one.
                        ok = false;
                    }

                    // Colouring sits outside the inner try so that failed items are painted too.
                    // Ids that were not yet resolved when an exception hit are still Null.
                    this.SetColor(ok, o11);
                    this.SetColor(ok, o22);
                    this.SetColor(ok, o33);
                    this.SetColor(ok, o44);

                    if (!ok) tst = false;
                }
            }
            catch
            {
                tst = false;
            }
            finally
            {
                // Commit runs after the outer catch as well, so changes made in this transaction,
                // including the colours, are always committed.
                tr.Commit();
            }

            // Stores the verdict for the external test tool, then returns the same value to
            // callers such as test_a3dm_regions_USI_special.
            Common.SetTestResult(tst);
            return tst;
        }

        /// <summary>
        /// Two chained unions with hard-coded handles. The first step merges three inputs and
        /// compares the result with one template; the second merges that survivor with another
        /// object and compares the result with a second template. Both steps run even when the
        /// first fails, and this method starts no transaction of its own.
        /// </summary>
        [CommandMethod("test_union_reg_spec_2step", CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.NoHistory |
            CommandFlags.NoBlockEditor | CommandFlags.NoPaperSpace | CommandFlags.Session)]
        public bool test_a3dm_union_reg_spec_2step()
        {
            Teigha.DatabaseServices.Region regn = null;
            Teigha.DatabaseServices.Database dwg = HostApplicationServices.WorkingDatabase;
            bool tst = true;
            Pelvira.McObjectId oRrerult = Pelvira.McObjectId.Null;
            Pelvira.McObjectId o1 = Pelvira.McObjectId.Null;
            Pelvira.McObjectId o2 = Pelvira.McObjectId.Null;
            Pelvira.McObjectId o3 = Pelvira.McObjectId.Null;
            Pelvira.McObjectId o11 = Pelvira.McObjectId.Null;
            // Declared outside both try blocks because the first step fills it and the second step
            // takes its handle as its first input.
            Teigha.DatabaseServices.ObjectId resBRegionID = Teigha.DatabaseServices.ObjectId.Null;

            try
            {
                GetGeomIds();

                // Fixed input handles for the first step; the same three are resolved again below.
                string criteria = " objset=" + 3083.ToString() + "," +
                    3090.ToString() + "," +
                    3084.ToString();

                mah.TestExecuteCommand("union", criteria);

                o1 = Pelvira.McObjectId.FromHandle(3083, Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc().ID);
                o2 = Pelvira.McObjectId.FromHandle(3090, Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc().ID);
                o3 = Pelvira.McObjectId.FromHandle(3084, Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc().ID);

                Teigha.DatabaseServices.ObjectId objId1 = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(3083), 0);
                if (objId1.IsErased)
                {
                    objId1 = Teigha.DatabaseServices.ObjectId.Null;
                }

                Teigha.DatabaseServices.ObjectId objId2 = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(3090), 0);
                if (objId2.IsErased)
                {
                    objId2 = Teigha.DatabaseServices.ObjectId.Null;
                }

                Teigha.DatabaseServices.ObjectId objId3 = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(3084), 0);
                if (objId3.IsErased)
                {
                    objId3 = Teigha.DatabaseServices.ObjectId.Null;
                }

                // Same survivor rule as the single-step test: exactly one of the three inputs must
                // still be live.
                if (((!objId1.IsNull ? 1 : 0) + (!objId2.IsNull ? 1 : 0) + (!objId3.IsNull ? 1 : 0)) != 1)
                {
                    tst = false;
                }
                else
                {
                     resBRegionID = objId1;
                    if (resBRegionID.IsNull || (resBRegionID.IsErased))
                    {
                        resBRegionID = objId2;
                    }
                    if (resBRegionID.IsNull || (resBRegionID.IsErased))
                    {
                        resBRegionID = objId3;
                    }

                    // Template for the result of the first step.
                    Teigha.DatabaseServices.ObjectId solTempObjID = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(2477), 0);

                    regn = resBRegionID.GetObject(OpenMode.ForRead) as Teigha.DatabaseServices.Region;
                    Teigha.DatabaseServices.Region solTempObj = solTempObjID.GetObject(OpenMode.ForRead) as Teigha.DatabaseServices.Region;

                    if (!ChechRegionsAreTheSame(regn, solTempObj, dRgnTol))
                    {
                        tst = false;
                    }
                }
            }
            catch
            {
                tst = false;
            }

            // The second step runs whatever happened in the first, and its outcome is folded into
            // the same tst.
            try
            {
                // The surviving region keeps its handle after the union, so the numeric value is
                // reused as the first objset entry and for the colour lookup.
                long handle1 = resBRegionID.Handle.Value;
                Get3dSolidsIds();

                string criteria = " objset=" + handle1.ToString() + "," +
                    3089.ToString();

                mah.TestExecuteCommand("union", criteria);

                oRrerult = Pelvira.McObjectId.FromHandle(handle1, Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc().ID);
                o11 = Pelvira.McObjectId.FromHandle(3089, Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc().ID);

                Teigha.DatabaseServices.ObjectId objId1 = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(handle1), 0);
                if (objId1.IsErased)
                {
                    objId1 = Teigha.DatabaseServices.ObjectId.Null;
                }

                Teigha.DatabaseServices.ObjectId objId2 = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(3089), 0);
                if (objId2.IsErased)
                {
                    objId2 = Teigha.DatabaseServices.ObjectId.Null;
                }

                // After the second union, exactly one of the two inputs must remain: either the
                // first-step survivor or the added object.
                if (((!objId1.IsNull ? 1 : 0) + (!objId2.IsNull ? 1 : 0)) != 1)
                {
                    tst = false;
                }
                else
                {
                    Teigha.DatabaseServices.ObjectId resBRegionID2 = objId1;
                    if (resBRegionID2.IsNull || (resBRegionID2.IsErased))
                    {
                        resBRegionID2 = objId2;
                    }

                    // Template for the final result, read the same way as the first one.
                    Teigha.DatabaseServices.ObjectId solObjID = dwg.GetObjectId(false, new Teigha.DatabaseServices.Handle(2373), 0);

                    regn = resBRegionID2.GetObject(OpenMode.ForRead) as Teigha.DatabaseServices.Region;
                    Teigha.DatabaseServices.Region solObj = solObjID.GetObject(OpenMode.ForRead) as Teigha.DatabaseServices.Region;

                    if (!ChechRegionsAreTheSame(regn, solObj, dRgnTol))
                    {
                        tst = false;
                    }
                }
            }
            catch
            {
                tst = false;
            }

            // All five objects are painted with the combined result of both steps, not with the
            // outcome of their own step.
            SetColor(tst, o1);
            SetColor(tst, o2);
            SetColor(tst, o3);
            SetColor(tst, oRrerult);
            SetColor(tst, o11);

            Common.SetTestResult(tst);
            return tst;
        }

        /// <summary>
        /// Runs the intersect, subtract, single-step union and two-step union checks in that order.
        /// Each call runs even after an earlier failure, because the checks are separate if
        /// statements and do not short-circuit.
        /// </summary>
        [CommandMethod("test_regions_USI_special", CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.NoHistory |
            CommandFlags.NoBlockEditor | CommandFlags.NoPaperSpace | CommandFlags.Session)]
        public bool test_a3dm_regions_USI_special()
        {
            bool tst = true;

            if(!test_a3dm_intersect_reg_spec())
                tst = false;

            if(!test_a3dm_subtract_reg_spec())
                tst = false;

            if(!test_a3dm_union_reg_spec())
                tst = false;

            if(!test_a3dm_union_reg_spec_2step())
                tst = false;

            // Each sub-test has already written its own result. This last write replaces them with
            // the combined verdict, so it must stay after all four calls.
            Common.SetTestResult(tst);
            return tst;
        }

        /// <summary>
        /// Checks that slice results lie on the expected side or sides of secPlane. Each entity is
        /// judged by the signed distances of the two corners of its geometric extents. Counts are
        /// checked first: null fails, a single entity cannot satisfy Both, and two entities cannot
        /// satisfy a single side.
        /// </summary>
        private bool CheckSlicedSurface(List<Teigha.DatabaseServices.Entity> surfs, Pelvira.Geometry.Plane3d secPlane, TestItem_Slice.Side side)
        {
            if (surfs == null)
                return false;

            if (surfs.Count == 1 && side == TestItem_Slice.Side.Both)
                return false;

            if (surfs.Count == 2 && side != TestItem_Slice.Side.Both)
                return false;

            bool hasLeft = false;
            bool hasRight = false;
            foreach (Teigha.DatabaseServices.Entity surf in surfs)
            {
                // Starts as Both. An entity whose corners pass neither side test keeps Both, for
                // example when its corners lie on opposite sides of the plane.
                TestItem_Slice.Side surfSide = TestItem_Slice.Side.Both;
                Teigha.DatabaseServices.Extents3d ext = surf.GeometricExtents;
                Teigha.Geometry.Point3d minPoint = ext.MinPoint;
                Teigha.Geometry.Point3d maxPoint = ext.MaxPoint;
                Pelvira.Geometry.Point3d ptMin = new Pelvira.Geometry.Point3d(minPoint.X, minPoint.Y, minPoint.Z);
                Pelvira.Geometry.Point3d ptMax = new Pelvira.Geometry.Point3d(maxPoint.X, maxPoint.Y, maxPoint.Z);
                double distMin = secPlane.SignedDistanceTo(ptMin);
                double distMax = secPlane.SignedDistanceTo(ptMax);

                int sidesCount = 0;
                // Both corners passing FLE against zero, with tolerance dTol3d, put the entity on
                // the Left. Passing FGE puts it on the Right, and passing both tests, as when both
                // corners are within tolerance of the plane, makes it Both.
                if (Pelvira.Util.FLE(distMin, 0.0, Pelvira.Mc3D.Service.dTol3d) && Pelvira.Util.FLE(distMax, 0.0, Pelvira.Mc3D.Service.dTol3d))
                {
                    sidesCount++;
                    surfSide = TestItem_Slice.Side.Left;
                }
                if (Pelvira.Util.FGE(distMin, 0.0, Pelvira.Mc3D.Service.dTol3d) && Pelvira.Util.FGE(distMax, 0.0, Pelvira.Mc3D.Service.dTol3d))
                {
                    sidesCount++;
                    if (sidesCount == 2)
                        surfSide = TestItem_Slice.Side.Both;
                    else
                        surfSide = TestItem_Slice.Side.Right;
                }

                // When a single side is requested, the first entity decides the answer and later
                // entities are never examined.
                if (side == TestItem_Slice.Side.Right)
                    return surfSide == TestItem_Slice.Side.Right;

                if (side == TestItem_Slice.Side.Left)
                    return surfSide == TestItem_Slice.Side.Left;

                // For Both, each entity sets one or both flags, so a single entity classed Both
                // satisfies both flags by itself. Example: two entities classed Left and Right set
                // hasLeft and hasRight, and the method returns true.
                if (surfSide == TestItem_Slice.Side.Left || surfSide == TestItem_Slice.Side.Both)
                    hasLeft = true;

                if (surfSide == TestItem_Slice.Side.Right || surfSide == TestItem_Slice.Side.Both)
                    hasRight = true;
            }

            if (side == TestItem_Slice.Side.Both)
                return hasLeft && hasRight;

            // Reached only when a single side was requested and the list is empty, because a
            // non-empty list returns inside the loop in that case.
            return false;
        }

        /// <summary>
        /// Collects surface entities created after a recorded handle seed by walking every handle
        /// from handseedFrom up to, but not including, the database's current Handseed. Invalid ids
        /// and objects that cannot be opened are skipped. Only objects whose class name is exactly
        /// "AcDbSurface" are kept, so the list is empty when handseedFrom is not below Handseed.
        /// </summary>
        private List<Teigha.DatabaseServices.Entity> GetNewSurfEnts(Teigha.DatabaseServices.Database db, long handseedFrom)
        {
            List<Teigha.DatabaseServices.Entity> surfEnts = new List<Teigha.DatabaseServices.Entity>();
            for (long handle = handseedFrom; handle < db.Handseed.Value; handle++)
            {
                Teigha.DatabaseServices.ObjectId objId = db.GetObjectId(false, new Teigha.DatabaseServices.Handle(handle), 0);
                if (!objId.IsValid)
                    continue;

                Teigha.DatabaseServices.DBObject dbObj = null;
                try
                {
                    // A failed open leaves dbObj null, and that handle is passed over without
                    // error.
                    dbObj = objId.GetObject(OpenMode.ForRead);
                }
                catch
                {
                }

                if (dbObj != null && objId.ObjectClass.Name == "AcDbSurface")
                {
                    Teigha.DatabaseServices.Entity ent = dbObj as Teigha.DatabaseServices.Entity;
                    if (ent != null)
                        surfEnts.Add(ent);
                }
            }
            return surfEnts;
        }

        /// <summary>
        /// Turns a Teigha object into a Pelvira id by its handle value alone, and a null object
        /// gives McObjectId.Null. Unlike the tests, it passes no document id to FromHandle.
        /// </summary>
        private Pelvira.McObjectId GetMcIdByOdObj(Teigha.DatabaseServices.DBObject odObj)
        {
            if (odObj == null)
                return Pelvira.McObjectId.Null;

            return Pelvira.McObjectId.FromHandle(odObj.ObjectId.Handle.Value);
        }

        /// <summary>
        /// Resolves the id to an McDbEntity and hands it to the static overload, which does the
        /// colouring.
        /// </summary>
        public void SetColor(bool bOk, Pelvira.McObjectId id)
        {
            SetColor(bOk, (Pelvira.McObject)id.GetObjectOfType<McDbEntity>());
        }

        /// <summary>
        /// Paints an object pure green (ARGB 0, 255, 0) on success or red on failure, then calls
        /// Update to apply the change. It first tries a cast to McDbEntity, then falls back to
        /// McEntity and its DbEntity. It returns unchanged when obj is null or both casts fail, and
        /// exceptions from the casts are swallowed.
        /// </summary>
        public static void SetColor(bool bOk, Pelvira.McObject obj)
        {
            McDbEntity dbEnt = null;
            if (obj == null)
                return;

            try
            {
                dbEnt = obj.Cast<McDbEntity>();
            }
            catch
            {
            }

            if (dbEnt == null)
            {
                McEntity ent = null;
                try
                {
                    ent = obj.Cast<McEntity>();
                }
                catch
                {
                }

                if (ent == null)
                    return;

                dbEnt = ent.DbEntity;
            }

            dbEnt.Color = bOk ? System.Drawing.Color.FromArgb(0, 255, 0) : System.Drawing.Color.Red;
            dbEnt.Update();
        }

        /// <summary>
        /// Handles for one extrude-along-path case: contour, path, template solid, an optional
        /// taper angle and an optional point pair. Handles arrive as int and are stored as long,
        /// and any field a constructor does not set stays 0.
        /// </summary>
        private class TestItem_EAP
        {
            public long mhContour;
            public long mhPath;
            public double mTaperAngle;
            public long mhSolid0;
            public long mhPoint0;
            public long mhPoint;

            public TestItem_EAP(int hContour, int hPath, int hTemplateSolid)
            {
                mhContour = hContour;
                mhPath = hPath;
                mhSolid0 = hTemplateSolid;
            }

            public TestItem_EAP(int hContour, int hPath, int hTemplateSolid, int hPoint0, int hPoint)
            {
                mhContour = hContour;
                mhPath = hPath;
                mhSolid0 = hTemplateSolid;
                mhPoint0 = hPoint0;
                mhPoint = hPoint;
            }

            public TestItem_EAP(int hContour, int hPath, double Taper, int hSolid0)
            {
                mhContour = hContour;
                mhPath = hPath;
                mTaperAngle = Taper;
                mhSolid0 = hSolid0;
            }
        }

        /// <summary>
        /// Sweep case. The default of true for mbAlign is always overwritten by the only
        /// constructor.
        /// </summary>
        private class TestItem_Sweep
        {
            public long mhContour;
            public long mhPath;
            public long mhSolid0;
            public bool mbAlign = true;

            public TestItem_Sweep(int hContour, int hPath, bool bAlign, int hSolid)
            {
                mhContour = hContour;
                mhPath = hPath;
                mbAlign = bAlign;
                mhSolid0 = hSolid;
            }
        }

        /// <summary>
        /// Loft case with three contour slots, a path, two guides and a template solid, all set by
        /// the single constructor.
        /// </summary>
        private class TestItem_Loft
        {
            public long mhContour_1;
            public long mhContour_2;
            public long mhContour_3;
            public long mhGuide1;
            public long mhGuide2;
            public long mhPath;
            public long mhSolid0;

            public TestItem_Loft(int hContour_1, int hContour_2, int hContour_3, int hPath0, int hGuide1, int hGuide2, int hSolid0)
            {
                mhContour_1 = hContour_1;
                mhContour_2 = hContour_2;
                mhContour_3 = hContour_3;
                mhPath = hPath0;
                mhGuide1 = hGuide1;
                mhGuide2 = hGuide2;
                mhSolid0 = hSolid0;
            }
        }

        /// <summary>
        /// Revolve case. mIncAngle starts at 360, but both constructors overwrite it; the point
        /// pair stays 0 unless the seven-argument overload is used.
        /// </summary>
        private class TestItem_Revolve
        {
            public long mhContour;
            public long mhAxis;
            public double mStartAngle;
            public long mhSolid0;
            public long mhPt0;
            public long mhPt;
            public double mIncAngle = 360.0;

            public TestItem_Revolve(int hContour, int hAxis, double startAngle, double incAngle, int hSolid0)
            {
                mhContour = hContour;
                mhAxis = hAxis;
                mStartAngle = startAngle;
                mIncAngle = incAngle;
                mhSolid0 = hSolid0;
            }

            public TestItem_Revolve(int hContour, int hAxis, double startAngle, double incAngle, int hSolid0, int hPt0, int hPt)
            {
                mhContour = hContour;
                mhAxis = hAxis;
                mStartAngle = startAngle;
                mIncAngle = incAngle;
                mhSolid0 = hSolid0;
                mhPt0 = hPt0;
                mhPt = hPt;
            }
        }

        /// <summary>
        /// Slice case. mSide is the kind of value CheckSlicedSurface takes, and mhSolid, mSide and
        /// mCountNS are assigned by every constructor.
        /// </summary>
        private class TestItem_Slice
        {
            public long mhSolid;
            public long mhLine;
            public long mhPlane;
            public long mCountNS;
            public Side mSide = Side.Both;

            public TestItem_Slice(int hSol, int hLine, Side side, int CountNS)
            {
                mCountNS = CountNS;
                mhSolid = hSol;
                mhLine = hLine;
                mSide = side;
            }

            /// <summary>
            /// This overload and the next take the same values with side and CountNS swapped, so
            /// the argument types choose between them, and both store identical fields.
            /// </summary>
            public TestItem_Slice(int hSol, int hLine, int hPlane, int CountNS, Side side)
            {
                mCountNS = CountNS;
                mhSolid = hSol;
                mhLine = hLine;
                mhPlane = hPlane;
                mSide = side;
            }

            public TestItem_Slice(int hSol, int hLine, int hPlane, Side side, int CountNS)
            {
                mCountNS = CountNS;
                mhSolid = hSol;
                mhLine = hLine;
                mhPlane = hPlane;
                mSide = side;
            }

            /// <summary>
            /// Leaves mhLine and mhPlane at 0.
            /// </summary>
            public TestItem_Slice(int hSol, Side side, int CountNS)
            {
                mCountNS = CountNS;
                mhSolid = hSol;
                mSide = side;
            }

            /// <summary>
            /// The classifications that CheckSlicedSurface compares; Both is also the default for
            /// mSide.
            /// </summary>
            public enum Side
            {
                Left = 0,
                Right = 1,
                Both = 2,
            }
        }

        /// <summary>
        /// Thicken case: surface handle, thickness and template solid, plus a template/object point
        /// pair that stays 0 with the three-argument constructor.
        /// </summary>
        private class TestItem_Thicken
        {
            public long mhSurface;
            public double mThickness;
            public long mhSolidTemplate;
            public long mhTemplatePt;
            public long mhObjectPt;

            public TestItem_Thicken(long hSurf, double thickness, long hSolidTemplate)
            {
                mhSurface = hSurf;
                mThickness = thickness;
                mhSolidTemplate = hSolidTemplate;
            }

            public TestItem_Thicken(long hSurf, double thickness, long hSolidTemplate, long hTemplatePt, long hObjectPt)
            {
                mhSurface = hSurf;
                mThickness = thickness;
                mhSolidTemplate = hSolidTemplate;
                mhTemplatePt = hTemplatePt;
                mhObjectPt = hObjectPt;
            }
        }

        /// <summary>
        /// The constructor sets only hSolid, so idsCurves stays 0 unless it is assigned directly.
        /// </summary>
        private class TestItem_Xedges
        {
            public long idsCurves;
            public long hSolid;

            public TestItem_Xedges(long hSolidTemplate)
            {
                hSolid = hSolidTemplate;
            }
        }

        /// <summary>
        /// Press-pull case. The constructor takes hSolid0 first and the template second, storing
        /// them in mhSolid0 and mhSolid respectively.
        /// </summary>
        private class TestItem_PressPulll
        {
            public double mDepth;
            public long mhSolid;
            public int m_nFaces;
            public long mhSolid0;

            public TestItem_PressPulll(long hSolid0, long hSolidTemplate, double depth, int numFaces)
            {
                mhSolid0 = hSolid0;
                mDepth = depth;
                mhSolid = hSolidTemplate;
                m_nFaces = numFaces;
            }
        }

        /// <summary>
        /// Offset case that pairs a face marker value with a corner style and with solid, point and
        /// contour handles.
        /// </summary>
        private class TestItem_Offset
        {
            public long mFace_GSM;
            public CornersType mnCornersType;
            public long mhSolid;
            public long mhPoint;
            public long mhOfsContour0;

            public TestItem_Offset(long facet, CornersType cornersType, long hSolid, long hPoint, long hOfsContour0)
            {
                mFace_GSM = facet;
                mnCornersType = cornersType;
                mhSolid = hSolid;
                mhPoint = hPoint;
                mhOfsContour0 = hOfsContour0;
            }

            public enum CornersType
            {
                Sharp = 0,
                Round = 1,
            }
        }

        /// <summary>
        /// Chamfer case. mhTemplFaceMarkers starts as an empty array but is replaced by whatever
        /// array the constructor receives.
        /// </summary>
        private class TestItem_chamferEdge
        {
            public EdgeType mnEdgeType;
            public long mEdge_GSM;
            public long mhSolid;
            public long mhDepth;
            public long mhTemplateSolid;
            public long[] mhTemplFaceMarkers = new long[0];

            public TestItem_chamferEdge(long facet, long hSolid, long hdepth, EdgeType edgeType, long[] templFaceMarkers, long hTemplateSolid)
            {
                mEdge_GSM = facet;
                mhSolid = hSolid;
                mhDepth = hdepth;
                mnEdgeType = edgeType;
                mhTemplFaceMarkers = templFaceMarkers;
                mhTemplateSolid = hTemplateSolid;
            }

            public enum EdgeType
            {
                Edge = 0,
                Plane = 1,
            }
        }

        /// <summary>
        /// Handles for union-type cases: up to four inputs, a template and an optional point pair.
        /// Field order differs from constructor order, and only the five-argument overload sets
        /// mhEnt_4, which is the overload test_a3dm_union_reg_spec uses.
        /// </summary>
        private class TestItem_USI
        {
            public long mhEnt_1;
            public long mhEnt_2;
            public long mhEnt_3;
            public long mhSolTemp;
            public long mhEnt_4;
            public long mhPt1;
            public long mhPt2;

            /// <summary>
            /// The fifth argument is the template, not a fifth input.
            /// </summary>
            public TestItem_USI(int hEnt1, int hEnt2, int hEnt3, int hEnt4, int hEntTemplate)
            {
                mhEnt_1 = hEnt1;
                mhEnt_2 = hEnt2;
                mhEnt_3 = hEnt3;
                mhEnt_4 = hEnt4;
                mhSolTemp = hEntTemplate;
            }

            public TestItem_USI(int hEnt1, int hEnt2, int hEnt3, int hEntTemplate)
            {
                mhEnt_1 = hEnt1;
                mhEnt_2 = hEnt2;
                mhEnt_3 = hEnt3;
                mhSolTemp = hEntTemplate;
            }

            public TestItem_USI(int hEnt1, int hEnt2, int hEnt3, int hEntTemplate, int hPtTempl, int hPtObject)
            {
                mhEnt_1 = hEnt1;
                mhEnt_2 = hEnt2;
                mhEnt_3 = hEnt3;
                mhSolTemp = hEntTemplate;
                mhPt1 = hPtTempl;
                mhPt2 = hPtObject;
            }
        }

        private enum SolidsBoundType
        {
            FromSystem = 0,
            FromEdges = 1,
            Auto = 2,
        }
    }
}
