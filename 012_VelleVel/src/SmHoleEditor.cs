/*
 * Presents the panel for a sheet-metal hole feature. The constructor seeds a contour selector with
 * the feature's current profile and subscribes to its Select event, so each new pick overwrites
 * ProfileID. CreateUIElements yields cutting, thickness and direction controls, followed by the
 * sketch selector. GetViewModel wraps an element builder into the hole dialog model.
 */
using VelleVel.Selectors;
using System.Collections.Generic;
using VelleVel.UserInterface;
using Pelvira.Mc3D;
using System.Windows.Controls;
using VelleVel.Resources;
using Pelvira.Expressions;
using Pelvira;

namespace VelleVel
{
	class SmHoleEditor : IEditor
	{
		readonly SmHole m_feature;
		readonly CLIDispatcher m_cLIDispatcher;
		private SpaceContourSelector m_profileSelector;
		
		public SmHoleEditor(SmHole feature, CLIDispatcher cLIDispatcher)
		{
			m_feature = feature;
			m_cLIDispatcher = cLIDispatcher;
			m_profileSelector = new SpaceContourSelector(m_feature.ProfileID, feature);
			m_profileSelector.Select += (s, e) => { m_feature.ProfileID = e.SketchProfileId; };
		}
		/// <summary>
		/// Uses yield return, so the elements are created lazily and every enumeration builds fresh
		/// element objects.
		/// </summary>
		public IEnumerable<IUiElementInfo> CreateUIElements()
		{
			yield return BoolElement.Create(m_feature, () => m_feature.IsCutting).SetLocalName(Strings.param_cutting).SetIdCommand(SmCommandId.param_cutting).SetVisibility(() => true).Build();
			yield return BoolElement.Create(m_feature, () => m_feature.InThickness).SetLocalName(Strings.param_inThickness).SetIdCommand(SmCommandId.param_inThickness).SetVisibility(()=>m_feature.IsAvailableInThickness).Build();
			// Direction and thickness are hidden only when InThickness is set and the feature also
			// reports it as available. For instance, with InThickness on but
			// IsAvailableInThickness false, both stay visible.
			yield return BoolElement.Create(m_feature, () => m_feature.IsOppositeDirection).SetLocalName(Strings.param_invertDirection).SetIdCommand(SmCommandId.param_oppositeDirection).SetVisibility(()=>!m_feature.InThickness || !m_feature.IsAvailableInThickness).Build();
			yield return NumberElement.Create(m_feature, () => m_feature.Thickness).SetLocalName(Strings.param_thickness).SetTolerance(Service.dTol3d).SetIdCommand(SmCommandId.param_thickness).SetVisibility(()=>!m_feature.InThickness || !m_feature.IsAvailableInThickness).Build();
			yield return SelectorElement.Create(m_profileSelector, m_cLIDispatcher).SetLocalName(Strings.selector_sketch).SetIdCommand(SmCommandId.selector_sketch).Build();
		}
		public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
		{
			return new SolidFeatureWindowViewModel(elementsBuilder, 300, 300, DialogStrings.title_hole, "SmHoleDialog", "SM_HOLE_HELP", string.Empty, false);
		}
	}
}
