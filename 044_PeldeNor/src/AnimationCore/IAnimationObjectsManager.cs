/*
 * Gives access to the animation object wraps of one sheet, looked up by object ID or owner handle.
 * It also updates the default property values of animation data from a values source.
 */
using System.Collections.Generic;
using Pelvira;
using Pelvira.Geometry;

namespace PeldeNor.AnimationCore
{
    public interface IAnimationObjectsManager
    {
        McObjectId SheetID { get; }
        List<AnimationObjectWrap> GetAllObjectsList();
        AnimationObjectWrap GetObjectWrap(McObjectId objID);
        AnimationObjectWrap GetObjectWrap(long ownerObjHandle);
        bool UpdatePropertiesDefaultValues(AnimationData animationData,
            ref DefaultPropertiesValuesSource valuesSource, bool bIncludeCamera, bool bRestoreValuesOfRemovedProps);
    }
}
