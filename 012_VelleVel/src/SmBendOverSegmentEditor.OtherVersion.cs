/*
 * Builds the property panel for a bend-over-segment sheet feature. The constructor prepares one
 * fold-line selector that writes the picked profile back into the feature. CreateUIElements
 * returns a new list of element descriptions, each bound through lambdas to a property or variable
 * id of that same feature. Angle and radius each appear as a type enum followed by a value field,
 * and the segment-length and relief entries are added only while the static flag is set.
 * GetViewModel wraps the caller's elements builder into the dialog view model with this dialog's
 * title, name and help key.
 */
using VelleVel.Selectors;
using VelleVel.UserInterface;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using System.Collections.Generic;
using System.Windows;
using static VelleVel.UserInterface.AngleElement;
using static VelleVel.UserInterface.NumericValueParserSolidFeature;
using Strings = VelleVel.Resources.Strings;

namespace VelleVel
{
    internal class SmBendOverSegmentEditor : IEditor
    {
        /// <summary>
        /// Static, so every editor instance shares one value; it starts true and no code in this
        /// class assigns it, so the four segment-length and relief elements are included unless
        /// something clears the flag before CreateUIElements runs.
        /// </summary>
        static bool s_AllowCreationUsingLineSegLength = true;

        readonly SmBendOverSegment m_feature;
        readonly CLIDispatcher m_cLIDispatcher;

        /// <summary>
        /// Built once in the constructor and handed to the selector element at the end of
        /// CreateUIElements, so every list this editor returns shares the same selector instance.
        /// </summary>
        ISelector m_foldLineSelector;

