/*
 * Builds the editing panel for a ruled sheet solid feature. The constructor creates a profile
 * selector and a surface selector, and each writes the chosen ID straight back onto the feature.
 * CreateUIElements returns a list of element descriptions, each bound to a feature property
 * through a lambda. Visibility predicates switch groups of elements on the feature's current
 * state: ExtrusionType (Surface or ParallelPlanes), IsContourClosed and IsContourCircle, and the
 * gap's ShiftType. GetViewModel wraps an elements builder in the dialog view model.
 */
using Pelvira;
using Pelvira.Mc3D;
using System.Collections.Generic;
using VelleVel.Selectors;
using VelleVel.Resources;
using VelleVel.UserInterface;
using Pelvira.UI.CLI;
using static VelleVel.Selectors.ProfileSelector;

namespace VelleVel
{
    /// <summary>
    /// The ruled-solid editor also holds two pairs of gap elements bound to the same Gap property.
    /// The two ShiftType enum elements have mutually exclusive visibility on IsContourCircle, and
    /// the circle variant adds gsAngle to the Extremum and gsRatio options. The three ShiftValue
    /// elements share one property but differ in command ID and converter, and ShiftType picks
    /// which one shows. Example: a closed circular contour with ShiftType gsAngle shows the degree
    /// element with a maximum of 360. A closed non-circular contour with gsAngle matches none of
    /// the three predicates.
    /// </summary>
    class SmRuledSolidEditor : IEditor
    {
        #region data
        /// <summary>
        /// The feature being edited; every element and both selector callbacks read or write this
        /// one instance.
        /// </summary>
        readonly SmRuledSolid m_feature;
        readonly CLIDispatcher m_cLIDispatcher;
        /// <summary>
        /// Chooses the sketch profile; built once in the constructor and shared with the sketch
        /// selector element.
        /// </summary>
        ISelector m_profileSelector;
        /// <summary>
        /// Chooses the face used when ExtrusionType is Surface.
        /// </summary>
        ISelector m_surfaceSelector;
        #endregion

