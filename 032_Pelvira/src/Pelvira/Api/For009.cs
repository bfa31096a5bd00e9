// Pelvira API members that 009_PelviraWpf (talveria) calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvira.ApplicationServices
{
    public partial class McTheme
    {
        /// <summary>A theme is valid while it holds the application's theme object.</summary>
        public unsafe bool IsValid => m_pUmObj != null;

        /// <summary>The stand-in application has no dark theme.</summary>
        public bool IsDark => false;

        /// <summary>Colour of a theme element: the stand-in application keeps none.</summary>
        public System.Drawing.Color GetColor(ThemeElement element) => System.Drawing.Color.Empty;
    }
}

namespace Pelvira.AplicationServices
{
    public static partial class McContext
    {
        /// <summary>The application's colour theme: the stand-in application has none.</summary>
        public static Pelvira.ApplicationServices.McTheme GetTheme() => null;

        /// <summary>Whether the standards reference add-in is installed: not in the stand-in application.</summary>
        public static bool NormaCSInstalled => false;
    }
}

namespace Pelvira
{
    public partial class McObject
    {
        /// <summary>Class id of the object: the Guid of its class.</summary>
        public Guid ClassID => GetType().GUID;
    }
}

namespace Pelvira.DatabaseServices
{
    public static partial class McObjectManager
    {
        /// <summary>Name of the object class whose Guid is clid; empty when no loaded class has it.</summary>
        public static string GetClassName(Guid clid)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                Type type = types.FirstOrDefault(t => t.GUID == clid && typeof(McObject).IsAssignableFrom(t));
                if (type != null)
                    return type.Name;
            }
            return string.Empty;
        }

        /// <summary>Asks the user to select objects and adds their ids to ids.</summary>
        public static void SelectObjects(string prompt, List<McObjectId> ids)
        {
            ids.AddRange(SelectObjects(prompt));
        }
    }

    public sealed partial class McSelectionSet
    {
        public void RemoveFromSelection(List<McObjectId> ids)
        {
            foreach (McObjectId id in ids)
                Remove(id);
        }
    }
}

namespace Pelvira
{
    /// <summary>Tolerant comparisons of doubles, as the extension form of Pelvira.Bim.Util's.</summary>
    public static class DoubleExtensions
    {
        public static bool FEQ(this double a, double b) => Pelvira.Bim.Util.FEQ(a, b);

        public static bool FGT(this double a, double b) => Pelvira.Bim.Util.FGT(a, b);
    }
}

namespace Renlelia.Native.Windows
{
    /// <summary>Window message numbers.</summary>
    public static class WM
    {
        public const int GETDLGCODE = 0x0087;
    }
}

namespace Pelvira
{
    public partial class ExValue
    {
        /// <summary>Name of the engine value: the stand-in engine keeps none.</summary>
        public string Name => string.Empty;

        /// <summary>The engine value as an object: the stand-in engine keeps none.</summary>
        public object Value => null;

        /// <summary>Kind of the engine value: the stand-in engine keeps none.</summary>
        public Pelvira.Parser.ExValueType ValueType => 0;

        /// <summary>The engine value as a number: the stand-in engine keeps none.</summary>
        public double AsNumber => 0.0;
    }
}

namespace Pelvira.Objects
{
    public partial class ExValueCollection
    {
        /// <summary>The value named name, or a new (undefined) value when the collection has none.</summary>
        public ExValue GetOrDefault(string name) => this[name] ?? new ExValue();
    }
}
