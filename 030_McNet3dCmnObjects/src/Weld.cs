using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;

namespace McNet3dCmnObjects;

/// <summary>
/// Тип сварочного шва.
/// </summary>
public enum WeldType {
	CurveCurve,
	SurfaceSurface,
	CurveSurface
}

/// <summary>
/// Сварочный шов.
/// </summary>
public class Weld : IMcStreamSerializable {
	//Генерируемый автоматически идентификатор
	private McObjectId m_SegmentID;
	private EntityGeometry mSurfEnt1;
	private EntityGeometry mSurfEnt2;
	private EntityGeometry mCurvEnt1;
	private EntityGeometry mCurvEnt2;
	private WeldType mType;
	private PairId parentsId;
	private Curve3d mWeldGeom;
	private Curve3d mContour;
	private int mId;
	public double mWidth;
	public Interval mTempInterval;
	private Vector3d mSurf1Normal;
	private Vector3d mSurf2Normal;
	private double m_zOrder2D;
	private bool m_bMirrorCondWeldDirection;
	private bool m_bShow2dGrips = true;

	public McObjectId SegmentID {
		get { return m_SegmentID; }
		set { m_SegmentID = value; }
	}

	/// <summary>
	/// Координата по оРису для порядка следования проекции объектов.
	/// </summary>
	public double ZOrder2D {
		get { return m_zOrder2D; }
		set { m_zOrder2D = value; }
	}
	
	/// <summary>
	/// Номер сегмента сварки. Важен, когда необходимо сделать соединение между несколькими элементами.
	/// </summary>
	public int Id {
		get { return mId; }
		set { mId = value; }
	}
	
	/// <summary>
	/// Флаг, определяющий необходимость развернуть тренугольник для условного обозначения шва 
	/// внутрь/наружу свариваемого изделия. Актуально только для шовной сварки.
	/// </summary>
	public bool MirrorCondWeldDirection {
		get { return m_bMirrorCondWeldDirection; }
		set { m_bMirrorCondWeldDirection = value; }
	}
	
	/// <summary>
	/// Отображать грипы на плане.
	/// </summary>
	public bool Show2DGrips {
		get { return m_bShow2dGrips; }
		set { m_bShow2dGrips = value; }
	}
	
	/// <summary>
	/// Нормаль первой поверхности. Используется при построении контура сварки.
	/// </summary>
	public Vector3d Surf1Normal { get { return mSurf1Normal;} set {mSurf1Normal = value; } }

	/// <summary>
	/// Нормаль второй поверхности. Используется при построении контура сварки.
	/// </summary>
	public Vector3d Surf2Normal { get { return mSurf2Normal;} set {mSurf2Normal = value; } }

	/// <summary>
	/// Геометрия первой поверхности.
	/// </summary>
	public EntityGeometry SurfEnt1{
		get{ return mSurfEnt1;}
		set{if (value!=null) mSurfEnt1 = value;}
	}
	
	/// <summary>
	/// Геометрия второй поверхности.
	/// </summary>
	public EntityGeometry SurfEnt2{
		get{ return mSurfEnt2;}
		set{if (value!=null) mSurfEnt2 = value;}
	}

	/// <summary>
	/// Геометрия поверхностей в списке.
	/// </summary>
	public List<EntityGeometry> SurfacesEnts {
		get{ return new List<EntityGeometry> {mSurfEnt1, mSurfEnt2};}
	}


	public List<EntityGeometry> CurvesEnts {
		get{ return new List<EntityGeometry> {mCurvEnt1, mCurvEnt2};}
	}

	/// <summary>
	/// Результирующая геометрия сварного шва.
	/// </summary>
	public Curve3d WeldGeom {
		set {
			mWeldGeom = value;
			// Setting a curve resets the trim interval to its full range; null clears it.
			if(mWeldGeom is not null) {
				var iv = mWeldGeom.GetInterval();
				mTempInterval = new Interval(iv);
			}else {
				mTempInterval = null;
			}
		}
		get { return mWeldGeom;}
	}
	/// <summary>
	/// Контур сварки.
	/// </summary>
	public Curve3d Contour {
		get { return mContour;} 
		set{ if(value is not null) mContour = value;}
	}
	
