/*
 * Static helpers in this class put modeler solids or a sketch profile's first contour into an
 * MbModel and write it to a file through WriterC3D, build a centred box solid, and attach a
 * modeler body to an alien solid in a document. The "smtest" command runs one of nine scratch
 * tests, picked by a hard-coded number, that exercise selection, input jigs, sketch profiles,
 * topology lookups and curve conversion on the current selection. The "smdebug" command runs the
 * sketch profile selector twice, passing the first pass's profile into the second. The
 * "smtest_boxftr" command inserts a TestBoxFeature, either chained onto a picked box feature's
 * solid or standing alone at the picked point.
 */
using WriterC3D = BelneNor.WriterMELROZO;
using VelleVel.Extensions;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

// The class that holds the part's [CommandMethod] commands (the test commands), named for the loader.
[assembly: CommandClass(typeof(VelleVel.SmTests))]

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Command host whose instance methods carry CommandMethod attributes, so each becomes a
    /// command named in its attribute; the static helpers need no instance and can be called from
    /// elsewhere.
    /// </summary>
    class SmTests
    {
        /// <summary>
        /// Wraps only the first modeler contour of the profile, placed by the profile's own
        /// placement, in a plane instance inside a fresh model; First() throws
        /// InvalidOperationException if the profile yields no contours, before any file is created.
        /// </summary>
        public static void SaveC3dSketchProfile(SketchProfile profile, string fileName)
        {
            var mbModel = new MbModel();
            MbPlaneInstance newPlaneInstance = new MbPlaneInstance(profile.GetMbContours().First(),
                                                                   profile.GetPlacementC3d());
            mbModel.AddItem(newPlaneInstance);
            // FileMode.Create creates the file or truncates an existing one, and the using block
            // disposes the stream once the model has been written, even if writing throws.
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                WriterC3D.WriteModel(mbModel, stream);
            }
        }
        /// <summary>
        /// Writes a single solid as the only item of a new model, following the same file handling
        /// as the profile overload.
        /// </summary>
        public static void SaveC3dSolid(MbSolid solid, string fileName)
        {
            var mbModel = new MbModel();
            mbModel.AddItem(solid);
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                WriterC3D.WriteModel(mbModel, stream);
            }
        }
        /// <summary>
        /// Creates an alien solid inside the given document and sets its 3D model from the native
        /// pointer of the supplied modeler solid.
        /// </summary>
        public static void AddCloneSolidToModel(MbSolid solid, McDocument document)
        {
            var newsolid = Pelvira.Mc3D.Service.CreateAndAddAlienSolidToDoc(document);
            Pelvira.Mc3D.Service.Set3dModelForSolid(newsolid, solid.MPtr.ToNativePtr(), false);
        }

        /// <summary>
        /// Overload that puts both solids into one model, so they land in the same file in the
        /// order added.
        /// </summary>
        public static void SaveC3dSolid(MbSolid solid1, MbSolid solid2, string fileName)
        {
            var mbModel = new MbModel();
            mbModel.AddItem(solid1);
            mbModel.AddItem(solid2);
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                WriterC3D.WriteModel(mbModel, stream);
            }
        }

        /// <summary>
        /// Builds a block centred on the origin; the four points are one corner and the far ends of
        /// the three edges leaving it. For MakeBox(100, 50, 25) they are (-50,-25,-12.5),
        /// (50,-25,-12.5), (-50,25,-12.5) and (-50,-25,12.5), spanning 100 along X, 50 along Y and
        /// 25 along Z.
        /// </summary>
        public static MbSolid MakeBox(double xLen, double yLen, double zLen)
        {
            var ver = new MbCartPoint3D_StdVector();
            ver.Add(new MbCartPoint3D(-xLen * 0.5, -yLen * 0.5, -zLen * 0.5));
            ver.Add(new MbCartPoint3D(xLen * 0.5, -yLen * 0.5, -zLen * 0.5));
            ver.Add(new MbCartPoint3D(-xLen * 0.5, yLen * 0.5, -zLen * 0.5));
            ver.Add(new MbCartPoint3D(-xLen * 0.5, -yLen * 0.5, zLen * 0.5));

            var nm = new MbSNameMaker();
            var typ = ElementaryShellType.et_Block;
            var ip = new MbElementarySolidParams(ref typ, ver, nm);
            var res = new MbElementarySolidResults();
            // The elementary solid action fills res, and the resulting solid is read back from it
            // afterwards.
            ActionSolid.ElementarySolid(ip, res);
            return res.GetResultSolid();
        }


        /// <summary>
        /// Scratch command whose body is one test branch chosen by the local number below.
        /// </summary>
        [CommandMethod("smtest")]
        public void smtestMethod() 
        {
            // Only the branch matching this value runs; the other branches run only after it is
            // changed to their number (1 to 9).
            int test = 6;
            if(test == 9)
            {
                // Builds a reference key for face topology with feature ID 1, appends feature 22
                // in double-reference mode, and reads the collected IDs into a local that nothing
                // else uses.
                var key = new RefKeyFEV();
                key.InitByFeatureID(RefKeyFEV.Topology.Face, 1);
                key.AppendFeatureID(22, RefKeyFEV.FeatureMode.DoubleRef);
                var featureIDs = key.AllFeatureIDs;
                
            }
            else
            if (test == 8)
            {
                // Acts on the first selected object that is a planar sketch; the break after the
                // input loop stops at that sketch.
                foreach (var obj in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var planarsketch = obj.GetObjectOfType<PlanarSketch>();
                    if (planarsketch != null)
                    {
                        // The new profile is added to the document and parented to the sketch
                        // before any picking, so each pick edits a live entity.
                        var profile = new SketchProfile();
                        profile.DbEntity.AddToCurrentDocument();
                        profile.ParentSketchID = planarsketch.ID;
                        profile.DbEntity.Visibility = 1;
                        profile.DbEntity.Update();

                        var jig = new InputJig();
                        jig.For3d = true;
                        jig.Modeling3dMode = ModelingMode.TwoSideProject;
                        // Rejects every hover except one over the chosen sketch, so only that
                        // sketch's curves and edges can be picked.
                        EventHandler<InputEventArgs> mouseMovement = (o, a) =>
                        {
                            a.Accept = false;
                            if (a.ObjectId != planarsketch.ID)
                                return;
                            a.Accept = true;
                        };
                        jig.MouseMove = mouseMovement;
                        McObjectManager.SelectionSet.ClearSelection();

                        InputResult result;
                        // Repeats picks until the user finishes or cancels; each normal pick
                        // toggles the region under its GS marker, and the profile is redrawn only
                        // when that toggle reports a change.
                        do
                        {
                            result = jig.GetEntity("select curves for open profile", (uint)(EntityGeomType.kCurveEntities | EntityGeomType.Edge));
                            if (result.Result == InputResult.ResultCode.Normal)
                            {
                                List<int> gsMarkers = new List<int>() { result.Geometry.GSMarker };
                                if (profile.AddOrRemoveRegionByGsMarkers(gsMarkers) == true)
                                    profile.DbEntity.Update();

                            }
                        } while (result.Result != InputResult.ResultCode.Finish && result.Result != InputResult.ResultCode.Cancel);
                        // Reads the profile's curve after picking; the result is kept only in a
                        // local.
                        Curve3d c3 = profile.GetCurve(false);
                        break;
                    }
                }
            }
            else if (test == 7)
            {
                // Acts on the first selected solid only, because of the break below.
                foreach (var obj in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var solid = obj.GetObjectOfType<Mc3dSolid>();
                    if (solid != null)
                    {
                        // Walks faces, edges and vertices of the modeler body. mismatchCount counts those
                        // whose mapped geometry type lacks the expected bits for their kind.
                        var ms = new MbSolid(solid._Get3dModelFromModeler().RefItemFromNativePtr());
                        int mismatchCount = 0;
                        ICollection<MbFace> faces = new List<MbFace>();
                        ms.GetFaces(faces);
                        foreach (var face in faces)
                        {
                            // Turns the face's native pointer into a reference key and combines it
                            // with the solid's ID into an object ID for that face.
                            RefKeyFEV key = RefKeyFEV.FromNativeFEV(face.MPtr.ToNativePtr());
                            McObjectId msolid = McObjectId.FromRefKey(solid.ID, key);
                            var geo = Service.GetGeometryForNativeFEV(face.MPtr.ToNativePtr());
                            if ((geo.GeometryType & ( EntityGeomType.Edge | EntityGeomType.kCurveEntities)) == 0)
                                mismatchCount++;

                        }

                        ICollection<MbCurveEdge> edges = new List<MbCurveEdge>();
                        ms.GetEdges(edges);
                        foreach (var edge in edges)
                        {
                            var geo = Service.GetGeometryForNativeFEV(edge.MPtr.ToNativePtr());
                            if ((geo.GeometryType & ( EntityGeomType.Edge | EntityGeomType.kCurveEntities)) == 0)
                                mismatchCount++;
                        }

                        ICollection<MbVertex> verteces = new List<MbVertex>();
                        ms.GetVertices(verteces);
                        foreach (var vert in verteces)
                        {
                            var geo = Service.GetGeometryForNativeFEV(vert.MPtr.ToNativePtr());
                            if ((geo.GeometryType & ( EntityGeomType.POINT| EntityGeomType.POINT)) == 0)
                                mismatchCount++;
                        }

                        break;
                    }
                }
            }
            else if (test == 6)
            {
                // Remembers the first selected solid as the object being edited; it stays
                // McObjectId.Null if none is selected, and then the hover filter rejects nothing.
                McObjectId idEditingObject = McObjectId.Null;
                foreach (var objid in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var solid = objid.GetObjectOfType<Mc3dSolid>();
                    if (solid != null)
                    {
                        idEditingObject = objid;
                        break;
                    }
                }

                // Selection is cleared so the profile picks below start from an empty selection.
                McObjectManager.SelectionSet.ClearSelection();

                SketchProfile profile = null;
                // The using block disposes the selector when picking ends, while the profile
                // reference taken from it stays in use afterwards.
                using (SketchProfileSelector pss = new SketchProfileSelector())
                {
                    // Resolves the hovered object to a history item, directly or through the
                    // feature that owns the hovered face, edge or vertex, and rejects it when it
                    // is the edited solid or depends on it, so a profile cannot be built from that
                    // body or from anything built on it.
                    EventHandler<InputEventArgs> mouseMovement = (o, a) =>
                    {
                        var ent = a;
                        var item = ent.ObjectId.GetObjectOfType<HistoryItem>();
                        if (item == null)
                            item = Service.GetFeatureObjectIdForFEV(ent.ObjectId).GetObjectOfType<HistoryItem>();
                        
                        if(item != null && !idEditingObject.IsNull)
                        {
                            if (item.ID == idEditingObject)
                            {
                                ent.Accept = false;
                                return;
                            }
                            else if (item.DoesDependOn(idEditingObject))
                            {
                                ent.Accept = false;
                                return;
                            }
                        }
                    };

                    pss.MouseMove += mouseMovement;
                    var resCode = InputResult.ResultCode.Normal;
                    do
                    {
                        // The first pass starts from a sketch; later passes pass the profile built
                        // so far back into Init with an undefined geometry type, so picks extend
                        // that profile.
                        SketchProfile.GeomType descendant = SketchProfile.GeomType.Sketch;
                        if (profile != null)
                            descendant = SketchProfile.GeomType.NotDefined;

                        // If the selector cannot initialise, the loop stops and the profile from
                        // the last completed pass is kept.
                        if (!pss.Init(false, descendant, ModelingMode.ProjectOnPlane, profile))
                            break;
                        // Cancelling, or choosing command 1 from the menu, ends selection without
                        // taking pss.Profile from that pass.
                        resCode = pss.Select("Укажите зоны профиля", "1;1;1\nЗакончить\nFinish\n", EntityGeomType.Face | EntityGeomType.kTriangleSegment | EntityGeomType.kSurfaceEntities | EntityGeomType.kCurveEntities | EntityGeomType.Edge | EntityGeomType.kCurveEntities | EntityGeomType.Edge);
                        // && binds tighter than ||, so this reads as Cancel, or a menu command
                        // whose ID is 1.
                        if (resCode == InputResult.ResultCode.Cancel || resCode == InputResult.ResultCode.Command && pss.CommandID == 1)
                        {
                            break;
                        }

                        // Carries the selector's profile into the next pass and past the loop.
                        profile = pss.Profile;

                        if (profile != null)
                        {
                            var g = profile.ProfileGeomType;
                        }
                    } while (resCode != InputResult.ResultCode.Finish);
                }
                // After selection the profile may still be null when no pass completed, for
                // example on an immediate cancel.
                if (profile != null)
                {
                    var hjm0 = profile.IsEmpty;
                }
            }
            else if(test == 5)
            {
                // Counts faces, edges and vertices of each selected solid through GS markers
                // rather than by walking the modeler body.
                foreach (var obj in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var solid = obj.GetObjectOfType<Mc3dSolid>();
                    if (solid != null)
                    {
                        var ms = new MbSolid(solid._Get3dModelFromModeler().RefItemFromNativePtr());
                        int faceCount = 0;
                        int edgeCount = 0;
                        int vertexCount = 0;
                        SolidBody sb = solid.GetSolidBody();
                        if (sb != null)
                        {
                            // Asks the solid body for the subentity IDs matching faces, edges and
                            // points; a null body or a null result leaves all three counts at
                            // zero.
                            long[] subIds = sb.GetSubentsByMask(EntityGeomType.Face | EntityGeomType.kCurveEntities | EntityGeomType.kCurveEntities | EntityGeomType.Edge 
                                                                                    | EntityGeomType.Edge | EntityGeomType.POINT | EntityGeomType.POINT);
                            if (subIds != null)
                            {
                                foreach (var subId in subIds)
                                {
                                    // Each subentity ID becomes an object ID through the solid's
                                    // GS marker, then a native face, edge or vertex pointer, which
                                    // is wrapped in the matching modeler type according to the
                                    // object ID's kind.
                                    var mid = McObjectId.FromGsMarker(solid.ID, subId);
                                    BelneNor.MbRefItemPtr nmip = Service.GetFEVNativePtr(mid).RefItemFromNativePtr();
                                    if (mid.IsFace)
                                    {
                                        var face = new BelneNor.MbFace(nmip);
                                        var type = face.IsA();
                                        faceCount++;
                                    }
                                    else if (mid.IsEdge)
                                    {
                                        var edge = new BelneNor.MbCurveEdge(nmip);
                                        var type = edge.IsA();
                                        edgeCount++;
                                    }
                                    else if (mid.IsVertex)
                                    {
                                        var ver = new BelneNor.MbVertex(nmip);
                                        var type = ver.IsA();
                                        vertexCount++;
                                    }
                                }
                            }

                        }
                    }
                }
            }
            else if (test == 4)
            {
                // Round-trip check for each selected geometry object: convert its curve to a
                // modeler curve, convert that back, and compare the two.
                foreach (var obj in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var dbGeometry = obj.GetObjectOfType<DbGeometry>();
                    if (dbGeometry != null)
                    {
                        // Stays false when either conversion yields null, so a failed conversion
                        // reports Fail just as a geometry mismatch does.
                        var resf = false;
                        var cur3d = dbGeometry.Geometry.AsCurve();
                        var cur3dmb = cur3d.To3dModelerCurve().Curve3dFromNativePtr();
                        if (cur3dmb != null)
                        {
                            var cur3dback = Curve3d.From3dModelerCurve(cur3dmb.MPtr.ToNativePtr());
                            if (cur3dback != null)
                                resf = cur3d.IsEqualGeometry(cur3dback);
                        }

                        if (resf)
                            Pelvira.AplicationServices.McContext.PopupNotification("iTest4 - Ok!");
                        else
                            Pelvira.AplicationServices.McContext.PopupNotification("iTest4 - Fail!");

                    }
                }
            }
            else
            if (test == 3)
            {
                // Exercises an input jig with a command menu: hover notifications, rejection of
                // non-curve hovers, command callbacks, a text prompt and a point prompt.
                InputJig jig = new InputJig();
                jig.For3d = true;

                jig.SetCommands("2;1;2;1/Отмена/Undo;2/Дуга/Arc;3/Линия/Line");

                EventHandler<InputEventArgs> mouseMovement = (s, ent) =>
                {
                    Pelvira.AplicationServices.McContext.PopupNotification("\r\npt = " + ent.Point.ToString());
                    Pelvira.AplicationServices.McContext.PopupNotification("\r\npt = " + ent.Geometry.GeometryType.ToString());
                    // Only hovers whose geometry type is exactly kCurveEntities stay accepted; any
                    // combined or other type is rejected.
                    if (ent.Geometry.GeometryType != EntityGeomType.kCurveEntities)
                    {
                        ent.Accept = false;
                    }
                };
                jig.MouseMove = mouseMovement;
                jig.OnCommand = (s, ent) =>
                {
                    Pelvira.AplicationServices.McContext.PopupNotification(ent.CommandID.ToString());
                };

                Pelvira.AplicationServices.McContext.PopupNotification(jig.GetText("ff"));
                var res = jig.GetPoint("Specify an edge of a solid");
                // Anything other than a normal pick or a menu command ends the test before the
                // picked object is used.
                if (res.Result != InputResult.ResultCode.Normal &&
                    res.Result != InputResult.ResultCode.Command)
                    return;
                var com = jig.GetCommand();
                // Adds the picked object to the selection; the command read above and the geometry
                // fetched below are discarded.
                McObjectManager.SelectionSet.AddToSelection(res.ObjectId);
                res.GeomParam.GetGeometry();
            }
            else
            if (test == 2)
            {
                // Creates the solid through its non-public constructor by reflection, adds it to
                // the document, then gives it a 100 by 50 by 25 box model and redraws it.
                var solid = (Mc3dSolid)Activator.CreateInstance(typeof(Mc3dSolid), nonPublic: true);
                McObjectManager.Add2Document(solid.DbEntity);
                var mbsolid = MakeBox(100.0, 50.0, 25.0);
                solid._Set3dModelFromModeler(mbsolid.MPtr.ToNativePtr());
                solid.DbEntity.Update();

                return;
            }
            else
            if (test == 1)
            {
                // Replaces the modeler body of the first selected solid with a 100 by 50 by 25 box
                // and redraws it.
                foreach (var obj in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var solid = obj.GetObjectOfType<Mc3dSolid>();
                    if (solid != null)
                    {
                        var mbsolid = MakeBox(100.0, 50.0, 25.0);
                        solid._Set3dModelFromModeler(mbsolid.MPtr.ToNativePtr());
                        solid.DbEntity.Update();
                        break;
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Runs the profile selector twice for regions, feeding the first pass's profile into the
        /// second pass's Init; the select results are ignored.
        /// </summary>
        [CommandMethod("smdebug")]
        public void smDebug()
        {
            SketchProfileSelector sel = new SketchProfileSelector();
            SketchProfile prof = null;
            for (int i = 0; i < 2; ++i)
            {
                sel.Init(false, SketchProfile.GeomType.Region, ModelingMode.ProjectOnPlane, prof);
                sel.Select("test", "2;1;-1;test/saf/nFinish/");
                prof = sel.Profile;
            }
        }
        /// <summary>
        /// Inserts a TestBoxFeature: chained to a picked solid that already carries one, or
        /// standing alone at the picked point.
        /// </summary>
        [Pelvira.Runtime.CommandMethod("smtest_boxftr")]
        public void command_InsBoxFeature()
        {
            var input = new Pelvira.DatabaseServices.InputJig() { For3d = true };
            var result = input.GetEntity("Укажите тело с фичами типа BoxFtr", (uint)(EntityGeomType.Face | EntityGeomType.kSurfaceEntities | EntityGeomType.kMesh));

            if (result.Result != Pelvira.DatabaseServices.InputResult.ResultCode.Normal)
                return;

            // The pick is taken to its host solid, and that solid is kept only if it casts to
            // TestBoxFeature; otherwise solid becomes null and the new feature stands alone.
            var solid = result.SnapedObjectId.GetObjectOfType<Mc3dSolid>();
            TestBoxFeature curBoxFeature = null;
            if (solid != null)
            {
                solid = solid.HostSolid;
                curBoxFeature = solid.Cast<TestBoxFeature>();

                if (curBoxFeature == null)
                    solid = null;
            }

            // The new feature refers to the last child of the host solid if it has children,
            // otherwise to the solid itself; with no box feature picked it stays McObjectId.Null.
            McObjectId refBody = McObjectId.Null;
            if (solid != null)
            {
                var children = solid.DbEntity.ChildrenIds;
                if (children.Count > 0)
                {
                    refBody = children.Last();
                }
                else
                {
                    refBody = solid.ID;
                }
            }

            var bf = new TestBoxFeature();
            // Only a chained feature is parented to the picked solid.
            if (curBoxFeature != null)
            {
                bf.DbEntity.ParentId = solid.ID;
            }

            // The feature is added to the active document before its reference body is set and
            // before it is moved.
            McDocumentsManager.GetActiveDoc().AddObject(bf.DbEntity);
            bf.SetLeftBox(refBody);

            // Only a stand-alone feature is moved, displaced from the origin by the picked point's
            // vector, so it sits where the user clicked.
            if (curBoxFeature == null)
            {
                bf.DbEntity.Transform(Pelvira.Geometry.Matrix3d.Displacement(result.Point.GetAsVector()));
            }
            // The entity is updated before OnEdit is called.
            bf.DbEntity.Update();
            bf.OnEdit();
        }
    }
}
