/*
 * Builds the editing panel for an unbend feature from a single selector. The constructor seeds the
 * selector with the feature's current face id and bend-face ids. Its callback writes the fixed
 * face, the fold faces and the click point back to the feature in one step. CreateUIElements
 * returns only that selector element, flagged for multiple arguments, and GetViewModel supplies
 * the dialog title, dialog name and help key.
 */
namespace VelleVel
{
    using System.Collections.Generic;
    using System.Linq;
    using VelleVel.Resources;
    using VelleVel.Selectors;
    using VelleVel.UserInterface;
    using Pelvira;
    using Pelvira.Mc3D;
    using Pelvira.DatabaseServices.StandardObjects;
    using Pelvira.Geometry;

    /// <summary>
    /// Класс редактора для фичи <see cref="SmUnbend"/>.
    /// </summary>
    class SmUnbendEditor : IEditor
    {
        #region Fields

        private readonly SmUnbend m_feature;

        /// <summary>
        ///  Вспомогательный класс для отправки комманд.
        /// </summary>
        private readonly CLIDispatcher m_cLIDispatcher;

        /// <summary>
        /// Объект для выбора грани очага отгиба и граней, к которым выполняется отгиб.
        /// </summary>
        private ISelector m_foldSelector;

        #endregion Fields

        #region ConstructorDestructor

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="feature"> Редактируемая фича. </param>
        /// <param name="cLIDispatcher"> CLIDispatcher. </param>
        public SmUnbendEditor(SmUnbend feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, VelleVel.Selectors.SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;
            // ToList copies the picked fold faces into a new list for BendFaceIDs; the three
            // assignments run in one callback, so face, bend faces and click point always come
            // from the same pick.
            m_foldSelector = selectorFactory.CreateForUnBend(
                m_feature.FaceID,
                m_feature.BendFaceIDs,
                m_feature,
                colorGraphics,
                (e) => { m_feature.FaceID = e.FaceID; m_feature.BendFaceIDs = e.FoldFaceIDs.ToList(); m_feature.ClickPoint = e.ClickPoint; });
        }

        #endregion ConstructorDestructor

        #region Properties


        #endregion Properties

        #region Methods

        /// <inheritdoc/>
        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            var element = SelectorElement.Create(m_foldSelector, m_cLIDispatcher)
                .SetLocalName(Strings.selector_FixedFace_and_BendFaces)
                .SetIdCommand(CommandId.foldSelector)
                .Build();
            // Set on the built element after Build; this one selector yields a fixed face together
            // with a list of fold faces.
            element.MultipleArgs = true;

            return new[] { element };

        }

        /// <inheritdoc/>
        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new(
                elementsBuilder,
                300, 450,
                DialogStrings.title_unbend, "SmUnbendDialog",
                "SM_UNBEND_HELP", string.Empty);
        }

        #endregion Methods

    }
}
