/*
 * Test commands that run the host's subtract, intersect and union commands on solids and regions
 * in the active drawing and check each outcome. Each test builds an objset parameter string from
 * entity handles and runs the command through McContext.TestExecuteCommand. Solid cases are judged
 * by CheckUSI. Region cases read the surviving region back through a Teigha transaction and
 * compare it with a reference region using ChechRegionsAreTheSame. Grid-based region tests use
 * GetRegionHandlesByCellIndices to find operands and expected results by their position in 5x5
 * grids framed by polylines. Each step's entities go to SetColor with that step's verdict, any
 * failed step fails the whole run, and the combined result goes to Common.SetTestResult and is
 * returned.
 */
using System;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices.StandardObjects;
using Teigha.DatabaseServices;
using Region = Teigha.DatabaseServices.Region;
using System.Collections.Generic;
using System.Drawing;

namespace Action3D
{
    partial class Acad3dModeling
    {
        /// <summary>
        /// Runs "subtract" once per table entry and judges each entry with CheckUSI; every entry is
        /// attempted even after earlier entries fail.
        /// </summary>
        [CommandMethod("test_subtract_solid", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_subtract_solid()
        {
            // Each entry carries drawing handles for one case, read below through mhEnt_1,
            // mhEnt_2, mhEnt_3, mhSolTemp, mhPt1 and mhPt2; some entries pass six constructor
            // values instead of four.
            TestItem_USI[] pTestItems = new TestItem_USI[]
            {
                new TestItem_USI(1750, 1756, 0, 0),
                new TestItem_USI(1744, 1740, 0, 8282),
                new TestItem_USI(1730, 1734, 0, 10686),
                new TestItem_USI(1995, 2098, 0, 10698),
                new TestItem_USI(4468, 4472, 0, 0),
                new TestItem_USI(4480, 4476, 0, 8945),
                new TestItem_USI(4484, 4488, 0, 8953),
                new TestItem_USI(4540, 4715, 0, 8440),
                new TestItem_USI(5585, 5581, 0, 0),
                new TestItem_USI(5593, 5589, 0, 8496),
                new TestItem_USI(5601, 5597, 0, 8504, 11191, 11192),
                new TestItem_USI(7375, 7459, 0, 8752),

                new TestItem_USI(5887, 5891, 0, 0),
                new TestItem_USI(5883, 5879, 0, 8580),
                new TestItem_USI(5875, 5871, 0, 8572, 10721, 10724),
                new TestItem_USI(6934, 7045, 0, 8732, 10727, 10729),
                new TestItem_USI(6044, 6048, 0, 0, 10731, 10734),
                new TestItem_USI(6056, 6052, 0, 11187, 10737, 10740),
                new TestItem_USI(6064, 6060, 0, 9621, 10746, 10844),
                new TestItem_USI(6131, 6589, 0, 9823)
            };


            // Starts true and is only ever cleared, so a single failing entry makes the whole test
            // fail.
            bool bRet = true;

            for (int i = 0; i < pTestItems.Length; i++)
            {
                // Reset per entry, so one entry's failure never colors another entry's entities.
                bool bStepResult = true;
                McObjectId moid1 = McObjectId.Null;
                McObjectId moid2 = McObjectId.Null;
                McObjectId moidNew = McObjectId.Null;
                try
                {
                    TestItem_USI item = pTestItems[i];

                    // With mhEnt_1 = 1750 and mhEnt_2 = 1756 this yields " objset=1750
                    // objset=1756": two separate objset parameters, one selection per handle,
                    // whereas intersect receives a single comma-joined set.
                    string cmdParams = " objset=" + item.mhEnt_1.ToString() + " objset=" + item.mhEnt_2.ToString();

                    McContext.TestExecuteCommand("subtract", cmdParams);

                    // Ids are resolved only after the command has run; if the command throws, all
                    // three stay McObjectId.Null when they reach SetColor.
                    moid1 = McObjectId.FromHandle(item.mhEnt_1, McDocumentsManager.GetActiveDoc().ID);
                    moid2 = McObjectId.FromHandle(item.mhEnt_2, McDocumentsManager.GetActiveDoc().ID);
                    // mhEnt_3 is resolved unconditionally, including when it is zero, although it
                    // is never part of the subtract command string.
                    moidNew = McObjectId.FromHandle(item.mhEnt_3, McDocumentsManager.GetActiveDoc().ID);

                    // The entry's verdict comes entirely from CheckUSI, which receives every value
                    // the item holds.
                    bStepResult = CheckUSI(item.mhEnt_1, item.mhEnt_2, item.mhEnt_3, item.mhSolTemp, item.mhPt1, item.mhPt2);
                }
                catch (Exception)
                {
                    // An exception fails only this entry; the loop moves on to the next one.
                    bStepResult = false;
                }
                finally
                { 
                    // Runs on both success and failure, so each entry's entities are passed to
                    // SetColor with that entry's own verdict.
                    SetColor(bStepResult, moid1);
                    SetColor(bStepResult, moid2);
                    SetColor(bStepResult, moidNew);
                }

                if (!bStepResult)
                {
                    bRet = false;
                }
            }

            // Reports the combined verdict before returning the same value to the caller.
            Common.SetTestResult(bRet);
            return bRet;
        }

        /// <summary>
        /// Same loop as the subtract test, but drives "intersect" with all operands in one
        /// selection set.
        /// </summary>
        [CommandMethod("test_intersect_solid", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_intersect_solid()
        {
            TestItem_USI[] pTestItems = new TestItem_USI[]
            {
                new TestItem_USI(11129, 11135, 0, 8780),
                new TestItem_USI(1812, 1816, 0, 0),
                new TestItem_USI(1802, 1806, 0, 8306),
                new TestItem_USI(2310, 2303, 0, 8352),
                new TestItem_USI(4492, 4496, 0, 8408),
                new TestItem_USI(4500, 4504, 0, 0),
                new TestItem_USI(4508, 4512, 0, 8424),
                new TestItem_USI(5162, 5068, 0, 8982),
                new TestItem_USI(5609, 5605, 0, 8512),
                new TestItem_USI(5613, 5617, 0, 0),
                new TestItem_USI(5621, 5625, 0, 8528),
                new TestItem_USI(7768, 7772, 0, 8820),

                new TestItem_USI(5915, 5911, 0, 8604),
                new TestItem_USI(5903, 5907, 0, 0),
                new TestItem_USI(5895, 5899, 0, 8596, 10722, 10725),
                new TestItem_USI(7192, 7196, 0, 8810),
                new TestItem_USI(6098, 6094, 0, 11037, 11041, 10735),
                new TestItem_USI(6106, 6102, 0, 0, 10738, 10741),
                new TestItem_USI(6114, 6110, 0, 11085, 11089, 10890),
                new TestItem_USI(6784, 6788, 0, 10480, 10893, 10993),
            };

            bool bRet = true;

            for (int i = 0; i < pTestItems.Length; i++)
            {
                bool bStepResult = true;
                McObjectId moid1 = McObjectId.Null;
                McObjectId moid2 = McObjectId.Null;
                McObjectId moid3 = McObjectId.Null;
                try
                {
                    TestItem_USI item = pTestItems[i];

                    // With mhEnt_1 = 1812, mhEnt_2 = 1816 and mhEnt_3 = 0 this gives "
                    // objset=1812,1816"; a nonzero mhEnt_3 extends it to three comma-joined
                    // handles in the same set.
                    string cmdParams = " objset=" + item.mhEnt_1.ToString() + "," + item.mhEnt_2.ToString();
                    if (item.mhEnt_3 != 0)
                    {
                        cmdParams += "," + item.mhEnt_3.ToString();
                    }

                    McContext.TestExecuteCommand("intersect", cmdParams);

                    // Resolved after the command runs, so if the command throws these ids are
                    // still Null when they are colored.
                    moid1 = McObjectId.FromHandle(item.mhEnt_1, McDocumentsManager.GetActiveDoc().ID);
                    moid2 = McObjectId.FromHandle(item.mhEnt_2, McDocumentsManager.GetActiveDoc().ID);
                    // mhEnt_3 is resolved even when it was left out of the command because it was
                    // zero.
                    moid3 = McObjectId.FromHandle(item.mhEnt_3, McDocumentsManager.GetActiveDoc().ID);

                    // As in the subtract test, CheckUSI alone decides whether this entry passes.
                    bStepResult = CheckUSI(item.mhEnt_1, item.mhEnt_2, item.mhEnt_3, item.mhSolTemp, item.mhPt1, item.mhPt2);

                }
                catch (Exception)
                {
                    bStepResult = false;
                }
                finally
                { 
                    SetColor(bStepResult, moid1);
                    SetColor(bStepResult, moid2);
                    SetColor(bStepResult, moid3);
                }

                if (!bStepResult)
                {
                    bRet = false;
                }
            }


            Common.SetTestResult(bRet);
            return bRet;
        }

        /// <summary>
        /// Aggregates the three solid boolean tests. Each is a separate if statement rather than a
        /// short-circuit chain, so a failure in one never skips the others.
        /// </summary>
        [CommandMethod("test_USI", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_USI()
        {
            bool bRet = true;
            
            if (!test_a3dm_union_solid())
            {
                bRet = false;
            }
            
            if (!test_a3dm_subtract_solid())
            {
                bRet = false;
            }

            if (!test_a3dm_intersect_solid())
            {
                bRet = false;
            }
            
            // Each sub-test has already reported its own result; this reports the combined one.
            Common.SetTestResult(bRet);
            return bRet;
        }

        #region regions

        /// <summary>
        /// Finds the entities inside one cell of a 5x5 grid framed by the polyline with handle
        /// hBndRect. The incoming length of rgnIds (1 or 2) is both the number of entities the cell
        /// must hold and the output: the slots are overwritten in place. The method returns false
        /// on a bad size, bad indices, a frame that is not a DbPolyline, a wrong entity count, or a
        /// two-entity cell where neither entity has the marker color.
        /// </summary>
        private bool GetRegionHandlesByCellIndices(int iRow, int iCol, long hBndRect, List<McObjectId> rgnIds)
        {
            int i;
            // Any other list length is rejected before anything is touched.
            int nCountEnt = rgnIds.Count;
            if (nCountEnt != 1 && nCountEnt != 2)
            {
                return false;
            }
            // Slots are cleared first, so every false return after this point leaves Null ids
            // behind.
            for (i = 0; i < nCountEnt; i++)
            {
                rgnIds[i] = McObjectId.Null;
            }

            // Rows and columns are valid only from 0 to 4, matching the five divisions used below.
            if (iRow < 0 || iRow > 4 || iCol < 0 || iCol > 4)
            {
                return false;
            }

            McObjectId moidBndRect = McObjectId.FromHandle(hBndRect, McDocumentsManager.GetActiveDoc().ID);
            DbPolyline? outBnd = moidBndRect.GetObjectOfType<DbPolyline>();
            if (outBnd == null)
            {
                return false;
            }
            // The grid is laid over the frame's bounding box, not over its vertices.
            BoundBlock outBb = outBnd.DbEntity.BoundingBox;
            // With a box based at (0,0) that is 100 by 100, iCol = 1 gives an x range from 20 to
            // 40.
            double dx0 = outBb.BasePoint.X + (outBb.SizeByX / 5.0 * iCol);
            double dx1 = outBb.BasePoint.X + (outBb.SizeByX / 5.0 * (iCol + 1));
            // Rows count from the top: iRow = 0 uses 4 - 0 = 4, giving y from 80 to 100 in the
            // same 100-unit box, and iRow = 4 gives y from 0 to 20.
            double dy0 = outBb.BasePoint.Y + (outBb.SizeByY / 5.0 * (4 - iRow));
            double dy1 = outBb.BasePoint.Y + (outBb.SizeByY / 5.0 * (4 - iRow + 1));
            BoundBlock cellBnd = new BoundBlock(new Point3d(dx0, dy0, 0), new Point3d(dx1, dy1, 0));

            // Swell receives minus a fifth of the cell height, so a 20-unit cell gets -4. Only the
            // height sets this amount, even for a non-square cell.
            cellBnd.Swell(-cellBnd.SizeByY * 0.2);
            ObjectFilter filter = new ObjectFilter() { Bound = cellBnd, };
            // The query is limited to the active sheet's id.
            filter.AddDocId(McDocumentsManager.GetActiveSheet().ID);

            List<McObjectId> ids = filter.GetObjects();

            // The frame itself is dropped so it is never counted. The remaining count must then
            // match exactly, so a stray or missing entity in the cell fails the lookup.
            ids.Remove(moidBndRect);
            if (ids.Count != nCountEnt)
            {
                return false;
            }

            if (nCountEnt == 1)
            {
                rgnIds[0] = ids[0];
            }
            else if (nCountEnt == 2)
            {
                //find two objects lying next to each other, the first one with color BYBLOCK
                McDbEntity? first = ids[0].GetObjectOfType<McDbEntity>();
                // Both entities must open as McDbEntity to have their colors compared.
                McDbEntity? second = ids[1].GetObjectOfType<McDbEntity>();
                if (first == null || second == null)
                {
                    return false;
                }
                // Alpha is forced to 0 on both sides, including the marker color below, so the
                // comparison depends on the RGB components only.
                Color col1 = Color.FromArgb(0, first.Color);
                Color col2 = Color.FromArgb(0, second.Color);
                Color colByBlock = Color.FromArgb(0, 0, 0, 255);
                // The entity matching the marker always lands in slot 0 and the other in slot 1,
                // whatever order the filter returned them in; if neither matches, the lookup
                // fails.
                if (col1 == colByBlock)
                {
                    rgnIds[0] = ids[0];
                    rgnIds[1] = ids[1];
                }
                else if (col2 == colByBlock)
                {
                    rgnIds[0] = ids[1];
                    rgnIds[1] = ids[0];
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts the two regions as equal if the square roots of their areas agree within dtol,
        /// or else if their quarter-perimeters agree, or else if both extent width and height
        /// agree. Either null region is rejected.
        /// </summary>
        private bool ChechRegionsAreTheSame(Region rgn1, Region rgn2, double dtol)
        {
            if (rgn1 == null || rgn2 == null)
            {
                return false;
            }
            // The square root turns an area into a length so it can share the length tolerance.
            // For example, areas 100 and 104 give 10 and about 10.198; the difference of 0.198
            // passes with a tolerance of 0.25.
            double dA1 = Math.Sqrt(rgn1.Area);
            double dA2 = Math.Sqrt(rgn2.Area);
            if (Math.Abs(dA1 - dA2) <= dtol)
            {
                return true;
            }
            // Perimeter divided by four is the side of a square with that perimeter. Perimeters 40
            // and 41 give 10 and 10.25, a difference of 0.25.
            double dP1 = rgn1.Perimeter / 4;
            double dP2 = rgn2.Perimeter / 4;
            if (Math.Abs(dP1 - dP2) <= dtol)
            {
                return true;
            }
            // This is the last test: width and height are taken from GeometricExtents, and both
            // must be within dtol.
            double dW1 = rgn1.GeometricExtents.MaxPoint.X - rgn1.GeometricExtents.MinPoint.X;
            double dH1 = rgn1.GeometricExtents.MaxPoint.Y - rgn1.GeometricExtents.MinPoint.Y;
            double dW2 = rgn2.GeometricExtents.MaxPoint.X - rgn2.GeometricExtents.MinPoint.X;
            double dH2 = rgn2.GeometricExtents.MaxPoint.Y - rgn2.GeometricExtents.MinPoint.Y;
            double dErrW = Math.Abs(dW1 - dW2);
            double dErrH = Math.Abs(dH1 - dH2);
            if (dErrW > dtol || dErrH > dtol)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks "union" on each of the 25 cells. The two operands come from the grid framed by
        /// 2154, and the single expected region from the same cell of the grid framed by 2247.
        /// </summary>
        [CommandMethod("test_regions_union", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_regions_union()
        {
            // Reused for every cell; GetRegionHandlesByCellIndices clears it to Null before each
            // lookup.
            List<McObjectId> idsRgn1 = new List<McObjectId>() { McObjectId.Null };
            
            Database db = HostApplicationServices.WorkingDatabase;
            // ObjectId.GetObject calls in the loop need an active transaction. This one spans
            // every cell and is committed in the finally block below.
            Transaction tr = db.TransactionManager.StartTransaction();
            
            bool bRet = true;
            try
            {
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        bool bStepResult = true;

                        // Rebuilt for each cell with two Null slots, which tells the lookup to
                        // expect two operands.
                        List<McObjectId> idsRgn2 = new List<McObjectId>() { McObjectId.Null, McObjectId.Null };
                        
                        try
                        {
                            if (!GetRegionHandlesByCellIndices(i, j, 2247, idsRgn1))
                            {
                                bStepResult = false;
                            }
                            if (!GetRegionHandlesByCellIndices(i, j, 2154, idsRgn2))
                            {
                                bStepResult = false;
                            }

                            // Both operands go into one comma-joined selection set.
                            string cmdParams = " objset=" + idsRgn2[0].ToString() + "," + idsRgn2[1].ToString();
                            McContext.TestExecuteCommand("union", cmdParams);

                            Region? rgn2 = null;
                            // The result is read from slot 0 if its handle resolves to a live
                            // Region. If the id is null or erased, or the object is not a Region,
                            // slot 1 is tried instead.
                            ObjectId oid = db.GetObjectId(false, new Handle(idsRgn2[0].Handle), 0);
                            if (!oid.IsNull && !oid.IsErased)
                            {
                                rgn2 = oid.GetObject(OpenMode.ForRead) as Region;
                            }
                            if (rgn2 == null)
                            {
                                oid = db.GetObjectId(false, new Handle(idsRgn2[1].Handle), 0);
                                rgn2 = oid.GetObject(OpenMode.ForRead) as Region;
                            }

                            // The reference region comes from the matching cell of the
                            // expected-result grid.
                            ObjectId oid1 = db.GetObjectId(false, new Handle(idsRgn1[0].Handle), 0);
                            Region? rgn1 = oid1.GetObject(OpenMode.ForRead) as Region;

                            // Argument order does not matter, because every measure compares
                            // absolute differences.
                            bStepResult = ChechRegionsAreTheSame(rgn2, rgn1, dRgnTol);
                        }
                        catch (Exception)
                        {
                            bStepResult = false;
                        }
                        finally
                        {
                            // Both operand ids found before the command are colored with this
                            // cell's verdict.
                            SetColor(bStepResult, idsRgn2[0]);
                            SetColor(bStepResult, idsRgn2[1]);
                        }

                        if (!bStepResult)
                        {
                            bRet = false;
                        }
                    }
                }

            }
            catch (Exception)
            {
                // Catches exceptions that escape the per-cell handling; they fail the whole test,
                // while the commit below still runs.
                bRet = false;
            }
            finally
            {
                // Inside this method the transaction only opens objects ForRead; committing ends
                // it on every path.
                tr.Commit();
            }

            Common.SetTestResult(bRet);
            return bRet;
        }

        /// <summary>
        /// Same structure as the region union test, run with "intersect", operands from the grid
        /// framed by 2243 and expected regions from the grid framed by 2251.
        /// </summary>
        [CommandMethod("test_regions_intersect", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_regions_intersect()
        {
            List<McObjectId> idsRgn1 = new List<McObjectId>() { McObjectId.Null };

            Database db = HostApplicationServices.WorkingDatabase;
            Transaction tr = db.TransactionManager.StartTransaction();

            bool bRet = true;
            try
            {
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        bool bStepResult = true;

                        List<McObjectId> idsRgn2 = new List<McObjectId>() { McObjectId.Null, McObjectId.Null };

                        try
                        {
                            // Loads the single expected region for this cell.
                            if (!GetRegionHandlesByCellIndices(i, j, 2251, idsRgn1))
                            {
                                bStepResult = false;
                            }
                            if (!GetRegionHandlesByCellIndices(i, j, 2243, idsRgn2))
                            {
                                bStepResult = false;
                            }

                            // Both operands are passed in one comma-joined selection set, as for
                            // union.
                            string cmdParams = " objset=" + idsRgn2[0].ToString() + "," + idsRgn2[1].ToString();
                            McContext.TestExecuteCommand("intersect", cmdParams);

                            Region? rgn2 = null;
                            // The result comes from slot 0 when it is a live Region; otherwise it
                            // is read from slot 1.
                            ObjectId oid = db.GetObjectId(false, new Handle(idsRgn2[0].Handle), 0);
                            if (!oid.IsNull && !oid.IsErased)
                            {
                                rgn2 = oid.GetObject(OpenMode.ForRead) as Region;
                            }
                            if (rgn2 == null)
                            {
                                oid = db.GetObjectId(false, new Handle(idsRgn2[1].Handle), 0);
                                rgn2 = oid.GetObject(OpenMode.ForRead) as Region;
                            }

                            ObjectId oid1 = db.GetObjectId(false, new Handle(idsRgn1[0].Handle), 0);
                            Region? rgn1 = oid1.GetObject(OpenMode.ForRead) as Region;

                            // Compares the intersect result with the expected region using the
                            // shared tolerance dRgnTol.
                            bStepResult = ChechRegionsAreTheSame(rgn2, rgn1, dRgnTol);
                        }
                        catch (Exception)
                        {
                            bStepResult = false;
                        }
                        finally
                        {
                            SetColor(bStepResult, idsRgn2[0]);
                            SetColor(bStepResult, idsRgn2[1]);
                        }

                        if (!bStepResult)
                        {
                            bRet = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                // Committed on every path, including after an outer exception.
                tr.Commit();
            }

            Common.SetTestResult(bRet);
            return bRet;
        }

        /// <summary>
        /// Region subtract over the 25 cells, with operands from the grid framed by 2253 and
        /// expected regions from the grid framed by 2252.
        /// </summary>
        [CommandMethod("test_regions_subtract", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_regions_subtract()
        {
            List<McObjectId> idsRgn1 = new List<McObjectId>() { McObjectId.Null };

            Database db = HostApplicationServices.WorkingDatabase;
            Transaction tr = db.TransactionManager.StartTransaction();

            bool bRet = true;
            try
            {
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        bool bStepResult = true;

                        List<McObjectId> idsRgn2 = new List<McObjectId>() { McObjectId.Null, McObjectId.Null };

                        try
                        {
                            if (!GetRegionHandlesByCellIndices(i, j, 2252, idsRgn1))
                            {
                                bStepResult = false;
                            }
                            if (!GetRegionHandlesByCellIndices(i, j, 2253, idsRgn2))
                            {
                                bStepResult = false;
                            }

                            // Two separate objset parameters; the entity with the marker color,
                            // which the lookup placed in slot 0, goes into the first one.
                            string cmdParams = " objset=" + idsRgn2[0].ToString() + " objset=" + idsRgn2[1].ToString();
                            McContext.TestExecuteCommand("subtract", cmdParams);

                            // Slot 1 is tried only when slot 0's handle gives a null id.
                            ObjectId oid = db.GetObjectId(false, new Handle(idsRgn2[0].Handle), 0);
                            if (oid.IsNull)
                            {
                                oid = db.GetObjectId(false, new Handle(idsRgn2[1].Handle), 0);
                            }
                            // A non-Region result leaves rgn2 null, and ChechRegionsAreTheSame
                            // then returns false.
                            Region? rgn2 = oid.GetObject(OpenMode.ForRead) as Region;

                            ObjectId oid1 = db.GetObjectId(false, new Handle(idsRgn1[0].Handle), 0);
                            Region? rgn1 = oid1.GetObject(OpenMode.ForRead) as Region;

                            bStepResult = ChechRegionsAreTheSame(rgn2, rgn1, dRgnTol);
                        }
                        catch (Exception)
                        {
                            bStepResult = false;
                        }
                        finally
                        {
                            // Both operand ids are colored with this cell's verdict.
                            SetColor(bStepResult, idsRgn2[0]);
                            SetColor(bStepResult, idsRgn2[1]);
                        }

                        if (!bStepResult)
                        {
                            bRet = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                // The transaction ends on every path.
                tr.Commit();
            }

            Common.SetTestResult(bRet);
            return bRet;
        }

        /// <summary>
        /// Runs the three region tests in sequence. None is skipped when an earlier one fails, and
        /// the combined result is reported again at the end.
        /// </summary>
        [CommandMethod("test_regions_USI", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_regions_USI()
        {
            bool bRet = true;

            if (!test_a3dm_regions_union())
            {
                bRet = false;
            }

            if (!test_a3dm_regions_intersect())
            {
                bRet = false;
            }

            if (!test_a3dm_regions_subtract())
            {
                bRet = false;
            }

            Common.SetTestResult(bRet);
            return bRet;
        }

        /// <summary>
        /// Region intersect on a fixed table of handle sets. Each result is compared with the
        /// region at the item's mhSolTemp handle rather than one taken from a grid.
        /// </summary>
        [CommandMethod("test_intersect_reg_spec", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_intersect_reg_spec()
        {
            TestItem_USI[] pTestItems = new TestItem_USI[]
            {
                new TestItem_USI(3074, 3073, 0, 2581),
                new TestItem_USI(3078, 3077, 0, 3409),
                new TestItem_USI(3075, 3076, 0, 2718)

            };

            // This transaction covers the GetObject reads below and is committed in the finally
            // block.
            Database db = HostApplicationServices.WorkingDatabase;
            Transaction tr = db.TransactionManager.StartTransaction();

            bool bRet = true;
            try
            {
                for (int i=0; i<pTestItems.Length; i++)
                {
                    bool bStepResult = true;

                    McObjectId id1Res = McObjectId.Null;
                    McObjectId id2Res = McObjectId.Null;
                    McObjectId id3Res = McObjectId.Null;

                    try
                    {
                        TestItem_USI item = pTestItems[i];

                        // One comma-joined set, extended with mhEnt_3 only when it is nonzero.
                        string cmdParams = " objset=" + item.mhEnt_1.ToString() + "," + item.mhEnt_2.ToString();
                        if (item.mhEnt_3 != 0)
                        {
                            cmdParams += "," + item.mhEnt_3.ToString();
                        }
                        McContext.TestExecuteCommand("intersect", cmdParams);

                        // Resolved only after the command succeeds, so on an exception the Null
                        // ids are what reach SetColor.
                        id1Res = McObjectId.FromHandle(item.mhEnt_1, McDocumentsManager.GetActiveDoc().ID);
                        id2Res = McObjectId.FromHandle(item.mhEnt_2, McDocumentsManager.GetActiveDoc().ID);
                        id3Res = McObjectId.FromHandle(item.mhEnt_3, McDocumentsManager.GetActiveDoc().ID);

                        // The result is read from mhEnt_1 if that id is live; otherwise mhEnt_2 is
                        // used without any further check.
                        ObjectId oid = db.GetObjectId(false, new Handle(item.mhEnt_1), 0);
                        if (oid.IsNull || oid.IsErased)
                        {
                            oid = db.GetObjectId(false, new Handle(item.mhEnt_2), 0);
                        }
                        Region? rgn2 = oid.GetObject(OpenMode.ForRead) as Region;

                        // The expected region sits at the item's mhSolTemp handle.
                        ObjectId oid1 = db.GetObjectId(false, new Handle(item.mhSolTemp), 0);
                        Region? rgn1 = oid1.GetObject(OpenMode.ForRead) as Region;

                        // A failed cast on either side yields null, which ChechRegionsAreTheSame
                        // rejects.
                        bStepResult = ChechRegionsAreTheSame(rgn2, rgn1, dRgnTol);
                    }
                    catch (Exception)
                    {
                        bStepResult = false;
                    }
                    finally
                    {
                        SetColor(bStepResult, id1Res);
                        SetColor(bStepResult, id2Res);
                        SetColor(bStepResult, id3Res);
                    }

                    if (!bStepResult)
                    {
                        bRet = false;
                    }
                }
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                // Committed whether or not the loop threw.
                tr.Commit();
            }

            Common.SetTestResult(bRet);
            return bRet;
        }

        /// <summary>
        /// Region subtract on a fixed table. The verdict for each item compares the surviving
        /// operand with the region at mhSolTemp.
        /// </summary>
        [CommandMethod("test_subtract_reg_spec", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_subtract_reg_spec()
        {
            TestItem_USI[] pTestItems = new TestItem_USI[]
            {
                new TestItem_USI(2765, 2766, 0, 2814),
                new TestItem_USI(2958, 2959, 0, 3044),
                new TestItem_USI(2769, 2770, 0, 3468),
                new TestItem_USI(2967, 2966, 0, 2971),
                new TestItem_USI(2975, 2974, 0, 2977),
                new TestItem_USI(2969, 2968, 0, 2973)
            };

            Database db = HostApplicationServices.WorkingDatabase;
            Transaction tr = db.TransactionManager.StartTransaction();

            bool bRet = true;
            try
            {
                for (int i = 0; i < pTestItems.Length; i++)
                {
                    bool bStepResult = true;

                    McObjectId id1Res = McObjectId.Null;
                    McObjectId id2Res = McObjectId.Null;
                    McObjectId id3Res = McObjectId.Null;

                    try
                    {
                        TestItem_USI item = pTestItems[i];

                        // Two separate objset parameters, one per operand, as in the other
                        // subtract tests.
                        string cmdParams = " objset=" + item.mhEnt_1.ToString() + " objset=" + item.mhEnt_2.ToString();
                        McContext.TestExecuteCommand("subtract", cmdParams);

                        id1Res = McObjectId.FromHandle(item.mhEnt_1, McDocumentsManager.GetActiveDoc().ID);
                        id2Res = McObjectId.FromHandle(item.mhEnt_2, McDocumentsManager.GetActiveDoc().ID);
                        id3Res = McObjectId.FromHandle(item.mhEnt_3, McDocumentsManager.GetActiveDoc().ID);

                        // Falls back to mhEnt_2 when mhEnt_1 is null or erased after the
                        // subtraction.
                        ObjectId oid = db.GetObjectId(false, new Handle(item.mhEnt_1), 0);
                        if (oid.IsNull || oid.IsErased)
                        {
                            oid = db.GetObjectId(false, new Handle(item.mhEnt_2), 0);
                        }
                        Region? rgn2 = oid.GetObject(OpenMode.ForRead) as Region;

                        // Reference region for this item.
                        ObjectId oid1 = db.GetObjectId(false, new Handle(item.mhSolTemp), 0);
                        Region? rgn1 = oid1.GetObject(OpenMode.ForRead) as Region;

                        bStepResult = ChechRegionsAreTheSame(rgn2, rgn1, dRgnTol);
                    }
                    catch (Exception)
                    {
                        bStepResult = false;
                    }
                    finally
                    {
                        // The three ids are colored with the item's verdict, or left Null if
                        // resolution never ran.
                        SetColor(bStepResult, id1Res);
                        SetColor(bStepResult, id2Res);
                        SetColor(bStepResult, id3Res);
                    }

                    if (!bStepResult)
                    {
                        bRet = false;
                    }
                }
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                // Ends the transaction on every path.
                tr.Commit();
            }

            // Reports the aggregate result for the table and returns it.
            Common.SetTestResult(bRet);
            return bRet;
        }
        #endregion
    }
}
