/*
 * Builds a sheet-metal "jumper": a bent strip that joins two straight, overlapping sheet edges
 * taken from two different bodies of the same thickness. The EdgeIDs setter stores the two edges
 * and places the feature in the document of their parent. BuildSolid creates a CrossSolidInfo from
 * the edges, length, radius and coefficient. That object classifies the layout (same plane pair,
 * co-directed or Z-shaped) and produces candidate BendsInfo entries. Each candidate goes through
 * CreateContour, CreatePlate and two CreateBend calls, and the result is accepted only if it
 * reaches the second edge. CreateBendsData and CreateBends then read the shared m_crossInfo, so
 * they must run after BuildSolid; write and read persist every parameter in a versioned stream.
 */
using VelleVel.Extensions;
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
using System.Collections.Generic;
using System.Linq;

namespace VelleVel
{
	/// <summary>
	/// Registers the feature type under a fixed identifier and the system name also returned by
	/// _SystemName. The class keeps the two edges, the bend collection, the dimensional parameters
	/// and the ids of linked document variables.
	/// </summary>
	[CustomEntity("3B7EFBE2-8041-4007-A0C0-C357EB07DFB1", "SmJumper", "VelleVel.Resources.Strings.resources/SmJumper")]
	public class SmJumper : SmSheetMetalFeature, IBends, ISmJumping
	{
		/// <summary>
		/// Список углов гиба. Закрыт, доступ осуществлять через свойством Bends
		/// </summary>
		private BendCollection m_bends;
		/// <summary>
		/// Ребра образующие выемку.
		/// Закрыто, доступ осуществлять через свойство EdgeIDs
		/// </summary>
		private FEVContainerGroup m_edges;
		/// <summary>
		/// Selects which switch case in CreateContour shapes the strip outline; OnlyEdge spans the
		/// first edge and the projection of the second.
		/// </summary>
		private SheetSolidJumpingType m_jumpingType = SheetSolidJumpingType.OnlyEdge;
		/// <summary>
		/// Multiplies the thickness in the developed bend length (radius + coefficient × thickness)
		/// × angle, both in CrossSolidInfo and in the bend parameters of CreateBend.
		/// </summary>
		private double m_coefficient = 0.4;
		/// <summary>
		/// Passed to CrossSolidInfo as the distance by which the side-normal rays are extended from
		/// the edges; exposed to a document variable through UpdateVariables.
		/// </summary>
		private double m_length = 10;
		/// <summary>
		/// Used only by ByWidth, which spans the full width on one side of the shift point, and by
		/// ByLength, which spans half the width on each side.
		/// </summary>
		private double m_width = 10;
		/// <summary>
		/// Fraction of the base segment's parameter range where the strip is centred; 0.5 is the
		/// midpoint, and the linked variable is limited to 0..1 in OnReactor and UpdateVariables.
		/// </summary>
		private double m_shift = 0.5;
		/// <summary>
		/// Read only in the ByWidth case, where it moves the start point backwards instead of
		/// moving the end point forwards.
		/// </summary>
		private bool m_isReversedDirection = false;
		/// <summary>
		/// Input radius for CrossSolidInfo; in the co-directed case CrossSolidInfo computes its own
		/// radius, and the bends use that computed value instead.
		/// </summary>
		private double m_radius = 1d;
		/// <summary>
		/// Recomputed in BuildSolid as "not in one plane pair"; when false, CreateBendsData returns
		/// empty data and no bends are recorded.
		/// </summary>
		private bool m_showLength = false;
		/// <summary>
		/// Recomputed in BuildSolid as true only for the Z-shaped layout; it is serialized but has
		/// no setter.
		/// </summary>
		private bool m_showRadius = false;
		/// <summary>
		/// Идентификатор операции объединения тел
		/// </summary>
		private McObjectId m_unitedBooleanFeatureId;

		/// <summary>
		/// Идентификатор переменной радиуса
		/// </summary>
		public McObjectId m_idVarRadius; // не закрытый, для возможности использовать в goto

		/// <summary>
		/// Идентификатор переменной длины
		/// </summary>
		public McObjectId m_idVarLength; // не закрытый, для возможности использовать в goto

		/// <summary>
		/// Идентификатор переменной ширины
		/// </summary>
		public McObjectId m_idVarWidth; // не закрытый, для возможности использовать в goto

		/// <summary>
		/// Идентификатор переменной смещения
		/// </summary>
		public McObjectId m_idVarShift; // не закрытый, для возможности использовать в goto

		/// <summary>
		/// Ик объект для отслеживаня пересечения выемки
		/// </summary>
		private CrossSolidInfo m_crossInfo;
		/// <summary>
		/// Необходимость объединить тела выемкой и плитой
		/// </summary>
		private bool m_needUnitedSolids;

		/// <summary>
		/// Returns the collection that CreateBends clears and refills after each rebuild, so
		/// callers see the bends of the last successful build.
		/// </summary>
		public System.Collections.Generic.IEnumerable<SheetMetalBend> Bends
		{
			get { return m_bends; }
		}

		/// <summary>
		/// Id рёбер образующих выемку
		/// </summary>
		public List<McObjectId> EdgeIDs
		{
			// Each call builds a new list from the container ids, so editing the returned list
			// does not change the feature.
			get { return m_edges.IDs.ToList(); }
			set
			{
				// Null is rejected with an exception; an empty list passes the edge check because
				// Any finds no non-edge.
				if (value == null)
					throw new System.ArgumentNullException(Util.GetNameOf(() => value));
				if (value.Any(x => !x.IsEdge))
					throw new System.ArgumentException("Набор содержит объекты не являющиеся ребрами тела");
				// Comparison is set-based, so the same edges in a different order cause no
				// geometry change and no rebuild.
				if (m_edges.SetIsEquals(value))
					return; // Множества изменений не имеет
				// 2. Добавление Outer и Inner фаз в текущий док 
				McObjectId parentEdgeId = value.FirstOrDefault().ParentId;
				this.AddToDocument(parentEdgeId);
				// 3. Изменение геометрии
				this.ChangeGeometry(() =>
				{
					// The edges are stored before PlaceObject because PlaceObject reads m_edges to
					// choose the parent id.
					m_edges.SetParts(value, this.ID);
					this.PlaceObject();
					NotifyPropertyChanged(() => value);
				});
			}
		}

		[DefaultValue]
		public double Coefficient
		{
			get { return m_coefficient; }
			// Every [DefaultValue] parameter setter goes through ChangeValue with the backing
			// field passed by reference.
			set { this.ChangeValue(ref m_coefficient, value); }
		}

		[DefaultValue]
		public bool IsReversedDirection
		{
			get { return m_isReversedDirection; }
			set { this.ChangeValue(ref m_isReversedDirection, value); }
		}

		public bool ShowLength
		{
			get { return m_showLength; }
		}

		public bool ShowRadius
		{
			get { return m_showRadius; }
		}

		public bool UnitedSolids
		{
			// Reports whether a union feature id is stored, not whether one was requested. A true
			// value given to the setter shows up here only after BuildSolid has created the
			// BooleanFeature.
			get { return !m_unitedBooleanFeatureId.IsNull; }
			set
			{
				// A union feature with dependents is kept: the request is ignored so BuildSolid
				// will not erase it.
				if (IsDependentUnitedSolids)
					return;
				// Only the request flag changes here; BuildSolid compares it with the stored id to
				// create or erase the union feature.
				this.ChangeValue(ref m_needUnitedSolids, value);
			}
		}

		/// <summary>
		/// Проверка, зависимы ли появившейся бул. операцией
		/// </summary>
		public bool IsDependentUnitedSolids
		{
			get
			{
				// With no union feature id stored there is nothing to depend on, so the answer is
				// false.
				if (!UnitedSolids)
					return false;
				var bf = McObjectManager.GetObject(m_unitedBooleanFeatureId);
				if (bf == null)
					return false;
				// True only when the stored object is a BooleanFeature that has at least one
				// dependent.
				return bf.IsKindOf(BooleanFeature.TypeID) && bf.Cast<BooleanFeature>().GetDependent().Count > 0;
			}
		}

		/// <summary>
		/// Длина выемки
		/// </summary>
		[DefaultValue]
		public double Length
		{
			get { return m_length; }
			set { this.ChangeValue(ref m_length, value); }
		}

		/// <summary>
		/// Радиус сгиба выемки
		/// </summary>
		[DefaultValue]
		public double Radius
		{
			get { return m_radius; }
			set { this.ChangeValue(ref m_radius, value); }
		}

		/// <summary>
		/// Ширина выемки
		/// </summary>
		[DefaultValue]
		public double Width
		{
			get { return m_width; }
			set { this.ChangeValue(ref m_width, value); }
		}

		/// <summary>
		/// Коэффициент смещения отгиба относительно середины
		/// </summary>
		[DefaultValue]
		public double Shift
		{
			get { return m_shift; }
			set { this.ChangeValue(ref m_shift, value); }
		}

		/// <summary>
		/// Тип генерации выемки
		/// </summary>
		[DefaultValue]
		public SheetSolidJumpingType JumpingType
		{
			get { return m_jumpingType; }
			set { this.ChangeValue(ref m_jumpingType, value); }
		}

		public override string GetClassName()
		{
			// The class name and the default Name set in the constructor come from the same
			// resource string.
			return Strings.smJumper;
		}

		/// <summary>
		/// Добавление ребра в документ, родителем данного объекта документ которого является родитель переданного
		/// </summary>
		/// <param name="parentId">Id объекта добавление в документ которого обязательно</param>
		private void AddToDocument(Pelvira.McObjectId parentId)
		{
			// 2-Фазы. Выемки можно добавлять только в объект Outer или Inner
			if (parentId.IsNull)
				return; // Если пусто, что не важно!
			// Only an object already in a document may need moving; otherwise it is simply
			// attached to parentId below.
			if (!this.DbEntity.DocumentID.IsNull)
			{
				// An object outside edit mode, or already under the requested parent, is left
				// where it is.
				if (!this.DbEntity.IsInEdit || this.DbEntity.ParentId.Equals(parentId))
					return; // не влезал в редактирование или его текущий парент соотвествует требуемому 
				// Строим выемку заново в новом доке
				McObjectManager.RemoveFromDocument(this.DbEntity); // Удаление на реального родителя
			}
			// The parent must be set before Add2Document so the object is added under that parent.
			this.DbEntity.ParentId = parentId;
			McObjectManager.Add2Document(this.DbEntity); // Добавление на реального родителя
		}

		/// <summary>
		/// Delegates with empty flags to the main constructor.
		/// </summary>
		public SmJumper() : this((CreateObjectFlags)0)
		{
		}

		public SmJumper(CreateObjectFlags flags) : base(1) // Конструктор не должен иметь побочных эффектов 
		{
			Name = Strings.smJumper;
			m_edges = new FEVContainerGroup();
			m_bends = new BendCollection();
			// The edge group is registered as a geometry container. read later swaps it with
			// ReplaceGeometryContainerInCollection so the registered instance stays the one held
			// in m_edges.
			AddToGeometryContainerCollection(m_edges);
		}

