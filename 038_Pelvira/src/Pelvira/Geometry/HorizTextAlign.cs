namespace Pelvira.Geometry
{
    /// <summary>
    /// Горизонтальные свойства выравнивания для одной или нескольких строчек Pelvira Text.
    /// </summary>
    public enum HorizTextAlign
    {
        /// <summary>
        /// Выровненный по левому краю текст.
        /// </summary>
        Left,

        /// <summary>
        /// Свойства выравнивания текста при центрировании.
        /// </summary>
        Center,

        /// <summary>
        /// Выравненный по правому краю текст.
        /// </summary>
        Right
    }
}
