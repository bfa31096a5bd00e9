namespace VelleVel.RefKeyAlgorithm
{
    /// <summary>Limits shared by the reference-key algorithms of the feature elements.</summary>
    internal static class BaseElementRKAlgorithm
    {
        /// <summary>Bits of a topology item's key data (face, bend and item numbers together).</summary>
        public const int MaxItemDataBitsCount = 16;
    }
}
