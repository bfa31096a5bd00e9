/*
 * Runs scripted modeling commands in the active drawing and checks each result against a template
 * solid stored in the same drawing. Each primitive test takes a snapshot of the existing 3D solid
 * ids, passes a fixed token script to McContext.TestExecuteCommand, and collects the solids that
 * appeared afterwards. It then compares the first new solid with a template found by handle,
 * passes the outcome to SetColor, and reports it through Common.SetTestResult.
 * test_a3dm_3dPrimitives chains the primitive tests into one combined result. The union test runs
 * union over groups of solids and lets CheckUSI decide from which inputs survived whether the
 * outcome matches a template.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Mc3D = Pelvira.Mc3D;
using Pelvira.Runtime;
using Pelvira_DevelopTest;
using mctest;

namespace Action3D
{
    partial class Acad3dModeling
    {

        #region 3d primitives
        #region 3dPyramid

        /// <summary>
        /// Builds a pyramid from a fixed script and checks it against template 26064. Every
        /// failure, including exceptions, is returned as false rather than thrown, so callers can
        /// chain this test with others.
        /// </summary>
        [CommandMethod("test_3dPyramid", CommandFlags.Modal)]
        public bool test_a3dm_3dPyramid()
        {
            // Starts false so that any path that skips the assignment in the try block reports a
            // failure.
            bool res = false;
            try
            {
                // The snapshot must be taken before the command runs so that GetAdded3dSolidsIds
                // can isolate what the command created. Solids left behind by tests that ran
                // earlier are inside the snapshot and are therefore excluded.
                List<McObjectId> idsPreCmd = Get3dSolidsIds(); 

                // The script is a space-separated sequence of key=value tokens (cmdid, num, obj).
                // The command receives them in exactly this order, so reordering tokens or
                // changing a value changes the input it gets.
                string scmd = " cmdid=" + 2.ToString() + " num=" + (6).ToString() + 
                        " cmdid=1 obj=" + 26885.ToString() + " obj=" + 26886.ToString() +   
                        " cmdid=15 obj=" + 26887.ToString() + " obj=" + 26888.ToString();

                // Any exception raised while the command runs goes to the catch below instead of
                // reaching the caller.
                McContext.TestExecuteCommand("3dpyramid", scmd);

                List<McObjectId> idsPostCmd = GetAdded3dSolidsIds(idsPreCmd);
  
                // Only element 0 of the new solids is compared, using Tol. If the command added
                // nothing, the list indexer throws ArgumentOutOfRangeException and the catch turns
                // that into a failure. Any additional new solids are ignored.
                res =  Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(26064),
                                                    idsPostCmd[0], Tol);
                // Reached only when the comparison finished without an exception, so the new solid
                // is passed to SetColor only on the normal path.
                SetColor(res, idsPostCmd[0]);
            }
            catch
            {
                // Covers every exception in the try block, including the empty-list index above.
                res = false;
            }
            // Runs on both the success and the exception path, so each test reports exactly once.
            Common.SetTestResult(res);
            return res;
        }

        #endregion


        #region 3dpyramid_radius_upperBase
        /// <summary>
        /// Follows the same flow as test_3dPyramid. The script inserts a cmdid=16 num=35 pair
        /// before the cmdid=15 pair, and the expected result is template 31316.
        /// </summary>
        [CommandMethod("test_3dPyramid_radius_upperBase", CommandFlags.Modal)]
        public bool test_a3dm_3dPyramid_radius_upperBase()
        {
            bool res = false;
            try
            {
                List<McObjectId> idsPreCmd = Get3dSolidsIds();
                // Compared with test_3dPyramid, num is 4 instead of 6, and the extra cmdid=16
                // token sits between the cmdid=1 and cmdid=15 groups.
                string scmd = " cmdid=" + 2.ToString() + " num=" + (4).ToString() + 
                    " cmdid=1 obj=" + 31620.ToString() + " obj=" + 31621.ToString() +
                    " cmdid=16 num=" + 35.ToString() + " cmdid=15 obj=" + 31622.ToString() + " obj=" + 31623.ToString();

                McContext.TestExecuteCommand("3dpyramid", scmd);
                List<McObjectId> idsPostCmd = GetAdded3dSolidsIds(idsPreCmd);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(31316),
                                                    idsPostCmd[0], Tol);
                SetColor(res, idsPostCmd[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }
        #endregion
        
        #region 3dsphere_2pt
        /// <summary>
        /// Drives 3DSPHERE with cmdid=11 and two obj tokens, then compares the new solid with
        /// template 34106.
        /// </summary>
        [CommandMethod("test_3DSPHERE_2pt", CommandFlags.Modal)]
        public bool test_a3dm_3DSPHERE_2pt()
        {
            bool res = false;
            try
            {
                List<McObjectId> idsPreCmd = Get3dSolidsIds();
                string scmd = " cmdid=" + 11.ToString() + " obj=" + 32469.ToString() + " obj=" + 32470.ToString();

                McContext.TestExecuteCommand("3DSPHERE", scmd);
                List<McObjectId> idsPostCmd = GetAdded3dSolidsIds(idsPreCmd);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(34106), idsPostCmd[0], Tol);
                SetColor(res, idsPostCmd[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }

        #endregion

        #region 3dpyramid_cont_point
        /// <summary>
        /// This pyramid script ends with cmdid=14 followed by a single obj token, where the other
        /// pyramid scripts end with a cmdid=15 pair.
        /// </summary>
        [CommandMethod("test_3dPyramid_cont_point", CommandFlags.Modal)]
        public bool test_a3dm_3dPyramid_cont_point()
        {
            bool res = false;
            try
            {
                List<McObjectId> idsPreCmd = Get3dSolidsIds(); 

                // Token order here is cmdid=2 num=4, cmdid=1 with two objects, then cmdid=14 with
                // one object.
                string scmd = " cmdid=" + 2.ToString() + " num=" + (4).ToString() + 
                              " cmdid=1 obj=" + 38119.ToString() + " obj=" + 38120.ToString() +
                              " cmdid=14 obj=" + 38121.ToString();

                McContext.TestExecuteCommand("3dpyramid", scmd);
                List<McObjectId> idsPostCmd = GetAdded3dSolidsIds(idsPreCmd);
   
                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(38051),
                                                    idsPostCmd[0], Tol);
                SetColor(res, idsPostCmd[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }

        #endregion

        #region 3dwedge
        /// <summary>
        /// The wedge script starts directly with two obj tokens and has no leading cmdid; a
        /// cmdid=15 pair follows.
        /// </summary>
        [CommandMethod("test_3dWedge", CommandFlags.Modal)]
        public bool test_a3dm_3dWedge()
        {
            bool res = false;
            try
            {
                List<McObjectId> idsPreCmd = Get3dSolidsIds(); 

                string scmd =  " obj=" + 39426.ToString() + " obj=" + 39427.ToString() +
                               " cmdid=15 obj=" + 39428.ToString() + " obj=" + 39429.ToString();

                McContext.TestExecuteCommand("3dwedge", scmd);
                List<McObjectId> idsPostCmd = GetAdded3dSolidsIds(idsPreCmd);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(39225),
                                                    idsPostCmd[0], Tol);
                SetColor(res, idsPostCmd[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }
        #endregion

        #region 3dwedge_cube_and_centre
        /// <summary>
        /// Drives the wedge with two cmdid groups of one object each, cmdid=1 then cmdid=2, and
        /// expects template 40692.
        /// </summary>
        [CommandMethod("test_3dWedge_cube_and_centre", CommandFlags.Modal)]
        public bool test_a3dm_3dWedge_cube_and_centre()
        {
            bool res = false;
            try
            {
                List<McObjectId> idsPreCmd = Get3dSolidsIds();
                
                string scmd = " cmdid=" + 1.ToString() + " obj=" + 40813.ToString() +
                               " cmdid=2 obj=" + 40814.ToString();

                McContext.TestExecuteCommand("3dwedge", scmd);
                List<McObjectId> idsPostCmd = GetAdded3dSolidsIds(idsPreCmd);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(40692),
                                                    idsPostCmd[0], Tol);
                SetColor(res, idsPostCmd[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }
        #endregion

        #region 3dTORUS_2pt
        
        /// <summary>
        /// Drives 3DTORUS with cmdid=11, two objects and a trailing num=15, and expects template
        /// 50567.
        /// </summary>
        [CommandMethod("test_3DTORUS_2pt", CommandFlags.Modal)]
        public bool test_a3dm_3DTORUS_2pt()
        {
            bool res = false;
            try
            {
                // The variable names differ from the pyramid tests, but the snapshot-and-diff
                // pattern is the same.
                List<McObjectId> preIDs = Get3dSolidsIds();

                string scmd = " cmdid=" + 11.ToString() + " obj=" + 44100.ToString() + " obj=" + 44101.ToString() + " num=" + (15).ToString();

                McContext.TestExecuteCommand("3DTORUS", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);
               
                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(50567),
                                                     postIDs[0], Tol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }

        #endregion

        #region 3dTORUS_3pt
        /// <summary>
        /// Same as the two-object torus test, but under cmdid=10 with three obj tokens before
        /// num=15, and the expected result is template 44274.
        /// </summary>
        [CommandMethod("test_3DTORUS_3pt", CommandFlags.Modal)]
        public bool test_a3dm_3DTORUS_3pt()
        {
            bool res = false;
            try
            {
                List<McObjectId> preIDs = Get3dSolidsIds();

                string scmd = " cmdid=" + 10.ToString() + " obj=" + 44250.ToString() +
                               " obj=" + 44251.ToString() + " obj=" + 44252.ToString() + " num=" + (15).ToString();

                McContext.TestExecuteCommand("3DTORUS", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(44274),
                                                     postIDs[0], Tol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }
        #endregion

        #region 3dPOLYSOLID_closed_arc
        /// <summary>
        /// The polysolid script chains cmdid 20, 21, 26 and 27. The last cmdid=27 has no value
        /// tokens after it, so the script ends on that id.
        /// </summary>
        [CommandMethod("test_3DPOLYSOLID_closed_arc", CommandFlags.Modal)]
        public bool test_a3dm_3DPOLYSOLID_closed_arc()
        {
            bool res = false;
            try
            {
                List<McObjectId> preIDs = Get3dSolidsIds();

                // cmdid=20 takes num=25, cmdid=21 takes num=5 plus one object, and cmdid=26 takes
                // two objects.
                string scmd =  " cmdid=" + 20.ToString() + " num=" + (25).ToString() +
                               " cmdid=" + 21.ToString() + " num=" + 5.ToString() + " obj=" + 45887.ToString() +
                               " cmdid=" + 26.ToString() + " obj=" + 45888.ToString() + " obj=" + 45889.ToString() +
                               " cmdid=" + 27.ToString();

                McContext.TestExecuteCommand("3DPOLYSOLID", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(45684),
                                                     postIDs[0], Tol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }

        #endregion

        #region 3dPOLYSOLID_line
        /// <summary>
        /// Uses the same cmdid=20 and cmdid=21 values as the closed-arc test, but gives three obj
        /// tokens. Object 46344 appears twice: first in that group of three, and again after
        /// cmdid=26.
        /// </summary>
        [CommandMethod("test_3DPOLYSOLID_line", CommandFlags.Modal)]
        public bool test_a3dm_3DPOLYSOLID_line()
        {
            bool res = false;
            try
            {
                List<McObjectId> preIDs = Get3dSolidsIds();

                string scmd = " cmdid=" + 20.ToString() + " num=" + (25).ToString() +
                              " cmdid=" + 21.ToString() + " num=" + 5.ToString() +
                              " obj=" + 46344.ToString() + " obj=" + 46345.ToString() + " obj=" + 46346.ToString() +
                              " cmdid=" + 26.ToString() + " obj=" + 46344.ToString() + " opt=" ;

                McContext.TestExecuteCommand("3DPOLYSOLID", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(45912),
                                                     postIDs[0], Tol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }
        #endregion

        #region 3dCylinder_escribed
        /// <summary>
        /// Each of the first two obj tokens carries an explicit coordinate taken from a DbPoint in
        /// the drawing, attached with ",pt=". The last two obj tokens have no coordinate.
        /// </summary>
        [CommandMethod("test_3dCylinder_escribed", CommandFlags.Modal)]
        public bool test_a3dm_3dCylinder_escribed()
        {
            bool res = false;
            try
            {
                List<McObjectId> preIDs = Get3dSolidsIds();

                // Both points are resolved against the active document's ID. If either lookup
                // yields no DbPoint, reading Position throws and the test fails through the catch.
                DbPoint point1 = McObjectId.FromHandle(47421, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                DbPoint point2 = McObjectId.FromHandle(47422, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();

                // FormatPoint turns each position into text, and that text is glued to the
                // preceding obj token with a comma, not with a space.
                string scmd = " cmdid=" + 12.ToString() +
                               " obj=" + 47419.ToString() + ",pt=" + FormatPoint(point1.Position) +
                               " obj=" + 47420.ToString() + ",pt=" + FormatPoint(point2.Position) +
                               " obj=" + 50202.ToString() +
                               " obj=" + 50212.ToString();

                   
             
                McContext.TestExecuteCommand("3dcylinder", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(50171),
                                                     postIDs[0], Tol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }

        #endregion

        #region 3dsphere_3pt
        /// <summary>
        /// Three-point counterpart of test_3DSPHERE_2pt. It uses cmdid=10 with three objects and
        /// template 32371.
        /// </summary>
        [CommandMethod("test_3DSPHERE_3pt", CommandFlags.Modal)]
        public bool test_a3dm_3DSPHERE_3pt()
        {
            bool res = false;
            try
            {
                List<McObjectId> preIDs = Get3dSolidsIds();

                string scmd = " cmdid=" + 10.ToString() + " obj=" + 32324.ToString() +
                               " obj=" + 32325.ToString() + " obj=" + 32326.ToString();

                McContext.TestExecuteCommand("3DSPHERE", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(32371),
                                                     postIDs[0], Tol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }
        #endregion

        #region 3dcone_ellip
        /// <summary>
        /// Drives 3DCONE under cmdid=13 with three objects and num=50. The comparison then applies
        /// a displacement and the looser SimplifiedTol.
        /// </summary>
        [CommandMethod("test_3dCone_ellip", CommandFlags.Modal)]
        public bool test_a3dm_3dCone_ellip()
        {
            bool res = false;
            try
            {
                List<McObjectId> preIDs = Get3dSolidsIds();

                string scmd = " cmdid=" + 13.ToString() + " obj=" + 49389.ToString() +
                                " obj=" + 17058.ToString() + " obj=" + 17057.ToString() + " num=" + 50.ToString();

                McContext.TestExecuteCommand("3DCONE", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);
               
                // Point 49389 is the same number passed as the first obj token of the script.
                // Point 56453 is the other end of the displacement.
                Point3d startP = McObjectId.FromHandle(56453).GetObjectOfType<DbPoint>().Position;
                Point3d movedEntP = McObjectId.FromHandle(49389).GetObjectOfType<DbPoint>().Position;

                // The vector runs from movedEntP to startP. For example, startP (100,0,0) and
                // movedEntP (40,0,0) give a displacement of (60,0,0).
                Matrix3d mMove = Matrix3d.Displacement(startP - movedEntP);

                // This overload takes the displacement matrix between the template id and the new
                // solid, and uses SimplifiedTol instead of Tol.
                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(17079),
                                                     postIDs[0], mMove, SimplifiedTol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }
        #endregion

        #region 3dCylinder_ellip
        /// <summary>
        /// Cylinder version of the elliptic cone test. It uses the same cmdid=13 ... num=50 layout,
        /// displacement points 56452 and 49840, and template 49858.
        /// </summary>
        [CommandMethod("test_3dCylinder_ellip", CommandFlags.Modal)]
        public bool test_a3dm_3dCylinder_ellip()
        {
            bool res = false;
            try
            {
                List<McObjectId> preIDs = Get3dSolidsIds();

                string scmd = " cmdid=" + 13.ToString() + " obj=" + 49840.ToString() +
                              " obj=" + 15421.ToString() + " obj=" + 15422.ToString() + " num=" + 50.ToString();

                McContext.TestExecuteCommand("3DCYLINDER", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);
              
                // As in the cone test, the second point (49840) is the first obj in the script, so
                // the offset is measured from that object's position.
                Point3d startP = McObjectId.FromHandle(56452).GetObjectOfType<DbPoint>().Position;
                Point3d movedEntP = McObjectId.FromHandle(49840).GetObjectOfType<DbPoint>().Position;

                Matrix3d mMove = Matrix3d.Displacement(startP - movedEntP);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(49858),
                                                    postIDs[0], mMove, SimplifiedTol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }
        #endregion

        #region 3dcone_escribed
        /// <summary>
        /// Cone counterpart of test_3dCylinder_escribed. Two obj tokens carry coordinates from
        /// DbPoints 50039 and 50040, and the result must match template 50820 within Tol.
        /// </summary>
        [CommandMethod("test_3dCone_escribed", CommandFlags.Modal)]
        public bool test_a3dm_3dCone_escribed()
        {
            bool res = false;
            try
            {
                List<McObjectId> preIDs = Get3dSolidsIds();
  
                DbPoint point1 = McObjectId.FromHandle(50039, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                DbPoint point2 = McObjectId.FromHandle(50040, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();

                string scmd = " cmdid=" + 12.ToString() +
                               " obj=" + 50037.ToString() + ",pt=" + FormatPoint(point1.Position) +
                               " obj=" + 50038.ToString() + ",pt=" + FormatPoint(point2.Position) +
                               " obj=" + 50055.ToString() +
                               " obj=" + 50075.ToString();
                
                  
                McContext.TestExecuteCommand("3dcone", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);
 
                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(50820),
                                                    postIDs[0], Tol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }

        #endregion

        #region 3dtorus_escribed
        /// <summary>
        /// Torus counterpart of the escribed tests. The coordinates come from DbPoints 51369 and
        /// 51370, and the expected result is template 52392.
        /// </summary>
        [CommandMethod("test_3DTORUS_escribed", CommandFlags.Modal)]
        public bool test_a3dm_3DTORUS_escribed()
        {
            bool res = false;
            try
            {
                List<McObjectId> preIDs = Get3dSolidsIds();

                DbPoint point1 = McObjectId.FromHandle(51369, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                DbPoint point2 = McObjectId.FromHandle(51370, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();

                string scmd = " cmdid=" + 12.ToString() +
                               " obj=" + 51367.ToString() + ",pt=" + FormatPoint(point1.Position) +
                               " obj=" + 51368.ToString() + ",pt=" + FormatPoint(point2.Position) +
                               " obj=" + 51371.ToString() +
                               " obj=" + 52289.ToString();
                  

                McContext.TestExecuteCommand("3DTORUS", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);

                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(52392),
                                                     postIDs[0], Tol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }

        #endregion

        #region 3dsphere_escribed
        /// <summary>
        /// Sphere counterpart of the escribed tests. The script ends with a single extra obj
        /// followed by num=15 instead of two plain obj tokens.
        /// </summary>
        [CommandMethod("test_3DSPHERE_escribed", CommandFlags.Modal)]
        public bool test_a3dm_3DSPHERE_escribed()
        {
            bool res = false;
            try
            {
                List<McObjectId> preIDs = Get3dSolidsIds();

                DbPoint point1 = McObjectId.FromHandle(51162, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();
                DbPoint point2 = McObjectId.FromHandle(51163, McDocumentsManager.GetActiveDoc().ID).GetObjectOfType<DbPoint>();

                // The trailing " num=15" is written directly in the literal; the resulting text is
                // the same as building it with ToString.
                string scmd = " cmdid=" + 12.ToString() +
                               " obj=" + 51160.ToString() + ",pt=" + FormatPoint(point1.Position) +
                               " obj=" + 51161.ToString() + ",pt=" + FormatPoint(point2.Position) +
                               " obj=" + 51164.ToString() + " num=15";
                   

                McContext.TestExecuteCommand("3DSPHERE", scmd);
                List<McObjectId> postIDs = GetAdded3dSolidsIds(preIDs);
 
                res = Mc3D.Service.Compare3dEntities(McObjectId.FromHandle(51437),
                                                     postIDs[0], Tol);
                SetColor(res, postIDs[0]);
            }
            catch
            {
                res = false;
            }
            Common.SetTestResult(res);
            return res;
        }

        #endregion


        /// <summary>
        /// Runs the primitive tests one after another in the same drawing and returns true only if
        /// all of them passed. Each test also reports its own result before this method reports the
        /// combined one.
        /// </summary>
        [CommandMethod("test_3dprimitives", CommandFlags.Modal)]
        public bool test_a3dm_3dPrimitives()
        {
            // Starts true and can only turn false, so one failure anywhere makes the combined
            // result false.
            bool allPassed = true;

            // The test call is the left operand of &, so it always runs, even after an earlier
            // failure. Each test's own snapshot keeps solids created by earlier tests out of its
            // comparison.
            allPassed = test_a3dm_3dBox() & allPassed;
            allPassed = test_a3dm_3dbox_center() & allPassed;
            allPassed = test_a3dm_3DTORUS_2pt() & allPassed;
            allPassed = test_a3dm_3DTORUS_3pt() & allPassed;
            allPassed = test_a3dm_3DPOLYSOLID_closed_arc() & allPassed;
            allPassed = test_a3dm_3DPOLYSOLID_line() & allPassed;
            allPassed = test_a3dm_3dCylinder_escribed() & allPassed;
            allPassed = test_a3dm_3dCone_escribed() & allPassed;
            allPassed = test_a3dm_3DSPHERE_escribed() & allPassed;
            allPassed = test_a3dm_3DTORUS_escribed() & allPassed;

            
            // The tests run in this fixed order. Since all of them add solids to one drawing,
            // reordering changes which solids are in each test's snapshot.
            allPassed = test_a3dm_3dcylinder_2pt() & allPassed;
            allPassed = test_a3dm_3dcylinder_3pt() & allPassed;
            allPassed = test_a3dm_3dcone_2pt() & allPassed;
            allPassed = test_a3dm_3dcone_3pt() & allPassed;
            allPassed = test_a3dm_3DSPHERE_2pt() & allPassed;
            allPassed = test_a3dm_3DSPHERE_3pt() & allPassed;
 
            allPassed = test_a3dm_3dPyramid() & allPassed;
            allPassed = test_a3dm_3dPyramid_radius_upperBase() & allPassed;
            allPassed = test_a3dm_3dPyramid_cont_point() & allPassed;
            allPassed = test_a3dm_3dWedge() & allPassed;
            allPassed = test_a3dm_3dWedge_cube_and_centre() & allPassed;
            allPassed = test_a3dm_3dCylinder_ellip() & allPassed;
            allPassed = test_a3dm_3dCone_ellip() & allPassed;

            // The combined result is reported after all the individual reports.
            Common.SetTestResult(allPassed);
            return allPassed;
        }
        #endregion

        #region Boolean test
        #region util

        /// <summary>
        /// Decides whether a boolean operation over up to three solids gave the expected outcome.
        /// If every non-null input still resolves to a solid, nothing was consumed, and that passes
        /// only when hSolTempl is 0. Otherwise exactly one input must remain, and it must match the
        /// template within SimplifiedTol. When both point handles are nonzero, a displacement
        /// between them is applied as well.
        /// </summary>
        private bool CheckUSI(long hSol1, long hSol2, long hSol3, long hSolTempl, long hPtTempl = 0, long hPtObj = 0)
        {
            McObjectId oId1 = McObjectId.FromHandle(hSol1);
            McObjectId oId2 = McObjectId.FromHandle(hSol2);
            McObjectId oId3 = McObjectId.FromHandle(hSol3);

            // A null result from GetObjectOfType is treated as an input that no longer exists as a
            // solid. The condition below depends on that.
            Mc3dSolid ent1 = oId1.GetObjectOfType<Mc3dSolid>();
            Mc3dSolid ent2 = oId2.GetObjectOfType<Mc3dSolid>();
            Mc3dSolid ent3 = oId3.GetObjectOfType<Mc3dSolid>();

            // True when each id is either null or still resolves to a solid, which means no input
            // was removed by the operation.
            if (((!oId1.IsNull && ent1 != null) || oId1.IsNull) &&
                ((!oId2.IsNull && ent2 != null) || oId2.IsNull) &&
                ((!oId3.IsNull && ent3 != null) || oId3.IsNull) )
            {
                // No input was consumed but a result template was expected, so the operation is
                // counted as failed.
                if (hSolTempl != 0)
                    return false;
            }
            else
            {
                // ii counts the inputs that still resolve to solids. realId keeps the last one
                // found, in the order 1, 2, 3.
                int ii = 0;
                McObjectId realId = McObjectId.Null; 
                if(ent1 != null)
                {
                    realId = oId1;
                    ii++;
                }
                if (ent2 != null)
                {
                    realId = oId2;
                    ii++;
                }
                if (ent3 != null)
                {
                    realId = oId3;
                    ii++;
                }

                // Every input disappeared and no template was expected, which is accepted as a
                // pass.
                if (ii==0 && hSolTempl == 0)
                    return true;

                // Some input survived, but with no template there is nothing to compare it with.
                if (hSolTempl == 0)
                    return false;

                McObjectId solidTemplateId = McObjectId.FromHandle(hSolTempl);
                // More than one surviving solid means the inputs were not merged into one, so the
                // check fails before any comparison.
                if (ii > 1)
                    return false;

                bool bComp = false;
                // Both point handles are needed for the displaced comparison. If either is 0, the
                // plain overload below is used.
                if (hPtTempl != 0 && hPtObj != 0)
                {
                    Point3d startP = McObjectId.FromHandle(hPtTempl).GetObjectOfType<DbPoint>().Position;
                    Point3d movedEntP = McObjectId.FromHandle(hPtObj).GetObjectOfType<DbPoint>().Position;

                    // The displacement runs from the object point to the template point; for
                    // example (5,5,0) and (2,1,0) give (3,4,0).
                    Matrix3d mMove = Matrix3d.Displacement(startP - movedEntP);

                    bComp = Mc3D.Service.Compare3dEntities(solidTemplateId, realId,
                                                        mMove, SimplifiedTol);
                }
                else
                {
                    // Uses the same SimplifiedTol as the displaced branch, only without a
                    // transform.
                    bComp = Mc3D.Service.Compare3dEntities(solidTemplateId, realId, 
                                                        SimplifiedTol);
                }
                    
                return bComp;
            }
            // Reached only from the branch where no input was consumed and hSolTempl is 0.
            return true;
        }
        #endregion

        /// <summary>
        /// Runs union on each group in the table, checks each outcome with CheckUSI, and returns
        /// true only if every group passed. A failing group does not stop the loop.
        /// </summary>
        [CommandMethod("test_union_solid", CommandFlags.Modal)]
        public bool test_a3dm_union_solid()
        {
            // Each item supplies the input solid handles, a template handle and optional point
            // handles, which are read back through the mhEnt_1..3, mhSolTemp, mhPt1 and mhPt2
            // fields.
            TestItem_USI[] mItemsComb1 =
            {
               new TestItem_USI(1646, 1688, 0, 9918),
               new TestItem_USI(1470,  1604, 0, 9906),
               new TestItem_USI(1293, 1416, 0, 9896),
               new TestItem_USI(8106, 1850, 7967, 10077),

               new TestItem_USI(4330, 4098, 0, 9933),
               new TestItem_USI(4334, 4338, 0, 9941, 10714, 10715),
               new TestItem_USI(4342, 4463, 0, 9949, 11148, 11149),
               new TestItem_USI(4517, 4535, 4521, 9961, 10716, 10717),

               new TestItem_USI(5353, 5447, 0, 9969),
               new TestItem_USI(5451, 5567, 0, 9977),
               new TestItem_USI(5572, 5576, 0, 9985),
               new TestItem_USI(5629, 5766, 5770, 9997, 10719, 10718),

               new TestItem_USI(5863, 5867, 0, 10021),
               new TestItem_USI(5855, 5859, 0, 10013, 11142, 11143),
               new TestItem_USI(5776, 5850, 0, 10005, 10720, 10723),
               new TestItem_USI(5920, 5924, 5928, 10033, 10726, 10728),

               new TestItem_USI(5974, 6016, 0, 10041, 10730, 10733),

               new TestItem_USI(6032, 6028, 0, 10049, 10736, 10739),
               new TestItem_USI(6040, 6036, 0, 10057, 10745, 10793),
               new TestItem_USI(6118, 6122, 6126, 10069, 10892, 10947)
            };

 

            // res can only turn false, so a single failing item fails the whole run.
            bool res = true;
            for (int i = 0; i < mItemsComb1.Length; i++)
            {
                // The per-item result and ids are reset on every iteration, so the coloring after
                // the try block never uses a previous item's values.
                bool sRes = true;
                var ted = McObjectId.Null;
                var ted2 = McObjectId.Null;
                var ted3 = McObjectId.Null;
                try
                {
                    TestItem_USI currItem = mItemsComb1[i];

                    // Builds a comma-separated objset list. For example, fields 4517, 4535 and
                    // 4521 give " objset=4517,4535,4521"; with a zero mhEnt_3 the list stops after
                    // the second handle.
                    string scmd = " objset=" + currItem.mhEnt_1.ToString() + "," + currItem.mhEnt_2.ToString();
                    if (currItem.mhEnt_3 != 0)
                    {
                        scmd += "," + currItem.mhEnt_3.ToString();
                    }

                    // Any exception from union or from CheckUSI is caught per item, so the
                    // remaining items still run.
                    McContext.TestExecuteCommand("union", scmd);

                    // The ids are resolved after the command and against the active document's ID.
                    // They are used only for SetColor; CheckUSI resolves its own ids.
                    ted = McObjectId.FromHandle(currItem.mhEnt_1, McDocumentsManager.GetActiveDoc().ID);
                    ted2 = McObjectId.FromHandle(currItem.mhEnt_2, McDocumentsManager.GetActiveDoc().ID);
                    ted3 = McObjectId.FromHandle(currItem.mhEnt_3, McDocumentsManager.GetActiveDoc().ID);

                    // The handles are passed to CheckUSI as raw numbers, and CheckUSI reads the
                    // surviving solids itself.
                    sRes = CheckUSI(currItem.mhEnt_1, currItem.mhEnt_2, currItem.mhEnt_3,
                                    currItem.mhSolTemp, currItem.mhPt1, currItem.mhPt2);
                }
                catch
                {
                    sRes = false;
                }
                // Coloring runs whether or not an exception occurred. If the exception came before
                // the ids were resolved, they are still McObjectId.Null.
                SetColor(sRes, ted);
                SetColor(sRes, ted2);
                SetColor(sRes, ted3);

                // Only failures are recorded; a passing item never resets res to true.
                if (sRes == false)
                    res = false;
            }
            // One report for the whole table, after all items have run.
            Common.SetTestResult(res);
            return res;
        }
        #endregion
    }
}
