/*
 * Defines a sheet-metal feature that bends a sheet body along one straight sketch segment, stores
 * its parameters and rebuilds the list of bends it produced. The outer BuildSolid reads the
 * profile as a 3D line and runs the private BuildSolid overload on it. When the bend side is
 * IN_SECOND_SIDE it runs that overload again on a line shifted a tiny distance sideways. It then
 * gathers the edges and sheet faces touching those segments, stores the fold face ids and runs the
 * reference-key algorithm unless the feature is suppressed. The edges travel in SmOverSegBendsData
 * to CreateBends, while m_dRadius, m_thicknessMetal and m_dDisplacement are shared fields filled
 * during the build and read afterwards. write and read keep one fixed field order, and document
 * variables for radius and angle are linked through the dependency and reactor overrides.
 */
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace VelleVel
{
	/// <summary>
	/// Registers the class as a custom entity with a fixed identifier, a type name and a resource
	/// key for its display name.
	/// </summary>
	[CustomEntity("AA490B14-2759-41BE-966C-2D6EE43D5257", "SmBendOverSegment", "VelleVel.Resources.Strings.resources/SmBendOverSegment")]
	public class SmBendOverSegment : SmSheetMetalFeature, IBends, ISmBendOverSeg
	{
		#region MEMBERS

		/// <summary>
		/// Bends produced by the last build; CreateBends clears and refills it, and write and read
		/// persist it.
		/// </summary>
		private BendCollection m_bends;
		private AngleParameter m_angleSet;
		/// <summary>
		/// Cone angle as stored; CreateBuildOptions passes it through Util.A2R, while CreateBends
		/// copies the stored value into each SheetMetalBend.
		/// </summary>
		private double m_coneAngle;
		private RadiusParameter m_radiusSet;
		/// <summary>
		/// Coefficient used by MbDisplacementCalculator, the build options and every created bend;
		/// 0.4 until changed.
		/// </summary>
		private double m_coefficient = 0.4;
		/// <summary>
		/// Gap depth and width are used only on the hole path of the private BuildSolid, that is
		/// when m_bySegmentLength is set and the side is not IN_SECOND_SIDE.
		/// </summary>
		private double m_gapDepth = 1;
		private double m_gapWidth = 1;
		/// <summary>
		/// Length of the sideways shift GetOffsetLine applies to the second bend line; the unit
		/// normal vector is scaled by this value.
		/// </summary>
		private readonly double m_shiftBySecondVend = 1e-4;
		private bool m_unbended;
		private SheetSolidBendSideType m_bendSideType;
		private bool m_bySegmentLength;
		private bool m_gapRound;
		private SheetSolidReleaseType m_releaseType;
		private SheetSolidDisplacementType m_displacementType;
		/// <summary>
		/// Holds the id of the sketch profile; the constructor registers it in the geometry
		/// container collection.
		/// </summary>
		private ProfileContainer m_profileContainer;
		/// <summary>
		/// Ids of the fold faces, set only through FoldFacesIDs and swapped for a fresh group in
		/// read.
		/// </summary>
		private FEVContainerGroup m_bendFaces;
		/// <summary>
		/// Ids of linked document variables; McObjectId.Null means no link, and GetDependsOn and
		/// OnGetReactorsToThis skip null ids.
		/// </summary>
		public McObjectId m_idVarAngle;
		public McObjectId m_idVarRadius;
		/// <summary>
		/// Actual radius computed from sheet thickness in the private BuildSolid;
		/// CreateBuildOptions and CreateBends read it afterwards.
		/// </summary>
		private double m_dRadius;
		private double m_thicknessMetal;
		/// <summary>
		/// Signed displacement written by CreateBuildOptions; the outer BuildSolid uses it to shift
		/// the profile segment that edges are matched against.
		/// </summary>
		private double m_dDisplacement;

		#endregion MEMBERS

		#region CONSTR&DESTR

		public SmBendOverSegment()
			: this(CreateObjectFlags.None)
		{ }

		/// <summary>
		/// Sets the defaults: 90 degree angle, radius parameter of length 5, middle release and
		/// fixed-plane displacement. Both containers are registered so the base class tracks them.
		/// </summary>
		public SmBendOverSegment(CreateObjectFlags flags)
			: base(8)
		{
			m_releaseType = SheetSolidReleaseType.MIDDLE;
			Name = Strings.SmBendOverSegment;
			m_angleSet = new AngleParameter(this) { Degree = 90.0 };
			m_radiusSet = new RadiusParameter(this) { Length = 5 };
			m_displacementType = SheetSolidDisplacementType.FIXED_PLANE;
			m_bends = new BendCollection();
			m_profileContainer = new ProfileContainer();
			m_bendFaces = new FEVContainerGroup();
			AddToGeometryContainerCollection(m_profileContainer);
			AddToGeometryContainerCollection(m_bendFaces);
		}

		#endregion CONSTR&DESTR

		#region PROPERTIES

		public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmBendOverSegment));

		public override string _SystemName
		{
			get
			{
				return "SmBendOverSegment";
			}
		}

		public IEnumerable<SheetMetalBend> Bends => m_bends;

		public AngleParameter Angle => m_angleSet;

		public double Coefficient
		{
			get => m_coefficient;
			set
			{
				this.ChangeValue(ref m_coefficient, value);
			}
		}

		public RadiusParameter Radius => m_radiusSet;

		public bool Unbended
		{
			get
			{
				return m_unbended;
			}
			set
			{
				this.ChangeValue(ref m_unbended, value);
			}
		}

		public SheetSolidBendSideType BendSideType
		{
			get
			{
				return m_bendSideType;
			}
			set
			{
				this.ChangeValue(ref m_bendSideType, value);
			}
		}

		public SheetSolidReleaseType ReleaseType
		{
			get
			{
				return m_releaseType;
			}
			set
			{
				this.ChangeValue(ref m_releaseType, value);
			}
		}

		public SheetSolidDisplacementType DisplacementType
		{
			get
			{
				return m_displacementType;
			}
			set
			{
				this.ChangeValue(ref m_displacementType, value);
			}
		}

		public bool IsBySegmentLength
		{
			get
			{
				return m_bySegmentLength;
			}
			set
			{
				this.ChangeValue(ref m_bySegmentLength, value);
			}
		}

		public bool IsGapRound
		{
			get
			{
				return m_gapRound;
			}
			set
			{
				this.ChangeValue(ref m_gapRound, value);
			}
		}

		public double GapDepth
		{
			get => m_gapDepth;
			set
			{
				this.ChangeValue(ref m_gapDepth, value);
			}
		}

		public double GapWidth
		{
			get => m_gapWidth;
			set
			{
				this.ChangeValue(ref m_gapWidth, value);
			}
		}

		/// <summary>
		/// The getter returns a copy of the current ids. The setter logs and ignores null, replaces
		/// the parts only when the set differs, and adopts the parent of the first face id when the
		/// entity has no parent yet.
		/// </summary>
		public McObjectId[] FoldFacesIDs
		{
			get
			{
				return m_bendFaces.IDs.ToArray();
			}
			protected set
			{
				if (value == null)
				{
					Logger.LogError("Null");
					return;
				}
				if (!m_bendFaces.SetIsEquals(value))
				{
					m_bendFaces.SetParts(value, ID);
					if (DbEntity.ParentId.IsNull)
					{
						DbEntity.ParentId = m_bendFaces.IDs.FirstOrDefault().ParentId;
					}
				}
			}
		}

		#endregion PROPERTIES

		#region GETCLASSNAME
		public override string GetClassName()
		{
			return Strings.SmBendOverSegment;
		}
		#endregion

		#region PROFILE

		/// <summary>
		/// The setter silently ignores ids that are not a SketchProfile. A profile with no host
		/// solid is made dependent on this feature's host solid, and PlaceObject runs before the id
		/// is stored.
		/// </summary>
		public McObjectId ProfileID
		{
			get
			{
				return m_profileContainer.ID;
			}
			set
			{
                SketchProfile sketchprofile = value.GetObjectOfType<SketchProfile>();
                if (sketchprofile == null)
				{
					return;
				}
				if (sketchprofile.HostSolidID.IsNull)
				{
					sketchprofile.Dependent3dFeatureID = HostSolidID;
				}
				PlaceObject();
				m_profileContainer.SetProfileID(value, this);
			}
        }

        #endregion PROFILE

        public override EntityGeometry OnQueryStoredGeometryOfFevDependency(McObjectId idFEV)
		{
			EntityGeometry entityGeometry = base.OnQueryStoredGeometryOfFevDependency(idFEV);  //стандартное получение сохранённой геометрии

			// A null result from the base call is returned unchanged; only an empty geometry for a
			// face id is replaced, and only when the profile's parent sketch can be found.
			if ((entityGeometry != null) && entityGeometry.IsNull() && idFEV.IsFace)
			{
				//Запрошена геометрия для обычной кромки. 
				//Вернём для неё профиль, как геометрию основного граничного ребра

				var profile = m_profileContainer.ID.GetObjectOfType<SketchProfile>();
				var parentSketch = profile?.ParentSketch;
				if (parentSketch != null)
				{
					var plane = parentSketch.Plane;
					entityGeometry = plane;
				}
			}
			return entityGeometry;
		}

		#region READ & WRITE

		/// <summary>
		/// Writes version 3.4; the field order here must match the major 3 branch of read, which
		/// reads the bend side as an enum only from minor 4 on.
		/// </summary>
		public override hresult write(McStream stream)
		{
			if (!stream.PutVersion(3, 4))
			{
				return hresult.e_Fail;
			}
			if (base.write(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (!stream.PutDouble(m_coefficient))
			{
				return hresult.e_Fail;
			}
			if (!stream.PutDouble(m_coneAngle))
			{
				return hresult.e_Fail;
			}
			if (!stream.PutEnumerable(m_bendSideType))
			{
				return hresult.e_Fail;
			}
			if (!stream.PutBool(m_unbended))
			{
				return hresult.e_Fail;
			}
			if (!stream.PutEnumerable(m_releaseType))
			{
				return hresult.e_Fail;
			}
			if (!stream.PutEnumerable(m_displacementType))
			{
				return hresult.e_Fail;
			}
			if (m_profileContainer.write(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (m_bendFaces.write(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (m_bends.write(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (m_angleSet.write(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (m_radiusSet.write(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (!stream.PutDouble(m_gapDepth))
			{
				return hresult.e_Fail;
			}
			if (!stream.PutDouble(m_gapWidth))
			{
				return hresult.e_Fail;
			}
			if (!stream.PutBool(m_bySegmentLength))
			{
				return hresult.e_Fail;
			}
			if (!stream.PutBool(m_gapRound))
			{
				return hresult.e_Fail;
			}
			// The variable ids come last; read takes them only when minor is 2 or more.
			stream.PutId(m_idVarAngle);
			stream.PutId(m_idVarRadius);
			if (!stream.WriteVersionBlockEnd())
			{
				return hresult.e_Fail;
			}
			return hresult.s_Ok;
		}

		/// <summary>
		/// Major 3 data is read into locals and assigned only after the block end is read. A
		/// failure partway leaves most fields untouched, except the profile container and variable
		/// ids, which are read in place.
		/// </summary>
		public override hresult read(McStream stream)
		{
			SheetSolidReleaseType releaseType = default(SheetSolidReleaseType);
			short major, minor;
			if (!stream.GetVersion(out major, out minor))
			{
				return hresult.e_Fail;
			}
			// Major 2 goes to ReadMajor2; any other major but 3 gives e_Bad.
			if (major == 2)
			{
				return ReadMajor2(stream);
			}
			if (major != 3)
			{
				return hresult.e_Bad;
			}
			if (base.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (!stream.GetDouble(out var coefficient))
			{
				return hresult.e_Fail;
			}
			if (!stream.GetDouble(out var coneAngle))
			{
				return hresult.e_Fail;
			}
			SheetSolidBendSideType bendSideType = default(SheetSolidBendSideType);
			// Before minor 4 the bend side was a bool: true becomes BY_BENT_SIDE, false keeps the
			// enum default.
			if (minor >= 4)
			{
				if (!stream.GetEnumerable(ref bendSideType))
				{
					return hresult.e_Fail;
				}
			}
			else
			{
				if (!stream.GetBool(out var bentSide))
				{
					return hresult.e_Fail;
				}
				if (bentSide)
				{
					bendSideType = SheetSolidBendSideType.BY_BENT_SIDE;
				}
			}
			if (!stream.GetBool(out var unbended))
			{
				return hresult.e_Fail;
			}
			if (!stream.GetEnumerable(ref releaseType))
			{
				return hresult.e_Fail;
			}
			SheetSolidDisplacementType displacementType = SheetSolidDisplacementType.FIXED_OUTSIDE;
			// Before minor 3 the displacement was an integer code: 1, 2, 4 and 5 map to outside,
			// center, inside and plane. Any other code keeps FIXED_OUTSIDE.
			if (minor < 3)
			{
				int oldDisplacement = 0;
				if (!stream.GetInt(out oldDisplacement))
				{
					return hresult.e_Fail;
				}
				switch (oldDisplacement)
				{
					case 1:
						displacementType = SheetSolidDisplacementType.FIXED_OUTSIDE;
						break;
					case 2:
						displacementType = SheetSolidDisplacementType.FIXED_CENTER;
						break;
					case 4:
						displacementType = SheetSolidDisplacementType.FIXED_INSIDE;
						break;
					case 5:
						displacementType = SheetSolidDisplacementType.FIXED_PLANE;
						break;
				}
			}
			else if (!stream.GetEnumerable(ref displacementType))
			{
				return hresult.e_Fail;
			}
			//profile
			McObjectId profileId = m_profileContainer.ID;
			if (m_profileContainer.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}

			var bFaces = new FEVContainerGroup();
			if (bFaces.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			var bends = new BendCollection();
			if (bends.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}

			var angle = new AngleParameter(this);
			if (angle.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			var radius = new RadiusParameter(this);
			if (radius.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			double gapDepth = 0.0;
			double gapWidth = 0.0;
			bool bySegmentLength = false;
			bool gapRound = false;
			// Minor 0 data has no gap fields, so they become 0.0 and false, not the constructor
			// defaults of 1.
			if (minor > 0)
			{
				if (!stream.GetDouble(out gapDepth))
				{
					return hresult.e_Fail;
				}
				if (!stream.GetDouble(out gapWidth))
				{
					return hresult.e_Fail;
				}
				if (!stream.GetBool(out bySegmentLength))
				{
					return hresult.e_Fail;
				}
				if (!stream.GetBool(out gapRound))
				{
					return hresult.e_Fail;
				}
			}
			// Reset first so data older than minor 2 ends with no linked variables.
			m_idVarAngle = McObjectId.Null;
			m_idVarRadius = McObjectId.Null;
			if (minor >= 2)
			{
				if (!stream.GetId(ref m_idVarAngle))
				{
					return hresult.e_Fail;
				}
				if (!stream.GetId(ref m_idVarRadius))
				{
					return hresult.e_Fail;
				}
			}
			if (!stream.ReadVersionBlockEnd())
			{
				return hresult.e_Fail;
			}
			// During undo any difference from the current state sets GeomChanged so the feature
			// rebuilds. Because of short-circuit evaluation, m_profileContainer.UpdateGeometry()
			// runs only when every earlier comparison found no change.
			if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.Undo)
			{
				if (m_coefficient != coefficient || m_coneAngle != coneAngle || m_bendSideType != bendSideType || m_unbended != unbended || m_releaseType != releaseType || m_displacementType != displacementType || profileId != m_profileContainer.ID || m_profileContainer.UpdateGeometry() || !m_bendFaces.SetIsEquals(bFaces.IDs) || !m_bends.Equals(bends) || !m_angleSet.Equals(angle) || !m_radiusSet.Equals(radius) || m_gapDepth != gapDepth || m_gapWidth != gapWidth || m_bySegmentLength != bySegmentLength || m_gapRound != gapRound)
				{
					GeomChanged = true;
				}
			}
			m_coefficient = coefficient;
			m_coneAngle = coneAngle;
			m_bendSideType = bendSideType;
			m_unbended = unbended;
			m_releaseType = releaseType;
			m_displacementType = displacementType;
			// The registered container is replaced before the field is reassigned, so the geometry
			// container collection follows the new group.
			ReplaceGeometryContainerInCollection(m_bendFaces, bFaces);
			m_bendFaces = bFaces;
			m_bends = bends;
			m_angleSet = angle;
			m_radiusSet = radius;
			m_gapDepth = gapDepth;
			m_gapWidth = gapWidth;
			m_bySegmentLength = bySegmentLength;
			m_gapRound = gapRound;
            return EndRead();
		}

		#endregion READ & WRITE

		#region Operations

		protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
		{
			QueryFevGeometryDependsOn();
			BendsData = null;
			NeedToUniteCreateSolid = false;
			m_profileContainer.UpdateGeometry();

			// The profile must resolve to a single 3D line; anything else returns BadProfile
			// before any geometry is built.
			var linebend = m_profileContainer.GetProfile().AsLineC3D();

			if (linebend == null)
				return MbResultType.BadProfile;


			MbResultType resultType = BuildSolid(currentSolid, linebend, ref createdSolid);

            // This segment is shifted by m_dDisplacement, which is set during the BuildSolid
            // call above.
            var segments = new List<MbLineSegment3D>() { m_profileContainer.GetProfile().AsLineC3D(m_dDisplacement) };

			if (resultType != MbResultType.OK)
				return resultType;

			// The second pass bends the result of the first one along the shifted line. If
			// GetOffsetLine returns null, the overload returns BendFFAWrongData.
			if (m_bendSideType == SheetSolidBendSideType.IN_SECOND_SIDE)
			{
				var lineWithOffsetBendSide = GetOffsetLine();

				resultType = BuildSolid(createdSolid, lineWithOffsetBendSide, ref createdSolid);
				segments.Add(lineWithOffsetBendSide);
			}

			if (resultType != MbResultType.OK)
				return resultType;

			//2 проход - rk
			var data = new SmOverSegBendsData();
			BendsData = data;


			var edgesAll = new List<MbCurveEdge>();
			createdSolid.GetEdges(edgesAll);

			var overEdgesWithLineBend = new List<MbCurveEdge>();

			// Collects edges of the new body that overlap either segment; these are the edges
			// CreateBends later searches for bend faces.
			foreach (var segment in segments)
				overEdgesWithLineBend.AddRange(edgesAll.Where(x => x.IsOverlapWithSegment(segment)));

			// Edges are de-duplicated by native pointer because the two segments can hit the same edge.
			overEdgesWithLineBend = overEdgesWithLineBend.DistinctBy(o => o.MPtr).ToList();

			data.m_overEdgesWithLineBend = overEdgesWithLineBend;

			var foldFaces = new List<MbFace>();

			// Fold faces are searched on the input body, so their ids are taken relative to
			// HostSolidID.
			foreach (var segment in segments)
                foldFaces.AddRange(GetFacesFromSolid(currentSolid, segment));



            foldFaces = foldFaces.DistinctBy(o => o.MPtr).ToList();

			FoldFacesIDs = foldFaces.Select(o => o.GetId(HostSolidID)).ToArray();

			// The reference-key pass runs only for active features; the using declaration disposes
			// the algorithm once the block ends.
			if (!IsSuppressed)
			{
				using var RkBuilder = new OverSegRKAlgorithm_New(createdSolid, segments);
				RkBuilder.Run();

			}

			return resultType;
		}

		/// <summary>
		/// Rotates the end point 90 degrees about the sketch normal around the start point, giving
		/// a direction perpendicular to the segment in the sketch plane. For a segment from (0,0,0)
		/// to (10,0,0) with normal along Z, that direction lies along Y and is scaled to 1e-4. The
		/// segment is moved one way for BY_BENT_SIDE and the other way otherwise, and returned from
		/// end to start. Returns null unless the profile is exactly one line segment.
		/// </summary>
		private MbLineSegment3D GetOffsetLine()
		{
			var sketchProfile = m_profileContainer.GetProfile();

			if (sketchProfile == null)
				return null;
			var polyline = sketchProfile.GetCurve();

			if (polyline == null || polyline.Segments.Count != 1 || !polyline.Segments.IsOnlyLines())
				return null;

			var curve = polyline.Segments[0];

			var radius1 = curve.EndPoint.RotateBy(Math.PI / 2, sketchProfile.Plane.Normal, curve.StartPoint);  //Самостоятельно откладываем вектор bendVector

			var bindStartPoint = new MbCartPoint3D(curve.StartPoint.X, curve.StartPoint.Y, curve.StartPoint.Z);
			var bindEndPoint = new MbCartPoint3D(curve.EndPoint.X, curve.EndPoint.Y, curve.EndPoint.Z);

			var bendLineVector = new MbVector3D(radius1.X - curve.StartPoint.X, radius1.Y - curve.StartPoint.Y, radius1.Z - curve.StartPoint.Z);
			bendLineVector.Normalize();

			bendLineVector = new MbVector3D(bendLineVector.x * m_shiftBySecondVend,
											bendLineVector.y * m_shiftBySecondVend,
											bendLineVector.z * m_shiftBySecondVend);

			if (m_bendSideType == SheetSolidBendSideType.BY_BENT_SIDE)
			{
				bindStartPoint = bindStartPoint.Move(bendLineVector);
				bindEndPoint = bindEndPoint.Move(bendLineVector);
			}
			else
			{
				bindStartPoint = bindStartPoint.Move(-bendLineVector);
				bindEndPoint = bindEndPoint.Move(-bendLineVector);
			}

			return new MbLineSegment3D(bindEndPoint, bindStartPoint);
		}

        /// <summary>
        /// создание угла гиба с заданными углом, коэф. и т.д.
        /// currentSolid - текущее состояние
        /// createdSolid - полученное в рез-те состояние
        /// lineBend - линия сгиба
        /// </summary>
        private MbResultType BuildSolid(MbSolid currentSolid, MbCurve3D lineBend, ref MbSolid createdSolid)
		{
			if (currentSolid == null || lineBend == null)
				return MbResultType.BendFFAWrongData;
			m_profileContainer.UpdateGeometry();

			// Only sheet faces containing the bend line take part; none found means the data does
			// not fit the body.
			var facesSurfaces = GetFacesFromSolid(currentSolid, lineBend);

			if (facesSurfaces.Count == 0)
				return MbResultType.BendFFAWrongData;
			// Thickness comes from the first matching face alone, and the radius parameter turns
			// it into the actual radius that CreateBuildOptions then reads.
			m_thicknessMetal = facesSurfaces.First().GetThicknessMetalUnderFace();
			m_dRadius = m_radiusSet.CalculateRadius(m_thicknessMetal);
			var buildOptions = CreateBuildOptions();

			MbSolid bendSolid = null;
			MbResultType res = MbResultType.OK;

			// The hole path shifts the gap by dx. For FIXED_PLANE dx is 0; for outside and inside
			// it is the negated calculator result for the bend-axis and external-plane kinds
			// respectively.
			if (m_bySegmentLength && m_bendSideType != SheetSolidBendSideType.IN_SECOND_SIDE)// сдвиг геометрии только автодействиями
			{
				var dispCalc = new MbDisplacementCalculator(m_thicknessMetal, m_dRadius, m_angleSet.CalculatedAngleInRadians, m_coefficient);

				double dx = 0;

				switch (m_displacementType)
				{
					case SheetSolidDisplacementType.FIXED_PLANE:
						dx = 0;
						break;
					case SheetSolidDisplacementType.FIXED_OUTSIDE:
						dx = -dispCalc.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.BendAxis);
						break;
					case SheetSolidDisplacementType.FIXED_INSIDE:
						dx = -dispCalc.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.ExternalPlane);
						break;
					case SheetSolidDisplacementType.FIXED_CENTER:
						// The centre kind, by the matching enum values that CreateBuildOptions relies on.
						dx = -dispCalc.CalcDisplacement((MbDisplacementCalculator.MbeDisplacementType)m_displacementType);
						break;
					default:
						break;
				}

				res = PrepareSolidMethods.CreateHoleInSolid(
										currentSolid,
										ref bendSolid,
										m_profileContainer.GetProfile(),
										lineBend,
										m_gapWidth,
										m_gapDepth,
										dx,
										m_thicknessMetal,
										m_gapRound,
										m_bendSideType == SheetSolidBendSideType.BY_BENT_SIDE);
				if (res != MbResultType.OK)
					return res;

				// The faces are searched again because the earlier ones belong to currentSolid,
				// not to the holed body.
				facesSurfaces = GetFacesFromSolid(bendSolid, lineBend);//Автосмена граней
			}
			else
			{
				bendSolid = currentSolid;
			}

			if (res != MbResultType.OK || bendSolid == null)
				return res;

			var bendFaces = new MbFace_RPArray(facesSurfaces);
			// MbeCopyMode.Copy asks for a copied body rather than changing bendSolid in place; the
			// result is returned through createdSolid.
			return ActionSheet.BendSheetSolidOverSegment(bendSolid, MbeCopyMode.Copy, bendFaces, lineBend, m_unbended, buildOptions, new MbSNameMaker(), ref createdSolid);
		}

		/// <summary>
		///получение поверхной в выбранном теле
		/// </summary>
		private List<MbFace> GetFacesFromSolid(MbSolid solid, MbCurve3D lineBend)
		{
			//ищем где еть линия гиба
			ICollection<MbFace> listFace = new List<MbFace>();
			solid.GetFaces(listFace);

			listFace = listFace.Where(x => x.IsLineOnFace(lineBend)).
					Where(o => o.IsSheetFace())
					.ToList();
			 return listFace.ToList();
		}

		/// <summary>
		/// No separate reference-key algorithm is supplied here; the outer BuildSolid runs
		/// OverSegRKAlgorithm_New itself.
		/// </summary>
		internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
		{
			return null;
		}

		/// <summary>
		/// The list is cleared first, so data of another type leaves the feature with no bends.
		/// Each bend face next to a recorded edge gives one SheetMetalBend built from its inner and
		/// outer faces, with the current coefficient, radius and angle.
		/// </summary>
		protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
		{
			m_bends.Clear();

			if (!(_BendsData is SmOverSegBendsData data))
				return;

			List<MbFace> MbFaces = data.m_overEdgesWithLineBend.SelectMany(x => x.GetFaces().
				Where(face => face.IsBendFace())).ToList();

			foreach (MbFace face in MbFaces)
			{
				face.GetBendFaces(out MbFace innerFaces, out MbFace outerSurf);
				MbFace_RPArray mbFace_RPArray = new MbFace_RPArray(1);
				mbFace_RPArray.Add(innerFaces);
				MbFace_RPArray mbFace_RPArray2 = new MbFace_RPArray(1);
				mbFace_RPArray2.Add(outerSurf);
				var bend = new SheetMetalBend(ID)
				{
					Coefficient = m_coefficient,
					Radius = m_dRadius,
					Angle = m_angleSet.CalculatedAngleInRadians,
					ConeAngle = m_coneAngle,
					InnerFaces = mbFace_RPArray,
					OuterFace = mbFace_RPArray2,
				};
				m_bends.Add(bend);
			}
		}

		/// <summary>
		/// With FIXED_PLANE both the displacement and m_dDisplacement stay 0 and the radius is
		/// m_dRadius. Otherwise the displacement type is cast to the calculator kind by matching
		/// values, and the radius is recomputed from the displacement. For a displacement of 2,
		/// m_dDisplacement becomes -2 for BY_BENT_SIDE and 2 for the other sides.
		/// </summary>
		private MbBendOverSegValues CreateBuildOptions()
		{
			var dispCalc = new MbDisplacementCalculator(m_thicknessMetal, m_dRadius, m_angleSet.CalculatedAngleInRadians, m_coefficient);
			var displacement = 0.0;
			var radius = m_dRadius;
			m_dDisplacement = 0.0;  //просто значение (не координата) смешения. Его применим потом, как сдвиг по заданному главному ребру смешения
			if (m_displacementType != SheetSolidDisplacementType.FIXED_PLANE)
			{
				var displacementType = (MbDisplacementCalculator.MbeDisplacementType)m_displacementType;
				displacement = dispCalc.CalcDisplacement(displacementType);
				radius = dispCalc.CalcRadiusByDisplacement(displacementType, displacement);

				m_dDisplacement = (m_bendSideType == SheetSolidBendSideType.BY_BENT_SIDE) ? -displacement : displacement;  //для создания сдвинутого ребра
			}

			MbeReleaseType releaseType = MbeReleaseType.NONE;
			// SHEET_SIDE, BEND_FACES_SIDE and MIDDLE map to EDGE, BEND and MIDDLE; any other value
			// sends NONE.
			switch (m_releaseType)
			{
				case SheetSolidReleaseType.SHEET_SIDE:
					releaseType = MbeReleaseType.EDGE;
					break;

				case SheetSolidReleaseType.BEND_FACES_SIDE:
					releaseType = MbeReleaseType.BEND;
					break;

				case SheetSolidReleaseType.MIDDLE:
					releaseType = MbeReleaseType.MIDDLE;
					break;

				default:
					break;
			}
			return new MbBendOverSegValues(m_coefficient, radius, m_angleSet.CalculatedAngleInRadians, Util.A2R(m_coneAngle), displacement, m_bendSideType == SheetSolidBendSideType.BY_BENT_SIDE, releaseType);
		}

		#endregion Operations

		#region READ MAJOR 2
		/// <summary>
		/// Major 2 data is read straight into the fields with no undo comparison. It has no gap
		/// fields or variable ids, so those keep the values they already had. A true bend-side bool
		/// becomes BY_BENT_SIDE.
		/// </summary>
		private hresult ReadMajor2(McStream stream)
		{
			if (OldRead(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (!stream.GetDouble(out m_coefficient))
			{
				return hresult.e_Fail;
			}
			if (!stream.GetDouble(out m_coneAngle))
			{
				return hresult.e_Fail;
			}
			if (!stream.GetBool(out bool bentSide))
			{
				return hresult.e_Fail;
			}
			m_bendSideType = bentSide ? SheetSolidBendSideType.BY_BENT_SIDE : default(SheetSolidBendSideType);
			if (!stream.GetBool(out m_unbended))
			{
				return hresult.e_Fail;
			}
			if (!stream.GetEnumerable(ref m_releaseType))
			{
				return hresult.e_Fail;
			}
			if (!stream.GetEnumerable(ref m_displacementType))
			{
				return hresult.e_Fail;
			}
			if (m_profileContainer.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (m_bendFaces.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (m_bends.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (m_angleSet.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (m_radiusSet.read(stream).IsFailure())
			{
				return hresult.e_Fail;
			}
			if (!stream.ReadVersionBlockEnd())
			{
				return hresult.e_Fail;
			}
			return EndRead();
		}
		#endregion

		#region REACTOR & DEPENDS

		/// <summary>
		/// Linked radius and angle variables are added to the base list only when
		/// NeedAddVarsToDependsOnList allows it for the requested mode.
		/// </summary>
		public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
		{
			var listID = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

			if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
			{
				if (!m_idVarRadius.IsNull)
					listID.Add(m_idVarRadius);

				if (!m_idVarAngle.IsNull)
					listID.Add(m_idVarAngle);
			}
			return listID;
		}

		/// <summary>
		/// Replaces the caller's list with the linked variable ids, leaving it empty when none are
		/// linked, and always returns false.
		/// </summary>
		public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
		{
			idsFrom.Clear();

			if (!m_idVarRadius.IsNull)
				idsFrom.Add(m_idVarRadius);

			if (!m_idVarAngle.IsNull)
				idsFrom.Add(m_idVarAngle);

			return false;
		}

		/// <summary>
		/// After the base handling, a change to a linked variable is copied back into the angle or
		/// radius. The angle bounds are 0 to MaxAngle and the radius bounds MinRadius to MaxLength,
		/// the same bounds UpdateVariables registers.
		/// </summary>
		public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
		{
			base.OnReactor(ObjFrom, EventType);

			var DocVarMng = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.Invariable);

			if (DocVarMng == null)
				return;

			var angle = m_angleSet.Degree;

			if (ProcessReactorForVariable(DocVarMng, EventType, ObjFrom.ID, m_idVarAngle, ref angle, 0.0, MaxAngle))
				m_angleSet.Degree = angle;

			var radius = m_radiusSet.Length;

			if (ProcessReactorForVariable(DocVarMng, EventType, ObjFrom.ID, m_idVarRadius, ref radius, MinRadius, MaxLength))
				m_radiusSet.Length = radius;
		}

        #endregion

        #region VARS

        /// <summary>
        /// Обновить переменные: создать или уничтожить.
        /// Только для внутреннего применения (Forms).
        /// </summary>
        protected override void UpdateVariables()
		{
			var varMng = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.Invariable);
			if (varMng == null)
			{
				return;
			}
			// m_idVarRadius and m_idVarAngle are passed by reference, so the manager can create or
			// clear the links in place.
			varMng.OnUpdateVariable(ID, ref m_idVarRadius, m_radiusSet.Length, MinRadius, MaxLength, VariableValueType.LengthValue, Strings.param_Radius);
			varMng.OnUpdateVariable(ID, ref m_idVarAngle, m_angleSet.Degree, 0.0, MaxAngle, VariableValueType.AngleValue, Strings.param_Angle);
        }
        #endregion VARS

        /// <summary>
        /// These accessors change only the kind of radius or angle held by the parameter objects;
        /// the next build reads the resulting values from them.
        /// </summary>
        public void SetRadiusType(SheetSolidRadiusType radiusType)
		{
			m_radiusSet.RadiusType = radiusType;
		}

		public SheetSolidRadiusType GetRadiusType()
		{
			return m_radiusSet.RadiusType;
		}

		public void SetAngleType(SheetSolidAngleType angleType)
		{
			m_angleSet.AngleType = angleType;
		}

		public SheetSolidAngleType GetAngleType()
		{
			return m_angleSet.AngleType;
		}

		public McObjectId RadiusVarID => m_idVarRadius;

		public McObjectId AngleVarID => m_idVarAngle;
	}
}
