/*
 * A custom 3D feature that unbends sheet metal. It stores a fixed face, a group of bend faces and
 * a click point, and writes and reads them in a versioned stream. BuildSolid passes the bend faces
 * and the fixed face to the kernel's sheet unbend operation. Both face containers are registered
 * in the geometry container collection at construction, and they are swapped in that collection
 * when a read replaces them. Changing face IDs goes through ChangeGeometry, and while the entity
 * has no document its parent is taken from the new faces.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using Pelvira.Utility;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using Mcad = Pelvira.Geometry;
using NCad = BelneNor;

namespace VelleVel
{
	[CustomEntity("E9477B11-D0FB-4F43-9BD5-8D7CDC510ED9", "SmUnbend", "VelleVel.Resources.Strings.resources/SmUnbend")]
	public class SmUnbend : SmSheetMetalFeature, ISmUnbend
	{
		public SmUnbend(): this(CreateObjectFlags.None)
		{
		}

		public SmUnbend(CreateObjectFlags flags) : base(4)
		{
			Name = Resources.Strings.SmUnbend;

			m_fixedFace = new FEVContainer();
			m_bendFaces = new FEVContainerGroup();

			AddToGeometryContainerCollection(m_fixedFace);
			AddToGeometryContainerCollection(m_bendFaces);
		}

		public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmUnbend));

		public override string _SystemName => "SmUnbend";

		public McObjectId FaceID
		{
			get
			{
				return this.m_fixedFace.ID;
			}
			set
			{
				if (this.m_fixedFace.ID != value)
				{
					this.ChangeGeometry(() => m_fixedFace.SetPart(value, ID));
					if (DbEntity.DocumentID.IsNull)
					{
						this.DbEntity.ParentId = m_fixedFace.ID.ParentId;
					}
				}
			}
		}

		public Point3d ClickPoint
		{
			get
			{
				return m_clickPoint;
			}
			set
			{
				this.ChangeValue(ref m_clickPoint, value);
			}
		}

		public List<McObjectId> BendFaceIDs
		{
			get
			{
				return m_bendFaces.IDs.ToList();
			}
			set
			{
				if (value == null)
				{
					Logger.LogError("Null");
					return;
				}

				// Only a non-empty list sets the parent, from the parent of its first face.
				if (DbEntity.DocumentID.IsNull && value.Count > 0)
				{
					DbEntity.ParentId = value.First().ParentId;
				}

				// The geometry change and PlaceObject happen only when SetIsEquals reports the new
				// IDs differ from the stored ones.
				if (m_bendFaces.SetIsEquals(value) == false)
				{
					this.ChangeGeometry(() => m_bendFaces.SetParts(value, ID));
					((McEntity)this).PlaceObject();
				}
			}
		}
		public override string GetClassName()
		{
			return Resources.Strings.SmUnbend;
		}

		public override hresult write(McStream stream)
		{
			// Version 3.0 layout: base data, click point, fixed face, bend faces, then the block
			// end; read must consume the same order.
			if (!stream.PutVersion(3, 0))
			{
				return hresult.smUnknownError;
			}

			if (base.write(stream).IsFailure())
			{
				return hresult.smUnknownError;
			}

			if (!stream.PutPoint(m_clickPoint))
			{
				return hresult.smUnknownError;
			}

			if (m_fixedFace.write(stream).IsFailure())
			{
				return hresult.smUnknownError;
			}

			if (m_bendFaces.write(stream).IsFailure())
			{
				return hresult.smUnknownError;
			}

			if (!stream.WriteVersionBlockEnd())
			{
				return hresult.smUnknownError;
			}

			return hresult.smSuccess;
		}

		public override hresult read(McStream stream)
		{
			if (!stream.GetVersion(out short majorRead, out short minorRead))
			{
				return hresult.smCorruptData;
			}

			// Major version 2 goes to ReadMajor2; any major version other than 2 or 3 is rejected
			// as corrupt data.
			if (majorRead == 2)
			{
				return ReadMajor2(stream);
			}
			else if (majorRead != 3)
			{
				return hresult.smCorruptData;
			}

			if (base.read(stream).IsFailure())
			{
				return hresult.smUnknownError;
			}

			// The point and both containers are read into locals, so a failure partway through
			// leaves these three fields unchanged.
			Point3d point = new Point3d();
			if (!stream.GetPoint(ref point))
			{
				return hresult.smUnknownError;
			}

			FEVContainer readFixedFace = new FEVContainer();
			if (readFixedFace.read(stream).IsFailure())
			{
				return hresult.smUnknownError;
			}

			FEVContainerGroup readSheetBendFaces = new FEVContainerGroup();
			if (readSheetBendFaces.read(stream).IsFailure())
			{
				return hresult.smUnknownError;
			}

			if (!stream.ReadVersionBlockEnd())
			{
				return hresult.smUnknownError;
			}

			// Only outside a command does a read that differs from the stored values set
			// GeomChanged.
			if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.None)
			{
				if (m_clickPoint != point || m_fixedFace.Equals(readFixedFace) == false || m_bendFaces.Equals(readSheetBendFaces) == false)
				{
					GeomChanged = true;
				}
			}

			m_clickPoint = point;

			// The old container is passed so the collection entry it occupies is the one replaced,
			// and the field is reassigned only afterwards.
			ReplaceGeometryContainerInCollection(m_fixedFace, readFixedFace);
			m_fixedFace = readFixedFace;

			ReplaceGeometryContainerInCollection(m_bendFaces, readSheetBendFaces);
			m_bendFaces = readSheetBendFaces;
			return EndRead();
		}

		protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
		{
			QueryFevGeometryDependsOn();
			BendsData = null;
			NeedToUniteCreateSolid = false;

			var sheetBendFaces = CreateC3dBends(m_bendFaces.IDs);

			// With no bend faces found, the build stops with an error result and no unbend is
			// attempted.
			if (sheetBendFaces.Size == 0)
			{
				Logger.LogError("Сгибы не найдены.");
				return MbResultType.smBadThicknessSM;
			}

			// When no fixed face is set, the last bend face ID is used as the fixed face.
			var fixedFace = (m_fixedFace.IsEmpty ? m_bendFaces.IDs.LastOrDefault() : m_fixedFace.ID).ConvertToC3D<MbFace>();
			MbCartPoint normal = new MbCartPoint();
			MbResultType result = ActionSheet.UnbendSheetSolid(currentSolid, MbeCopyMode.Copy, sheetBendFaces, fixedFace, normal, new MbSNameMaker(), ref createdSolid, new MbContour3D_RPArray());

			if (currentSolid == null)
			{
				SmTests.SaveC3dSolid(createdSolid, @"f:/temp/UnbendingReslut.c3d");
			}

			return result;
		}

		internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
		{
			// The comparison of the created solid with the parent runs before
			// NotOverlappingTopologyItems is read for the ref key algorithm.
			OverlappingGeometry.CompareGeometry(createdSolid, parentSolid);

			return new RefKeyAlgorithm.FlexibleFeatureRKAlgorithm(createdSolid, OverlappingGeometry.NotOverlappingTopologyItems);
		}

		private hresult ReadMajor2(McStream stream)
		{
			// Version 2 layout: the base part through OldRead, then the same three parts as
			// version 3 read straight into the fields. It neither compares with the old values nor
			// swaps containers in the collection.
			if (OldRead(stream).IsFailure())
			{
				return hresult.smUnknownError;
			}

			if (!stream.GetPoint(ref m_clickPoint))
			{
				return hresult.smUnknownError;
			}

			if (m_fixedFace.read(stream).IsFailure())
			{
				return hresult.smUnknownError;
			}


			if (m_bendFaces.read(stream).IsFailure())
			{
				return hresult.smUnknownError;
			}

			if (!stream.ReadVersionBlockEnd())
			{
				return hresult.smUnknownError;
			}

			return EndRead();
		}

		private FEVContainer m_fixedFace;
		private FEVContainerGroup m_bendFaces;
		private Mcad.Point3d m_clickPoint;
	}

}