		/// <summary>
		/// Разместить объект на плоскости
		/// </summary>
		/// <returns></returns>
		public override hresult PlaceObject()
		{
			// Если объект уже в док. считаем, что все в порядке
			if (!this.DbEntity.DocumentID.IsNull)
				return hresult.s_False; // Но произошло strange  не известно что возратить
			// Without edges there is no parent to attach to, so placement is skipped with s_False.
			if (m_edges.IsEmpty)
				return hresult.s_False;
			// The parent of the first stored edge becomes the feature's parent before it is added
			// to the document.
			this.DbEntity.ParentId = m_edges.IDs.First().ParentId;
			// Добавить в документ с учетом Outer end Inner фаз
			if (!McObjectManager.Add2Document(this.DbEntity))
				return hresult.e_Fail;
			return hresult.s_Ok;
		}

		public override bool _SupportIdStreamOptimization
		{
			get { return true; }
		}

		public override hresult write(McStream stream)
		{
			// Writes version 1.3. The field order below must match read, which uses the minor
			// number to decide which trailing fields exist.
			if (!stream.PutVersion(1, 3))
				return hresult.e_Fail;
			if (base.write(stream).IsFailure())
				return hresult.e_Fail;
			if (m_bends.write(stream).IsFailure())
				return hresult.e_Fail;
			if (m_edges.write(stream).IsFailure())
				return hresult.e_Fail;
			// Order after the base data: bends, edges, type, four doubles, radius, three flags,
			// four variable ids, then the union feature id.
			if (!stream.PutEnumerable(m_jumpingType))
				return hresult.e_Fail;
			if (!stream.PutDouble(m_coefficient))
				return hresult.e_Fail;
			if (!stream.PutDouble(m_length))
				return hresult.e_Fail;
			if (!stream.PutDouble(m_width))
				return hresult.e_Fail;
			if (!stream.PutDouble(m_shift))
				return hresult.e_Fail;
			if (!stream.PutDouble(m_radius))
				return hresult.e_Fail;
			if (!stream.PutBool(m_isReversedDirection))
				return hresult.e_Fail;
			if (!stream.PutBool(m_showLength))
				return hresult.e_Fail;
			if (!stream.PutBool(m_showRadius))
				return hresult.e_Fail;
			// The four variable ids are written without checking the return value, unlike every
			// other field.
			stream.PutId(m_idVarRadius);
			stream.PutId(m_idVarLength);
			stream.PutId(m_idVarWidth);
			stream.PutId(m_idVarShift);
			if (!stream.PutId(m_unitedBooleanFeatureId))
				return hresult.e_Fail;
			if (!stream.WriteVersionBlockEnd())
				return hresult.e_Fail;
			return hresult.s_Ok;
		}

		public override hresult read(McStream stream)
		{
			short version;
			short version2;
			if (!stream.GetVersion(out version, out version2))
				return hresult.e_NoVersionSupport;
			// Only major version 1 is accepted; the minor number (version2) selects the radius
			// format and the optional ids.
			if (version != 1)
				return hresult.e_NoVersionSupport;
			// уже прочитали заголовок тела, проверили версию
			if (base.read(stream).IsFailure())
				return hresult.e_Fail;
			// Bends and edges are read into locals so the current values can still be compared
			// before they are overwritten.
			BendCollection bends = new BendCollection();
			if (bends.read(stream).IsFailure())
				return hresult.e_Fail;
			FEVContainerGroup edges = new FEVContainerGroup();
			if (edges.read(stream).IsFailure())
				return hresult.e_Fail;
			SheetSolidJumpingType jumpingType = default(SheetSolidJumpingType);
			if (!stream.GetEnumerable(ref jumpingType))
				return hresult.e_Fail;
			double coefficient;
			if (!stream.GetDouble(out coefficient))
				return hresult.e_Fail;
			double length;
			if (!stream.GetDouble(out length))
				return hresult.e_Fail;
			double width;
			if (!stream.GetDouble(out width))
				return hresult.e_Fail;
			double shift;
			if (!stream.GetDouble(out shift))
				return hresult.e_Fail;
			double radius = 0;
			// Minor version 0 stored the radius as a RadiusParameter block, and only its Length is
			// kept; later versions store a plain double.
			if (version2 == 0)
			{
				RadiusParameter rad = new RadiusParameter(this);
				if (rad.read(stream).IsFailure())
					return hresult.e_Fail;
				radius = rad.Length;
			}
			else
			if (!stream.GetDouble(out radius))
				return hresult.e_Fail;
			bool isReversedDirection;
			if (!stream.GetBool(out isReversedDirection))
				return hresult.e_Fail;
			bool showLength;
			if (!stream.GetBool(out showLength))
				return hresult.e_Fail;
			bool showRadius;
			if (!stream.GetBool(out showRadius))
				return hresult.e_Fail;
			// Чтение переменных для объекта
			m_idVarRadius = Pelvira.McObjectId.Null;
			m_idVarLength = Pelvira.McObjectId.Null;
			m_idVarWidth = Pelvira.McObjectId.Null;
			m_idVarShift = Pelvira.McObjectId.Null;
			if (version2 >= 2)
			{
				if(!stream.GetId(ref m_idVarRadius))
					return hresult.e_Fail;
				if (!stream.GetId(ref m_idVarLength))
					return hresult.e_Fail;
				if (!stream.GetId(ref m_idVarWidth))
					return hresult.e_Fail;
				if (!stream.GetId(ref m_idVarShift))
					return hresult.e_Fail;
			}
			var unitedBooleanFeatureId = Pelvira.McObjectId.Null;
			if (version2 >= 3)
			{
				if (!stream.GetId(ref unitedBooleanFeatureId))
					return hresult.e_Fail;
				// The request flag follows the stored id only for minor 3 and later; older streams
				// leave m_needUnitedSolids unchanged.
				this.m_needUnitedSolids = !unitedBooleanFeatureId.IsNull;
			}
			// Only if read object from BD
			if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.Read)
			{ // Не пересоздаем тело, если на чтение и параметры не изменились
				// Edges are compared as sets and bends with Equals; any single difference marks
				// the geometry as changed.
				if (!m_bends.Equals(bends) || !m_edges.SetIsEquals(edges.IDs)
				  || m_jumpingType != jumpingType || m_coefficient != coefficient
				  || m_length != length || m_width != width || m_shift != shift
				  || m_isReversedDirection != isReversedDirection
				  || m_showLength != showLength || m_showRadius != showRadius 
				  || !m_unitedBooleanFeatureId.Equals(unitedBooleanFeatureId)
				  || m_radius != radius)
					this.GeomChanged = true;
			}
			m_jumpingType = jumpingType;
			m_coefficient = coefficient;
			m_length = length;
			m_width = width;
			m_shift = shift;
			m_radius = radius;
			m_isReversedDirection = isReversedDirection;
			m_showLength = showLength;
			m_showRadius = showRadius;
			m_unitedBooleanFeatureId = unitedBooleanFeatureId;
			// The registered container is replaced before the field is reassigned, so the
			// collection and m_edges point to the same group.
			ReplaceGeometryContainerInCollection(m_edges, edges);
			m_edges = edges;
			m_bends = bends;
			// тело обновилось
			return EndRead();
		}

		/// <summary>
		/// Builds the jumper against currentSolid and returns Ok only when a candidate strip
		/// reaches the second edge. NeedToUniteCreateSolid is always false. Union-feature
		/// bookkeeping may then override the result.
		/// </summary>
		protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
		{
			this.QueryFevGeometryDependsOn();
			BendsData = null;
			NeedToUniteCreateSolid = false;
			var result = MbResultType.Undefined;
			// Recreated on every build from the current parameters; CreateContour, CreatePlate,
			// CreateBend, CreateBendsData and CreateBends all read it afterwards.
			m_crossInfo = new CrossSolidInfo(m_edges, m_length, m_radius, m_coefficient);
			// Invalid edge geometry returns Undefined with no created solid.
			if (!m_crossInfo.m_isReady)
				return result;
			// The display flags are refreshed from the classification before any candidate is
			// tried.
			m_showRadius = m_crossInfo.m_isZ;
			m_showLength = !m_crossInfo.m_inOnePlace;
			bool onBaseEdge = false;
			// The in-one-place and co-directed layouts give one candidate and the Z layout gives
			// four; the first candidate that reaches the second edge wins.
			foreach (var bendInfo in m_crossInfo.m_bendsInfo)
			{
				MbContour_RPArray contourArray;
				// The outline length is the candidate's developed strip length, so the bends that
				// follow fold it to the target.
				if (!CreateContour(out contourArray, bendInfo.m_length))
					continue;
				MbSolid plate = null;
				result = CreatePlate(out plate, contourArray);
				if (result != MbResultType.Ok)
					continue;
				createdSolid = plate;
				// The second bend, at m_distance2 on the pair edge's face and with name index 2,
				// is applied first. A zero angle leaves the plate unchanged, as in the flat
				// in-one-place candidate.
				result = CreateBend(plate, out createdSolid, bendInfo.m_angle2, m_crossInfo.GetLineSegment2(bendInfo.m_distance2), 2);
				if (result != MbResultType.Ok)
					continue;
				plate = createdSolid;
				// The first bend, at m_distance on the first edge's sheet face and with name index
				// 1, is applied to the result of the second.
				result = CreateBend(plate, out createdSolid, bendInfo.m_angle, m_crossInfo.GetLineSegment(bendInfo.m_distance), 1);
				if (result != MbResultType.Ok)
					continue;
				MbSolid bendSolid = new MbSolid(currentSolid.MPtr);
				// Инициализируем MbBooleanOperationParams для операции побитового 'Вычитания'
				MbBooleanOperationParams pars = new MbBooleanOperationParams(OperationType.DifferenceOperation, true, new MbSNameMaker(null, null, null));
				// Выполняем логическое вычитание созданного деформированного листового тела из результирующего MbSolid
				MbSolid resultSolid = null;
				// Runs a difference between a copy of the current body and the bent strip, both in
				// copy mode, so neither input is consumed.
				result = ActionSolid.BooleanResult(bendSolid, MbeCopyMode.Copy, createdSolid, MbeCopyMode.Copy, pars, ref resultSolid);
				if (result != MbResultType.Ok)
					continue;
				createdSolid = resultSolid;
				List<MbCurveEdge> edges = new List<MbCurveEdge>();
				createdSolid.GetEdges(edges);
				// Success is judged geometrically: some straight edge of the result must overlap
				// the second edge's base segment within Tol3d.
				foreach (var seg in edges.Select(o => o.GetEntityGeometry().LineSeg).Where(o => o != null).ToList())
				{
					LineEnt3d overlap;
					if (seg.Overlap(m_crossInfo.m_data2.BaseSeg, out overlap, Service.Tol3d))
					{
						onBaseEdge = true;
						break;
					}
				}
				if (!onBaseEdge)
					continue;
				// The winning angles are stored on m_crossInfo because CreateBends assigns them to
				// the recorded bends.
				m_crossInfo.m_tryAngel1 = bendInfo.m_angle;
				m_crossInfo.m_tryAngel2 = bendInfo.m_angle2;
				break;
			}
			// Returns Undefined when no candidate reached the second edge, even if the last
			// boolean step succeeded.
			if (!onBaseEdge)
				return MbResultType.Undefined;
			if (result == MbResultType.Ok)
			{
				// Bend data is gathered only from a successful final result; otherwise BendsData
				// stays null and CreateBends does nothing.
				BendsData = CreateBendsData(currentSolid, createdSolid, m_crossInfo.m_data2.BaseSeg);
			}
			bool isUpdateHistory = false;
			// The union feature already exists here. A deleted object clears the id and the flag;
			// a cleared request erases the feature and updates its other body.
			if (UnitedSolids)
			{
				var feature = m_unitedBooleanFeatureId.GetObjectOfType<McDbEntity>();
				if (feature == null)
				{
					m_unitedBooleanFeatureId = Pelvira.McObjectId.Null;
					m_needUnitedSolids = false;
				}
				else
				if (!m_needUnitedSolids)
				{
					feature.Erase();
					BooleanFeature boolFeature = feature.Cast<BooleanFeature>();
					if (boolFeature != null)
					{
						// The first other item is the body that was added with AddOtherItem when
						// the union was created below.
						McObjectId targetId = boolFeature.OtherItems.First();
						var newrFeature = targetId.GetObjectOfType<McDbEntity>(); ;
						newrFeature.Update();
					}
					m_unitedBooleanFeatureId = Pelvira.McObjectId.Null;
					m_needUnitedSolids = false;
					isUpdateHistory = true;
				}
			}
			else
			if (m_needUnitedSolids)
			{
				// When a union is requested, the result depends only on whether the BooleanFeature
				// could be added, replacing the strip result.
				result = MbResultType.Undefined;
				var ids = m_edges.IDs.Select(o => o.GetParentId()).ToList();
				// A union needs exactly one parent body for each of the two edges.
				if (ids.Count != 2)
					return MbResultType.Undefined;
				BooleanFeature feature = new BooleanFeature();
				if (feature.SetFirstItem(ids[0], false) && feature.AddOtherItem(ids[1], false)
				  && McDocumentsManager.GetActiveDoc().AddObject(feature.DbEntity) )
				{
					// Storing the new feature id makes UnitedSolids report true from now on.
					m_unitedBooleanFeatureId = feature.ID;
					result = MbResultType.Ok;
					isUpdateHistory = true;
				}
			}
			// The history view is refreshed only when a union feature was created or erased.
			if (isUpdateHistory)
				History3dView.Update();
			return result;
		}