	/// <summary>
	/// Идентификаторы родителей, на которых был построен сварной шов.
	/// В случае Curve-Curve - это могут быть кривые.
	/// Curve-Surface - в первом индексе получаем кривую, во втором - поверхность.
	/// Surface-Surface - поверхности.
	/// </summary>
	public PairId ParentsId {
		// Never returns null, but a fresh PairId is returned unsaved, so edits to it are lost.
		get { return parentsId?? new PairId();} 
		set{ parentsId = new PairId(value.id1, value.id2, value.Idx);}
	}

	/// <summary>
	/// Тип шва.
	/// </summary>
	public WeldType Type{ get{ return mType;}}

	/// <summary>
	/// Установка идентификатора шва. Используется для пакетной сварки.
	/// </summary>
	/// <param name="id">Номер сегмента.</param>
	public void SetId(int id) {
		mId = id;
		// Throws when parentsId is null, as after the parameterless constructor before Set or
		// read.
		parentsId.SetId(id);
	}
		
	/// <summary>
	/// Параметры шва.
	/// </summary>
	/// <param name="type">Тип шва.</param>
	/// <param name="ent1">Первый элемент, на котором будет строиться сварка.</param>
	/// <param name="ent2">Второй элемент, на котором будет строиться сварка.</param>
	/// <param name="width">Ширина сварного шва.</param>
	/// <param name="id">Номер сварочного сегмента.</param>
	public void Set(WeldType type, EntityGeometry ent1, EntityGeometry ent2, double width, int id = 0) {
		mType = type;
		mId = id;
		mWidth = width;
		// Parents are stored in argument order, before the CurveSurface branch may swap curve and
		// surface slots.
		parentsId = new PairId(ent1.SubentId, ent2.SubentId);
		if(type == WeldType.CurveCurve) {
			mCurvEnt1 = ent1;
			mCurvEnt2 = ent2;
		}
		if(type == WeldType.SurfaceSurface) {
			mSurfEnt1 = ent1;
			mSurfEnt2 = ent2;
		}
		if(type == WeldType.CurveSurface) {
			// For CurveSurface the face goes to the surface slot whichever argument it came in.
			if(ent1.SubentId.IsFace){
				mSurfEnt1 = ent1;
				mCurvEnt1 = ent2;
			}else {
				mSurfEnt1 = ent2;
				mCurvEnt1 = ent1;
			}
		}
	}

	/// <summary>
	/// Получить геометрию учавствующей в создании сварного шва.
	/// </summary>
	/// <param name="ent1">Первый элемент.</param>
	/// <param name="ent2">Второй элемент.</param>
	public void GetEntities(out EntityGeometry ent1, out EntityGeometry ent2) {
		if(mType == WeldType.CurveCurve){
			ent1 = mCurvEnt1;
			ent2 = mCurvEnt2;
			return;
		}
		if(mType == WeldType.SurfaceSurface) {
			ent1 = mSurfEnt1;
			ent2 = mSurfEnt2;
			return;
		}
		// CurveSurface returns surface first, curve second, regardless of the order passed to Set.
		ent1 = mSurfEnt1;
		ent2 = mCurvEnt1;
	}

	/// <summary>
	/// Установить начальную точку сварного шва.
	/// </summary>
	/// <param name="line">Линия, по которой двигается мышь.</param>
	public void SetStartPoint(Line3d line) {
		if (mWeldGeom == null) return;
		mWeldGeom.ClosestPointTo(line, out Point3d pnt);
		var iv = mWeldGeom.GetInterval();
		double p1 = WeldGeom.ParamOf(pnt);
		// Latest start allowed: the parameter 2 × width before the current end, so the seam never
		// gets shorter than twice its width; e.g. width 5 keeps at least 10 units of curve.
		double p2 = mWeldGeom.ParamAtLength(mTempInterval.Upper, 2* mWidth, false);
		// Clamps the start between the curve start and that latest point; the order of tests makes
		// the minimum length win.
		if (p1 >= p2) mTempInterval.Set(p2, mTempInterval.Upper);
		else if (p1 <= iv.Lower) mTempInterval.Set(iv.Lower, mTempInterval.Upper); 
		else mTempInterval.Set(p1, mTempInterval.Upper);
	}

