/*
 * Exposes a sheet ID and the currently selected animation data.
 */
namespace PeldeNor.AnimationCore
{
    public interface IAnimationDataSource
    {
        Pelvira.McObjectId SheetID { get; }
        AnimationData SelectedAnimationData { get; }
    }
}
