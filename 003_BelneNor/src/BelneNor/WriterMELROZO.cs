/*
 * Holds a static status value shared by every instance, read-only from outside through
 * LastOperationState.
 */
using BelneNor;
using System.Runtime.CompilerServices;

namespace BelneNor
{
    public sealed partial class WriterMELROZO
    {
        private static uint lastOperationState;

        public static uint LastOperationState => lastOperationState;

        public WriterMELROZO()
        {
        }

        static WriterMELROZO()
        {
        }
    }
}
