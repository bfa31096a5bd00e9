/*
 * Builds the editing panel for an unbend feature. The constructor creates a fold selector seeded
 * with the fixed face and bend faces, and its callback stores the fixed face, the bend faces and
 * the click point on the feature. If the bend faces list element exists, the callback also
 * refreshes it. CreateUIElements creates that list element, whose delete actions are forwarded to
 * the selector, and a selector element that accepts multiple arguments.
 */
using VelleVel.Selectors;
using Pelvira;
using Pelvira.Mc3D;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Resources;
using VelleVel.UserInterface;
using Pelvira.UI.CLI;

namespace VelleVel
{
    class SmUnbendEditor : IEditor
    {
        #region data

        BendFacesElement m_BendFacesElem;

        readonly SmUnbend m_feature;
        readonly CLIDispatcher m_cLIDispatcher;
        ISelector m_foldSelector;


        #endregion

        public SmUnbendEditor(SmUnbend feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;
            m_foldSelector = selectorFactory.CreateForUnBend(m_feature.FaceID, m_feature.BendFaceIDs, m_feature, colorGraphics,
                e =>
                {
                    m_feature.FaceID = e.FaceID;
                    // ToList stores a new list built from the selection's fold faces.
                    m_feature.BendFaceIDs = e.FoldFaceIDs.ToList();
                    m_feature.ClickPoint = e.ClickPoint;
                    // m_BendFacesElem is assigned only in CreateUIElements, so a selection made
                    // before then updates the feature without refreshing any UI.
                    if (m_BendFacesElem != null)
                    {
                        m_BendFacesElem.UpdateUI();
                    }
                });
        }


        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            var UiElements = new List<IUiElementInfo>();

            //Fold
            m_BendFacesElem = new BendFacesElement(m_feature,
                () => m_feature.FaceID,
                () => m_feature.BendFaceIDs,
                (objID) => 
                {
                    // Deletions take effect only when the selector is a FoldSelector; otherwise
                    // the remove action does nothing.
                    if(m_foldSelector is FoldSelector foldsel)
                        foldsel.DeleteBendFaceSelection(objID);
                },
                () => 
                {
                    if (m_foldSelector is FoldSelector foldsel)
                        foldsel.DeleteAllBendFaces();
                },
                Strings.param_list_fixedFace,
                Strings.param_list_unbends
                );

            UiElements.Add(m_BendFacesElem);


            SelectorElement fslsel = SelectorElement.Create(m_foldSelector, m_cLIDispatcher).
                SetLocalName(Strings.selector_FixedFace_and_BendFaces).
                SetIdCommand(CommonCommands.foldSelector).
                Build();
            // Marked to take multiple arguments, so the fixed face and the bend faces can be
            // supplied through the one selector.
            fslsel.MultipleArgs = true;
            UiElements.Add(fslsel);

            return UiElements;
        }

        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            // Opens the unbend dialog at 350 by 286, using the width and height as the minimum
            // size.
            return new SolidFeatureWindowViewModel(elementsBuilder, 350, 286, DialogStrings.title_unbend, "SmUnbendDialog","SM_UNBEND_HELP", "", false, SolidFeatureWindowViewModel.eWindowMinSize.UseDefWidthHeight);
        }
    }
}
