/*
 * Builds the property panel for a sheet-metal edge-bend feature. The constructor wires an edge
 * selector whose callback writes the chosen edges back into the feature and then asks the
 * dispatcher to refresh. CreateUIElements returns a fixed, ordered list of selector, enum, number,
 * bool and variable elements bound to the feature and its LeftSide, RightSide, Radius, Angle and
 * BendRelease parts. Visibility predicates are lambdas over the shared feature, so they read its
 * current state each time they are invoked, not values captured at build time. GetViewModel wraps
 * an element builder into the dialog's window model.
 */
using VelleVel.Selectors;
using System.Collections.Generic;
using System.Linq;
using VelleVel.UserInterface;
using Pelvira.Mc3D;
using System.Windows.Controls;
using System;
using VelleVel.Resources;
using Pelvira.Expressions;
using Pelvira;

namespace VelleVel
{
	class SmEdgeEditor : IEditor
	{
		readonly SmEdge m_feature;
		readonly CLIDispatcher m_cLIDispatcher;
		/// <summary>
		/// Created once in the constructor and handed to the selector element in CreateUIElements,
		/// so every panel built from this editor shares the same selector instance.
		/// </summary>
		private ISelector m_edgeSelector;

		public SmEdgeEditor(SmEdge feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
		{
			m_feature = feature;
			m_cLIDispatcher = cLIDispatcher;

			// The callback first stores the selection in the feature and only then fires the
			// optional refresh hook, so anything the hook reads already sees the new edges; the
			// null-conditional call skips the notification when no handler is attached.
			m_edgeSelector = selectorFactory.CreateForEdge(m_feature, m_feature.EdgesId, colorGraphics,
				(e) =>
				{
					m_feature.SetEdges(e);
					m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke();
				});
		}
		
		public IEnumerable<IUiElementInfo> CreateUIElements()
		{
			var elements = new List<IUiElementInfo>();

			elements.Add(SelectorElement.Create(m_edgeSelector, m_cLIDispatcher).SetLocalName(Strings.selector_edge).SetIdCommand(SmCommandId.selector_edge).Build());

			// Shared by the bend-location controls below. Count() walks EdgesId on each call, so
			// with two edges selected the location enum and the side-distance and bend-width
			// fields all hide, and they reappear once exactly one edge remains.
			Func<bool> hasOneEdge = () => m_feature.EdgesId.Count() == 1;

			elements.Add(EnumElement.Create(m_feature, () => m_feature.BendLocationType).SetLocalName(Strings.param_typeBendLocation).SetIdCommand(SmCommandId.param_typeBendLocation)
				.SetVisibility(hasOneEdge).Build());

			// Left distance shows for LeftUpOnThickness or CenterOnThickness, right distance for
			// LeftUpOnThickness or RightDownOnThickness, and bend width for LeftUpByWidth,
			// CenterOnThickness or RightDownOnThickness. For example, CenterOnThickness shows the
			// left distance and the width but not the right distance, while LeftUpOnThickness
			// shows both distances and no width.
			elements.Add(NumberElement.Create(m_feature.LeftSide, () => m_feature.LeftSide.Distance).SetLocalName(Strings.param_distanceSideL).SetTolerance(Service.dTol3d).SetMinValue(-5e+07).SetIdCommand(SmCommandId.param_distanceSideL)
			.SetVisibility(() => hasOneEdge() && (m_feature.BendLocationType == SheetSolidBendLocationType.LeftUpOnThickness || m_feature.BendLocationType == SheetSolidBendLocationType.CenterOnThickness)).Build());

			elements.Add(NumberElement.Create(m_feature.RightSide, () => m_feature.RightSide.Distance).SetLocalName(Strings.param_distanceSideR).SetTolerance(Service.dTol3d).SetMinValue(-5e+07).SetIdCommand(SmCommandId.param_distanceSideR)
				.SetVisibility(() => hasOneEdge() && (m_feature.BendLocationType == SheetSolidBendLocationType.LeftUpOnThickness || m_feature.BendLocationType == SheetSolidBendLocationType.RightDownOnThickness)).Build());

			elements.Add(NumberElement.Create(m_feature, () => m_feature.BendWidth).SetLocalName(Strings.param_bendWidth).SetTolerance(Service.dTol3d).SetIdCommand(SmCommandId.param_bendWidth)
				.SetVisibility(() => hasOneEdge() && (m_feature.BendLocationType == SheetSolidBendLocationType.LeftUpByWidth || m_feature.BendLocationType == SheetSolidBendLocationType.CenterOnThickness || m_feature.BendLocationType == SheetSolidBendLocationType.RightDownOnThickness)).Build());

			elements.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection).SetLocalName(Strings.param_invertDirection).SetIdCommand(SmCommandId.param_direction).Build());

			elements.Add(EnumElement.Create(m_feature, () => m_feature.LengthType).SetLocalName(Strings.param_lengthType).SetPrefix("enum_lengthType_").SetIdCommand(SmCommandId.param_lengthType).SetCategory(Strings.category_continuationOfBend).Build());

