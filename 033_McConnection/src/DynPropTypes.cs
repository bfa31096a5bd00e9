namespace McConnection
{
    /// <summary>The engineering database types of the network objects (the db{type}.dat files and template groups).</summary>
    public static class DynPropTypes
    {
        public const int DYNPROP_CONNECTOR = 820;
        public const int DYNPROP_TRACE = 821;
        public const int DYNPROP_EQUIPMENT = 822;
    }
}
