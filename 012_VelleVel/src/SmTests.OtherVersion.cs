/*
 * Provides test helpers and commands for the CAD platform. The static helpers write a sketch
 * profile or one or two solids into an MbModel and save it to a file with WriterC3D. They can also
 * build a box solid centred on the origin, or attach a solid to a document through an alien solid.
 * The smtest command runs one branch picked by a hard-coded mode value, and each branch exercises
 * a conversion or input path between document objects and the modeler's solids, faces, edges,
 * vertices and curves. The smdebug command reruns a profile selector, and smtest_boxftr places a
 * TestBoxFeature.
 */
using System.Linq;
using System.Data;
using System.Windows;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using Pelvira.AplicationServices;

using BelneNor;

using VelleVel.Extensions;

using Service = Pelvira.Mc3D.Service;




namespace VelleVel
{
    /// <summary>
    /// Holds static helpers that the command methods call, such as MakeBox. The command methods are
    /// instance methods that the platform registers through CommandMethod attributes.
    /// </summary>
    class SmTests
    {
        /// <summary>
        /// Writes only the first contour from GetMbContours, placed at the profile's own placement.
        /// LINQ First throws if the profile returns no contours.
        /// </summary>
        public static void SaveC3dSketchProfile(SketchProfile profile, string fileName)
        {
            MbModel model = new MbModel();

            MbPlaneInstance placedProfile = new MbPlaneInstance(
                profile.GetMbContours().First(),
                profile.GetPlacementC3d()
                );

            model.AddItem(placedProfile);

            // FileMode.Create overwrites an existing file. The using block closes the stream even
            // if WriteModel throws, so the file handle is not left open.
            using (System.IO.Stream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
            {
                WriterC3D.WriteModel(model, stream);
            }
        }

        public static void SaveC3dSolid(MbSolid solid, string fileName)
        {
            MbModel model = new MbModel();

            model.AddItem(solid);

            using (System.IO.Stream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
            {
                WriterC3D.WriteModel(model, stream);
            }
        }

        /// <summary>
        /// Creates and adds an alien solid to the document first, then assigns it the modeler body
        /// of the given solid through its native pointer.
        /// </summary>
        public static void AddCloneSolidToModel(MbSolid solid, McDocument document)
        {
            var alienSolid = Service.CreateAndAddAlienSolidToDoc(document);

            Service.Set3dModelForSolid(alienSolid, SmUtils.ToNativePtr(solid.MPtr), false);
        }

        /// <summary>
        /// Writes both solids into one model, adding solid1 before solid2.
        /// </summary>
        public static void SaveC3dSolid(MbSolid solid1, MbSolid solid2, string fileName)
        {
            MbModel model = new MbModel();

            model.AddItem(solid1);
            model.AddItem(solid2);

            using (System.IO.Stream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
            {
                WriterC3D.WriteModel(model, stream);
            }
        }

        /// <summary>
        /// Builds a parallelepiped from four points: a base corner at minus half of each length,
        /// and three points offset from it along X, Y and Z. For example, MakeBox(100, 50, 25)
        /// gives the corner (-50, -25, -12.5) and the points (50, -25, -12.5), (-50, 25, -12.5) and
        /// (-50, -25, 12.5). This is a 100 by 50 by 25 box centred on the origin.
        /// </summary>
        public static MbSolid MakeBox(double xLen, double yLen, double zLen)
         {
            var pnts = new MbCartPoint3D_StdVector();

            pnts.Add(new MbCartPoint3D(-xLen * 0.5, -yLen * 0.5, -zLen * 0.5));
            pnts.Add(new MbCartPoint3D(xLen * 0.5, -yLen * 0.5, -zLen * 0.5));
            pnts.Add(new MbCartPoint3D(-xLen * 0.5, yLen * 0.5, -zLen * 0.5));
            pnts.Add(new MbCartPoint3D(-xLen * 0.5, -yLen * 0.5, zLen * 0.5));

            var nameMaker = new MbSNameMaker();
            var shellType = ElementaryShellType.es_Parallelepiped;

            // The shell type is passed by ref because the parameter constructor requires it; the
            // name maker is handed in along with the points.
            var ap = new MbElementarySolidParams(ref shellType, pnts, nameMaker);
            var rs = new MbElementarySolidResults();

            // ElementarySolid fills rs rather than returning the solid, so the result is read back
            // from rs.
            ActionSolid.ElementarySolid(ap, rs);

            return rs.GetResultSolid();
        }

        [CommandMethod("smtest", CommandFlags.NoCheck | CommandFlags.NoPrintSpace | CommandFlags.Redraw)]
        public void smtestMethod()
        {
            // Only the branch matching this value runs. With 6, only the profile-selection branch
            // executes, and the other branches are reached only by changing this number.
            int mode = 6;
        
            
            if (mode == 9)
            {
                // Builds a face reference key from feature ID 1, appends feature 22 with the
                // record and sub-owner flags, and then reads back the full ID list.
                RefKeyFEV feIdKey = new RefKeyFEV();
                feIdKey.InitByFeatureID(RefKeyFEV.Topology.RKF_FACE, 1);
                feIdKey.AppendFeatureID(22, RefKeyFEV.FeatureMode.RKFF_RECORDURL | RefKeyFEV.FeatureMode.RKFF_SUBOWNER);
                var ids = feIdKey.AllFeatureIDs;
            }
            else if (mode == 8)
            {
                // Works on the first planar sketch in the current selection. It creates a new
                // profile linked to that sketch and lets the user toggle regions by picking
                // curves.
                foreach (var id in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var ps = id.GetObjectOfType<PlanarSketch>();
                    if (ps != null)
                    {
                        var profile = new SketchProfile();
                        // The profile is added to the document, made visible and updated before
                        // picking starts, so region changes can be redrawn as they happen.
                        profile.DbEntity.AddToCurrentDocument();
                        profile.ParentSketchID = ps.ID;
                        profile.DbEntity.Visibility = 1;
                        profile.DbEntity.Update();

                        var jig = new InputJig();
                        jig.For3d = true;
                        jig.Modeling3dMode = ModelingMode.GEOM_NEW_PLUS_MODELSOLID;
                        // Rejects every hovered object except the parent sketch, so picks are
                        // limited to curves of that sketch.
                        jig.MouseMove += (object o, InputEventArgs a) =>
                        {
                            a.Accept = false;
                            if (a.ObjectId != ps.ID)
                                return;

                            a.Accept = true;
                        };
                        McObjectManager.SelectionSet.ClearSelection();
                        InputResult ret;
                        // Only Cancel or Escape ends the loop; any other non-Normal result simply
                        // prompts again.
                        do
                        {
                            ret = jig.GetEntity("select curves for open profile", (uint)EntityGeomType.GT_ENTITY_INCURVE);

                            if (ret.Result == InputResult.ResultCode.Normal)
                            {
                                var list = new System.Collections.Generic.List<int>() { ret.Geometry.GSMarker };
                                // Each pick passes one GS marker, which either adds or removes a
                                // region. The entity is updated only when the call reports a
                                // change.
                                if (profile.AddOrRemoveRegionByGsMarkers(list))
                                    profile.DbEntity.Update();
                            }

                        } while (ret.Result != InputResult.ResultCode.Cancel && ret.Result != InputResult.ResultCode.Escape);

                        var c = profile.GetCurve(false);

                        // Stops after the first planar sketch, so further selected sketches are
                        // ignored.
                        break;
                    }
                }
            }
            else if (mode == 7)
            {
                // For the first selected solid, wraps its modeler body and checks every face, edge
                // and vertex. Each one is mapped back to platform geometry, and errorsCount grows
                // whenever the geometry type lacks the matching topology flag.
                foreach (var id in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var solid = id.GetObjectOfType<Mc3dSolid>();
                    if (solid != null)
                    {
                        var mbSolid = new MbSolid(SmUtils.RefItemFromNativePtr(solid._Get3dModelFromModeler()));

                        int errorsCount = 0;

                        var subFaces = new System.Collections.Generic.List<BelneNor.MbFace>();
                        mbSolid.GetFaces(subFaces);
                        foreach (var subFace in subFaces)
                        {
                            var feId = RefKeyFEV.FromNativeFEV(SmUtils.ToNativePtr(subFace.MPtr));
                            var cloneId = McObjectId.FromRefKey(solid.ID, feId);

                            var e = Service.GetGeometryForNativeFEV(SmUtils.ToNativePtr(subFace.MPtr));
                            // A face passes if any one of the three face flags is set, because the
                            // mask is ANDed and compared with zero.
                            if ((e.GeometryType & (EntityGeomType.GT_TOP_FACE | EntityGeomType.GT_TOP_NONMANIFOLD_FACE | EntityGeomType.GT_TOP_BOUNDING_FACE)) == 0)
                                errorsCount++;
                        }

                        var subEdges = new System.Collections.Generic.List<BelneNor.MbCurveEdge>();
                        mbSolid.GetEdges(subEdges);
                        foreach (var subEdge in subEdges)
                        {
                            var e = Service.GetGeometryForNativeFEV(SmUtils.ToNativePtr(subEdge.MPtr));
                            if ((e.GeometryType & EntityGeomType.GT_TOP_EDGE) == 0)
                                errorsCount++;
                        }

                        var subVertexs = new System.Collections.Generic.List<BelneNor.MbVertex>();
                        mbSolid.GetVertices(subVertexs);
                        foreach (var subVertex in subVertexs)
                        {
                            var e = Service.GetGeometryForNativeFEV(SmUtils.ToNativePtr(subVertex.MPtr));
                            if ((e.GeometryType & EntityGeomType.GT_TOP_VERTEX) == 0)
                                errorsCount++;
                        }

                        break;
                    }
                }

            }
            else if (mode == 6)
            {
                // Remembers the first selected solid as the object being edited, then clears the
                // selection before the profile selector starts.
                McObjectId idEditingObject = McObjectId.Null;

                foreach (var id in McObjectManager.SelectionSet.CurrentSelection)
                {
                    if (id.GetObjectOfType<Mc3dSolid>() != null)
                    {
                        idEditingObject = id;
                        break;
                    }
                }
                McObjectManager.SelectionSet.ClearSelection();


                SketchProfile spfForEdit = null;

                using (var selector = new SketchProfileSelector())
                {
                    // Resolves the hovered object to a history item, either directly or through
                    // the feature that owns the face, edge or vertex. The edited object itself and
                    // anything that depends on it are rejected.
                    selector.MouseMove += (object o, Pelvira.DatabaseServices.InputEventArgs a) =>
                    {
                        var ia = a;
                        var history = ia.ObjectId.GetObjectOfType<HistoryItem>();

                        if (history == null)
                            history = Service.GetFeatureObjectIdForFEV(ia.ObjectId).GetObjectOfType<HistoryItem>();

                        // When no solid was selected, idEditingObject stays null and every hovered
                        // object is accepted.
                        if (history != null && !idEditingObject.IsNull)
                        {
                            if (history.ID == idEditingObject)
                            {
                                ia.Accept = false;
                                return;
                            }

                            if (history.DoesDependOn(idEditingObject))
                                ia.Accept = false;
                        }
                    };

                    var selectResult = InputResult.ResultCode.Normal;
                    do
                    {
                        // The first pass initialises with GeomType.None and no profile. Later
                        // passes hand back the previous profile with GeomType.Region, so picking
                        // continues on the same profile.
                        var profileGeomType = SketchProfile.GeomType.None;
                        if (spfForEdit != null)
                            profileGeomType = SketchProfile.GeomType.Region;
                        var initResult = selector.Init(false, profileGeomType, ModelingMode.GEOM_OLD_PLUS_MODELSOLID, spfForEdit);
                        // A failed Init ends the selection loop at once.
                        if (!initResult)
                            break;

                        selectResult = selector.Select("Укажите зоны профиля", "1;1;1\nЗакончить\nFinish\n", EntityGeomType.GT_TREE_EDGE |
                                                                                                                EntityGeomType.GT_ENTITY_INCURVE |
                                                                                                                EntityGeomType.GT_TREE_TOP_CURVE);
                        // Finish with command 1 ends the loop, as does Cancel through the loop
                        // condition. Any other result runs another pass.
                        if (selectResult == InputResult.ResultCode.Finish && selector.CommandID == 1)
                            break;

                        spfForEdit = selector.Profile;
                        if (spfForEdit != null)
                            _ = spfForEdit.ProfileGeomType;

                    } while (selectResult != InputResult.ResultCode.Cancel);

                    // Read inside the using block, while the selector has not yet been disposed;
                    // it stays null if no profile was produced.
                    var isEmpty = spfForEdit?.IsEmpty;
                }
            }
            else if (mode == 5)
            {
                // Runs for every selected solid, not just the first. It counts the faces, edges
                // and vertices found through the solid body's GS markers, and wraps each one in
                // the modeler type that its object id reports.
                foreach (var id in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var solid = id.GetObjectOfType<Mc3dSolid>();
                    if (solid != null)
                    {
                        var mbSolid = new MbSolid(SmUtils.RefItemFromNativePtr(solid._Get3dModelFromModeler()));
                        int faceCount = 0, edgeCount = 0, vertexCount = 0;

                        var solidBody = solid.GetSolidBody();
                        if (solidBody != null)
                        {
                            // A missing body or marker list leaves all three counts at zero.
                            var gsMarkeres = solidBody.GetSubentsByMask(EntityGeomType.GT_ALL_FACES | EntityGeomType.GT_ALL_EDGES | EntityGeomType.GT_ALL_VERTEXS);
                            if (gsMarkeres != null)
                            {
                                foreach (var gsm in gsMarkeres)
                                {
                                    var objId = McObjectId.FromGsMarker(solid.ID, gsm);

                                    var fevPtr = SmUtils.RefItemFromNativePtr(Service.GetFEVNativePtr(objId));
                                    // A marker whose id is not a face, an edge or a vertex is
                                    // skipped without being counted.
                                    if (objId.IsFace)
                                    {
                                        var face = new MbFace(fevPtr);
                                        face.IsA();
                                        faceCount++;
                                    }
                                    else if (objId.IsEdge)
                                    {
                                        var edge = new MbCurveEdge(fevPtr);
                                        edge.IsA();
                                        edgeCount++;
                                    }
                                    else if (objId.IsVertex)
                                    {
                                        var vertex = new MbVertex(fevPtr);
                                        vertex.IsA();
                                        vertexCount++;
                                    }
                                }
                            }
                        }
                    }
                }                    
            }
            else if (mode == 4)
            {
                // Runs a round-trip check on each selected geometry curve. The curve goes to a
                // modeler curve and back, and the result is compared with the source; one Ok or
                // Fail notification is shown per curve.
                foreach (var id in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var curve = id.GetObjectOfType<Pelvira.DatabaseServices.StandardObjects.DbGeometry>();
                    if (curve != null)
                    {
                        bool isEquals = false;

                        var geomC3d = curve.Geometry.AsCurve();

                        var curve3dPointer = (geomC3d.To3dModelerCurve());
                        
                        var mbCurve3d = SmUtils.Curve3dFromNativePtr(curve3dPointer);
                        // If either conversion returns null, isEquals stays false and the curve is
                        // reported as Fail.
                        if (mbCurve3d != null)
                        {
                            var geomCurve3d = Curve3d.From3dModelerCurve(SmUtils.ToNativePtr(mbCurve3d.MPtr));
                            if (geomCurve3d != null)
                            {
                                isEquals = geomC3d.IsEqualGeometry(geomCurve3d);
                            }
                        }

                        if (isEquals)
                        {
                            McContext.PopupNotification("iTest4 - Ok!");
                        }
                        else
                        {
                            McContext.PopupNotification("iTest4 - Fail!");
                        }
                    }
                }
            }
            else if (mode == 3)
            {
                // Sets up a 3D jig with commands labelled Undo, Arc and Line. Its MouseMove
                // handler shows the cursor point and geometry type and rejects anything that is
                // not a tree edge.
                var jig = new InputJig();
                jig.For3d = true;
                jig.SetCommands("2;1;2;"
                                + "1/Отмена/Undo;"
                                + "2/Дуга/Arc;"
                                + "3/Линия/Line");
                // обработчик смены положения курсора
                jig.MouseMove += (object s, InputEventArgs ent) =>
                {
                    McContext.PopupNotification("\r\npt = " + ent.Point.ToString());
                    McContext.PopupNotification("\r\npt = " + ent.Geometry.GeometryType.ToString());

                    if (ent.Geometry.GeometryType != EntityGeomType.GT_TREE_EDGE)
                        ent.Accept = false;
                };
                jig.OnCommand += (object s, CommandEventArgs ent) =>
                {
                    McContext.PopupNotification(ent.CommandID.ToString());
                };

                // Shows the text entered for the "ff" prompt before the point pick begins.
                McContext.PopupNotification(jig.GetText("ff"));

                var result = jig.GetPoint("Specify an edge of a solid");

                // Both Normal and Finish count as a successful pick. The picked object is then
                // added to the selection and its geometry is read.
                if ((result.Result == InputResult.ResultCode.Normal)
                   || (result.Result == InputResult.ResultCode.Finish))
                {
                    var command = jig.GetCommand();
                    McObjectManager.SelectionSet.AddToSelection(result.ObjectId);

                    _ = result.GeomParam.GetGeometry();
                }

            }
            else if (mode == 2)
            {
                // Creates a new solid and adds it to the document, then gives it the body of a 100
                // by 50 by 25 box. The update is needed so the new body is shown.
                var a = new Mc3dSolid();
                Pelvira.DatabaseServices.McObjectManager.Add2Document(a.DbEntity);


                var m = MakeBox(100.0, 50.0, 25.0);
                a._Set3dModelFromModeler(SmUtils.ToNativePtr(m.MPtr));

                a.DbEntity.Update();

                return;

            }
            else if (mode == 1)
            {
                foreach (var id in McObjectManager.SelectionSet.CurrentSelection)
                {
                    var solid = id.GetObjectOfType<Pelvira.Mc3D.Mc3dSolid>();
                    if (solid != null)
                    {
                        // Replaces the body of the first selected solid with a fresh box; any
                        // further selected solids are left unchanged.
                        var m = MakeBox(100.0, 50.0, 25.0);
                        solid._Set3dModelFromModeler(SmUtils.ToNativePtr(m.MPtr));

                        solid.DbEntity.Update();



                        break;
                    }
                }

                return;

            }


        }

        [CommandMethod("smdebug", CommandFlags.NoCheck | CommandFlags.NoPrintSpace | CommandFlags.Redraw)]
        public void smDebug()
        {
            var selector = new SketchProfileSelector();

            SketchProfile? spf = null;

            // Runs the selector twice in Curve mode. The profile from the first pass is passed to
            // the second Init, and the result codes are not checked.
            for (int i=0; i < 2; i++)            
            {
                selector.Init(false, SketchProfile.GeomType.Curve, ModelingMode.GEOM_OLD_PLUS_MODELSOLID, spf);
                
                var rCode = selector.Select("test", "2;1;-1;test/saf/nFinish/");

                spf = selector.Profile;
            }
        }

        [CommandMethod("smtest_boxftr", CommandFlags.NoCheck | CommandFlags.NoPrintSpace | CommandFlags.Redraw)]
        public void command_InsBoxFeature()
        {
            var jig = new InputJig();
            jig.For3d = true;

            // Accepts any face, edge or vertex; anything other than a Normal pick ends the
            // command.
            var selectResult = jig.GetEntity("Укажите тело с фичами типа BoxFtr", (uint)(EntityGeomType.GT_ALL_FACES | EntityGeomType.GT_ALL_EDGES | EntityGeomType.GT_ALL_VERTEXS));
            if (selectResult.Result != InputResult.ResultCode.Normal)
                return;

            var pickedSolid = selectResult.SnapedObjectId.GetObjectOfType<Mc3dSolid>();
            TestBoxFeature? boxFtr = null;
            if (pickedSolid != null)
            {
                // Moves up to the host solid. If the host cannot be cast to TestBoxFeature,
                // pickedSolid is cleared, so the new feature is created on its own and not as a
                // child.
                pickedSolid = pickedSolid.HostSolid;

                boxFtr = pickedSolid.Cast<TestBoxFeature>();
                if (boxFtr == null)
                    pickedSolid = null;

            }

            var idLeftBox = McObjectId.Null;
            if (pickedSolid != null)
            {
                // The left box is the last child of the picked feature, or the feature itself when
                // it has no children. It stays Null when there is no feature to attach to.
                var childs = pickedSolid.DbEntity.ChildrenIds;
                if (childs.Count > 0)
                {
                    var child1 = childs.Last();
                    idLeftBox = child1;
                }
                else
                    idLeftBox = pickedSolid.ID;
            }

            {
                var a = new TestBoxFeature();
                // The new feature is parented to the picked feature only when one was found, and
                // it is added to the active document before its left box is set.
                if (boxFtr != null)
                    a.DbEntity.ParentId = pickedSolid.ID;

                McDocumentsManager.GetActiveDoc().AddObject(a.DbEntity);

                a.SetLeftBox(idLeftBox);

                // Only a standalone feature is moved, by displacing it from the origin to the
                // picked point. A child feature keeps its default position.
                if (boxFtr == null)
                    a.DbEntity.Transform(Matrix3d.Displacement(selectResult.Point.GetAsVector()));

                a.DbEntity.Update();

                // OnEdit runs after Update, so editing starts from the stored and displayed state.
                a.OnEdit();
            }

        }

    }
}
