/*
 * Builds a sheet-metal feature that bends a solid along one or more chosen edges, and saves, loads
 * and rebuilds it from its bend settings. SetEdges stores the edges and places the entity in the
 * document. BuildSolid then turns the edges and parameters into the bent solid and per-edge bend
 * data, using CreateBuildOptions and its length and side-distance helpers. CreateBends reads that
 * data to fill the bend collection. CreateBuildOptions leaves m_bendOffset and m_slotValues behind
 * for the build options and for GetRefKeyAlgorithm. Document variables mirror the numeric
 * settings: UpdateVariables creates or deletes them by mode, and OnReactor copies their values
 * back into the feature.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Math;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using Pelvira.UserGui.Units;
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
	/// <summary>
	/// Гиб по кромках.
	/// </summary>
	[CustomEntity("28AB4E79-A432-4002-BD92-96A984CE79B3", "SmBendByEdges", "VelleVel.Resources.Strings.resources/SmBendByEdges")]

	public class SmBendByEdges : SmSheetMetalFeature, IBends, IOverlappingSolidFevs,
		IClosingCorners, ISmFlanging, ISmEdgeCommon, ISmCornerProcessing, ISmFeature, ISmBendRelease
	{

		/// <summary>
		/// Coefficient passed to the displacement calculator, the build options, every corner
		/// group's miter values and each created bend; new features start at 0.4.
		/// </summary>
		private double m_coefficient = 0.4;
		/// <summary>
		/// Rebuilt by CreateBends after each build, one bend per offset bend edge found by
		/// BuildSolid, and written to and read from the stream with the feature.
		/// </summary>
		private BendCollection m_bends;
		/// <summary>
		/// User displacement; CalculateBendOffset uses it only in Constant mode, negated, and in
		/// FromAxis mode, as is. The other displacement modes take the calculator's value instead.
		/// </summary>
		private double m_displacement;
		/// <summary>
		/// Bend width used by the Center, LeftSide and RightSide bend locations; SetEdges fills it
		/// with the first edge's metric length while it is still 0.
		/// </summary>
		private double m_bendWidth;
		/// <summary>
		/// Bend length, 100 for a new feature; CalculateLengthSide adds the length-type indent to
		/// it and uses the sum for both sides.
		/// </summary>
		private double m_length = 100;
		private bool m_unbended;
		/// <summary>
		/// When true, BuildSolid works on each edge's pair edge, and SideDistanceCalculator swaps
		/// its left and right results.
		/// </summary>
		private bool m_direction;
		/// <summary>
		/// Set by each successful BuildSolid when any edge's curve is not exactly an
		/// MbLineSegment3D. CreateBuildOptions reads the value left by the previous build or by
		/// read to decide on middle miters.
		/// </summary>
		private bool m_curveContaints = false;
		/// <summary>
		/// Chooses which SideDistanceCalculator method CalculateDistanceSide calls and which width
		/// and distance variables UpdateVariables keeps.
		/// </summary>
		private SheetSolidBendLocationType m_typeBendLocation;
		private RadiusParameter m_radius;
		private AngleParameter m_angle;
		/// <summary>
		/// Set to 0° in the constructor and handed to the build options and SheetMetalInit; write
		/// and read do not include it in the stream.
		/// </summary>
		private AngleParameter m_coneAngle;
		private SideParameter m_leftSideParam;
		private SideParameter m_rightSideParam;
		/// <summary>
		/// Middle corner settings; CreateBuildOptions turns their allow flag off for a build with
		/// at most one straight edge.
		/// </summary>
		private ClosingCornersParameter m_closingCornersMiddleParam;
		private ClosingCornersParameter m_closingCornersBeginParam;
		private ClosingCornersParameter m_closingCornersEndParam;
		/// <summary>
		/// When its Allow flag is set, CalculateDistanceSide takes slot values from it; its
		/// IncludeWidth flag also makes both side distances shrink by the slot width.
		/// </summary>
		private BendReleaseParameter m_bendReleaseParam;
		private SheetSolidReleaseType m_releaseType;
		/// <summary>
		/// Slot values handed to the build options as buildOptions.slot; CalculateDistanceSide
		/// replaces them on every build, with empty values when bend release is off.
		/// </summary>
		private MbSlotValues m_slotValues = new MbSlotValues();

		/// <summary>
		/// Selects the calculator displacement type in CreateBuildOptions and whether
		/// CalculateBendOffset uses m_displacement; the constructor starts it at Constant.
		/// </summary>
		private SheetSolidDisplacementEdgeType m_displacementType;
		/// <summary>
		/// Selected edge ids; the constructor registers this container with
		/// AddToGeometryContainerCollection, and read swaps it through
		/// ReplaceGeometryContainerInCollection.
		/// </summary>
		private FEVContainerGroup m_edges;
		private SheetSolidLengthType m_lengthType;
		/// <summary>
		/// Overlapping feature ids found by the last successful BuildSolid; read clears it to null.
		/// </summary>
		private IEnumerable<McObjectId> m__overlappingSolidFevIds_dbg;
		/// <summary>
		/// Set by CreateBuildOptions through CalculateBendOffset. It is used as the build depth and
		/// later by GetRefKeyAlgorithm, so it always holds the value from the latest options build.
		/// </summary>
		private double m_bendOffset;

		//Идентификаторы переменных.
		/// <summary>
		/// Идентификатор переменной Width (ширина изгиба).
		/// </summary>
		public McObjectId m_idVarBendWidth;
		/// <summary>
		/// Идентификатор переменной LeftDistance (расстояние слева).
		/// </summary>
		public McObjectId m_idVarDistanceLeft;
		/// <summary>
		/// Идентификатор переменной RightDistance (расстояние справа).
		/// </summary>
		public McObjectId m_idVarDistanceRight;
		/// <summary>
		/// Идентификатор переменной Length (длина изгиба).
		/// </summary>
		public McObjectId m_idVarLength;
		/// <summary>
		/// Идентификатор переменной Radius (радиус).
		/// </summary>
		public McObjectId m_idVarRadius;
		/// <summary>
		/// Идентификатор переменной Angle (угол).
		/// </summary>
		public McObjectId m_idVarAngle;
		/// <summary>
		/// Идентификатор переменной Displacement (смещение).
		/// </summary>
		public McObjectId m_idVarDisplacement;
		/// <summary>
		/// Идентификатор переменной BendSlopeLeft (уклон изгиба слева).
		/// </summary>
		public McObjectId m_idVarBendSlopeLeft;
		/// <summary>
		/// Идентификатор переменной SlopeLeft (уклон изгиба слева).
		/// </summary>
		public McObjectId m_idVarSlopeLeft;
		/// <summary>
		/// Идентификатор переменной BendSlopeRight (уклон изгиба справа).
		/// </summary>
		public McObjectId m_idVarBendSlopeRight;
		/// <summary>
		/// Идентификатор переменной SlopeRight (уклон изгиба справа).
		/// </summary>
		public McObjectId m_idVarSlopeRight;

		/// <summary>
		/// Bend collection.
		/// </summary>
		public IEnumerable<SheetMetalBend> Bends => m_bends;

		/// <summary>
		/// Edge ids.
		/// </summary>
		public IEnumerable<McObjectId> EdgesId => m_edges.IDs;

		/// <summary>
		/// Thickness metal.
		/// </summary>
		public double ThicknessMetal => m_edges.GetFirstPart<MbCurveEdge>()?.GetThicknessMetal() ?? 0;

		/// <summary>
		/// Содержат ли рёбра криволинейные участки.
		/// </summary>
		public bool CurveContaints => m_curveContaints;

		/// <summary>
		/// Коэффициент.
		/// </summary>
		[DefaultValue]
		public double Coefficient
		{
			get => m_coefficient;
			// Assigns through ChangeValue with the field passed by reference, the same pattern the
			// other settable properties here use.
			set => this.ChangeValue(ref m_coefficient, value);
		}

		/// <summary>
		/// Закругление.
		/// </summary>
		[DefaultValue]
		public RadiusParameter Radius => m_radius;

		/// <summary>
		/// Угол.
		/// </summary>
		[DefaultValue]
		public AngleParameter Angle => m_angle;

		/// <summary>
		/// Длина.
		/// </summary>
		[DefaultValue]
		public double Length
		{
			get => m_length;
			set => this.ChangeValue(ref m_length, value);
		}

		/// <summary>
		/// Смещение.
		/// </summary>
		[DefaultValue]
		public double Displacement
		{
			get => m_displacement;
			set => this.ChangeValue(ref m_displacement, value);
		}

		/// <summary>
		/// Ширина изгиба.
        /// </summary>
		[DefaultValue]
		public double BendWidth
		{
			get => m_bendWidth;
			set => this.ChangeValue(ref m_bendWidth, value);
		}

		/// <summary>
		/// Настройка левого крыла.
		/// </summary>
		[DefaultValue]
		public SideParameter LeftSide => m_leftSideParam;

		/// <summary>
		/// Настройка правого крыла.
		/// </summary>
		[DefaultValue]
		public SideParameter RightSide => m_rightSideParam;

		/// <summary>
		/// Обработка углов при замыкании секций.
		/// </summary>
		[DefaultValue]
		public ClosingCornersParameter ClosingCornersMiddle => m_closingCornersMiddleParam;

		/// <summary>
		/// Обработка углов в начале боковых смещений секции.
		/// </summary>
		[DefaultValue]
		public ClosingCornersParameter ClosingCornersBegin => m_closingCornersBeginParam;

		/// <summary>
		/// Обработка углов в конце боковых смещений секции.
		/// </summary>
		[DefaultValue]
		public ClosingCornersParameter ClosingCornersEnd => m_closingCornersEndParam;

		/// <summary>
		/// Является ли связанная кромка обратной.
		/// </summary>
		[DefaultValue]
		public bool IsReversedDirection 
		{
			get => m_direction;
			// Flipping this changes which edges BuildSolid bends, since it then takes each edge's
			// pair, and swaps the side distances in SideDistanceCalculator.
			set => this.ChangeValue<bool>(ref m_direction, value);
		}

		/// <summary>
		/// Является ли изгиб разогнутым.
		/// </summary>
		[DefaultValue]
		public BendReleaseParameter BendRelease => m_bendReleaseParam;

		/// <summary>
		/// Тип разгибки
		/// </summary>
		[DefaultValue]
		public SheetSolidReleaseType ReleaseType 
		{
			get => m_releaseType;
			set => this.ChangeValue<SheetSolidReleaseType>(ref m_releaseType, value);
		}

		/// <summary>
			/// Тип смещения гиба.
		/// </summary>
		[DefaultValue]
		public SheetSolidBendLocationType BendLocationType
		{
			get => m_typeBendLocation;
			set => this.ChangeValue<SheetSolidBendLocationType>(ref m_typeBendLocation, value);
		}

		/// <summary>
		/// Как учитывается длина изгиба.
		/// </summary>
		[DefaultValue]
		public SheetSolidLengthType LengthType
		{
			get => m_lengthType;
			set => this.ChangeValue<SheetSolidLengthType>(ref m_lengthType, value);
		}

		/// <summary>
		/// Как определена ширина изгиба в дереве.
		/// </summary>
		[DefaultValue]
		public SheetSolidDisplacementEdgeType DisplacementType 
		{
			get => m_displacementType;
			set => this.ChangeValue<SheetSolidDisplacementEdgeType>(ref m_displacementType, value);
		}

		/// <summary>
		/// Plain read and write access. BuildSolid fills it after a successful build, and read
		/// resets the backing field to null.
		/// </summary>
		public IEnumerable<McObjectId> OverlappingSolidFevIds
        {
			get => m__overlappingSolidFevIds_dbg;
            set => m__overlappingSolidFevIds_dbg = value;
        }

		/// <summary>
		/// Получение имени класса.
		/// </summary>
		/// <returns>Имя класса.</returns>
		public override string GetClassName()
		{
			return Strings.SmBendByEdges;
		}

		/// <summary>
		/// Для установки ребёр, по которым будет осуществление гиб.
		/// </summary>
		public void SetEdges(IEnumerable<McObjectId> edgesId)
		{
			// A null set is rejected before any other check. A set holding any id that is not an
			// edge is rejected as a whole, so no edges change.
			if (edgesId == null) throw new ArgumentNullException(Util.GetNameOf(() => edgesId));
			if (edgesId.Any(x => x.IsEdge == false)) throw new ArgumentException("Набор содержит объекты не являющиеся ребрами тела");

			// When SetIsEquals reports the ids match the current edges, the method returns without
			// a geometry change or a notification.
			if (m_edges.SetIsEquals(edgesId)) return;

			// The edge update, the width default, the placement and the notification all run
			// inside ChangeGeometry's callback.
			this.ChangeGeometry(() =>
			{
				// Passes this feature's ID along with the edge ids to SetParts.
				m_edges.SetParts(edgesId, ID);

				// A width of 0 is replaced by the first edge's metric length. For example, with a
				// first edge 150 long, the width becomes 150. A width that is not 0 is kept when
				// edges change.
				if (m_bendWidth == 0)
				{
					var edge = m_edges.GetFirstPart<MbCurveEdge>();
					if (edge != null)
					{
						m_bendWidth = edge.metricLength;
					}
				}

				// PlaceObject adds the entity only while it has no document id, so after the first
				// successful placement later edge changes do not re-add it.
				PlaceObject();
				NotifyPropertyChanged(() => edgesId);
			});
		}

		/// <summary>
		/// конструктор.
		/// </summary>
		public SmBendByEdges()
			: this(CreateObjectFlags.Default)
		{
		}

		/// <summary>
		/// конструктор.
		/// </summary>
		/// <param name="flags">Флаги.</param>
		public SmBendByEdges(Pelvira.DatabaseServices.CreateObjectFlags flags)
			: base(CustomEntityType.Type4)
		{
			// Creates every parameter object here, so properties such as Radius, Angle and
			// LeftSide have objects after construction; read later replaces them with loaded ones.
			Name = Strings.SmBendByEdges;
			m_radius = new RadiusParameter(this);
			// The bend angle defaults to 90°, and the cone angle to 0°.
			m_angle = new AngleParameter(this) { Degree = 90 };
			m_coneAngle = new AngleParameter(this) { Degree = 0 };
			m_leftSideParam = new SideParameter(this);
			m_rightSideParam = new SideParameter(this);
			m_closingCornersMiddleParam = new ClosingCornersParameter(this);
			// Only the middle corner settings get non-default values: all-around bend closing,
			// single corner, and allowed. The begin and end settings keep the
			// ClosingCornersParameter defaults.
			m_closingCornersMiddleParam.CloseBendsWay = SheetSolidCloseBendsType.SheetSolidCloseBendAllAroundBend;
			m_closingCornersMiddleParam.CloseCornerWay = SheetSolidCloseCornerType.SheetSolidSingleCorner;
			m_closingCornersMiddleParam.Allow = true;
			m_closingCornersBeginParam = new ClosingCornersParameter(this);
			m_closingCornersEndParam = new ClosingCornersParameter(this);
			m_bendReleaseParam = new BendReleaseParameter(this);
			// New features start in Constant displacement mode, where CalculateBendOffset returns
			// the negated m_displacement, which is 0 until set.
			m_displacementType = SheetSolidDisplacementEdgeType.SheetSolidConstant;
			m_edges = new FEVContainerGroup();
			m_bends = new BendCollection();
			// Registers the edge container; read must swap this exact instance with
			// ReplaceGeometryContainerInCollection before it overwrites m_edges.
			AddToGeometryContainerCollection(m_edges);
		}

		/// <summary>
		/// Размещение объекта в документе.
		/// </summary>
		/// <returns>Код возврата.</returns>
		public override hresult PlaceObject()
		{
			// An entity that already has a document id is not added again; the method returns
			// s_False.
			if (DbEntity.DocumentID.IsNull == false)
			{
				return hresult.s_False;
			}

			// Without edges there is no parent to attach to, so placement returns s_False;
			// SetEdges calls this again once edges are set.
			if (m_edges.IsEmpty)
			{
				return hresult.s_False;
			}

			// The entity's parent is taken from the first edge id only.
			DbEntity.ParentId = m_edges.IDs.First().ParentId;

			// Add2Document failing gives e_Fail; only a successful add returns s_Ok.
			if (McObjectManager.Add2Document(DbEntity) == false)
			{
				return hresult.e_Fail;
			}

			return hresult.s_Ok;
		}

		/// <summary>
		/// Writes version block 1 with sub-version 4. read takes the values back in exactly this
		/// order, so any new value must be added at the same place in both methods.
		/// </summary>
		public override hresult write(McStream stream)
		{
			if (stream.PutVersion(1, 4) == false)
			{
				return hresult.e_Fail;
			}

			if ((base.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			// Scalars come first: coefficient, displacement, length and width, then the two flags
			// and the four enums.
			if (stream.PutDouble(m_coefficient) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutDouble(m_displacement) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutDouble(m_length) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutDouble(m_bendWidth) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutBool(m_unbended) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutBool(m_direction) == false)
			{
				return hresult.e_Fail;
			}

			if (!stream.PutEnumerable(m_releaseType))
			{
				return hresult.e_Fail;
			}

			// The displacement type goes out as an enum. read expects an int index in its place
			// only for streams whose recognized version is below 4.
			if (stream.PutEnumerable(m_displacementType) == false)
			{
				return hresult.e_Fail;
			}

			if (!stream.PutEnumerable(m_typeBendLocation))
			{
				return hresult.e_Fail;
			}

			if (!stream.PutEnumerable(m_lengthType))
			{
				return hresult.e_Fail;
			}

			// Then come the edge container, radius, angle, bend release, left and right sides, the
			// begin, middle and end corner settings in that order, and the bends.
			if ((m_edges.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			if ((m_radius.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			if ((m_angle.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			if ((m_bendReleaseParam.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			if ((m_leftSideParam.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			if ((m_rightSideParam.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			if ((m_closingCornersBeginParam.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			if ((m_closingCornersMiddleParam.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			if ((m_closingCornersEndParam.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			// After the bends, the version 2 part writes all eleven variable ids, null ones
			// included, in the order read restores them.
			if ((m_bends.write(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			//Версия 2.
			#region
			if (stream.PutId(m_idVarBendWidth) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutId(m_idVarDistanceLeft) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutId(m_idVarDistanceRight) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutId(m_idVarLength) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutId(m_idVarRadius) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutId(m_idVarAngle) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutId(m_idVarDisplacement) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutId(m_idVarBendSlopeLeft) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutId(m_idVarSlopeLeft) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutId(m_idVarBendSlopeRight) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.PutId(m_idVarSlopeRight) == false)
			{
				return hresult.e_Fail;
			}
			#endregion

			//Версия 3.
			#region
			if (stream.PutBool(m_curveContaints) == false)
			{
				return hresult.e_Fail;
			}
			#endregion

			// The version 3 flag m_curveContaints is the last value before the block end. A new
			// value has to go before WriteVersionBlockEnd and be read after the version 3 flag in
			// read.
			if (!stream.WriteVersionBlockEnd()) return hresult.e_Fail;

			return hresult.s_Ok;
		}

		public override hresult read(McStream stream)
		{
			// Values are read into locals and copied to the fields only after the whole block is
			// read, so an early e_Fail leaves those fields as they were. The variable ids are the
			// exception: they are reset and read straight into their fields.
			SheetSolidReleaseType oldReleaseType = default;
			SheetSolidBendLocationType oldBendLocationType = default;
			SheetSolidLengthType oldLengthType = default;

			// A version header that cannot be read, or a main version other than 1, returns
			// e_MakeMeProxy rather than e_Fail.
			if (!stream.GetVersion(out short currentVersion, out short maxRecognizedVersion)) return hresult.e_MakeMeProxy;
			if (currentVersion != 1) return hresult.e_MakeMeProxy;

			if ((base.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			if (stream.GetDouble(out double coefficient) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.GetDouble(out double displacement) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.GetDouble(out double length) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.GetDouble(out double bendWidth) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.GetBool(out bool unbended) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.GetBool(out bool direction) == false)
			{
				return hresult.e_Fail;
			}

			if (stream.GetEnumerable<SheetSolidReleaseType>(out oldReleaseType) == false)
			{
				return hresult.e_Fail;
			}

			// WidthBend is the fallback when an old stream holds an index with no case below.
			SheetSolidDisplacementEdgeType oldDisplacementType = SheetSolidDisplacementEdgeType.SheetSolidWidthBend;

			// Streams with a recognized version below 4 hold the displacement type as an int
			// index: 1 WidthBend, 2 DistanceBendEdge, 4 InternalRadius, 5 Constant, 6 FromAxis.
			// Any other index, 3 included, keeps the WidthBend fallback.
			if (maxRecognizedVersion < 4)
			{
				var indexDisplacementType = 0;

				if (stream.GetInt(out indexDisplacementType) == false)
				{
					return hresult.e_Fail;
				}

				switch (indexDisplacementType)
				{
					case 1:
						oldDisplacementType = SheetSolidDisplacementEdgeType.SheetSolidWidthBend;
						break;
					case 2:
						oldDisplacementType = SheetSolidDisplacementEdgeType.SheetSolidDistanceBendEdge;
						break;
					case 4:
						oldDisplacementType = SheetSolidDisplacementEdgeType.SheetSolidInternalRadius;
						break;
					case 5:
						oldDisplacementType = SheetSolidDisplacementEdgeType.SheetSolidConstant;
						break;
					case 6:
						oldDisplacementType = SheetSolidDisplacementEdgeType.SheetSolidFromAxis;
						break;
				}
			}
			else
			{
				if (!stream.GetEnumerable<SheetSolidDisplacementEdgeType>(out oldDisplacementType))
				{
					return hresult.e_Fail;
				}
			}

			if (!stream.GetEnumerable<SheetSolidBendLocationType>(out oldBendLocationType))
			{
				return hresult.e_Fail;
			}

			if (!stream.GetEnumerable<SheetSolidLengthType>(out oldLengthType))
			{
				return hresult.e_Fail;
			}

			// The edge container and each parameter object are built fresh, with this feature as
			// owner for the parameters. They are compared with the current ones before being
			// swapped in.
			var edges = new FEVContainerGroup();

			if ((edges.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			var radius = new RadiusParameter(this);

			if ((radius.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			var angle = new AngleParameter(this);

			if ((angle.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			var bendReleaseParam = new BendReleaseParameter(this);

			if ((bendReleaseParam.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			var leftSideParam = new SideParameter(this);

			if ((leftSideParam.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			var rightSideParam = new SideParameter(this);

			if ((rightSideParam.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			var closingCornersBeginParam = new ClosingCornersParameter(this);

			if ((closingCornersBeginParam.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			var closingCornersMiddleParam = new ClosingCornersParameter(this);

			if ((closingCornersMiddleParam.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			var closingCornersEndParam = new ClosingCornersParameter(this);

			if ((closingCornersEndParam.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			var bends = new BendCollection();

			if ((bends.read(stream)).IsFailure())
			{
				return hresult.e_Fail;
			}

			//Версия 2.
			#region
			m_idVarBendWidth = McObjectId.Null;
			// Every id is reset to null first, so a stream older than version 2 leaves all
			// variables unlinked and GetDependsOn adds none of them.
			m_idVarDistanceLeft = McObjectId.Null;
			m_idVarDistanceRight = McObjectId.Null;
			m_idVarLength = McObjectId.Null;
			m_idVarRadius = McObjectId.Null;
			m_idVarAngle = McObjectId.Null;
			m_idVarDisplacement = McObjectId.Null;
			m_idVarBendSlopeLeft = McObjectId.Null;
			m_idVarSlopeLeft = McObjectId.Null;
			m_idVarBendSlopeRight = McObjectId.Null;
			m_idVarSlopeRight = McObjectId.Null;

			// Version 2 streams carry the eleven ids in the order write puts them.
			if (maxRecognizedVersion >= 2)
			{
				if (stream.GetId(ref m_idVarBendWidth) == false)
				{
					return hresult.e_Fail;
				}

				if (stream.GetId(ref m_idVarDistanceLeft) == false)
				{
					return hresult.e_Fail;
				}

				if (stream.GetId(ref m_idVarDistanceRight) == false)
				{
					return hresult.e_Fail;
				}

				if (stream.GetId(ref m_idVarLength) == false)
				{
					return hresult.e_Fail;
				}

				if (stream.GetId(ref m_idVarRadius) == false)
				{
					return hresult.e_Fail;
				}

				if (stream.GetId(ref m_idVarAngle) == false)
				{
					return hresult.e_Fail;
				}

				if (stream.GetId(ref m_idVarDisplacement) == false)
				{
					return hresult.e_Fail;
				}

				if (stream.GetId(ref m_idVarBendSlopeLeft) == false)
				{
					return hresult.e_Fail;
				}

				if (stream.GetId(ref m_idVarSlopeLeft) == false)
				{
					return hresult.e_Fail;
				}

				if (stream.GetId(ref m_idVarBendSlopeRight) == false)
				{
					return hresult.e_Fail;
				}

				if (stream.GetId(ref m_idVarSlopeRight) == false)
				{
					return hresult.e_Fail;
				}
			}
			#endregion

			//Версия 3
			#region

			var curveContaints = m_curveContaints;

			// Before version 3 the flag is not in the stream, so the current value carries over
			// into the local.
			if (maxRecognizedVersion >= 3 && !stream.GetBool(out curveContaints)) return hresult.e_Fail;

			#endregion

			// The block end is consumed before the sign conversion and field assignment that
			// follow.
			if (!stream.ReadVersionBlockEnd()) return hresult.e_Fail;

			// For streams with a recognized version below 1, both side distances are negated here;
			// for example, a stored 5 becomes -5.
			if (maxRecognizedVersion < 1)
			{
				leftSideParam.Distance = -leftSideParam.Distance;
				rightSideParam.Distance = -rightSideParam.Distance;
			}

			// Overlapping ids from earlier builds are cleared; the next successful BuildSolid
			// fills them again.
			m__overlappingSolidFevIds_dbg = null;

			// Only in modeless mode is each loaded value compared with the current one. Any single
			// difference, including a different edge set or a different bend collection, sets
			// GeomChanged.
			if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.Modeless) // Изменение размеров через грипсы.
			{
				if (
					(m_coefficient != coefficient) ||
					(m_displacement != displacement) ||
					(m_length != length) ||
					(m_bendWidth != bendWidth) ||
					(m_unbended != unbended) ||
					(m_direction != direction) ||
					(m_releaseType != oldReleaseType) ||
					(m_displacementType != oldDisplacementType) ||
					(m_typeBendLocation != oldBendLocationType) ||
					(m_lengthType != oldLengthType) ||
					(!m_edges.SetIsEquals(edges.IDs)) ||
					(!m_radius.Equals(radius)) ||
					(!m_angle.Equals(angle)) ||
					(!m_bendReleaseParam.Equals(bendReleaseParam)) ||
					(!m_leftSideParam.Equals(leftSideParam)) ||
					(!m_rightSideParam.Equals(rightSideParam)) ||
					(!m_closingCornersBeginParam.Equals(closingCornersBeginParam)) ||
					(!m_closingCornersMiddleParam.Equals(closingCornersMiddleParam)) ||
					(!m_closingCornersEndParam.Equals(closingCornersEndParam)) ||
					(!m_bends.Equals(bends)) ||
					(curveContaints != m_curveContaints)
				)
				{
					GeomChanged = true;
				}
			}

			m_coefficient = coefficient;
			m_displacement = displacement;
			m_length = length;
			m_bendWidth = bendWidth;
			m_unbended = unbended;
			m_direction = direction;
			m_releaseType = oldReleaseType;
			m_displacementType = oldDisplacementType;
			m_typeBendLocation = oldBendLocationType;
			m_lengthType = oldLengthType;

			// The container is replaced in the collection before m_edges is overwritten, because
			// the call needs the old instance to find its entry.
			ReplaceGeometryContainerInCollection(m_edges, edges);
			m_edges = edges;

			m_radius = radius;
			m_angle = angle;
			m_bendReleaseParam = bendReleaseParam;
			m_leftSideParam = leftSideParam;
			m_rightSideParam = rightSideParam;
			m_closingCornersBeginParam = closingCornersBeginParam;
			m_closingCornersMiddleParam = closingCornersMiddleParam;
			m_closingCornersEndParam = closingCornersEndParam;
			m_bends = bends;
			m_curveContaints = curveContaints;

			// The result of EndRead becomes the result of the whole read.
			return EndRead();
		}

		protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
		{
			// Dependency geometry is queried first, before the argument and edge checks that can
			// end the build early.
			QueryFevGeometryDependsOn();
			BendsData = null;
			NeedToUniteCreateSolid = false;

			if (currentSolid == null)
				throw new ArgumentNullException(Util.GetNameOf(() => currentSolid));
			// Edges that do not convert to curve edges are dropped. When none remain, the build
			// ends with rt_ParameterError and BendsData stays null.
			List<MbCurveEdge> edges = m_edges.ConvertToC3d<MbCurveEdge>().Where(n => n != null).ToList();

			if (edges.Count == 0)
				return MbResultType.rt_ParameterError;

			// With a reversed direction, each edge is swapped for its pair edge, and every later
			// step, the thickness included, uses the pair.
			if (m_direction)
			{
				for (int i = 0; i < edges.Count; i++)
				{
					edges[i] = edges[i].GetPairEdge();
				}
			}

			// Thickness comes from the first edge only. The calculator gets the radius computed
			// for that thickness, the angle in radians and the coefficient.
			double thickness = edges[0].GetThicknessMetal();
			var calculator = new MbDisplacementCalculator(thickness, m_radius.CalculateRadius(thickness), Angle.CalculatedAngleInRadians, Coefficient);

			// The third argument is true when more than one edge is given; CreateBuildOptions
			// receives it as allow.
			var buildOptions = CreateBuildOptions(calculator, edges[0], edges.Count > 1);
			// Names in the new solid are tied to the current feature id.
			var nameMaker = new MbSNameMaker(Convert.ToUInt32(RefKeyFEV.CurrentFeatureID), null, null);
			// Bends in cm_Copy mode with all edges at once and writes the result into
			// createdSolid.
			var resultType = ActionSheet.BendSheetSolidByEdges(currentSolid, MbeCopyMode.cm_Copy, new MbCurveEdge_RPArray(edges), false, buildOptions, nameMaker, ref createdSolid);
			// ResultBuildingBendEdge gets the built solid, the result code and the depth from
			// buildOptions. Its Solid replaces createdSolid, and its DistanceOffset places the
			// offset segments below.
			var buildSolidResult = new ResultBuildingBendEdge(createdSolid, resultType, buildOptions.deepness);

			createdSolid = buildSolidResult.Solid;
			// BendsData is set even when the build fails; its maps then stay null, which
			// CreateBends checks before making bends.
			var bendsData = new SmEdgeBendsData();
			BendsData = bendsData;

			if (buildSolidResult.ResultType == MbResultType.rt_Success)
			{
				// Overlap detection compares the new solid with the input solid and stores the
				// overlapping feature ids as a list.
				this.OverlappingGeometry.CompareGeometry(createdSolid, currentSolid);
				OverlappingSolidFevIds = this.OverlappingGeometry.GetOverlapingFevIDs(this.ID).ToList();

				// Each input edge gets an offset segment at the result's DistanceOffset. A null
				// segment means the edge is kept as its own single match.
				var linesOffset = edges.Select(x => x.GetOffsetLineSeg(buildSolidResult.DistanceOffset)).ToList();
				ICollection<MbCurveEdge> allEdges = new List<MbCurveEdge>();
				createdSolid.GetEdges(allEdges);

				bendsData.m_edges = new Dictionary<MbCurveEdge, List<MbCurveEdge>>();

				for (int i = 0; i < linesOffset.Count; i++)
				{
					List<MbCurveEdge> pairEdges = new List<MbCurveEdge>();

					if (linesOffset[i] == null)
					{
						pairEdges.Add(edges[i]);
					}
					else
					{
						// Otherwise, every edge of the new solid that overlaps the offset segment
						// becomes a match for this input edge; the list can be empty.
						pairEdges = allEdges.Where(x => x.IsOverlapWithSegment(linesOffset[i])).ToList();
					}

					// Input edges are the dictionary keys, and Dictionary.Add throws when the same
					// key comes twice.
					bendsData.m_edges.Add(edges[i], pairEdges);
				}

				// From each match list, the first edge next to a bend face is taken. Lists without
				// one contribute nothing, so there can be fewer offset bend edges than input
				// edges.
				bendsData.m_offsetBendEdges = bendsData.m_edges.Values.Select(x => x.Find((edge) => edge.FindAdjacentBendFaces().Any())).Where(n => n != null).ToList();
				// Compares exact runtime types, so any curve whose type is not MbLineSegment3D
				// counts as curved and makes the flag true.
				m_curveContaints = edges.Where(o => o.spaceCurve.GetType() != typeof(MbLineSegment3D)).Count() > 0;
			}

			return buildSolidResult.ResultType;
		}

		/// <summary>
		/// Заполнение MbBendByEdgeValues.
		/// </summary>
		/// <param name="calculator">Класс расчитывающий смещение.</param>
		/// <param name="edge">Первое ребро.</param>
		/// <param name="allow">Существует несколько ребер</param>
		private MbBendByEdgeValues CreateBuildOptions(MbDisplacementCalculator calculator, MbCurveEdge edge, bool allow)
		{
			// Both side lengths are equal: m_length plus the indent for the length type.
			var distacne = CalculateLengthSide(calculator, m_length);
			// Side distances come from the first edge's length. This call also refreshes
			// m_slotValues, which must happen before buildOptions.slot is assigned further down.
			var distSides = CalculateDistanceSide(edge.metricLength);
			// WidthBend, DistanceBendEdge and InternalRadius map to their own calculator types.
			// Every other mode, Constant and FromAxis included, maps to MbeOnInnerBend.
			MbDisplacementCalculator.MbeDisplacementType displacementType =
				m_displacementType == SheetSolidDisplacementEdgeType.SheetSolidWidthBend ? MbDisplacementCalculator.MbeDisplacementType.MbeOnWidthBend :
				(m_displacementType == SheetSolidDisplacementEdgeType.SheetSolidDistanceBendEdge ? MbDisplacementCalculator.MbeDisplacementType.MbeOnDistFromTangEdges :
				(m_displacementType == SheetSolidDisplacementEdgeType.SheetSolidInternalRadius ? MbDisplacementCalculator.MbeDisplacementType.MbeOnInternalRadius : MbDisplacementCalculator.MbeDisplacementType.MbeOnInnerBend));
			var releaseType = MbeReleaseType.Bend;

			// Release types without a case keep the Bend default.
			switch (m_releaseType)
			{
				case SheetSolidReleaseType.SheetSolidBend:
					releaseType = MbeReleaseType.Bend;
					break;
				case SheetSolidReleaseType.SheetSolidRoundBend:
					releaseType = MbeReleaseType.MbeRoundedBend;
					break;
				case SheetSolidReleaseType.SheetSolidSlot:
					releaseType = MbeReleaseType.MbeSlot;
					break;
				case SheetSolidReleaseType.SheetSolidTrimCorner:
					releaseType = MbeReleaseType.MbeTrimCorner;
					break;
			}

			// The calculated displacement feeds both the bend offset, unless the mode is Constant
			// or FromAxis, and the radius recomputed from it.
			double displacement = calculator.CalcDisplacement(displacementType);
			m_bendOffset = CalculateBendOffset(displacement);

			double radius = calculator.CalcRadiusByDisplacement(displacementType, displacement);
			// The constructor gets the radius from the radius parameter and the first edge's
			// thickness. SheetMetalInit on the next line is called with the radius derived from
			// the displacement.
			var buildOptions = new MbBendByEdgeValues(m_coefficient, m_radius.CalculateRadius(edge.GetThicknessMetal()), m_angle.CalculatedAngleInRadians, m_coneAngle.CalculatedAngleInRadians, m_length, 0, releaseType);

			buildOptions.SheetMetalInit(m_coefficient, radius, m_angle.CalculatedAngleInRadians, m_coneAngle.CalculatedAngleInRadians);

			// Each side gets its distance from CalculateDistanceSide, the side parameter's angle,
			// deviation and widening, and the side length.
			var left = m_leftSideParam.GetSide();
			buildOptions.SideLeftInit(distSides.Left, left.Angle, left.Deviation, left.Widening, distacne.Left);

			var right = m_rightSideParam.GetSide();
			buildOptions.SideRightInit(distSides.Right, right.Angle, right.Deviation, right.Widening, distacne.Right);

			buildOptions.type = releaseType;
			// The depth is the offset just stored in m_bendOffset, the same value
			// GetRefKeyAlgorithm later uses.
			buildOptions.deepness = m_bendOffset;
			buildOptions.slot = m_slotValues;

			// Each corner group converts its own settings with the current coefficient.
			var miterBeginInputValues = m_closingCornersBeginParam.GetMbMiterValues(m_coefficient);
			var miterEndInputValues = m_closingCornersEndParam.GetMbMiterValues(m_coefficient);
			var miterMiddleInputValues = m_closingCornersMiddleParam.GetMbMiterValues(m_coefficient);

			buildOptions.miterBegin = miterBeginInputValues;
			buildOptions.miterEnd = miterEndInputValues;
			buildOptions.miterMiddle = miterMiddleInputValues;

			// With at most one edge id and no curved edge recorded by the previous build, middle
			// miters are switched off for this build only; m_closingCornersMiddleParam keeps its
			// Allow value. The values are assigned again so buildOptions holds the cleared flag.
			if (m_edges.IDs.Count() <= 1 && !this.CurveContaints)
			{
				miterMiddleInputValues.allow = false;
				buildOptions.miterMiddle = miterMiddleInputValues;
			}

			return buildOptions;
		}

		private Distance CalculateLengthSide(MbDisplacementCalculator calculator, double length)
		{
			double indent = 0;

			// Thickness, InnerBend, ToAxisBend and OuterBend each add the matching calculator
			// displacement; any other length type adds 0.
			switch (LengthType)
			{
				case SheetSolidLengthType.SheetSolidThickness:
					indent = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.MbeOnThickness);
					break;
				case SheetSolidLengthType.SheetSolidInnerBend:
					indent = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.MbeOnInnerBend);
					break;
				case SheetSolidLengthType.SheetSolidToAxisBend:
					indent = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.MbeOnInternalRadius);
					break;
				case SheetSolidLengthType.SheetSolidOuterBend:
					indent = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.MbeOnExternalRadius);
					break;
			}

			// Rounded to four decimals and used for both sides. For example, length 100 with an
			// indent of 1.23456 gives 101.2346.
			var finishedLength = Math.Round(length + indent, 4);

			return new Distance(finishedLength, finishedLength);
		}

		private Distance CalculateDistanceSide(double edgeLength)
		{
			// Refreshes m_slotValues as a side effect; with bend release off, it is reset to empty
			// values.
			if (m_bendReleaseParam.Allow)
			{
				m_slotValues = m_bendReleaseParam.GetMbSlotValues();
			}
			else
			{
				m_slotValues = new MbSlotValues();
			}

			// Side distances are negated before use. The slot width is subtracted from both
			// results only when IncludeWidth is set, and the results are swapped for a reversed
			// direction.
			var calculator = new SideDistanceCalculator(-LeftSide.Distance, -RightSide.Distance, m_direction, m_bendReleaseParam.IncludeWidth? m_slotValues.width : 0);
			// Center, Arbitrary, LeftSide and RightSide each have their own method. Any other
			// location uses the whole edge, 0 on both sides before the slot width.
			switch (BendLocationType)
			{
				case SheetSolidBendLocationType.SheetSolidBendCenter:
					return calculator.CalculateForCenter(edgeLength, BendWidth);
				case SheetSolidBendLocationType.SheetSolidBendArbitrary:
					return calculator.CalculateTwoIndent();
				case SheetSolidBendLocationType.SheetSolidBendLeftSide:
					return calculator.CalculateForLeftOffset(edgeLength, BendWidth);
				case SheetSolidBendLocationType.SheetSolidBendRightSide:
					return calculator.CalculateForRightOffset(edgeLength, BendWidth);
				default:
					return calculator.CalculateAllLength();
			}
		}

		private double CalculateBendOffset(double displacement)
		{
			// Constant returns the negated user displacement, FromAxis returns it unchanged, and
			// every other mode returns the calculator's value. For example, m_displacement 2 gives
			// -2 in Constant mode and 2 in FromAxis mode.
			if (DisplacementType == SheetSolidDisplacementEdgeType.SheetSolidConstant)
			{
				return -m_displacement;
			}
			else if (DisplacementType == SheetSolidDisplacementEdgeType.SheetSolidFromAxis)
			{
				return m_displacement;
			}
			else
			{
				return displacement;
			}
		}

		public override string _SystemName => "SmBendByEdges";

		internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
		{
			// Converts the edges the same way as BuildSolid but without swapping to pair edges.
			// The offset is the one stored by the last CreateBuildOptions call.
			List<MbCurveEdge> edges = m_edges.ConvertToC3d<MbCurveEdge>().Where(n => n != null).ToList();
			return new BendByEdgesRKAlgorithm(createdSolid, edges, m_bendOffset);
		}

		protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
		{
			var bendData = _BendsData as SmEdgeBendsData;

			// Old bends are cleared first, so a build whose data has no offset bend edges leaves
			// the collection empty.
			m_bends.Clear();
			if (bendData.m_offsetBendEdges == null)
			{
				return;
			}

			foreach (MbCurveEdge edge in bendData.m_offsetBendEdges)
			{
				MbFace sideA;
				MbFace sideB;
				// Uses only the first adjacent bend face set. sideA becomes the inner face and
				// sideB the outer one.
				var adjacentFaces = edge.FindAdjacentBendFaces().First();
				adjacentFaces.GetBendFaces(out sideA, out sideB);

				// Each bend records the coefficient, the radius parameter's Length, the calculated
				// angle in radians and a cone angle of 0.
				SheetMetalBend bend = new SheetMetalBend(this.ID)
				{
					Coefficient = m_coefficient,
					Radius = m_radius.Length,
					Angle = Angle.CalculatedAngleInRadians,
					ConeAngle = 0,
					InnerFaces = new MbFace_RPArray() { sideA },
					OuterFace = new MbFace_RPArray() { sideB },
				};

				m_bends.Add(bend);
			}
		}

		public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
		{
			List<McObjectId> l_Ids = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

			// Variable ids are added only when NeedAddVarsToDependsOnList allows it for the given
			// flag, and null ids are skipped.
			if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
			{
				if (m_idVarBendWidth.IsNull == false)
				{
					l_Ids.Add(m_idVarBendWidth);
				}

				if (m_idVarDistanceLeft.IsNull == false)
				{
					l_Ids.Add(m_idVarDistanceLeft);
				}

				if (m_idVarDistanceRight.IsNull == false)
				{
					l_Ids.Add(m_idVarDistanceRight);
				}

				if (m_idVarLength.IsNull == false)
				{
					l_Ids.Add(m_idVarLength);
				}

				if (m_idVarRadius.IsNull == false)
				{
					l_Ids.Add(m_idVarRadius);
				}

				if (m_idVarAngle.IsNull == false)
				{
					l_Ids.Add(m_idVarAngle);
				}

				if (m_idVarDisplacement.IsNull == false)
				{
					l_Ids.Add(m_idVarDisplacement);
				}

				if (m_idVarBendSlopeLeft.IsNull == false)
				{
					l_Ids.Add(m_idVarBendSlopeLeft);
				}

				if (m_idVarSlopeLeft.IsNull == false)
				{
					l_Ids.Add(m_idVarSlopeLeft);
				}

				if (m_idVarBendSlopeRight.IsNull == false)
				{
					l_Ids.Add(m_idVarBendSlopeRight);
				}

				if (m_idVarSlopeRight.IsNull == false)
				{
					l_Ids.Add(m_idVarSlopeRight);
				}
			}

			return l_Ids;
		}

		public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
		{
			// The list is cleared first, so it ends up holding only the non-null variable ids; the
			// method then returns false.
			idsFrom.Clear();

			if (m_idVarBendWidth.IsNull == false)
			{
				idsFrom.Add(m_idVarBendWidth);
			}

			if (m_idVarDistanceLeft.IsNull == false)
			{
				idsFrom.Add(m_idVarDistanceLeft);
			}

			if (m_idVarDistanceRight.IsNull == false)
			{
				idsFrom.Add(m_idVarDistanceRight);
			}

			if (m_idVarLength.IsNull == false)
			{
				idsFrom.Add(m_idVarLength);
			}

			if (m_idVarRadius.IsNull == false)
			{
				idsFrom.Add(m_idVarRadius);
			}

			if (m_idVarAngle.IsNull == false)
			{
				idsFrom.Add(m_idVarAngle);
			}

			if (m_idVarDisplacement.IsNull == false)
			{
				idsFrom.Add(m_idVarDisplacement);
			}

			if (m_idVarBendSlopeLeft.IsNull == false)
			{
				idsFrom.Add(m_idVarBendSlopeLeft);
			}

			if (m_idVarSlopeLeft.IsNull == false)
			{
				idsFrom.Add(m_idVarSlopeLeft);
			}

			if (m_idVarBendSlopeRight.IsNull == false)
			{
				idsFrom.Add(m_idVarBendSlopeRight);
			}

			if (m_idVarSlopeRight.IsNull == false)
			{
				idsFrom.Add(m_idVarSlopeRight);
			}

			return false;
		}

		public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
		{
			base.OnReactor(ObjFrom, EventType);

			// Without a document variables manager, only the base handling runs.
			var docVarManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
			if (docVarManager == null) return;

			// Each value is seeded with its current setting and written back only when
			// ProcessReactorForVariable returns true. Ranges: width, length, angle and
			// displacement 0..MaxLength; distances MinLength..MaxLength; radius
			// MinRadius..MaxLength; slopes -90..90.
			double d = m_bendWidth;

			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarBendWidth, ref d, 0, MaxLength))
			{
				// Width, length and displacement are written straight into their fields rather
				// than through the properties that use ChangeValue.
				m_bendWidth = d;
			}

			d = LeftSide.Distance;

			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarDistanceLeft, ref d, MinLength, MaxLength))
			{
				LeftSide.Distance = d;
			}

			d = RightSide.Distance;

			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarDistanceRight, ref d, MinLength, MaxLength))
			{
				RightSide.Distance = d;
			}

			d = m_length;

			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarLength, ref d, 0, MaxLength))
			{
				m_length = d;
			}

			d = m_radius.Length;

			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarRadius, ref d, MinRadius, MaxLength))
			{
				m_radius.Length = d;
			}

			// The angle goes through the variable in degrees, with the same 0..MaxLength range as
			// the lengths.
			d = m_angle.Degree;
			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarAngle, ref d, 0, MaxLength))
			{
				m_angle.Degree = d;
			}

			d = m_displacement;
			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarDisplacement, ref d, 0, MaxLength))
			{
				m_displacement = d;
			}

			d = m_leftSideParam.BendSlope;
			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarBendSlopeLeft, ref d, -90, 90))
			{
				m_leftSideParam.BendSlope = d;
			}

			d = m_leftSideParam.Slope;
			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarSlopeLeft, ref d, -90, 90))
			{
				m_leftSideParam.Slope = d;
			}

			d = m_rightSideParam.BendSlope;
			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarBendSlopeRight, ref d, -90, 90))
			{
				m_rightSideParam.BendSlope = d;
			}

			d = m_rightSideParam.Slope;
			if (ProcessReactorForVariable(docVarManager, EventType, ObjFrom.ID, m_idVarSlopeRight, ref d, -90, 90))
			{
				m_rightSideParam.Slope = d;
			}

		}

		protected override void UpdateVariables()
		{
			// Without a document variables manager, no variable is created or deleted.
			var docVarManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
			if (docVarManager == null) return;

			// A width variable exists only for the Center, LeftSide and RightSide locations, the
			// ones where CalculateDistanceSide uses BendWidth. Otherwise it is deleted and its id
			// set to null, so GetDependsOn skips it.
			if ((BendLocationType == SheetSolidBendLocationType.SheetSolidBendCenter) ||
				(BendLocationType == SheetSolidBendLocationType.SheetSolidBendLeftSide) ||
				(BendLocationType == SheetSolidBendLocationType.SheetSolidBendRightSide))
			{
				docVarManager.OnUpdateVariable(ID, ref m_idVarBendWidth, BendWidth, 0, MaxLength, VariableValueType.LinearMetric, Strings.param_bendWidth);
			}
			else
			{
				docVarManager.DeleteVariable(m_idVarBendWidth, DeletionMethod.SchedulePhysicalErase);
				m_idVarBendWidth = McObjectId.Null;
			}

			// The left distance variable follows the modes that use the left offset, Arbitrary and
			// LeftSide; the right one below follows Arbitrary and RightSide.
			if ((BendLocationType == SheetSolidBendLocationType.SheetSolidBendArbitrary) ||
				(BendLocationType == SheetSolidBendLocationType.SheetSolidBendLeftSide))
			{
				docVarManager.OnUpdateVariable(ID, ref m_idVarDistanceLeft, LeftSide.Distance, MinLength, MaxLength, VariableValueType.LinearMetric, Strings.param_distanceSideL);
			}
			else
			{
				docVarManager.DeleteVariable(m_idVarDistanceLeft, DeletionMethod.SchedulePhysicalErase);
				m_idVarDistanceLeft = McObjectId.Null;
			}

			if ((BendLocationType == SheetSolidBendLocationType.SheetSolidBendArbitrary) ||
				(BendLocationType == SheetSolidBendLocationType.SheetSolidBendRightSide))
			{
				docVarManager.OnUpdateVariable(ID, ref m_idVarDistanceRight, RightSide.Distance, MinLength, MaxLength, VariableValueType.LinearMetric, Strings.param_distanceSideR);
			}
			else
			{
				docVarManager.DeleteVariable(m_idVarDistanceRight, DeletionMethod.SchedulePhysicalErase);
				m_idVarDistanceRight = McObjectId.Null;
			}

			// Length, radius and angle variables are updated in every mode; the radius uses the
			// LinearMetricMinusThickness value type.
			docVarManager.OnUpdateVariable(ID, ref m_idVarLength, Length, 0, MaxLength, VariableValueType.LinearMetric, Strings.param_Length);
			docVarManager.OnUpdateVariable(ID, ref m_idVarRadius, Radius.Length, MinRadius, MaxLength, VariableValueType.LinearMetricMinusThickness, Strings.param_Radius);
			docVarManager.OnUpdateVariable(ID, ref m_idVarAngle, Angle.Degree, 0, MaxLength, VariableValueType.Angular, Strings.param_Angle);

			// The displacement variable exists only in FromAxis and Constant modes, the two in
			// which CalculateBendOffset reads m_displacement.
			if ((DisplacementType == SheetSolidDisplacementEdgeType.SheetSolidFromAxis) ||
				(DisplacementType == SheetSolidDisplacementEdgeType.SheetSolidConstant))
			{
				docVarManager.OnUpdateVariable(ID, ref m_idVarDisplacement, Displacement, 0, MaxLength, VariableValueType.LinearMetric, Strings.param_Displacement);
			}
			else
			{
				docVarManager.DeleteVariable(m_idVarDisplacement, DeletionMethod.SchedulePhysicalErase);
				m_idVarDisplacement = McObjectId.Null;
			}

			// With bend extension on, both slope variables of that side are deleted and their ids
			// cleared. Otherwise they are updated within -90..90.
			if (LeftSide.BendExtension)
			{
				docVarManager.DeleteVariable(m_idVarBendSlopeLeft, DeletionMethod.SchedulePhysicalErase);
				m_idVarBendSlopeLeft = McObjectId.Null;
				docVarManager.DeleteVariable(m_idVarSlopeLeft, DeletionMethod.SchedulePhysicalErase);
				m_idVarSlopeLeft = McObjectId.Null;
			}
			else
			{
				docVarManager.OnUpdateVariable(ID, ref m_idVarBendSlopeLeft, LeftSide.BendSlope, -90, 90, VariableValueType.Angular, Strings.param_bendSlopeLeft);
				docVarManager.OnUpdateVariable(ID, ref m_idVarSlopeLeft, LeftSide.Slope, -90, 90, VariableValueType.Angular, Strings.param_slopeLeft);
			}

			if (RightSide.BendExtension)
			{
				docVarManager.DeleteVariable(m_idVarBendSlopeRight, DeletionMethod.SchedulePhysicalErase);
				m_idVarBendSlopeRight = McObjectId.Null;
				docVarManager.DeleteVariable(m_idVarSlopeRight, DeletionMethod.SchedulePhysicalErase);
				m_idVarSlopeRight = McObjectId.Null;
			}
			else
			{
				docVarManager.OnUpdateVariable(ID, ref m_idVarBendSlopeRight, RightSide.BendSlope, -90, 90, VariableValueType.Angular, Strings.param_bendSlopeRight);
				docVarManager.OnUpdateVariable(ID, ref m_idVarSlopeRight, RightSide.Slope, -90, 90, VariableValueType.Angular, Strings.param_slopeRight);
			}
		}

		#region Для совместимости со старой версией.

		/// <summary>
		/// Метод возвращает идентификаторы рёбер.
		/// </summary>
		/// <returns>Список идентификаторов рёбер.</returns>
		public ICollection<McObjectId> GetEdgesIds()
		{
			// Returns a new list, so changes to it do not touch the stored edges.
			return m_edges.IDs.ToList();
		}

		/// <summary>
		/// Метод устанавливает рёбра.
		/// </summary>
		/// <param name="EdgesIds">Список идентификаторов рёбер.</param>
		public void SetEdgesIds(ICollection<McObjectId> EdgesIds)
		{
			// Goes through SetEdges, with the same null and edge checks, the no-op for an equal
			// set, and placement.
			this.SetEdges(EdgesIds);
		}

		/// <summary>
		/// Идентификатор переменной LengthVarID.
		/// </summary>
		public McObjectId LengthVarID
		{
			get => m_idVarLength;
		}

		/// <summary>
		/// Идентификатор переменной RadiusVarID.
		/// </summary>
		public McObjectId RadiusVarID
		{
			get => m_idVarRadius;
		}

		/// <summary>
		/// Идентификатор переменной AngleVarID.
		/// </summary>
		public McObjectId AngleVarID
		{
			get => m_idVarAngle;
		}

		/// <summary>
		/// Идентификатор переменной BendSlopeLeftVarID.
		/// </summary>
		public McObjectId BendSlopeLeftVarID
		{
			get => m_idVarBendSlopeLeft;
		}

		/// <summary>
		/// Идентификатор переменной SlopeLeftVarID.
		/// </summary>
		public McObjectId SlopeLeftVarID
        {
			get => m_idVarSlopeLeft;
		}

		/// <summary>
		/// Идентификатор переменной BendSlopeRightVarID.
		/// </summary>
		public McObjectId BendSlopeRightVarID
		{
			get => m_idVarBendSlopeRight;
		}

		/// <summary>
		/// Идентификатор переменной SlopeRightVarID.
		/// </summary>
		public McObjectId SlopeRightVarID
		{
			get => m_idVarSlopeRight;
		}

		/// <summary>
		/// Идентификатор переменной DisplacementVarID.
		/// </summary>
		public McObjectId DisplacementVarID
		{
			get => m_idVarDisplacement;
		}

		/// <summary>
		/// Является ли связанная кромка обратной.
		/// </summary>
		/// <returns>Направление.</returns>
		public bool GetDirection()
		{
			return m_direction;
		}

		/// <summary>
		/// Является ли связанная кромка обратной.
		/// </summary>
		/// <param name="value">Направление.</param>
		public void SetDirection(bool value)
		{
			// Uses the property so the change passes through ChangeValue.
			this.IsReversedDirection = value;
		}

		/// <summary>
		/// Коэффициент.
		/// </summary>
		/// <returns>Коэффициент.</returns>
		public double GetCoefficient()
		{
			return Coefficient;
		}

		/// <summary>
		/// Коэффициент.
		/// </summary>
		/// <param name="value">Коэффициент.</param>
		public void SetCoefficient(double value)
		{
			Coefficient = value;
		}

		/// <summary>
		/// Тип закругления.
		/// </summary>
		/// <param name="radiusType">Тип закругления.</param>
		public void SetRadiusType(SheetSolidRadiusType radiusType)
		{
			// Writes to the radius parameter directly, as the other parameter setters below do
			// with their parameter objects.
			m_radius.RadiusType = radiusType;
		}

		/// <summary>
		/// Тип закругления.
		/// </summary>
		/// <returns>Тип закругления.</returns>
		public SheetSolidRadiusType GetRadiusType()
		{
			return m_radius.RadiusType;
		}

		/// <summary>
		/// Тип угла.
		/// </summary>
		/// <param name="angleType">Тип угла.</param>
		public void SetAngleType(SheetSolidAngleType angleType)
		{
			m_angle.AngleType = angleType;
		}

		/// <summary>
		/// Тип угла.
		/// </summary>
		/// <returns>Тип угла.</returns>
		public SheetSolidAngleType GetAngleType()
		{
			return m_angle.AngleType;
		}

		/// <summary>
		/// Расстояние от левого ребра для поиска излома.
		/// </summary>
		/// <returns>Расстояние.</returns>
		public double GetLeftDistance()
		{
			return LeftSide.Distance;
		}

		/// <summary>
		/// Расстояние от левого ребра для поиска излома.
		/// </summary>
		/// <param name="value">Расстояние.</param>
		public void SetLeftDistance(double value)
		{
			// Stored as given; CalculateDistanceSide negates it when building.
			LeftSide.Distance = value;
		}

		/// <summary>
		/// Расстояние от правого ребра для поиска излома.
		/// </summary>
		/// <returns>Расстояние.</returns>
		public double GetRightDistance()
		{
			return RightSide.Distance;
		}

		/// <summary>
		/// Расстояние от правого ребра для поиска излома.
		/// </summary>
		/// <param name="value">Расстояние.</param>
		public void SetRightDistance(double value)
		{
			RightSide.Distance = value;
		}

		/// <summary>
		/// Приращение ширины в изгибе.
		/// </summary>
		/// <returns>Приращение.</returns>
		public double GetLeftWidening()
		{
			return LeftSide.Widening;
		}

		/// <summary>
		/// Приращение ширины в изгибе.
		/// </summary>
		/// <param name="value">Приращение.</param>
		public void SetLeftWidening(double value)
		{
			LeftSide.Widening = value;
		}

		/// <summary>
		/// Приращение ширины в изгибе.
		/// </summary>
		/// <returns>Приращение.</returns>
		public double GetRightWidening()
		{
			return RightSide.Widening;
		}

		/// <summary>
		/// Приращение ширины в изгибе.
		/// </summary>
		/// <param name="value">Приращение.</param>
		public void SetRightWidening(double value)
		{
			RightSide.Widening = value;
		}

		/// <summary>
		/// Нужно ли продлить пластину до изгиба.
		/// </summary>
		/// <returns>Статус.</returns>
		public bool GetLeftBendExtension()
		{
			return LeftSide.BendExtension;
		}

		/// <summary>
		/// Нужно ли продлить пластину до изгиба.
		/// </summary>
		/// <param name="value">Статус.</param>
		public void SetLeftBendExtension(bool value)
		{
			LeftSide.BendExtension = value;
		}

		/// <summary>
		/// Нужно ли продлить пластину до изгиба.
		/// </summary>
		/// <returns>Статус.</returns>
		public  bool GetRightBendExtension()
		{
			return RightSide.BendExtension;
		}

		/// <summary>
		/// Нужно ли продлить пластину до изгиба.
		/// </summary>
		/// <param name="value">Статус.</param>
		public void SetRightBendExtension(bool value)
		{
			RightSide.BendExtension = value;
		}



		/// <summary>
		/// Нужно ли обрабатывать углы при замыкании секций.
		/// </summary>
		/// <returns>Да\Нет.</returns>
		public bool GetProcessStartingCornersClosure()
		{
			return m_closingCornersBeginParam.Allow;
		}

		/// <summary>
		/// Нужно ли обрабатывать углы при замыкании секций.
		/// </summary>
		/// <param name="value">Да\Нет.</param>
		public void SetProcessStartingCornersClosure(bool value)
		{
			m_closingCornersBeginParam.Allow = value;
		}

		/// <summary>
		/// Минимальный угол при котором выполняется продление для замыкания секций.
		/// </summary>
		/// <returns>Угол.</returns>
		public double GetStartingCornersClosureAngle()
		{
			return m_closingCornersBeginParam.Angle;
		}

		/// <summary>
		/// Минимальный угол при котором выполняется продление для замыкания секций.
		/// </summary>
		/// <param name="value">Угол.</param>
		public void SetStartingCornersClosureAngle(double value)
		{
			m_closingCornersBeginParam.Angle = value;
		}

		/// <summary>
		/// 	 Тип обработки угла при замыкании секций.
		/// </summary>
		/// <param name="enumElement">Тип.</param>
		public void SetStartingCornersClosureCornerType(SheetSolidCloseCornerType enumElement)
		{
			m_closingCornersBeginParam.CloseCornerWay = enumElement; 
		}

		/// <summary>
		///  Тип обработки угла при замыкании секций.
		/// </summary>
		/// <returns>Тип.</returns>
		public SheetSolidCloseCornerType GetStartingCornersClosureCornerType()
		{
			return m_closingCornersBeginParam.CloseCornerWay;
		}

		/// <summary>
		/// Тип обработки гибов при замыкании углов секций.
		/// </summary>
		/// <param name="enumElement">Тип.</param>
		public void SetStartingCornersClosureBendsType(SheetSolidCloseBendsType enumElement)
		{
			m_closingCornersBeginParam.CloseBendsWay = enumElement;
		}

		/// <summary>
		/// Тип обработки гибов при замыкании углов секций.
		/// </summary>
		/// <returns>Тип.</returns>
		public SheetSolidCloseBendsType GetStartingCornersClosureBendsType()
		{
			return m_closingCornersBeginParam.CloseBendsWay;
		}

		/// <summary>
		/// Зазор для загибов углов при замыкании углов секций.
		/// </summary>
		/// <returns>Зазор.</returns>
		public double GetStartingCornersClosureGap()
		{
			return m_closingCornersBeginParam.Gap;

		}

		/// <summary>
		/// Зазор для загибов углов при замыкании углов секций.
		/// </summary>
		/// <param name="value">Зазор.</param>
		public void SetStartingCornersClosureGap(double value)
		{
			m_closingCornersBeginParam.Gap = value;
		}

		/// <summary>
		/// Нужно ли обрабатывать углы при замыкании секций.
		/// </summary>
		/// <returns>Да\Нет.</returns>
		public bool GetProcessMiddleCornersClosure()
		{
			return m_closingCornersMiddleParam.Allow;
		}

		/// <summary>
		/// Нужно ли обрабатывать углы при замыкании секций.
		/// </summary>
		/// <param name="value">Да\Нет.</param>
		public void SetProcessMiddleCornersClosure(bool value)
		{
			// The flag is overridden for a build with at most one straight edge, where
			// CreateBuildOptions switches middle miters off.
			m_closingCornersMiddleParam.Allow = value;
		}

		/// <summary>
		/// Тип обработки угла при замыкании секций.
		/// </summary>
		/// <param name="enumElement">Тип.</param>
		public void SetMiddleCornersClosureCornerType(SheetSolidCloseCornerType enumElement)
		{
			m_closingCornersMiddleParam.CloseCornerWay = enumElement;
		}

		/// <summary>
		///  Тип обработки угла при замыкании секций.
		/// </summary>
		/// <returns>Тип.</returns>
		public SheetSolidCloseCornerType GetMiddleCornersClosureCornerType()
		{
			return m_closingCornersMiddleParam.CloseCornerWay;
		}

		/// <summary>
		/// Тип обработки гибов при замыкании углов секций.
		/// </summary>
		/// <param name="enumElement">Тип.</param>
		public void SetMiddleCornersClosureBendsType(SheetSolidCloseBendsType enumElement)
		{
			m_closingCornersMiddleParam.CloseBendsWay = enumElement;
		}

		/// <summary>
		/// Тип обработки гибов при замыкании углов секций.
		/// </summary>
		/// <returns>Тип.</returns>
		public SheetSolidCloseBendsType GetMiddleCornersClosureBendsType()
		{
			return m_closingCornersMiddleParam.CloseBendsWay;
		}

		/// <summary>
		/// Зазор для загибов углов при замыкании углов секций.
		/// </summary>
		/// <returns>Зазор.</returns>
		public double GetMiddleCornersClosureGap()
		{
			return m_closingCornersMiddleParam.Gap;

		}

		/// <summary>
		/// Зазор для загибов углов при замыкании углов секций.
		/// </summary>
		/// <param name="value">Зазор.</param>
		public void SetMiddleCornersClosureGap(double value)
		{
			m_closingCornersMiddleParam.Gap = value;
		}



		/// <summary>
		/// Нужно ли обрабатывать углы при замыкании секций.
		/// </summary>
		/// <returns>Да\Нет.</returns>
		public bool GetProcessEndingCornersClosure()
		{
			return m_closingCornersEndParam.Allow;
		}

		/// <summary>
		/// Нужно ли обрабатывать углы при замыкании секций.
		/// </summary>
		/// <param name="value">Да\Нет.</param>
		public void SetProcessEndingCornersClosure(bool value)
		{
			m_closingCornersEndParam.Allow = value;
		}

		/// <summary>
		/// Минимальный угол при котором выполняется продление для замыкания секций.
		/// </summary>
		/// <returns>Угол.</returns>
		public double GetEndingCornersClosureAngle()
		{
			return m_closingCornersEndParam.Angle;
		}

		/// <summary>
		/// Минимальный угол при котором выполняется продление для замыкания секций.
		/// </summary>
		/// <param name="value">Угол.</param>
		public void SetEndingCornersClosureAngle(double value)
		{
			m_closingCornersEndParam.Angle = value;
		}

		/// <summary>
		/// Тип обработки угла при замыкании секций.
		/// </summary>
		/// <param name="enumElement">Тип.</param>
		public void SetEndingCornersClosureCornerType(SheetSolidCloseCornerType enumElement)
		{
			m_closingCornersEndParam.CloseCornerWay = enumElement;
		}

		/// <summary>
		/// Тип обработки угла при замыкании секций.
		/// </summary>
		/// <returns>Тип.</returns>
		public SheetSolidCloseCornerType GetEndingCornersClosureCornerType()
		{
			return m_closingCornersEndParam.CloseCornerWay;
		}

		/// <summary>
		/// Тип обработки гибов при замыкании углов секций.
		/// </summary>
		/// <param name="enumElement">Тип.</param>
		public void SetEndingCornersClosureBendsType(SheetSolidCloseBendsType enumElement)
		{
			m_closingCornersEndParam.CloseBendsWay = enumElement;
		}

		/// <summary>
		/// Тип обработки гибов при замыкании углов секций.
		/// </summary>
		/// <returns>Тип.</returns>
		public SheetSolidCloseBendsType GetEndingCornersClosureBendsType()
		{
			return m_closingCornersEndParam.CloseBendsWay;
		}

		/// <summary>
		/// Зазор для загибов углов при замыкании углов секций.
		/// </summary>
		/// <returns>Зазор.</returns>
		public double GetEndingCornersClosureGap()
		{
			return m_closingCornersEndParam.Gap;
		}

		/// <summary>
		/// Зазор для загибов углов при замыкании углов секций.
		/// </summary>
		/// <param name="value">Зазор.</param>
		public void SetEndingCornersClosureGap(double value)
		{
			m_closingCornersEndParam.Gap = value;
		}

		/// <summary>
		/// Является ли изгиб разогнутым.
		/// </summary>
		/// <returns>Статус.</returns>
		public bool GetBendRelease()
		{
			return m_bendReleaseParam.Allow;
		}

		/// <summary>
		/// Является ли изгиб разогнутым.
		/// </summary>
		/// <param name="value">Статус.</param>
		public void SetBendRelease(bool value)
		{
			// When set, the next build takes slot values from this parameter in
			// CalculateDistanceSide.
			m_bendReleaseParam.Allow = value;
		}

		/// <summary>
		/// 	 Обработка углов при замыкании секций.
		/// </summary>
		/// <returns>Обработка углов</returns>
		public bool GetRoundedFoldRelease()
		{
			return m_bendReleaseParam.RoundedFoldRelease;
		}

		/// <summary>
		/// Обработка углов при замыкании секций.
		/// </summary>
		/// <param name="value">Обработка углов</param>
		public void SetRoundedFoldRelease(bool value)
		{
			m_bendReleaseParam.RoundedFoldRelease = value;
		}

		/// <summary>
		/// Включать ширину изгиба в разогнутый вид.
		/// </summary>
		/// <returns>Статус.</returns>
		public bool GetIncludeBendWidth()
		{
			return m_bendReleaseParam.IncludeWidth;
		}

		/// <summary>
		/// Включать ширину изгиба в разогнутый вид.
		/// </summary>
		/// <param name="value">Статус.</param>
		public void SetIncludeBendWidth(bool value)
		{
			m_bendReleaseParam.IncludeBendWidth = value;
		}

		/// <summary>
		/// Ширина паза.
		/// </summary>
		/// <returns>Ширина.</returns>
		public double GetWidthSlot()
		{
			return m_bendReleaseParam.WidthSlot;
		}

		/// <summary>
		/// Ширина паза.
		/// </summary>
		/// <param name="value">Ширина.</param>
		public void SetWidthSlot(double value)
		{
			m_bendReleaseParam.WidthSlot = value;
		}

		/// <summary>
		/// Глубина паза.
		/// </summary>
		/// <returns>Глубина.</returns>
		public double GetDepthSlot()
		{
			return m_bendReleaseParam.DepthSlot;
		}

		/// <summary>
		/// Глубина паза.
		/// </summary>
		/// <param name="value">Глубина.</param>
		public void SetDepthSlot(double value)
		{
			m_bendReleaseParam.DepthSlot = value;
		}




		#endregion

		/// <summary>
		/// Pair of left and right side values produced by the side calculations.
		/// </summary>
		private struct Distance
		{
			public readonly double Left;
			public readonly double Right;

			public Distance(double left, double right)
			{
				this.Left = left;
				this.Right = right;
			}

			/// <summary>
			/// Swaps the sides; UseConvertion calls it for a reversed direction.
			/// </summary>
			public Distance Reverse()
			{
				return new Distance(Right, Left);
			}

			/// <summary>
			/// Subtracts side by side; for example, (-40, -40) minus (3, 3) gives (-43, -43).
			/// </summary>
			public static Distance operator -(Distance first, Distance second)
			{
				return new Distance(first.Left - second.Left, first.Right - second.Right);
			}
		}

		/// <summary>
		/// Turns a bend location into left and right side distances from the negated side
		/// distances, the direction flag and the slot width. Every result passes through
		/// UseConvertion.
		/// </summary>
		private class SideDistanceCalculator
		{
			private readonly double m_leftDistacneOffset;
			private readonly double m_rightDistacneOffset;
			private readonly bool m_reverseDirection;
			private readonly double m_slotWidth;

			public SideDistanceCalculator(double leftDistacneOffset, double rightDistacneOffset, bool reverseDirection, double slotWidth)
			{
				m_leftDistacneOffset = leftDistacneOffset;
				m_rightDistacneOffset = rightDistacneOffset;
				m_reverseDirection = reverseDirection;
				m_slotWidth = slotWidth;
			}

			/// <summary>
			/// Whole edge: both sides are 0 before the slot width is applied.
			/// </summary>
			public Distance CalculateAllLength()
			{
				return UseConvertion(0, 0);
			}

			/// <summary>
			/// Arbitrary location: both given offsets are used as they are.
			/// </summary>
			public Distance CalculateTwoIndent()
			{
				return UseConvertion(m_leftDistacneOffset, m_rightDistacneOffset);
			}

			/// <summary>
			/// Centers the bend, with each side getting minus half of the leftover edge. For
			/// example, edge 200 and width 120 give -40 on both sides.
			/// </summary>
			public Distance CalculateForCenter(double lengthEdge, double width)
			{
				var indent = -(lengthEdge - width) / 2;
				return UseConvertion(indent, indent);
			}

			/// <summary>
			/// The left side keeps the given left offset, and the right side takes the rest, so the
			/// two sides together total -(edge - width). For example, LeftSide.Distance 10 gives an
			/// offset of -10; with edge 200 and width 120, right = 10 - 80 = -70, so the result is
			/// (-10, -70).
			/// </summary>
			public Distance CalculateForLeftOffset(double lengthEdge, double width)
			{
				var leftindent = -m_leftDistacneOffset - (lengthEdge - width);
				return UseConvertion(m_leftDistacneOffset, leftindent);
			}

			/// <summary>
			/// Mirror of the left case; for example, RightSide.Distance 10, edge 200 and width 120
			/// give (-70, -10).
			/// </summary>
			public Distance CalculateForRightOffset(double lengthEdge, double width)
			{
				var rightindent = -m_rightDistacneOffset - (lengthEdge - width);
				return UseConvertion(rightindent, m_rightDistacneOffset);
			}

			private Distance UseConvertion(double leftDistance, double rightDistance)
			{
				// The slot width is subtracted from both sides, then the sides are swapped for a
				// reversed direction. For example, (-10, -70) with slot width 2 gives (-12, -72),
				// and reversed (-72, -12).
				Distance temp = new Distance(leftDistance, rightDistance) - new Distance(m_slotWidth, m_slotWidth);
				return m_reverseDirection? temp.Reverse() : temp;
			}
		}
	}


}
