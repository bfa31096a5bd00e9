// Native half of SysVarMngr.SysVarNative: the host application's list of system variables
// (HostMgd.Native.HostConsole.SystemVariables stands in for the engine's table).
using System.Linq;
using HostMgd.Native;

namespace SysVarMngr;

internal partial class SysVarNative
{
    public static int GetVariablesCount() => HostConsole.SystemVariables.Count;

    public static string GetVariableName(int index) => HostConsole.SystemVariables.Keys.ElementAt(index);

    /// <summary>Result-buffer type code of the value the host holds; 5000 (none) for an unknown name.</summary>
    public static int GetVariablePrimaryTypeID(string name)
    {
        if (name == null || !HostConsole.SystemVariables.TryGetValue(name, out object v)) return 5000;
        switch (v)
        {
            case bool _: return 290;
            case sbyte _: return 280;
            case short _: return 5003;
            case int _: return 5010;
            case double _: return 5001;
            case Teigha.Geometry.Point2d _: return 5002;
            case Teigha.Geometry.Point3d _: return 5009;
            default: return 5005;
        }
    }

    public static bool GetVariableIsReadOnly(string name) => HostConsole.ReadOnlyVariables.Contains(name);
}
