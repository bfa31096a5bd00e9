using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Класс, описывающий геометрию объектов системы Pelvira.
	/// </summary>
#if SDKonly
	abstract
#endif
	[Serializable]
	public partial class EntityGeometry : IDisposable, ISerializable, ICloneable, IMcSerializable, IMcStreamSerializable
	{
		/// <summary>
		/// статус наложения двух объектов заливки (экзотический тип McsHatch должен быть ведомым)
		/// </summary>
		public enum GeomOverlappingStatus
		{
			Equal = -5,
			Overlapped=  -4,
			OverlappedReversed = -3,
			BaseOverlapped = -2,
			BaseOverlappedReversed = -1,
			NotOverlapped = 0,
			Divergent = 1, Inside = BaseOverlapped,
		    BOTH_CURVES_ARE_VERTEX = 9001, C1_IS_VERTEX, C2_IS_VERTEX, GeomOverlappingStatus_Parallel, GeomOverlappingStatus_UndefinedGeometry, LIES_ON_AXIS, PartialContacting, SdExist, // names 012 uses
			// Overlapped: the other lies wholly on this one; BaseOverlapped: this one lies wholly on the other.
			CONTAINS = Overlapped, GeomOverlappingStatus_AFully_ContainsB = Overlapped, CurInCur = Overlapped,
			/// <summary>Each overlaps a part of the other, neither lies wholly on the other.</summary>
			PartiallyOverlapped = -6, BothPartlyOverlapping = PartiallyOverlapped, GeomOverlappingStatus_PartialOverlapping = PartiallyOverlapped
		} // перечисление

		public unsafe static implicit operator McsEntityGeometry*(EntityGeometry value)
		{
			return (value.m_pUmObj);
		}
		internal unsafe McsEntityGeometry* m_pUmObj;
		internal bool m_bAutoDelete;
		internal unsafe EntityGeometry(McsEntityGeometry* extPnt, [MarshalAs(UnmanagedType.U1)]bool atDel)
		{//из-под с++
			m_bAutoDelete = atDel;
			if (extPnt == null)
			{
				string typeName = this.GetType().ToString();
				throw new NullReferenceException("Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + typeName);
			}
			m_pUmObj = extPnt;
		}
		public virtual unsafe hresult write(McStream stream)
		{
			hresult res = Module1.iav(m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual unsafe hresult read(McStream stream)
		{
			hresult res = Module1.iau(m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}
		private static int _MajorVersion = 1, _MinorVersion = 1;
		/// <summary>
		/// установка графического представления текста.
		/// </summary>
		public unsafe TextGeom Text
		{
			get
			{
				void* p = Module1.imr(m_pUmObj);
				return p == null ? null : new TextGeom((mcsText*)p, GeEntityDelFlag.kReference);
			}
			set
			{
				if (value != null)
				{
					void* pGeom = value.m_pUmObj;
					Module1.ftq(Module1.imr(m_pUmObj), (mcsText*)pGeom);
					GC.KeepAlive(this);
				}
			}
		} // TextGeom Text

		/// <summary>
		/// установка графического представления заливки.
		/// </summary>
		public unsafe Hatch HatchGeom
		{
			get
			{
				void* p = Module1.imq(m_pUmObj);
				return p == null ? null : new Hatch((mcsHatch*)p, GeEntityDelFlag.kReference);
			}
			set
			{
				if (value != null)
				{
					void* pGeom = value.m_pUmObj;
					Module1.ftg(Module1.imq(m_pUmObj), (mcsHatch*)pGeom);
					GC.KeepAlive(this);
				}
			}
		} // Hatch HatchGeom
		/// <summary>
		/// установка графического представления объекта McsMesh.
		/// </summary>
		public unsafe Mesh MeshSurf
		{
			set
			{
				if (value != null)
				{
					void* pGeom = value.m_pUmObj;
					Module1.hye(Module1.imn(m_pUmObj), (mcsMesh*)pGeom);
					GC.KeepAlive(this);
				}
			}
		} // Mesh MeshSurf

		/// <summary>
		/// установка графического представления сферы.
		/// </summary>
		public unsafe Sphere SphereSurf
		{
			set
			{
				if (value != null)
				{
					void* pGeom = value.m_pUmObj;
					Module1.idi(Module1.imm(m_pUmObj), (mcsSphere*)pGeom);
					GC.KeepAlive(this);
				}
			}
		} // Sphere SphereSurf
		/// <summary>
		/// Конечный цилиндр.
		/// </summary>
		public unsafe Cylinder CylinderSurf
		{
			set
			{
				if (value != null)
				{
					void* pGeom = value.m_pUmObj;
					Module1.icr(Module1.imk(m_pUmObj), (mcsCylinder*)pGeom);
					GC.KeepAlive(this);
				}
			}
		} // Cylinder CylinderSurf

		/// <summary>
		/// Бесконечный тор.
		/// </summary>
		public unsafe Torus TorusSurf
		{
			set
			{
				if (value != null)
				{
					void* pGeom = value.m_pUmObj;
					Module1.ibk(Module1.imj(m_pUmObj), (mcsTorus*)pGeom);
					GC.KeepAlive(this);
				}
			}
		} // Torus TorusSurf

		/// <summary>
		/// Установка графического представления image3d.
		/// </summary>
		public unsafe Image3d Image3D
		{
			set
			{
				Mc3dImage* p = value.m_pNative3dImg;
				if (p != null)
				{
					Module1.iah(m_pUmObj, p);
					GC.KeepAlive(this);
				}
			}
		} // Image3d Image3D

		/// <summary>
		/// Установка графического представления McsObjGeomRef.
		/// </summary>
		public unsafe ObjGeomRef RefObj
		{
			set
			{
				if (value != null)
				{
					void* pGeom = value.m_pUmObj;
					Module1.ftk(Module1.img(m_pUmObj), (mcsObjGeomRef*)pGeom);
					GC.KeepAlive(this);
				}
			}
		} // ObjGeomRef RefObj

		/// <summary>
		/// очистка (разрушение) геометрии объекта, типа EntityGeometry::LINE
		/// </summary>
		public unsafe EntityGeometry SetNull()
		{
			Module1.iaf(m_pUmObj);
			GC.KeepAlive(this);
			return (this);
		}
		/// <summary>
		/// рисует линию
		/// </summary>
		public unsafe EntityGeometry Set(Curve3d obj)
		{
			if (obj == null)
				obj = new LineSeg3d();
			Module1.iae(m_pUmObj, (McGeCurve3d*)obj.m_pUmObj);
			GC.KeepAlive(this);
			return this;
		}
		/// <summary>
		/// Устанавливает свойства передаваемой геометрии на геометрию вызывающего объекта
		/// </summary>
		public unsafe void SetPropertiesFrom(EntityGeometry otherGeom, MatchPropEnum props)
		{
			if (otherGeom != null)
			{
				Module1.iac(m_pUmObj, otherGeom.m_pUmObj, (McMatchPropEnum)props);
				GC.KeepAlive(this);
			}
		}
		/// <summary>
		/// Конвертация в нативную кривую.
		/// </summary>      
		public unsafe Curve3d AsCurve()
		{
			Curve3d res = Curve3d.convertFromNativeCurve(Module1.kom(m_pUmObj), GeEntityDelFlag.kReference);
			if (res != null)
				res.SetSourceGeomOwner(this);
			GC.KeepAlive(this);
			return res;
		}
		/// <summary>
		/// смотрит тип геометрии для объекта
		/// </summary>
		public unsafe EntityGeomType GeometryType
		{
			get
			{
				EntityGeometryTypeEnum enumET = Module1.hzw(m_pUmObj);
				EntityGeomType res = (EntityGeomType)enumET;
				GC.KeepAlive(this);
				return res;
			}
			set
			{
				EntityGeometryTypeEnum temp = ((EntityGeometryTypeEnum)value);
				Module1.hzv(m_pUmObj, temp);
				GC.KeepAlive(this);
			}
		}
		public unsafe int LineType
		{
			get { return 0; }
			set
			{
				Module1.hzu(m_pUmObj, value);
				GC.KeepAlive(this);
			}
		}
		/// <summary>
		/// Операция сравнения
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe static bool operator ==(EntityGeometry left, EntityGeometry right)
		{
			if (object.ReferenceEquals(left, right))
				return true;

			if ((object)left != null && (object)right != null)
				return Module1.hzn(left.m_pUmObj, right.m_pUmObj);

			return false;
		}
		/// <summary>
		/// Операция сравнения
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator !=(EntityGeometry left, EntityGeometry right)
		{
			return !(left == right);
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public sealed override unsafe bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (!typeof(EntityGeometry).IsAssignableFrom(obj.GetType()))
				return false;
			EntityGeometry cast = obj as EntityGeometry;
			if (cast == null)
				return false;
			bool res = Module1.hzn(m_pUmObj, cast.m_pUmObj);
			GC.KeepAlive(this);
			return res;
		}
		/// <summary>
		/// расстояние до объекта
		/// </summary>
		public double DistanceTo(Point3d pnt)
		{
			return DistanceTo(pnt, false);
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			FreeNativeObject();
		}
		/// <summary>
		/// разрушитель
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		private void Release()
		{
			FreeNativeObject();
		}
		private unsafe void FreeNativeObject()
		{
			McsEntityGeometry* pMem = m_pUmObj;
			if ((pMem != null) && m_bAutoDelete)
			{
				Module1.gcg(pMem, 1);
			}
			m_pUmObj = null;
			GC.KeepAlive(this);
		}
		public virtual unsafe object Clone()
		{
			return new EntityGeometry(m_pUmObj);
		}
	} // класс
}
