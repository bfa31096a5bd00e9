/*
 * Builds the property-editor elements for the corner-closing settings of a bend, with one group
 * each for its middle, start and end. Each Create method is an iterator over the matching
 * sub-object of the stored IClosingCorners, so elements are built only when the sequence is
 * enumerated, and each enumeration builds a fresh set. In every group the first element toggles
 * Allow and follows the caller's visibility condition alone, while the rest also require Allow to
 * be true. The start and end groups add an angle field that the middle group lacks.
 */
using System;
using System.Collections.Generic;
using VelleVel.Resources;

namespace VelleVel
{
    /// <summary>
    /// Фабрика создания элементов для интерфейса запрсоса параметров страховок углов
    /// </summary>
    internal class ClosingCornerElenementFactory
    {
        /// <summary>
        /// Source of all bound values. Each element reads its owner sub-object
        /// (ClosingCornersMiddle, ClosingCornersBegin or ClosingCornersEnd) when that element is
        /// created, and the visibility lambdas read it again on every check.
        /// </summary>
        private readonly IClosingCorners m_corners;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="closingCorners">Параметры страховок углов</param>
        public ClosingCornerElenementFactory(IClosingCorners closingCorners)
        {
            // Stored without a null check; a null here only surfaces as an exception once a
            // returned sequence is enumerated.
            m_corners = closingCorners;
        }

