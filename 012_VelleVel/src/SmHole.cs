/*
 * Defines a sheet-metal hole feature: a closed sketch profile is swept into a sheet solid, which
 * is cut from the host part, or joined to it when IsCutting is false. Assigning ProfileID sets
 * default direction flags for a new profile and places the feature under the profile's host solid.
 * BuildSolid gets a signed depth, and possibly a moved placement, from CreateBuildOptions, which
 * measures against parallel sheet faces of the current solid when the sketch is not on a face. The
 * created solid then receives reference keys. write and read share one field layout, and read also
 * accepts major version 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel;
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using Pelvira.Symbols;
using BelneNor;
using NetC3D.Runtime;
using VelleVel.Resources;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    [CustomEntity("15DF541D-C38B-44A9-8781-6E0879AEF503", "SmHole", @"VelleVel.Resources.Strings.resources/SmHole")]
    public class SmHole : SmSheetMetalFeature, ISmHole
    {
        /// <summary>
        /// Defaults for a new feature: depth 5, material cut, and depth taken from the material
        /// under the sketch where that is possible.
        /// </summary>
        double m_thickness = 5;
        bool m_cutting = true;
        bool m_inThickness = true;
        bool m_isAvailabelInThickness = true;

        /// <summary>
        /// When set, the user-given depth is negated so the sheet grows to the other side of the
        /// profile plane; in the face search it also picks the translation stored in m_matrix.
        /// </summary>
        bool m_IsOppositeDirection;

        public bool IsOppositeDirection
        {
            get => m_IsOppositeDirection;
            set
            {
                // The extra "Value" notification is raised only when ChangeValue returns true.
                if (this.ChangeValue(ref m_IsOppositeDirection, value))
                    NotifyPropertyChanged("Value");
            }
        }
        public bool IsAvailableInThickness
        {
            get => m_isAvailabelInThickness;
            set
            {
                if (this.ChangeValue(ref m_isAvailabelInThickness, value))
                    NotifyPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Holds the profile reference; it is created and registered in OnCreate.
        /// </summary>
        private ProfileContainer m_profileContainer;
        /// <summary>
        /// Translation recomputed by CreateBuildOptions on every call, starting from a new matrix.
        /// </summary>
        private Matrix3d m_matrix;

        public SmHole() : this(CreateObjectFlags.Default)
        {
        }

        public SmHole(CreateObjectFlags flags) : base(5)
        {
            // OnCreate runs here, so the profile container exists before any property or stream
            // read uses it.
            OnCreate(flags);
        }

        public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmHole));

        public override string _SystemName => "SmHole";

        public double Thickness
        {
            get { return m_thickness; }
            set
            {
                this.ChangeValue(ref m_thickness, value);
            }
        }

        public bool IsCutting
        {
            get { return m_cutting; }
            set
            {
                this.ChangeValue(ref m_cutting, value);
            }
        }

        public bool InThickness
        {
            get { return m_inThickness; }
            set
            {
                if (this.ChangeValue(ref m_inThickness, value))
                    NotifyPropertyChanged("Value");
            }
        }

        public override string GetClassName() => Strings.SmHole;

        public override PartFeatureOperation PartOperation
        {
            get
            {
                // A non-cutting hole joins the swept solid to the part; a cutting one cuts it out.
                if (!m_cutting)
                    return PartFeatureOperation.Join;

                return PartFeatureOperation.Cut;
            }
        }

        public McObjectId ProfileID
        {
            get
            {
                return m_profileContainer.ID;
            }
            set
            {
                // A null id is ignored, and the current profile and flags stay unchanged.
                if (value.IsNull || value.IsNull)
                    return;
                var profile = value.GetObjectOfType<SketchProfile>();
                // Through-thickness depth is offered only when the profile's sketch lies on a
                // planar entity; an unresolved profile disables it.
                if(profile != null)
                     IsAvailableInThickness = !profile.ParentSketch.PlanarEntityID.IsNull;
                else
                    IsAvailableInThickness = false;

                // The defaults are reset only for a different profile, so reassigning the same id
                // keeps user choices. A planar entity gives in-thickness with normal direction; no
                // planar entity gives reversed direction with the depth from Thickness.
                if (m_profileContainer.ID != value)
                {
                    IsOppositeDirection = !IsAvailableInThickness;
                    InThickness = IsAvailableInThickness;
                }

                // The container is updated first because PlaceObject reads the profile back from
                // it.
                m_profileContainer.SetProfileID(value, this);
                PlaceObject();
            }
        }

        /// <summary>
        /// Puts the feature under the profile's host solid and adds it to the document once. A
        /// missing profile, an entity already in a document, or a profile without a host solid
        /// returns e_undefinedvalue and changes nothing.
        /// </summary>
        public override hresult PlaceObject()
        {
            SketchProfile profile = m_profileContainer.GetProfile();

            if (profile == null)
                return hresult.e_undefinedvalue;

            if (!DbEntity.DocumentID.IsNull || profile.HostSolidID.IsNull)
                return hresult.e_undefinedvalue;

            DbEntity.ParentId = profile.HostSolidID;

            if (!McObjectManager.Add2Document(DbEntity))
                return hresult.e_Fail;

            return hresult.s_Ok;
        }

        public override hresult write(McStream stream)
        {
            // Version 3.3 layout, which read expects in this order: base data, thickness, cutting,
            // in-thickness, profile container, direction, availability.
            if (!stream.PutVersion(3, 3))
                return hresult.e_Fail;

            if (base.write(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.PutDouble(m_thickness))
                return hresult.e_Fail;

            if (!stream.PutBool(m_cutting))
                return hresult.e_Fail;

            if (!stream.PutBool(m_inThickness))
                return hresult.e_Fail;

            if (m_profileContainer.write(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.PutBool(m_IsOppositeDirection))
                return hresult.e_Fail;

            if (!stream.PutBool(m_isAvailabelInThickness))
                return hresult.e_Fail;

            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;
        }
        public override hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short verMajor, out short verMinor))
                return hresult.e_WrongMajor;

            // Old flag values are saved for the change check and the fields are reset, so streams
            // without flags (major 2, or minor 0) load as normal direction with through-thickness
            // available.
            var oldIsOppositeDirection = m_IsOppositeDirection;
            var oldIsAvailableInThinkness = m_isAvailabelInThickness;
            m_IsOppositeDirection = false;
            m_isAvailabelInThickness = true;

            if (verMajor == 2)
            {
                // Major 2 carries no direction flags, so the reset values stay, and GeomChanged is
                // not set on this path.
                var res = ReadMajor2(stream);
                if (res.IsFailure())
                    return res;
            }
            else if (verMajor == 3)
            {
                if (base.read(stream).IsFailure())
                    return hresult.e_Fail;

                // The scalars go into locals first so they can be compared with the current fields
                // before being assigned.
                double thickness = 5;
                bool cutting = true;
                bool inthickness = true;

                if (!stream.GetDouble(out thickness))
                    return hresult.e_Fail;

                if (!stream.GetBool(out cutting))
                    return hresult.e_Fail;

                if (!stream.GetBool(out inthickness))
                    return hresult.e_Fail;

                var id = m_profileContainer.ID;
                if (m_profileContainer.read(stream).IsFailure())
                    return hresult.e_Fail;

                if (verMinor >= 1)
                {
                    if (!stream.GetBool(out m_IsOppositeDirection))
                        return hresult.e_Fail;

                    if (!stream.GetBool(out m_isAvailabelInThickness))
                        return hresult.e_Fail;
                }

                var discardedId = new McObjectId();

                // Minor 2 streams hold one extra id, which is read only to keep the stream aligned
                // and is then dropped.
                if (verMinor == 2 && !stream.GetId(ref discardedId))
                    return hresult.e_Fail;

                if (!stream.ReadVersionBlockEnd())
                    return hresult.e_Fail;

                // Only in CommandMode.None does a changed value, a different profile id, or a
                // geometry update reported by the container set GeomChanged. With ||
                // short-circuiting, UpdateGeometry runs only when every earlier comparison is
                // equal.
                if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.None)
                    if (m_thickness != thickness ||
                        m_cutting != cutting ||
                        m_inThickness != inthickness ||
                        id != m_profileContainer.ID ||
                        m_profileContainer.UpdateGeometry() ||
                        m_IsOppositeDirection != oldIsOppositeDirection ||
                        m_isAvailabelInThickness != oldIsAvailableInThinkness)
                        GeomChanged = true;
                m_thickness = thickness;
                m_cutting = cutting;
                m_inThickness = inthickness;
            }
            else
                return hresult.e_WrongMajor;



            return EndRead();
        }

        /// <summary>
        /// Without a profile it returns mrGeometryHasAlreadybeenModified and builds nothing.
        /// Otherwise it sweeps the profile's closed contours as a sheet solid, with one name maker
        /// and an empty bend list, then assigns reference keys.
        /// </summary>
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();
            BendsData = null;
            NeedToUniteCreateSolid = false;
            if (this.m_profileContainer.ID.IsNull)
                return MbResultType.mrGeometryHasAlreadybeenModified;

            m_profileContainer.UpdateGeometry();
            var profile = m_profileContainer.GetProfile();
            var placement = profile.GetPlacementC3d();
            var contour = profile.GetCloseContoursC3D();
            // placement may be moved and thickness comes back signed; only that depth is kept,
            // because the option set is rebuilt below with fixed k and radius and sides from 0 to
            // thickness.
            var sideOfShell = CreateBuildOptions(currentSolid, ref placement, out var thickness);
            MbResultType result = MbResultType.mrGeometryHasAlreadybeenModified;
            sideOfShell = new MbSheetMetalValues()
            {
                k = 0.4,
                radius = 3.0,
                thickness = thickness,
                side1 = new MbSweptSide(0),
                side2 = new MbSweptSide(thickness),
            };

            List<MbSMBendNames> bends = new List<MbSMBendNames>();

            MbSNameMaker_RPArray sketchNames = new MbSNameMaker_RPArray();
            sketchNames.Add(new MbSNameMaker(1, MbSNameMaker.ESides.SideNone, 0));


            result = ActionSheet.CreateSheetSolid(placement, contour, true, sideOfShell, sketchNames,
                                  new MbSMBendNames_RPArray(bends), ref createdSolid);

            // Reference keys are assigned only when CreateSheetSolid succeeded.
            if (result == MbResultType.rt_Success)
                using (var refAlgorithm = new CreateSheetSolidRKAlgorithm(createdSolid, m_profileContainer, 0, out bool success))
                    refAlgorithm.Run();
            return result;
        }

        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
        {
            // No separate reference-key algorithm is returned; BuildSolid runs one itself.
            return null;
        }
        /// <summary>
        /// Returns sweep sides from 0 to a signed depth and may move the placement. For example,
        /// Thickness 5 with IsOppositeDirection gives -5, unless an in-thickness branch below
        /// replaces it.
        /// </summary>
        private MbSheetMetalValues CreateBuildOptions(MbSolid currentSolid, ref MbPlacement3D placement, out double thickness)
        {
            MbSheetMetalValues sideOfShell = new MbSheetMetalValues();

            bool isInThickness = m_inThickness ? IsAvailableInThickness : false;
            thickness = m_IsOppositeDirection ? -m_thickness : m_thickness;

            m_matrix = new Matrix3d();
            var sketchProfile = m_profileContainer.GetProfile();
            // The sketch's planar entity is resolved as a face; if there is none, the depth is
            // found by searching the current solid's faces.
            MbFace parentSketchFace = sketchProfile.ParentSketch.PlanarEntityID.ConvertToC3D<MbFace>();
            if (parentSketchFace == null)
            {
                var loops = sketchProfile.GetContours(false);
                // With no contours the default options come back; otherwise only the outer loop of
                // the first contour is searched against.
                if (loops.Count == 0)
                    return sideOfShell;

                var firstContour = loops.First().External;

                List<MbFace> faces = new List<MbFace>();
                currentSolid.GetFaces(faces);
                // Only sheet faces that have a plane take part in the search.
                faces = faces.FindAll(o => o.IsSheetFace())
                             .FindAll(o => o.GetEntityGeometry().Plane != null);

                List<Tuple<MbFace, double>> intersectionWithExitFaces = new List<Tuple<MbFace, double>>();
                List<Tuple<MbFace, double>> intersectionWithInnerFaces = new List<Tuple<MbFace, double>>();
                List<Point3d> points = null;
                foreach (var face in faces)
                {
                    var facePlane = face.GetEntityGeometry().Plane;
                    if (facePlane == null)
                        continue;

                    // Faces that are not parallel to the profile plane cannot bound the sweep
                    // along its normal, so they are skipped.
                    if (!facePlane.IsParallelTo(sketchProfile.Plane))
                        continue;

                    // The face's outer loop is resolved through HostSolidID and projected onto the
                    // profile plane along its normal; the face counts when the projection crosses
                    // the contour or contains its end point.
                    var faceLoops = face.GetId(this.HostSolidID).GetFaceLoops().External;
                    faceLoops = faceLoops.Project(sketchProfile.Plane, sketchProfile.Plane.Normal, Service.Tol3d) as Polyline3d;
                    if (faceLoops.IntersectWith(firstContour, ref points) || faceLoops.IsIn(firstContour.EndPoint))
                    {
                        var pointPlane = firstContour.EndPoint.Project(facePlane, facePlane.Normal);
                        double distance2 = pointPlane.DistanceTo(firstContour.EndPoint);
                        var exitFaceWithDistanceTween = new Tuple<MbFace, double>(face, distance2);

                        var firstContFarPoint2 = new Point3d(firstContour.EndPoint.X, firstContour.EndPoint.Y, firstContour.EndPoint.Z);
                        // The end point is moved along the face normal by its distance to the
                        // face. It reaches the face plane only when the face lies on the side the
                        // normal points to; a point already on the plane has distance 0 and always
                        // passes.
                        if (distance2 > 0)
                        {
                            var invertedSketchMatrix2 = Matrix3d.MakeTranslation(facePlane.Normal * distance2);
                            invertedSketchMatrix2.ToC3d();
                            firstContFarPoint2 = firstContFarPoint2.TransformBy(invertedSketchMatrix2);
                        }

                        if (Pelvira.Util.FEQ(0, facePlane.DistanceTo(firstContFarPoint2), Service.dTol3d))
                        {
                            // A face with the same normal as the profile is an exit face; any
                            // other passing face is an inner face.
                            if (sketchProfile.Plane.Normal == facePlane.Normal)
                                intersectionWithExitFaces.Add(exitFaceWithDistanceTween);
                            else
                                intersectionWithInnerFaces.Add(exitFaceWithDistanceTween);
                        }
                    }
                }
                // Both an exit face and an inner face are required; otherwise the default options
                // with the signed Thickness come back.
                if (intersectionWithExitFaces.Count == 0 || intersectionWithInnerFaces.Count == 0)
                    return sideOfShell;

                // Example: exit distances 2 and 4 with inner distances 3 and 6 give minDistance2 =
                // 2, distanceToInnerFaces = 3, and the first exit face at distance 2.
                var distanceToInnerFaces = intersectionWithInnerFaces.Min(o => o.Item2);
                double minDistance2 = intersectionWithExitFaces.Min(o => o.Item2);
                parentSketchFace = intersectionWithExitFaces.Find(o => o.Item2 == minDistance2)?.Item1;

                if (InThickness)
                {
                    // In-thickness: the placement shifts by minDistance2 along the exit face
                    // normal, and the depth spans both faces. In the example that is 2 + 3 = 5, or
                    // -5 when the shifted placement normal differs from the face normal.
                    m_matrix = Matrix3d.MakeTranslation(parentSketchFace.GetEntityGeometry().Plane.Normal * minDistance2);
                    var invertedSketchMatrix = m_matrix.ToC3d();
                    placement = placement.Transform(invertedSketchMatrix);
                    MbPlacement3D facePlacement = new MbPlacement3D();
                    parentSketchFace.GetPlacement(facePlacement);

                    thickness = distanceToInnerFaces + minDistance2;
                    thickness = placement.Normal() == facePlacement.Normal() ? thickness : -thickness;
                }
                else if (m_IsOppositeDirection)
                    m_matrix = Matrix3d.MakeTranslation(parentSketchFace.GetEntityGeometry().Plane.Normal * minDistance2);
                else
                    m_matrix = Matrix3d.MakeTranslation(parentSketchFace.GetEntityGeometry().Plane.Normal * (-distanceToInnerFaces));
            }
            else
            {
                // The sketch lies on a face: in-thickness takes the metal thickness under that
                // face instead of the signed Thickness.
                if (InThickness)
                    thickness = parentSketchFace.GetThicknessMetalUnderFace();
            }
            // The sweep runs from the profile plane (side1 at 0) to the signed depth.
            sideOfShell.side2 = new MbSweptSide(thickness);
            sideOfShell.side1 = new MbSweptSide(0);

            return sideOfShell;
        }

        /// <summary>
        /// Creates the profile container and registers it among the geometry containers, so it
        /// takes part in geometry updates and stream reads.
        /// </summary>
        private void OnCreate(CreateObjectFlags createObjectFlags)
        {
            Name = global::VelleVel.Resources.Strings.SmHole;
            m_profileContainer = new ProfileContainer();
            AddToGeometryContainerCollection(m_profileContainer);
        }

        /// <summary>
        /// Major 2 layout: legacy base data through OldRead, then thickness, cutting and
        /// in-thickness read straight into the fields, then the profile container, with no
        /// direction flags.
        /// </summary>
        private hresult ReadMajor2(McStream stream)
        {
            if (OldRead(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_thickness))
                return hresult.e_Fail;

            if (!stream.GetBool(out m_cutting))
                return hresult.e_Fail;

            if (!stream.GetBool(out m_inThickness))
                return hresult.e_Fail;

            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;
        }
    }
}
