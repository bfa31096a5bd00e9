/*
 * Defines a sheet-metal plate feature that builds a solid from the closed contours of a sketch
 * profile and keeps its thickness in step with a document variable. BuildSolid gets the profile
 * from the profile container and picks the thickness: it measures it from the face paired with the
 * sketch face when InThickness holds, and otherwise uses the stored value. It then creates a sheet
 * solid, runs a reference-key algorithm on it and plates the result. write always stores layout
 * 3.1; read accepts 3.x and hands major version 2 to ReadMajor2. GetDependsOn and
 * OnGetReactorsToThis expose the profile and variable ids that OnReactor and UpdateVariables use
 * to move the thickness between the feature and the variable.
 */
using Pelvira;
using Pelvira.CreateOptions;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using BelneNor;
using System;
using System.Collections.Generic;
using Pelvira.CustomEntityData;
using Pelvira.Geometry;
using Pelvira.Geometry.Curve2d;
using Pelvira.Mc3D.Sketch;
using Pelvira.Readers;
using Pelvira.TransactionManager;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    [CustomEntity("074E06C1-0285-4B72-8C26-9680D380089A", "SmPlate", "VelleVel.Resources.Strings.resources/SmPlate")]
    public class SmPlate : SmSheetMetalFeature, ISmPlate
    {
        /// <summary>
        /// Stored thickness, used only when InThickness is false; otherwise BuildSolid measures the
        /// thickness from the faces.
        /// </summary>
        private double m_thickness = 5;
        /// <summary>
        /// When true, the thickness comes from the face pair, and UpdateVariables drops any
        /// thickness variable.
        /// </summary>
        private bool m_inThickness = true;
        /// <summary>
        /// Assigned only here in the constructor, so the same instance is read, written and queried
        /// for the whole life of the feature.
        /// </summary>
        private ProfileContainer m_profileContainer;

        /// <summary>
        /// Id of the document variable bound to the thickness; UpdateVariables sets it to Null
        /// while InThickness holds.
        /// </summary>
        public McObjectId m_idVarThickness;

        /// <summary>
        /// Set by each BuildSolid call to true when no paired face is found for the sketch face.
        /// </summary>
        private bool m_onlySetThickness;

        public SmPlate() : this(0) { }

        public SmPlate(CreateObjectFlags flags) : base(5)
        {
            Name = Resources.Strings.SmPlate;
            m_profileContainer = new ProfileContainer();
            AddToGeometryContainerCollection(m_profileContainer);
        }

        public static Guid TypeID { get { return McCustom3dFeature.GetTypeID(typeof(SmPlate)); } }

        public override string _SystemName { get { return nameof(SmPlate); } }

        public double Thickness
        {
            get { return m_thickness; }
            set { this.ChangeValue(ref m_thickness, value); }
        }

        public bool InThickness
        {
            get { return m_inThickness; }
            set { this.ChangeValue(ref m_inThickness, value); }
        }

        public override string GetClassName()
        {
            return Resources.Strings.SmPlate;
        }
        #region Profile
        /// <summary>
        /// Setting the id goes through the container, which also receives this feature.
        /// </summary>
        public McObjectId ProfileID {
            get { 
                return m_profileContainer.ID; }
            set
            {
                m_profileContainer.SetProfileID(value, this);
            }
        }
        #endregion

        #region Write and Read

        public override hresult write(McStream stream)
        {
            // The write order must match read: version, base data, thickness, flag, profile
            // container, variable id, block end.
            if (!stream.PutVersion(3, 1))
                return hresult.e_Fail;
            if (base.write(stream).IsFailure())
                return hresult.e_Fail;
            if (!stream.PutDouble(m_thickness))
                return hresult.e_Fail;
            if (!stream.PutBool(m_inThickness))
                return hresult.e_Fail;
            if (m_profileContainer.write(stream).IsFailure())
                return hresult.e_Fail;
            stream.PutId(m_idVarThickness);
            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Fail;
            return hresult.s_Ok;
        }

        public override hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short major, out short minor))
                return hresult.e_FileNotCorrect;

            // Version 2 data is dispatched before base.read, because the old layout starts with
            // different base data.
            if (major == 2)
                return ReadMajor2(stream);
            if (major != 3)
                return hresult.e_FileNotCorrect;

            if (base.read(stream).IsFailure())
                return hresult.e_Fail;
            if (!stream.GetDouble(out double thickness))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool inThickness))
                return hresult.e_Fail;
            // Captured before the container reads, so a changed profile reference can be detected
            // afterwards.
            var oldID = m_profileContainer.ID;
            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_Fail;
            // Reset first so that 3.0 data, which has no variable id, leaves no earlier id behind.
            m_idVarThickness = McObjectId.Null;
            if(minor >= 1)
                if(!stream.GetId(ref m_idVarThickness))
                    return hresult.e_Fail;
            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;
            // The read values are compared with the current fields before they are stored; for
            // example, a stored 5 and a read 6 marks the geometry changed. Because of
            // short-circuiting, UpdateGeometry runs only when nothing earlier in the condition
            // differed.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.eNormalMode)
                if (m_thickness != thickness || m_inThickness != inThickness || oldID != m_profileContainer.ID || m_profileContainer.UpdateGeometry())
                    GeomChanged = true;
            m_thickness = thickness;
            m_inThickness = inThickness;
            return EndRead();
        }

        /// <summary>
        /// No reference-key algorithm is supplied for this feature.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
        {
            return null;
        }
        #endregion
        public bool OnlySetThickness { get { return m_onlySetThickness; } }
        #region Solid Builder

        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            // The created solid is always reported for union with the current solid.
            NeedToUniteCreateSolid = true;
            QueryFevGeometryDependsOn();
            BendsData = null;
            m_profileContainer.UpdateGeometry();
            SketchProfile sketchProfile = m_profileContainer.GetProfile();
            if (sketchProfile == null)
            {
                accErrorStatus(MbResultType.rt_ParameterError, Resources.Strings.SmBuildResult_NoProfile);
                return MbResultType.rt_ParameterError;
            }
            // Only closed contours count; a profile with none stops the build with a parameter
            // error.
            MbContour_RPArray m_contours = sketchProfile.GetCloseContoursC3D();
            if (m_contours.Size == 0)
            {
                accErrorStatus(MbResultType.rt_ParameterError, Resources.Strings.SmBuildResult_NoContour);
                return MbResultType.rt_ParameterError;
            }
            var placement = sketchProfile.GetPlacementC3d();
            var baseFace = sketchProfile.ParentSketch.PlanarEntityID.ConvertToC3D<MbFace>();
            // A null result means the sketch face has no paired face, so the thickness cannot be
            // measured.
            var secondFace = ActionSheet.FindPairBendFace(baseFace);
            m_onlySetThickness = secondFace == null;
            double thickness_ = m_thickness;
            // Going through the setter turns in-thickness mode off for good, so later builds use
            // m_thickness.
            if (OnlySetThickness)
                InThickness = false;
            // For example, with faces 2 apart the plate gets thickness 2 whatever m_thickness
            // holds.
            if (m_inThickness)
                thickness_ = ActionSheet.GetDistanceIfSameAndOpposite(baseFace, secondFace);
            currentSolid = null;
            // Bend factor and radius are fixed. The sides run from 0 to the thickness, so the
            // sheet extends from the sketch plane by the thickness.
            MbSheetMetalValues values = new MbSheetMetalValues()
            {
                k = 0.4,
                radius = 3.0,
                thickness = thickness_,
                side1 = new MbSweptSide(0),
                side2 = new MbSweptSide(thickness_),
            };
            List<MbSMBendNames> names_ = new List<MbSMBendNames>();
            MbSNameMaker_RPArray id_makers = new MbSNameMaker_RPArray();
            id_makers.Add(new MbSNameMaker(1));
            MbSolid createSolid = null;
            // The contours are passed as a new array wrapping the same list.
            var resultType = ActionSheet.CreateSheetSolid(placement, new MbContour_RPArray(m_contours), true,
                values, id_makers, new MbSMBendNames_RPArray(names_), ref createSolid);
            if (resultType != MbResultType.rt_Success)
            {
                accErrorStatus(resultType, "");
                return resultType;
            }
            bool useProfile;
            // Runs on the intermediate sheet solid before it is plated; disposal follows Run.
            using (var alg = new RefKeyAlgorithm.CreateSheetSolidRKAlgorithm(createSolid, m_profileContainer, thickness_, out useProfile))
            {
                alg.Run();
            }
            // The plate step gets fresh values that carry only the two swept sides.
            values = new MbSheetMetalValues();
            values.side2 = new MbSweptSide(thickness_);
            values.side1 = new MbSweptSide(0);

            // Copy mode builds createdSolid as a new solid from createSolid.
            resultType = ActionSheet.SheetSolidPlate(createSolid, MbeCopyMode.cm_Copy, placement, m_contours, values, new MbSNameMaker_RPArray() { new MbSNameMaker() }, ref createdSolid);
            // The status is recorded on success as well as on failure.
            accErrorStatus(resultType, "");
            return resultType;
        }
        #endregion
        #region Read old
        /// <summary>
        /// Reads the older layout: OldRead replaces base.read, values go straight into the fields,
        /// there is no variable id, and GeomChanged is not set.
        /// </summary>
        private hresult ReadMajor2(McStream stream)
        {
            if (OldRead(stream).IsFailure())
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_thickness))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_inThickness))
                return hresult.e_Fail;
            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_Fail;
            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;
            return EndRead();
        }
        #endregion

        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            var dps = new List<McObjectId>();
            if(!m_profileContainer.ID.IsNull)
                dps.Add(m_profileContainer.ID);
            // The variable id is added only when the base class says variables belong in the list
            // for this call.
            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly) && !m_idVarThickness.IsNull)
                dps.Add(m_idVarThickness);
            return dps;
        }
        #region Reactors

        /// <summary>
        /// Clears the list, then registers only the thickness variable as a reactor source.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            idsFrom.Clear();
            if (!m_idVarThickness.IsNull)
                idsFrom.Add(m_idVarThickness);
            return false;
        }

        public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);
            if (EventType != McCustom3dFeature.ReactorType.McDbObject)
                return;
            // Ignores changes from objects that are not variables.
            if (!ObjFrom.IsKindOf(m_variableGuid))
                return;
            var docVars = ID.IdHostDoc.GetObjectOfType<McDocument>()?
                .GetDocumentVariablesManager(Pelvira.DatabaseServices.Constraints.Constraint2dNetType.ng);
            if (docVars == null)
                return;
            if (ObjFrom.ID == m_idVarThickness)
            {
                double thickness = m_thickness;
                // The variable is applied only in stored-thickness mode, bounded to the range 0 to
                // MaxLength; a successful update replaces m_thickness.
                if (!m_inThickness && ProcessReactorForVariable(docVars, EventType, ObjFrom.ID, m_idVarThickness, ref thickness, 0, MaxLength))
                {
                    m_thickness = thickness;
                    return;
                }
            }
        }

        protected override void UpdateVariables()
        {
            var docVars = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Pelvira.DatabaseServices.Constraints.Constraint2dNetType.ng);
            if (docVars == null)
                return;
            // In-thickness mode detaches and forgets the variable, since the thickness then comes
            // from geometry.
            if (m_inThickness)
            {
                docVars.DeleteVariable(m_idVarThickness, DeletionMethod.Detach);
                m_idVarThickness = McObjectId.Null;
            }
            else
                docVars.OnUpdateVariable(ID, ref m_idVarThickness, m_thickness, 0, MaxLength, VariableValueType.Positive, Resources.Strings.param_thickness);
        }

        public McObjectId ThicknessVarID {get{ return m_idVarThickness; }}
        #endregion
    }
}
