/*
 * Builds a sheet-metal plate solid from a closed profile contour and stores its settings in a
 * versioned stream. The plate height is either the stored thickness or, when InThickness is set,
 * the distance from the profile face to its paired bend face. BuildSolid reads the profile, works
 * out that height, creates a sheet solid, runs CreateSheetSolidRKAlgorithm on it and then builds
 * the final plate. The thickness can be linked to a document variable: UpdateVariables creates or
 * deletes it, GetDependsOn and OnGetReactorsToThis report its ID, and OnReactor copies a changed
 * value back into the thickness.
 */
using Pelvira;
using Pelvira.CustomEntityData;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using VelleVel.Resources;
using BelneNor;
using System;
using System.Collections.Generic;

using VelleVel.RefKeyAlgorithm;
using VelleVel.Extensions;
using VelleVel.Helpers;

namespace VelleVel
{
    /// <summary>
    /// Registers the class as a custom entity under a fixed GUID, with its display name taken from
    /// the Strings resources.
    /// </summary>
    [CustomEntity("074E06C1-0285-4B72-8C26-9680D380089A", "SmPlate", typeof(Strings), "SmPlate")]
    public class SmPlate : SmSheetMetalFeature, ISmPlate
    {
        /// <summary>
        /// Set in the constructor and added to the geometry container collection, so it is not null
        /// once the object exists.
        /// </summary>
        private ProfileContainer m_profileContainer;
        /// <summary>
        /// ID of the document variable that drives the thickness. It is Null when no variable
        /// exists and is cleared whenever InThickness is true.
        /// </summary>
        public McObjectId m_idVarThickness;

        public SmPlate() : this(default(CreateObjectFlags)) { }

        /// <summary>
        /// Default fixed thickness; it is used as the plate height only while m_inThickness is
        /// false.
        /// </summary>
        double m_thickness = 5.0;
        bool m_inThickness = true;

