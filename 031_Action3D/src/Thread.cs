/*
 * Checks thread features on 3D solids in the active document against point objects, then colours
 * each checked solid green on success or red on failure. CheckTreads compares the length of every
 * thread axis with the distance between two marker points. CheckTreadsInArray compares thread
 * translations in a part with the position of one point. Each command builds a fixed list of
 * handle groups, runs one of the checks per group, combines the results with AND and reports them
 * through Common.SetTestResult. Both checks end with SetColor, so a solid's colour shows the
 * outcome of its latest check.
 */
using System;
using System.Linq;

using Pelvira;
using Pelvira.Runtime;

using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.AplicationServices;
using Pelvira.Symbols;


using Pelvira.DatabaseServices.StandardObjects;
using Util = Pelvira.Bim.Util;
using System.Reflection.Emit;
using Pelvira.Mc3D;

using MCad = Pelvira;
using MDb = Pelvira.DatabaseServices;
using System.Drawing;

namespace Action3D
{
    class Thread
    {
        /// <summary>
        /// Loads the entity behind the id and hands it to the object overload, which does the
        /// colouring.
        /// </summary>
        public void SetColor(bool bOk, McObjectId id)
        {
            this.SetColor(bOk, id.GetObjectOfType<McDbEntity>());
        }
        public void SetColor(bool bOk, McObject obj)
        {
            // Two object kinds are accepted. It first tries a direct cast to McDbEntity, then a
            // cast to McEntity and takes its DbEntity. Exceptions from either cast are swallowed,
            // so a failed cast simply moves on to the next option. If neither cast works, the
            // method returns and leaves the object unchanged.
            McDbEntity entity = null;
            try
            {
                entity = obj.Cast<McDbEntity>();
            }
            catch { }
            if (entity == null)
            {
                McEntity mce = null;
                try
                {
                    mce = obj.Cast<McEntity>();
                }
                catch { }
                if (mce == null)
                    return;
                entity = mce.DbEntity;
            }
            // A pass gives opaque pure green (RGB 0,255,0) and a failure gives red.
            entity.Color = bOk ? Color.FromArgb(0, 255, 0) : Color.Red;
            // Update is called after the colour is set, so the new colour is applied to the stored
            // entity.
            entity.Update();
        }
        /// <summary>
        /// Compares the length of every thread axis in the solid with the distance between two
        /// marker points, measured along one coordinate. Axis "Z" uses index 2. Any other string
        /// falls back to index 0 (X). Lengths are compared as absolute values, so direction does
        /// not matter. Example: thread from z=10 to z=25 and markers at 25 and 10 both give 15 and
        /// pass. Any mismatch stops all checking and fails the solid.
        /// </summary>
        public bool CheckTreads(long hSolid, long hStartPoint, long hEndPoint, string axis)
        {
            // res stays false until at least one thread axis matches. A solid whose thread data
            // holds no axes therefore ends as false and is coloured red.
            bool res = false;
            var idSolid = McObjectId.FromHandle(hSolid);
            var solid = idSolid.GetObjectOfType<Mc3dSolid>();
            // A missing solid or missing thread data returns false without recolouring anything.
            if (solid == null)
                return false;
            // The result is walked as key/value pairs. Each value is a collection of thread axes
            // whose StartPoint and EndPoint are indexed by coordinate.
            var part = solid._test_GetPartThreadsAxesGraphics();
            if (part == null)
                return false;

            foreach (var pairValue in part)
            {
                foreach (var threadOneWay in pairValue.Value)
                {
                    int ind = 0;
                    if (axis == "Z")
                        ind = 2;
                    var actual0 = threadOneWay.StartPoint[ind];
                    var actual1 = threadOneWay.EndPoint[ind];

                    // Both marker points are looked up again for every axis. Their positions do
                    // not change inside the loop, so the expected length is the same each time.
                    var threadstart = McObjectId.FromHandle(hStartPoint).GetObjectOfType<DbPoint>().Position[ind];
                    var threadend = McObjectId.FromHandle(hEndPoint).GetObjectOfType<DbPoint>().Position[ind];

                    var actual = Math.Abs(actual0 - actual1);
                    var expectation = Math.Abs(threadend - threadstart);

                    // The lengths are compared using the 3D tolerance Service.dTol3d instead of
                    // exact equality.
                    if (Util.FEQ(actual, expectation, Pelvira.Mc3D.Service.dTol3d))
                        res = true;
                    else
                    {
                        // The solid is coloured red before the early return, so remaining axes are
                        // never examined.
                        this.SetColor(false, idSolid);
                        return false;
                    }
                }
            }

            this.SetColor(res, idSolid);
            return res;
        }
        /// <summary>
        /// Uses only the first thread group returned by GetThreadsInPart and a single reference
        /// point. For axis "Z" or "X" it walks neighbouring threads. A pair with equal translation
        /// on that coordinate sets a flag that is never cleared. The result becomes true when a
        /// thread's coordinate exactly equals the point's while the flag is set. Example: Z
        /// translations 5, 5, 10 and point Z 5. At i=0 the flag is set and 5 equals 5, so the
        /// result is true. Any other axis string leaves false.
        /// </summary>
        public bool CheckTreadsInArray(long hSolid, long hEndPoint, string axis)
        {
            bool res = false;
            // The same flag is used for whichever axis is checked, X included.
            bool zCheck = false;
            var idSolid = McObjectId.FromHandle(hSolid);

            var solid = idSolid.GetObjectOfType<Mc3dSolid>();
            double actual0 = 0.0;
            // Any thread groups after the first are not checked.
            var threads = solid.GetThreadsInPart(true, true, true).Values.First();
            // The point's position is copied into a Point3d through its coordinate array, so X and
            // Z can be read by name.
            Point3d VectorMinLength = new Point3d(McObjectId.FromHandle(hEndPoint).GetObjectOfType<DbPoint>().Position.ToArray());
            if (axis == "Z")
            {
                // The loop stops at the next-to-last thread because each step also reads threads[i
                // + 1]. The last thread's own coordinate is never compared with the point.
                for (int i = 0; i < threads.Length - 1; i++)
                {
                    actual0 = threads[i].Translation.Z;
                    if (threads[i].Translation.Z == threads[i + 1].Translation.Z)
                    {
                        zCheck = true;
                    }

                    // Exact equality is used here, with no tolerance.
                    if (VectorMinLength.Z == actual0)
                    {
                        if (zCheck)
                        {
                            res = true;
                        }
                    }
                }
            }
            else if (axis == "X")
            {
                for (int i = 0; i < threads.Length - 1; i++)
                {
                    actual0 = threads[i].Translation.X;
                    if (threads[i].Translation.X == threads[i + 1].Translation.X)
                    {
                        zCheck = true;
                    }

                    if (VectorMinLength.X == actual0)
                    {
                        if (zCheck)
                        {
                            res = true;
                        }
                    }
                }
            }
            // With fewer than two threads the loop does not run, so the solid is coloured red and
            // false is returned.
            this.SetColor(res, idSolid);
            return res;
        }
        [CommandMethod("test_Thread_3Dhole", CommandFlags.Modal
           | CommandFlags.NoHistory
           | CommandFlags.NoUndoMarker
           | CommandFlags.NoPerspective
           | CommandFlags.NoMultiple
           | CommandFlags.NoTileMode)]

