using TestTool;
using static System.Net.Mime.MediaTypeNames;
using System.Threading;

namespace TestSend
{
    class Program
    {
        static void Main(string[] args)
        {
            foreach(string x in args)
            {
                Test.Send(x);
                // One-second pause after each send, even the last one.
                Thread.Sleep(1000);
            }
        }
    }
}
