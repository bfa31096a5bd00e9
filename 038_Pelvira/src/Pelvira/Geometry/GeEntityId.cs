using Pelvira.Geometry;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Идентификатор типов геометрических объектов.
	/// </summary>
	public enum GeEntityId
	{
		/// <summary>
		/// 2d-объект.
		/// </summary>
		geEntity2d,
		/// <summary>
		/// 3d-объект.
		/// </summary>
		geEntity3d,
		/// <summary>
		/// 2d - точечный объект.
		/// </summary>
		gePointEnt2d,
		/// <summary>
		/// 3d - точечный объект.
		/// </summary>
		gePointEnt3d,
		/// <summary>
		/// 2d - позиция.
		/// </summary>
		gePosition2d,
		/// <summary>
		/// 3d - позиция.
		/// </summary>
		gePosition3d,
		/// <summary>
		/// 2d - позиция на геометрии.
		/// </summary>
		gePointOnCurve2d,
		/// <summary>
		/// 3d - позиция на геометрии.
		/// </summary>
		gePointOnCurve3d,
		/// <summary>
		/// Точка на поверхности.
		/// </summary>
		gePointOnSurface,
		/// <summary>
		/// Ограниченная плоскость.
		/// </summary>
		geBoundedPlane,
		/// <summary>
		/// 2d - дуга (часть окружности).
		/// </summary>
		geCircArc2d,
		/// <summary>
		/// 3d - дуга (часть окружности) в 3d-пространстве.
		/// </summary>
		geCircArc3d,
		/// <summary>
		/// 2d - геометрия, включающая гиперболические и параболические сечения.
		/// </summary>
		geConic2d,
		/// <summary>
		/// 3d - геометрия, включающая гиперболические и параболические сечения.
		/// </summary>
		geConic3d,
		/// <summary>
		/// 2d - кривая.
		/// </summary>
		geCurve2d,
		/// <summary>
		/// 3d - кривая.
		/// </summary>
		geCurve3d,
		/// <summary>
		/// 2d - полный с центром эллипс или его дуга.
		/// </summary>
		geEllipArc2d,
		/// <summary>
		/// 3d - полный с центром эллипс или его дуга.
		/// </summary>
		geEllipArc3d,
		/// <summary>
		/// 2d - бесконечная линия.
		/// </summary>
		geLine2d,
		/// <summary>
		/// 3d - бесконечная линия.
		/// </summary>
		geLine3d,
		/// <summary>
		/// 2d - линейная геометрия.
		/// </summary>
		geLinearEnt2d,
		/// <summary>
		/// 3d - линейная геометрия.
		/// </summary>
		geLinearEnt3d,
		/// <summary>
		/// 2d - прямая линия.
		/// </summary>
		geLineSeg2d,
		/// <summary>
		/// 3d - прямая линия в 3d-пространстве.
		/// </summary>
		geLineSeg3d,
		/// <summary>
		/// Геометрия в плоскости.
		/// </summary>
		gePlanarEnt,
		/// <summary>
		/// Плоскость.
		/// </summary>
		gePlane,
		/// <summary>
		/// 2d - луч.
		/// </summary>
		geRay2d,
		/// <summary>
		/// 3d - луч.
		/// </summary>
		geRay3d,
		/// <summary>
		/// Поверхность.
		/// </summary>
		geSurface,
		/// <summary>
		/// Поверхность сферического сечения.
		/// </summary>
		geSphere,
		/// <summary>
		/// Поверхность цилиндрического сечения.
		/// </summary>
		geCylinder,
		/// <summary>
		/// Тороидальная поверхность.
		/// </summary>
		geTorus,
		/// <summary>
		/// Поверхность конического сечения.
		/// </summary>
		geCone,
		/// <summary>
		/// 2d - произвольный сплайн.
		/// </summary>
		geSplineEnt2d,
		/// <summary>
		/// 2d полилиния.
		/// </summary>
		gePolyline2d,
		/// <summary>
		/// 2d - полилиния, которая определяет параметр на каждой вершине.
		/// </summary>
		geAugPolyline2d,
		/// <summary>
		/// 2d - nurb-кривая.
		/// </summary>
		geNurbCurve2d,
		/// <summary>
		/// 2d - сплайн Bezier или B.
		/// </summary>
		geDSpline2d,
		/// <summary>
		/// 2d - кубический сплайн.
		/// </summary>
		geCubicSplineCurve2d,
		/// <summary>
		/// 3d - произвольный сплайн в 3d-пространстве.
		/// </summary>
		geSplineEnt3d,
		/// <summary>
		/// 3d полилиния в 3d-пространстве.
		/// </summary>
		gePolyline3d,
		/// <summary>
		/// 3d - полилиния, которая определяет параметр на каждой вершине в 3d-пространстве.
		/// </summary>
		geAugPolyline3d,
		/// <summary>
		/// 3d - nurb-кривая в 3d-пространстве.
		/// </summary>
		geNurbCurve3d,
		/// <summary>
		/// 3d - сплайн Bezier или B в 3d-пространстве.
		/// </summary>
		geDSpline3d,
		/// <summary>
		/// 3d - кубический сплайн в 3d-пространстве.
		/// </summary>
		geCubicSplineCurve3d,
		/// <summary>
		/// 2d - сегмент кривой, лежащий между двумя параметрами.
		/// </summary>
		geTrimmedCrv2d,
		/// <summary>
		/// 2d - составная кривая.
		/// </summary>
		geCompositeCrv2d,
		/// <summary>
		/// 3d - составная кривая.
		/// </summary>
		geCompositeCrv3d,
		/// <summary>
		/// Внешняя поверхность.
		/// </summary>
		geExternalSurface,
		/// <summary>
		/// Поверхность nurbs.
		/// </summary>
		geNurbSurface,
		/// <summary>
		/// Обрезанная поверхность.
		/// </summary>
		geTrimmedSurface,
		/// <summary>
		/// Поверхность, сдвинутая от базовой поверхности.
		/// </summary>
		geOffsetSurface,
		/// <summary>
		/// 2d - огибающая.
		/// </summary>
		geEnvelope2d,
		/// <summary>
		/// Ограниченная кривой поверхность.
		/// </summary>
		geCurveBoundedSurface,
		/// <summary>
		/// Внешняя кривая.
		/// </summary>
		geExternalCurve3d,
		/// <summary>
		/// Внешняя кривая.
		/// </summary>
		geExternalCurve2d,
		/// <summary>
		/// Кривая поверхности 2d to 3d.
		/// </summary>
		geSurfaceCurve2dTo3d,
		/// <summary>
		/// Кривая поверхности 3d to 2d.
		/// </summary>
		geSurfaceCurve3dTo2d,
		/// <summary>
		/// Внешняя ограниченная поверхность.
		/// </summary>
		geExternalBoundedSurface,
		/// <summary>
		/// Пересечение двух 2d-кривых.
		/// </summary>
		geCurveCurveInt2d,
		/// <summary>
		/// Пересечение двух 3d-кривых.
		/// </summary>
		geCurveCurveInt3d,
		/// <summary>
		/// Ограничивающий прямоугольник коробки 2d.
		/// </summary>
		geBoundBlock2d,
		/// <summary>
		/// Ограничивающий прямоугольник коробки 3d.
		/// </summary>
		geBoundBlock3d,
		/// <summary>
		/// Параллельная 2d-кривая.
		/// </summary>
		geOffsetCurve2d,
		/// <summary>
		/// Параллельная 3d-кривая.
		/// </summary>
		geOffsetCurve3d,
		/// <summary>
		/// 3d - кривая, определяемая полиномом, в 3d-пространстве.
		/// </summary>
		gePolynomCurve3d,
		/// <summary>
		/// 3d - кривая Bezier в 3d-пространстве.
		/// </summary>
		geBezierCurve3d,
		/// <summary>
		/// Объект.
		/// </summary>
		geObject,
		/// <summary>
		/// Аппроксимированные данные 3d-поверхности.
		/// </summary>
		geFitData3d,
		/// <summary>
		/// Штриховка.
		/// </summary>
		geHatch,
		/// <summary>
		/// 2d - A trimmed bs2 curve.
		/// </summary>
		geTrimmedCurve2d,
		/// <summary>
		/// 3d - A trimmed bs3 curve.
		/// </summary>
		geTrimmedCurve3d,
		/// <summary>
		/// Данные аппроксимированные для 3d-кривой.
		/// </summary>
		geCurveSampleData,
		/// <summary>
		/// Эллиптический конус.
		/// </summary>
		geEllipCone,
		/// <summary>
		/// Эллиптический цилиндр.
		/// </summary>
		geEllipCylinder,
		/// <summary>
		/// Ограничивающий блок интервалов.
		/// </summary>
		geIntervalBoundBlock,
		/// <summary>
		/// 2d - граница отсечения.
		/// </summary>
		geClipBoundary2d,
		/// <summary>
		/// Внешний объект.
		/// </summary>
		geExternalObject,
		/// <summary>
		/// Пересечение кривой и поверхности.
		/// </summary>
		geCurveSurfaceInt,
		/// <summary>
		/// Пересечение поверхностей.
		/// </summary>
		geSurfaceSurfaceInt,
		/// <summary>
		/// Полилиния.
		/// </summary>
		geMcPolyline = 1001,
		/// <summary>
		/// Массив.
		/// </summary>
		geRepeatedShape = 80,
		/// <summary>
		/// Размерная стрелка.
		/// </summary>
		geDimArrow,
		/// <summary>
		/// Стрелка.
		/// </summary>
		geArrow,
		/// <summary>
		/// Текст.
		/// </summary>
		geTextGeom,
		/// <summary>
		/// Треугольник.
		/// </summary>
		geTriangle,
		/// <summary>
		/// Сетка.
		/// </summary>
		geMesh,
		/// <summary>
		/// Ссылка на геометрию объекта.
		/// </summary>
		geObjGeomRef,
		/// <summary>
		/// Тороидальная поверхность.
		/// </summary>
		geMcsTorus,
		/// <summary>
		/// Цилиндр.
		/// </summary>
		geMcsCylinder,
		/// <summary>
		/// Сфера.
		/// </summary>
		geMcsSphere,
		/// <summary>
		/// Конус.
		/// </summary>
		geMcsCone
,
Curve3d = geCurve3d,
Polyline3d = gePolyline3d
    , Arc = 9001, Circle, GEENT3D_CIRC_ARC, GeCircArc3d, GeEllipArc3d, Line, Plane, kPlaneType // names 012 uses
}
}
