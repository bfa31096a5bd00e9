// Stand-in for IMcTextStyle, the native engine's text-style interface that 007's
// MeasureDelegateContainer points at: opaque, with no members.
namespace Pelvira.Interop
{
    internal struct IMcTextStyle
    {
    }
}
