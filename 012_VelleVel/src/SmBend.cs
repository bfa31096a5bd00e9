/*
 * SmBend is a sheet-metal bend feature. It keeps one fixed face, a group of bend faces and a click
 * point, and turns them into a bent solid. The property setters wrap container updates in
 * ChangeGeometry and, while the entity is outside a document, copy the parent id from the given
 * faces. write stores a version 3 block, and read accepts versions 2 and 3 in that same field
 * order. BuildSolid converts the bend faces into bends and bends the current solid about the
 * chosen face. GetRefKeyAlgorithm then keys the topology that the bend produced.
 */
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using Strings = VelleVel.Resources.Strings;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    [CustomEntity(
             "EEDF7452-1458-492F-AEFD-FCCCFBFBDB2B",
             "SmBend",
             "VelleVel.Resources.Strings.resources/SmBend")]
    public class SmBend : SmSheetMetalFeature, ISmBend, ISmBendCommon, ISmFeature
    {

        /// <summary>
        /// Face that stays in place during the bend. When it is empty, BuildSolid uses the last
        /// bend face instead.
        /// </summary>
        private FEVContainer m_fixedFace;
        private FEVContainerGroup m_bendFaces;
        /// <summary>
        /// Point that sets the bend direction; it is serialized between the base data and the two
        /// containers.
        /// </summary>
        private Point3d m_clickPoint;

        #region  Constructor

        public SmBend() : this(CreateObjectFlags.Default) { }
        public SmBend(CreateObjectFlags flags) : base(4)
        {
            Name = Strings.SmBend;

            m_fixedFace = new FEVContainer();
            m_bendFaces = new FEVContainerGroup();

            // Both containers are registered here so that read can later swap each registered
            // object for a freshly read one.
            AddToGeometryContainerCollection(m_fixedFace);
            AddToGeometryContainerCollection(m_bendFaces);
        }
        #endregion

        #region Properties
        public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmBend));
        public override string _SystemName => "SmBend";

        /// <summary> Id неподвижной грани, к которой применяется изгиб </summary>
        /// <remarks> Для построения сгиба должны быть заданы поля FaceID и BendFaceIDs </remarks>
        public McObjectId FaceID
        {
            get
            {
                return m_fixedFace.ID;
            }
            set
            {
                // Assigning the id already held does nothing, so it causes no geometry change and
                // no parent update.
                if (m_fixedFace.ID != value)
                {
                    this.ChangeGeometry(() =>
                    {
                        m_fixedFace.SetPart(value, ID);
                    });
                    // This runs after SetPart, so the parent comes from the newly set face.
                    if (DbEntity.DocumentID.IsNull)
                    {
                        DbEntity.ParentId = m_fixedFace.ID.ParentId;
                    }
                }
            }
        }

        /// <summary>
        /// Точка для касательного сгиба, определяющая направление сгиба
        /// </summary>
        public Point3d ClickPoint 
        { 
            get => m_clickPoint;
            set => this.ChangeValue(ref m_clickPoint, value); 
        }

        /// <summary> Id гибочных плоскостей </summary>
        /// <remarks> Для построения сгиба должны быть заданы поля FaceID и BendFaceIDs </remarks>
        public List<McObjectId> BendFaceIDs
        {
            get
            {
                // ToList returns a new list on every call, so editing the result does not change
                // the feature; assign a whole list to change the faces.
                return m_bendFaces.IDs.ToList();
            }
            set
            {
                // A null list is logged and ignored, and the stored bend faces stay as they are.
                if (value == null)
                {
                    Logger.LogError("Null");
                    return;
                }

                if (DbEntity.DocumentID.IsNull)
                {
                    // Only for an entity not yet in a document is the parent taken from the first
                    // id; an empty list leaves the parent as it is.
                    if (value.Count > 0)
                        DbEntity.ParentId = value.First().ParentId;
                }

                // Unlike the FaceID setter, this setter updates the parent before the equality
                // check. Only a differing set of ids triggers the geometry change and PlaceObject.
                if (!m_bendFaces.SetIsEquals(value))
                {
                    this.ChangeGeometry(() =>
                    {
                        m_bendFaces.SetParts(value, ID);
                    });

                    PlaceObject();
                }
            }
        }
        #endregion

        #region IReadWrite members

        public override string GetClassName() { return Strings.SmBend; }

        public override hresult write(McStream stream)
        {
            // Fields are written as version 3.0, base data, click point, fixed face, bend faces
            // and block end; read must take them in this order. The first failing step returns
            // e_Fail.
            if (!stream.PutVersion(3, 0))
                return hresult.e_Fail;

            if (base.write(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.PutPoint(m_clickPoint))
                return hresult.e_Fail;

            if (m_fixedFace.write(stream).IsFailure())
                return hresult.e_Fail;

            if (m_bendFaces.write(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;
        }

        public override hresult read(McStream stream)
        {
            short extVersion;
            short intVersion;
            // An unreadable header, or a major version other than 2 or 3, makes read return
            // e_MakeMeProxy.
            if (!stream.GetVersion(out extVersion, out intVersion))
                return hresult.e_MakeMeProxy;

            if (extVersion == 2)
            {
                return ReadMajor2(stream);
            }
            if (extVersion != 3)
            {
                return hresult.e_MakeMeProxy;
            }

            if (base.read(stream).IsFailure())
                return hresult.e_Fail;

            // Version 3 data is read into locals, so a failure part-way leaves the current fields
            // untouched.
            Point3d point = default(Point3d);
            if (!stream.GetPoint(out point))
                return hresult.e_Fail;

            FEVContainer fixedFace = new FEVContainer();
            if (fixedFace.read(stream).IsFailure())
                return hresult.e_Fail;

            FEVContainerGroup bendFaces = new FEVContainerGroup();
            if (bendFaces.read(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            // GeomChanged is set only in command mode 0, and only when the point or either
            // container differs from what was loaded before.
            if (McObjectManager.CurrentCommandMode == 0)
            {
                if (m_clickPoint != point ||
                    !m_fixedFace.Equals(fixedFace) ||
                    !m_bendFaces.Equals(bendFaces)
                    )
                    GeomChanged = true;
            }

            m_clickPoint = point;
            // The old container is replaced in the collection before the field is reassigned,
            // because the old object is the entry being replaced.
            ReplaceGeometryContainerInCollection(m_fixedFace, fixedFace);
            m_fixedFace = fixedFace;
            ReplaceGeometryContainerInCollection(m_bendFaces, bendFaces);
            m_bendFaces = bendFaces;


            return EndRead();
        }

        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            // The out values are reset before any early return. An empty bend array is logged and
            // ends the build with result 48.
            QueryFevGeometryDependsOn();

            BendsData = null;
            NeedToUniteCreateSolid = false;
            MbSheetMetalBend_RPArray bends = CreateC3dBends(m_bendFaces.IDs);
            if (bends.Size == 0)
            {
                Logger.LogError("Сгибы не найдены.");
                return (MbResultType)48;
            }

            // If the fixed face is empty and the bend faces are [A, B], then B becomes the fixed
            // face. If no face converts, a default MbCartPoint is passed as the click point.
            MbFace item = m_fixedFace.IsEmpty ? m_bendFaces.IDs.LastOrDefault().ConvertToC3D<MbFace>() : m_fixedFace.ID.ConvertToC3D<MbFace>();
            // The stored ClickPoint, projected onto that face, sets the bend direction.
            MbCartPoint clickCartPoint = item == null ? new MbCartPoint() : VelleVel.SmReamer.GetClickPointOnFace(item, m_clickPoint.ConvertToMbCartPoint3D());
            // cm_Copy mode is used, and the result is returned through createdSolid.
            return ActionSheet.BendSheetSolid(currentSolid, MbeCopyMode.cm_Copy, bends, item, clickCartPoint, new MbSNameMaker(), ref createdSolid);
        }
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
        {
            // CompareGeometry must run first, because NotOverlappingTopologyItems holds its
            // result: the items of the created solid that do not overlap the parent.
            OverlappingGeometry.CompareGeometry(createdSolid, parentSolid);
            return new FlexibleFeatureRKAlgorithm(createdSolid, OverlappingGeometry.NotOverlappingTopologyItems);
        }

        /// <summary>
        ///  Чтение old версии
        /// </summary>
        hresult ReadMajor2(McStream stream)
        {
            // After the old base data, the layout matches version 3, but values go straight into
            // the fields and GeomChanged is not updated.
            if (OldRead(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.GetPoint(out m_clickPoint))
                return hresult.e_Fail;

            if (m_fixedFace.read(stream).IsFailure())
                return hresult.e_Fail;

            if (m_bendFaces.read(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            return EndRead();
        }

        #endregion

    }

}
