namespace Pelvira.ReinforcementsObsolete
{
    /// <summary>
    /// способы построения стержня по исходной полилинии
    /// от левого края,
    /// от середины,
    /// от правого края и
    /// от точки отсчета координаты стержней (только для осевого учета).
    /// </summary>
    public enum SourceProjectionSides
    {
#pragma warning disable CS1591
        Left = 0,
        Middle = 1,
        Right = 2,
        /// <summary>
        /// Origin (3) is the side the summary limits to axial accounting.
        /// </summary>
        Origin = 3
#pragma warning restore CS1591
    }

}