		/// <summary>
		/// Walks the topology of the created strip from the edge lying on the second base segment,
		/// stepping across faces to the opposite edges. It collects the two edges that bound the
		/// bend zones. Any failed step returns empty data.
		/// </summary>
		private SmEdgeBendsData CreateBendsData(MbSolid currentSolid, MbSolid createdSolid, LineSeg3d baseSeg)
		{
			SmEdgeBendsData bendsData = new SmEdgeBendsData();
			if (baseSeg == null || currentSolid == null || createdSolid == null)
				return bendsData;
			// The in-one-place layout has ShowLength false, so no bend edges are gathered for it.
			if (!ShowLength)
				return bendsData;
			List<MbCurveEdge> edges = new List<MbCurveEdge>();
			List<MbCurveEdge> createdEdges = new List<MbCurveEdge>();
			createdSolid.GetEdges(createdEdges);
			MbCurveEdge buffEdge = null;
			//находим выемку грани
			foreach (var edge in createdEdges)
			{
				var seg = edge.GetEntityGeometry().LineSeg;
				LineEnt3d overlap;
				if (seg == null)
					continue;
				// The first edge of the created solid that overlaps the base segment is the
				// starting edge of the walk.
				if (seg.Overlap(baseSeg, out overlap, Service.Tol3d))
				{
					buffEdge = edge;
					break;
				}
			}
			if (buffEdge == null)
				return bendsData;
			// The starting edge must border exactly one sheet face, or the walk cannot decide
			// which way to go.
			var faces = buffEdge.GetSheetFaces().ToList();
			if (faces.Count != 1)
				return bendsData;
			// определеим противоположный ребра
			List<MbCurveEdge> oppositeEdges = faces[0].GetAllEdges()
			  .Where(o => !o.ContaintVertex(buffEdge.begVertex) && !o.ContaintVertex(buffEdge.endVertex)).ToList();
			if (oppositeEdges.Count != 1)
				return bendsData;
			buffEdge = oppositeEdges[0];//устанавливаем не горизонтальный
			edges.Add(buffEdge);
			List<MbFace> computedFaces = new List<MbFace>() { faces[0] };
			// Faces already visited are excluded by native pointer equality, so the walk only
			// moves forward.
			faces = buffEdge.GetFaces().Where(o => computedFaces.Find(oo => oo.EqualsPtr(o)) == null).ToList();
			if (faces.Count != 1)
				return bendsData;
			computedFaces.Add(faces[0]);
			oppositeEdges = faces[0].GetAllEdges()
			  .Where(o => !o.ContaintVertex(buffEdge.begVertex) && !o.ContaintVertex(buffEdge.endVertex)).ToList();
			if (oppositeEdges.Count != 1)
				return bendsData;
			// The same step repeats from the second opposite edge, so the walk crosses three faces
			// in total.
			faces = oppositeEdges[0].GetFaces().Where(o => computedFaces.Find(oo => oo.EqualsPtr(o)) == null).ToList();
			if (faces.Count != 1)
				return bendsData;
			computedFaces.Add(faces[0]);
			oppositeEdges = faces[0].GetAllEdges().
			  Where(o => !o.ContaintVertex(oppositeEdges[0].begVertex) && !o.ContaintVertex(oppositeEdges[0].endVertex)).ToList();
			// The last edge is added only when it is unique; with a single edge, CreateBends,
			// which needs exactly two, records nothing.
			if (oppositeEdges.Count == 1)
				edges.Add(oppositeEdges[0]);
			// Both base edges map to the same edge list.
			bendsData.m_edges = new Dictionary<MbCurveEdge, List<MbCurveEdge>>()
			{
				{ m_crossInfo.m_data1.BaseEdge, edges},
				{ m_crossInfo.m_data2.BaseEdge, edges}
			};
			bendsData.m_offsetBendEdges = edges;
			return bendsData;
		}

		public static System.Guid TypeID
		{
			// Resolves the registered type id from the class type.
			get { return McCustom3dFeature.GetTypeID(typeof(SmJumper)); }
		}

		public override string _SystemName
		{
			get { return "SmJumper"; }
		}

		internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
		{
			// Returns null, so this feature supplies no reference-key algorithm here.
			return null;
		}
		/// <summary>
		/// Создание коллекции сгибов детали
		/// </summary>
		/// <param name="oldSolid"></param>
		/// <param name="newSolid"></param>
		protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
		{
			// Without bend data the previous bends stay in place; with data present the collection
			// is cleared first.
			if (_BendsData == null)
				return;
			SmEdgeBendsData bendsData = _BendsData as SmEdgeBendsData;
			m_bends.Clear();
			if (bendsData.m_offsetBendEdges == null)
				return;
			// Bends are recorded only when CreateBendsData collected exactly two edges.
			if (bendsData.m_offsetBendEdges.Count != 2)
				return;
			for (int i = 0; i < bendsData.m_offsetBendEdges.Count; i++)
			{
				// An edge with no adjacent bend face is skipped, so fewer than two bends may be
				// recorded.
				List<MbFace> faces = bendsData.m_offsetBendEdges[i].FindAdjacentBendFaces().ToList();
				if (faces.Count == 0)
					continue; // не нашли
				MbFace innerFace, outerFace; //внутренняя грань
				// The inner and outer faces of the bend are taken from the first adjacent bend
				// face.
				faces[0].GetBendFaces(out innerFace, out outerFace);
				SheetMetalBend bend = new SheetMetalBend(this.ID)
				{
					Coefficient = m_coefficient,
					Radius = m_crossInfo.m_radius,
					Angle = i == 0 ? m_crossInfo.m_tryAngel2 : m_crossInfo.m_tryAngel1,
					ConeAngle = 0,
					InnerFaces = new MbFace_RPArray() { innerFace },
					OuterFace = new MbFace_RPArray() { outerFace }
				};
				m_bends.Add(bend);
			}
		}