	/// <summary>
	/// Установить конечную точку сварного шва.
	/// </summary>
	/// <param name="line">Линия двигающейся мыш ки.</param>
	public void SetEndPoint(Line3d line) {
		if (mWeldGeom == null) return;
		mWeldGeom.ClosestPointTo(line, out Point3d pnt);
		var iv = mWeldGeom.GetInterval();
		double p1 = WeldGeom.ParamOf(pnt);
		// Earliest end allowed: 2 × width after the current start, mirroring SetStartPoint.
		double p2 = mWeldGeom.ParamAtLength(mTempInterval.Lower, 2* mWidth);
		if (p1 <= p2) mTempInterval.Set(mTempInterval.Lower, p2);
		else if (p1 >= iv.Upper) mTempInterval.Set(mTempInterval.Lower, iv.Upper);
		else mTempInterval.Set(mTempInterval.Lower, p1);
	}

	/// <summary>
	/// Обновить интервал построения шва.
	/// </summary>
	public void RefreshInterval() {
		// Throws if WeldGeom is null; the trim interval returns to the whole curve.
		mTempInterval = new Interval(mWeldGeom.GetInterval());
	}

	/// <summary>
	/// Конструктор резервирует память под все поля класса.
	/// </summary>
	public Weld() {
		m_SegmentID = McObjectId.NewID();
		mSurfEnt1 = new EntityGeometry();
		mSurfEnt2 = new EntityGeometry();
		mCurvEnt2 = new EntityGeometry();
		mCurvEnt1 = new EntityGeometry();
		parentsId = null;
	}
	
	/// <summary>
	/// Конструктор создаёт шов по входным данным. Внутри них - типы и 
	/// идентификаторы учавствующих в сварке элементов, результирующая геометрия сварки и её толщина. 
	/// </summary>
	/// <param name="type">Тип шва.</param>
	/// <param name="ent1">Первый элемент.</param>
	/// <param name="ent2">Второй элемент.</param>
	/// <param name="geom">Геометрия результирующего шва.</param>
	/// <param name="weldWidth">Ширина шва.</param>
	/// <param name="idx">Индекс.</param>
	public Weld(WeldType type, EntityGeometry ent1, EntityGeometry ent2, Curve3d geom, double weldWidth, int idx) {
		m_SegmentID = McObjectId.NewID();
		// Set fills the type-specific slots; for SurfaceSurface that is both surface slots.
		Set( type, ent1, ent2, weldWidth, idx);
		mWeldGeom = geom;
		var iv = geom.GetInterval();
		mTempInterval = new Interval(iv);
		mWidth = weldWidth;
	}
	
	/// <summary>
	/// Конструктор шва по другому шву.
	/// </summary>
	/// <param name="otherWeld"></param>
	public Weld(Weld otherWeld) {
		// The copy keeps the same segment id, so original and copy are one segment for id lookups.
		m_SegmentID = otherWeld.m_SegmentID;
		mType = otherWeld.mType;
		if(otherWeld.mCurvEnt1 == null) mCurvEnt1 = null;
		else mCurvEnt1 = otherWeld.mCurvEnt1.Clone() as EntityGeometry;
		if(otherWeld.mCurvEnt2 == null) mCurvEnt2 = null;
		else mCurvEnt2 = otherWeld.mCurvEnt2.Clone() as EntityGeometry;
		if(otherWeld.mSurfEnt1 == null) mSurfEnt1 = null;
		else mSurfEnt1 = otherWeld.mSurfEnt1.Clone() as EntityGeometry;
		if(otherWeld.mSurfEnt2 == null) mSurfEnt2 = null;
		else mSurfEnt2 = otherWeld.mSurfEnt2.Clone() as EntityGeometry;
		mId = otherWeld.mId;
		mWidth = otherWeld.mWidth;
		// Throws if the source has no interval or weld geometry; copy only fully built welds.
		mTempInterval = new Interval(otherWeld.mTempInterval);
		mWeldGeom = otherWeld.mWeldGeom.Clone() as Curve3d;
		var newParentsId = new PairId();
		newParentsId.id1 = otherWeld.ParentsId.id1;
		newParentsId.id2 = otherWeld.ParentsId.id2;
		// Reads the field directly, so a source whose parentsId is still null throws here.
		newParentsId.SetId(otherWeld.parentsId.Idx);
		parentsId = new PairId(newParentsId);
		Surf1Normal = otherWeld.Surf1Normal;
		Surf2Normal = otherWeld.Surf2Normal;
		m_bMirrorCondWeldDirection = otherWeld.m_bMirrorCondWeldDirection;
		m_bShow2dGrips = otherWeld.m_bShow2dGrips;
		m_zOrder2D = otherWeld.m_zOrder2D;
		if(otherWeld.mContour == null) mContour = null;
		else mContour = otherWeld.mContour.Clone() as Curve3d;
	}
	
