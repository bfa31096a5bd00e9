/*
 * PostCommandPrompt has an empty body, so each call returns at once and has no effect.
 */
namespace HostMgd.Internal
{
    public class Utils
    {
        public static void PostCommandPrompt()
        {
        }
    }
}
