/*
 * Builds the dialog and console descriptions of a ruled feature's segmentation settings as one
 * lazy sequence. The sequence holds a switch for segmentation, a choice of method and four number
 * fields. All four number fields bind the same SegmentValue property and share one command id.
 * Their visibility predicates are mutually exclusive, so at most one of them shows, picked by
 * SegmentationMethod. The predicates capture the feature and are evaluated later, so they follow
 * its current state rather than its state at build time.
 */
using System.Collections.Generic;
using Pelvira.Mc3D;
using VelleVel.Resources;

namespace VelleVel
{
    /// <summary>
    /// Holds no state, and every call to CreateSegmentationElements builds new element objects.
    /// </summary>
    internal static class SegmentationElementsCreator
    {
        /// <summary>
        /// Elements are created only as the caller enumerates, and a second enumeration builds a
        /// second set. For example, with segmentation allowed and the method set to sm_Angle, only
        /// the angle field is visible: its value is shown through RadianToDegreeConverter and kept
        /// between 0.0001 and 5e+07. With sm_Quantity, only the count field is visible: it has no
        /// decimal digits and is limited to 3..1000. Every number field also needs CanSegmented to
        /// be true. When CanSegmented is false, even the switch is hidden.
        /// </summary>
        public static IEnumerable<IUiElementInfo> CreateSegmentationElements(SmRuledBase feature)
        {
            // Наличие сегментов
            yield return BoolElement.Create(feature, () => feature.IsAllowSegmentation)
                .SetLocalName(Strings.param_segmentation)
                .SetIdCommand(SmCommandId.param_allowSegmentation)
                .SetCategory(Strings.param_segmentation)
                .SetVisibility(() => feature.CanSegmented)
                .Build();

            // Метод разбиения на сегменты
            yield return EnumElement.Create(feature, () => feature.SegmentationMethod)
                .SetLocalName(Strings.param_segmentationMethod)
                .SetIdCommand(SmCommandId.param_segmentationMethod)
                .SetCategory(Strings.param_segmentation)
                .UseData(new DataInfo(96, Strings.enum_segment_quantity, SheetSolidRuledSegmentationType.sm_Quantity),
                    new DataInfo(93, Strings.enum_segment_length, SheetSolidRuledSegmentationType.sm_Length),
                    new DataInfo(94, Strings.enum_segment_angle, SheetSolidRuledSegmentationType.sm_Angle),
                    new DataInfo(95, Strings.enum_segment_LinearDeviation,
                        SheetSolidRuledSegmentationType.sm_Height))
                .SetVisibility(() => feature.CanSegmented && feature.IsAllowSegmentation)
                .Build();

            // Необходимое число сегментов
            yield return NumberElement.Create(feature, () => feature.SegmentValue)
                .SetLocalName(Strings.param_segmentQuantity)
                .SetIdCommand(SmCommandId.param_segments)
                .SetCategory(Strings.param_segmentation)
                .SetMinValue(3)
                .SetMaxValue(1000)
                .SetDigits(0)
                .DisplayPropertyValue()
                .SetVisibility(() => feature.CanSegmented && feature.IsAllowSegmentation 
                                     && feature.SegmentationMethod == SheetSolidRuledSegmentationType.sm_Quantity)
                .Build();

            // Длина сегмента
            yield return NumberElement.Create(feature, () => feature.SegmentValue)
                .SetLocalName(Strings.param_segmentLength)
                .SetIdCommand(SmCommandId.param_segments)
                .SetCategory(Strings.param_segmentation)
                .SetMinValue(0.0001)
                .SetMaxValue(5e+07)
                .DisplayPropertyValue()
                .SetVisibility(() => feature.CanSegmented && feature.IsAllowSegmentation &&
                                     feature.SegmentationMethod == SheetSolidRuledSegmentationType.sm_Length)
                .Build();

            // Угол
            yield return NumberElement.Create(feature, () => feature.SegmentValue)
                .SetLocalName(Strings.param_segmentAngle)
                .SetIdCommand(SmCommandId.param_segments)
                .SetCategory(Strings.param_segmentation)
                .SetMinValue(0.0001)
                .SetMaxValue(5e+07)
                .UseConverter<RadianToDegreeConverter>()
                .DisplayPropertyValue()
                .SetVisibility(() => feature.CanSegmented && feature.IsAllowSegmentation &&
                                     feature.SegmentationMethod == SheetSolidRuledSegmentationType.sm_Angle)
                .Build();

            // Линейное отклонение
            yield return NumberElement.Create(feature, () => feature.SegmentValue)
                .SetLocalName(Strings.param_segmentLinearDeviation)
                .SetIdCommand(SmCommandId.param_segments)
                .SetCategory(Strings.param_segmentation)
                .SetMinValue(0.0001)
                .SetMaxValue(5e+07)
                .DisplayPropertyValue()
                .SetVisibility(() => feature.CanSegmented && feature.IsAllowSegmentation &&
                                     feature.SegmentationMethod == SheetSolidRuledSegmentationType.sm_Height)
                .Build();
        }
    }
}
