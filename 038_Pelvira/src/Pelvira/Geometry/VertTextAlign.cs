namespace Pelvira.Geometry
{
    /// <summary>
    /// Вертикальные свойства выравнивания для одной или нескольких строчек Pelvira Text.
    /// </summary>
    public enum VertTextAlign
    {
        /// <summary>
        /// Выровненный по верхнему краю текст.
        /// </summary>
        Top,

        /// <summary>
        /// Текст выровнен по центру.
        /// </summary>
        Center,

        /// <summary>
        /// Выровнить текст по нижнему краю.
        /// </summary>
        Bottom
    }
}
