/*
 * Builds the editing panel for a sheet solid feature made from a sketch profile. The constructor
 * creates a single sketch selector, and its callback stores the selected profile's ID through
 * OnSetProfileID. Most element visibility depends on three things: whether a profile is set,
 * whether the contour is closed, and whether ExtrusionType is Both. ExtrusionDepthSide1 and
 * ExtrusionDepthSide2 therefore each appear as two elements with different labels, and at most one
 * of each pair is shown. GetViewModel supplies the dialog view model.
 */
using Pelvira;
using Pelvira.Mc3D;
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Resources;
using VelleVel.UserInterface;
using Pelvira.UI.CLI;
using VelleVel.Selectors;

namespace VelleVel
{
    class SmSheetSolidEditor : IEditor
    {
        readonly SmSheetSolid m_feature;
        readonly CLIDispatcher m_cLIDispatcher;
        /// <summary>
        /// Seeded from OnGetProfileID in the constructor and handed to the selector element added
        /// last.
        /// </summary>
        ISelector m_selector;

        public SmSheetSolidEditor(SmSheetSolid feature, CLIDispatcher cLIDispatcher, ProfileCache profileCache, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;
            // The callback receives a profile object and stores only its ID, so the feature keeps
            // a reference by ID rather than the profile itself.
            m_selector = selectorFactory.CreateForSheetSolid(m_feature.OnGetProfileID(), m_feature, profileCache, profile => m_feature.OnSetProfileID(profile.ID));
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            var UiElements = new List<IUiElementInfo>();

            // Despite its name, this element edits Thickness, and it is shown only for an open
            // contour once a profile is set.
            VariableElement sketchElem = new VariableElement(m_feature,
                 () => m_feature.m_idVarThickness,
                 Pelvira.Util.GetNameOf(() => m_feature.Thickness),
                 Commands.id_SheetThickness,
                 Strings.param_thickness);
            // While no profile is set, every VariableElement in this editor is hidden, because all
            // of their predicates begin with the null-ID check.
            sketchElem.DoCheckVisibility = () => !m_feature.OnGetProfileID().IsNull && !m_feature.IsClosedContour;
            UiElements.Add(sketchElem);

            //SmSheetSolid.ExtrusionDepthSide1 CloseContour
            VariableElement closedSketchElem1 = new VariableElement(m_feature,
                 () => m_feature.m_idVarDist1,
                 Pelvira.Util.GetNameOf(() => m_feature.ExtrusionDepthSide1),
                 Commands.id_SheetDist1,
                 Strings.param_thickness);
            // For a closed contour, side 1 depth is labelled as thickness; the open-contour
            // element further down binds the same variable and command but uses the distance
            // label.
            closedSketchElem1.DoCheckVisibility = () => !m_feature.OnGetProfileID().IsNull && m_feature.IsClosedContour;
            UiElements.Add(closedSketchElem1);

            //SmSheetSolid.ExtrusionDepthSide2 CloseContour
            VariableElement closedSketchElem2 = new VariableElement(m_feature,
                 () => m_feature.m_idVarDist2,
                 Pelvira.Util.GetNameOf(() => m_feature.ExtrusionDepthSide2),
                 Commands.id_SheetDist2,
                 Strings.param_thickness2);
            // The second side appears only when ExtrusionType is Both; for example, a closed
            // contour set to Forward shows just side 1.
            closedSketchElem2.DoCheckVisibility = () => !m_feature.OnGetProfileID().IsNull && m_feature.IsClosedContour && m_feature.ExtrusionType == SheetSolidExtrusionType.Both;
            UiElements.Add(closedSketchElem2);


            //SmSheetSolid.ExtrusionDepthSide1 OpenContour
            VariableElement openSketchElem1 = new VariableElement(m_feature,
                 () => m_feature.m_idVarDist1,
                 Pelvira.Util.GetNameOf(() => m_feature.ExtrusionDepthSide1),
                 Commands.id_SheetDist1,
                 Strings.param_distance);
            openSketchElem1.DoCheckVisibility = () => !m_feature.OnGetProfileID().IsNull && !m_feature.IsClosedContour;
            UiElements.Add(openSketchElem1);

            //SmSheetSolid.ExtrusionDepthSide2 OpenContour
            VariableElement openSketchElem2 = new VariableElement(m_feature,
                 () => m_feature.m_idVarDist2,
                 Pelvira.Util.GetNameOf(() => m_feature.ExtrusionDepthSide2),
                 Commands.id_SheetDist2,
                 Strings.param_distance2);
            // The open-contour second side uses the same Both rule as the closed pair, so the two
            // side-2 elements differ only in their contour check and label.
            openSketchElem2.DoCheckVisibility = () => !m_feature.OnGetProfileID().IsNull && !m_feature.IsClosedContour && m_feature.ExtrusionType == SheetSolidExtrusionType.Both;
            UiElements.Add(openSketchElem2);


            //SmSheetSolid.ExtrusionType
            UiElements.Add(EnumElement.Create(m_feature, () => m_feature.ExtrusionType).
                SetLocalName(Strings.param_extrusionType).
                SetIdCommand(Commands.id_extrusionType).
                UseButton().
                UseData(new DataInfo[]
                {
                new DataInfo(Commands.enum_extrusionType_Forward, Strings.enum_extrusionType_Forward, SheetSolidExtrusionType.Forward, ImageStorage.DirectionRight),
                new DataInfo(Commands.enum_extrusionType_Reverse, Strings.enum_extrusionType_Reverse, SheetSolidExtrusionType.Reverse, ImageStorage.DirectionLeft),
                new DataInfo(Commands.enum_extrusionType_Both, Strings.enum_extrusionType_Both, SheetSolidExtrusionType.Both, ImageStorage.DirectionLeftRight),
                new DataInfo(Commands.enum_extrusionType_MiddlePlane, Strings.enum_extrusionType_MiddlePlane, SheetSolidExtrusionType.MiddlePlane, ImageStorage.DirectionLeftDownRightDown),
                }).
                Build());

            //SmSheetSolid.Coefficient
            UiElements.Add(NumberElement.Create(
                m_feature,
                () => m_feature.Coefficient).
                SetLocalName(Strings.param_Coefficient).
                SetTolerance(1e-4).
                SetMaxValue(1.0).
                SetIdCommand(Commands.id_SheetCoefficient).
                Build());

            //SmSheetSolid.Radius
            VariableElement radiusElem = new VariableElement(m_feature,
                 () => m_feature.m_idVarRadius,
                 Pelvira.Util.GetNameOf(() => m_feature.Radius),
                 Commands.id_Radius,
                 Strings.param_Radius);
            // Radius follows the same open-contour-with-profile rule as Thickness.
            radiusElem.DoCheckVisibility = () => !m_feature.OnGetProfileID().IsNull && !m_feature.IsClosedContour;
            radiusElem.Tolerance = 5.729577951308232e-05;
            UiElements.Add(radiusElem);

            //SmSheetSolid.IsReversedDirection
            UiElements.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection).
               SetLocalName(Strings.param_invertDirection).
               SetIdCommand(Commands.id_reverseDirection).
               SetVisibility(() => !m_feature.IsClosedContour).
               Build());

            // The sketch selector is added last and has no visibility predicate, so a profile can
            // be chosen before any other element appears.
            UiElements.Add(SelectorElement.Create(m_selector, m_cLIDispatcher).
                SetLocalName(Strings.selector_sketch).
                SetIdCommand(CommonCommands.sketchSelector).
                Build());
            return UiElements;
        }

        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            // Opens the sheet solid dialog at 308 by 350, with the flag set to false and the
            // default-or-XAML minimum size mode.
            return new SolidFeatureWindowViewModel(elementsBuilder, 308, 350, DialogStrings.title_sheetSolid, "SmSheetSolidDialog", "SM_SHEET_SOLID_HELP", "", false, SolidFeatureWindowViewModel.eWindowMinSize.eDefValueOrXAML);
        }
    }
}