        public SmRuledSolidEditor(SmRuledSolid feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, ProfileCache profileCache, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;

            // The selector starts from the feature's current FaceID, and its callback assigns the
            // picked face to FaceID, so a selection changes the feature without any further step
            // here.
            m_surfaceSelector = selectorFactory.CreateSurfaceSelectorForRuled(m_feature.FaceID, m_feature, colorGraphics, e => m_feature.FaceID = e);
            // Same pattern for the profile: the current ProfileID seeds the selector, and each
            // selection overwrites ProfileID.
            m_profileSelector = selectorFactory.CreateForRuled(m_feature.ProfileID, m_feature, profileCache, e => m_feature.ProfileID = e);
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            // Elements are added in display order, and segmentation elements are appended at the
            // end.
            var UiElements = new List<IUiElementInfo>();

            //Sketch
            UiElements.Add(SelectorElement.Create(m_profileSelector, m_cLIDispatcher).
                SetLocalName(Strings.selector_sketch).
                SetIdCommand(CommonCommands.sketchSelector).
                Build());


            //BasePlane

            UiElements.Add(SelectorElement.Create(m_surfaceSelector, m_cLIDispatcher).
                SetLocalName(Strings.selector_surface).
                SetIdCommand(CommonCommands.selectFace).
                SetVisibility(() => m_feature.ExtrusionType == SheetSolidRuledExtrusionType.Surface).
                Build());



            //Thickness
            VariableElement thicknessElem = new VariableElement(m_feature,
                () => m_feature.m_idVarThickness,
                Pelvira.Util.GetNameOf(() => m_feature.Thickness),
                Commands.id_SheetThickness,
                Strings.param_thickness);
            // The variable lambda supplies the ID of the linked variable, and the name taken from
            // the Thickness expression identifies the property being edited.
            UiElements.Add(thicknessElem);



            //Radius
            VariableElement radiusElem = new VariableElement(m_feature,
                () => m_feature.m_idVarRadius,
                Pelvira.Util.GetNameOf(() => m_feature.Radius),
                Commands.id_Radius,
                Strings.param_Radius);
            UiElements.Add(radiusElem);

            //CylindricBends
            UiElements.Add(BoolElement.Create(m_feature, () => m_feature.IsCylindricBends).
               SetLocalName(Strings.param_cykBends).
               SetIdCommand(Commands.id_cylBends).
               Build());

            //ExtrustionType
            UiElements.Add(EnumElement.Create(m_feature, () => m_feature.ExtrusionType).
                SetLocalName(Strings.param_extrusionType).
                SetIdCommand(Commands.id_extrusionType).
                Build());

            //IsOppositeDirection
            UiElements.Add(BoolElement.Create(m_feature, () => m_feature.IsOppositeDirection).
               SetLocalName(Strings.param_oppositeDirection).
               SetIdCommand(Commands.id_OppositeDirection).
               SetVisibility(() => m_feature.ExtrusionType == SheetSolidRuledExtrusionType.ParallelPlanes).
               Build());

            //ChangeDirection
            UiElements.Add(BoolElement.Create(m_feature, () => m_feature.ChangeDirection).
               SetLocalName(Strings.param_ruledBase_changeDirection).
               SetIdCommand(Commands.id_change_direction).
               Build());


            //Height
            VariableElement heightElem = new VariableElement(m_feature,
                () => m_feature.m_idVarHeight,
                Pelvira.Util.GetNameOf(() => m_feature.Height),
                Commands.id_SheetHeight,
                Strings.param_Height);
            // Height, IsOppositeDirection and the cone angle are shown only for ParallelPlanes,
            // while the face selector and DistanceSurface are shown only for Surface, so switching
            // ExtrusionType swaps one group for the other.
            heightElem.DoCheckVisibility = () => m_feature.ExtrusionType == SheetSolidRuledExtrusionType.ParallelPlanes;
            UiElements.Add(heightElem);


            //SmRuledSolid.DistanceSurface
            UiElements.Add(NumberElement.Create(m_feature, () => m_feature.DistanceSurface).
                SetLocalName(Strings.param_distanceSurface).
                SetTolerance(Service.dTol3d).
                SetMinValue(-50000000.0).
                SetIdCommand(Commands.id_DistanceSurface).
                SetVisibility(() => m_feature.ExtrusionType == SheetSolidRuledExtrusionType.Surface).
                Build());


            //Angle
            VariableElement additionalAngleElem = new VariableElement(m_feature,
                () => m_feature.m_idVarAngle,
                Pelvira.Util.GetNameOf(() => m_feature.ConeAngle),
                Commands.id_ConeAngle,
                Strings.param_ConeAngle);
            // The cone angle is limited to the range -90 to 90, and it is hidden unless
            // ExtrusionType is ParallelPlanes.
            additionalAngleElem.MinValue = -90;
            additionalAngleElem.MaxValue = 90;
            additionalAngleElem.Tolerance = 5.729577951308232e-05;
            additionalAngleElem.DoCheckVisibility = () => m_feature.ExtrusionType == SheetSolidRuledExtrusionType.ParallelPlanes;
            // The Coefficient element added next is limited to the range 0.0 to 1.0 and has no
            // visibility predicate, so it is always listed.
            UiElements.Add(additionalAngleElem);

            //Coefficient
            UiElements.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient).
                SetLocalName(Strings.param_Coefficient).
                SetMinValue(0.0).
                SetMaxValue(1.0).
                SetIdCommand(Commands.id_SheetCoefficient).
                Build());


            //IsGuideByNorm
            UiElements.Add(BoolElement.Create(m_feature, () => m_feature.IsGuideByNorm).
                SetLocalName(Strings.param_GuideByNorm).
                SetIdCommand(SmCommandId.param_GuideByNorm).
                SetVisibility(() => m_feature.IsContourClosed).
                SetCategory(Strings.category_edges).
                Build());

            //IsGenerByNorm
            UiElements.Add(BoolElement.Create(
                m_feature, 
                () => m_feature.IsGenerByNorm).
                SetLocalName(Strings.param_generByNorm).
                SetIdCommand(SmCommandId.param_generByNorm).
                SetCategory(Strings.category_edges).
                Build());

