/*
 * Models a sheet-metal curling feature that rolls the selected edges of a sheet body into one of
 * several bend shapes, stores its parameters, and rebuilds the solid on demand. BuildSolid chooses
 * a strategy from m_curlingType: a direct bend by edges, or per edge a flat plate built from a 2D
 * contour, bent over segments, cropped and subtracted from the body. The shared CurrentData
 * instance m_curData carries the per-edge context (base edge, sheet face, placements, thickness)
 * and collects bend segments; its BaseEdge must be set before CreateContour, CreatePlate or
 * CreateBegBend run. After a successful build, CreateBendsData turns those segments into bend data
 * that CreateBends converts into SheetMetalBend records. Six optional document variables mirror
 * the numeric parameters: UpdateVariables creates or deletes them per curling type, OnReactor
 * copies their values back, and write/read persist their ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using BelneNor;
using VelleVel.FEVParameters;
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.Mc3D;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.Geometry;
using VelleVel.Resources;
using Pelvira.Mc3D.Structs;
using Pelvira.Mc3D.SurfaceGenerator;
using static Pelvira.Mc3D.Service;
using Pelvira.DatabaseServices.DocumentVariables;

namespace VelleVel
{
    /// <summary>
    /// Every public setter routes through IChangingGeometry.ChangeValue, while read() and OnReactor
    /// assign the backing fields directly. The six public m_idVar* fields hold document-variable
    /// links and are McObjectId.Null when no variable exists.
    /// </summary>
    [CustomEntity("8BBF4254-6197-4CF8-82B8-D76492394A39", "SmCurling", "VelleVel.Resources.Strings.resources/SmCurling")]
    public class SmCurling : SmSheetMetalFeature, IBends, ISmCurling
    {

        /// <summary>
        /// Fraction of the sheet thickness added to the bend radius when CreateContour computes
        /// developed arc length; it is also passed to every bend operation and stored on each
        /// SheetMetalBend.
        /// </summary>
        private double m_coefficient = 0.4;
        /// <summary>
        /// First flange length: straight run after the first bend in double bends, side length in
        /// CreateBendSolid, input to the closed-loop angle, and the distance CreateEndBend moves
        /// its bend segment back.
        /// </summary>
        private double m_length = 100;
        /// <summary>
        /// Second flange length, used only by CreateTwoBendSolid for the straight run after the
        /// second 180° bend.
        /// </summary>
        private double m_length2 = 100;
        /// <summary>
        /// Rebuilt from scratch by CreateBends after each successful build; read() replaces it with
        /// the stored collection.
        /// </summary>
        private BendCollection m_bends;
        /// <summary>
        /// Selected body edges; the constructor registers this group in the geometry container
        /// collection, so read() must swap the registration before replacing the field.
        /// </summary>
        private FEVContainerGroup m_edges;
        /// <summary>
        /// Chooses the BuildSolid branch and, in UpdateVariables, which document variables exist.
        /// </summary>
        private SheetSolidCurlingType m_curlingType;
        /// <summary>
        /// When true, GetActualEdges maps each selected edge to its pair edge, so the curl is built
        /// from the opposite side of the sheet.
        /// </summary>
        private bool m_direction;
        /// <summary>
        /// Enables tapered flange ends in CreateContour and CreateBendSolid, and the cutting-angle
        /// variable.
        /// </summary>
        private bool m_cuttingCorners;
        /// <summary>
        /// When set, the second bend reuses m_radius instead of m_radius2, but only for the curling
        /// types each build method checks.
        /// </summary>
        private bool m_equalRadius;
        private AngleParameter m_cuttingAngle;
        private AngleParameter m_sweepingAngle;
        private RadiusParameter m_radius;
        private RadiusParameter m_radius2;
        /// <summary>
        /// Passed unchanged to PlateGeneratedFromEdgeRKAlgorithm in CreatePlate.
        /// </summary>
        private const double m_offsetForBend = 10;
        /// <summary>
        /// Per-edge scratch state reused across all build helpers; each loop iteration overwrites
        /// BaseEdge, which resets the derived geometry.
        /// </summary>
        private CurrentData m_curData = new CurrentData();
        public McObjectId m_idVarLength;
        public McObjectId m_idVarLength2;
        public McObjectId m_idVarRadius;
        public McObjectId m_idVarRadius2;
        public McObjectId m_idVarCuttingAngle;
        public McObjectId m_idVarSweepingAngle;
        public IEnumerable<SheetMetalBend> Bends => m_bends;
        public IEnumerable<McObjectId> EdgesId => m_edges.IDs;
        [DefaultValue]
        public double Coefficient {
          get => m_coefficient;
          // Goes through ChangeValue instead of assigning the field, so a caller's change is
          // handled as a geometry change.
          set =>((IChangingGeometry) this).ChangeValue(ref m_coefficient, value);
        }
        [DefaultValue]
        public double BendLength {
          get => m_length;
          set => ((IChangingGeometry)this).ChangeValue(ref m_length, value);
        }
        [DefaultValue]
        public double BendLength2 {
          get => m_length2;
          set => ((IChangingGeometry)this).ChangeValue(ref m_length2, value);
        }
        [DefaultValue]
        public RadiusParameter Radius => m_radius;
        [DefaultValue]
        public RadiusParameter Radius2 => m_radius2;
        [DefaultValue]
        public AngleParameter CuttingAngle => m_cuttingAngle;
        [DefaultValue]
        public AngleParameter SweepingAngle => m_sweepingAngle;
        [DefaultValue]
        public SheetSolidCurlingType CurlingType {
          get => m_curlingType;
          set => ((IChangingGeometry)this).ChangeValue(ref m_curlingType, value);
        }
        [DefaultValue]
        public bool IsEqualRadius {
          get => m_equalRadius;
          set => ((IChangingGeometry)this).ChangeValue(ref m_equalRadius, value);
        }
        [DefaultValue]
        public bool IsReversedDirection {
          get => m_direction;
          set => ((IChangingGeometry)this).ChangeValue(ref m_direction, value);
        }
        [DefaultValue]
        public bool IsCuttingCorners {
          get => m_cuttingCorners;
          set => ((IChangingGeometry)this).ChangeValue(ref m_cuttingCorners, value);
        }
        public override string GetClassName() => Strings.SmCurling;
        public SmCurling() : this(CreateObjectFlags.None) { }

        /// <summary>
        /// Defaults are 5 for both radii, 0° cutting angle and 180° sweep; the flags argument is
        /// accepted for the signature only.
        /// </summary>
        public SmCurling(CreateObjectFlags flags) : base(3)
        {
          Name = Strings.SmCurling;
          m_radius = new RadiusParameter(this) { Length = 5 };
          m_radius2 = new RadiusParameter(this) { Length = 5 };
          m_cuttingAngle = new AngleParameter(this) { Degree = 0 };
          m_sweepingAngle = new AngleParameter(this) { Degree = 180 };
          m_edges = new FEVContainerGroup();
          m_bends = new BendCollection();
          // Registering the edge group here ties it to the base class's geometry containers;
          // read() later uses ReplaceGeometryContainerInCollection to keep that link valid.
          AddToGeometryContainerCollection(m_edges);
        }

        #region PlaceObject

        /// <summary>
        /// Validates the edge ids, returns early when the set equals the current one, attaches this
        /// entity under the first edge's parent, then stores the edges and places the object inside
        /// one ChangeGeometry call.
        /// </summary>
        public void SetEdges(IEnumerable<McObjectId> edgesId)
        {
          if (edgesId == null)
          {
            throw new ArgumentNullException(Util.GetNameOf(() => edgesId));
          }
          // Any id that is not a body edge rejects the whole set with ArgumentException before
          // anything is changed.
          if (edgesId.Any(x => !x.IsEdge))
          {
            throw new ArgumentException("Набор содержит объекты не являющиеся ребрами тела");
          }
          // SetIsEquals compares as sets, so passing the same edges in another order is a no-op.
          if(m_edges.SetIsEquals(edgesId))
          {
            return;
          }
          AddToDocument(edgesId.FirstOrDefault().ParentId);
          this.ChangeGeometry(() =>
          {
            m_edges.SetParts(edgesId, ID);
            PlaceObject();
            NotifyPropertyChanged(() => edgesId);
          });
        }
        /// <summary>
        /// Moves the entity under parentId. A null parent does nothing; an entity already in a
        /// document moves only while in edit and when the parent differs, by removing it and adding
        /// it back.
        /// </summary>
        private void AddToDocument(McObjectId parentId)
        {
          if (parentId.IsNull)
            return;
          
          if (!DbEntity.DocumentID.IsNull)
          {
            if (!DbEntity.IsInEdit)
              return;
            if (DbEntity.ParentId.Equals(parentId))
              return;
            McObjectManager.RemoveFromDocument(DbEntity);
          }
          DbEntity.ParentId = parentId;
          McObjectManager.Add2Document(DbEntity);
        }
 
        /// <summary>
        /// Adds the entity to the document under the parent of the first stored edge. Returns
        /// s_False when already in a document or when no edges are set, and e_Fail when
        /// Add2Document refuses.
        /// </summary>
        public override hresult PlaceObject()
        {
          if (!DbEntity.DocumentID.IsNull)
            return hresult.s_False;
          if(m_edges.IsEmpty)
            return hresult.s_False;
          DbEntity.ParentId = m_edges.IDs.First().ParentId;
          if (!McObjectManager.Add2Document(DbEntity))
            return hresult.e_Fail;
          return hresult.s_Ok;
        }
        #endregion
        public override bool _SupportIdStreamOptimization => true;
        #region Read/Write
        /// <summary>
        /// Writes version 1.2; the field order here must match read() exactly, including the
        /// direction flag before the six variable ids.
        /// </summary>
        public override hresult write(McStream stream)
        {
          if (!stream.PutVersion(1, 2))
            return hresult.e_Fail;
          if (base.write(stream).IsFailure())
            return hresult.e_Fail;
          if (m_bends.write(stream).IsFailure())
            return hresult.e_Fail;
          if (m_edges.write(stream).IsFailure())
            return hresult.e_Fail;
          if (!stream.PutEnumerable(m_curlingType))
            return hresult.e_Fail;
          if (!stream.PutDouble(m_coefficient))
            return hresult.e_Fail;
          if (!stream.PutDouble(m_length))
            return hresult.e_Fail;
          if (!stream.PutDouble(m_length2))
            return hresult.e_Fail;
          if (!stream.PutBool(m_cuttingCorners))
            return hresult.e_Fail;
          if (!stream.PutBool(m_equalRadius))
            return hresult.e_Fail;
          if (m_cuttingAngle.write(stream).IsFailure())
            return hresult.e_Fail;
          if (m_sweepingAngle.write(stream).IsFailure())
            return hresult.e_Fail;
          if (m_radius.write(stream).IsFailure())
            return hresult.e_Fail;
          if (m_radius2.write(stream).IsFailure())
            return hresult.e_Fail;
          if (!stream.PutBool(m_direction))
            return hresult.e_Fail;
          // The PutId results are not checked, so a stream error here only shows up at
          // WriteVersionBlockEnd or later.
          stream.PutId(m_idVarLength);
          stream.PutId(m_idVarLength2);
          stream.PutId(m_idVarRadius);
          stream.PutId(m_idVarRadius2);
          stream.PutId(m_idVarCuttingAngle);
          stream.PutId(m_idVarSweepingAngle);
          if (!stream.WriteVersionBlockEnd())
            return hresult.e_Fail;
          return hresult.s_Ok;
        }

        /// <summary>
        /// Reads every value into locals first so they can be compared with the current state
        /// before being committed, then swaps them all in together and finishes with EndRead.
        /// </summary>
        public override hresult read(McStream stream)
        {
          short version;
          short sub_version;
          // A missing header or a major version other than 1 returns e_MakeMeProxy instead of
          // e_Fail.
          if (!stream.GetVersion(out version, out sub_version))
            return hresult.e_MakeMeProxy;
          if (version != 1)
            return hresult.e_MakeMeProxy;

          if (base.read(stream).IsFailure())
            return hresult.e_Fail;
          var bends = new BendCollection();
          if (bends.read(stream).IsFailure())
            return hresult.e_Fail;
          var edges = new FEVContainerGroup();
          if (edges.read(stream).IsFailure())
            return hresult.e_Fail;
          SheetSolidCurlingType curlingType = default(SheetSolidCurlingType);
          if (!stream.GetEnumerable(ref curlingType))
            return hresult.e_Fail;
          double coefficient;
          if (!stream.GetDouble(out coefficient))
            return hresult.e_Fail;
          double length;
          if (!stream.GetDouble(out length))
            return hresult.e_Fail;
          double length2;
          if (!stream.GetDouble(out length2))
            return hresult.e_Fail;
          bool cuttingCorners;
          if (!stream.GetBool(out cuttingCorners))
            return hresult.e_Fail;
          bool equalRadius;
          if (!stream.GetBool(out equalRadius))
            return hresult.e_Fail;
          var cuttingAngle = new AngleParameter(this);
          if (cuttingAngle.read(stream).IsFailure())
            return hresult.e_Fail;
          var sweepingAngle = new AngleParameter(this);
          if (sweepingAngle.read(stream).IsFailure())
            return hresult.e_Fail;
          var radius = new RadiusParameter(this);
          if (radius.read(stream).IsFailure())
            return hresult.e_Fail;
          var radius2 = new RadiusParameter(this);
          if (radius2.read(stream).IsFailure())
            return hresult.e_Fail;
          // Sub-version 0 streams carry no direction flag, so the current value is kept.
          bool direction = m_direction;
          if(sub_version > 0 && !stream.GetBool(out direction))
            return hresult.e_Fail;

          // Ids are reset first so streams older than sub-version 2, which carry no ids, end with
          // no variable links.
          m_idVarLength = McObjectId.Null;
          m_idVarLength2 = McObjectId.Null;
          m_idVarRadius = McObjectId.Null;
          m_idVarRadius2 = McObjectId.Null;
          m_idVarCuttingAngle = McObjectId.Null;
          m_idVarSweepingAngle = McObjectId.Null;
          if (sub_version >= 2)
          {
            if (!stream.GetId(ref m_idVarLength))
                return hresult.e_Fail;
            if (!stream.GetId(ref m_idVarLength2))
                return hresult.e_Fail;
            if (!stream.GetId(ref m_idVarRadius))
                return hresult.e_Fail;
            if (!stream.GetId(ref m_idVarRadius2))
                return hresult.e_Fail;
            if (!stream.GetId(ref m_idVarCuttingAngle))
                return hresult.e_Fail;
            if (!stream.GetId(ref m_idVarSweepingAngle))
                return hresult.e_Fail;
          }
          //Сравнение подключенных типов данных при обновлении
          if (McObjectManager.CurrentCommandMode == 0)
          {
            // Only when CurrentCommandMode is 0 does any difference from the freshly read values
            // set GeomChanged; edges are compared as sets, so reordering does not count.
            if (!m_bends.Equals(bends) ||
              !m_edges.SetIsEquals(edges.IDs) ||
              m_curlingType != curlingType ||
              m_coefficient != coefficient ||
              m_length != length||
              m_direction != direction||
              m_length2 != length2||
              m_cuttingCorners != cuttingCorners||
              m_equalRadius != equalRadius||
              !m_cuttingAngle.Equals(cuttingAngle)||
              !m_sweepingAngle.Equals(sweepingAngle)||
              !m_radius.Equals(radius) ||
              !m_radius2.Equals(radius2)
            )
            {
              GeomChanged = true;
            }
          }
          m_curlingType = curlingType;
          m_coefficient = coefficient;
          m_length = length;
          m_length2 = length2;
          m_cuttingCorners = cuttingCorners;
          m_equalRadius = equalRadius;
          // Swapping the registered container before reassigning the field keeps the geometry
          // container collection pointing at the group actually in use.
          ReplaceGeometryContainerInCollection(m_edges, edges);
          m_edges = edges;
          m_cuttingAngle = cuttingAngle;
          m_sweepingAngle = sweepingAngle;
          m_radius = radius;
          m_radius2 = radius2;
          m_direction = direction;
          m_bends = bends;

          return EndRead();
        }
        #endregion
        #region CreateSolid
        /// <summary>
        /// Clears the bend-segment buffer before dispatching, because every branch appends to it
        /// and CreateBendsData reads it afterwards. Unknown curling types return the current solid
        /// unchanged with mbrOK.
        /// </summary>
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
          QueryFevGeometryDependsOn();
          BendsData = null;
          NeedToUniteCreateSolid = false;
          m_curData.m_buffBendSegments = new List<MbLineSegment3D>();
          MbResultType ret = MbResultType.mbrNoData;
          switch(m_curlingType)
          {
            case (SheetSolidCurlingType.AngleSegment):
              // AngleSegment ignores m_radius and bends half a turn (π) at MinRadius.
              ret = CreateBendSolid(currentSolid, out createdSolid, MinRadius, Consts.Pi);
              break;
            case (SheetSolidCurlingType.RadiusSegment):
              ret = CreateBendSolid(currentSolid, out createdSolid, m_radius.Length, Consts.Pi);
              break;
            case (SheetSolidCurlingType.DoubleBend):
              ret = CreateTwoBendSolid(currentSolid, out createdSolid, false);
              break;
            case (SheetSolidCurlingType.DoubleInsideBend):
              ret = CreateTwoBendSolid(currentSolid, out createdSolid, true);
              break;
            case (SheetSolidCurlingType.OpenLoop):
              ret = CreateOpenLoopSolid(currentSolid, out createdSolid);
              break;
            case (SheetSolidCurlingType.ClosedLoop):
              double angle = 0;
              // When the length is at least the radius, angle = 2·(π − atan(L/R)); for example L =
              // R = 5 gives 2·(π − π/4) = 3π/2 (270°), and L = 10, R = 5 gives about 4.069 rad
              // (233°).
              if (m_length >= m_radius.Length)
              {
                angle = 2 * (Consts.Pi - Math.Atan(m_length / m_radius.Length)); ;
              }
              else
              {
                //Логика для кольца замкнутого углом
                var actualEdges = GetActualEdges();
                if (actualEdges == null || currentSolid == null || actualEdges.Count == 0)
                {
                  // No edges or no current solid returns mbrNoData before any bend is attempted.
                  return ret;
                }
                double thicknessMetal = actualEdges.First().Key.GetThicknessMetal();
                // Worked example with R = 5, thickness 1, L = 3: alpha = atan(3/6) ≈ 0.464, m =
                // √45 ≈ 6.708, gamma = acos(5/6.708) ≈ 0.730, f ≈ 1.571 − 0.464 − 0.730 ≈ 0.377,
                // so the angle ≈ 4.712 + 0.377 ≈ 5.09 rad (about 292°).
                double alpha = Math.Atan(m_length / (m_radius.Length + thicknessMetal));
                double m = Math.Sqrt(Math.Pow(m_radius.Length + thicknessMetal,2) + Math.Pow(m_length,2));
                double gamma = Math.Acos(m_radius.Length / m);
                double f = Consts.HalfPi - alpha - gamma;
                angle = Consts.ThreeHalfPi + f;
              }
              ret = CreateBendSolid(currentSolid, out createdSolid, m_radius.Length, angle);
              break;
            case (SheetSolidCurlingType.Centered):
              ret = CreateCenteredSolid(currentSolid, out createdSolid);
              break;
            default:
              createdSolid = currentSolid;
              ret = MbResultType.mbrOK;
              break;
          }
          // Bend data is built only after a successful build, so CreateBends receives null and
          // leaves m_bends untouched on failure.
          if (ret == MbResultType.mbrOK)
          {
            BendsData = CreateBendsData(currentSolid, createdSolid);
          }
          return ret;
        }

        /// <summary>
        /// Collects the edges of the created solid that overlap any bend segment recorded during
        /// the build; these become m_offsetBendEdges, one SheetMetalBend each in CreateBends. An
        /// edge overlapping several segments is added once per segment.
        /// </summary>
        private SmEdgeBendsData CreateBendsData(MbSolid currentSolid, MbSolid createdSolid)
        {
          var bendsData = new SmEdgeBendsData();
          // Runs the overlap comparison between the new and old solids before the segment
          // matching.
          OverlappingGeometry.CompareGeometry(createdSolid, currentSolid);
          var overFevIds = OverlappingGeometry.GetOverlapingFevIDs(this.ID).ToList();
          ICollection<MbCurveEdge> allEdges = new List<MbCurveEdge>();
          createdSolid.GetEdges(allEdges);
          // The edge dictionary is created empty; only m_offsetBendEdges is filled here.
          bendsData.m_edges = new Dictionary<MbCurveEdge, List<MbCurveEdge>>();
          List<MbCurveEdge> overlappedEdges = new List<MbCurveEdge>();
          foreach(var segment in m_curData.m_buffBendSegments)
          {
            var ol = allEdges.Where(x => x.IsOverlapWithSegment(segment)).ToList();
            overlappedEdges.AddRange(ol);
          }
          bendsData.m_offsetBendEdges = overlappedEdges;
          return bendsData;
        }

        /// <summary>
        /// Finds, in solid, a planar face parallel to the sheet face and lying distance away along
        /// the sheet normal from the base edge midpoint. It then returns that face's straight edge
        /// that is parallel to the base edge and nearest to it. Requires m_curData.BaseEdge to be
        /// set; false when no such face or edge exists.
        /// </summary>
        private bool GetParallelFace(MbSolid solid, double distance, out MbFace outFace, out MbCurveEdge outCurve)
        {
          MbFace sheetFace = m_curData.SheetFace;
          MbCurveEdge baseEdge = m_curData.BaseEdge;
          outFace = null;
          outCurve = null;
          if (solid == null || sheetFace == null)
          {
            return false;
          }
          var sheetPlaneEnt = sheetFace.GetEntityGeometry().Plane;
          if (sheetPlaneEnt == null)
          {
            return false;
          }
          var baseLineEnt = baseEdge.GetEntityGeometry().LineSeg;
          if (baseLineEnt == null)
          {
            return false;
          }
          Point3d midPoint = new Point3d(baseLineEnt.MidPoint.X, baseLineEnt.MidPoint.Y, baseLineEnt.MidPoint.Z);
          // The probe spans Normal·distance from the midpoint, so only faces it actually crosses
          // can match.
          LineSeg3d checkSeg = new LineSeg3d(midPoint, sheetPlaneEnt.Normal * distance);
          List<MbFace> faces = new List<MbFace>();
          solid.GetFaces(faces);
          Point3d intPoint = new Point3d();
          foreach (var face in faces)
          {
            var en = face.GetEntityGeometry().Plane;
            if (en == null)
            {
              continue;
            }
            if(en.IsParallelTo(sheetPlaneEnt) && checkSeg.IntersectWith(en, ref intPoint) )
            {
              double distanceInt = midPoint.DistanceTo(intPoint);
              // Only a face whose crossing point lies at the requested distance within
              // Tol3d.EqualPoint is taken; the first match wins.
              if(Util.FEQ(distance, distanceInt, Tol3d.EqualPoint))
              {
                outFace = face;
                break;
              }
            }
          }
          if(outFace == null)
          {
            return false;
          }
          var edges = outFace.GetAllEdges().ToList();

          double minDistance = 0;
          foreach (var edge in edges)
          {
            EntityGeometry edgeGeom = edge.GetEntityGeometry();
            if (edgeGeom.LineSeg == null || !edgeGeom.LineSeg.IsParallelTo(baseLineEnt))
            {
              continue;
            }
            double dist = baseLineEnt.DistanceTo(edgeGeom.LineSeg);
            // The first parallel edge seeds the minimum, so the result is the nearest parallel
            // straight edge on the face.
            if ( outCurve == null || dist < minDistance)
            {
              outCurve = edge;
              minDistance = dist;
            }
          }
          return outCurve == null ? false : true;
        }
        #endregion
        #region CreateBends
        public static Guid TypeID => GetTypeID(typeof(SmCurling));
        public override string _SystemName => nameof(SmCurling);
        #region IBends
        /// <summary>
        /// Returns no algorithm here; the build methods run BendByEdgesRKAlgorithm,
        /// OverSegRKAlgorithm and PlateGeneratedFromEdgeRKAlgorithm themselves.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
        {
          return null;
        }

        /// <summary>
        /// Replaces m_bends with one SheetMetalBend per overlapped edge from CreateBendsData. Each
        /// bend stores m_radius.Length and m_coefficient, whichever bend of the curl the edge came
        /// from.
        /// </summary>
        protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
        {
          if (_BendsData == null)
            return;
          SmEdgeBendsData curBends = (_BendsData as SmEdgeBendsData);
          m_bends.Clear();
          if (curBends.m_offsetBendEdges == null)
            return;
          foreach (var edge in curBends.m_offsetBendEdges)
          {
            MbFace mainFace;
            MbFace oppositeFace;
            // First() needs at least one adjacent bend face for every overlapped edge; its bend
            // faces give the inner and outer face of the record.
            edge.FindAdjacentBendFaces().First().GetBendFaces(out mainFace, out oppositeFace);
          
            var bend = new SheetMetalBend(ID)
            {
              Coefficient = m_coefficient,
              Radius = m_radius.Length,
              ConeAngle = 0,
              InnerFaces = new MbFace_RPArray() { mainFace },
              OuterFace = new MbFace_RPArray() { oppositeFace }
            };
            m_bends.Add(bend);
          }
        }
        #endregion
        /// <summary>
        /// Adds each non-null variable id to the base dependencies when NeedAddVarsToDependsOnList
        /// allows, so the feature is ordered after the variables it reads.
        /// </summary>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
          List<McObjectId> depends = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);
          if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
          {
            if (!m_idVarLength.IsNull)
              depends.Add(m_idVarLength);
            if (!m_idVarLength2.IsNull)
              depends.Add(m_idVarLength2);
            if (!m_idVarRadius.IsNull)
              depends.Add(m_idVarRadius);
            if (!m_idVarRadius2.IsNull)
              depends.Add(m_idVarRadius2);
            if (!m_idVarCuttingAngle.IsNull)
              depends.Add(m_idVarCuttingAngle);
            if (!m_idVarSweepingAngle.IsNull)
              depends.Add(m_idVarSweepingAngle);
          }
          return depends;
        }
        /// <summary>
        /// Turns a 2D contour on m_curData.SheetPlacement into a flat plate of the current
        /// thickness: first a sheet solid, then SheetSolidPlate with the given name index. Requires
        /// BaseEdge and Thickess to be set in m_curData beforehand.
        /// </summary>
        public MbResultType CreatePlate(out MbSolid createdSolid, MbContour_RPArray contourArray, uint index, MbCurveEdge edge)
        {
          createdSolid = null;
          MbSheetMetalValues platesheetValues = new MbSheetMetalValues
          {
            k = 0.4,
            radius = 3,
            thickness = m_curData.Thickess,
            side1 = new MbSweptSide(0),
            side2 = new MbSweptSide(m_curData.Thickess)
          };

          List<MbSMBendNames> bendNames = new List<MbSMBendNames>();
          MbSNameMaker_RPArray outMakers = new MbSNameMaker_RPArray();

          outMakers.Add(new MbSNameMaker((uint)1, MbSNameMaker.ESides.mbGEdge, 0));
          var result = ActionSheet.CreateSheetSolid(m_curData.SheetPlacement, contourArray, true, platesheetValues, outMakers, new MbSMBendNames_RPArray(bendNames), ref createdSolid);
          if (result != MbResultType.mbrOK)
          {
            return result;
          }

          MbSheetMetalValues thickenValues = new MbSheetMetalValues();
          thickenValues.side2 = new MbSweptSide(m_curData.Thickess);
          thickenValues.side1 = new MbSweptSide(0);
          // The plate operation takes createdSolid both as input and output, copying it first via
          // mbCopy.
          result = ActionSheet.SheetSolidPlate(createdSolid, MbeCopyMode.mbCopy, m_curData.SheetPlacement, contourArray, thickenValues, new MbSNameMaker_RPArray() { new MbSNameMaker(index) }, ref createdSolid);
          // Ref keys for the plate are generated with the side-face normal reversed, pointing from
          // the side face back into the sheet.
          var surfCurveOffset = new Vector3d(-m_curData.SideVector.x, -m_curData.SideVector.y, -m_curData.SideVector.z);

          // Ref-key generation is skipped for a suppressed feature or a failed plate.
          if (result == MbResultType.mbrOK && !IsSuppressed)
          {
            using (var runAlg = new PlateGeneratedFromEdgeRKAlgorithm(createdSolid, edge, surfCurveOffset, m_offsetForBend))
            {
              runAlg.Run();
            }
          }

          return result;
        }

        /// <summary>
        /// Adds the second bend on a plate that already has its first bend. It looks for the face
        /// lying 2R + t from the base edge (2R when inside); for example R = 5, t = 1 gives 11
        /// outside and 10 inside. The nearest edge there, moved back by m_length along the side
        /// vector, becomes the bend line.
        /// </summary>
        public MbResultType CreateEndBend(MbSolid currentSolid, out MbSolid createdSolid, bool inside, double angle)
        {
          createdSolid = null;
          if (currentSolid == null)
          {
            return MbResultType.mbrNoData;
          }
          double distance = m_radius.Length * 2 + (inside ? 0 : m_curData.Thickess);
          MbFace baseFace;
          MbCurveEdge baseEdge;
          if (!GetParallelFace(currentSolid, distance, out baseFace, out baseEdge))
          {
            return MbResultType.mbrNoData;
          }

          MbCartPoint3D startPoint = new MbCartPoint3D(baseEdge.begVertex.cartPoint.x, baseEdge.begVertex.cartPoint.y, baseEdge.begVertex.cartPoint.z);
          MbCartPoint3D endPoint = new MbCartPoint3D(baseEdge.endVertex.cartPoint.x, baseEdge.endVertex.cartPoint.y, baseEdge.endVertex.cartPoint.z);
          MbLineSegment3D segCurve = new MbLineSegment3D(startPoint, endPoint);
          // The segment is moved in place, so both the recorded bend segment and the bend itself
          // use the shifted position.
          segCurve.Move(-m_curData.GetSideVector(m_length), new MbRegTransform());

          List<MbCartPoint3D> pnts = segCurve.GetLimitingPoints().ToList();
          MbLineSegment3D bendSeg = new MbLineSegment3D(pnts[0], pnts[1]);
          m_curData.m_buffBendSegments.Add(bendSeg);

          // The second bend uses m_radius only for DoubleBend with equal radii; otherwise
          // m_radius2. The side flag is !inside, so inside curls bend the other way.
          MbBendOverSegValues param = new MbBendOverSegValues(m_coefficient, m_equalRadius && m_curlingType == SheetSolidCurlingType.DoubleBend ? 
            m_radius.Length : m_radius2.Length, angle, 0, 0, !inside, MbeReleaseType.mb3Right);

          return CreateOverSeg(currentSolid, out createdSolid, segCurve, param, baseFace, 2);
        }

        /// <summary>
        /// Bends face along segCurve on a copy of the solid. When that succeeds and the feature is
        /// not suppressed, the first new edge without a ref key that overlaps the segment gets ref
        /// keys from OverSegRKAlgorithm. Then every non-overlapping item's key is extended with
        /// index.
        /// </summary>
        private MbResultType CreateOverSeg(MbSolid currentSolid, out MbSolid createdSolid, MbLineSegment3D segCurve, MbBendOverSegValues param, MbFace face, uint index)
        {
          createdSolid = null;
          var resultType = ActionSheet.BendSheetSolidOverSegment(currentSolid, MbeCopyMode.mbCopy, new MbFace_RPArray(new List<MbFace>(){face}),(MbCurve3D)segCurve, false, param, new MbSNameMaker(), ref createdSolid);
          if (resultType == MbResultType.mbrOK && !IsSuppressed)
          {
            OverlappingGeometry.CompareGeometry(createdSolid, currentSolid);
            List<MbCurveEdge> edges = new List<MbCurveEdge>();
            createdSolid.GetEdges(edges);
            var segment = new LineSeg3d(new Point3d(segCurve.point1.x, segCurve.point1.y, segCurve.point1.z), new Point3d(segCurve.point2.x, segCurve.point2.y, segCurve.point2.z));

            foreach (var edge in edges)
            {
              // Edges that already carry a ref key are skipped, so only geometry produced by this
              // bend is processed.
              if (SmUtils.GetRefKeyFEV(edge).IsNull ==false)
              {
                continue;
              }
              LineSeg3d lineSeg = edge.GetEntityGeometry().LineSeg;
              if (lineSeg == null)
              {
                continue;
              }
              LineEnt3d overlaped;
              if(!lineSeg.Overlap(segment, out overlaped, Tol3d))
              {
                continue;
              }
              using(var alg = new OverSegRKAlgorithm(createdSolid, new List<MbCurveEdge>(){ edge }, OverlappingGeometry.NotOverlappingTopologyItems))
              {
                alg.Run();
                foreach (var item in OverlappingGeometry.NotOverlappingTopologyItems)
                {
                  RefKeyFEV refItem = SmUtils.GetRefKeyFEV(item);
                  if (refItem.IsNull)
                    continue;
                  RefKeyFEV curRef = new RefKeyFEV(refItem);
                  // Appending index (1 for the first bend, 2 for the second) keeps keys from the
                  // two bends of one curl distinct.
                  curRef.AppendData(index);
                  curRef.SetToNativeFEV(SmUtils.ToNativePtr(item.MPtr));
                }
                // Stops after the first overlapping edge, so ref-key processing runs once per
                // bend.
                break;
              }
            }
          }
          return resultType;
        }
        /// <summary>
        /// Finds the second bend line for the centered curl by walking the first-bent plate. It
        /// takes the face parallel to the sheet that has an edge overlapping the base edge, crosses
        /// it to the opposite parallel edge, switches to that edge's pair and its sheet face, then
        /// steps across twice more. The last edge reached is the bend line.
        /// </summary>
        public MbResultType CreateEndCenteredBend(MbSolid currentSolid, out MbSolid createdSolid)
        {
          createdSolid = null;
          if (currentSolid == null || m_curData.SheetFace == null)
          {
            return MbResultType.mbrNoData;
          }
          var sheetPlane = m_curData.SheetFace.GetEntityGeometry().Plane;
          if (sheetPlane == null)
          {
            return MbResultType.mbrNoData;
          }

          List<MbFace> facesFromSolid = new List<MbFace>();
          currentSolid.GetFaces(facesFromSolid);
          MbCurveEdge curEdge = null;
          MbFace curFace = null;
          foreach (var face in facesFromSolid)
          {
            var plane = face.GetEntityGeometry().Plane;
            if (plane == null)
            {
              continue;
            }
            if (!plane.IsParallelTo(sheetPlane))
            {
              continue;
            }
            double d = sheetPlane.DistanceTo(m_curData.BaseEdge.begVertex.GetEntityGeometry().Point);
            if (!Util.FEQ(d, 0, Tol3d.EqualPoint))
            {
              continue;
            }
  
            curFace = face;
            // The face is kept only if it has an edge overlapping the base edge; otherwise the
            // loop tries the next parallel face.
            curEdge = GetOverlapEdge(face, m_curData.BaseEdge);
            if (curEdge != null)
            {
              break;
            }
          }
          if (curFace == null || curEdge == null)
          {
            return MbResultType.mbrNoData;
          }
          if (!GetNextEdgeAndFace(curFace, curEdge, out curFace, out curEdge))
          {
            return MbResultType.mbrNoData;
          }
          // The pair edge is the same edge seen from the adjacent face, which leads onto the other
          // sheet face of the plate.
          curEdge = curEdge.GetPairEdge();
          if (curEdge == null)
          {
            return MbResultType.mbrNoData;
          }
          curFace = curEdge.GetFaces().Find(o => o.IsSheetFace());
          if (curFace == null)
          {
            return MbResultType.mbrNoData;
          }
          if (!GetNextEdgeAndFace(curFace, curEdge, out curFace, out curEdge))
          {
            return MbResultType.mbrNoData;
          }
          if (!GetNextEdgeAndFace(curFace, curEdge, out curFace, out curEdge))
          {
            return MbResultType.mbrNoData;
          }

          MbCartPoint3D startPoint = new MbCartPoint3D(curEdge.begVertex.cartPoint.x, curEdge.begVertex.cartPoint.y, curEdge.begVertex.cartPoint.z);
          MbCartPoint3D endPoint = new MbCartPoint3D(curEdge.endVertex.cartPoint.x, curEdge.endVertex.cartPoint.y, curEdge.endVertex.cartPoint.z);
          MbLineSegment3D segCurve = new MbLineSegment3D(startPoint, endPoint);
          List<MbCartPoint3D> pnts = segCurve.GetLimitingPoints().ToList();
          m_curData.m_buffBendSegments.Add(new MbLineSegment3D(pnts[0], pnts[1]));
          // Radius rule: m_radius when radii are equal and the type is DoubleBend or Centered,
          // otherwise m_radius2; the sweep angle is used in radians and the bend goes to the
          // positive side.
          MbBendOverSegValues param = new MbBendOverSegValues(m_coefficient, m_equalRadius &&
            (m_curlingType == SheetSolidCurlingType.DoubleBend || m_curlingType == SheetSolidCurlingType.Centered) ?
              m_radius.Length : m_radius2.Length, m_sweepingAngle.CalculatedAngleInRadians, 0, 0, true, MbeReleaseType.mb3Right);
          return CreateOverSeg(currentSolid, out createdSolid, segCurve, param, curFace, 2);
        }

        /// <summary>
        /// On baseFace, finds the first straight edge parallel to baseEdge but at a nonzero
        /// distance (beyond dTol3d), i.e. the opposite side of a strip face, and the other face
        /// that edge bounds. False when either is missing.
        /// </summary>
        private bool GetNextEdgeAndFace(MbFace baseFace, MbEdge baseEdge, out MbFace oppositeFace, out MbCurveEdge oppositeEdge)
        {
          oppositeFace = null;
          oppositeEdge = null;
          if (baseFace == null || baseEdge == null)
          {
            return false;
          }
          EntityGeometry baseLine = baseEdge.GetEntityGeometry();
          foreach (var edge in baseFace.GetAllEdges())
          {
            EntityGeometry lineFaceEdge = edge.GetEntityGeometry();
            if (lineFaceEdge.LineSeg == null)
            {
              continue;
            }
            if (!lineFaceEdge.LineSeg.IsParallelTo(baseLine.LineSeg))
            {
              continue;
            }
            if (Util.FEQ(baseLine.LineSeg.DistanceTo(lineFaceEdge.LineSeg), 0, dTol3d))
            {
              continue;
            }
            oppositeEdge = edge;
            break;
          }
          if (oppositeEdge == null)
          {
            return false;
          }
          // EqualsPtr compares native pointers, so the face found is the neighbour across the
          // edge, not baseFace itself.
          oppositeFace = oppositeEdge.GetFaces().Find(o => !o.EqualsPtr(baseFace));
          if (oppositeFace == null)
          {
            return false;
          }
          return true;
        }

        /// <summary>
        /// Returns the first straight edge of face that overlaps baseEdge within Tol3d, or null; a
        /// non-straight base edge returns null.
        /// </summary>
        private MbCurveEdge GetOverlapEdge(MbFace face, MbCurveEdge baseEdge)
        {
          if(face == null || baseEdge == null)
          {
            return null;
          }
          EntityGeometry baseLine = baseEdge.GetEntityGeometry();
          if(baseLine.LineSeg == null)
          {
            return null;
          }
          foreach(var edge in face.GetAllEdges())
          {
            EntityGeometry lineFaceEdge = edge.GetEntityGeometry();
            if(lineFaceEdge.LineSeg == null)
            {
              continue;
            }
            LineEnt3d o;
            if(!lineFaceEdge.LineSeg.Overlap(baseLine.LineSeg, out o, Tol3d))
            {
              continue;
            }
            return edge;
          }
          return null;
        }

        /// <summary>
        /// Makes the first bend of a plate along m_curData.LineSegment with m_radius and the given
        /// angle, name index 1. The segment is recorded in the buffer before the face check, so it
        /// stays recorded even when the bend is not made.
        /// </summary>
        public MbResultType CreateBegBend(MbSolid currentSolid, out MbSolid createdSolid, double radAngle)
        {
          createdSolid = null;
          if (currentSolid == null || m_curData.BaseEdge == null ||
            m_curData.BaseEdge.GetEntityGeometry().LineSeg == null ||
            m_curData.LineSegment == null)
          {
            return MbResultType.mbrNoData;
          }

          m_curData.m_buffBendSegments.Add(m_curData.LineSegment);
          var faces = GetFacesFromSolid(currentSolid);
          // Exactly one sheet face must contain the segment; zero or several give mbrNoData.
          if (faces.Count != 1)
          {
            return MbResultType.mbrNoData;
          }
          MbBendOverSegValues param = new MbBendOverSegValues(m_coefficient, m_radius.Length, radAngle, 0, 0, false, MbeReleaseType.mb3Right);
          return CreateOverSeg(currentSolid, out createdSolid, m_curData.LineSegment, param, faces[0], 1);
        }

        /// <summary>
        /// Returns the sheet faces of solid that contain m_curData.LineSegment; it is used to find
        /// the face the first bend acts on.
        /// </summary>
        private List<MbFace> GetFacesFromSolid(MbSolid solid)
        {
          ICollection<MbFace> facesFromSolid = new List<MbFace>();
          solid.GetFaces(facesFromSolid);
          facesFromSolid = facesFromSolid.Where(o => o.IsLineOnFace(m_curData.LineSegment)).Where(o => o.IsSheetFace()).ToList();
          return facesFromSolid.ToList();
        }

        #region Contour

        /// <summary>
        /// Builds two closed 2D contours in sheet-placement coordinates from the base edge points
        /// BegPoint and EndPoint. cropContourArray gets a quad from the edge 10 units against the
        /// side direction; contourArray gets the flat pattern grown outward from the edge by each
        /// parameter's developed bend length and straight length. Returns false and leaves
        /// contourArray empty on empty or invalid parameters.
        /// </summary>
        private bool CreateContour(out MbContour_RPArray contourArray, out MbContour_RPArray cropContourArray, List<BendParameters> parameters)
        {
          contourArray = new MbContour_RPArray();
          cropContourArray = new MbContour_RPArray();
          if (parameters == null || parameters.Count == 0)
            return false;
          MbVector sideDirection = m_curData.SheetVector2d;
          var curStartPoint = new MbCartPoint(m_curData.BegPoint);
          var curEndPoint = new MbCartPoint(m_curData.EndPoint);
          var newStartPoint = new MbCartPoint(curStartPoint); 
          var newEndPoint = new MbCartPoint(curEndPoint);
          // Both crop points move against sideDirection, so the crop quad lies on the opposite
          // side of the edge from the growing pattern.
          newStartPoint.Move(sideDirection * -10);
          newEndPoint.Move(sideDirection * -10);
          var contourCurves = new List<MbCurve>();
          contourCurves.Add(new MbLineSegment(new MbCartPoint(m_curData.BegPoint), newStartPoint));
          contourCurves.Add(new MbLineSegment(newStartPoint, newEndPoint));
          contourCurves.Add(new MbLineSegment(newEndPoint, new MbCartPoint(m_curData.EndPoint)));

          curStartPoint = new MbCartPoint(m_curData.BegPoint);
          curEndPoint = new MbCartPoint(m_curData.EndPoint);
          contourCurves.Add(new MbLineSegment(curEndPoint, curStartPoint));

          var innerContour = new MbContour(contourCurves, true);
          innerContour.InitClosed(true);
          cropContourArray.Add(innerContour);

          // Drops the closing edge so the pattern chain runs BegPoint→…→EndPoint; new curves are
          // prepended on the start side and appended on the end side, keeping the chain connected.
          contourCurves.RemoveAt(contourCurves.Count - 1);
          double n = 1;
          var direction = contourCurves[1].Normal(ref n);
          // The sign is +1 when the normal of the middle crop segment equals sideDirection, else
          // −1, and flips the arc argument in the cut-corner branch.
          double normal = new MbVector(direction.ax, direction.ay) == sideDirection ? 1 : -1;
          foreach (var curParam in parameters)
          {
            // A non-positive radius or a negative length rejects the whole contour.
            if(curParam.m_radius <= 0 || curParam.m_length < 0)
            {
              return false;
            }
            newStartPoint = new MbCartPoint(curStartPoint);
            newEndPoint = new MbCartPoint(curEndPoint);
            // Developed length of a bend: π·(R + k·t)·angle/180. For R = 5, k = 0.4, t = 1: 180°
            // gives about 16.96 and 45° about 4.24.
            double radL = Consts.Pi * (curParam.m_radius + m_coefficient * m_curData.Thickess) * curParam.m_radiusAngle / 180;
            newStartPoint.Move(sideDirection * radL);
            newEndPoint.Move(sideDirection * radL);

            // The arc branch runs for bends with m_radiusIsLine false when corners are cut and the
            // cutting angle is nonzero; the arc argument is Degree/45/2, so 30° gives 0.333,
            // negated for forward direction and by the sign above.
            if (!curParam.m_radiusIsLine && m_cuttingCorners && Consts.Pi * m_cuttingAngle.Degree != 0)
            {

              double angl = m_cuttingAngle.Degree / 45 / 2 * normal;
              if (curParam.m_isForwardDirection)
                angl *= -1;
              contourCurves.Insert(0, new MbArc(newStartPoint, curStartPoint, angl));
              
              contourCurves.Add(new MbArc(curEndPoint, newEndPoint, angl));
            }
            else
            {
              if (m_cuttingCorners)
              {
                // Taper over the bend is radL·tan(cutting angle); for radL = 16.96 and 10°, offset
                // ≈ 2.99, so an edge shorter than 5.98 makes the contour fail.
                double offset = radL * Math.Tan(m_cuttingAngle.CalculatedAngleInRadians);
                if (offset > 0 && newStartPoint.DistanceToPoint(newEndPoint) < offset * 2)
                {
                  return false;
                }
                if (curParam.m_isForwardDirection)
                  offset *= -1;
                // Each end is shifted along the edge line by −offset (sign flipped for forward
                // direction), narrowing or widening the developed bend strip.
                newEndPoint.MoveAlongLine(newStartPoint, -offset);
                newStartPoint.MoveAlongLine(newEndPoint, -offset);
              }
              contourCurves.Insert(0, new MbLineSegment(newStartPoint, curStartPoint) );
              contourCurves.Add(new MbLineSegment(curEndPoint, newEndPoint));
            }
            curStartPoint = new MbCartPoint(newStartPoint);
            curEndPoint = new MbCartPoint(newEndPoint);
            // A zero straight length adds no segment, so the next bend starts right at the end of
            // this one.
            if (curParam.m_length != 0)
            {
              newStartPoint = new MbCartPoint(curStartPoint);
              newEndPoint = new MbCartPoint(curEndPoint);
              newStartPoint.Move(sideDirection * curParam.m_length);
              newEndPoint.Move(sideDirection * curParam.m_length);
              if (m_cuttingCorners)
              {
                // The flange taper uses the length instead of radL and has no minimum-width check.
                double offset = curParam.m_length * Math.Tan(m_cuttingAngle.CalculatedAngleInRadians);
                if (curParam.m_isForwardDirection)
                  offset *= -1;
                newEndPoint.MoveAlongLine(newStartPoint, offset);
                newStartPoint.MoveAlongLine(newEndPoint, offset);
              }

              contourCurves.Insert(0, new MbLineSegment(newStartPoint, curStartPoint));
              contourCurves.Add(new MbLineSegment(curEndPoint, newEndPoint));
              curStartPoint = new MbCartPoint(newStartPoint);
              curEndPoint = new MbCartPoint(newEndPoint);
            }
          }
          // Closes the contour from the last end point back to the last start point.
          contourCurves.Add(new MbLineSegment(curEndPoint, curStartPoint));
          var countour = new MbContour(contourCurves, true);
          countour.InitClosed(true);
          contourArray.Add(countour);
          return true;
        }

        #endregion
        #endregion
        #region CurlingSolid
        /// <summary>
        /// Bends every actual edge in one BendSheetSolidByEdges call with the given radius and
        /// angle, with both sides of length m_length and tapered by the cutting angle when corners
        /// are cut. The buffer is replaced by the straight segments of the actual edges for later
        /// bend matching.
        /// </summary>
        public MbResultType CreateBendSolid(MbSolid solid, out MbSolid createdSolid, double radius, double angle)
        {
          createdSolid = null;
          var actualEdges = GetActualEdges().Values.ToList();
          // Uses the dictionary values, so reversed direction records the pair edges, matching the
          // edges passed to the bend.
          m_curData.m_buffBendSegments = actualEdges.Select(o => new MbLineSegment3D(new MbCartPoint3D(o.begVertex.cartPoint), new MbCartPoint3D(o.endVertex.cartPoint))).ToList();
          MbBendByEdgeValues bendValues = new MbBendByEdgeValues();
          bendValues.SheetMetalInit(m_coefficient, radius, angle, 0);
          double angl = m_cuttingCorners ? m_cuttingAngle.CalculatedAngleInRadians : 0;
          bendValues.SideLeftInit(0, 0, angl, 0, m_length);
          bendValues.SideRightInit(0, 0, angl, 0, m_length);

          var result = ActionSheet.BendSheetSolidByEdges(solid, 
            MbeCopyMode.mbCopy, new MbCurveEdge_RPArray(actualEdges), false, 
            bendValues, new MbSNameMaker(Convert.ToUInt32(RefKeyFEV.CurrentFeatureID)), ref createdSolid);
          // Ref keys are generated for the bent edges only when the bend succeeds and the feature
          // is not suppressed.
          if (result == MbResultType.mbrOK && !IsSuppressed)
          {
            using(var alg = new BendByEdgesRKAlgorithm(createdSolid, actualEdges, 0))
            {
              alg.Run();
            }
          }
          return result;
        }

        /// <summary>
        /// For each actual edge, draws a flat pattern with a 45° bend and a sweep-angle bend, bends
        /// it at π/4 and again by the sweep angle, crops it, and subtracts the crop result from the
        /// running body. Any failure returns at once; otherwise createdSolid is the body after the
        /// last edge.
        /// </summary>
        public MbResultType CreateCenteredSolid(MbSolid currentSolid, out MbSolid createdSolid)
        {
          createdSolid = null;
          MbResultType resultType = MbResultType.mbrNoData;
          var actualEdges = GetActualEdges();
          MbSolid mainSolid;
          if (actualEdges == null || currentSolid == null || actualEdges.Count == 0)
          {
            return resultType;
          }
          // Thickness is read from the first selected edge and reused for every edge.
          m_curData.Thickess = actualEdges.First().Key.GetThicknessMetal();
          mainSolid = new MbSolid(currentSolid.MPtr);
          currentSolid = null;
          uint curIndex = 0;

          foreach (var item in actualEdges)
          {
            MbContour_RPArray contourArray;
            MbContour_RPArray cropContourArray;
            curIndex++;
            // Uses the pair of the actual edge as base edge, so the plate starts on the opposite
            // side from the one GetActualEdges chose.
            m_curData.BaseEdge = item.Value.GetPairEdge();
            var parameters = new List<BendParameters>();
            // Argument order is (length, radius, angle, forwardDirection, radiusIsLine): the first
            // bend has no flange, is backward, and takes the straight tapered ends in
            // CreateContour.
            parameters.Add(new BendParameters(0, m_radius.Length, 45, false, true));
            parameters.Add(new BendParameters(0, m_equalRadius ? m_radius.Length : m_radius2.Length, m_sweepingAngle.Degree, false, true));
            if (!CreateContour(out contourArray, out cropContourArray, parameters))
            {
              return MbResultType.mbrNoData;
            }
            MbSolid tempPlate = null;
            resultType = CreatePlate(out tempPlate, contourArray, curIndex, item.Key);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }

            resultType = CreateBegBend(tempPlate, out createdSolid, Consts.Pi / 4);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }
            tempPlate = createdSolid;

            resultType = CreateEndCenteredBend(tempPlate, out createdSolid);

            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }
            MbSolid cropSolid = null;
            resultType = CropSolid(createdSolid, out cropSolid, cropContourArray, curIndex, item.Key);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }
            MbSolid mainCurlingSolid = null;
            MbBooleanOperationParams param = new MbBooleanOperationParams(OperationType.mbmSubtraction, true, new MbSNameMaker());
            resultType = ActionSolid.BooleanResult(mainSolid, MbeCopyMode.mbCopy, cropSolid, MbeCopyMode.mbCopy, param, ref mainCurlingSolid);

            // mainSolid is reassigned before the result check; a failure returns right after.
            mainSolid = mainCurlingSolid;

            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }
          }
          createdSolid = mainSolid;
          return resultType;
        }

        /// <summary>
        /// Open loop: per actual edge, a pattern with one sweep-angle bend of radius m_radius, bent
        /// once by the sweep angle, cropped and subtracted from the running body. There is no
        /// second bend.
        /// </summary>
        public MbResultType CreateOpenLoopSolid(MbSolid currentSolid, out MbSolid createdSolid)
        {
          createdSolid = null;
          MbResultType resultType = MbResultType.mbrNoData;
          var actualEdges = GetActualEdges();
          MbSolid mainSolid;
          if (actualEdges == null || currentSolid == null || actualEdges.Count == 0)
          {
            return resultType;
          }

          m_curData.Thickess = actualEdges.First().Key.GetThicknessMetal();
          mainSolid = new MbSolid(currentSolid.MPtr);
          currentSolid = null;
          uint index = 0;
          foreach (var item in actualEdges)
          {
            MbContour_RPArray contourArray;
            MbContour_RPArray cropContourArray;
            index++;
            m_curData.BaseEdge = item.Value;

            var parameters = new List<BendParameters>();
            parameters.Add(new BendParameters(0, m_radius.Length, m_sweepingAngle.Degree, true, false));
            if (!CreateContour(out contourArray, out cropContourArray, parameters))
            {
              return MbResultType.mbrNoData;
            }

            MbSolid tempPlate = null;
            // This plate is tied to item.Value for ref keys, where the other strategies pass
            // item.Key.
            resultType = CreatePlate(out tempPlate, contourArray, index, item.Value);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }

            resultType = CreateBegBend(tempPlate, out createdSolid, m_sweepingAngle.CalculatedAngleInRadians);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }
            tempPlate = createdSolid;

            MbSolid cropSolid = null;
            resultType = CropSolid(tempPlate, out cropSolid, cropContourArray, index, item.Key);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }

            MbSolid mainCurlingSolid = null;
            MbBooleanOperationParams param = new MbBooleanOperationParams(OperationType.mbmSubtraction, true, new MbSNameMaker());
            resultType = ActionSolid.BooleanResult(mainSolid, MbeCopyMode.mbCopy, cropSolid, MbeCopyMode.mbCopy, param, ref mainCurlingSolid);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }
            mainSolid = mainCurlingSolid;
          }

          createdSolid = mainSolid;
          return resultType;
        }

        /// <summary>
        /// Builds a plate from the crop contour and combines it with mainSolid using the operation
        /// type given here; the result is what the callers subtract from the body.
        /// </summary>
        public MbResultType CropSolid(MbSolid mainSolid, out MbSolid createdSolid, MbContour_RPArray cropContourArray, uint index, MbCurveEdge edge)
        {
          createdSolid = null;
          MbResultType resultType = MbResultType.mbrNoData;
          MbSolid cropPlate = null;
          resultType = CreatePlate(out cropPlate, cropContourArray, index , edge);
          if (resultType != MbResultType.mbrOK)
          {
            return resultType;
          }
          MbBooleanOperationParams param = new MbBooleanOperationParams((OperationType)(-1), true, new MbSNameMaker());
          resultType = ActionSolid.BooleanResult(mainSolid, MbeCopyMode.mbCopy, cropPlate, MbeCopyMode.mbCopy, param, ref createdSolid);
          return resultType;
        }

        /// <summary>
        /// Double bend: per actual edge, a pattern with two 180° bends and flanges m_length and
        /// m_length2, first bend by π, second via CreateEndBend on the inner or outer side, then
        /// cropped and subtracted from the running body.
        /// </summary>
        public MbResultType CreateTwoBendSolid(MbSolid currentSolid, out MbSolid createdSolid, bool inside)
        {
          createdSolid = null;
          MbResultType resultType = MbResultType.mbrNoData;
          var actualEdges = GetActualEdges();
          MbSolid mainSolid;
          if (actualEdges == null || currentSolid == null || actualEdges.Count == 0)
          {
            return resultType;
          }

          m_curData.Thickess = actualEdges.First().Key.GetThicknessMetal();
          mainSolid = new MbSolid(currentSolid.MPtr);
          currentSolid = null;
          uint index = 0;
          foreach (var item in actualEdges)
          {
            MbContour_RPArray contourArray;
            MbContour_RPArray cropContourArray;
            index++;
            m_curData.BaseEdge = item.Value;

            var parameters = new List<BendParameters>();
            parameters.Add(new BendParameters(m_length, m_radius.Length, 180, true, false));
            // Equal radii apply only to the outward double bend; DoubleInsideBend uses m_radius2
            // for its second bend.
            parameters.Add(new BendParameters(m_length2, (m_equalRadius && (!inside)) ? m_radius.Length : 
              m_radius2.Length, 180, false, false));
            if (!CreateContour(out contourArray, out cropContourArray, parameters))
            {
              return MbResultType.mbrNoData;
            }

            MbSolid tempPlate = null;
            resultType = CreatePlate(out tempPlate, contourArray, index, item.Key);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }

            resultType = CreateBegBend(tempPlate, out createdSolid, Consts.Pi);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }
            tempPlate = createdSolid;

            resultType = CreateEndBend(tempPlate, out createdSolid, inside, Consts.Pi );

            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            } 
            MbSolid cropSolid = null;
            resultType = CropSolid(createdSolid, out cropSolid, cropContourArray, index, item.Key);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }
            MbSolid mainCurlingSolid = null;
            MbBooleanOperationParams param = new MbBooleanOperationParams(OperationType.mbmSubtraction, true, new MbSNameMaker());
            resultType = ActionSolid.BooleanResult(mainSolid, MbeCopyMode.mbCopy, cropSolid, MbeCopyMode.mbCopy, param, ref mainCurlingSolid);
            if (resultType != MbResultType.mbrOK)
            {
              return resultType;
            }
            mainSolid = mainCurlingSolid;
          }

          createdSolid = mainSolid;
          return resultType;
        }

        #endregion
        #region Reactor
        /// <summary>
        /// Fills idsFrom with the linked variable ids so this object reacts to their changes; the
        /// list is cleared first and the method returns false.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
          idsFrom.Clear();
          if (!m_idVarLength.IsNull)
            idsFrom.Add(m_idVarLength);
          if (!m_idVarLength2.IsNull)
            idsFrom.Add(m_idVarLength2);
          if (!m_idVarRadius.IsNull)
            idsFrom.Add(m_idVarRadius);
          if (!m_idVarRadius2.IsNull)
            idsFrom.Add(m_idVarRadius2);
          if (!m_idVarCuttingAngle.IsNull)
            idsFrom.Add(m_idVarCuttingAngle);
          if (!m_idVarSweepingAngle.IsNull)
            idsFrom.Add(m_idVarSweepingAngle);
          return false;
        }

        /// <summary>
        /// For each linked variable that raised the event, copies its value into the parameter
        /// after range checking by ProcessReactorForVariable. Lengths use [0, MaxLength], radii
        /// [MinRadius, MaxLength], the sweep [0, MaxAngle]. Fields are written directly, not
        /// through ChangeValue.
        /// </summary>
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
          base.OnReactor(ObjFrom, EventType);

          DocumentVariablesManager documentVariablesManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.
            GetDocumentVariablesManager(Constraint2dNetType.NetCDOCL);
          if (documentVariablesManager == null)
            return;

          double value = m_length;
          if (ProcessReactorForVariable(documentVariablesManager, EventType, ObjFrom.ID,
            m_idVarLength, ref value, 0, MaxLength))
          {
            m_length = value;
          }
          value = m_length2;
          if (ProcessReactorForVariable(documentVariablesManager, EventType, ObjFrom.ID,
            m_idVarLength2, ref value, 0, MaxLength))
          {
            m_length2 = value;
          }
          value = m_radius.Length;
          if (ProcessReactorForVariable(documentVariablesManager, EventType, ObjFrom.ID,
            m_idVarRadius, ref value, MinRadius, MaxLength))
          {
            m_radius.Length = value;
          }
          value = m_radius2.Length;
          if (ProcessReactorForVariable(documentVariablesManager, EventType, ObjFrom.ID,
            m_idVarRadius2, ref value, MinRadius, MaxLength))
          {
            m_radius2.Length = value;
          }
          value = m_cuttingAngle.Degree;
          // The cutting angle stays strictly inside ±90°, where Math.Tan in CreateContour and
          // CreateBendSolid stays finite.
          if (ProcessReactorForVariable(documentVariablesManager, EventType, ObjFrom.ID,
            m_idVarCuttingAngle, ref value, -89.9999999, 89.9999999))
          {
            m_cuttingAngle.Degree = value;
          }
          value = m_sweepingAngle.Degree;
          if (ProcessReactorForVariable(documentVariablesManager, EventType, ObjFrom.ID,
            m_idVarSweepingAngle, ref value, 0, MaxAngle))
          {
            m_sweepingAngle.Degree = value;
          }
        }
        /// <summary>
        /// Creates or updates the document variable for each parameter the current curling type
        /// uses, and deletes the others and nulls their ids. Length: all but Centered and OpenLoop;
        /// Length2: the two double bends; Radius: all but AngleSegment; Radius2: DoubleBend with
        /// unequal radii, DoubleInsideBend and Centered; cutting angle when corners are cut; sweep:
        /// OpenLoop and Centered.
        /// </summary>
        protected override void UpdateVariables()
        {
          DocumentVariablesManager documentVariablesManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.
            GetDocumentVariablesManager(Constraint2dNetType.NetCDOCL);
          if (documentVariablesManager == null)
            return;

          if (CurlingType != SheetSolidCurlingType.Centered &&
            CurlingType != SheetSolidCurlingType.OpenLoop)
          {
            documentVariablesManager.OnUpdateVariable(ID, ref m_idVarLength, m_length, 0,
              MaxLength, VariableValueType.VALUE_TYPE_LENGTH, Strings.param_curling_flangeLength);
          }
          else
          {
            documentVariablesManager.DeleteVariable(m_idVarLength, DeletionMethod.DeletionMethodGeomDependencies);
            m_idVarLength = McObjectId.Null;
          }
          if (CurlingType == SheetSolidCurlingType.DoubleBend ||
            CurlingType == SheetSolidCurlingType.DoubleInsideBend)
          {
            documentVariablesManager.OnUpdateVariable(ID, ref m_idVarLength2, m_length2, 0,
              MaxLength, VariableValueType.VALUE_TYPE_LENGTH, Strings.param_curling_flangeLength);
          }
          else
          {
            documentVariablesManager.DeleteVariable(m_idVarLength2, DeletionMethod.DeletionMethodGeomDependencies);
            m_idVarLength2 = McObjectId.Null;
          }
          if (CurlingType != SheetSolidCurlingType.AngleSegment)
          {
            documentVariablesManager.OnUpdateVariable(ID, ref m_idVarRadius, m_radius.Length, 
              MinRadius, MaxLength, VariableValueType.VALUE_TYPE_RADIUS, Strings.param_curling_radius);
          }
          else
          {
            documentVariablesManager.DeleteVariable(m_idVarRadius, DeletionMethod.DeletionMethodGeomDependencies);
            m_idVarRadius = McObjectId.Null;
          }

          if ((CurlingType == SheetSolidCurlingType.DoubleBend && !IsEqualRadius) ||
            CurlingType == SheetSolidCurlingType.DoubleInsideBend ||
            CurlingType == SheetSolidCurlingType.Centered)
          {
            documentVariablesManager.OnUpdateVariable(ID, ref m_idVarRadius2, m_radius2.Length, 
              MinRadius, MaxLength, VariableValueType.VALUE_TYPE_RADIUS, Strings.param_curling_radius2);
          }
          else
          {
            documentVariablesManager.DeleteVariable(m_idVarRadius2, DeletionMethod.DeletionMethodGeomDependencies);
            m_idVarRadius2 = McObjectId.Null;
          }
          if (IsCuttingCorners)
          {
            documentVariablesManager.OnUpdateVariable(ID, ref m_idVarCuttingAngle, m_cuttingAngle.Degree,
              -89.9999999, 89.9999999, VariableValueType.VALUE_TYPE_ANGLE, Strings.param_curling_cuttingAngle);
          }
          else
          {
            documentVariablesManager.DeleteVariable(m_idVarCuttingAngle, DeletionMethod.DeletionMethodGeomDependencies);
            m_idVarCuttingAngle = McObjectId.Null;
          }
          if (CurlingType == SheetSolidCurlingType.OpenLoop ||
            CurlingType == SheetSolidCurlingType.Centered)
          {
            documentVariablesManager.OnUpdateVariable(ID, ref m_idVarSweepingAngle, m_sweepingAngle.Degree,
              0, MaxAngle, VariableValueType.VALUE_TYPE_ANGLE, Strings.param_curling_sweepingAngle);
          } 
          else
          {
            documentVariablesManager.DeleteVariable(m_idVarSweepingAngle, DeletionMethod.DeletionMethodGeomDependencies);
            m_idVarSweepingAngle = McObjectId.Null;
          }
        }
        #endregion
        #region OtherMethods
        /// <summary>
        /// Maps each resolvable selected edge to the edge bends are made on: itself, or its pair
        /// edge when m_direction is set. Keys keep the original edges for thickness and ref keys;
        /// ids that do not convert are dropped, and a repeated edge makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<MbCurveEdge, MbCurveEdge> GetActualEdges()
        {
          Dictionary<MbCurveEdge, MbCurveEdge> actualEdges = new Dictionary<MbCurveEdge, MbCurveEdge>();

          var edges = m_edges.ConvertToC3d<MbCurveEdge>().Where(n => n!=null).ToList();

          for(int i = 0; i < edges.Count; i++)
          {
            if(m_direction)
            {
              actualEdges.Add(edges[i], edges[i].GetPairEdge());
            }
            else
            {
              actualEdges.Add(edges[i], edges[i]);
            }
          }
          return actualEdges;
        }

        public ICollection<McObjectId> GetEdgesIds()
        {
          return m_edges.IDs.ToList();
        }

        /// <summary>
        /// Goes through SetEdges, so the same validation and early return apply.
        /// </summary>
        public void SetEdgesIds(ICollection<McObjectId> EdgesIds)
        {
          SetEdges(EdgesIds);
        }

        /// <summary>
        /// Read-only access to the linked variable ids; McObjectId.Null means the parameter has no
        /// variable.
        /// </summary>
        public McObjectId CuttingAngleVarID => m_idVarCuttingAngle;

        public McObjectId SweepingAngleVarID => m_idVarSweepingAngle;

        public McObjectId RadiusVarID => m_idVarRadius;

        public McObjectId Radius2VarID => m_idVarRadius2;

        public McObjectId BendLengthVarID => m_idVarLength;

        public McObjectId BendLength2VarID => m_idVarLength2;

        #endregion

        #region SubClass
        /// <summary>
        /// Per-edge context for building one curl. Setting BaseEdge clears the previous context,
        /// then derives the sheet and side faces, their placements and normals, and the edge
        /// segment on the sheet face. Each step stops early, leaving the rest null, when the edge
        /// is not straight, lacks two faces, or a placement fails.
        /// </summary>
        private class CurrentData
        {
          private double m_plateThickess;
          /// <summary>
          /// Bend lines recorded during a build; Clear does not touch this list or the thickness,
          /// so they persist across edges within one build.
          /// </summary>
          public List<MbLineSegment3D> m_buffBendSegments = new List<MbLineSegment3D>();
          public double Thickess
          {
            get
            {
              return m_plateThickess;
            }
            set
            {
              m_plateThickess = value;
            }
          }
          private MbCurveEdge m_baseEdge;
          public MbCurveEdge BaseEdge
          {
            get
            {
              return m_baseEdge;
            }
            set
            {
              // Clearing first means a failed early return below leaves nulls rather than data
              // from the previous edge.
              Clear();
              m_baseEdge = value;
              if(m_baseEdge.GetEntityGeometry().LineSeg == null)
              {
                return;
              }

              var faces = new List<MbFace>() { m_baseEdge.faceMinus, m_baseEdge.facePlus }.Where(o => o != null).ToList();
              if (faces.Count != 2)
              {
                return;
              }
              // Of the two adjacent faces, the one reporting IsSheetFace becomes the sheet face
              // and the other the side face; both must be found.
              m_sheetFace = faces.Find(o => o.IsSheetFace());
              m_sideFace = faces.Find(o => !o.IsSheetFace() );
              if (m_sheetFace == null || m_sideFace == null)
              {
                return;
              }
              m_sheetPlacement = new MbPlacement3D();
              if(!m_sheetFace.GetPlacement(m_sheetPlacement))
              {
                return;
              }
              m_sidePlacement = new MbPlacement3D();
              if (!m_sideFace.GetPlacement(m_sidePlacement))
              {
                return;
              }
              // The side normal sets the direction in which the pattern grows; the sheet normal is
              // the projection direction for ProjPoint.
              m_sideVector = m_sidePlacement.Normal();
              m_sheetVector = m_sheetPlacement.Normal();
              initSegment();
            }
          }
          private MbFace m_sheetFace;
          public MbFace SheetFace
          {
            get
            {
              return m_sheetFace;
            }
          }
          private MbFace m_sideFace;
          public MbFace SideFace
          {
            get
            {
              return m_sideFace;
            }
          }
          
          private MbVector3D m_sideVector;
          public MbVector3D SideVector
          {
            get
            {
              return m_sideVector;
            }
          }
         
          private MbVector3D m_sheetVector;
          public MbVector3D SheetVector
          {
            get
            {
              return m_sheetVector;
            }
          }
          
          private MbPlacement3D m_sheetPlacement;
          public MbPlacement3D SheetPlacement
          {
            get
            {
              return m_sheetPlacement;
            }
          }

          private MbPlacement3D m_sidePlacement;
          public MbPlacement3D SidePlacement
          {
            get
            {
              return m_sidePlacement;
            }
          }

          private MbLineSegment3D m_LineSeg ;
          public MbLineSegment3D LineSegment
          {
            get
            {
              return m_LineSeg;
            }
            set
            {
              m_LineSeg = value;
            }
          }
          /// <summary>
          /// Side normal scaled by distance; for a side normal (0, 0, 1) and distance 100 the
          /// result is (0, 0, 100).
          /// </summary>
          public MbVector3D GetSideVector(double distance)
          {
            return new MbVector3D(m_sideVector.x * distance, m_sideVector.y * distance, m_sideVector.z * distance);
          }
          /// <summary>
          /// Resets all edge-derived geometry but keeps the thickness and the bend-segment buffer.
          /// </summary>
          public void Clear()
          {
            m_baseEdge = null;
            m_sheetFace = null;
            m_sideFace = null;
            m_sideVector = null;
            m_sheetVector = null;
            m_sheetPlacement = null;
            m_sidePlacement = null;
            m_LineSeg = null;
          }

          /// <summary>
          /// Base edge start projected into sheet-placement coordinates; (0, 0) until BaseEdge and
          /// the placement are set.
          /// </summary>
          public MbCartPoint BegPoint
          {
            get
            {
              if(m_baseEdge == null || m_sheetPlacement == null)
              {
                return new MbCartPoint(0, 0);
              }
              return ProjPoint(m_baseEdge.begVertex.cartPoint);
            }
          }
          public MbCartPoint EndPoint
          {
            get
            {
              if (m_baseEdge == null || m_sheetPlacement == null)
              {
                return new MbCartPoint(0, 0);
              }
              return ProjPoint(m_baseEdge.endVertex.cartPoint);
            }
          }
          /// <summary>
          /// Projects point onto the sheet placement along the sheet normal and returns its (u, v)
          /// coordinates there.
          /// </summary>
          private MbCartPoint ProjPoint(MbCartPoint3D point)
          {
            if(point == null || m_baseEdge == null || m_sheetPlacement == null)
            {
              return new MbCartPoint(0, 0);
            }
            double u = 0, v = 0;
            m_sheetPlacement.DirectPointProjection(point,
              m_sheetVector,
              ref u, ref v);
            return new MbCartPoint(u, v);
          }

          /// <summary>
          /// Finds the base edge among the oriented edges of the sheet face loops and stores it as
          /// a segment from the oriented end to the oriented begin, i.e. against the loop
          /// direction.
          /// </summary>
          private void initSegment()
          {
            if(SheetFace == null || BaseEdge == null)
            {
              return;
            }
            for (int i = 0; i < SheetFace.loopsCount; i++)
            {
              MbLoop loop = SheetFace.GetLoop(new SizeT(i));
              for (uint j = 0; j < loop.edgesCount; j++)
              {
                MbOrientedEdge edge = loop.GetOrientedEdge(j);
                if(!edge.curveEdge.EqualsPtr(BaseEdge))
                {
                  continue;
                }
                MbCartPoint3D ptE = new MbCartPoint3D(edge.endVertex.cartPoint);
                MbCartPoint3D ptB = new MbCartPoint3D(edge.begVertex.cartPoint);
                m_LineSeg = new MbLineSegment3D(ptE, ptB);
                break;
              }
            }
          }

          /// <summary>
          /// Side direction in sheet-placement coordinates: the base edge start moved one unit
          /// along the side normal, projected, minus the projected start. Requires BaseEdge to be
          /// set.
          /// </summary>
          public MbVector SheetVector2d
          {
            get 
            {
              MbCartPoint3D point = new MbCartPoint3D(BaseEdge.begVertex.cartPoint.x, BaseEdge.begVertex.cartPoint.y, BaseEdge.begVertex.cartPoint.z);
              point.Move(m_sideVector);
              MbCartPoint vector = ProjPoint(point);
              MbVector normalVector = new MbVector(BegPoint, vector);
              return normalVector;
            }
          }
        }
        /// <summary>
        /// Describes one bend of a flat pattern for CreateContour: bend radius, bend angle in
        /// degrees, straight flange length after it, and flags choosing the taper direction and
        /// straight ends instead of arcs.
        /// </summary>
        private class BendParameters
        {
          public double m_length;
          public double m_radius;
          public double m_radiusAngle;
          public bool m_radiusIsLine;
          public bool m_isForwardDirection;

          /// <summary>
          /// Constructor arguments list forwardDirection before radiusIsLine, the reverse of the
          /// field order, so call sites must pass them in this order.
          /// </summary>
          public BendParameters(double length, double radius, double radiusAngle, bool forwardDirection, bool radiusIsLine)
          {
            m_radiusAngle = radiusAngle;
            m_radius = radius;
            m_length = length;
            m_radiusIsLine = radiusIsLine;
            m_isForwardDirection = forwardDirection;
          }
        } 
        #endregion
    }
}
