/*
 * Builds the bead feature's parameter panel, where each element binds to a property or variable id
 * of the same SmBead and a sketch selector writes the picked sketch back into it. CreateUIElements
 * returns the elements in display order, and GetViewModel wraps a builder in a dialog model of
 * fixed size. Visibility lambdas read the feature each time they run, so the fields shown follow
 * the current bead and end types.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D;

namespace VelleVel;

internal class SmBeadEditor(SmBead feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, VelleVel.Selectors.SelectorFactory selectorFactory) : IEditor
{
	private readonly SmBead m_feature = feature;

	private readonly CLIDispatcher m_cLIDispatcher = cLIDispatcher;

	/// <summary>
	/// The selector starts from the feature's current sketch, and its callback assigns a newly
	/// picked sketch id straight onto the feature; it is created once per editor, so every
	/// CreateUIElements call shares it.
	/// </summary>
	private readonly ISelector m_selector = selectorFactory.CreateForBead(feature.SketchID, feature, colorGraphics, delegate(McObjectId sketchID)
	{
		feature.SketchID = sketchID;
	});

	public IEnumerable<IUiElementInfo> CreateUIElements()
	{
		List<IUiElementInfo> list = new List<IUiElementInfo>();
		list.Add(new VariableElement(m_feature, () => m_feature.m_idVarHeight, Util.GetNameOf<double>(() => m_feature.Height), 1050, VelleVel.Resources.Strings.param_Height));
		// Bottom width is shown only for rectangular beads.
		list.Add(NumberElement.Create(m_feature, () => m_feature.BottomWidth).SetLocalName(VelleVel.Resources.Strings.param_bottomWidth).SetTolerance(Service.dTol3d)
			.SetIdCommand(SmCommandId.param_bottomWidth)
			.SetVisibility(() => m_feature.BeadType == SheetSolidBeadType.Rect)
			.Build());
		VariableElement baseFilletRadiusElement = new VariableElement(m_feature, () => m_feature.m_idVarRadiusBase, Util.GetNameOf<double>(() => m_feature.BaseFilletRadius), 1009, VelleVel.Resources.Strings.param_baseFilletRadius);
		baseFilletRadiusElement.Tolerance = 5.729577951308232E-05;
		list.Add(baseFilletRadiusElement);
		VariableElement bottomFilletRadiusElement = new VariableElement(m_feature, () => m_feature.m_idVarRadiusBottom, Util.GetNameOf<double>(() => m_feature.BottomFilletRadius), 1012, VelleVel.Resources.Strings.param_bottomFilletRadius);
		bottomFilletRadiusElement.Tolerance = 5.729577951308232E-05;
		list.Add(bottomFilletRadiusElement);
		VariableElement angleElement = new VariableElement(m_feature, () => m_feature.m_idVarAngle, Util.GetNameOf<double>(() => m_feature.Angle), 1004, VelleVel.Resources.Strings.param_Angle);
		angleElement.MaxValue = 90.0;
		angleElement.Tolerance = 5.729577951308232E-05;
		// Angle is capped at 90 and stays hidden unless the bead type is Rect or Cone.
		angleElement.DoCheckVisibility = () => m_feature.BeadType == SheetSolidBeadType.Rect || m_feature.BeadType == SheetSolidBeadType.Cone;
		list.Add(angleElement);
		VariableElement gapElement = new VariableElement(m_feature, () => m_feature.m_idVarGap, Util.GetNameOf<double>(() => m_feature.Gap), 1098, VelleVel.Resources.Strings.param_gap);
		// Gap is shown only for open-ended beads.
		gapElement.DoCheckVisibility = () => m_feature.EndType == SheetSolidBeadEndType.Open;
		list.Add(gapElement);
		list.Add(BoolElement.Create(m_feature, () => m_feature.IsReverse).SetLocalName(VelleVel.Resources.Strings.param_reverse).SetIdCommand(SmCommandId.param_reverse)
			.Build());
		list.Add(EnumElement.Create(m_feature, () => m_feature.BeadType).SetLocalName(VelleVel.Resources.Strings.param_beadType).SetIdCommand(SmCommandId.param_beadType)
			.Build());
		list.Add(EnumElement.Create(m_feature, () => m_feature.EndType).SetLocalName(VelleVel.Resources.Strings.param_endType).SetIdCommand(SmCommandId.param_endType)
			.Build());
		list.Add(SelectorElement.Create(m_selector, m_cLIDispatcher).SetLocalName(VelleVel.Resources.Strings.selector_sketch).SetIdCommand(SmCommandId.selector_sketch)
			.Build());
		return list;
	}

	public VelleVel.UserInterface.SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
	{
		// The dialog is 300 by 480, and the last two strings are handed to the view model as they
		// stand.
		return new VelleVel.UserInterface.SolidFeatureWindowViewModel(elementsBuilder, 300.0, 480.0, VelleVel.Resources.DialogStrings.title_bead, "SmBeadDialog", "SM_BEAD_HELP");
	}
}
