/*
 * Answers whether a given object handle or property ID is supported.
 */
namespace PeldeNor.AnimationCore
{
    public interface IIsSupportedInfo
    {
        bool IsObjectSupported(long objectHandle);
        bool IsPropertySupported(ObjectPropertyID objPropID);
    }
}
