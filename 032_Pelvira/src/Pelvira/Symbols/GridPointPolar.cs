namespace Pelvira.Symbols
{
    /// <summary>
    /// polar grid point methods
    /// </summary>
    public enum GridPointPolar
    {
#pragma warning disable CS1591
        /// <summary>
        /// Center is 0 and the default; Begin 1, End 2.
        /// </summary>
        PolarGridPoint_Center = 0,
        PolarGridPoint_Begin = 1,
        PolarGridPoint_End = 2
#pragma warning restore CS1591
    }
}
