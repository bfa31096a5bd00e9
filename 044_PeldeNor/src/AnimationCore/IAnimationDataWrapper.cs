/*
 * Exposes wrapped animation data with its handle, name and kind flags, and can write it to an
 * McStream, returning an hresult.
 */
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace PeldeNor.AnimationCore
{
    public interface IAnimationDataWrapper
    {
        long Handle { get; }
        string Name { get; }
        bool IsItProxy { get; }
        bool IsItAssemblyScheme { get; }
        AnimationData Data { get; }
        hresult write(McStream stream);
    }
}
