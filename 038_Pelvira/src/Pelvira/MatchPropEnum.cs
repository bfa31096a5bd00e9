using System;
namespace Pelvira
{

/// <summary>
/// Перечисление свойств, используемых в функции рецептора MatchProperties.
/// </summary>
[Flags]
public enum MatchPropEnum : uint
{
	/// <summary>
	/// Свойство цвета. Соответствует свойству Geometry.ColorMethod и ColorIndex.
	/// </summary>
	Color = 1u,
	/// <summary>
	/// Свойство имени слоя. Соответствует свойству DBObject.Layer.
	/// </summary>
	Layer = 2u,
	/// <summary>
	/// Свойство типа линии. Соответствует свойству Geometry.Linetype.
	/// </summary>
	LineType = 4u,
	/// <summary>
	/// Свойство масштаба типа линии. Соответствует свойству Geometry.LineTypeScale.
	/// </summary>
	LineTypeScale = 16u,
	/// <summary>
	/// Свойство текстового примитива. Соответствует свойству TextSupport.TextGeometry, TextGeometryCp.TextGeometryText.
	/// </summary>
	Text = 32u,
	/// <summary>
	/// Свойство штриховки.
	/// </summary>
	Hatch = 128u,
	/// <summary>
	/// Свойство толщины линии. Соответствует свойству Geometry.LineWeight.
	/// </summary>
	Lineweight = 256u,
	/// <summary>
	/// Все платформенные свойства.
	/// </summary>
	PlatformAll = 131071u,
	/// <summary>
	/// Параметры на уровне объекта. Соответствует DBObject. 
	/// </summary>
	Object = 268435456u,
	/// <summary>
	/// Системные свойства. Все, что кроме установленных Setting.ValueProperties.
	/// </summary>
	PlatformSettings = 536870912u,
	/// <summary>
	/// Свойство видимости Dim размера.
	/// </summary>
	Visibility = 2147483648u,
	/// <summary>
	/// Установленные в объекте свойства (Setting.ValueProperties).
	/// </summary>
	Values = 16777216u,
	/// <summary>
	/// Тип объекта.
	/// </summary>
	ObjectType = 33554432u,
	/// <summary>
	/// Направление размерного примитива.
	/// </summary>
	Direction = 67108864u,
	/// <summary>
	/// Все остальные, установленные в приложениях, свойства. Массив свойств, устанавливаемых приложениями.
	/// </summary>
	GsMarker = 1073741824u,
	/// <summary>
	/// Все установленные в объекте свойства (Object.ValueProperties).
	/// </summary>
	All = 3489791999u,
}
}
