/*
 * Serializable exception for a failure while a C++ module loads. Nested holds the sentence used
 * when a second failure occurs while the first is being handled.
 */
using System;
using System.Runtime.Serialization;

namespace b
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }
}