			// Each VariableElement binds a variable-id field of the feature together with a
			// property name taken from a property expression through Util.GetNameOf, rather than
			// from a written string; the numeric argument is passed through as given.
			elements.Add(new VariableElement(m_feature, () => m_feature.m_idVarLength, Util.GetNameOf(() => m_feature.Length),  1057, Strings.param_Length).SetCategory(Strings.category_continuationOfBend));

			elements.Add(EnumElement.Create(m_feature.Radius, () => m_feature.Radius.RadiusType).SetLocalName(Strings.param_radiusType).SetIdCommand(SmCommandId.param_radiusType).SetCategory(Strings.category_angleAndRadius).Build());

			// This form also passes Radius as the owning part next to the feature; the lower bound
			// of 0.0002 keeps zero and negative radii out of range.
			elements.Add(new VariableElement(m_feature, m_feature.Radius, () => m_feature.m_idVarRadius, Util.GetNameOf(() => m_feature.Radius.Length), 1068, Strings.param_Radius) { MinValue = 0.0002 }.SetCategory(Strings.category_angleAndRadius));

			elements.Add(EnumElement.Create(m_feature.Angle, () => m_feature.Angle.AngleType).SetLocalName(Strings.param_angleType).SetIdCommand(SmCommandId.param_angleType).SetCategory(Strings.category_angleAndRadius).Build());

			// Angle is capped at 360, and no lower bound is set in this call.
			elements.Add(new VariableElement(m_feature, m_feature.Angle, () => m_feature.m_idVarAngle, Util.GetNameOf(() => m_feature.Angle.Degree),1004, Strings.param_Angle) { Tolerance = 5.729577951308232e-05, MaxValue=360 }.SetCategory(Strings.category_angleAndRadius));

			elements.Add(EnumElement.Create(m_feature, () => m_feature.DisplacementType).SetLocalName(Strings.param_displacementType).SetIdCommand(SmCommandId.param_displacementType).SetCategory(Strings.category_locationBend).Build());

			// The displacement input is shown only for the LeftUp and RightDown displacement
			// types; any other type hides it.
			elements.Add(new VariableElement(m_feature, () => m_feature.m_idVarOffset, Util.GetNameOf(() => m_feature.Displacement), 1027, Strings.param_Displacement) { DoCheckVisibility = () => (m_feature.DisplacementType == SheetSolidDisplacementEdgeType.LeftUp || m_feature.DisplacementType == SheetSolidDisplacementEdgeType.RightDown) }.SetCategory(Strings.category_locationBend));

