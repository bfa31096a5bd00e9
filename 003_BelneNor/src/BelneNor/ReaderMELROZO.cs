/*
 * Keeps one static status value shared by all instances and readable through LastOperationState.
 * The field is private, so only this class can change it.
 */
using BelneNor;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace BelneNor
{
    public sealed class ReaderMELROZO
    {
        private static uint lastOperationState;

        public static uint LastOperationState => lastOperationState;

        public ReaderMELROZO()
        {
        }

        static ReaderMELROZO()
        {
        }
    }
}