            //Gap.Interval
            UiElements.Add(NumberElement.Create(
                m_feature.Gap,
                () => m_feature.Gap.Interval).
                SetLocalName(Strings.param_GapValue).
                SetTolerance(Service.dTol3d).
                SetMinValue(0.0001).
                SetVisibility(() => m_feature.IsContourClosed).
                SetIdCommand(Commands.id_GapValue).
                SetCategory(Strings.category_edges).
                Build());

            //Gap.ShiftType
            UiElements.Add(EnumElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftType).
                SetLocalName(Strings.param_GapShiftType).
                SetIdCommand(Commands.id_GapShiftType).
                SetCategory(Strings.category_edges).
                SetVisibility(()=> m_feature.IsContourClosed && !m_feature.IsContourCircle).
                UseData(new object[] 
                {
                    SheetSolidGapShiftType.Extremum,
                    SheetSolidGapShiftType.gsRatio,
                }).
                Build());

            //Gap.ShiftType with Circle contour
            UiElements.Add(EnumElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftType).
                SetLocalName(Strings.param_GapShiftType).
                SetIdCommand(Commands.id_GapShiftType).
                SetCategory(Strings.category_edges).
                SetVisibility(()=> m_feature.IsContourClosed && m_feature.IsContourCircle).
                UseData(new object[]
                {
                    SheetSolidGapShiftType.Extremum,
                    SheetSolidGapShiftType.gsRatio,
                    SheetSolidGapShiftType.gsAngle,
                }).
                Build());

            //Gap.ShiftValue for Angle
            UiElements.Add(NumberElement.Create(
                m_feature.Gap,
                () => m_feature.Gap.ShiftValue).
                SetLocalName(Strings.param_GapShift).
                SetTolerance(Service.dTol3d).
                SetIdCommand(SmCommandId.param_gapAngle).
                SetCategory(Strings.category_edges).
                SetMaxValue(360).
                UseConverter<RadianToDegreeConverter>().
                DisplayPropertyValue().
                SetVisibility(() => m_feature.Gap.ShiftType == SheetSolidGapShiftType.gsAngle && m_feature.IsContourCircle && m_feature.IsContourClosed).
                Build());

            //Gap.ShiftValue for Percent
            UiElements.Add(NumberElement.Create(
                m_feature.Gap,
                () => m_feature.Gap.ShiftValue).
                SetLocalName(Strings.param_GapShift).
                SetTolerance(Service.dTol3d).
                SetIdCommand(SmCommandId.param_gapRatio).
                SetCategory(Strings.category_edges).
                SetMaxValue(100).
                UseConverter<RatioToPercentConverter>().
                DisplayPropertyValue().
                SetVisibility(() => m_feature.Gap.ShiftType == SheetSolidGapShiftType.gsRatio && m_feature.IsContourClosed).
                Build());

            //Gap.ShiftValue for Extremum 
            UiElements.Add(NumberElement.Create(
                m_feature.Gap,
                () => m_feature.Gap.ShiftValue).
                SetLocalName(Strings.param_GapShift).
                SetTolerance(Service.dTol3d).
                SetIdCommand(SmCommandId.param_gapLength).
                SetCategory(Strings.category_edges).
                DisplayPropertyValue().
                SetVisibility(() => m_feature.Gap.ShiftType == SheetSolidGapShiftType.Extremum && m_feature.IsContourClosed).
                Build());



            // Segmentation elements come from a shared creator that is given the same feature, and
            // they follow every element built above.
            foreach (var elem in SegmentationElementsCreator.CreateSegmentationElements(m_feature))
            {
                UiElements.Add(elem);
            }

            // The returned list is the caller's to use; a new list is built on each call, so
            // calling again also creates new element objects.
            return UiElements;
        }

        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            // Opens the ruled dialog at 300 by 550, with its dialog and help identifiers, an empty
            // string argument, the flag set to true, and the default-or-XAML minimum size mode.
            return new SolidFeatureWindowViewModel(elementsBuilder, 300,550, DialogStrings.title_ruled, "SmRuledDialog", "SM_RULED_HELP", string.Empty, true, SolidFeatureWindowViewModel.eWindowMinSize.eDefValueOrXAML);
        }
    }
}
