namespace Pelvira.ReinforcementsObsolete
{
    /// <summary>
    /// способы отображения раскладки
    /// 
    /// Full    - геометрически точное отображение по заданным параметрам
    /// Edges   - контур раскладки, прямоугольный, отображает крайние стержни
    /// </summary>
    public enum DistributionViews
    {
#pragma warning disable CS1591
        Full = 0,
        Edges = 1,
        /// <summary>
        /// Values 2 and 3 extend the two views described in the summary.
        /// </summary>
        Sketch = 2,
        Editing = 3
#pragma warning restore CS1591
    }
}
