/*
 * Builds the editing panel for a sheet-solid feature based on one sketch contour. The constructor
 * creates a single contour selector seeded from OnGetProfileID; its callback hands the picked
 * profile's ID to OnSetProfileID. CreateUIElements switches most visibility on IsClosedContour and
 * ExtrusionType. With a closed contour the two extrusion depths appear under thickness labels;
 * with an open one, thickness, distances, bend radius and the reverse flag appear. GetViewModel
 * supplies the dialog title, dialog name and help key.
 */
namespace VelleVel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VelleVel.Resources;
    using VelleVel.Selectors;
    using VelleVel.UserInterface;
    using Pelvira;
    using Pelvira.Mc3D;

    /// <summary>
    /// Класс редактора для фичи <see cref="SmSheetSolid"/>.
    /// </summary>
    class SmSheetSolidEditor : IEditor
    {
        #region Fields

        /// <summary>
        /// Feature shared by all elements and visibility predicates; it is fixed for the editor's
        /// lifetime.
        /// </summary>
        private readonly SmSheetSolid m_feature;

        /// <summary>
        ///  Вспомогательный класс для отправки комманд.
        /// </summary>
        private readonly CLIDispatcher m_cLIDispatcher;

        /// <summary>
        /// Объект для выбора контура «Default» и «Default_Reverse».
        /// </summary>
        private ISelector m_selector;

        #endregion Fields

        #region ConstructorDestructor

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="feature"> Редактируемая фича. </param>
        /// <param name="cLIDispatcher"> CLIDispatcher. </param>
        public SmSheetSolidEditor(SmSheetSolid feature, CLIDispatcher cLIDispatcher, ProfileCache profileCache, VelleVel.Selectors.SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;
            // Here the callback receives a profile object rather than an id, and only its ID is
            // passed on to the feature.
            m_selector = selectorFactory.CreateForSheetSolid(m_feature.OnGetProfileID(), m_feature, profileCache, (profile) => m_feature.OnSetProfileID(profile.ID));
        }

        #endregion ConstructorDestructor

        #region Properties

        #endregion Properties

        #region Methods

        /// <inheritdoc/>
        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            List<IUiElementInfo> elements = [];

            // Thickness applies only to an open contour; with a closed contour, the depth inputs
            // labelled as thicknesses take its place.
            VariableElement th = new(m_feature, () => m_feature.m_idVarThickness,
                Pelvira.Util.GetNameOf(() => m_feature.Thickness),
                CommandId.editor_thickness,
                Strings.param_thickness);
            th.DoCheckVisibility = () => !m_feature.IsClosedContour;
            elements.Add(th);

            // h1 and distance1 bind the same m_idVarDist1 variable and command id under
            // complementary IsClosedContour conditions, so exactly one of them is visible and only
            // the label differs; h2 and distance2 pair up the same way for side two.
            VariableElement h1 = new VariableElement(m_feature, () => m_feature.m_idVarDist1,
                Pelvira.Util.GetNameOf(() => m_feature.ExtrusionDepthSide1),
                CommandId.editor_sheetSolid1,
                Strings.param_thickness);
            h1.DoCheckVisibility = () => m_feature.IsClosedContour;
            elements.Add(h1);

            VariableElement h2 = new VariableElement(m_feature, () => m_feature.m_idVarDist2,
                Pelvira.Util.GetNameOf(() => m_feature.ExtrusionDepthSide2),
                CommandId.editor_sheetSolid2,
                Strings.param_thickness2);
            // The second side appears only when ExtrusionType is Both; for example, a closed
            // contour extruded Forward shows h1 but not h2.
            h2.DoCheckVisibility = () => (m_feature.IsClosedContour) && (m_feature.ExtrusionType == SheetSolidExtrusionType.Both);
            elements.Add(h2);

            VariableElement distance1 = new VariableElement(m_feature, () => m_feature.m_idVarDist1,
                Pelvira.Util.GetNameOf(() => m_feature.ExtrusionDepthSide1),
                CommandId.editor_sheetSolid1,
                Strings.param_distance);
            distance1.DoCheckVisibility = () => !m_feature.IsClosedContour;
            elements.Add(distance1);

            VariableElement distance2 = new VariableElement(m_feature, () => m_feature.m_idVarDist2,
                Pelvira.Util.GetNameOf(() => m_feature.ExtrusionDepthSide2),
                CommandId.editor_sheetSolid2,
                Strings.param_distance2);
            distance2.DoCheckVisibility = () => (!m_feature.IsClosedContour) && (m_feature.ExtrusionType == SheetSolidExtrusionType.Both);
            elements.Add(distance2);

            // Shown as buttons; each DataInfo ties one enum value to its own command id, label and
            // image, so Forward, Reverse, Both and Symmetry can each be chosen directly.
            elements.Add(EnumElement.Create(m_feature, () => m_feature.ExtrusionType)
                .SetLocalName(Strings.param_extrusionType)
                .SetIdCommand(CommandId.extrusionType)
                .UseButton()
                .UseData(
                    new DataInfo(CommandId.extrusionType_forvard, Strings.enum_extrusionType_Forward, SheetSolidExtrusionType.Forward, ImageStorage.DirectionRight),
                    new DataInfo(CommandId.extrusionType_revers, Strings.enum_extrusionType_Reverse, SheetSolidExtrusionType.Reverse, ImageStorage.DirectionLeft),
                    new DataInfo(CommandId.extrusionType_both, Strings.enum_extrusionType_Both, SheetSolidExtrusionType.Both, ImageStorage.DirectionLeftRight),
                    new DataInfo(CommandId.extrusionType_symmetry, Strings.enum_extrusionType_MiddlePlane, SheetSolidExtrusionType.Symmetry, ImageStorage.DirectionLeftDownRightDown))
                .Build());

            // Coefficient has an upper bound of 1 and a tolerance of 0.0001; no lower bound is set
            // here.
            elements.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient)
                .SetLocalName(Strings.param_Coefficient)
                .SetTolerance(0.0001)
                .SetMaxValue(1)
                .SetIdCommand(CommandId.editor_coefficient)
                .Build());

            // Bend radius and the reverse-direction flag below apply only to an open contour.
            VariableElement r = new(m_feature, () => m_feature.m_idVarRadius,
                Pelvira.Util.GetNameOf(() => m_feature.Radius),
                CommandId.editor_bendRadius,
                Strings.param_Radius);
            r.DoCheckVisibility = () => !m_feature.IsClosedContour;
            r.Tolerance = 180 / Math.PI / 1_000_000;
            elements.Add(r);

            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection)
                .SetLocalName(Strings.param_invertDirection)
                .SetIdCommand(CommandId.isReversedDirection)
                .SetVisibility(() => !m_feature.IsClosedContour)
                .Build());

            // The contour selector is added last, so it ends the element list.
            var contourSelElement = SelectorElement.Create(m_selector, m_cLIDispatcher)
                .SetLocalName(Strings.selector_sketch)
                .SetIdCommand(CommandId.sketch)
                .Build();
            elements.Add(contourSelElement);

            return elements;
        }

        /// <inheritdoc/>
        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new(elementsBuilder,
            300, 340,
            DialogStrings.title_sheetSolid, "SmSheetSolidDialog",
            "SM_SHEET_SOLID_HELP", "");
        }

        #endregion Methods

    }
}
