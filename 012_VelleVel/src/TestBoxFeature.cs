/*
 * Defines a custom 3D feature that builds a cube whose side is m_dSide and places it along the X
 * axis of its host solid, after a chain of boxes linked from right to left. Each box stores the id
 * of the box to its left. Its left offset is that box's right offset, found by walking the chain,
 * and its right offset adds its own side. The link and the side are saved in a versioned stream.
 * Each box registers as a reactor on its left neighbour, so geometry or position changes there
 * flag this box for rebuild. When the model is built, vertices get reference keys first, then
 * edges are keyed from their vertex keys, then faces from their edge keys.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;

using BelneNor;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    [CustomEntity("11122222-C072-49C9-B70A-CC7B586A02EA", "TestNet3dFeature", "Net.Box")]
    class TestBoxFeature : McCustom3dFeature
    {
        /// <summary>
        /// Id of the box directly to the left. A null id means this box starts the chain at offset
        /// 0. The field is persisted by write/read and drives GetDependsOn, OnGetReactorsToThis and
        /// LeftOffset.
        /// </summary>
        private McObjectId m_idPrevBox = new McObjectId();
        /// <summary>
        /// Cube edge length, which is also this box's width along X in the chain.
        /// </summary>
        private double m_dSide = 10.0;

        #region Constructors
        public TestBoxFeature()
        {
            onCreate();
        }
        public TestBoxFeature(CreateObjectFlags flags)
        {
            onCreate(flags);
        }
        private void onCreate(CreateObjectFlags flags = CreateObjectFlags.Default)
        {
        }
        #endregion

        public override string GetClassName()
        {
            return "TestBoxFeature";
        }
        /// <summary>
        /// Writes the version block, then base data, the left-box id and the side. read must
        /// consume the fields in exactly this order.
        /// </summary>
        public override hresult write(McStream S)
        {
            S.PutVersion(1, 0);
            base.write(S);
            S.PutId(m_idPrevBox);

            S.PutDouble(m_dSide);

            S.WriteVersionBlockEnd();
            return hresult.s_Ok;
        }
        #region StreamIO

        public override hresult read(McStream S)
        {
            // Only major version 1 is accepted; the minor version is ignored. A bad header returns
            // before any base data is read.
            if (S.GetVersion(out short Ver1, out short Ver2) == false) return hresult.e_InvalidInputData;
            if (Ver1 != 1) return hresult.e_InvalidInputData;
            base.read(S);
            S.GetId(ref m_idPrevBox);

            S.GetDouble(out m_dSide);

            S.ReadVersionBlockEnd();
            _EndRead();
            return hresult.s_Ok;
        }
        #endregion

        /// <summary>
        /// Declared with new rather than override, so only calls made through a TestBoxFeature
        /// reference reach it. It returns null, not an empty list, when there is no left box.
        /// </summary>
        public new List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            if (m_idPrevBox.IsNull)
                return null;

            return new List<McObjectId> { m_idPrevBox };
        }

        /// <summary>
        /// Reacts only to update events from the left box. A geometry cause sets GeomChanged and a
        /// position cause sets PosChanged, and one event can set both.
        /// </summary>
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            if (ObjFrom.ID == m_idPrevBox)
            {
                if (EventType == ReactorType.ObjectUpdate)
                {
                    TestBoxFeature testBoxFeature = ObjFrom.Entity as TestBoxFeature;
                    if (testBoxFeature != null)
                    {
                        if ((testBoxFeature.ObjectModelChangeCause & Pelvira.Mc3D.McItemModelChangeCause.Mc3dItemModelChangeCauseGeometry) != 0)
                            GeomChanged = true;
                        if ((testBoxFeature.ObjectModelChangeCause & Pelvira.Mc3D.McItemModelChangeCause.Mc3dItemModelChangeCausePosition) != 0)
                            PosChanged = true;
                    }
                }
            }
        }
        /// <summary>
        /// Adds the left-box id to the caller's list so the framework routes that object's events
        /// to OnReactor. It returns false and adds nothing when there is no link.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            if (m_idPrevBox.IsNull)
                return false;

            idsFrom.Add(m_idPrevBox);
            return true;
        }

        /// <summary>
        /// Returns true with no change if idLB is already linked. Returns false if idLB is not a
        /// TestBoxFeature or belongs to a different host solid. Otherwise it moves the reactor from
        /// the old left box to the new one and marks the geometry as changed.
        /// </summary>
        public bool SetLeftBox(McObjectId idLB)
        {
            if (idLB == m_idPrevBox)
                return true;

            TestBoxFeature testFeature = idLB.GetObjectOfType<TestBoxFeature>();
            if (testFeature == null)
                return false;

            if (testFeature.HostSolidID != HostSolidID)
                return false;

            GeomChanged = true;
            if (!m_idPrevBox.IsNull)
                m_idPrevBox.RemoveReactor(ID, true);
            m_idPrevBox = idLB;
            m_idPrevBox.AddReactor(ID, true);
            return true;
        }

        #region Properties

        /// <summary>
        /// Example: box A (side 10, no left box) has right offset 10, and box B (side 5, left of it
        /// A) has right offset 15, so a box linked to B starts at X = 15.
        /// </summary>
        public double RightOffset
        {
            get { return LeftOffset + m_dSide; }
        }

        public double LeftOffset
        {
            get
            {
                // A missing or unreadable left box yields 0; the unreadable case also writes a
                // debug message. Either way the chain restarts at the host origin.
                if (m_idPrevBox.IsNull)
                    return 0;
                TestBoxFeature leftBox = m_idPrevBox.GetObjectOfType<TestBoxFeature>();
                if (leftBox == null)
                {
                    McContext.DebugOutputMessage("Can't get the box in the left");
                    return 0;
                }
                return leftBox.RightOffset;
            }
        }

        public double CubeSide
        {
            get { return m_dSide; }
            set
            {
                // Changes within Service.dTol3d are ignored, so tiny edits do not trigger a
                // rebuild.
                if (Util.FEQ(value, m_dSide, Service.dTol3d))
                    return;
                GeomChanged = true;
                m_dSide = value;
            }
        }

        /// <summary>
        /// Forwards to the base flag. The reactor and the setters in this class write to it.
        /// </summary>
        public override bool PosChanged
        {
            get { return base.PosChanged; }
            set { base.PosChanged = value; }
        }

        public override bool GeomChanged
        {
            get { return base.GeomChanged; }
            set { base.GeomChanged = value; }
        }
        #endregion



        /// <summary>
        /// The host solid uses its own ECS. A child takes the host's ECS, combines it with a
        /// displacement of LeftOffset along X and stores the result as the internal feature
        /// transform. The success flag comes from the host's GetECS.
        /// </summary>
        public override bool GetECS(out Matrix3d tfm)
        {
            bool iOK = false;

            if (HostSolidID == ID)
                iOK = base.GetECS(out tfm);
            else
            {
                iOK = ((McEntity)HostSolid.Cast<TestBoxFeature>()).GetECS(out tfm);
                Matrix3d tfmDisplacement = Matrix3d.Displacement(new Vector3d(LeftOffset, 0, 0));
                tfm = tfmDisplacement.PreMultiplyBy( tfm);
                _SetInternalFeratureTfm(tfm);
            }
            return iOK;
        }


        //Update feature
        public override hresult OnUpdate()
        {
            bool updateByMyself;
            hresult hr;
            hresult updRes;
            // If the prolog reports that the update should stop, its hresult is returned directly.
            if (!_UpdateProlog(out updateByMyself, out hr, out updRes))
                return hr;

            hresult res = hr;

            var geomChanged = GeomChanged;
            var posChanfged = PosChanged;

            // The prolog's result stands unless the epilog returns s_False, in which case the
            // update result from the prolog is returned instead.
            if (_UpdateEpilog() == hresult.s_False)
                res = updRes;

            return res;
        }

        /// <summary>
        /// On the host solid with children, first asks for an index. 0 edits the host itself and n
        /// (1..Count) forwards to child n-1; for example, with 3 children, input 2 edits kids[1].
        /// Unparsable or out-of-range input throws.
        /// </summary>
        public override hresult OnEdit(Point3d pnt, EditFlags lFlag)
        {
            InputJig jig = new InputJig();

            if (HostSolidID == ID)
            {
                List<McObjectId> kids = DbEntity.ChildrenIds;
                if (kids.Count > 0)
                {
                    jig.SetCommands("2;1;-1;1/0/0;");
                    InputResult rez = jig.GetPoint("Индекс подкуба для редактирования (0.." + kids.Count.ToString() + ")");
                    if (rez.Result != InputResult.ResultCode.Point && rez.Result !=
                        InputResult.ResultCode.Command)
                        throw new Exception();

                    var cmd = jig.GetCommand();

                    int indx = -1;
                    if (Int32.TryParse(cmd.UserInput, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out indx))
                    {
                        if (indx < 0 || indx > kids.Count)
                            indx = -1;
                    }
                    if (indx < 0)
                        throw new Exception();

                    if (indx > 0)
                    {
                        return kids[indx - 1].GetObjectOfType<TestBoxFeature>().OnEdit();
                    }
                }
            }

            // Editing is bracketed by the prolog/BeginEdit3dItem and the epilog/EndEdit3dItem.
            // Exceptions in between are swallowed, so the closing calls still run.
            _EditProlog_ForProfileBaseedFeature();
            Service.BeginEdit3dItem(ID);

            McObjectManager.UpdateAll();
            try
            {
                // The current side is placed in the command string as the prompt's default value.
                jig.SetCommands("2;1;-1;1/" + CubeSide.ToString() + "/S;");
                InputResult rez = jig.GetPoint("Новая длина стороны куба");
                if (rez.Result == InputResult.ResultCode.Point || rez.Result == InputResult.ResultCode.Command)
                {
                    var cmd = jig.GetCommand();
                    // Input from any command other than id 1 is parsed as the new side. Parsing
                    // uses the invariant culture and AllowDecimalPoint only, so a sign or exponent
                    // makes it fail and leaves the side unchanged.
                    if (cmd.CommandID != 1)
                    {
                        double d = 0;
                        if (Double.TryParse(cmd.UserInput, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out d))
                        {
                            CubeSide = d;
                        }
                    }
                }
            }
            catch
            {
            }

            _EditEpilog_ForProfileBaseedFeature();
            Service.EndEdit3dItem(ID);

            return hresult.s_Ok;
        }

        public override string _SystemName
        {
            get { return "Box"; }
        }
        //Create 3D model

        public override nint BuildFeature3dModel(nint TargetModel3d_wcs)
        {
            // The ECS already includes LeftOffset for child boxes. A further half-side X
            // displacement is added before the solid is transformed.
            Matrix3d wcs_tfm;
            GetECS(out wcs_tfm);

            Matrix3d tfmDisplacement = Matrix3d.Displacement(new Vector3d(m_dSide/2,0,0));
            wcs_tfm = wcs_tfm.PostMultiplyBy(tfmDisplacement);

            MbSolid brick = SmTests.MakeBox(m_dSide, m_dSide, m_dSide);

            // Vertex keys are numbered 0, 1, 2… in the order GetVertices returns them.
            uint Record_NumFEVs = 0;
            ICollection<MbVertex> vertices = new List<MbVertex>();
            brick.GetVertices(vertices);
            foreach (MbVertex v in vertices)
            {
                RefKeyFEV fevPoint = new RefKeyFEV();
                fevPoint.InitByFeatureID(RefKeyFEV.Topology.Vertex);
                fevPoint.AppendData(Record_NumFEVs++);
                fevPoint.SetToNativeFEV(SmUtils.ToNativePtr(v.MPtr));
            }

            var edges = new List<MbCurveEdge>();
            brick.GetEdges(edges);

            // Each edge key is built from the keys of both its vertices, so the vertex loop must run first.
            foreach (MbCurveEdge edge in edges)
            {
                MbVertex V0 = edge.GetVertex(0);
                MbVertex V1 = edge.GetVertex(1);
                RefKeyFEV keyPt0 = RefKeyFEV.FromNativeFEV(SmUtils.ToNativePtr(V0.MPtr));
                RefKeyFEV keyPt1 = RefKeyFEV.FromNativeFEV(SmUtils.ToNativePtr(V1.MPtr));

                RefKeyFEV fevEdge = new RefKeyFEV();
                fevEdge.InitByElemID(RefKeyFEV.Topology.Edge, 44);
                fevEdge.AppendComposite(0, new List<RefKeyFEV> { keyPt0, keyPt1 }, 0);
                fevEdge.SetToNativeFEV(SmUtils.ToNativePtr(edge.MPtr));
            }

            var faces = new List<MbFace>();
            brick.GetFaces(faces);

            foreach (MbFace face in faces)
            {
                // Each face key is built from the keys of the first two edges of its loop 0, which
                // were set in the edge loop above.
                var e0 = face.GetEdgeByIndex(0, 0);
                var e1 = face.GetEdgeByIndex(0, 1);

                RefKeyFEV keyFEVEdge0 = RefKeyFEV.FromNativeFEV(SmUtils.ToNativePtr(e0.MPtr));
                RefKeyFEV keyFEVEdge1 = RefKeyFEV.FromNativeFEV(SmUtils.ToNativePtr(e1.MPtr));

                RefKeyFEV fevFace = new RefKeyFEV();
                fevFace.InitByFeatureID(RefKeyFEV.Topology.Face);
                fevFace.AppendComposite(0, new List<RefKeyFEV> { keyFEVEdge0, keyFEVEdge1 }, 0);
                fevFace.SetToNativeFEV(SmUtils.ToNativePtr(face.MPtr));
            }

            // Keys are assigned to the native model before it is transformed and combined.
            Service.AssignRefKeysToNative3dModel(SmUtils.ToNativePtr(brick.MPtr));

            if (brick == null)
                return new IntPtr(0);

            // The ECS is converted and applied to the solid. The solid and the target model are
            // then passed to BooleanOpenNative, and the resulting native pointer is returned.
            var nwcs_tfm = SmUtils.ToC3d(wcs_tfm);
            brick.Transform(nwcs_tfm, new MbRegTransform());
            return SmUtils.ToNativePtr( (new MbSolid(SmUtils.RefItemFromNativePtr(Service.BooleanOpenNative(TargetModel3d_wcs, SmUtils.ToNativePtr(brick.MPtr), BoolOperType.Mc3dNone)))).MPtr );
        }
    }
}