        public SmPlate(CreateObjectFlags flags) : base(5) 
        {
            this.Name = Strings.SmPlate;
            AddToGeometryContainerCollection(m_profileContainer = new ProfileContainer());
        }
        public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmPlate));

        public override string _SystemName => "SmPlate";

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
        public override string GetClassName() => Strings.SmPlate;
        public McObjectId ProfileID
        {
            get { return m_profileContainer.ID; }
            set { m_profileContainer.SetProfileID(value, this); }
        }
        /// <summary>
        /// The write order must match read for version 3: version header, base data, thickness,
        /// InThickness flag, profile container, variable ID, block end.
        /// </summary>
        public override hresult write(McStream stream)
        {
            if (!stream.PutVersion(3, 1))
                return hresult.eFail;
            if (base.write(stream).IsFailure())
                return hresult.eFail;
            if (!stream.PutDouble(m_thickness))
                return hresult.eFail;
            if (!stream.PutBool(m_inThickness))
                return hresult.eFail;
            if (m_profileContainer.write(stream).IsFailure())
                return hresult.eFail;
            stream.PutId(m_idVarThickness);
            if (!stream.WriteVersionBlockEnd())
                return hresult.eFail;

            return hresult.eOk;
        }



        public override hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short majorVersion, out short minorVersion))
                return hresult.eInvalidArgs;
            // Version 2 streams use an older layout with no variable ID, so they go to ReadMajor2.
            if (majorVersion == 2)
                return ReadMajor2(stream);
            if (majorVersion != 3)
                return hresult.eInvalidArgs;

            if (base.read(stream).IsFailure())
                return hresult.eFail;

            if (!stream.GetDouble(out double thickness))
                return hresult.eFail;
            if (!stream.GetBool(out bool inThickness))
                return hresult.eFail;

            // Keeps the profile ID from before the read so a changed contour reference can be
            // detected below.
            var contourId = m_profileContainer.ID;
            if (m_profileContainer.read(stream).IsFailure())
                return hresult.eFail;

            // Reset first so a version 3.0 stream, which has no variable ID, leaves no stale ID
            // behind.
            m_idVarThickness = McObjectId.Null;
            if (minorVersion >= 1)
                if (!stream.GetId(ref m_idVarThickness))
                    return hresult.eFail;

            if (!stream.ReadVersionBlockEnd())
                return hresult.eFail;

            // The new values are still in locals, so they can be compared with the current fields.
            // For example, a stored thickness of 5 against a read value of 6 sets GeomChanged. If
            // nothing differs, GeomChanged is set only when the profile geometry itself updated.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.Modify)
                if (m_thickness != thickness ||
                    m_inThickness != inThickness ||
                    contourId != m_profileContainer.ID)
                    GeomChanged = true;
                else if (m_profileContainer.UpdateGeometry())
                    GeomChanged = true;

            this.m_thickness = thickness;
            this.m_inThickness = inThickness;

            return EndRead();
        }

        /// <summary>
        /// Returns no algorithm, because BuildSolid runs CreateSheetSolidRKAlgorithm itself.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
        {
            return null;
        }

        /// <summary>
        /// Set on each BuildSolid call; true when the profile face has no paired bend face.
        /// </summary>
        bool m_onlySetThickness = false;
        public bool OnlySetThickness => this.m_onlySetThickness;

        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, 
            out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        { 
            QueryFevGeometryDependsOn();

            BendsData = null;

            // Refreshes the profile geometry before the sketch is read, so the contour and plane
            // match the current profile.
            m_profileContainer.UpdateGeometry();
            var sketch = m_profileContainer.GetProfile();
            if (sketch == null)
            {
                NeedToUniteCreateSolid = true;
                return MbResultType.InconsistentSketch;
            }

            
            var contour3d = sketch.GetCloseContoursC3D();
            var plane = sketch.GetPlacementC3d();
            
            var enteredFaceID = sketch.ParentSketch.PlanarEntityID;
            var profileFace = enteredFaceID.ConvertToC3D<MbFace>();
            // A null result means there is no opposite face to measure against, so the height
            // cannot come from the part.
            var secondBendFace = ActionSheet.FindPairBendFace(profileFace);
            this.m_onlySetThickness = secondBendFace == null;

            double HeightPlate = m_thickness;
            // This goes through the property setter, so with no paired face the flag is stored as
            // false and m_thickness is used. For example, no pair and thickness 5 gives a 5 mm
            // plate.
            if (OnlySetThickness)
                InThickness = false;
            if (m_inThickness)
                HeightPlate = ActionSheet.GetDistanceIfSameAndOpposite(profileFace, secondBendFace);

            currentSolid = null;
            NeedToUniteCreateSolid = true;

            // A profile without a closed contour gives nothing to sweep.
            if (contour3d.Size == 0)
                return MbResultType.InconsistentSketch;
            // Only the first closed contour is checked for null.
            if (contour3d[0u] == null)
                return MbResultType.InconsistentSketch;

            // The sweep runs from the sketch plane (side1 at 0) to HeightPlate (side2), so the
            // plate sits on one side of the profile plane.
            MbSheetMetalValues values = new MbSheetMetalValues()
            {
                k = 0.4,  // Коэффициент положения нейтрального слоя
                radius = 3.0,
                thickness = HeightPlate,
                side1 = new MbSweptSide(0.0),
                side2 = new MbSweptSide(HeightPlate)
            };

            // Empty, because a flat plate has no bends to name.
            List<MbSMBendNames> myVerySpecialGreatList = new List<MbSMBendNames>();


            var contoursNamesArray = new MbSNameMaker_RPArray();
            // One name maker covers the single contour used to name the solid's faces.
            contoursNamesArray.Add(new MbSNameMaker(1, MbSNameMaker.ESides.SideNone, 0));

            MbSolid calcSolid = null;
            MbResultType result = ActionSheet.CreateSheetSolid(plane, new MbContour_RPArray(contour3d), true, values,
                      contoursNamesArray, new MbSMBendNames_RPArray(myVerySpecialGreatList), ref calcSolid);
            if (result != MbResultType.Ok)
                return result;

            // Runs on the intermediate solid before the final plate is built, using the profile
            // container and the computed height.
            using (var createSheetRKAlgorithm = new CreateSheetSolidRKAlgorithm(calcSolid, m_profileContainer,
                HeightPlate, out bool isInversedHeigthDirection))
                createSheetRKAlgorithm.Run();

            MbSheetMetalValues sheetMetalValues = new MbSheetMetalValues();
            sheetMetalValues.side2 = new MbSweptSide(HeightPlate);
            sheetMetalValues.side1 = new MbSweptSide(0.0);

            // Builds the returned solid from calcSolid with copy mode and the same 0 to
            // HeightPlate sides.
            result = ActionSheet.SheetSolidPlate(calcSolid, MbeCopyMode.Copy, plane, contour3d, sheetMetalValues, 
                new MbSNameMaker_RPArray() { new MbSNameMaker(null, null, null) }, ref createdSolid);

            return result;
        }

        //============================================================= Чтение файла



        private hresult ReadMajor2(McStream stream)
        {
            // The old layout reads base data through OldRead and has no variable ID, so
            // m_idVarThickness keeps its current value. Values go straight into the fields, with
            // no GeomChanged check.
            if (OldRead(stream).IsFailure())
                return hresult.eFail;

            if (!stream.GetDouble(out m_thickness))
                return hresult.eFail;
            if (!stream.GetBool(out m_inThickness))
                return hresult.eFail;

            if (m_profileContainer.read(stream).IsFailure())
                return hresult.eFail;

            if (!stream.ReadVersionBlockEnd())
                return hresult.eFail;

            return EndRead();
        }


        /// <summary>
        /// Lists the profile ID when set, then the thickness variable when
        /// NeedAddVarsToDependsOnList allows variables and the ID is not Null.
        /// </summary>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            var out_original = new List<McObjectId>();
            if (!m_profileContainer.ID.IsNull)
                out_original.Add(m_profileContainer.ID); ;

            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly) && !m_idVarThickness.IsNull)
                out_original.Add(m_idVarThickness);

            return out_original;
        }


        /// <summary>
        /// Перечисление идентификаторов объектов, изменение которых
        /// приведёт к необходимости обновить этот объект
        /// </summary>
        /// <param name="idsFrom"></param>
        /// <returns>всегда false</returns>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            // The list is cleared first, so after the call it holds at most the thickness variable
            // ID.
            idsFrom.Clear();
            if (!m_idVarThickness.IsNull)
                idsFrom.Add(m_idVarThickness);

            return false;
        }

        // ----------- Сдвиг по переменным толщины пластины
        public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
        {
            // The base handler runs first, before any early return below.
            base.OnReactor(ObjFrom, EventType);

            DocumentVariablesManager dvManager =
                this.ID.IdHostDoc.GetObjectOfType<McDocument>()?.
                    GetDocumentVariablesManager(Constraint2dNetType.Type2);
            if (dvManager == null)
                return;

            // Events from any object other than the linked thickness variable are ignored.
            if (ObjFrom.ID != this.m_idVarThickness)
                return;

            double newThickness = m_thickness;
            // The variable only drives the thickness while InThickness is false. The value is
            // limited to the range 0 to MaxLength, and m_thickness changes only when
            // ProcessReactorForVariable returns true.
            if (!m_inThickness)
                if (this.ProcessReactorForVariable(dvManager, EventType, ObjFrom.ID, m_idVarThickness,
                        ref newThickness, 0, MaxLength))
                    m_thickness = newThickness;
        }
        protected override void UpdateVariables()
        {
            DocumentVariablesManager dvManager =
                this.ID.IdHostDoc.GetObjectOfType<McDocument>()?.
                    GetDocumentVariablesManager(Constraint2dNetType.Type2);
            if (dvManager == null)
                return;

            // With InThickness set, the height comes from the part, so the variable and its
            // references are removed. Otherwise the variable is created or updated as a Distance
            // in the range 0 to MaxLength, using the current thickness.
            if (m_inThickness) // удалить все переменные, если есть
            {
                dvManager.DeleteVariable(m_idVarThickness, DeletionMethod.ClearAllReference);
                m_idVarThickness = McObjectId.Null;
            }
            else
                dvManager.OnUpdateVariable(ID, ref m_idVarThickness, m_thickness, 0, MaxLength,
                    VariableValueType.Distance, Strings.param_thickness);
        }
        // ---------- Свойства доступа к идентификаторам переменных
        public McObjectId ThicknessVarID => m_idVarThickness;
    }
}
