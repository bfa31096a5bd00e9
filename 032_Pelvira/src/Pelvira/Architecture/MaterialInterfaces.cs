using System;

namespace Pelvira.Architecture
{
    /// <summary>A material of a layered object (wall, slab): name, category, priority and hatch.</summary>
    public interface IMaterial
    {
        string Name { get; }
        string Category { get; }
        int Priority { get; }
        Pelvira.Geometry.EntityGeometry Hatch { get; }
    }

    /// <summary>An object built of material layers.</summary>
    public interface IMaterialLayersObject
    {
        MaterialLayerCollectionBase Materials { get; set; }
    }

    /// <summary>An object whose members tell of a change before it is made, so it can be cancelled.</summary>
    public interface ICancelableMemberChange
    {
        event EventHandler<TryModifyCancelEventArgs> MemberChanging;
    }

    /// <summary>What happened to a collection.</summary>
    public enum CollectionChangedAction
    {
        Add = 0,
        Added = Add,
        Remove = 1,
        Removed = Remove,
        Replace = 2,
        Move = 3,
        Reset = 4,
    }
}
