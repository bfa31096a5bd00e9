/*
 * Provides Initialize and Terminate entry points that ignore their arguments and always return
 * zero.
 */
using System;

namespace MapiBaseTypes2
{
    public static class Initializer
    {
        public static int Initialize(IntPtr arg, int argSize)
        {
            return 0;
        }

        public static int Terminate()
        {
            return 0;
        }
    }
}
