/*
 * Builds the parameter panel for a bend made along picked edges. The panel holds an edge selector
 * followed by location, continuation, angle and radius, displacement, corner closing, side face
 * and relief groups, each bound to the SmBendByEdges feature or one of its sub-objects. Picking
 * edges rewrites the feature's edge list and then asks the dispatcher to refresh variables from
 * the editor. Visibility rules are lambdas evaluated against the live feature, so changing an enum
 * or checkbox changes which fields are shown. GetViewModel supplies the dialog frame the built
 * elements are placed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D;
using VelleVel.Selectors;
using VelleVel.UserInterface;
using VelleVel.Resources;

namespace VelleVel;

internal class SmBendByEdgesEditor : IEditor
{
	private readonly SmBendByEdges m_feature;

	private readonly CLIDispatcher m_cLIDispatcher;

	/// <summary>
	/// Created in the constructor and reused by every CreateUIElements call, so all panels built by
	/// this editor share one selection.
	/// </summary>
	private ISelector m_foldSelector;

	public SmBendByEdgesEditor(SmBendByEdges feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, VelleVel.Selectors.SelectorFactory selectorFactory)
	{
		m_feature = feature;
		m_cLIDispatcher = cLIDispatcher;
		// The selector is seeded with the feature's current edges. Its callback stores the new
		// edges first and only then invokes doUpdateVariableFromEditor, so the refresh sees the
		// updated list; the null-conditional call skips the refresh when no handler is registered.
		m_foldSelector = selectorFactory.CreateForBendByEdges(m_feature, m_feature.EdgesId, colorGraphics, delegate(IEnumerable<McObjectId> e)
		{
			m_feature.SetEdges(e);
			m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke();
		});
	}

	public IEnumerable<IUiElementInfo> CreateUIElements()
	{
		List<IUiElementInfo> list = new List<IUiElementInfo>();
		// Holds when middle corner closing is off or at most one edge is picked, and the edges
		// contain no curve. For example, three straight edges with middle closing on give false
		// and hide the controls gated on this, while one straight edge with it on gives true.
		// Count() walks the edge sequence on every evaluation.
		Func<bool> withoutCurvesAndClosures = () => (!m_feature.ClosingCornersMiddle.Allow || m_feature.EdgesId.Count()<=1) && !m_feature.CurveContaints;
		// The edge selector is added first, so it leads the panel.
		list.Add(SelectorElement.Create(m_foldSelector, m_cLIDispatcher).SetLocalName(VelleVel.Resources.Strings.selector_edge)
			.SetIdCommand(SmCommandId.selector_edge)
			.Build());
		list.Add(EnumElement.Create(m_feature, () => m_feature.BendLocationType).SetLocalName(VelleVel.Resources.Strings.param_typeBendLocation).SetIdCommand(SmCommandId.param_typeBendLocation)
			.SetVisibility(() => withoutCurvesAndClosures())
			.Build());
		// Left distance is bound through the LeftSide sub-object and may go down to -50000000. It
		// shows for LeftInside or RightInside locations, and only under the straight-edge
		// condition.
		VariableElement distanceLeftElement = new VariableElement(m_feature, m_feature.LeftSide, () => m_feature.m_idVarDistanceLeft, Util.GetNameOf<double>(() => m_feature.LeftSide.Distance), 1031, VelleVel.Resources.Strings.param_distanceSideL);
		distanceLeftElement.MinValue = -50000000.0;
		distanceLeftElement.DoCheckVisibility = () => withoutCurvesAndClosures() && (m_feature.BendLocationType == SheetSolidBendLocationType.LeftInside || m_feature.BendLocationType == SheetSolidBendLocationType.RightInside);
		list.Add(distanceLeftElement);
		VariableElement distanceRightElement = new VariableElement(m_feature, m_feature.RightSide, () => m_feature.m_idVarDistanceRight, Util.GetNameOf<double>(() => m_feature.RightSide.Distance), 1032, VelleVel.Resources.Strings.param_distanceSideR);
		distanceRightElement.MinValue = -50000000.0;
		// This rule does not call withoutCurvesAndClosures, so the right distance shows for
		// LeftInside or RightOutside locations even when curves or middle closing are present.
		distanceRightElement.DoCheckVisibility = () => m_feature.BendLocationType == SheetSolidBendLocationType.LeftInside || m_feature.BendLocationType == SheetSolidBendLocationType.RightOutside;
		list.Add(distanceRightElement);
		VariableElement bendWidthElement = new VariableElement(m_feature, () => m_feature.m_idVarBendWidth, Util.GetNameOf<double>(() => m_feature.BendWidth), 1095, VelleVel.Resources.Strings.param_bendWidth);
		// Bend width shows for Middle, RightInside and RightOutside locations, and only under the
		// straight-edge condition.
		bendWidthElement.DoCheckVisibility = () => withoutCurvesAndClosures() && (m_feature.BendLocationType == SheetSolidBendLocationType.Middle || m_feature.BendLocationType == SheetSolidBendLocationType.RightInside || m_feature.BendLocationType == SheetSolidBendLocationType.RightOutside);
		list.Add(bendWidthElement);
		list.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection).SetLocalName(VelleVel.Resources.Strings.param_invertDirection).SetIdCommand(SmCommandId.param_direction)
			.Build());
		// The prefix is passed to the enum element as given. Length type and length share the
		// continuation category, and the length field has no visibility rule.
		list.Add(EnumElement.Create(m_feature, () => m_feature.LengthType).SetLocalName(VelleVel.Resources.Strings.param_lengthType).SetPrefix("enum_lengthType_")
			.SetIdCommand(SmCommandId.param_lengthType)
			.SetCategory(VelleVel.Resources.Strings.category_continuationOfBend)
			.Build());
		VariableElement lengthElement = new VariableElement(m_feature, () => m_feature.m_idVarLength, Util.GetNameOf<double>(() => m_feature.Length), 1057, VelleVel.Resources.Strings.param_Length);
		lengthElement.SetCategory(VelleVel.Resources.Strings.category_continuationOfBend);
		list.Add(lengthElement);
		// Radius type binds to the Radius sub-object rather than to the feature itself, so changes
		// are written there.
		list.Add(EnumElement.Create(m_feature.Radius, () => m_feature.Radius.RadiusType).SetLocalName(VelleVel.Resources.Strings.param_radiusType).SetIdCommand(SmCommandId.param_radiusType)
			.SetCategory(VelleVel.Resources.Strings.category_angleAndRadius)
			.Build());
		// The radius minimum is recomputed from the current metal thickness each time it is
		// queried, so a change in thickness moves the lower limit.
		VariableElement radiusElement = new VariableElement(m_feature, m_feature.Radius, () => m_feature.m_idVarRadius, Util.GetNameOf<double>(() => m_feature.Radius.Length), 1068, VelleVel.Resources.Strings.param_Radius);
		radiusElement.DoGetDynamicMinimalValue = () => m_feature.Radius.GetRagiusMin(m_feature.ThicknessMetal);
		radiusElement.SetCategory(VelleVel.Resources.Strings.category_angleAndRadius);
		list.Add(radiusElement);
		list.Add(EnumElement.Create(m_feature.Angle, () => m_feature.Angle.AngleType).SetLocalName(VelleVel.Resources.Strings.param_angleType).SetIdCommand(SmCommandId.param_angleType)
			.SetCategory(VelleVel.Resources.Strings.category_angleAndRadius)
			.Build());
		// Angle binds to Angle.Degree on the Angle sub-object and is capped at 360, unlike the 90
		// cap on the bead angle.
		VariableElement angleElement = new VariableElement(m_feature, m_feature.Angle, () => m_feature.m_idVarAngle, Util.GetNameOf<double>(() => m_feature.Angle.Degree), 1004, VelleVel.Resources.Strings.param_Angle);
		angleElement.SetCategory(VelleVel.Resources.Strings.category_angleAndRadius);
		angleElement.MaxValue = 360.0;
		angleElement.Tolerance = 5.729577951308232E-05;
		list.Add(angleElement);
		list.Add(EnumElement.Create(m_feature, () => m_feature.DisplacementType).SetLocalName(VelleVel.Resources.Strings.param_displacementType).SetIdCommand(SmCommandId.param_displacementType)
			.SetCategory(VelleVel.Resources.Strings.category_locationBend)
			.SetVisibility(() => !m_feature.CurveContaints)
			.Build());
		VariableElement displacementElement = new VariableElement(m_feature, () => m_feature.m_idVarDisplacement, Util.GetNameOf<double>(() => m_feature.Displacement), 1027, VelleVel.Resources.Strings.param_Displacement);
		displacementElement.SetCategory(VelleVel.Resources.Strings.category_locationBend);
		// Displacement shows only when the edges contain no curve and its type is Outside or
		// Inside.
		displacementElement.DoCheckVisibility = () => !m_feature.CurveContaints && (m_feature.DisplacementType == SheetSolidDisplacementEdgeType.Outside || m_feature.DisplacementType == SheetSolidDisplacementEdgeType.Inside);
		list.Add(displacementElement);
		// The coefficient is capped at 1.0 and compared with a 0.0001 tolerance.
		list.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient).SetLocalName(VelleVel.Resources.Strings.param_Coefficient).SetTolerance(0.0001)
			.SetMaxValue(1.0)
			.SetIdCommand(SmCommandId.param_Coefficient)
			.Build());
		// Each factory call yields the elements for one corner position, all gated on the edges
		// containing no curve. They are appended in begin, middle, end order, and that order sets
		// their place in the panel.
		ClosingCornerElenementFactory closingCornerElenementFactory = new ClosingCornerElenementFactory(m_feature);
		foreach (IUiElementInfo beginElement in closingCornerElenementFactory.CreateBegin(() => !m_feature.CurveContaints))
		{
			list.Add(beginElement);
		}
		foreach (IUiElementInfo middleElement in closingCornerElenementFactory.CreateMiddle(() => !m_feature.CurveContaints))
		{
			list.Add(middleElement);
		}
		foreach (IUiElementInfo endElement in closingCornerElenementFactory.CreateEnd(() => !m_feature.CurveContaints))
		{
			list.Add(endElement);
		}
		// Each side has a bend-extension checkbox. With it off, the two slope fields, each limited
		// to -90..90, are shown; with it on, the widening field is shown instead, and only under
		// the straight-edge condition.
		list.Add(BoolElement.Create(m_feature.LeftSide, () => m_feature.LeftSide.BendExtension).SetLocalName(VelleVel.Resources.Strings.param_bendExtensionLeft).SetIdCommand(SmCommandId.param_bendExtensionLeft)
			.SetCategory(VelleVel.Resources.Strings.category_lateralFace)
			.SetVisibility(() => withoutCurvesAndClosures())
			.Build());
		VariableElement bendSlopeLeftElement = new VariableElement(m_feature, m_feature.LeftSide, () => m_feature.m_idVarBendSlopeLeft, Util.GetNameOf<double>(() => m_feature.LeftSide.BendSlope), 1082, VelleVel.Resources.Strings.param_bendSlopeLeft);
		bendSlopeLeftElement.MinValue = -90.0;
		bendSlopeLeftElement.MaxValue = 90.0;
		bendSlopeLeftElement.SetCategory(VelleVel.Resources.Strings.category_lateralFace);
		// Both left slope rules read BendExtension on every check, so toggling the checkbox swaps
		// them for the widening field without rebuilding the list.
		bendSlopeLeftElement.DoCheckVisibility = () => !m_feature.LeftSide.BendExtension;
		list.Add(bendSlopeLeftElement);
		VariableElement slopeLeftElement = new VariableElement(m_feature, m_feature.LeftSide, () => m_feature.m_idVarSlopeLeft, Util.GetNameOf<double>(() => m_feature.LeftSide.Slope), 1084, VelleVel.Resources.Strings.param_slopeLeft);
		slopeLeftElement.MinValue = -90.0;
		slopeLeftElement.MaxValue = 90.0;
		slopeLeftElement.SetCategory(VelleVel.Resources.Strings.category_lateralFace);
		slopeLeftElement.DoCheckVisibility = () => !m_feature.LeftSide.BendExtension;
		list.Add(slopeLeftElement);
		// Widening may go down to -50000000, and the second argument of SetMinValue is passed as
		// null.
		list.Add(NumberElement.Create(m_feature.LeftSide, () => m_feature.LeftSide.Widening).SetLocalName(VelleVel.Resources.Strings.param_wideningLeft).SetTolerance(Service.dTol3d)
			.SetMinValue(-50000000.0, null)
			.SetIdCommand(SmCommandId.param_wideningLeft)
			.SetCategory(VelleVel.Resources.Strings.category_lateralFace)
			.SetVisibility(() => withoutCurvesAndClosures() && m_feature.LeftSide.BendExtension)
			.Build());
		// The right side repeats the left side's layout on the RightSide sub-object, using its own
		// variable ids and command ids.
		list.Add(BoolElement.Create(m_feature.RightSide, () => m_feature.RightSide.BendExtension).SetLocalName(VelleVel.Resources.Strings.param_bendExtensionRight).SetIdCommand(SmCommandId.param_bendExtensionRight)
			.SetCategory(VelleVel.Resources.Strings.category_lateralFace)
			.SetVisibility(() => withoutCurvesAndClosures())
			.Build());
		VariableElement bendSlopeRightElement = new VariableElement(m_feature, m_feature.RightSide, () => m_feature.m_idVarBendSlopeRight, Util.GetNameOf<double>(() => m_feature.RightSide.BendSlope), 1083, VelleVel.Resources.Strings.param_bendSlopeRight);
		bendSlopeRightElement.MinValue = -90.0;
		bendSlopeRightElement.MaxValue = 90.0;
		bendSlopeRightElement.SetCategory(VelleVel.Resources.Strings.category_lateralFace);
		bendSlopeRightElement.DoCheckVisibility = () => !m_feature.RightSide.BendExtension;
		list.Add(bendSlopeRightElement);
		VariableElement slopeRightElement = new VariableElement(m_feature, m_feature.RightSide, () => m_feature.m_idVarSlopeRight, Util.GetNameOf<double>(() => m_feature.RightSide.Slope), 1085, VelleVel.Resources.Strings.param_slopeRight);
		slopeRightElement.MinValue = -90.0;
		slopeRightElement.MaxValue = 90.0;
		slopeRightElement.SetCategory(VelleVel.Resources.Strings.category_lateralFace);
		slopeRightElement.DoCheckVisibility = () => !m_feature.RightSide.BendExtension;
		list.Add(slopeRightElement);
		list.Add(NumberElement.Create(m_feature.RightSide, () => m_feature.RightSide.Widening).SetLocalName(VelleVel.Resources.Strings.param_wideningRight).SetTolerance(Service.dTol3d)
			.SetMinValue(-50000000.0, null)
			.SetIdCommand(SmCommandId.param_wideningRight)
			.SetCategory(VelleVel.Resources.Strings.category_lateralFace)
			.SetVisibility(() => withoutCurvesAndClosures() && m_feature.RightSide.BendExtension)
			.Build());
		// The relief checkbox is itself gated by the straight-edge condition. It in turn gates the
		// rounded-relief, slot width, slot depth and include-width entries below it.
		list.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.Allow).SetLocalName(VelleVel.Resources.Strings.param_bendRelease).SetIdCommand(SmCommandId.param_bendRelease)
			.SetCategory(VelleVel.Resources.Strings.category_freeing)
			.SetVisibility(() => withoutCurvesAndClosures())
			.Build());
		list.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.RoundedFoldRelease).SetLocalName(VelleVel.Resources.Strings.param_roundedFoldRelease).SetIdCommand(SmCommandId.param_roundedFoldRelease)
			.SetCategory(VelleVel.Resources.Strings.category_freeing)
			.SetVisibility(() => m_feature.BendRelease.Allow)
			.Build());
		list.Add(NumberElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.WidthSlot).SetLocalName(VelleVel.Resources.Strings.param_widthSlot).SetTolerance(Service.dTol3d)
			.SetIdCommand(SmCommandId.param_widthSlot)
			.SetCategory(VelleVel.Resources.Strings.category_freeing)
			.SetVisibility(() => m_feature.BendRelease.Allow)
			.Build());
		list.Add(NumberElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.DepthSlot).SetLocalName(VelleVel.Resources.Strings.param_depthSlot).SetTolerance(Service.dTol3d)
			.SetIdCommand(SmCommandId.param_depthSlot)
			.SetCategory(VelleVel.Resources.Strings.category_freeing)
			.SetVisibility(() => m_feature.BendRelease.Allow)
			.Build());
		list.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.IncludeBendWidth).SetLocalName(VelleVel.Resources.Strings.param_includeBendWidth).SetIdCommand(SmCommandId.param_includeBendWidth)
			.SetCategory(VelleVel.Resources.Strings.category_freeing)
			.SetVisibility(() => m_feature.BendRelease.Allow)
			.Build());
		// Release type is gated only by the straight-edge condition, not by the relief checkbox.
		list.Add(EnumElement.Create(m_feature, () => m_feature.ReleaseType).SetLocalName(VelleVel.Resources.Strings.param_ReleaseType).SetCategory(VelleVel.Resources.Strings.category_freeing).SetIdCommand(SmCommandId.param_ReleaseType)
			.SetVisibility(() => withoutCurvesAndClosures())
			.Build());
		return list;
	}

	public VelleVel.UserInterface.SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
	{
		// The dialog is 320 by 800. The trailing empty string and true are passed to the view
		// model as given.
		return new VelleVel.UserInterface.SolidFeatureWindowViewModel(elementsBuilder, 320.0, 800.0, VelleVel.Resources.DialogStrings.title_bendbyedges, "SmFlangingDialog", "SM_FLANGING_HELP", string.Empty, true);
	}
}
