namespace VelveNix.Helpers
{
    /// <summary>
    /// Win32 window styles (WS_*) for the tool-palette customizer's host window.
    /// </summary>
    internal static class EXT
    {
        public const uint WS_OVERLAPPED = 0x00000000;
        public const uint WS_CAPTION = 0x00C00000;
        public const uint WS_SYSMENU = 0x00080000;
        public const uint WS_THICKFRAME = 0x00040000;
    }
}
