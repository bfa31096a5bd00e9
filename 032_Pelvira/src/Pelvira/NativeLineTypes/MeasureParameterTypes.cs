/*
 * Lists parameter kinds numbered 0 to 12, followed by alias names that share existing values.
 */
using System;

namespace Pelvira.NativeLineTypes
{
	public enum MeasureParameterTypes
	{
		Undefined,
		Angular,
		Linear_Design,
		Linear_Measure,
		Bool,
		Enum,
		Integer,
		Color,
		LineWeight,
		String,
		TextStyle,
		TextHorzAlign,
		TextVertAlign
,
/// <summary>
/// An alias has the same value as its target, so Enum.ToString may return either name.
/// </summary>
HorzTextAlign = TextHorzAlign,
HorizontalTextAlign = TextHorzAlign,
VertTextAlign = TextVertAlign,
VerticalTextAlign = TextVertAlign,
Distance = Linear_Measure,
TextSize = Linear_Design
}
}