	/// <summary>
	/// Сравнить швы. Вторая версия.
	/// </summary>
	/// <param name="otherWeld"></param>
	/// <returns></returns>
	public bool Equal(Weld otherWeld) {
		if(mType != otherWeld.mType) return false;
		if (!otherWeld.WeldGeom.StartPoint.Equals(mWeldGeom.StartPoint) || 
		    !otherWeld.WeldGeom.EndPoint.Equals(mWeldGeom.EndPoint) ||
		    !otherWeld.WeldGeom.LengthOfCurve.Equals(mWeldGeom.LengthOfCurve)) return false;
		switch(mType) {
			case WeldType.SurfaceSurface: 
				if(mSurfEnt1.SubentId != otherWeld.mSurfEnt1.SubentId && mSurfEnt2.SubentId != otherWeld.mSurfEnt1.SubentId)
					return false; 
				if(mSurfEnt2.SubentId != otherWeld.mSurfEnt2.SubentId && mSurfEnt1.SubentId != otherWeld.mSurfEnt2.SubentId)
					return false;
				break;
			case WeldType.CurveCurve:
				if(mCurvEnt1.SubentId != otherWeld.mCurvEnt1.SubentId && mCurvEnt2.SubentId != otherWeld.mCurvEnt1.SubentId)
					return false; 
				if(mCurvEnt2.SubentId != otherWeld.mCurvEnt2.SubentId && mCurvEnt1.SubentId != otherWeld.mCurvEnt2.SubentId)
					return false;
				break;
			case WeldType.CurveSurface:
				if(mCurvEnt1.SubentId != otherWeld.mCurvEnt1.SubentId) return false;
				if(mSurfEnt1.SubentId != otherWeld.mSurfEnt1.SubentId) return false;
				break;
		}

		// Relative width tolerance of 1e-10 of the sum; two zero widths compare equal, since 0 > 0
		// is false.
		if(Math.Abs(mWidth - otherWeld.mWidth) > (Math.Abs(mWidth + otherWeld.mWidth) * 1e-10)) {return false;}
		return true;
	}

