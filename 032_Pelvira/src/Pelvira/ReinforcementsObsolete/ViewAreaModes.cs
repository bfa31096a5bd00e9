namespace Pelvira.ReinforcementsObsolete
{
    /// <summary>
    /// viewArea Mode Constants
    /// </summary>
    public enum ViewAreaModes
    {
#pragma warning disable CS1591
        /// <summary>
        /// Full 0 and Sketch 1; DistributionViews uses Sketch 2.
        /// </summary>
        Full = 0,
        Sketch = 1
#pragma warning restore CS1591
    }

}
