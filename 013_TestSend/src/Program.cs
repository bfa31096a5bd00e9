/*
 * Passes each command-line argument, in order, to Test.Send, one per second.
 */
using TestTool;
using static System.Net.Mime.MediaTypeNames;
using System.Threading;

namespace TestSend
{
    class Program
    {
        static void Main(string[] args)
        {
            foreach(string command in args)
            {
                Test.Send(command);
                // Also runs after the last send, so exit waits one more second.
                Thread.Sleep(1000);
            }
        }
    }
}
