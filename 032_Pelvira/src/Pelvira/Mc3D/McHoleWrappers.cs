namespace Pelvira.Mc3D
{
    /// <summary>
    /// Тип отверстия
    /// </summary>
    public enum HoleFeatureType
    {
        /// <summary>
        /// Values are explicit and start at 0, so Simple is the default for an unset field.
        /// </summary>
        Simple = 0,
        Standard = 1,
        Existing = 2,
        Threaded = 3
    }

    /// <summary>
    /// Тип посадочного места отверстия
    /// </summary>
    public enum HoleSeatType
    {
        /// <summary>
        /// Flat is 0, so an unset seat type reads as a plain flat seat.
        /// </summary>
        Flat = 0,
        Counterbore = 1,
        Countersink = 2
    }
}
