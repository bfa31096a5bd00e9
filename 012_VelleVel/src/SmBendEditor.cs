/*
 * Builds the editing dialog for a sheet-metal bend feature. The constructor creates a bend
 * selector, and its callback writes the picked fixed face, bend faces and click point back into
 * the feature. CreateUIElements builds a face list element that reads those same feature
 * properties through getters and removes faces through the selector. It also builds a selector
 * element that accepts several arguments. Both halves share m_BendFacesElem, which the callback
 * refreshes once it exists, so picks made before CreateUIElements runs update only the feature.
 */
using Pelvira.Mc3D;
using Pelvira.UserInterface;
using VelleVel.Selectors;
using VelleVel.Services.Validation;
using System.Linq;

namespace VelleVel
{
    internal class SmBendEditor : IEditor
    {
        /// <summary>
        /// Stays null until CreateUIElements assigns it, so the selection callback checks for null
        /// before refreshing it.
        /// </summary>
        private BendFacesElement m_BendFacesElem;
        private readonly SmBend m_feature;
        private readonly CLIDispatcher m_cLIDispatcher;
        private ISelector m_foldSelector;

        public SmBendEditor(SmBend feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;

            // The feature's current face IDs seed the selector, so an existing bend starts with
            // its faces selected.
            m_foldSelector = selectorFactory.CreateForBend(m_feature.FaceID, m_feature.BendFaceIDs, m_feature, colorGraphics, e =>
            {
                m_feature.FaceID = e.FaceID;
                // ToList copies the fold face IDs into a new list owned by the feature instead of
                // keeping the event's sequence.
                m_feature.BendFaceIDs = e.FoldFaceIDs.ToList();
                m_feature.ClickPoint = e.ClickPoint;

                // Refreshes the face list so it shows the new selection. If the dialog elements
                // are not built yet, only the feature changes.
                if (m_BendFacesElem != null) { m_BendFacesElem.UpdateUI(); }
            });
        }

        public System.Collections.Generic.IEnumerable<IUiElementInfo> CreateUIElements()
        {
            System.Collections.Generic.List<IUiElementInfo> uiInfo = new System.Collections.Generic.List<IUiElementInfo>();

            // The getters are lambdas, so the element reads the feature's current IDs on each call
            // rather than a snapshot. Delete requests act only when the selector is a
            // FoldSelector; for any other ISelector they do nothing.
            m_BendFacesElem = new BendFacesElement(m_feature,
                () => { return m_feature.FaceID; },
                () => { return m_feature.BendFaceIDs; },
                (objID) =>
                {
                    if (m_foldSelector is FoldSelector foldSel)
                    { foldSel.DeleteBendFaceSelection(objID); }
                },
                () =>
                {
                    if (m_foldSelector is FoldSelector foldSel)
                    { foldSel.DeleteAllBendFaces(); }
                },
                Resources.Strings.param_list_fixedFace,
                Resources.Strings.param_list_unbends);
            uiInfo.Add(m_BendFacesElem);

            SelectorElement selectorElem = SelectorElement.Create(m_foldSelector, m_cLIDispatcher)
                                                          .SetLocalName(Resources.Strings.selector_FixedFace_and_BendingFaces)
                                                          .SetIdCommand(SmCommandId.selector_fixedFace)
                                                          .Build();
            // Set after Build because the builder chain above does not set it.
            selectorElem.MultipleArgs = true;
            uiInfo.Add(selectorElem);

            return uiInfo;
        }

        /// <summary>
        /// The fixed size is 350 by 286, and the minimum size uses UseDefWidthHeight.
        /// </summary>
        public UserInterface.SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new UserInterface.SolidFeatureWindowViewModel(
                elementsBuilder,
                350.0,
                286.0,
                Resources.DialogStrings.title_bend,
                "SmBendDialog",
                "SM_BEND_HELP",
                string.Empty,
                false,
                UserInterface.SolidFeatureWindowViewModel.eWindowMinSize.UseDefWidthHeight
                );
        }
    }
}
