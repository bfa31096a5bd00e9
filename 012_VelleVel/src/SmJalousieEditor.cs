/*
 * Supplies the panel for a sheet-metal jalousie feature. The constructor asks the selector factory
 * for a sketch selector seeded with the current SketchID, and its callback writes the picked id
 * straight back into the feature. CreateUIElements returns, in a fixed order, the width, height
 * and fillet-radius variables, the numeric and boolean options, the height-type enum and that
 * selector. GetViewModel wraps an element builder into the jalousie dialog model.
 */
using VelleVel.Selectors;
using System.Collections.Generic;
using VelleVel.UserInterface;
using System.Windows.Controls;
using Pelvira.Mc3D;
using Pelvira;
using Pelvira.DatabaseServices;
using VelleVel.Resources;
using Pelvira.Expressions;

namespace VelleVel
{
	class SmJalousieEditor : IEditor
	{
		readonly SmJalousie m_feature;
		readonly CLIDispatcher m_cLIDispatcher;
		private readonly ISelector m_sketchSelector;

		public SmJalousieEditor(SmJalousie feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
		{
			m_feature = feature;
			m_cLIDispatcher = cLIDispatcher;
			// The callback only assigns the picked sketch id to the feature. The selector is built
			// once here and shared by every panel that CreateUIElements produces.
			m_sketchSelector = selectorFactory.CreateForJalousie(m_feature.SketchID, m_feature, colorGraphics, (e) => m_feature.SketchID = e);
		}
		public IEnumerable<IUiElementInfo> CreateUIElements()
		{
			var elements = new List<IUiElementInfo>();

			// Width's lower limit comes from a delegate that calls GetMetalThickness, so it
			// follows the material thickness at the moment the limit is checked rather than being
			// a fixed number.
			elements.Add(new VariableElement(m_feature, () => m_feature.m_idVarWidth, Util.GetNameOf(() => m_feature.Width), 1094, Strings.param_Width) { DoGetDynamicMinimalValue = () => m_feature.GetMetalThickness() });
			elements.Add(new VariableElement(m_feature, () => m_feature.m_idVarHeight, Util.GetNameOf(() => m_feature.Height), 1050, Strings.param_Height));
			elements.Add(new VariableElement(m_feature, () => m_feature.m_idVarRadius, Util.GetNameOf(() => m_feature.FilletRadius), 1041, Strings.param_filletRadius));

			// Coefficient is capped at 1 with a 0.0001 tolerance; no minimum is set here.
			elements.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient).SetLocalName(Strings.param_Coefficient).SetTolerance(0.0001).SetMaxValue(1).SetIdCommand(SmCommandId.param_Coefficient).Build());

			elements.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection).SetLocalName(Strings.param_reverse).SetIdCommand(SmCommandId.param_reverse).Build());

			elements.Add(BoolElement.Create(m_feature, () => m_feature.IsOppositeSide).SetLocalName(Strings.param_Side).SetIdCommand(SmCommandId.param_Side).Build());

			// The normal-to-thickness option is hidden while IsStretching is on and shown when it
			// is off.
			elements.Add(BoolElement.Create(m_feature, () => m_feature.IsNormToThick).SetLocalName(Strings.param_normToThick).SetIdCommand(SmCommandId.param_normToThick).SetVisibility(()=>!m_feature.IsStretching).Build());

			elements.Add(BoolElement.Create(m_feature, () => m_feature.IsStretching).SetLocalName(Strings.param_stretching).SetIdCommand(SmCommandId.param_stretching).Build());

			elements.Add(EnumElement.Create(m_feature, () => m_feature.HeightType).SetLocalName(Strings.param_heightType).SetIdCommand(SmCommandId.param_heightType).Build());

			elements.Add(SelectorElement.Create(m_sketchSelector, m_cLIDispatcher).SetLocalName(Strings.selector_sketch).SetIdCommand(SmCommandId.selector_sketch).Build());

			return elements;
		}
		public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
		{
			return new SolidFeatureWindowViewModel(elementsBuilder, 300, 420, DialogStrings.title_jalousie, "SmJalousieDialog", "SM_JALOUSIE_HELP", string.Empty, false);
		}
	}
}
