using System;
using System.Reflection;
using Microsoft.Win32;
using Teigha.Runtime;
using HostMgd.Internal.API;
using HostMgd.Runtime;

namespace HostMgd.Runtime;

/// <summary>Specifies a condition that depends on an existence of the specified file.</summary>
public sealed class FileExistsConditionAttribute : Attribute, ICondition
{
	/// <summary>
	/// The file name is not kept and no check of the file system is made.
	/// </summary>
	public FileExistsConditionAttribute(string fileName)
	{
	}

	public FileExistsConditionAttribute()
	{
	}

	/// <summary>Returns a bool value indicating a result of the attribute execution.</summary>
	/// <returns>The bool value.</returns>		
	public bool Evaluate()
	{
		// Records the use and always returns false, so any condition built on this attribute never
		// holds.
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return false;
	}
}
