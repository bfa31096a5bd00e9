/*
 * Gives the bend feature a panel with a single selector, which picks a fixed face and the faces to
 * fold. The selector's callback copies the face id, fold face ids and click point onto the SmBend.
 */
using Pelvira;
using Pelvira.Mc3D;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Resources;
using VelleVel.Selectors;
using VelleVel.UserInterface;

namespace VelleVel
{
	class SmBendEditor : IEditor
	{
		SmBend m_feature;
		CLIDispatcher m_cLIDispatcher;

		ISelector m_foldSelector;

		public SmBendEditor(SmBend feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
		{
			m_feature = feature;
			m_cLIDispatcher = cLIDispatcher;

			// The selector is seeded with the feature's current face and fold faces. ToList stores
			// the picked fold faces in a new list held by the feature.
			m_foldSelector = selectorFactory.CreateForBend(m_feature.FaceID, m_feature.BendFaceIDs, m_feature, colorGraphics, e =>
			 {
				m_feature.FaceID = e.FaceID;
				m_feature.BendFaceIDs = e.FoldFaceIDs.ToList();
				m_feature.ClickPoint = e.ClickPoint;
			 });
		}

		public IEnumerable<IUiElementInfo> CreateUIElements()
		{
			var foldSelector = SelectorElement.Create(m_foldSelector, m_cLIDispatcher)
				.SetLocalName(VelleVel.Resources.Strings.selector_FixedFace_and_BendingFaces)
				.SetIdCommand(10003)
				.Build();

			// MultipleArgs is set on the element returned by Build, after the builder chain
			// completes.
			foldSelector.MultipleArgs = true;

			return new List<SelectorElement>() { foldSelector };
		}

		public VelleVel.UserInterface.SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
		{
			return new VelleVel.UserInterface.SolidFeatureWindowViewModel(elementsBuilder, 300, 450, VelleVel.Resources.DialogStrings.title_bend, "SmBendDialog", "SM_BEND_HELP");
		}
	}
}