	/// <summary>
	/// Сравнить швы.
	/// </summary>
	/// <param name="otherWeld"></param>
	/// <returns></returns>
	public bool Equals(Weld otherWeld) {
		// Order-independent match: each own id must occur among the other weld's two ids.
		bool AreSubentIdsEqual(McObjectId subentId1, McObjectId subentId2, McObjectId otherSubentId1, McObjectId otherSubentId2) {
			return (subentId1 == otherSubentId1 || subentId1 == otherSubentId2) && 
			       (subentId2 == otherSubentId1 || subentId2 == otherSubentId2);
		}
    
		if (mType != otherWeld.mType) return false;

		// Unlike Equal, a reversed curve with swapped ends still counts as the same seam.
		bool startAndEndPointsMatch = otherWeld.WeldGeom.StartPoint.Equals(mWeldGeom.StartPoint) && 
		                              otherWeld.WeldGeom.EndPoint.Equals(mWeldGeom.EndPoint) ||
		                              otherWeld.WeldGeom.StartPoint.Equals(mWeldGeom.EndPoint) && 
		                              otherWeld.WeldGeom.EndPoint.Equals(mWeldGeom.StartPoint);
		bool lengthsMatch = otherWeld.WeldGeom.LengthOfCurve.Equals(mWeldGeom.LengthOfCurve);
    
		if (!startAndEndPointsMatch || !lengthsMatch) return false;

		switch (mType)
		{
			case WeldType.SurfaceSurface:
				if (!AreSubentIdsEqual(mSurfEnt1.SubentId, mSurfEnt2.SubentId, otherWeld.mSurfEnt1.SubentId, otherWeld.mSurfEnt2.SubentId))
					return false;
				break;
			case WeldType.CurveCurve:
				if (!AreSubentIdsEqual(mCurvEnt1.SubentId, mCurvEnt2.SubentId, otherWeld.mCurvEnt1.SubentId, otherWeld.mCurvEnt2.SubentId))
					return false;
				break;
			case WeldType.CurveSurface:
				if (mCurvEnt1.SubentId != otherWeld.mCurvEnt1.SubentId || mSurfEnt1.SubentId != otherWeld.mSurfEnt1.SubentId)
					return false;
				break;
		}

		if(Math.Abs(mWidth - otherWeld.mWidth) > (Math.Abs(mWidth + otherWeld.mWidth) * 1e-10)) {return false;}
		return true;
	}

	///Реализация интерфейса IMcStreamSerializable

	/// <summary>
	/// Запись сварки в файл.
	/// </summary>
	/// <param name="S">Поток для записи.</param>
	/// <returns>Ошибка или нет.</returns>
	public hresult write(McStream S) {
		// Version 1.7; read accepts any major 1 and reads fields past minor 1 only when minor is
		// high enough, so new fields must be appended after the last one with a minor bump.
		S.PutVersion((short) 1, (short) 7);
		S.PutGeomEnt(mWeldGeom);
		S.PutDouble(mWidth);
		S.PutInt((int) mType);
		S.PutInt(mId);
		if (mTempInterval == null) {
			// Lower 1 greater than upper 0 encodes a null interval; read turns lower > upper back
			// into null.
			S.PutDouble(1d);
			S.PutDouble(0d);
		}
		else {
			S.PutDouble(mTempInterval.Lower);
			S.PutDouble(mTempInterval.Upper);
		}
		
		if (mSurfEnt1!=null && !mSurfEnt1.SubentId.IsNull)
			S.PutId(mSurfEnt1.SubentId);
		else S.PutId(McObjectId.Null);
		if (mSurfEnt2!=null && !mSurfEnt2.SubentId.IsNull)
			S.PutId(mSurfEnt2.SubentId);
		else S.PutId(McObjectId.Null);
		if (mCurvEnt1!=null && !mCurvEnt1.SubentId.IsNull)
			S.PutId(mCurvEnt1.SubentId);
		else S.PutId(McObjectId.Null);
		if (mCurvEnt2!=null && !mCurvEnt2.SubentId.IsNull)
			S.PutId(mCurvEnt2.SubentId);
		else S.PutId(McObjectId.Null);

		// Reads ParentsId, so a null parentsId is written as a fresh PairId's parents rather than
		// throwing.
		S.PutId(ParentsId.FirstParent);
		S.PutId(ParentsId.SecondParent);
		
		bool hasCont = mContour!=null;
		S.PutBool(hasCont);
		if(hasCont) {
			S.PutGeomEnt(mContour);
		}
		
		S.PutVector(mSurf1Normal);
		S.PutVector(mSurf2Normal);
		
		S.PutBool(m_bShow2dGrips);
		S.PutDouble(m_zOrder2D);

		// Written again in full after the ids: from minor 5 on, read replaces the id-based surface
		// geometry with these.
		S.PutGeomEnt(mSurfEnt1);
		S.PutGeomEnt(mSurfEnt2);

		S.PutBool(m_bMirrorCondWeldDirection);

		S.PutId(m_SegmentID);

		S.WriteVersionBlockEnd();
		return hresult.S_OK;
	}

