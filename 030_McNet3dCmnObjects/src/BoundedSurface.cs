using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Graphics;
using Pelvira.Graphics.Colors;
using Pelvira.Mc3D;
using Pelvira.Topology;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.Symbology;

namespace McNet3dCmnObjects;
/// <summary>
/// Ограниченная поверхность. Это поверхности, полученные при разрезании страховочной в плане поверхности с выделенными в ней границами.
/// </summary>
public class BoundedSurface{
	private bool boundIsCalc = false;
	private bool isOrtho = false;

	private BoundBlock bound;

	public BoundBlock GetBound(bool isOrthogonal = false) {
		// Cached bound is reused only when the requested orthogonality matches the one it was
		// built with.
		if(boundIsCalc && isOrtho == isOrthogonal) return bound;
		isOrtho = isOrthogonal;
		List<Point3d> allPnts = new();
		foreach (var crv in curveEnts) {
			BoundBlock temp;
			if(isOrtho) temp = crv.AsCurve().OrthoBoundBlock();
			else temp = crv.AsCurve().boundBlock();
			var pnts = temp.GetCorners();
			allPnts.AddRange(pnts);
		}
		// Built from the corners of every curve's box; with no curves the list is empty.
		bound = BoundBlock.Merge(allPnts.ToArray(), isOrthogonal);
		boundIsCalc = true;
		return bound;
	}
	
	//Геометрии полученных кривых
	public List<EntityGeometry> curveEnts = new List<EntityGeometry>();
	public EntityGeometry surfaseEnt;
	//Изображения объекта
	public List<Image3d> images;

	/// <summary>
	/// пустой конструктор.
	/// </summary>
	public BoundedSurface() {
		surfaseEnt = new EntityGeometry();
		curveEnts = new List<EntityGeometry>();
	}

	/// <summary>
	/// Констуктор объекта.
	/// </summary>
	/// <param name="surface">Геометрия поверхности.</param>
	/// <param name="curves">Геометрия кривых.</param>
	public BoundedSurface(EntityGeometry surface, List<EntityGeometry> curves) {
		surfaseEnt = surface;
		curveEnts = curves;
		var img = Pelvira.ApplicationServices.McNativeGate.GetImageForObject(surface.SubentId);
		if(img != null)
			images = new(img.Get3dImages());;
		
	}

	/// <summary>
	/// Конструктор объекта.
	/// </summary>
	/// <param name="id">Id поверхности.</param>
	public BoundedSurface(McObjectId id) {
		// Null id leaves surfaseEnt and curveEnts unset, so GetBound and GetSurface will fail on
		// such an object.
		if(id.IsNull) return;
		List<EntityGeometry> linkedEnts = new();
		foreach (var item in Mc3D.Service.GetLinkedFEVsToObject(id, EntityGeomType.Edge)) {
			// The subent id is set afterwards so Contains(McObjectId) can match curves by id.
			linkedEnts.Add(new EntityGeometry(Service.GetFEVGeometry(item)));
			linkedEnts.Last().SubentId = item;
		}
			
		var surfEnt = Mc3D.Service.GetFEVGeometry(id);
		surfaseEnt = new EntityGeometry(surfEnt.Clone() as EntityGeometry);
		curveEnts = linkedEnts;
		var img = Pelvira.ApplicationServices.McNativeGate.GetImageForObject(id);
		if(img != null)
			images = new(img.Get3dImages());;
		
	}

	/// <summary>
	/// Объект типа SurfaceEnt3d для работы с алгоритмами поверхности.
	/// </summary>
	/// <returns></returns>
	public SurfaceEnt3d GetSurface() {
		// Revolved solids are handled as a cylinder built from CylinderSurf instead of AsSurface.
		if(surfaseEnt.GeometryType == EntityGeomType.geEntitySpecialFEV_RevSolid) {
			return new GeCylinder(surfaseEnt.GetCylinderSurf());
		}
		return surfaseEnt.AsSurface();
	}

	/// <summary>
	/// Принадлжеит ли кривая списку кривых в ограниченной поверхности.
	/// </summary>
	/// <param name="crvId">Id кривой.</param>
	/// <returns>Результат.</returns>
	public bool Contains(McObjectId crvId) {
		bool result = false;
		foreach (var item in curveEnts) {
			if (item.SubentId == crvId) {
				result = true;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Содержится ли точка на ограниченной поверхности.
	/// </summary>
	/// <param name="pntOnSurface">Точка</param>
	/// <returns></returns>
	public bool Contains(Point3d pntOnSurface) {
		// Always uses the non-orthogonal bound, rebuilding the cache if it was last built
		// orthogonal.
		bound = GetBound();	
		if(bound.Contains(pntOnSurface)) return true;
		return false;
	}
	
	/// <summary>
	/// Проверка принадлежности кривой ограниченной поверхности.
	/// </summary>
	/// <param name="curve">Кривая</param>
	/// <returns></returns>
	public bool Contains(Curve3d curve) {
		var surf = GetSurface();
		// Only the end points are tested, both on the surface within WeldUtil.Tol and inside the
		// bound; the curve between them is not checked.
		if(!surf.IsOn(curve.StartPoint, WeldUtil.Tol) || !surf.IsOn(curve.EndPoint, WeldUtil.Tol)) return false;
		
		bound = GetBound();
		if(!bound.Contains(curve.StartPoint) || !bound.Contains(curve.EndPoint)) return false;
		return true;
	}
}
