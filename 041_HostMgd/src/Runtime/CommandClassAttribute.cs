using System;
using System.Reflection;
using HostMgd.Internal.API;

namespace HostMgd.Runtime;

/// <summary>Specifies the type that is used to register and unregister commands within a .NET assembly at NETLOAD-time.</summary>
public sealed class CommandClassAttribute : Attribute
{
	/// <summary>
	/// The type argument is not kept, so Type reads null for both constructors.
	/// </summary>
	public CommandClassAttribute(Type name)
	{
	}

	public CommandClassAttribute()
	{
	}

	public Type Type
	{
		get
		{
			// Records the use and always returns null.
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return null;
		}
	}
}
