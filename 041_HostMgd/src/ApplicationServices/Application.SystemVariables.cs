using System;
using HostMgd.Native;

namespace HostMgd.ApplicationServices
{
	public sealed partial class Application
	{
		/// <summary>
		/// Reads a system variable of the application; an unknown name throws.
		/// </summary>
		public static object GetSystemVariable(string name)
		{
			object value;
			if (name == null || !HostConsole.SystemVariables.TryGetValue(name, out value))
				throw new Teigha.Runtime.Exception(Teigha.Runtime.ErrorStatus.InvalidInput);
			return value;
		}

		/// <summary>
		/// Writes a system variable, converted to the type it already has, between the
		/// SystemVariableChanging and SystemVariableChanged events. Unknown or read-only names throw.
		/// </summary>
		public static void SetSystemVariable(string name, object value)
		{
			object old = GetSystemVariable(name);
			if (HostConsole.ReadOnlyVariables.Contains(name))
				throw new Teigha.Runtime.Exception(Teigha.Runtime.ErrorStatus.InvalidInput);
			object converted = old is string || value == null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)
				: old is IConvertible && value is IConvertible ? Convert.ChangeType(value, old.GetType(), System.Globalization.CultureInfo.InvariantCulture) : value;
			raise_SystemVariableChanging(null, new SystemVariableChangingEventArgs(name));
			HostConsole.SystemVariables[name] = converted;
			raise_SystemVariableChanged(null, new SystemVariableChangedEventArgs(!Equals(old, converted), name));
		}
	}
}