			// Coefficient accepts at most 1 with a 0.0001 tolerance; no minimum is set here.
			elements.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient).SetLocalName(Strings.param_Coefficient).SetTolerance(0.0001).SetMaxValue(1).SetIdCommand(SmCommandId.param_Coefficient).Build());

			elements.Add(BoolElement.Create(m_feature.LeftSide, () => m_feature.LeftSide.BendExtension).SetLocalName(Strings.param_bendExtensionLeft).SetIdCommand(SmCommandId.param_bendExtensionLeft).SetCategory(Strings.category_lateralFace).Build());

			// For each side, BendExtension switches between two groups. When it is off, the
			// bend-slope and slope variables, each limited to -90..90, are shown. When it is on,
			// they hide and the widening field shows instead. The right side repeats this pattern
			// with its own variable ids.
			elements.Add(new VariableElement(m_feature, m_feature.LeftSide, () => m_feature.m_idVarBendSlopeLeft, Util.GetNameOf(() => m_feature.LeftSide.BendSlope), 1082, Strings.param_bendSlopeLeft) { MinValue = -90, MaxValue = 90, DoCheckVisibility = () => !m_feature.LeftSide.BendExtension}.SetCategory(Strings.category_lateralFace));

			elements.Add(new VariableElement(m_feature, m_feature.LeftSide, () => m_feature.m_idVarSlopeLeft, Util.GetNameOf(() => m_feature.LeftSide.Slope), 1084, Strings.param_slopeLeft) { MinValue = -90, MaxValue = 90, DoCheckVisibility = () => !m_feature.LeftSide.BendExtension}.SetCategory(Strings.category_lateralFace));

			elements.Add(NumberElement.Create(m_feature.LeftSide, () => m_feature.LeftSide.Widening).SetLocalName(Strings.param_wideningLeft).SetTolerance(Service.dTol3d).SetMinValue(-5e+07).SetIdCommand(SmCommandId.param_wideningLeft).SetCategory(Strings.category_lateralFace)
				.SetVisibility(() => m_feature.LeftSide.BendExtension).Build());

			elements.Add(BoolElement.Create(m_feature.RightSide, () => m_feature.RightSide.BendExtension).SetLocalName(Strings.param_bendExtensionRight).SetIdCommand(SmCommandId.param_bendExtensionRight).SetCategory(Strings.category_lateralFace).Build());

			elements.Add(new VariableElement(m_feature, m_feature.RightSide, () => m_feature.m_idVarBendSlopeRight, Util.GetNameOf(() => m_feature.RightSide.BendSlope), 1083, Strings.param_bendSlopeRight) { MinValue = -90, MaxValue = 90, DoCheckVisibility = () => !m_feature.RightSide.BendExtension }.SetCategory(Strings.category_lateralFace));

			elements.Add(new VariableElement(m_feature, m_feature.RightSide, () => m_feature.m_idVarSlopeRight, Util.GetNameOf(() => m_feature.RightSide.Slope), 1085, Strings.param_slopeRight) { MinValue = -90, MaxValue = 90, DoCheckVisibility = () => !m_feature.RightSide.BendExtension}.SetCategory(Strings.category_lateralFace));

			elements.Add(NumberElement.Create(m_feature.RightSide, () => m_feature.RightSide.Widening).SetLocalName(Strings.param_wideningRight).SetTolerance(Service.dTol3d).SetMinValue(-5e+07).SetIdCommand(SmCommandId.param_wideningRight).SetCategory(Strings.category_lateralFace)
				.SetVisibility(() => m_feature.RightSide.BendExtension).Build());

			elements.Add(EnumElement.Create(m_feature, () => m_feature.OverlapingsProcessingType).SetLocalName(Strings.param_OverlappingsProcessing).SetIdCommand(SmCommandId.param_overlapingsProcessingType).SetPrefix("enum_").SetCategory(Strings.category_lateralFace).Build());

			// Gap width must be non-negative and appears only for WithoutOverlap or WithGap
			// overlap handling.
			elements.Add(NumberElement.Create(m_feature, () => m_feature.GapWidth).SetLocalName(Strings.param_widthSlot).SetTolerance(Service.dTol3d).SetMinValue(0).SetIdCommand(SmCommandId.param_gapWidth)
				.SetVisibility(() => m_feature.OverlapingsProcessingType == SheetSolidOverlapingsProcessingType.WithoutOverlap || m_feature.OverlapingsProcessingType == SheetSolidOverlapingsProcessingType.WithGap).SetCategory(Strings.category_lateralFace).Build());

			// Closing-corner elements are appended in begin, middle, end order, and each factory
			// call receives a predicate that returns true on every call.
			var fabClosingCorner = new ClosingCornerElenementFactory(m_feature);
			Func<bool> checkAllowBend = () => (true);
			foreach (var element in fabClosingCorner.CreateBegin(checkAllowBend))
				elements.Add(element);
			foreach (var element in fabClosingCorner.CreateMiddle(checkAllowBend))
				elements.Add(element);
			foreach (var element in fabClosingCorner.CreateEnd(checkAllowBend))
				elements.Add(element);

			// The four release details after this toggle are visible only while BendRelease.Allow
			// is set; ReleaseType at the end has no visibility predicate and stays shown.
			elements.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.Allow).SetLocalName(Strings.param_bendRelease).SetIdCommand(SmCommandId.param_bendRelease).SetCategory(Strings.category_freeing).Build());
			
			elements.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.RoundedFoldRelease).SetLocalName(Strings.param_roundedFoldRelease).SetIdCommand(SmCommandId.param_roundedFoldRelease).SetCategory(Strings.category_freeing).SetVisibility(() => m_feature.BendRelease.Allow).Build());
			
			elements.Add(NumberElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.WidthSlot).SetLocalName(Strings.param_widthSlot).SetTolerance(Service.dTol3d).SetIdCommand(SmCommandId.param_widthSlot).SetCategory(Strings.category_freeing).SetVisibility(() => m_feature.BendRelease.Allow).Build());
			
			elements.Add(NumberElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.DepthSlot).SetLocalName(Strings.param_depthSlot).SetTolerance(Service.dTol3d).SetIdCommand(SmCommandId.param_depthSlot).SetCategory(Strings.category_freeing).SetVisibility(() => m_feature.BendRelease.Allow).Build());
			
			elements.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.IncludeBendWidth).SetLocalName(Strings.param_includeBendWidth).SetIdCommand(SmCommandId.param_includeBendWidth).SetCategory(Strings.category_freeing).SetVisibility(() => m_feature.BendRelease.Allow).Build());

			elements.Add(EnumElement.Create(m_feature, () => m_feature.ReleaseType).SetLocalName(Strings.param_ReleaseType).SetCategory(Strings.category_freeing).SetIdCommand(SmCommandId.param_ReleaseType).Build());

			return elements;
		}
		/// <summary>
		/// Builds the dialog model from the passed builder, giving it this feature's title, dialog
		/// name and help key; the other arguments are fixed values.
		/// </summary>
		public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
		{
			return new SolidFeatureWindowViewModel(elementsBuilder, 320, 800, DialogStrings.title_bendEdge, "SmEdgeDialog", "SM_EDGE_HELP", String.Empty, true);
		}
	}
}
