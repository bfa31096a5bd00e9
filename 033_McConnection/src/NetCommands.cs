/*
 * Holds the numeric command id Dialog, value 100.
 */
namespace McConnection
{
    public static class NetCommands
    {
        public const int Dialog = 100;
    }
}
