namespace Pelvira.Mc3D
{
    /// <summary>
    /// Тип границы выдавливания
    /// </summary>
    public enum ExtrudeParamExtType
    {
        /// <summary>
        /// Ограничено расстоянием
        /// </summary>
        Dist = 40,

        /// <summary>
        /// Во всю длину
        /// </summary>
        All = 44,

        /// <summary>
        /// До грани
        /// </summary>
        ToFace = 45,
        TillNextSurface = 46,
    }
}
