namespace SeldaRia
{
    /// <summary>
    /// Тип проверки
    /// </summary>
    public enum CheckType
    {
        /// <summary>
        /// Минимальное расстояние между объектами проверки
        /// </summary>
        MinDistance,

        /// <summary>
        /// Максимальное расстояние между объектами проверки
        /// </summary>
        MaxDistance,

        /// <summary>
        /// Попадание точки на линию
        /// </summary>
        PointOnLine,

        /// <summary>
        /// Попадание точки объекта в объект
        /// </summary>
        ObjectPointInObject,

        /// <summary>
        /// Пересечение объектов. Не учитывается касание
        /// </summary>
        ObjectsIntersection,

        /// <summary>
        /// Точное касание объектов (больше границы, меньше внутренней части)
        /// </summary>
        ObjectsTouch,

        /// <summary>
        /// Полное включение одного объекта в другой с учетом касания
        /// </summary>
        ObjectsFullInclusion,

        /// <summary>
        /// Попадание точки проекции объекта в проекцию объекта
        /// </summary>
        ObjectPointProjectionInObjectProjection,

        /// <summary>
        /// Пересечение проекций объектов
        /// </summary>
        ObjectProjectionsIntersection,

        /// <summary>
        /// Полное включение одной проекции объекта в другую проекцию объекта с учетом касания
        /// </summary>
        ObjectProjectionFullInclusionInObjectProjection,

        /// <summary>
        /// Сумма значений числового атрибута группы объектов находится в/не в интервале или не равна значению
        /// </summary>
        GroupAttributeSum,

        /// <summary>
        /// Сумма площадей объектов группы находится в/не в интервале или не равна значению
        /// </summary>
        GroupArea,

        /// <summary>
        /// Количество объектов в группе находится в/не в интервале или не равно значению
        /// </summary>
        ObjectsCountInGroup,

        /// <summary>
        /// Значение числового атрибута объекта находится в/не в интервале или не равно значению
        /// </summary>
        ValueOfNumericAttribute,

        /// <summary>
        /// Значение строкового атрибута объекта входит/не входит в список
        /// </summary>
        ValueOfStringAttribute,

        /// <summary>
        /// Угол между осями объектов
        /// </summary>
        AngleBetweenObjectsAxes,

        /// <summary>
        /// Расстояние между осями объектов
        /// </summary>
        DistanceBetweenObjectsAxes,

        /// <summary>
        /// Дубликаты объектов
        /// </summary>
        ObjectsDuplicate,

        /// <summary>
        /// Числовая последовательность атрибутов
        /// </summary>
        AttributeNumberingSequence,

        /// <summary>
        /// Включение объектов в объем
        /// </summary>
        ObjectsInclusionInVolume,
    }

    /// <summary>
    /// Режим сравнения числового атрибута
    /// </summary>
    public enum NumericCompareMode
    {
        /// <summary>
        /// Равно, = (допускается отклонение)
        /// </summary>
        Equality,

        /// <summary>
        /// Меньше  , &lt;
        /// </summary>
        LessStrictly,

        /// <summary>
        /// Меньше или равно, &lt;=
        /// </summary>
        LessNotStrictly,

        /// <summary>
        /// Больше, &gt;
        /// </summary>
        GreaterStrictly,

        /// <summary>
        /// Больше или равно, &gt;=
        /// </summary>
        GreaterNotStrictly,

        /// <summary>
        /// Левый строго, правый строго,   (, )
        /// </summary>
        InRangeBothStrictly,

        /// <summary>
        /// Левый нестрого, правый нестрого,   [, ]
        /// </summary>
        InRangeBothNotStrictly,

        /// <summary>
        /// Левый строго, правый нестрого,   (, ].
        /// </summary>
        InRangeLeftStrictlyRightNotStrictly,

        /// <summary>
        /// Левый нестрого, правый строго,   [, )
        /// </summary>
        InRangeLeftNotStrictlyRightStrictly,

        /// <summary>
        /// Элемент списка (= первому из списка с допустимым отклонением)
        /// </summary>
        List,
    }
}