        /// <summary>
        /// Создать элементы для настройки страховок углов в середине гиба
        /// </summary>
        /// <param name="displayCondition">Условие отображения</param>
        /// <returns>Элементы для настройки страховок углов в середине гиба</returns>
        public IEnumerable<IUiElementInfo> CreateMiddle(Func<bool> displayCondition)
        {
            // Both parts are evaluated on every visibility check, so switching Allow off hides the
            // dependent fields without rebuilding the elements; when the caller's condition is
            // false, Allow is not read at all.
            Func<bool> displayConditionChildElements = () => displayCondition() && m_corners.ClosingCornersMiddle.Allow;

            // The Allow toggle uses the bare caller condition, so it stays visible while Allow is
            // off and lets the user turn the dependent fields back on.
            yield return BoolElement.Create(m_corners.ClosingCornersMiddle, () => m_corners.ClosingCornersMiddle.Allow)
                .SetLocalName(Strings.param_allowClosedCornersMiddle)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_allow_middle)
                .SetVisibility(displayCondition)
                .SetCategory(Strings.category_closingCorners)
                .Build();
            // No UseData call is made, so Build fills the choice list from every value of the
            // property's enum type. Each caption is looked up under "enum_" plus the value name
            // and falls back to the value name. Create throws ArgumentException if the property is
            // neither an enum nor bool.
            yield return EnumElement.Create(m_corners.ClosingCornersMiddle, () => m_corners.ClosingCornersMiddle.CloseCornerWay)
                .SetLocalName(Strings.param_CloseCornerWayMiddle)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_close_corners_way_middle)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
            // Same list building as the corner-way field above, over the values of CloseBendsWay's
            // type.
            yield return EnumElement.Create(m_corners.ClosingCornersMiddle, () => m_corners.ClosingCornersMiddle.CloseBendsWay)
                .SetLocalName(Strings.param_CloseBendsWayMiddle)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_close_bends_way_middle)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
            // Neither SetMinValue nor SetMaxValue is called, so the accepted range is the builder
            // defaults 0 to 50000000.0, shown with four decimals. Entering -1 is rejected with the
            // out-of-range message, and the property keeps its old value.
            yield return NumberElement.Create(m_corners.ClosingCornersMiddle, () => m_corners.ClosingCornersMiddle.Gap)
                .SetLocalName(Strings.param_gapMiddle)
                .SetTolerance(Pelvira.Mc3D.Service.dTol3d)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_gap_middle)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
        }

        /// <summary>
        /// Создать элементы для настройки страховок углов для начала гиба
        /// </summary>
        /// <param name="displayCondition">Условие отображения</param>
        /// <returns>Элементы для настройки страховок углов для начала гиба</returns>
        public IEnumerable<IUiElementInfo> CreateBegin(Func<bool> displayCondition)
        {
            // Mirrors the middle group for the start of the bend, with four dependent fields
            // because of the extra angle.
            Func<bool> displayConditionChildElements = () => displayCondition() && m_corners.ClosingCornersBegin.Allow;

            yield return BoolElement.Create(m_corners.ClosingCornersBegin, () => m_corners.ClosingCornersBegin.Allow)
                .SetLocalName(Strings.param_allowClosedCornersBegin)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_allow_begin)
                .SetCategory(Strings.category_closingCorners)
                .SetVisibility(displayCondition)
                .Build();
            // The angle is capped at 360 with the default minimum of 0, so 360 is accepted and
            // 360.5 is rejected. The tolerance is passed to the comparison that decides whether a
            // typed value is written to the property.
            yield return NumberElement.Create(m_corners.ClosingCornersBegin, () => m_corners.ClosingCornersBegin.Angle)
                .SetLocalName(Strings.param_angleBegin)
                .SetTolerance(5.729577951308232E-05)
                .SetMaxValue(360)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_angle_begin)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
            // Choice list built from the full enum of CloseCornerWay, as in the middle group.
            yield return EnumElement.Create(m_corners.ClosingCornersBegin, () => m_corners.ClosingCornersBegin.CloseCornerWay)
                .SetLocalName(Strings.param_CloseCornerWayBegin)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_close_corners_way_begin)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
            // Choice list built from the full enum of CloseBendsWay, as in the middle group.
            yield return EnumElement.Create(m_corners.ClosingCornersBegin, () => m_corners.ClosingCornersBegin.CloseBendsWay)
                .SetLocalName(Strings.param_CloseBendsWayBegin)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_close_bends_way_begin)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
            // Gap range is 0 to 50000000.0, since no limits are set.
            yield return NumberElement.Create(m_corners.ClosingCornersBegin, () => m_corners.ClosingCornersBegin.Gap)
                .SetLocalName(Strings.param_gapBegin)
                .SetTolerance(Pelvira.Mc3D.Service.dTol3d)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_gap_begin)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
        }

        /// <summary>
        /// Создать элементы для настройки страховок углов для окончания гиба
        /// </summary>
        /// <param name="displayCondition">Условие отображения</param>
        /// <returns>Элементы для настройки страховок углов для окончания гиба</returns>
        public IEnumerable<IUiElementInfo> CreateEnd(Func<bool> displayCondition)
        {
            // End group; same structure and visibility rule as the start group, bound to
            // ClosingCornersEnd.
            Func<bool> displayConditionChildElements = () => displayCondition() && m_corners.ClosingCornersEnd.Allow;

            yield return BoolElement.Create(m_corners.ClosingCornersEnd, () => m_corners.ClosingCornersEnd.Allow)
                .SetLocalName(Strings.param_allowClosedCornersEnd)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_allow_end)
                .SetVisibility(displayCondition)
                .SetCategory(Strings.category_closingCorners)
                .Build();
            // Same 0 to 360 range and tolerance as the start angle.
            yield return NumberElement.Create(m_corners.ClosingCornersEnd, () => m_corners.ClosingCornersEnd.Angle)
                .SetLocalName(Strings.param_angleEnd)
                .SetTolerance(5.729577951308232E-05)
                .SetMaxValue(360)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_angle_end)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
            yield return EnumElement.Create(m_corners.ClosingCornersEnd, () => m_corners.ClosingCornersEnd.CloseCornerWay)
                .SetLocalName(Strings.param_CloseCornerWayEnd)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_close_corners_way_end)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
            yield return EnumElement.Create(m_corners.ClosingCornersEnd, () => m_corners.ClosingCornersEnd.CloseBendsWay)
                .SetLocalName(Strings.param_CloseBendsWayEnd)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_close_bends_way_end)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
            // Last element of the end group; gap range defaults to 0 to 50000000.0.
            yield return NumberElement.Create(m_corners.ClosingCornersEnd, () => m_corners.ClosingCornersEnd.Gap)
                .SetLocalName(Strings.param_gapEnd)
                .SetTolerance(Pelvira.Mc3D.Service.dTol3d)
                .SetIdCommand(SmCommandId.sm_set_closed_corners_gap_end)
                .SetVisibility(displayConditionChildElements)
                .SetCategory(Strings.category_closingCorners)
                .Build();
        }
    }
}
