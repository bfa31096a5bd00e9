namespace Pelvira.Mc3D
{
    /// <summary>
    /// Тип фасок
    /// </summary>
    public enum ChamferType
    {
        /// <summary>
        /// Нет фаски
        /// </summary>
        None = 0,

        /// <summary>
        /// Фаска размером
        /// </summary>
        Distance = 1,

        /// <summary>
        /// Фаска размером и под углом
        /// </summary>
        DistanceAndAngle = 2,

        /// <summary>
        /// Фаска двумя расстояниями
        /// </summary>
        TwoDistances = 3
    }

    /// <summary>
    /// Тип выступа фаски
    /// </summary>
    public enum ChamferSetbackType
    {
        /// <summary>
        /// Нет выступа фаски
        /// </summary>
        None = 0,

        /// <summary>
        /// Плоский выступ фаски
        /// </summary>
        Flat = 1
    }
}