        public bool test_a3dm_Thread_3Dhole()
        {
            bool res = true;
            bool threadsOk;
            // Fixed handles of one solid and its two marker points in the active document; the
            // check runs along Z.
            long hSol = 1393;
            long hP1 = 1655;
            long hP2 = 1654;
            threadsOk = CheckTreads(hSol, hP1, hP2, "Z");
            res &= threadsOk;

            Common.SetTestResult(res);
            return res;
        }
        [CommandMethod("test_Thread_Independent", CommandFlags.Modal
            | CommandFlags.NoHistory
            | CommandFlags.NoUndoMarker
            | CommandFlags.NoPerspective
            | CommandFlags.NoMultiple
            | CommandFlags.NoTileMode)]
        public bool test_a3dm_Thread_Independent()
        {
            TestItem_Thread[] testItems = null;
            // Each item pairs a solid with start and end marker points. Results are combined with
            // &=, so every item is checked even after a failure.
            testItems = new TestItem_Thread[]{
                    new TestItem_Thread(1670,  1904, 1903 , "Z"),
                    new TestItem_Thread(1885,  1935, 1936 , "Z"),

                };
            bool res = true;
            bool threadsOk = false;
            foreach (var item in testItems)
            {
                threadsOk = CheckTreads(item.mhEnt, item.mhPoint_start, item.mhPoint_end, item.s_axis);
                res &= threadsOk;
            }

            Common.SetTestResult(res);
            return res;
        }

