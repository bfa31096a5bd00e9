/*
 * Exception that records two module-loading failures: the primary one as the inner exception and a
 * later one as NestedException. ToString lays both out in a fixed template. The serialization
 * constructor and GetObjectData read and write the nested exception, so it survives serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace b
{
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// The placeholders are, in order, the type name, the message, the primary exception text
        /// and the nested exception text, matching the array built in ToString.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private Exception _nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            string name = "NestedException";
            Type type = typeof(Exception);
            // The key and type must match those written in GetObjectData, or the stored nested
            // exception cannot be found.
            this.NestedException = (Exception) info.GetValue(name, type);
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        public Exception NestedException
        {
            get
            {
                return this._nestedException;
            }
            set
            {
                this._nestedException = value;
            }
        }

        public override string ToString()
        {
            object[] args = new object[4];
            args[0] = base.GetType();
            String localMessage;
            if (base.Message != null)
            {
                localMessage = base.Message;
            }
            else
            {
                localMessage = "";
            }
            args[1] = localMessage;
            // A missing exception prints as empty text between its section markers. For example,
            // with no nested exception the nested section is blank.
            args[2] = (base.InnerException == null) ? "" : base.InnerException.ToString();
            args[3] = (this.NestedException == null) ? "" : this.NestedException.ToString();
            return string.Format(formatString, args);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
        }
    }
}
