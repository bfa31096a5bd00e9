using System;
using Teigha.Runtime;

namespace Teigha.DbConstraints
{
    /// <summary>
    /// Carries an ErrorStatus alongside the message. The status is written and read under one
    /// serialization key, so it survives a round trip.
    /// </summary>
    [Serializable]
    public class Exception : System.Exception, System.Runtime.Serialization.ISerializable
    {
        #region Members
        /// <summary>
        /// Stored as an int when serialized, so every ErrorStatus value must fit in Int32.
        /// </summary>
        private ErrorStatus        m_es;
        #endregion

        #region Constructors and Properties
        /// <summary>
        /// The cast chooses the base constructor that takes a System.Exception inner exception. A
        /// null inner exception is passed through as null.
        /// </summary>
        public Exception(ErrorStatus es, string message, Exception innerException) : base(message, innerException) { m_es = es; }

        /// <summary>
        /// Creates an exception from serialized data.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception that is being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination. </param>
        /// <exception cref="System.ArgumentNullException" example="info is null"> 
        /// If info is null
        /// </exception>
        public Exception(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            if (info == null)
				throw new System.ArgumentNullException("info");

            // The key must match the one written in GetObjectData. If the key is absent,
            // deserialization throws.
            m_es = (ErrorStatus)info.GetInt32("ErrorStatus");
        }

        /// <summary>
        /// Creates an exception with a specific error message.
        /// </summary>
        /// <param name="es">ErrorStatus associated with the this exception</param>
        /// <param name="message">String that describes the error.</param>
        public Exception(ErrorStatus es, string message) : base(message) { m_es = es; }

        /// <summary>
        /// Creates a new exception with the default message.
        /// </summary>
        /// <param name="es">ErrorStatus associated with the this exception</param>
        public Exception(ErrorStatus es) : base(null) { m_es = es; }

        /// <summary>
        /// Creates a new exception without a message.
        /// </summary>
        public Exception() { m_es = ErrorStatus.InvalidInput; }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
				throw new System.ArgumentNullException("info");

			// The base class stores the message, stack and inner exception first. Only the status
			// is added here.
			base.GetObjectData(info,context);

            // Written as an int under the key that the deserializing constructor reads back.
            info.AddValue("ErrorStatus", (int)m_es);            
        }

        /// <summary>
        /// The error status associated with this exception
        /// </summary>
        public ErrorStatus ErrorStatus
        {
            get { return m_es; }
            // The setter lets a handler change the status after construction. A serialized copy
            // keeps the value held at the time GetObjectData is called.
            set { m_es = value; }
        }
        #endregion
    }
}