		public override System.Collections.Generic.List<Pelvira.McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
		{
			var listIdObjects = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);
			// The variable ids join the dependency list only when the base class check allows it.
			if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
			{
				// Добавление переменных в список зависимости только для простого перемещения
				if (!this.m_idVarRadius.IsNull)
					listIdObjects.Add(this.m_idVarRadius);
				if (!this.m_idVarLength.IsNull)
					listIdObjects.Add(this.m_idVarLength);
				if (!this.m_idVarWidth.IsNull)
					listIdObjects.Add(this.m_idVarWidth);
				if (!this.m_idVarShift.IsNull)
					listIdObjects.Add(this.m_idVarShift);
			}
			return listIdObjects;
		}

		/// <summary>
		/// Creates the flat strip from the contour on the first edge's sheet placement, with
		/// thickness taken from the edges. The returned result is that of the second, plate step.
		/// </summary>
		public MbResultType CreatePlate(out MbSolid createdSolid, MbContour_RPArray contourArray)
		{
			createdSolid = null;
			// These creation values fix k at 0.4 and radius at 3 rather than using the feature's
			// own coefficient and radius.
			MbSheetMetalValues addSolidValues = new MbSheetMetalValues() { k = 0.4, radius = 3, thickness = m_crossInfo.m_thickness,
				side1 = new MbSweptSide(0), side2 = new MbSweptSide(m_crossInfo.m_thickness)  };
			List<MbSMBendNames> names = new List<MbSMBendNames>();
			// Побочные результаты
			MbSNameMaker_RPArray sideResults = new MbSNameMaker_RPArray();
			sideResults.Add(new MbSNameMaker(1u, default(MbSNameMaker.ESides), (uint)0));
			// Builds the first sheet solid from the contour; a failure here is returned at once.
			var result = ActionSheet.CreateSheetSolid(m_crossInfo.m_data1.SheetPlacement, contourArray, true, addSolidValues, sideResults, new MbSMBendNames_RPArray(names), ref createdSolid);
			if (result != MbResultType.Ok)
				return result;
			MbSheetMetalValues val = new MbSheetMetalValues();
			val.side2 = new MbSweptSide(m_crossInfo.m_thickness);
			val.side1 = new MbSweptSide(0);
			// Runs a plate operation with the same contour and placement on a copy of that solid,
			// writing the result back into createdSolid.
			result = ActionSheet.SheetSolidPlate(createdSolid, MbeCopyMode.Copy, m_crossInfo.m_data1.SheetPlacement, contourArray, val, new MbSNameMaker_RPArray(), ref createdSolid);
			// The direction passed to the reference-key algorithm is the first edge's side normal
			// reversed.
			var direction = new Pelvira.Geometry.Vector3d(-m_crossInfo.m_data1.SideVectorMb.x, -m_crossInfo.m_data1.SideVectorMb.y, -m_crossInfo.m_data1.SideVectorMb.z);
			// Reference keys are generated only for a successful plate on a feature that is not
			// suppressed.
			if (result == MbResultType.Ok && !IsSuppressed)
			{
				using (RefKeyAlgorithm.PlateGeneratedFromEdgeRKAlgorithm alg = new RefKeyAlgorithm.PlateGeneratedFromEdgeRKAlgorithm(createdSolid, m_crossInfo.m_data1.BaseEdge, direction, 0))
					alg.Run();
			}
			return result;
		}

		/// <summary>
		/// Bends the strip along lineSegment by angle and then tags the new topology with the bend
		/// index. A near-zero angle returns the input solid as Ok, which is how the flat candidates
		/// skip a bend.
		/// </summary>
		private MbResultType CreateBend(MbSolid currentSolid, out MbSolid createdSolid, double angle, MbLineSegment3D lineSegment, uint index)
		{
			if (Pelvira.Util.FEQ(angle, 0, Pelvira.Mc3D.Service.dTol3d))
			{
				createdSolid = currentSolid;
				return MbResultType.Ok;
			}
			createdSolid = null;
			List<MbFace> faceList = new List<MbFace>();
			currentSolid.GetFaces(faceList);
			// Exactly one sheet face must contain the bend line, or the bend is refused with
			// Undefined.
			faceList = faceList.Where(o => { return o.IsLineOnFace(lineSegment); })
				.Where(o => { return o.IsSheetFace(); }).ToList();
			if (faceList.Count != 1)
				return MbResultType.Undefined;
			// The bend uses the feature coefficient and the radius held by CrossSolidInfo.
			var bendPars = new MbBendOverSegValues(m_coefficient, m_crossInfo.m_radius, angle, 0, 0, false, MbeReleaseType.krtAll);
			createdSolid = null;
			// Трюк для того, чтобы поймать линию созданую после изгиба
			var result = ActionSheet.BendSheetSolidOverSegment(currentSolid, MbeCopyMode.Copy,
			                                                   new MbFace_RPArray(faceList), lineSegment, false, bendPars,
			                                                   new MbSNameMaker(index, null, null), ref createdSolid);
			// A failed bend, or a suppressed feature, returns before any reference-key work.
			if (result != MbResultType.Ok || IsSuppressed )
				return result;
			// The comparison fills NotOverlappingTopologyItems with the items of the bent solid
			// that are absent from the input, and that list is used below.
			OverlappingGeometry.CompareGeometry(createdSolid, currentSolid);
			// Выполняем PlateGeneratedFromPlate
			List<MbCurveEdge> edges = new List<MbCurveEdge>();
			createdSolid.GetEdges(edges);
			Pelvira.Geometry.LineSeg3d curSeg = new Pelvira.Geometry.LineSeg3d(new Pelvira.Geometry.Point3d(lineSegment.point1.x, lineSegment.point1.y, lineSegment.point1.z), 
			                                                          new Pelvira.Geometry.Point3d(lineSegment.point2.x, lineSegment.point2.y, lineSegment.point2.z));
			BelneNor.MbCurveEdge buffEdge = null;
			// The search looks for the first edge with no reference key yet that overlaps the bend
			// line, which is the edge produced by this bend.
			foreach (MbCurveEdge iter in edges)
			{
				if (SmUtils.GetRefKeyFEV(iter).IsNull)
				{
					var seg = iter.GetEntityGeometry().LineSeg;
					LineEnt3d overlap;
					if (seg == null)
						continue;
					if (seg.Overlap(curSeg, out overlap, Service.Tol3d))
					{
						buffEdge = iter;
						break;
					}
				}
			}
			// If that edge is not found, the bend result is still returned, just without new
			// reference keys.
			if (buffEdge == null)
				return result;
			MbSolid arc = createdSolid;
			using (RefKeyAlgorithm.OverSegRKAlgorithm alg = new RefKeyAlgorithm.OverSegRKAlgorithm(arc, new List<BelneNor.MbCurveEdge>() { buffEdge }, OverlappingGeometry.NotOverlappingTopologyItems))
			{
				alg.Run();
				foreach (var tempTI in OverlappingGeometry.NotOverlappingTopologyItems)
				{
					RefKeyFEV refKey = SmUtils.GetRefKeyFEV(tempTI);
					if (!refKey.IsNull)
					{
						// A copy of each new key gets the bend index appended, so items from bend
						// 1 and bend 2 receive different keys.
						RefKeyFEV nativeCopy = new RefKeyFEV(refKey);
						nativeCopy.AppendData((uint)index);
						nativeCopy.SetToNativeFEV(SmUtils.ToNativePtr(tempTI.MPtr));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a closed four-sided outline in the 2D coordinates of the first edge's sheet
		/// placement. One side lies along the base line, and the opposite side is shifted by length
		/// along the side normal projected into that plane.
		/// </summary>
		private bool CreateContour(out MbContour_RPArray contourArray, double length)
		{
			contourArray = new MbContour_RPArray();
			// Requires a ready CrossSolidInfo and two edges that still resolve, so it must follow
			// the construction in BuildSolid.
			if (m_crossInfo == null || !m_crossInfo.m_isReady)
				return false;
			if (m_edges.ConvertToC3d<MbCurveEdge>().Where(n => n != null).ToList().Count != 2)
				return false;
			var line = m_crossInfo.m_data1.BaseSeg.Line;
			MbCartPoint begPoint = null;
			MbCartPoint endPoint = null;
			MbCartPoint secondBegPoint = null;
			MbCartPoint secondEndPoint = null;
			switch (m_jumpingType)
			{
				case SheetSolidJumpingType.OnlyEdge:
					begPoint = new MbCartPoint(m_crossInfo.m_data1.BegPoint);
					endPoint = new MbCartPoint(m_crossInfo.m_data1.EndPoint);
					double param1 = line.ParamOf(new Pelvira.Geometry.Point3d(m_crossInfo.m_data1.BaseEdge.begVertex.cartPoint.x, m_crossInfo.m_data1.BaseEdge.begVertex.cartPoint.y, m_crossInfo.m_data1.BaseEdge.begVertex.cartPoint.z),
					                             Service.Tol3d);
					double param2 = line.ParamOf(new Pelvira.Geometry.Point3d(m_crossInfo.m_data1.BaseEdge.endVertex.cartPoint.x, m_crossInfo.m_data1.BaseEdge.endVertex.cartPoint.y, m_crossInfo.m_data1.BaseEdge.endVertex.cartPoint.z), 
					                             Service.Tol3d);
					double param3 = line.ParamOf(new Pelvira.Geometry.Point3d(m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint.x, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint.y, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint.z), 
					                             Service.Tol3d);
					double param4 = line.ParamOf(new Pelvira.Geometry.Point3d(m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint.x, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint.y, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint.z), 
					                             Service.Tol3d);
					// The second edge's projected ends are ordered to run the same way as the
					// first edge. For example, first-edge parameters 0→5 with second-edge
					// parameters 4→1 take end then begin, so both sides run in the same direction.
					if (param1 < param2)
					{
						if (param3 < param4)
						{
							secondBegPoint = m_crossInfo.m_data1.ProjPoint(GetProjPoint(line, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint));
							secondEndPoint = m_crossInfo.m_data1.ProjPoint(GetProjPoint(line, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint));
						}
						else
						{
							secondBegPoint = m_crossInfo.m_data1.ProjPoint(GetProjPoint(line, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint));
							secondEndPoint = m_crossInfo.m_data1.ProjPoint(GetProjPoint(line, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint));
						}
					}
					else
					{
						if (param3 > param4)
						{
							secondBegPoint = m_crossInfo.m_data1.ProjPoint(GetProjPoint(line, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint));
							secondEndPoint = m_crossInfo.m_data1.ProjPoint(GetProjPoint(line, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint));
						}
						else
						{
							secondBegPoint = m_crossInfo.m_data1.ProjPoint(GetProjPoint(line, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint));
							secondEndPoint = m_crossInfo.m_data1.ProjPoint(GetProjPoint(line, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint));
						}
					}
					break;
				case SheetSolidJumpingType.OnlySecondEdge:
					// Both sides of the outline are the second edge projected onto the first
					// edge's line, taken end first.
					begPoint = m_crossInfo.m_data1.ProjPoint(GetProjPoint(line, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint));
					endPoint = m_crossInfo.m_data1.ProjPoint(GetProjPoint(line, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint));
					secondBegPoint = new MbCartPoint(begPoint);
					secondEndPoint = new MbCartPoint(endPoint);
					break;
				case SheetSolidJumpingType.OnePoint:
					// Both sides of the outline are the full first edge.
					begPoint = new MbCartPoint(m_crossInfo.m_data1.BegPoint);
					endPoint = new MbCartPoint(m_crossInfo.m_data1.EndPoint);
					secondBegPoint = new MbCartPoint(begPoint);
					secondEndPoint = new MbCartPoint(endPoint);
					break;
				case SheetSolidJumpingType.ByWidth: // ширина имеет смысл
					double begParam = line.ParamOf(m_crossInfo.m_data1.BaseSeg.StartPoint, Service.Tol3d);
					var paramdiff = line.ParamOf(m_crossInfo.m_data1.BaseSeg.EndPoint, Service.Tol3d) - begParam;
					// With shift 0.5 the base point sits at the parameter midway between the base
					// segment's start and end.
					double midle = begParam + paramdiff * m_shift;
					Pelvira.Geometry.Point3d mpoint = line.EvalPoint(midle);
					BelneNor.MbCartPoint3D mPoint1 = new MbCartPoint3D(mpoint.X, mpoint.Y, mpoint.Z);
					BelneNor.MbCartPoint3D mPoint2 = new MbCartPoint3D(mpoint.X, mpoint.Y, mpoint.Z);
					double width = m_width ;
					BelneNor.MbVector3D moveVector = new MbVector3D(line.Direction.X * width, line.Direction.Y * width, line.Direction.Z * width );
					// The width is applied to one side only: forwards along the line direction, or
					// backwards when reversed.
					if (m_isReversedDirection)
						mPoint1 = mPoint1.Move(-moveVector);
					else
						mPoint2 = mPoint2.Move(moveVector);
					begPoint = m_crossInfo.m_data1.ProjPoint(mPoint1);
					endPoint = m_crossInfo.m_data1.ProjPoint(mPoint2);
					secondBegPoint = new MbCartPoint(begPoint);
					secondEndPoint = new MbCartPoint(endPoint);
					break;
				case SheetSolidJumpingType.ByLength:
					double begParam1 = line.ParamOf(m_crossInfo.m_data1.BaseSeg.StartPoint, Service.Tol3d);
					var paramdiff1 = line.ParamOf(m_crossInfo.m_data1.BaseSeg.EndPoint, Service.Tol3d) - begParam1;
					double midle1 = begParam1 + paramdiff1 * m_shift;
					Pelvira.Geometry.Point3d mpoint1 = line.EvalPoint(midle1);
					BelneNor.MbCartPoint3D mPoint11 = new MbCartPoint3D(mpoint1.X, mpoint1.Y, mpoint1.Z);
					BelneNor.MbCartPoint3D mPoint12 = new MbCartPoint3D(mpoint1.X, mpoint1.Y, mpoint1.Z);
					// Half the width goes each way, so a width of 10 moves each end 5 times the
					// direction vector from the shift point.
					double width1 = m_width/2 ;
					BelneNor.MbVector3D moveVector1 = new MbVector3D(line.Direction.X * width1, line.Direction.Y * width1, line.Direction.Z * width1);
					mPoint11 = mPoint11.Move(-moveVector1);
					mPoint12 = mPoint12.Move(moveVector1);
					begPoint = m_crossInfo.m_data1.ProjPoint(mPoint11);
					endPoint = m_crossInfo.m_data1.ProjPoint(mPoint12);
					// The second pair are new points, so the move below shifts only the far side
					// and leaves begPoint and endPoint in place.
					secondBegPoint = new MbCartPoint(begPoint);
					secondEndPoint = new MbCartPoint(endPoint);
					break;
				default:
					return false;
			}
			// Offsets the far side by length times the projected side normal from SheetVector2d.
			secondBegPoint.Move(m_crossInfo.m_data1.SheetVector2d * length);
			secondEndPoint.Move(m_crossInfo.m_data1.SheetVector2d * length);
			// The segments run beg→end→secondEnd→secondBeg→beg, so consecutive segments share
			// endpoints and the loop closes.
			MbContour contour = new MbContour(new List<BelneNor.MbCurve>(){
			                                    	new MbLineSegment(begPoint, endPoint),
			                                    	new MbLineSegment(endPoint, secondEndPoint),
			                                    	new MbLineSegment(secondEndPoint, secondBegPoint),
			                                    	new MbLineSegment(secondBegPoint, begPoint)
			                                    }, true);
			contour.InitClosed(true); // На всякий случай
			contourArray.Add(contour);
			return true;
		}

		/// <summary>
		/// Moves the point onto the line by taking its parameter and evaluating it back. Null input
		/// returns null, which ProjPoint then turns into the origin.
		/// </summary>
		private MbCartPoint3D GetProjPoint(Pelvira.Geometry.Line3d line, MbCartPoint3D point)
		{
			if (line == null || point == null)
				return null;
			Pelvira.Geometry.Point3d mempoint = new Pelvira.Geometry.Point3d(point.x, point.y, point.z);
			double param = line.ParamOf(mempoint, Service.Tol3d);
			mempoint = line.EvalPoint(param);
			return new MbCartPoint3D(mempoint.X, mempoint.Y, mempoint.Z);
		}

		public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
		{
			// The list is rebuilt from scratch with only the variable ids that are set.
			idsFrom.Clear();
			if (!m_idVarRadius.IsNull)
				idsFrom.Add(m_idVarRadius);
			if (!m_idVarLength.IsNull)
				idsFrom.Add(m_idVarLength);
			if (!m_idVarWidth.IsNull)
				idsFrom.Add(m_idVarWidth);
			if (!m_idVarShift.IsNull)
				idsFrom.Add(m_idVarShift);
			return false;
		}

		/// <summary>
		/// For each linked variable, the current value is passed to ProcessReactorForVariable and
		/// written back only when it reports a change. Shift is limited to 0..1, and the others use
		/// the MinRadius..MaxLength bounds.
		/// </summary>
		public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
		{
			base.OnReactor(ObjFrom, EventType);
			// Without a host document or a variables manager, the variables are not processed.
			DocumentVariablesManager variablesManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.Model3d);
			if (variablesManager == null)
				return;
			double value = m_radius;
			if (ProcessReactorForVariable(variablesManager, EventType, ObjFrom.ID, m_idVarRadius, ref value, MinRadius, MaxLength))
				m_radius = value;
			value = m_length;
			if (ProcessReactorForVariable(variablesManager, EventType, ObjFrom.ID, m_idVarLength, ref value, MinRadius, MaxLength))
				m_length = value;
			value = m_width;
			if (ProcessReactorForVariable(variablesManager, EventType, ObjFrom.ID, m_idVarWidth, ref value, MinRadius, MaxLength))
				m_width = value;
			value = m_shift;
			if (ProcessReactorForVariable(variablesManager, EventType, ObjFrom.ID, m_idVarShift, ref value, 0, 1))
				m_shift = value;
		}

		protected override void UpdateVariables()
		{
			DocumentVariablesManager variablesManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.Model3d);
			if (variablesManager == null)
				return;
			// Radius and length always have linked variables, created or updated with their ranges
			// and names.
			variablesManager.OnUpdateVariable(ID, ref m_idVarRadius, m_radius, MinRadius, MaxLength, VariableValueType.Radius, Strings.param_curling_radius);
			variablesManager.OnUpdateVariable(ID, ref m_idVarLength, m_length, MinRadius, MaxLength, VariableValueType.Length, Strings.param_jumper_length);
			// Width and shift variables exist only for the ByWidth and ByLength types, the only
			// ones that read those values.
			if (m_jumpingType == SheetSolidJumpingType.ByWidth || m_jumpingType == SheetSolidJumpingType.ByLength)
			{
				variablesManager.OnUpdateVariable(ID, ref m_idVarWidth, m_width, 0, MaxLength, VariableValueType.Length, Strings.param_jumper_width);
				variablesManager.OnUpdateVariable(ID, ref m_idVarShift, m_shift, 0, 1, VariableValueType.Length, Strings.param_jumper_shift);
				return;
			}
			// For the other types, width and shift variables are deleted silently and their ids
			// cleared, so reactors and dependencies drop them.
			variablesManager.DeleteVariable(m_idVarWidth, DeletionMethod.Silent);
			m_idVarWidth = McObjectId.Null;
			variablesManager.DeleteVariable(m_idVarShift, DeletionMethod.Silent);
			m_idVarShift = McObjectId.Null;
		}

		public McObjectId RadiusVarID
		{
			get { return m_idVarRadius; }
		}

		public McObjectId LengthVarID
		{
			get { return m_idVarLength; }
		}

		public McObjectId WidthVarID
		{
			get { return m_idVarWidth; }
		}

		public McObjectId ShiftVarID
		{
			get { return m_idVarShift; }
		}

		/// <summary>
		/// Класс для содержания данных по текущему редактируемому ребру
		/// </summary>
		class CurrentData
		{
			/// <summary>
			/// Data for one chosen edge: its straight segment, the adjacent sheet face and side
			/// face, their placements and normals, and the sheet plane. It also supplies the 2D
			/// projections used by the contour.
			/// </summary>
			double m_plateThickess;
			MbCurveEdge m_baseEdge;
			MbFace m_sheetFace;
			MbFace m_sideFace;
			MbVector3D m_sideVector;
			MbVector3D m_sheetVector;
			MbPlacement3D m_sheetPlacement;
			MbPlacement3D m_sidePlacement;
			MbLineSegment3D m_LineSeg;
			Pelvira.Geometry.Vector3d m_sideVector3d;
			Pelvira.Geometry.Vector3d m_sheetVector3d;
			Pelvira.Geometry.LineSeg3d m_baseSeg;
			Pelvira.Geometry.Plane3d m_sheetPlane;

			public CurrentData(MbCurveEdge edge)
			{
				//initialParams
				m_baseEdge = edge;
				// The segment and thickness are read before validation, so BaseSeg is null for a
				// curved edge and the other fields stay unset.
				m_baseSeg = m_baseEdge.GetEntityGeometry().LineSeg;
				m_plateThickess = m_baseEdge.GetThicknessMetal();
				if(m_baseEdge.GetEntityGeometry().LineSeg==null)
					return;
				// The edge must have both adjacent faces: one must be a sheet face and the other
				// not. Otherwise the constructor stops and leaves the dependent fields null.
				List<MbFace> faces = new List<MbFace>() { m_baseEdge.faceMinus, m_baseEdge.facePlus }.Where(o => o != null).ToList();
				if (faces.Count != 2)
					return;
				m_sheetFace = faces.Find(o => o.IsSheetFace());
				m_sideFace = faces.Find(o => !o.IsSheetFace());
				if (m_sheetFace == null || m_sideFace == null)
					return; //нету путного ребра
				m_sheetPlacement = new MbPlacement3D();
				if (!m_sheetFace.GetPlacement(m_sheetPlacement))
					return;
				m_sheetPlane = m_sheetFace.GetEntityGeometry().Plane;
				m_sidePlacement = new MbPlacement3D();
				if (!m_sideFace.GetPlacement(m_sidePlacement))
					return;
				// The side-face normal gives the direction in which the strip leaves the edge; the
				// sheet normal is the projection direction in ProjPoint.
				m_sideVector = m_sidePlacement.Normal();
				m_sheetVector = m_sheetPlacement.Normal();
				m_sideVector3d = new Pelvira.Geometry.Vector3d(m_sideVector.x, m_sideVector.y, m_sideVector.z);
				m_sheetVector3d = new Pelvira.Geometry.Vector3d(m_sheetVector.x, m_sheetVector.y, m_sheetVector.z);
				initSegment();
			}

			/// <summary>
			/// Finds the base edge in the sheet face's loops by native pointer and stores its
			/// segment from end vertex to begin vertex, reversing the oriented edge.
			/// </summary>
			private void initSegment()
			{
				if (SheetFace == null || BaseEdge == null)
					return;
				for (int i = 0; i < SheetFace.loopsCount; i++)
				{
					MbLoop loop = SheetFace.GetLoop(new SizeT(i));
					for (uint idx = 0; idx < loop.edgesCount; idx++)
					{
						MbOrientedEdge edge = loop.GetOrientedEdge(idx);
						if (edge.curveEdge.EqualsPtr(BaseEdge))
						{
							MbCartPoint3D cbeg = new MbCartPoint3D(edge.endVertex.cartPoint);
							MbCartPoint3D cend = new MbCartPoint3D(edge.begVertex.cartPoint);
							m_LineSeg = new MbLineSegment3D(cbeg, cend);
							break;
						}
					}
				}
			}
			/// <summary>
			/// Редактируемое ребро
			/// </summary>
			public MbCurveEdge BaseEdge
			{
				get { return m_baseEdge; }
			}
			public LineSeg3d BaseSeg
			{
				get { return m_baseSeg; }
			}
			/// <summary>
			/// Грань листа сопряженная с редактируемым ребром
			/// </summary>
			public MbFace SheetFace
			{
				get { return m_sheetFace; }
			}
			public MbVector3D SideVectorMb
			{
				get { return m_sideVector; }
			}
			public Pelvira.Geometry.Vector3d SideVector3d
			{
				get { return m_sideVector3d; }
			}
			public Pelvira.Geometry.Vector3d SheetVector3d
			{
				get { return m_sheetVector3d; }
			}
			public MbPlacement3D SheetPlacement
			{
				get { return m_sheetPlacement; }
			}
			public MbCartPoint BegPoint
			{
				get
				{
					// Without an edge or sheet placement, the begin and end points fall back to
					// the 2D origin.
					if (m_baseEdge == null || m_sheetPlacement == null)
						return new MbCartPoint(0, 0);
					return ProjPoint(m_baseEdge.begVertex.cartPoint);
				}
			}

			public MbCartPoint EndPoint
			{
				get
				{
					if (m_baseEdge == null || m_sheetPlacement == null)
						return new MbCartPoint(0, 0);
					return ProjPoint(m_baseEdge.endVertex.cartPoint);
				}
			}

			/// <summary>
			/// Projects a 3D point along the sheet normal onto the sheet placement and returns its
			/// 2D coordinates; missing data gives the origin.
			/// </summary>
			public MbCartPoint ProjPoint(MbCartPoint3D point)
			{
				if (point == null || m_baseEdge == null || m_sheetPlacement == null)
					return new MbCartPoint(0, 0);
				double x = 0, y = 0;
				m_sheetPlacement.DirectPointProjection(point, m_sheetVector, ref x, ref y);
				MbCartPoint cp1 = new MbCartPoint(x, y);
				return cp1;
			}

			/// <summary>
			/// The 2D direction of the side normal in the sheet placement: the vector from the
			/// projected edge start to the projection of that start moved by the side normal.
			/// </summary>
			public MbVector SheetVector2d
			{
				get
				{
					MbCartPoint3D p_point = new MbCartPoint3D(m_baseEdge.begVertex.cartPoint.x, m_baseEdge.begVertex.cartPoint.y, m_baseEdge.begVertex.cartPoint.z);
					p_point.Move(m_sideVector);
					MbCartPoint p_point2d = ProjPoint(p_point);
					return new MbVector(BegPoint, p_point2d);
				}
			}

		}

		/// <summary>
		/// Analyses the two chosen edges and stores the shared results. These are thickness,
		/// possibly a recomputed radius, the in-one-place, co-directed and Z classification, the
		/// opposite points, and the candidate bends.
		/// </summary>
		class CrossSolidInfo
		{
			public double m_thickness;
			public double m_radius;

			/// <summary>
			/// True when the side normals of the two chosen edges point the same way; SetEdges then
			/// switches the second edge to its pair.
			/// </summary>
			bool m_isCoDirect = false;
			Pelvira.Geometry.Point3d m_oppositePoint1;
			Pelvira.Geometry.Point3d m_oppositePoint2;


			/// <summary>
			/// Set by BuildSolid from the winning candidate and read by CreateBends.
			/// </summary>
			public double m_tryAngel1;
			public double m_tryAngel2;

			public bool m_isReady = false;
			public bool m_inOnePlace = false;
			public bool m_isZ;

			public double m_length = 10;
			double m_coefficient = 0.4;

			public CurrentData m_data1;
			public CurrentData m_data2;
			public List<BendsInfo> m_bendsInfo = new List<BendsInfo>();
			/// <summary>
			/// m_isReady becomes true only if every check and computation in InitialEdges succeeds.
			/// </summary>
			public CrossSolidInfo(FEVContainerGroup edges, double length, double radius, double coefficient)
			{
				m_length = length;
				m_radius = radius;
				m_coefficient = coefficient;
				if (!InitialEdges(edges))
					return;
				m_isReady = true;
			}

			/// <summary>
			/// The first bend line is the first edge moved by distance along its side normal; a
			/// distance of zero or less gives null.
			/// </summary>
			public MbLineSegment3D GetLineSegment(double distance)
			{
				if (!m_isReady)
					return null;
				return CreateSegment(m_data1.SheetFace, m_data1.BaseEdge, m_data1.SideVectorMb, distance);
			}

			/// <summary>
			/// The second bend line uses the pair edge of the first edge on its own sheet face,
			/// moved along the first edge's side normal.
			/// </summary>
			public MbLineSegment3D GetLineSegment2(double distance)
			{
				if (!m_isReady)
					return null;
				var edge = m_data1.BaseEdge.GetPairEdge();
				var face = edge.GetSheetFaces().First();
				return CreateSegment(face, edge, m_data1.SideVectorMb, distance);
			}

			/// <summary>
			/// Requires two straight edges of equal thickness on different parent bodies,
			/// overlapping along their lines, and passing the plane test. It then selects the
			/// working edges and computes the candidates.
			/// </summary>
			private bool InitialEdges(FEVContainerGroup container)
			{
				List<MbCurveEdge> edges = container.ConvertToC3d<MbCurveEdge>().Where(n => n != null).ToList();
				if (edges.Count != 2)
					return false;

				var list = container.IDs.Select(o => o.ParentId).ToList();
				// Both edges on the same parent body are rejected.
				if (list[0] == list[1])
					return false;

				m_thickness = edges[0].GetThicknessMetal();
				// Thicknesses must agree within the point-equality tolerance.
				if (!Pelvira.Util.FEQ(m_thickness, edges[1].GetThicknessMetal(), Pelvira.Mc3D.Service.Tol3d.EqualPoint))
					return false;
				var seg1 = edges[0].GetEntityGeometry().LineSeg;
				var seg2 = edges[1].GetEntityGeometry().LineSeg;
				if (seg1 == null || seg2 == null)
					return false; // плохие ребра выемки
				if (!IsOppositeSegments(seg1, seg2))
					return false;
				if (!CheckOnePlane(edges[0], edges[1]))
					return false;
				// Provisional data for CheckOnePlane and SetEdges; SetEdges replaces both with the
				// edges it selects.
				m_data1 = new CurrentData(edges[0]);
				m_data2 = new CurrentData(edges[1]);
				if (!SetEdges(edges[0], edges[1]))
					return false;
				if (!ComputZParameters())
					return false;
				return true;
			}

			/// <summary>
			/// Finds the edge in the face's loops by native pointer and returns its end→begin
			/// segment moved by distance along vector. It returns null if the edge is absent or the
			/// distance is not positive.
			/// </summary>
			private MbLineSegment3D CreateSegment(MbFace sheetFace, MbCurveEdge edge, MbVector3D vector, double distance)
			{
				if (sheetFace == null || edge == null || vector == null || distance <= 0)
					return null;
				for (int i = 0; i < sheetFace.loopsCount; i++)
				{
					MbLoop loop = sheetFace.GetLoop(new SizeT(i));
					for (uint idx = 0; idx < loop.edgesCount; idx++)
					{
						MbOrientedEdge pedge = loop.GetOrientedEdge(idx);
						if (pedge.curveEdge.EqualsPtr(edge))
						{
							MbCartPoint3D cbeg = new MbCartPoint3D(pedge.endVertex.cartPoint);
							MbCartPoint3D cend = new MbCartPoint3D(pedge.begVertex.cartPoint);
							cbeg.Move(GetSideVector(vector, distance));
							cend.Move(GetSideVector(vector, distance));
							return new MbLineSegment3D(cbeg, cend);
						}
					}
				}
				return null;
			}

			public MbVector3D GetSideVector(MbVector3D vector, double distance)
			{
				return new MbVector3D(vector.x * distance, vector.y * distance, vector.z * distance);
			}

			/// <summary>
			/// Builds the line through the two lines' intersection with the averaged direction.
			/// Parallel lines give the first line itself, and skew lines give null.
			/// </summary>
			private Pelvira.Geometry.Line3d GetMiddleSeg(Pelvira.Geometry.LineSeg3d begSeg, Pelvira.Geometry.LineSeg3d endSeg)
			{
				if (begSeg == null || endSeg == null)
					return null;
				Pelvira.Geometry.Point3d point = new Pelvira.Geometry.Point3d();
				if (begSeg.Line.IntersectWith(endSeg.Line, ref point))
				{
					Pelvira.Geometry.Vector3d vector = new Pelvira.Geometry.Vector3d((begSeg.Direction.X + endSeg.Direction.X)/2,
					                                    (begSeg.Direction.Y + endSeg.Direction.Y)/2,
					                                    (begSeg.Direction.Z + endSeg.Direction.Z)/2);
					return new Pelvira.Geometry.Line3d(point, vector);
				}
				if(begSeg.Line.IsParallelTo(endSeg.Line))
					return begSeg.Line;
				return null;
			}

			/// <summary>
			/// Fills m_bendsInfo for the detected layout and reports whether it is acceptable. The
			/// in-one-place and co-directed layouts add one candidate, and the Z layout adds four
			/// through ComputBendAngle.
			/// </summary>
			private bool ComputZParameters()
			{
				m_isZ = false;
				Pelvira.Geometry.Vector3d sideVector = m_data1.SideVector3d;
				Pelvira.Geometry.Vector3d sideVector2 = m_data2.SideVector3d;
				Pelvira.Geometry.LineSeg3d sheetSeg1 = new Pelvira.Geometry.LineSeg3d(m_oppositePoint1, sideVector * m_length);
				Pelvira.Geometry.LineSeg3d sheetSeg2 = new Pelvira.Geometry.LineSeg3d(m_oppositePoint2, sideVector2 * m_length);
				// Both sheets lie in the same plane pair: a co-directed pair is rejected, and
				// otherwise a single flat candidate spans the gap with zero angles.
				if (m_inOnePlace)
				{
					if (m_isCoDirect)
						return false;
					double length = m_data1.BaseSeg.DistanceTo(m_data2.BaseSeg);
					m_bendsInfo.Add(new BendsInfo(length, 0, 0));
					var angleSeg1 = new Pelvira.Geometry.LineSeg3d(m_oppositePoint1, m_data1.SideVector3d * length);
					var angleSeg2 = new Pelvira.Geometry.LineSeg3d(m_oppositePoint2, m_data2.SideVector3d * length);
					Pelvira.Geometry.LineEnt3d overlap;
					// The two side rays of gap length must overlap over their whole length, which
					// means they face each other along one line.
					if (!angleSeg1.Overlap(angleSeg2, out overlap, Service.Tol3d))
						return false;
					return Pelvira.Util.FEQ(angleSeg1.Length, overlap.LengthOfCurve, Pelvira.Mc3D.Service.dTol3d);
				}
				if (m_isCoDirect)
				{
					double paramseg1 = m_length;
					double paramseg2 = m_length;
					Pelvira.Geometry.Point3d pointSeg1 = new Pelvira.Geometry.Point3d(), pointSeg2 = new Pelvira.Geometry.Point3d();
					// If either side segment reaches the other's line, the configuration is
					// rejected.
					if (sheetSeg1.IntersectWith(sheetSeg2.Line, ref pointSeg1)
					    || sheetSeg2.IntersectWith(sheetSeg1.Line, ref pointSeg2))
						return false;//if they are intersect, therefore they are don't accepted fig
					Pelvira.Geometry.Line3d middleLine = GetMiddleSeg(sheetSeg1, sheetSeg2);
					if(middleLine == null)
						return false;
					bool derect = false;
					double angle = sideVector.GetAngleTo(sideVector2);
					// With parallel side normals, the shorter side is extended so that both ends
					// reach the same parameter along the first side line.
					if (Pelvira.Util.FEQ(angle, 0, Pelvira.Mc3D.Service.dTol3d))
					{
						double tryFirst = sheetSeg1.Line.ParamOf(sheetSeg1.EndPoint, Service.Tol3d);
						double trySecond = sheetSeg1.Line.ParamOf(sheetSeg2.EndPoint, Service.Tol3d);
						if (tryFirst < trySecond)
						{
							var correctPoint = sheetSeg1.Line.EvalPoint(trySecond);
							paramseg1 = correctPoint.DistanceTo(m_oppositePoint1);
						}
						else
						{
							var correctPoint = sheetSeg2.Line.EvalPoint(sheetSeg2.Line.ParamOf(sheetSeg1.EndPoint, Service.Tol3d));
							paramseg2 = correctPoint.DistanceTo(m_oppositePoint2);
						}
					}
					else
					{
						double middlePointParam1 = middleLine.ParamOf(sheetSeg1.EndPoint, Service.Tol3d);
						double middlePointParam2 = middleLine.ParamOf(sheetSeg2.EndPoint, Service.Tol3d);
						var middlePoint1 = middleLine.EvalPoint(middlePointParam1);
						var middlePoint2 = middleLine.EvalPoint(middlePointParam2);
						// With angled normals, each end is projected onto the middle line, and the
						// side that lags is extended to where a line from the other end crosses
						// it.
						if (middlePointParam2 > middlePointParam1)
						{
							Pelvira.Geometry.Point3d point = new Pelvira.Geometry.Point3d();
							if (!new Pelvira.Geometry.Line3d(middlePoint2, sheetSeg2.EndPoint).IntersectWith(sheetSeg1.Line, ref point))
								return false;
							paramseg1 = point.DistanceTo(m_oppositePoint1);
						}
						else
						{
							Pelvira.Geometry.Point3d point = new Pelvira.Geometry.Point3d();
							if (!new Pelvira.Geometry.Line3d(middlePoint1, sheetSeg1.EndPoint).IntersectWith(sheetSeg2.Line, ref point))
								return false;
							paramseg2 = point.DistanceTo(m_oppositePoint2);
						}
						// When both ends project behind the middle line's origin, the bend angle
						// becomes π − angle instead of π + angle.
						derect = middlePointParam1 < 0 && middlePointParam2 < 0;
					}
					sheetSeg1 = new Pelvira.Geometry.LineSeg3d(m_oppositePoint1, sideVector * paramseg1);
					sheetSeg2 = new Pelvira.Geometry.LineSeg3d(m_oppositePoint2, sideVector2 * paramseg2);
					// Half the gap between the ends, divided by cos(angle/2), becomes the bend
					// radius. For example, parallel normals with ends 8 apart give radius 4 and
					// angle π.
					m_radius = sheetSeg1.EndPoint.DistanceTo(sheetSeg2.EndPoint)/2;
					m_radius /= Math.Cos(angle/2);
					if(derect)
						angle = Math.PI - angle; // 180- angle
					else
						angle = Math.PI + angle; // 180+ angle
					// Developed arc length, e.g. radius 4, coefficient 0.4 and thickness 1 give
					// 4.4 × π ≈ 13.82. With both sides 10 the strip is ≈ 33.82 long and bends at
					// 10.
					double secondParam = (m_radius + m_coefficient * m_thickness) * angle;
					m_bendsInfo.Add(new BendsInfo(paramseg1 + secondParam + paramseg2, paramseg1, angle));
				}
				else
				{
					double angle;
					// Neither in one place nor co-directed: the Z layout, whose candidates come
					// from ComputBendAngle.
					if (!ComputBendAngle(out angle))
						return false;
					m_isZ = true;
				}
				return true;
			}

			private static Pelvira.Geometry.Point3d GetMovePoint(Pelvira.Geometry.Point3d point, Pelvira.Geometry.Vector3d vector)
			{
				// Returns point moved by vector, as the end of the segment it spans.
				return new Pelvira.Geometry.LineSeg3d(point, vector).EndPoint;
			}

			/// <summary>
			/// Extends both sides by m_length and places arc centres along the sheet normals.
			/// Center1 is offset by radius on the first side, and center2 by radius plus thickness
			/// in the opposite direction on the second. It combines the two tangent candidates of
			/// each arc into four BendsInfo entries.
			/// </summary>
			private bool ComputBendAngle(out double distance)
			{
				distance = 0;
				var direction = m_data1.BaseSeg.Direction;
				var opposite1 = GetMovePoint(m_oppositePoint1, m_data1.SideVector3d * m_length);
				var opposite2 = GetMovePoint(m_oppositePoint2, m_data2.SideVector3d * m_length);
				double angle1 = new Pelvira.Geometry.LineSeg3d(opposite1, opposite2).Direction.GetAngleTo(m_data1.SideVector3d);
				double angle2 = new Pelvira.Geometry.LineSeg3d(opposite2, opposite1).Direction.GetAngleTo(m_data2.SideVector3d);
				double radius1 = m_radius; 
				double radius2 = m_radius + m_thickness;
				Pelvira.Geometry.Point3d center1 = GetMovePoint(opposite1, m_data1.SheetVector3d * radius1);
				Pelvira.Geometry.Point3d center2 = GetMovePoint(opposite2, -m_data2.SheetVector3d * radius2);
				Pelvira.Geometry.Point3d point = new Pelvira.Geometry.Point3d((center1.X + center2.X)/2, (center1.Y + center2.Y)/2, (center1.Z + center2.Z)/2);
				Pelvira.Geometry.CircArc3d arc1 = new Pelvira.Geometry.CircArc3d(center1, direction, radius1);
				Pelvira.Geometry.CircArc3d arc2 = new Pelvira.Geometry.CircArc3d(center2, direction, radius2);
				// The middle circle is centred between the two centres with radius half their
				// distance, so it passes through both. Intersecting it with a circle of radius r1
				// + r2 follows the usual construction of internal common tangents.
				Pelvira.Geometry.CircArc3d middleArc = new Pelvira.Geometry.CircArc3d(point,direction, center1.DistanceTo(center2)/2);
				Pelvira.Geometry.Point3d arcPoint1;
				double angle_1;
				Pelvira.Geometry.Point3d arcPoint2;
				double angle_2;
				if (!ComputBendAngle(middleArc, direction, arc1, opposite1, radius1 + radius2, angle1, out arcPoint1, out angle_1, out arcPoint2, out angle_2))
					return false;
				Pelvira.Geometry.Point3d arc2Point1;
				double arc_angle1;
				Pelvira.Geometry.Point3d arc2Point2;
				double arc_angle2;
				if (!ComputBendAngle(middleArc, direction, arc2, opposite2, radius1 + radius2, angle2, out arc2Point1, out arc_angle1, out arc2Point2, out arc_angle2))
					return false;
				// Each of the two angles on the first arc is paired with each on the second, using
				// the distance between the matching tangent points as the straight run.
				m_bendsInfo.Add(new BendsInfo(m_length, m_thickness, m_radius, angle_1, arc_angle1, arcPoint1.DistanceTo(arc2Point1), m_coefficient));
				m_bendsInfo.Add(new BendsInfo(m_length, m_thickness, m_radius, angle_1, arc_angle2, arcPoint1.DistanceTo(arc2Point2), m_coefficient));
				m_bendsInfo.Add(new BendsInfo(m_length, m_thickness, m_radius, angle_2, arc_angle1, arcPoint2.DistanceTo(arc2Point1), m_coefficient));
				m_bendsInfo.Add(new BendsInfo(m_length, m_thickness, m_radius, angle_2, arc_angle2, arcPoint2.DistanceTo(arc2Point2), m_coefficient));
				return true;
			}

			/// <summary>
			/// Intersects the circle of radius commonRadius about the arc centre with the middle
			/// circle. It measures both crossing points as angles from startPoint, then orders them
			/// into the first and second outputs. It fails if the circles do not meet.
			/// </summary>
			private bool ComputBendAngle(Pelvira.Geometry.CircArc3d arcMiddle, Pelvira.Geometry.Vector3d normal, Pelvira.Geometry.CircArc3d arc,  Pelvira.Geometry.Point3d startPoint,
			                             double commonRadius, double commonAngle, out Pelvira.Geometry.Point3d arcPoint1, out double angle1, out Pelvira.Geometry.Point3d arcPoint2, out double angle2)
			{
				arcPoint1 = new Pelvira.Geometry.Point3d();
				arcPoint2 = new Pelvira.Geometry.Point3d();
				angle1 = 0;
				angle2 = 0;
				int num = 0;
				Pelvira.Geometry.Point3d point2 = new Pelvira.Geometry.Point3d(), point3 = new Pelvira.Geometry.Point3d();
				if (!(new Pelvira.Geometry.CircArc3d(arc.Center, normal, commonRadius).IntersectWith(arcMiddle, ref num, ref point2, ref point3)))
					return false;
				List<double> angles = new List<double>()
				{
					ComputArcAngle(arc, arc.Center, point2, startPoint),
					ComputArcAngle(arc, arc.Center, point3, startPoint),
				};
				bool first = false;
				// When commonAngle is below both candidates, the larger angle goes first.
				if (commonAngle < angles[0] && commonAngle < angles[1])
				{
					if (commonAngle > Math.PI/2)
						first = angles[0] > angles[1];
					else
						first = angles[0] > angles[1];
				}
				else if (commonAngle > angles[0] && commonAngle > angles[1])
				{
					// When commonAngle exceeds both, the candidate whose angle differs more from
					// commonAngle goes first.
					first = Math.Abs(Math.Abs(angles[0]) - Math.Abs(commonAngle)) > Math.Abs(Math.Abs(angles[1]) - Math.Abs(commonAngle));
				}
				else
				{
					first = angles[0] > angles[1];
				}
				if (first)
				{
					arcPoint1 = GetCrossPoint(arc, arc.Center, point2);
					arcPoint2 = GetCrossPoint(arc, arc.Center, point3);
					angle1 = angles[0];
					angle2 = angles[1];
				}
				else
				{
					arcPoint1 = GetCrossPoint(arc, arc.Center, point3);
					arcPoint2 = GetCrossPoint(arc, arc.Center, point2);
					angle1 = angles[1];
					angle2 = angles[0];
				}
				return true;
			}

			/// <summary>
			/// Returns the first point where the segment from the centre towards point meets the
			/// arc, or the origin when they do not meet.
			/// </summary>
			private Pelvira.Geometry.Point3d GetCrossPoint(Pelvira.Geometry.CircArc3d arc, Pelvira.Geometry.Point3d center, Pelvira.Geometry.Point3d point)
			{
				Pelvira.Geometry.LineSeg3d lineSeg3d = new Pelvira.Geometry.LineSeg3d(center, point);
				int num = 0;
				Pelvira.Geometry.Point3d first = new Pelvira.Geometry.Point3d();
				Pelvira.Geometry.Point3d second = new Pelvira.Geometry.Point3d();
				if (arc.IntersectWith(lineSeg3d, ref num, ref first, ref second))
					return first;
				return new Pelvira.Geometry.Point3d();
			}

			/// <summary>
			/// Angle at the centre between the direction to startPoint and the direction to the arc
			/// crossing towards crossPoint; -1 when there is no crossing.
			/// </summary>
			private double ComputArcAngle(Pelvira.Geometry.CircArc3d arc, Pelvira.Geometry.Point3d center, Pelvira.Geometry.Point3d crossPoint, Pelvira.Geometry.Point3d startPoint)
			{
				Pelvira.Geometry.LineSeg3d lineSeg3d = new Pelvira.Geometry.LineSeg3d(center, crossPoint);
				int num = 0;
				Pelvira.Geometry.Point3d first = new Pelvira.Geometry.Point3d(), second = new Pelvira.Geometry.Point3d();
				if (!arc.IntersectWith(lineSeg3d, ref num, ref first, ref second))
					return -1;
				Pelvira.Geometry.LineSeg3d lineSegment3d = new Pelvira.Geometry.LineSeg3d(center, startPoint);
				Pelvira.Geometry.LineSeg3d lineSeg3d1 = new Pelvira.Geometry.LineSeg3d(center, first);
				return  lineSegment3d.Direction.GetAngleTo(lineSeg3d1.Direction);
			}

			/// <summary>
			/// Among the two edges and their pair edges, keeps the combination with the greatest
			/// line distance. It then takes the pair of the first, rebuilds both data objects and
			/// the opposite points, and decides whether the side normals are co-directed.
			/// </summary>
			private bool SetEdges(MbCurveEdge edge1, MbCurveEdge edge2)
			{
				if (edge1 == null || edge2 == null)
					return false;
				var pair1 = edge1.GetPairEdge();
				var pair2 = edge2.GetPairEdge();
				var edgeEnt1 = edge1.GetEntityGeometry().LineSeg?.Line;
				var edgeEnt2 = pair1.GetEntityGeometry().LineSeg?.Line;
				var edgeEnt3 = edge2.GetEntityGeometry().LineSeg?.Line;
				var edgeEnt4 = pair2.GetEntityGeometry().LineSeg?.Line;
				if (edgeEnt1 == null || edgeEnt2 == null || edgeEnt3 == null || edgeEnt4 == null )
					return false;
				double dist11 = edgeEnt1.DistanceTo(edgeEnt3);
				double dist12 = edgeEnt1.DistanceTo(edgeEnt4);
				double dist21 = edgeEnt2.DistanceTo(edgeEnt3);
				double dist22 = edgeEnt2.DistanceTo(edgeEnt4);
				// The first combination matching the maximum within tolerance wins, checked in the
				// order edge1/edge2, edge1/pair2, pair1/edge2, pair1/pair2.
				double maxDist = new List<double>() {dist11, dist12, dist21, dist22}.Max();
				MbCurveEdge resEdge1 = null;
				MbCurveEdge resEdge2 = null;
				if (Pelvira.Util.FEQ(dist11, maxDist, Pelvira.Mc3D.Service.Tol3d.EqualPoint))
				{
					resEdge1 = edge1;
					resEdge2 = edge2;
				}else if (Pelvira.Util.FEQ(dist12, maxDist, Pelvira.Mc3D.Service.Tol3d.EqualPoint))
				{
					resEdge1 = edge1;
					resEdge2 = pair2;
				}else if (Pelvira.Util.FEQ(dist21, maxDist, Pelvira.Mc3D.Service.Tol3d.EqualPoint))
				{
					resEdge1 = pair1;
					resEdge2 = edge2;
				}else
				{
					resEdge1 = pair1;
					resEdge2 = pair2;
				}
				resEdge1 = resEdge1.GetPairEdge();
				m_data1 = new CurrentData(resEdge1);
				m_data2 = new CurrentData(resEdge2);
				InitialOppositePoints(m_data1.BaseSeg, m_data2.BaseSeg);
				var VectorFirstCurve = new Pelvira.Geometry.Line3d(m_oppositePoint1, m_data1.SideVector3d);
				var VectorSecondCurve = new Pelvira.Geometry.Line3d(m_oppositePoint2, m_data2.SideVector3d);
				Pelvira.Geometry.Point3d crossPoint = new Pelvira.Geometry.Point3d();
				// Non-intersecting normal lines count as co-directed only if the normals are
				// parallel with zero angle.
				if (!VectorFirstCurve.IntersectWith(VectorSecondCurve, ref crossPoint))
				{
					m_isCoDirect = Pelvira.Util.FEQ(m_data1.SideVector3d.GetAngleTo(m_data2.SideVector3d), 0, Pelvira.Mc3D.Service.Tol3d.EqualPoint);
				}else
				{
					var param1 = VectorFirstCurve.ParamOf(crossPoint, Pelvira.Mc3D.Service.Tol3d);
					var param2 = VectorSecondCurve.ParamOf(crossPoint, Pelvira.Mc3D.Service.Tol3d);
					// Intersecting lines count as co-directed when the crossing lies ahead on both
					// or behind on both, e.g. parameters 3 and 5.
					m_isCoDirect = param1 < 0 && param2 < 0 || param1 > 0 && param2 > 0;
				}
				if (m_isCoDirect)
				{
					// For a co-directed pair, the second edge is swapped for its pair edge and the
					// opposite points are recomputed.
					resEdge2 = resEdge2.GetPairEdge();
					m_data2 = new CurrentData(resEdge2);
					InitialOppositePoints(m_data1.BaseSeg, m_data2.BaseSeg);
				}
				return true;
			}

			/// <summary>
			/// The first opposite point is the start of seg1, and the second is that point
			/// projected onto seg2's line.
			/// </summary>
			private bool InitialOppositePoints(Pelvira.Geometry.LineSeg3d seg1, Pelvira.Geometry.LineSeg3d seg2)
			{
				if (seg1 == null || seg2 == null)
					return false;
				Pelvira.Geometry.Line3d line = seg2.Line;
				m_oppositePoint1 = seg1.StartPoint;
				List<Pelvira.Geometry.Vector3d> vectorsFirst;
				double param = line.ParamOf(m_oppositePoint1, Pelvira.Mc3D.Service.Tol3d);
				m_oppositePoint2 = line.EvalPoint(param, 1, out vectorsFirst);
				return true;
			}

			/// <summary>
			/// True when any endpoint of one segment projects inside the other's parameter
			/// interval. For example, seg2's ends at parameters 12 and 3 on a seg1 spanning 0..10
			/// overlap through 3.
			/// </summary>
			private bool IsOppositeSegments(Pelvira.Geometry.LineSeg3d seg1, Pelvira.Geometry.LineSeg3d seg2)
			{
				if (seg1 == null || seg2 == null)
					return false;
				double param1 = seg2.ParamOf(seg1.StartPoint, Service.Tol3d);
				double param2 = seg2.ParamOf(seg1.EndPoint, Service.Tol3d);
				double param3 = seg1.ParamOf(seg2.StartPoint, Service.Tol3d);
				double param4 = seg1.ParamOf(seg2.EndPoint, Service.Tol3d);
				Pelvira.Geometry.Interval int1 = seg1.IntervalOfCurve;
				Pelvira.Geometry.Interval int2 = seg2.IntervalOfCurve;
				if (int1.Contains(param3))
					return true;
				if (int1.Contains(param4))
					return true;
				if (int2.Contains(param1))
					return true;
				if (int2.Contains(param2))
					return true;
				return false;
			}

			/// <summary>
			/// Requires two sheet faces with planes for each edge and its pair; it returns false
			/// only when those are missing. Otherwise it only sets m_inOnePlace.
			/// </summary>
			private bool CheckOnePlane(MbCurveEdge edge1, MbCurveEdge edge2)
			{
				if (edge1 == null || edge2 == null)
					return false;
				List<MbCurveEdge> edges1 = new List<MbCurveEdge> {edge1, edge1.GetPairEdge()}.Where(o => o != null).ToList();
				List<MbCurveEdge> edges2 = new List<MbCurveEdge> {edge2, edge2.GetPairEdge()}.Where(o => o != null).ToList();
				if (edges1.Count != 2 || edges2.Count != 2)
					return false;
				List<MbFace> faces1 = edges1.SelectMany(o => o.GetSheetFaces()).ToList();
				List<MbFace> faces2 = edges2.SelectMany(o => o.GetSheetFaces()).ToList();
				if (faces1.Count != 2 || faces2.Count != 2)
					return false;
				List<Pelvira.Geometry.Plane3d> plane1 = faces1.Select(o => o.GetEntityGeometry().Plane).Where(o => o != null).ToList();
				List<Pelvira.Geometry.Plane3d> plane2 = faces2.Select(o => o.GetEntityGeometry().Plane).Where(o => o != null).ToList();
				if (plane1.Count != 2 || plane2.Count != 2)
					return false;
				if (plane1[0].IsParallelTo(plane2[0]))
				{
					List<double> distances = new List<double>()
					{
						plane1[0].DistanceTo(plane2[0].PointOnPlane), plane1[0].DistanceTo(plane2[1].PointOnPlane),
						plane1[1].DistanceTo(plane2[0].PointOnPlane), plane1[1].DistanceTo(plane2[1].PointOnPlane)
					};
					// Same plane pair when two distances are zero and two equal the thickness. For
					// example, thickness 2 with planes at 0 and 2 on both sides gives distances 0,
					// 2, 2 and 0.
					int firstCounter = distances.Count(o => Pelvira.Util.FEQ(o, 0, Pelvira.Mc3D.Service.dTol3d));
					int secondCounter = distances.Count(o => Pelvira.Util.FEQ(o, m_thickness, Pelvira.Mc3D.Service.dTol3d));
					m_inOnePlace = firstCounter == 2 && secondCounter == 2;
				}
				else
				{
					m_inOnePlace = false;
				}
				return true;
			}
		}
		class BendsInfo
		{
			public double m_angle;
			public double m_angle2;
			public double m_length;
			public double m_distance;
			public double m_distance2;

			/// <summary>
			/// Single-bend candidate: m_distance is where the bend sits and m_angle its angle,
			/// while the second angle stays zero and is skipped by CreateBend.
			/// </summary>
			public BendsInfo(double length, double bendDistance, double angle)
			{
				m_angle = angle;
				m_distance = bendDistance;
				m_length = length;
			}
			/// <summary>
			/// Two-bend candidate. For example, offset 10, radius 1, coefficient 0.4, thickness 1,
			/// both angles π/2 and point distance 5 give arcs ≈ 2.199 each. The total is ≈ 29.40,
			/// the first bend sits at 10 and the second at ≈ 17.20.
			/// </summary>
			public BendsInfo(double offsetLength, double thickness, double radius, double angle, double angle2, double pointDistance, double coefficient)
			{
				double length = (radius + coefficient * thickness) * angle;
				double length2 = (radius + coefficient * thickness) * angle2;
				m_length = offsetLength * 2 + pointDistance + length + length2;
				m_angle = angle;
				m_distance = offsetLength;
				m_angle2 = angle2;
				m_distance2 = pointDistance + offsetLength + length;
			}

			
		}

	}
}
