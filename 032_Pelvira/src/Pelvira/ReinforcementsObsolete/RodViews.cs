/*
 * Numbers rod view styles 0 to 4 with explicit values.
 */
namespace Pelvira.ReinforcementsObsolete
{
    public enum RodViews
    {
#pragma warning disable CS1591
        Simple = 0,
        Filled = 1,
        Outline = 2,
        Sketch = 3,
        OutlineWithoutAxis = 4
#pragma warning restore CS1591
    }

}
