/*
 * Defines a sheet-metal unbend feature that keeps one fixed face and a group of bend faces as
 * geometry containers. On rebuild it asks the C3D kernel to unbend the listed bends of the current
 * solid about the fixed face. Setting FaceID or BendFaceIDs records the change through
 * ChangeGeometry; for an object not yet in a document, the parent is taken from the chosen face.
 * write saves version 3, while read accepts versions 2 and 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
	/// <summary>
	/// Custom entity registration with a GUID, the name SmUnbend and a resource path.
	/// </summary>
	[CustomEntity("E9477B11-D0FB-4F43-9BD5-8D7CDC510ED9", "SmUnbend",
			"VelleVel.Resources.Strings.resources/SmUnbend")]
	public class SmUnbend : SmSheetMetalFeature, ISmUnbend
	{
		private FEVContainer m_fixedFace = null;         // неподвижная грань
		private FEVContainerGroup m_bendFaces = null;    // сгибы

		private Point3d m_clickPoint = default(Point3d); // точка клика в модели

		/// <summary>
		/// Конструктор, используемый при инициализации детали из интерфейса пользователя.
		/// </summary>
		public SmUnbend() : this(CreateObjectFlags.Default)
		{
		}

		/// <summary>
		/// Конструктор. 
		/// </summary>
		public SmUnbend(CreateObjectFlags flags) : base(IFV_QueryAlgoFlags.SCA_EDGE_BENDS_TO_PART_NAMEING)
		{
			Name = Strings.SmUnbend;

			m_fixedFace = new FEVContainer();
			m_bendFaces = new FEVContainerGroup();

			// Both containers join the geometry container collection. read swaps them with
			// ReplaceGeometryContainerInCollection, so the collection and the fields refer to the
			// same objects.
			AddToGeometryContainerCollection(m_fixedFace);
			AddToGeometryContainerCollection(m_bendFaces);
		}
		
		public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmUnbend));

		/// <summary>
		/// Внутреннее имя св-ва, используется при добавлении в БД и формировании имени внедрённой вставки в режиме "Изменить тип конструктива".
		/// </summary>
		public override string _SystemName => "SmUnbend";

		/// <summary>
		/// Идентификатор неподвижной грани.
		/// </summary>
		public McObjectId FaceID
		{
			get => m_fixedFace.ID;
			set 
			{
				// An unchanged ID returns early, so assigning the same face does not go through
				// ChangeGeometry.
				if (m_fixedFace.ID == value)
					return;

				this.ChangeGeometry(() =>
				{
					m_fixedFace.SetPart(value, this.ID);
				});

				// A feature not yet in a document takes its parent from the chosen face's parent.
				if(DbEntity.DocumentID.IsNull)
				{
					DbEntity.ParentId = m_fixedFace.ID.ParentId;
				}
			}
		}
		/// <summary>
		/// Точка клика в исходном контуре.
		/// </summary>
		public Point3d ClickPoint
		{
			get => m_clickPoint;
			set => this.ChangeValue(ref m_clickPoint, value);
		}

        /// <summary>
        /// Грани сгибов.
        /// </summary>
        public List<McObjectId> BendFaceIDs
		{
			// Returns a new list on each call; editing it does not change the feature, only
			// assigning the property does.
			get => m_bendFaces.IDs.ToList();
			set 
			{
				if (value == null)
				{
					Logger.LogError( "Null");
					return;
				}

				if (this.DbEntity.DocumentID.IsNull && value.Count > 0)
				{
					this.DbEntity.ParentId = value.First().ParentId;
				}

				// Для предотвращения потревоженности фичи, следует убедиться, что и списки отличаются
				bool bSetIsEquals = m_bendFaces.SetIsEquals(value);
				if (bSetIsEquals == false)
				{
					this.ChangeGeometry(() =>
					{
						m_bendFaces.SetParts(value, this.ID);
					});

					PlaceObject();
				}
			}
		}

		public override string GetClassName() => Strings.SmUnbend;

		/// <summary>
		/// Запись объекта.
		/// </summary>
		/// !!! при модификации кода записи/считывания обязательно увеличивать номер версии,
		/// иначе старые детали считаются не будут !!!
		public override hresult write(McStream stream)
		{
			// Version 3 layout is base data, click point, fixed face container, bend face
			// container, then block end; read for version 3 expects this exact order.
			short major = 3;
			if (!stream.PutVersion(major, 0))
				return hresult.e_Fail;

			hresult baseWriteResult = base.write(stream);
			if (baseWriteResult.IsFailure())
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

		/// <summary>
		/// Чтение объекта.
		/// </summary>
		public override hresult read(McStream stream)
		{
			if (!stream.GetVersion(out short major, out short minor))
				return hresult.e_NegativeVersionNumber;

			// Version 2 objects go through the legacy reader; any version other than 2 or 3 is
			// rejected.
			if (major == 2)
				return ReadMajor2(stream);

			if (major != 3)
				return hresult.e_NegativeVersionNumber;

			hresult baseReadResult = base.read(stream);
			if (baseReadResult.IsFailure())
				return hresult.e_Fail;

			// Values are read into locals first, so a failed read leaves the current click point
			// and containers untouched.
			Point3d clickPoint = new Point3d();
			if (!stream.GetPoint(out clickPoint))
				return hresult.e_Fail;

			FEVContainer fixedFaceCont = new FEVContainer();
			if (fixedFaceCont.read(stream).IsFailure())
				return hresult.e_Fail;

			FEVContainerGroup bendFacesCont = new FEVContainerGroup();
			if (bendFacesCont.read(stream).IsFailure())
				return hresult.e_Fail;

			if (!stream.ReadVersionBlockEnd())
				return hresult.e_Fail;

			// In PLACE command mode, any difference between the current and newly read click point
			// or containers sets GeomChanged.
			if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.PLACE)
			{
				if (m_clickPoint != clickPoint || !m_fixedFace.Equals(fixedFaceCont) || !m_bendFaces.Equals(bendFacesCont))
					GeomChanged = true;
			}

			m_clickPoint = clickPoint;

			ReplaceGeometryContainerInCollection(m_fixedFace, fixedFaceCont);
			m_fixedFace = fixedFaceCont;

			ReplaceGeometryContainerInCollection(m_bendFaces, bendFacesCont);
			m_bendFaces = bendFacesCont;

			return EndRead();
		}

		/// <summary>
		/// Формирование тела объекта.
		/// </summary>
		protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
		{
			QueryFevGeometryDependsOn();

			BendsData = null;

			NeedToUniteCreateSolid = false;

			// Bends are built from the bend face IDs; if none result, the build aborts with an
			// error status.
			MbSheetMetalBend_RPArray bends = SmSheetMetalFeature.CreateC3dBends(m_bendFaces.IDs);
			if (bends.Size == 0)
			{
				accErrorStatus(MbResultType.rt_SolidError, Strings.SmBuildResult_NoBends);
				Logger.LogError(Strings.SmBuildResult_NoBends);
				return MbResultType.rt_SolidError;
			}

			// With no fixed face chosen, the last bend face ID serves as the fixed face.
			var fixFace = (m_fixedFace.IsEmpty ? m_bendFaces.IDs.LastOrDefault() : m_fixedFace.ID).ConvertToC3D<MbFace>();

			MbCartPoint rc = new MbCartPoint();

			// Unbends a copy of the current solid. The point argument is a freshly created point,
			// not m_clickPoint.
			MbResultType res = ActionSheet.UnbendSheetSolid(currentSolid, MbeCopyMode.cm_Copy, bends, fixFace, rc, new MbSNameMaker(), ref createdSolid, new MbContour3D_RPArray());

			accErrorStatus(res, "");

			return res;
		}

		/// <summary>
		/// Алгоритм переменной топоритмии листового тела сгиба.
		/// </summary>
		internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
		{
			// Compares the unbent solid with its parent to find the non-overlapping topology,
			// which is handed to the reference-key algorithm.
			this.OverlappingGeometry.CompareGeometry(createdSolid, parentSolid);
			return new FlexibleFeatureRKAlgorithm(createdSolid, this.OverlappingGeometry.NotOverlappingTopologyItems);
		}

		/// <summary>
		/// Устаревший формат чтения.
		/// </summary>
		private hresult ReadMajor2(McStream stream)
		{
			// Legacy layout: base data via OldRead, then the click point and both containers, read
			// straight into the fields rather than into locals.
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
	}
}