        [CommandMethod("test_Thread_CommonObj", CommandFlags.Modal
           | CommandFlags.NoHistory
           | CommandFlags.NoUndoMarker
           | CommandFlags.NoPerspective
           | CommandFlags.NoMultiple
           | CommandFlags.NoTileMode)]
        public bool test_a3dm_Thread_CommonObj()
        {
            try
            {
                // Testing mode is pushed and the active view regenerated before checking. The
                // finally block pops the mode on every exit, including exceptions thrown by the
                // checks.
                McContext.PushTestingMode(true);
                MDb.McDocumentsManager.ActiveSheet.ActiveView.Regenerate(true);
 
                TestItem_Thread[] testItems = null;
                // All three solids are measured against the same pair of marker points along X.
                testItems = new TestItem_Thread[]{
                        new TestItem_Thread(1945,  1953, 1951 , "X"),
                        new TestItem_Thread(3552,  1953, 1951 , "X"),
                        new TestItem_Thread(3558,  1953, 1951 , "X"),
                    };
                bool res = true;
                bool threadsOk = false;
                foreach (var item in testItems)
                {
                    threadsOk = CheckTreads(item.mhEnt, item.mhPoint_start, item.mhPoint_end, item.s_axis);
                    res &= threadsOk;
                }

                Common.SetTestResult(res);
                return res;
            }
            finally
            {
                McContext.PopTestingMode();
            }
        }


        [CommandMethod("test_Thread_InArray", CommandFlags.Modal
             | CommandFlags.NoHistory
             | CommandFlags.NoUndoMarker
             | CommandFlags.NoPerspective
             | CommandFlags.NoMultiple
             | CommandFlags.NoTileMode)]
        public bool test_a3dm_Thread_InArray()
        {

            TestItem_Thread[] testItems = null;
            testItems = new TestItem_Thread[]{
                    new TestItem_Thread(2218,  2591, 2592 , "Z"),
                    new TestItem_Thread(2733,  2748, 2749 , "Z"),
                };
            bool res = true;
            bool threadsOk = false;
            foreach (var item in testItems)
            {
                // Only the item's start handle is passed, and it serves as the reference point.
                // The end handle is not used by this test.
                threadsOk = CheckTreadsInArray(item.mhEnt, item.mhPoint_start, item.s_axis);
                res &= threadsOk;
            }

            Common.SetTestResult(res);
            return res;
        }

        [CommandMethod("test_Thread_ArrayOfArrays", CommandFlags.Modal
             | CommandFlags.NoHistory
             | CommandFlags.NoUndoMarker
             | CommandFlags.NoPerspective
             | CommandFlags.NoMultiple
             | CommandFlags.NoTileMode)]
        public bool test_a3dm_Thread_ArrayOfArrays()
        {

            TestItem_Thread[] testItems = null;
            // Solids come in pairs, and each pair shares one reference point handle.
            testItems = new TestItem_Thread[]{
                    new TestItem_Thread(3326,  3341, 3339 , "Z"),
                    new TestItem_Thread(3342,  3341, 3339 , "Z"),
                    new TestItem_Thread(3158,  3173, 3174 , "Z"),
                    new TestItem_Thread(3256,  3173, 3174 , "Z"),
                };
            bool res = true;
            bool threadsOk = false;
            foreach (var item in testItems)
            {
                threadsOk = CheckTreadsInArray(item.mhEnt, item.mhPoint_start, item.s_axis);
                res &= threadsOk;
            }

            Common.SetTestResult(res);
            return res;
        }

        /// <summary>
        /// Holds the data for one check: a solid handle, two point handles and an axis name. The
        /// constructor takes int handles and widens them to the long fields.
        /// </summary>
        private class TestItem_Thread
        {
            public long mhEnt;
            public long mhPoint_start;
            public long mhPoint_end;
            public string s_axis;

            public TestItem_Thread(int hSol, int hPoint_start, int hPoint_end, string axis)
            {
                mhEnt = hSol;
                mhPoint_start = hPoint_start;
                mhPoint_end = hPoint_end;
                s_axis = axis;
            }
        }
    }
}
