/*
 * Exception types for a failed C++ module load. ModuleLoadExceptionHandlerException carries a
 * second, nested exception beside the inner one, writes it into SerializationInfo under the key
 * NestedException in GetObjectData and reads it back in its protected constructor, and its
 * ToString prints both inside marked sections.
 */
namespace g
{
	using System.Runtime.Serialization;

[System.Serializable]
internal class Exception : System.Exception
{
	/// <summary>
	/// Deserialization constructor called by the serializer; it restores only the base exception
	/// state.
	/// </summary>
	protected Exception(SerializationInfo info, StreamingContext context) 
		: base(info, context) { }

	public Exception(System.String message, System.Exception innerException) 
		: base(message, innerException){ }

	public Exception(System.String message)
		: base(message) { }
} // g::Exception

/// <summary>
/// Provides a base for all exceptions that prevent a C++ module from
/// loading.
/// </summary>
[System.Serializable]
internal class ModuleLoadException : System.Exception
{
	public const System.String Nested = 
		"A nested exception occurred after the primary exception that " +
			"caused the C++ module to fail to load.\n";

	protected ModuleLoadException(SerializationInfo info, StreamingContext context) 
		: base(info, context) {  }

	public ModuleLoadException(System.String message, System.Exception innerException) 
		: base(message, innerException) { }

	public ModuleLoadException(System.String message)
		: base(message) { }
} // g::ModuleLoadException

/// <summary>
/// Wraps an exception that occurs in a _try _finally statement, leaving
/// out the following exception information:
///		Data (this version of the .NET framework does not support serializing
///		      the Data collection.)
///		HelpLink
///		HResult
///		Source
///		StackTrace
///		TargetSite
/// </summary>
[System.Serializable]
internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
	/// <summary>
	/// Placeholders: {0} is the exception type, {1} the message, {2} the inner exception text and
	/// {3} the nested exception text.
	/// </summary>
	private const System.String formatString = "\n{0}: {1}\n" +
		"--- Start of primary exception ---\n" +
		"{2}\n" +
		"--- End of primary exception ---\n\n" +
		"--- Start of nested exception ---\n" +
		"{3}\n" +
		"--- End of nested exception ---\n";

	private System.Exception nested;

	protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) 
		: base(info, context)
	{
		System.String n = "NestedException";
		// The key and declared type must match what GetObjectData writes; GetValue throws if the
		// key is missing from info.
		NestedException = 
			(System.Exception)info.GetValue(n, typeof(System.Exception));
	}

	public ModuleLoadExceptionHandlerException(System.String message, 
		System.Exception innerException, System.Exception nestedException) 
		: base(message, innerException)
	{
		NestedException = nestedException;
	}

	public System.Exception NestedException 
	{
		 get { return nested; }
		 set { nested = value; }
	}

	/// <summary>
	/// Example: with message "load failed", an inner exception and no nested one, the result is a
	/// newline, the type name, ": load failed", the inner text between the primary markers and an
	/// empty nested section.
	/// </summary>
	public override System.String ToString() 
	{
		System.String inner;
		if (InnerException != null)
			inner = InnerException.ToString();
		else
			inner = System.String.Empty;

		System.String outer;
		if (NestedException != null)
			outer = NestedException.ToString();
		else
			outer = System.String.Empty;

		object[] p = 
		{ 
			this.GetType(), Message != null ? 
				Message : System.String.Empty, 
				inner != null ? inner : System.String.Empty,
				outer != null ? outer : System.String.Empty 
		};

		return System.String.Format(formatString, p);
	} // ToString

	[System.Security.SecurityCritical]
	public override void GetObjectData(SerializationInfo info, StreamingContext context) 
	{ 
		base.GetObjectData(info, context); 
		System.Type t = typeof(System.Exception);
		// Stored as System.Exception so the deserializing constructor can read it back under the
		// same declared type.
		info.AddValue("NestedException", NestedException, t);
	}

} // g::ModuleLoadExceptionHandlerException
} // g
