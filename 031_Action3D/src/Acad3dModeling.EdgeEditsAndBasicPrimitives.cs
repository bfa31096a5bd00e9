/*
 * Runs 3D modeling commands through McContext.TestExecuteCommand and checks each result against a
 * template entity already in the drawing. Each test builds an option string from handles and
 * numbers, snapshots the solid or geometry ids before the command, and then diffs against that
 * snapshot to find what the command added. The result is compared with the template by
 * Service.Compare3dEntities or by the edge and face helpers here, colored with SetColor and
 * reported once through Common.SetTestResult. In the multi-item tests any exception fails only the
 * current item, and the remaining items still run. The edge and face helpers compare shapes after
 * moving one onto the other, matching bounding box centers or using a given displacement, so a
 * result placed elsewhere can still pass.
 */
using System;
using System.Collections.Generic;
using Pelvira.Runtime;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;


namespace Action3D
{
    internal partial class Acad3dModeling
    {
		/// <summary>
		/// Runs thicken on each item and compares the first solid it adds with the item's template
		/// solid.
		/// </summary>
		[CommandMethod("test_thicken", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_thicken()
        {
            // Each item supplies the surface handle, the thickness and the template solid handle
            // read below; the marker point handles mhTemplatePt and mhObjectPt are used only when
            // both are non-zero.
            TestItem_Thicken[] items = new TestItem_Thicken[]
            {
                new TestItem_Thicken(0x573L, 10, 0x7A0L),
                new TestItem_Thicken(0x4B3L, 10, 0x6D4L),
                new TestItem_Thicken(0x824L, 10, 0x850L)
            };

            // res starts true and is only ever set to false, so one failed item fails the whole
            // run while later items still execute.
            bool res = true;

            for (int i = 0; i < items.Length; i++)
            {
                bool bOK = true;
                try
                {
                    TestItem_Thicken item = items[i];
                    // Snapshot taken before the command; GetAdded3dSolidsIds compares against it
                    // to find the solid thicken created.
                    List<McObjectId> Ids_All3dSolids_before = Get3dSolidsIds();
                    // For thickness 10 this gives "objset=<handle> num=10"; the invariant culture
                    // keeps a fractional thickness such as 2.5 written as "2.5" whatever the
                    // system locale.
                    string opt = "objset=" + item.mhSurface.ToString() +
                                " num=" + item.mThickness.ToString("G", System.Globalization.CultureInfo.InvariantCulture);
                    McContext.TestExecuteCommand("thicken", opt);

                    // Only the first added solid is checked; if none was added, indexing [0]
                    // throws and the catch marks the item failed.
                    List<McObjectId> Ids_Added3dSolids = GetAdded3dSolidsIds(Ids_All3dSolids_before);
                    McObjectId testSolidId = McObjectId.FromHandle(item.mhSolidTemplate);
                    // A handle of 0 means no marker point; with both points set, the displacement
                    // p1 - p2 (from the object point to the template point) is passed to the
                    // comparison so a solid built at a different place can still match.
                    if (item.mhTemplatePt != 0 && item.mhObjectPt != 0)
                    {
                        Point3d p1 = McObjectId.FromHandle(item.mhTemplatePt).GetObjectOfType<DbPoint>().Position;
                        Point3d p2 = McObjectId.FromHandle(item.mhObjectPt).GetObjectOfType<DbPoint>().Position;
                        Matrix3d m = Matrix3d.Displacement(p1 - p2);
                        bOK = Service.Compare3dEntities(testSolidId, Ids_Added3dSolids[0], m, SimplifiedTol);
                    }
                    else
                    {
                        bOK = Service.Compare3dEntities(testSolidId, Ids_Added3dSolids[0], SimplifiedTol);
                    }
                    SetColor(bOK, Ids_Added3dSolids[0]);
                }
                catch
                {
                    // Any exception, such as a missing object, a failing command or an empty
                    // result list, counts as a failure instead of stopping the remaining items.
                    bOK = false;
                }

                if (bOK == false)
                {
                    res = false;
                }
            }

            // The overall result is reported once, after every item has run.
            Common.SetTestResult(res);
            return res;
        }

        /// <summary>
        /// Returns true only if every curve in idsCurves matches, within Service.Tol3d, the
        /// geometry of some edge of the solid at hSolid. Matching is not one-to-one, so two
        /// identical curves can both match the same edge. Null or empty input returns false, and so
        /// does a solid with no body or no edge list. Unmatched curves go into idsErrCurves when it
        /// is given.
        /// </summary>
        private bool CompareEdgeGeoms(List<McObjectId> idsCurves, long hSolid, List<McObjectId> idsErrCurves)
        {
            // Cleared first so the list holds only the failures from this call.
            if (idsErrCurves != null)
            {
                idsErrCurves.Clear();
            }
            if ((idsCurves == null) || (idsCurves.Count == 0))
            {
                return false;
            }

            // The handle is resolved in the active document.
            McObjectId idSolid = McObjectId.FromHandle(hSolid, McDocumentsManager.GetActiveDoc().ID);
            Mc3dSolid sldSol = idSolid.GetObjectOfType<Mc3dSolid>();
            SolidBody sb = sldSol.GetSolidBody();
            
            if (sb == null)
            {
                return false;
            }

            long[] ges = sb.GetEdges();
            if (ges == null)
            {
                return false;
            }

            bool ok = true;
            for (int i = 0; i < idsCurves.Count; i++)
            {
                McDbEntity en = idsCurves[i].GetObjectOfType<McDbEntity>();
                // An object that is not DbGeometry, or whose geometry is not a curve, makes the
                // result false but is not added to idsErrCurves.
                DbGeometry dbg = idsCurves[i].GetObjectOfType<DbGeometry>();
                Curve3d curr = null;
                if (dbg != null)
                {
                    curr = dbg.Geometry.AsCurve();
                }

                if (curr == null)
                {
                    ok = false;
                    continue;
                }

                bool bFound = false;
                // Linear scan: the cost is curves × edges, and each edge's subentity geometry is
                // fetched again for every curve.
                for (int j = 0; j < ges.Length; j++)
                {
                    // Edges whose geometry cannot be read or is not a curve are skipped, not
                    // treated as failures.
                    EntityGeometry ege = sb.GetSubentGeometry(ges[j]);
                    if (ege == null)
                    {
                        continue;
                    }

                    Curve3d cur = ege.AsCurve();
                    if (cur == null)
                    {
                        continue;
                    }    

                    if (curr.IsEqualGeometry(cur, Service.Tol3d, true))
                    {
                        bFound = true;
                        break;
                    }
                }
                // One unmatched curve is enough to fail; the outer loop continues so that every
                // unmatched curve is recorded.
                if (!bFound)
                {
                    ok = false;
                    if (idsErrCurves != null)
                    {
                        idsErrCurves.Add(idsCurves[i]);
                    }
                }
            }

            return ok;
        }

		/// <summary>
		/// Runs xedges on each solid and requires every geometry object it creates to coincide with
		/// an edge of that solid.
		/// </summary>
		[CommandMethod("test_xedges", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_xedges()
        {
            TestItem_Xedges[] items = new TestItem_Xedges[]
            {
                new TestItem_Xedges(0x6D4L),
                new TestItem_Xedges(0x6DAL),
                new TestItem_Xedges(0x6D7L)
            };

            bool res = true;

            for (int i = 0; i < items.Length; i++)
            {
                bool bOK = true;
                TestItem_Xedges item = items[i];
                // Receives the unmatched curves from CompareEdgeGeoms; on success it is replaced
                // by all new curves, so the loop below colors either only the failures or every
                // extracted curve.
                List<McObjectId> idCurves = new List<McObjectId>();

                try
                {
                    List<McObjectId> GeomIds_before = GetGeomIds();
                    // The empty "opt=" follows obj= as the command's next input.
                    string cmdopt = "obj=" + item.hSolid.ToString() + " opt=";
                    McContext.TestExecuteCommand("xedges", cmdopt);

                    // New geometry ids are found by diffing against the snapshot taken before the
                    // command.
                    List<McObjectId> GeomIds_after = GetAddedGeomIds(GeomIds_before);

                    bOK = CompareEdgeGeoms(GeomIds_after, item.hSolid, idCurves);
                    // The source solid is colored too, so its pass or fail state shows in the
                    // drawing.
                    McObjectId idSolid = McObjectId.FromHandle(item.hSolid, McDocumentsManager.GetActiveDoc().ID);
                    SetColor(bOK, idSolid);

                    if (bOK)
                    {
                        idCurves = GeomIds_after;
                    }
                    foreach (McObjectId Id in idCurves)
                    {
                        SetColor(bOK, Id);
                    }
                }
                catch
                {
                    bOK = false;
                }

                if (bOK == false)
                {
                    res = false;
                }
            }

            Common.SetTestResult(res);
            return res;
        }

		/// <summary>
		/// Runs presspull on one to three faces of a solid and compares the modified solid with a
		/// template solid.
		/// </summary>
		[CommandMethod("test_presspull", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_presspull()
        {
            // Each item supplies the solid handle, the template handle, the depth and the face
            // count m_nFaces.
            TestItem_PressPulll[] items = new TestItem_PressPulll[]
            {
				new TestItem_PressPulll(0x780L, 0x65FL, 10, 1),
                new TestItem_PressPulll(0x784L, 0x6D3L, 20, 2),
                new TestItem_PressPulll(0x78aL, 0x6FDL, -10, 3)
            };

            bool res = true;

            for (int i = 0; i < items.Length; i++)
            {
                bool bOK = true;
                TestItem_PressPulll item = items[i];
                // The same id is compared after the command, so the result is read back from the
                // original solid rather than from a newly added entity.
                McObjectId idSolid = McObjectId.FromHandle(item.mhSolid, McDocumentsManager.GetActiveDoc().ID);

                try
                {
                    // Faces are picked by fixed GS markers on the solid; only the first m_nFaces
                    // of them go into the options.
                    McObjectId idFaceSolid = McObjectId.FromGsMarker(idSolid, 0x19L);
                    McObjectId idFaceSecond = McObjectId.FromGsMarker(idSolid, 0x0DL);
                    McObjectId idFaceThird = McObjectId.FromGsMarker(idSolid, 0x11L);

                    List<McObjectId> GeomIds_before = GetGeomIds();
                    string cmdopt = "obj=" + idFaceSolid.ToString();

                    // With 3 faces and depth -10 this yields "obj=<f1> opt=m obj=<f2> obj=<f3>
                    // opt= num=-10"; with 1 face and depth 10 it yields "obj=<f1> num=10".
                    if (item.m_nFaces > 1)
                    {
                        cmdopt = cmdopt + " opt=m obj=" + idFaceSecond.ToString();
                        if (item.m_nFaces > 2)
                        {
                            cmdopt = cmdopt + " obj=" + idFaceThird.ToString();
                        }
                        cmdopt = cmdopt + " opt=";
                    }
                    cmdopt = cmdopt + " num=" + item.mDepth.ToString();

                    McContext.TestExecuteCommand("presspull", cmdopt);

                    // Compared with Tol, not the SimplifiedTol used by the thicken test.
                    bOK = Service.Compare3dEntities(McObjectId.FromHandle(item.mhSolid0), idSolid, Tol);
                    SetColor(bOK, idSolid);
                }
                catch
                {
                    bOK = false;
                }

                if (bOK == false)
                {
                    res = false;
                }
            }

            Common.SetTestResult(res);
            return res;
        }

		/// <summary>
		/// Runs offsetedge on a face with sharp or round corners through a point, then checks that
		/// the new contour overlaps the expected contour.
		/// </summary>
		[CommandMethod("test_offsetedge", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_offsetedge()
        {
            // Each item supplies the face GS marker, the corner type, the solid handle, the point
            // handle and the handle of the expected contour.
            TestItem_Offset[] items = new TestItem_Offset[]
            {
                new TestItem_Offset(0x11L, TestItem_Offset.CornersType.Sharp, 0x81AL, 0x81FL, 0x841L),
                new TestItem_Offset(0x11L, TestItem_Offset.CornersType.Sharp, 0x81AL, 0x81EL, 0x842L),
                new TestItem_Offset(0x11L, TestItem_Offset.CornersType.Round, 0x81AL, 0x81FL, 0x841L),
                new TestItem_Offset(0x11L, TestItem_Offset.CornersType.Round, 0x81AL, 0x81EL, 0x875L),
                new TestItem_Offset(0x19L, TestItem_Offset.CornersType.Sharp, 0x82BL, 0x82FL, 0xA46L),
                new TestItem_Offset(0x19L, TestItem_Offset.CornersType.Sharp, 0x82BL, 0x830L, 0x844L),
                new TestItem_Offset(0x19L, TestItem_Offset.CornersType.Round, 0x82BL, 0xA63L, 0xA59L),
                new TestItem_Offset(0x19L, TestItem_Offset.CornersType.Round, 0x82BL, 0x830L, 0x876L)
            };

            bool res = true;

            for (int i = 0; i < items.Length; i++)
            {
                bool bOK = true;
                TestItem_Offset item = items[i];
                McObjectId idSolid = McObjectId.FromHandle(item.mhSolid, McDocumentsManager.GetActiveDoc().ID);
                McObjectId idPoint = McObjectId.FromHandle(item.mhPoint, McDocumentsManager.GetActiveDoc().ID);
                DbGeometry dbg_calc = null;
                DbGeometry dbg_test = null;

                try
                {
                    McObjectId idFace = McObjectId.FromGsMarker(idSolid, item.mFace_GSM);

                    List<McObjectId> GeomIds_before = GetGeomIds();
                    // For a sharp item this gives "obj=<face> opt=C opt=S obj=<point handle>"; the
                    // point is passed as its raw handle number, not as an id string.
                    string cmdopt = "obj=" + idFace.ToString() + " opt=C";
                    if (item.mnCornersType == TestItem_Offset.CornersType.Sharp)
                    {
                        cmdopt = cmdopt + " opt=S";
                    }
                    if (item.mnCornersType == TestItem_Offset.CornersType.Round)
                    {
                        cmdopt = cmdopt + " opt=R";
                    }
                    cmdopt = cmdopt + " obj=" + item.mhPoint.ToString();

                    McContext.TestExecuteCommand("offsetedge", cmdopt);

                    // The first geometry object added by the command is taken as the offset
                    // contour; an empty list throws and fails the item.
                    List<McObjectId> GeomIds_after = GetAddedGeomIds(GeomIds_before);
                    McObjectId addedId = GeomIds_after[0];
                    dbg_calc = addedId.GetObjectOfType<DbGeometry>();
                    Curve3d curr = dbg_calc.Geometry.AsCurve();

                    McObjectId ofsSurfId = McObjectId.FromHandle(item.mhOfsContour0, McDocumentsManager.GetActiveDoc().ID);
                    dbg_test = ofsSurfId.GetObjectOfType<DbGeometry>();
                    // Position is factored out: a copy of the computed curve is moved so its
                    // bounding box center meets the expected curve's center. For example, centers
                    // (5,0,0) and (2,0,0) give a shift of (3,0,0).
                    BoundBlock bbTest = dbg_test.Geometry.AsCurve().boundBlock();
                    BoundBlock bbCalc = curr.boundBlock();                    

                    Matrix3d m = Matrix3d.Displacement(bbTest.Center - bbCalc.Center);

                    // The transform is applied to a copy, so the drawn result stays where the
                    // command placed it.
                    EntityGeometry egTmp = new EntityGeometry(dbg_calc.Geometry);
                    egTmp.TransformBy(m);

                    Curve3d curTmp = egTmp.AsCurve();

                    // Only Divergent fails; any other overlap status is accepted.
                    if (dbg_test.Geometry.CurvesOverlappingStatus(egTmp, Service.Tol3d) == EntityGeometry.GeomOverlappingStatus.Divergent)
                    {
                        bOK = false;
                    }

                    SetColor(bOK, dbg_calc);
                    SetColor(bOK, idPoint);
                    // On failure the expected contour is colored as well, so both curves can be
                    // seen together.
                    if (!bOK)
                    {
                        SetColor(bOK, dbg_test);
                    }
                }
                catch
                {
                    bOK = false;
                }

                if (bOK == false)
                {
                    res = false;
                }
            }

            Common.SetTestResult(res);
            return res;
        }

		/// <summary>
		/// Runs chamferedge on an edge or a face of each solid and compares the modified solid with
		/// a template solid.
		/// </summary>
		[CommandMethod("test_chamferedge", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_chamferedge()
        {
            // Each item supplies the solid handle, the edge GS marker, the depth, the edge type
            // and the template handle read below.
            TestItem_chamferEdge[] items = new TestItem_chamferEdge[]
            {
                new TestItem_chamferEdge(0x3aL, 0x53fL, 0xfL, TestItem_chamferEdge.EdgeType.Edge, new long[] { 0x2dL }, 0x598L),
                new TestItem_chamferEdge(0x4aL, 0x539L, 0xfL, TestItem_chamferEdge.EdgeType.Edge, new long[] { 0x2dL }, 0x592L),
                new TestItem_chamferEdge(0x2aL, 0x533L, 0xfL, TestItem_chamferEdge.EdgeType.Plane, new long[] { 0x2dL, 0x39L, 0x35L, 0x31L }, 0x58cL)
            };

            bool res = true;

            for (int i = 0; i < items.Length; i++)
            {
                bool bOK = true;
                TestItem_chamferEdge item = items[i];
                try
                {
                    McObjectId idSolid = McObjectId.FromHandle(item.mhSolid, McDocumentsManager.GetActiveDoc().ID);
                    McObjectId idFace = McObjectId.FromGsMarker(idSolid, item.mEdge_GSM);
                    // Starts as null; string concatenation treats null as empty, so the built
                    // string begins with a space.
                    string cmdopt = null;
                    // Edge items select the subentity and then send cmdid=4. Plane items send
                    // cmdid=3 and the subentity, an extra cmdid=1 on the Type2015 modeling core,
                    // then cmdid=2 cmdid=4. Any other type leaves only the numeric tail.
                    if (item.mnEdgeType == TestItem_chamferEdge.EdgeType.Edge)
                    {
                        cmdopt = cmdopt + " obj=" + idFace.ToString() + " cmdid=4";
                    }

                    if (item.mnEdgeType == TestItem_chamferEdge.EdgeType.Plane)
                    {
                        cmdopt = cmdopt + " cmdid=3 obj=" + idFace.ToString();
                        if (Service.ModelingCoreType == Modeler3dType.Type2015)
                        {
                            cmdopt = cmdopt + " cmdid=1";
                        }
                        cmdopt = cmdopt + " cmdid=2 cmdid=4";
                    }
                    // The depth is sent twice, followed by two empty opt values; for an Edge item
                    // with depth 0xf this gives " obj=<id> cmdid=4 num=15 num=15 opt= opt=".
                    cmdopt = cmdopt + " num=" + item.mhDepth.ToString() +
                                    " num=" + item.mhDepth.ToString() +
                                    " opt=" + " opt=";
                    McContext.TestExecuteCommand("chamferedge", cmdopt);
                    // The solid is modified in place, so the original id is the one compared.
                    bOK = Service.Compare3dEntities(McObjectId.FromHandle(item.mhTemplateSolid), idSolid, Tol);
                    SetColor(bOK, idSolid);
                }
                catch
                {
                    bOK = false;
                }

                if (bOK == false)
                {
                    res = false;
                }
            }

            Common.SetTestResult(res);
            return res;
        }

        /// <summary>
        /// Returns the current face ids of idSolid that are absent from idsFaces. Earlier ids pass
        /// through Actualize() before hashing, and current ids are looked up against them, so the
        /// result depends on McObjectId equality. The order follows GetFacesIds.
        /// </summary>
        private List<McObjectId> GetAddedFaceIds(List<McObjectId> idsFaces, McObjectId idSolid)
        {
            HashSet<McObjectId> idsFaces_HashSet = new HashSet<McObjectId>();
            foreach(McObjectId id in idsFaces)
            {
                idsFaces_HashSet.Add(id.Actualize());
            }

            List<McObjectId> idsCurr_Faces = GetFacesIds(idSolid);
            List<McObjectId> added = new List<McObjectId>();
            foreach (McObjectId id in idsCurr_Faces)
            {
                if (!idsFaces_HashSet.Contains(id))
                {
                    added.Add(id);
                }
            }

            return added;
        }

        /// <summary>
        /// Builds face subentity ids from the body's face GS markers. A missing solid, body or
        /// marker array gives an empty list, never null.
        /// </summary>
        private List<McObjectId> GetFacesIds(McObjectId idSolid)
        {
            List<McObjectId> curr_Faces = new List<McObjectId>();

            Mc3dSolid sldSol = idSolid.GetObjectOfType<Mc3dSolid>();
            if(sldSol == null)
            {
                return curr_Faces;
            }
            SolidBody sb = sldSol.GetSolidBody();
            if(sb == null)
            {
                return curr_Faces;
            }
            long[] gsms = sb.GetFaces();

            if (gsms == null)
            {
                return curr_Faces;
            }

            foreach(long gsm in gsms)
            {
                McObjectId curr_face_id = McObjectId.FromGsMarker(idSolid, gsm);
                curr_Faces.Add(curr_face_id);
            }

            return curr_Faces;
        }

        /// <summary>
        /// Resolves both handles in the active document, collects the template's face GS markers
        /// and the new solid's face ids, and passes them to the overload.
        /// </summary>
        private bool CheckFacesAreTheSame(long hTemplateSolid, long hSolid, SolidsBoundType BoundSourceType)
        {
            McObjectId idSolidTemplate = McObjectId.FromHandle(hTemplateSolid, McDocumentsManager.GetActiveDoc().ID);
            List<McObjectId> tpl_Faces = GetFacesIds(idSolidTemplate);

            McObjectId idSolid = McObjectId.FromHandle(hSolid, McDocumentsManager.GetActiveDoc().ID);
            List<McObjectId> new_Faces = GetFacesIds(idSolid);

            // Markers are passed because the overload reads the template's face geometry by GS
            // marker from the template body.
            long[] tplGsms = new long[tpl_Faces.Count];
            for (int i = 0; i < tpl_Faces.Count; ++i)
            {
                tplGsms[i] = tpl_Faces[i].GsMarker;
            }

            // Tries the requested bounding source first. Auto gets no second attempt. Any other
            // type gets a second attempt with FromSystem boxes.
            return  CheckFacesAreTheSame(hTemplateSolid, tplGsms, new_Faces, BoundSourceType) ||
                    ((BoundSourceType != SolidsBoundType.Auto) &&
                    CheckFacesAreTheSame(hTemplateSolid, tplGsms, new_Faces, SolidsBoundType.FromSystem));
        }

        /// <summary>
        /// True when the face counts are equal and every non-Region template face is Inside or
        /// Equal to some non-Region face of the new solid, after the new faces are shifted so the
        /// bounding box centers coincide. Several template faces may match the same new face.
        /// </summary>
        private bool CheckFacesAreTheSame(long hTemplateSolid, long[] tmpSolidGsm, List<McObjectId> newFaces, SolidsBoundType BoundSourceType)
        {
            if (tmpSolidGsm.Length != newFaces.Count)
            {
                return false;
            }

            McObjectId idSolidTemplate = McObjectId.FromHandle(hTemplateSolid, McDocumentsManager.GetActiveDoc().ID);
            Mc3dSolid sldSol = idSolidTemplate.GetObjectOfType<Mc3dSolid>();
            if (sldSol == null)
            {
                return false;
            }

            SolidBody sb1 = sldSol.GetSolidBody();
            if (sb1 == null)
            {
                return false;
            }
            // The new solid is taken as the parent of the first face only.
            McObjectId newSolidId =  newFaces[0].ParentId;
            Mc3dSolid new_sldSol = newSolidId.GetObjectOfType<Mc3dSolid>();
            if(new_sldSol == null)
            {
                return false;
            }

            BoundBlock tplBox = null;
            BoundBlock newBox = null;
            // FromEdges and Auto use edge-based boxes from getBoundBoxByBrep and fall back to the
            // entity BoundingBox when that box is null or invalid; every other type uses
            // BoundingBox directly.
            if (BoundSourceType == SolidsBoundType.FromEdges || BoundSourceType == SolidsBoundType.Auto)
            {
                tplBox = getBoundBoxByBrep(sldSol, true); //brep = edges
                if (tplBox == null || !tplBox.IsValid)
                {
                    tplBox = sldSol.DbEntity.BoundingBox;
                }

                newBox = getBoundBoxByBrep(new_sldSol, true);
                if (newBox == null || !newBox.IsValid)
                {
                    newBox = new_sldSol.DbEntity.BoundingBox;
                }
            }
            else
            {
                tplBox = sldSol.DbEntity.BoundingBox;
                newBox = new_sldSol.DbEntity.BoundingBox;
            }

            // Moves the new solid's box center onto the template's box center.
            Matrix3d m = Matrix3d.Displacement(tplBox.Center - newBox.Center);

            int nFoundFaces = 0;
            for (int i = 0; i < tmpSolidGsm.Length; i++)
            {
                EntityGeometry tpl_ege = sb1.GetSubentGeometry(tmpSolidGsm[i]);
                // Region template faces count as found without a search, and Region faces of the
                // new solid are never used as matches.
                if (tpl_ege.GeometryType == EntityGeometryType.Region)
                {
                    ++nFoundFaces;
                    continue;
                }

                bool found_curr_tpl_planar_face_in_new_solid = false;
                for (int j = 0; j < newFaces.Count; j++)
                {
                    EntityGeometry new_ege = Service.GetFEVGeometry(newFaces[j]);
                    if (new_ege.GeometryType == EntityGeometryType.Region)
                    {
                        continue;
                    }

                    // The shift is applied to a clone, leaving new_ege as fetched.
                    EntityGeometry newTmp = (EntityGeometry)new_ege.Clone();
                    newTmp.TransformBy(m);
                    EntityGeometry.GeomOverlappingStatus overlapping = tpl_ege.SurfacesOverlappingStatus(newTmp, Service.Tol3d);
                    if (overlapping == EntityGeometry.GeomOverlappingStatus.Inside ||
                           overlapping == EntityGeometry.GeomOverlappingStatus.Equal)
                    {
                        found_curr_tpl_planar_face_in_new_solid = true;
                        ++nFoundFaces;
                        break;
                    }
                }
            }

            // Every template face must be counted; for example, 6 faces with 2 regions need all 4
            // others matched, and 5 counted faces fail.
            if(nFoundFaces != tmpSolidGsm.Length)
            {
                return false;
            }


            return true;
        }

		/// <summary>
		/// Uses the same item type and option building as the chamfer test, with fillet template
		/// solids and a single num value.
		/// </summary>
		[CommandMethod("test_filletedge", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_filletedge()
        {
            TestItem_chamferEdge[] items = new TestItem_chamferEdge[]
            {
                new TestItem_chamferEdge(0x3aL, 0x53fL, 0xfL, TestItem_chamferEdge.EdgeType.Edge, new long[] { 0x2dL }, 0x5bbL),
                new TestItem_chamferEdge(0x4aL, 0x539L, 0xfL, TestItem_chamferEdge.EdgeType.Edge, new long[] { 0x2dL }, 0x5b9L),
                new TestItem_chamferEdge(0x2aL, 0x533L, 0xfL, TestItem_chamferEdge.EdgeType.Plane, new long[] { 0x2dL, 0x39L, 0x35L, 0x31L }, 0x554L)
            };

            bool res = true;

            for (int i = 0; i < items.Length; i++)
            {
                bool bOK = true;
                TestItem_chamferEdge item = items[i];
                try
                {
                    McObjectId idSolid = McObjectId.FromHandle(item.mhSolid, McDocumentsManager.GetActiveDoc().ID);
                    McObjectId idFace = McObjectId.FromGsMarker(idSolid, item.mEdge_GSM);
                    string cmdopt = null;
                    if (item.mnEdgeType == TestItem_chamferEdge.EdgeType.Edge)
                    {
                        cmdopt = cmdopt + " obj=" + idFace.ToString() + " cmdid=4";
                    }

                    if (item.mnEdgeType == TestItem_chamferEdge.EdgeType.Plane)
                    {
                        cmdopt = cmdopt + " cmdid=3 obj=" + idFace.ToString();
                        if (Service.ModelingCoreType == Modeler3dType.Type2015)
                        {
                            cmdopt = cmdopt + " cmdid=1";
                        }
                        cmdopt = cmdopt + " cmdid=2 cmdid=4";
                    }
                    // A Plane item on a core other than Type2015 with depth 15 gives " cmdid=3
                    // obj=<id> cmdid=2 cmdid=4 num=15 opt= opt=".
                    cmdopt = cmdopt + " num=" + item.mhDepth.ToString();
                    cmdopt = cmdopt + " opt=" + " opt=";
                    McContext.TestExecuteCommand("filletedge", cmdopt);
                    // The modified solid is compared in place with the item's template.
                    bOK = Service.Compare3dEntities(McObjectId.FromHandle(item.mhTemplateSolid), idSolid, Tol);
                    SetColor(bOK, idSolid);
                }
                catch
                {
                    bOK = false;
                }

                if (bOK == false)
                {
                    res = false;
                }
            }

            Common.SetTestResult(res);
            return res;
        }

		/// <summary>
		/// Builds a box from vertices 0 and 2 of a reference polyline with a third value of 50, and
		/// compares the first added solid with a template.
		/// </summary>
		[CommandMethod("test_3dbox", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_3dBox()
        {
            // Starts false, so an exception before the comparison leaves the test failed.
            bool bOK = false;

            try
            {
                McObjectId id = McObjectId.FromHandle(0x7A9L, McDocumentsManager.GetActiveDoc().ID);
                Polyline3d dp = id.GetObjectOfType<DbGeometry>().Geometry.Polyline;

                // FormatPoint supplies the text for the pt= options; the later ToString() on these
                // strings returns them unchanged.
                string p1 = FormatPoint(dp.Points[0]);
                string p2 = FormatPoint(dp.Points[2]);

                List<McObjectId> Ids_All3dSolids_before = Get3dSolidsIds();
                string cmdopt = " pt=" + p1.ToString() + " pt=" + p2.ToString() +
                                " num=" + 50.ToString();
                McContext.TestExecuteCommand("3dbox", cmdopt);

                List<McObjectId> Ids_Added3dSolids = GetAdded3dSolidsIds(Ids_All3dSolids_before);
                // A missing added solid makes [0] throw, which the catch turns into a failure.
                bOK = Service.Compare3dEntities(McObjectId.FromHandle(0x9D4L), Ids_Added3dSolids[0], Tol);
                SetColor(bOK, Ids_Added3dSolids[0]);
            }
            catch
            {
				bOK = false;
            }

            Common.SetTestResult(bOK);
            return bOK;
        }

		/// <summary>
		/// Runs 3dbox with cmdid=1, an object handle, a point from vertex 0 of a reference polyline
		/// and 51, then compares with a template.
		/// </summary>
		[CommandMethod("test_3dbox_center", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_3dbox_center()
        {
            bool bOK = false;

            try
            {
                McObjectId id = McObjectId.FromHandle(0xD65L, McDocumentsManager.GetActiveDoc().ID);
                Polyline3d dp = id.GetObjectOfType<DbGeometry>().Geometry.Polyline;
                string p = FormatPoint(dp.Points[0]);

                List<McObjectId> Ids_All3dSolids_before = Get3dSolidsIds();
                // The integers are written in decimal by ToString(), so the handle 0x1C00 is
                // passed as its decimal text.
                string cmdopt = " cmdid=1 obj=" + 0x1C00L.ToString() + " pt=" + p.ToString() +
                                " num=" + 51.ToString();
                McContext.TestExecuteCommand("3dbox", cmdopt);

                List<McObjectId> Ids_Added3dSolids = GetAdded3dSolidsIds(Ids_All3dSolids_before);
                bOK = Service.Compare3dEntities(McObjectId.FromHandle(0x1F77L), Ids_Added3dSolids[0], Tol);

                SetColor(bOK, Ids_Added3dSolids[0]);
            }
            catch
            {
				bOK = false;
            }

            Common.SetTestResult(bOK);
            return bOK;
        }

		/// <summary>
		/// Runs 3DCYLINDER with cmdid=11, two objects given by decimal handles and 40, then
		/// compares the first added solid with a template.
		/// </summary>
		[CommandMethod("test_3dcylinder_2pt", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_3dcylinder_2pt()
        {
            bool bOK = false;

            try
            {
                // The snapshot lets GetAdded3dSolidsIds isolate the new cylinder from solids
                // already in the drawing.
                List<McObjectId> Ids_All3dSolids_before = Get3dSolidsIds();
                string cmdopt = " cmdid=11" +
                                " obj=" + 11575.ToString() +
                                " obj=" + 11576.ToString() +
                                " num=" + 40.ToString();
                McContext.TestExecuteCommand("3DCYLINDER", cmdopt);

                List<McObjectId> Ids_Added3dSolids = GetAdded3dSolidsIds(Ids_All3dSolids_before);
                bOK = Service.Compare3dEntities(McObjectId.FromHandle(0x2C3EL), Ids_Added3dSolids[0], Tol);
                SetColor(bOK, Ids_Added3dSolids[0]);
            }
            catch
            {
                bOK = false;
            }

            Common.SetTestResult(bOK);
            return bOK;
        }

		/// <summary>
		/// Same flow with cmdid=10, three objects and 45.
		/// </summary>
		[CommandMethod("test_3dcylinder_3pt", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_3dcylinder_3pt()
        {
            bool bOK = false;

            try
            {
                List<McObjectId> Ids_All3dSolids_before = Get3dSolidsIds();
                string cmdopt = " cmdid=10" +
                                " obj=" + 13911.ToString() +
                                " obj=" + 15040.ToString() +
                                " obj=" + 15039.ToString() +
                                " num=" + 45.ToString();
                McContext.TestExecuteCommand("3DCYLINDER", cmdopt);

                List<McObjectId> Ids_Added3dSolids = GetAdded3dSolidsIds(Ids_All3dSolids_before);
                bOK = Service.Compare3dEntities(McObjectId.FromHandle(0x3D76L), Ids_Added3dSolids[0], Tol);
                SetColor(bOK, Ids_Added3dSolids[0]);
            }
            catch
            {
                bOK = false;
            }

            Common.SetTestResult(bOK);
            return bOK;
        }

		/// <summary>
		/// Runs 3DCONE with cmdid=11, two objects and 50, then compares with a template solid.
		/// </summary>
		[CommandMethod("test_3dcone_2pt", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_3dcone_2pt()
        {
            bool bOK = false;

            try
            {
                List<McObjectId> Ids_All3dSolids_before = Get3dSolidsIds();
                string cmdopt = " cmdid=11" +
                                " obj=" + 16407.ToString() +
                                " obj=" + 16408.ToString() +
                                " num=" + 50.ToString();
                McContext.TestExecuteCommand("3DCONE", cmdopt);

                List<McObjectId> Ids_Added3dSolids = GetAdded3dSolidsIds(Ids_All3dSolids_before);
                bOK = Service.Compare3dEntities(McObjectId.FromHandle(0x4019L), Ids_Added3dSolids[0], Tol);
                SetColor(bOK, Ids_Added3dSolids[0]);
            }
            catch
            {
                bOK = false;
            }

            Common.SetTestResult(bOK);
            return bOK;
        }

		/// <summary>
		/// Same flow with cmdid=10, three objects and 50.
		/// </summary>
		[CommandMethod("test_3dcone_3pt", CommandFlags.Modal|CommandFlags.NoActionRecording|CommandFlags.Session)]
        public bool test_a3dm_3dcone_3pt()
        {
            bool bOK = false;

            try
            {
                List<McObjectId> Ids_All3dSolids_before = Get3dSolidsIds();
                string cmdopt = " cmdid=10" +
                                " obj=" + 16695.ToString() +
                                " obj=" + 16696.ToString() +
                                " obj=" + 16697.ToString() +
                                " num=" + 50.ToString();
                McContext.TestExecuteCommand("3DCONE", cmdopt);

                List<McObjectId> Ids_Added3dSolids = GetAdded3dSolidsIds(Ids_All3dSolids_before);
                bOK = Service.Compare3dEntities(McObjectId.FromHandle(0x414BL), Ids_Added3dSolids[0], Tol);
                SetColor(bOK, Ids_Added3dSolids[0]);
            }
            catch
            {
                bOK = false;
            }

            // Reported directly, since this test checks a single case.
            Common.SetTestResult(bOK);
            return bOK;
        }
    }
}
