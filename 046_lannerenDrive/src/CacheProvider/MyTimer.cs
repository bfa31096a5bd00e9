/*
 * A System.Timers.Timer that also carries a path and an elapsed flag, and restarts on Reset.
 */
namespace lanneren.Drive.CacheProvider
{
    internal class MyTimer : System.Timers.Timer
    {
        public bool IsElapsed { get; set; }
        public string VirtualPath { get; set; }
        public void Reset()
        {
            Stop();
            Start();
        }
    }
}
