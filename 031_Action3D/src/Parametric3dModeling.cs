/*
 * Runs scripted 3D-extrude commands against objects found by fixed handles in the open drawing,
 * and checks the extrude feature that results. Each test reads a point's position and splices it
 * into a command string of object picks and Win32 dialog messages. It records which solids or
 * visible children exist, runs the command through McContext.TestExecuteCommand, then finds the
 * newly added object by comparing against that record. Each method returns true only if the
 * feature's properties match the values typed into the dialog and Common.GetTestResult also
 * reports true; the combined value is passed to Common.SetTestResult.
 */
namespace Action3D
{
    using Pelvira;
    using Pelvira.DatabaseServices.StandardObjects;
    using Pelvira.AplicationServices;
    using Pelvira.Runtime;
    using Pelvira.DatabaseServices;
    using Pelvira.Symbols;
    using System;
    using Pelvira.Mc3D;
    using System.Collections.Generic;
    using System.Linq;

    class Parametric3dModeling
    {
        [CommandMethod("test_3dExtrude_1", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_3dExtrude_1()
        {
            bool result = false;

            try
            {
                // The handle must resolve to a DbPoint; a different object or a failed lookup
                // throws, and the empty catch leaves result false.
                DbPoint dbPoint = McObjectId.FromHandle(0x4BB).GetObjectOfType<DbPoint>();

                string commandString = "obj=0x4b8,pt=%s wm=DLG/0x4F17,WM_SETTEXT,0,\"9\"  wm=DLG/0x4F16,WM_SETTEXT,0,\"50\"  wm=DLG/0x4F0B,BM_CLICK  wm=DLG,WM_COMMAND,IDOK";

                // The command string carries a %s placeholder so the pick point can come from the
                // drawing at run time instead of being fixed in the string.
                commandString = commandString.Replace("%s", Acad3dModeling.FormatPoint(dbPoint.Position));

                // The list of existing solid ids is taken before the command runs, so
                // GetAdded3dSolidsIds can pick out only the solids the extrude creates.
                List<McObjectId> beforeIds = Acad3dModeling.Get3dSolidsIds();

                McContext.TestExecuteCommand("3dextrude", commandString);

                List<McObjectId> afterIds = Acad3dModeling.GetAdded3dSolidsIds(beforeIds);

                // Exactly one new solid is required; zero or several counts as failure, not as a
                // partial match.
                if (afterIds.Count == 1)
                {
                    ExtrudeFeature extrudeFeature = afterIds[0].GetObjectOfType<ExtrudeFeature>();

                    // Angle is stored in radians; for example π/20 gives π/20 × 180 / π = 9
                    // degrees, matching the "9" typed into the dialog.
                    double angle = extrudeFeature.Angle * 180.0 / Math.PI;

                    // Distance is compared exactly with 50.0, but the converted angle uses the
                    // Acad3dModeling.dTol tolerance because the radian-to-degree round trip may
                    // not give exactly 9.0.
                    if (extrudeFeature.Direction == FeatureExtentDirection.Symmetric && extrudeFeature.Distance == 50.0 && Util.FEQ(angle, 9.0, Acad3dModeling.dTol))
                    {
                        result = true;
                    }
                }
            }
            catch
            { }

            // A false from either this test or Common.GetTestResult makes the whole method return
            // false.
            result &= Common.GetTestResult();

            Common.SetTestResult(result);

            return result;
        }

        [CommandMethod("test_3dExtrude_2", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_3dExtrude_2()
        {
            bool result = false;

            try
            {
                DbPoint dbPoint = McObjectId.FromHandle(0x4D8).GetObjectOfType<DbPoint>();

                string commandString = "wm=DLG/0x4F17,WM_SETTEXT,0,\"0\"  wm=DLG/0x4F0B,BM_CLICK  obj=0x4CD,pt=%z wm=DLG/0x4F09,BM_CLICK  wm=DLG/0x4F15,CB_SETCURSEL,1  wm=DLG,WM_COMMAND,IDOK";

                commandString = commandString.Replace("%z", Acad3dModeling.FormatPoint(dbPoint.Position));

                Mc3dSolid beforeSolid = McObjectId.FromHandle(0x4C1).GetObjectOfType<Mc3dSolid>();

                // Here the extrude is expected to become a child of an existing solid, so visible
                // children are counted before and after instead of listing all solids.
                List<McObjectId> ids = beforeSolid.DbEntity.GetChildrenIdsEx(ChildrenSysFilterType.Visible);

                McContext.TestExecuteCommand("3dextrude", commandString);

                List<McObjectId> idsNew = beforeSolid.DbEntity.GetChildrenIdsEx(ChildrenSysFilterType.Visible);

                if (idsNew.Count == ids.Count + 1)
                {
                    // The new feature is taken as the last visible child, so this relies on the
                    // new child being appended at the end of the list.
                    ExtrudeFeature extrudeFeature = idsNew.LastOrDefault().GetObjectOfType<ExtrudeFeature>();

                    double angle = extrudeFeature.Angle * 180.0 / Math.PI;

                    // An angle of zero converts exactly to 0.0, so no tolerance is needed here.
                    if (extrudeFeature.Direction == FeatureExtentDirection.Symmetric &&
                        extrudeFeature.Extent == ExtrudeParamExtType.TillNextSurface &&
                        extrudeFeature.PartOperation == PartFeatureOperation.Cut &&
                        angle == 0.0)
                    {
                        result = true;
                    }
                }
            }
            catch
            { }

            result &= Common.GetTestResult();

            Common.SetTestResult(result);

            return result;
        }

        [CommandMethod("test_3dExtrude_3", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_3dExtrude_3()
        {
            bool result = false;

            try
            {
                DbPoint firstPoint = McObjectId.FromHandle(0x529).GetObjectOfType<DbPoint>();
                DbPoint secondPoint = McObjectId.FromHandle(0x52A).GetObjectOfType<DbPoint>();

                McObjectId firstSolidId = McObjectId.FromHandle(0x510);
                McObjectId secondSolidId = McObjectId.FromHandle(0x4C1);

                // The point coordinates and the target solid handle are joined directly into the
                // string, since this command needs two pick points and a solid pick.
                string commandString = "wm=DLG/0x4F17,WM_SETTEXT,0,\"0\"  wm=DLG/0x4F16,WM_SETTEXT,0,\"50\"  obj=0x524,pt=" + Acad3dModeling.FormatPoint(firstPoint.Position) +
                    " wm=DLG/0x4F0C,BM_CLICK  wm=DLG/0x4F1F,BM_CLICK  obj=" + firstSolidId.Handle.ToString() +
                    " wm=DLG/0x4F10,BM_CLICK  obj=0x524,pt=" + Acad3dModeling.FormatPoint(secondPoint.Position) +
                    " wm=DLG,WM_COMMAND,IDOK";

                Mc3dSolid beforeSolid = firstSolidId.GetObjectOfType<Mc3dSolid>();

                List<McObjectId> ids = beforeSolid.DbEntity.GetChildrenIdsEx(ChildrenSysFilterType.Visible);

                McContext.TestExecuteCommand("3dextrude", commandString);

                List<McObjectId> idsNew = beforeSolid.DbEntity.GetChildrenIdsEx(ChildrenSysFilterType.Visible);

                if (idsNew.Count == ids.Count + 1)
                {
                    ExtrudeFeature extrudeFeature = idsNew.LastOrDefault().GetObjectOfType<ExtrudeFeature>();

                    // Passing true to GetContours and requiring two contours checks that both
                    // picked points contributed a loop to the profile.
                    List<LocationLoops> contours = extrudeFeature.Profile.GetContours(true);

                    double angle = extrudeFeature.Angle * 180.0 / Math.PI;

                    if (extrudeFeature.Direction == FeatureExtentDirection.Positive &&
                        extrudeFeature.Extent == ExtrudeParamExtType.Dist &&
                        extrudeFeature.PartOperation == PartFeatureOperation.Join &&
                        angle == 0.0 &&
                        extrudeFeature.Distance == 50.0 &&
                        extrudeFeature.TargetSolidID == firstSolidId &&
                        contours.Count == 2)
                    {
                        Mc3dSolid secondSolid = secondSolidId.GetObjectOfType<Mc3dSolid>();

                        List<McObjectId> secondIds = secondSolid.DbEntity.GetChildrenIdsEx(ChildrenSysFilterType.Visible);

                        // This second command edits the same feature and picks the other solid,
                        // testing that the feature's target can be changed after creation.
                        commandString = "obj=" + extrudeFeature.ID.Handle.ToString() +
                            " wm=DLG/0x4F1F,BM_CLICK  obj=" + secondSolidId.Handle.ToString() +
                            " wm=DLG,WM_COMMAND,IDOK";

                        McContext.TestExecuteCommand("CALLEDIT", commandString);

                        var secondIdsNew = secondSolid.DbEntity.GetChildrenIdsEx(ChildrenSysFilterType.Visible);

                        // The second solid must gain one visible child, and TargetSolidID on the
                        // same feature object must now read as the second solid.
                        if (secondIdsNew.Count == secondIds.Count + 1 && extrudeFeature.TargetSolidID == secondSolidId)
                        {
                            result = true;
                        }
                    }
                }
            }
            catch
            { }

            result &= Common.GetTestResult();

            Common.SetTestResult(result);

            return result;
        }
    }
}