	/// <summary>
	/// Считывание сварки из файла.
	/// </summary>
	/// <param name="S">Поток для чтения.</param>
	/// <returns>Ошибка или нет.</returns>
	public hresult read(McStream S) {
		short major, minor;
		if (!S.GetVersion(out major, out minor)) return hresult.E_FAIL;
		if (major != 1) return hresult.E_FAIL;
		if (!S.GetGeomEnt(out EntityGeometry ent)) return hresult.E_FAIL;
		// Geometry is read before anything else so the field order matches write exactly; any
		// mismatch shifts every later value.
		mWeldGeom = ent.AsCurve();
		if (!S.GetDouble(out mWidth)) return hresult.E_FAIL;
		if(!S.GetInt(out int type))return hresult.E_FAIL;
		mType = (WeldType) type;
		if (!S.GetInt(out mId)) return hresult.E_FAIL;
		
		double lowerValue;
		double upperValue;
		if (!S.GetDouble(out lowerValue)) return hresult.E_FAIL;
		if (!S.GetDouble(out upperValue)) return hresult.E_FAIL;
		// Any stored lower above upper, including the 1/0 marker from write, yields a null
		// interval.
		if (lowerValue > upperValue) mTempInterval = null;
		else {
			mTempInterval = new Interval(lowerValue, upperValue);
		}

		McObjectId id = new();
		if (!S.GetId(ref id)) return hresult.E_FAIL;
		// The same id variable is reused for each read; each value is consumed before the next
		// GetId overwrites it.
		mSurfEnt1 = new EntityGeometry(Mc3D.Service.GetFEVGeometry(id));
		if (!S.GetId(ref id)) return hresult.E_FAIL;
		mSurfEnt2 = new EntityGeometry(Mc3D.Service.GetFEVGeometry(id));
		if (!S.GetId(ref id)) return hresult.E_FAIL;
		mCurvEnt1 = Mc3D.Service.GetFEVGeometry(id);
		if (!S.GetId(ref id)) return hresult.E_FAIL; 
		mCurvEnt2 = Mc3D.Service.GetFEVGeometry(id);
		if (!S.GetId(ref id)) return hresult.E_FAIL;
		parentsId = new PairId();
		parentsId.FirstParent = id;
		if (!S.GetId(ref id)) return hresult.E_FAIL;
		parentsId.SecondParent = id;

		if (!S.GetBool(out bool hasCont)) return hresult.E_FAIL;
		if (hasCont) {
			if (!S.GetGeomEnt(out ent)) return hresult.E_FAIL;
			mContour = ent.AsCurve();
		}

		if (minor > 1) {
			Vector3d v;
			if (!S.GetVector(out v)) return hresult.E_FAIL;
			// Identity is treated as "no normal stored" and leaves the current field unchanged.
			if (v != Vector3d.Identity)
				mSurf1Normal = v;
			if (!S.GetVector(out v)) return hresult.E_FAIL;
			if (v != Vector3d.Identity)
				mSurf2Normal = v;
		}
		if (minor > 2) 
			if (!S.GetBool(out m_bShow2dGrips)) return hresult.E_FAIL;

		if(minor > 3)
			if (!S.GetDouble(out m_zOrder2D)) return hresult.E_FAIL;
		
		if (minor > 4) {
			// Overrides the surfaces rebuilt from ids above with the stored geometry.
			if (!S.GetGeomEnt(out mSurfEnt1)) return hresult.E_FAIL;
			if (!S.GetGeomEnt(out mSurfEnt2)) return hresult.E_FAIL;
		}

		if (minor > 5) {
			if (!S.GetBool(out m_bMirrorCondWeldDirection)) return hresult.E_FAIL;
		}

		if (minor > 6) {
			// Older streams keep the id generated in the constructor.
			if (!S.GetId(ref m_SegmentID)) return hresult.E_FAIL;
		}

		if (!S.ReadVersionBlockEnd()) return hresult.E_FAIL;

		return hresult.S_OK;
	}

	public bool SupportMcStreamSerialization() {
		return true;
	}
}