        public SmBendOverSegmentEditor(SmBendOverSegment feature, CLIDispatcher cLIDispatcher, ProfileCache profileCache, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;

            // Seeds the selector with the feature's current profile and fold faces; the pick
            // callback itself assigns only the event's ProfileID to the feature.
            m_foldLineSelector = selectorFactory.CreateForFoldLine(m_feature.ProfileID, m_feature.FoldFacesIDs, m_feature,
                                                                   profileCache, colorGraphics, e => m_feature.ProfileID = e.ProfileID);
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            List<IUiElementInfo> elementList = new List<IUiElementInfo>();

            elementList.Add(EnumElement.Create<SheetSolidAngleType>(m_feature.Angle, () => m_feature.Angle.AngleType)
                .SetLocalName(Strings.param_angleType)
                .SetIdCommand(Commands.Command_BendOverSegmentFlange_AngleType)
                .Build());

            // Binds to the feature's Angle object and names its Degree member as the edited value;
            // the id lambda is evaluated on use, so it sees whatever m_idVarAngle holds at that
            // moment rather than its value at construction.
            var angleVar = new VariableElement(m_feature, m_feature.Angle, () => m_feature.m_idVarAngle,
                                               Pelvira.Util.GetNameOf(() => m_feature.Angle.Degree), Commands.Command_BendOverSegmentFlange_Angle, Strings.param_Angle);
            // The angle gets only an upper bound here, while the radius field below gets only a
            // lower one.
            angleVar.MaxValue = 360;
            angleVar.Tolerance = 5.729577951308232e-05;
            elementList.Add(angleVar);

            elementList.Add(NumberElement.Create(m_feature,
                                                 () => m_feature.Coefficient)
                .SetLocalName(Strings.param_Coefficient)
                .SetTolerance(dTol_Constants.dTOLcoefKfactor)
                .SetMaxValue(dTol_Constants.dMAXcoefKfactor)
                .SetIdCommand(Commands.Command_BendOverSegmentFlange_Coefficient)
                .Build());

            elementList.Add(EnumElement.Create<SheetSolidRadiusType>(m_feature.Radius, () => m_feature.Radius.RadiusType)
                .SetLocalName(Strings.param_radiusType)
                .SetIdCommand(Commands.Command_BendOverSegmentFlange_RadiusType)
                .Build());
            var radiusVar = new VariableElement(m_feature, m_feature.Radius,
                                               () => m_feature.m_idVarRadius,
                                               Pelvira.Util.GetNameOf(() => m_feature.Radius.Length), Commands.Command_BendOverSegmentFlange_Radius, Strings.param_Radius);
            // A positive lower bound, so zero or negative radii fall outside this field's range.
            radiusVar.MinValue = 0.0002;
            elementList.Add(radiusVar);

            // BendSideType is also read by the visibility lambdas of all four segment-length
            // elements below, so choosing InitialSketch hides that whole block.
            elementList.Add(EnumElement.Create(m_feature, () => m_feature.BendSideType)
                .SetLocalName(Strings.param_fixedSide)
                .SetIdCommand(Commands.Command_BendOverSegmentBendSideType)
                .SetPrefix("enum_bendOverSegment_")
                .Build());
            // UseData limits the offered release choices to these three values.
            elementList.Add(EnumElement.Create(m_feature, () => m_feature.ReleaseType)
                .SetLocalName(Strings.param_ReleaseType)
                .SetIdCommand(Commands.Command_BendOverSegmentFlange_Release)
                .UseData(SheetSolidReleaseType.Corner, SheetSolidReleaseType.Notch, SheetSolidReleaseType.Gap)
                .Build());
            elementList.Add(EnumElement.Create<SheetSolidDisplacementType>(m_feature, () => m_feature.DisplacementType)
                .SetLocalName(Strings.param_displacementType)
                .SetIdCommand(Commands.Command_BendOverSegmentFlange_DisplacementType)
                .Build());

            if (s_AllowCreationUsingLineSegLength)
            {
                elementList.Add(BoolElement.Create(m_feature, () => m_feature.IsBySegmentLength)
                    .SetLocalName(Strings.param_shortSeg)
                    .SetIdCommand(Commands.Command_Flange_IsBySegmentLengt)
                    .SetVisibility(() => m_feature.BendSideType != SheetSolidBendSideType.InitialSketch)
                    .Build());

                // The relief entries need both conditions: with IsBySegmentLength true and
                // BendSideType InitialSketch, the segment-length toggle and these three are all
                // hidden; switching to any other side shows all four, and clearing the toggle then
                // hides only these three.
                elementList.Add(BoolElement.Create(m_feature, () => m_feature.IsGapRound)
                    .SetLocalName(Strings.param_roundedFoldRelease)
                    .SetIdCommand(Commands.Command_Flange_IsGapRound)
                    .SetCategory(Strings.category_freeing)
                    .SetVisibility(() => m_feature.IsBySegmentLength && m_feature.BendSideType != SheetSolidBendSideType.InitialSketch)
                    .Build());
                // Depth and width use the 3D tolerance rather than the coefficient tolerance, and
                // this code sets no minimum or maximum for them.
                elementList.Add(NumberElement.Create(m_feature,
                                                 () => m_feature.GapDepth)
                    .SetLocalName(Strings.param_depthSlot)
                    .SetTolerance(Service.dTol3d)
                    .SetIdCommand(Commands.Command_Flange_GapDepth)
                    .SetCategory(Strings.category_freeing)
                    .SetVisibility(() => m_feature.IsBySegmentLength && m_feature.BendSideType != SheetSolidBendSideType.InitialSketch)
                    .Build());
                elementList.Add(NumberElement.Create(m_feature,
                                                 () => m_feature.GapWidth)
                    .SetLocalName(Strings.param_widthSlot)
                    .SetTolerance(Service.dTol3d)
                    .SetIdCommand(Commands.Command_Flange_GapWidth)
                    .SetCategory(Strings.category_freeing)
                    .SetVisibility(() => m_feature.IsBySegmentLength && m_feature.BendSideType != SheetSolidBendSideType.InitialSketch)
                    .Build());
            }

            // Appended after the conditional block, so the selector is the last element whatever
            // the static flag holds.
            elementList.Add(SelectorElement.Create(m_foldLineSelector, m_cLIDispatcher)
                .SetLocalName(Strings.selector_facesAndFoldline)
                .SetIdCommand(Commands.Command_Profile_Facet)
                .Build());

            return elementList;
        }

        /// <summary>
        /// Builds a new view model on each call, passing the numeric arguments, dialog name and
        /// help key through with the localized over-segment title.
        /// </summary>
        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new SolidFeatureWindowViewModel(elementsBuilder,
               300,
               450,
               VelleVel.Resources.DialogStrings.title_overSegment,
               "SmBendOverSegmentDialog",
               "SM_BEND_OVER_SEGMENT_HELP");
        }
    }
}
