// API members called by 042_SeldaRia (the model-check engine) and by the host's check service that
// loads it.
using System.Collections.Generic;
using System.Linq;

namespace Pelvira.Bim
{
    /// <summary>
    /// A model-check tool as the host's check service loads it: it is handed the model access and
    /// the progress callback, then checks a JSON model against JSON rules.
    /// </summary>
    public interface INetModelCheckTool
    {
        bool Initialize(McNetModelAccess access, McNetCallBack callback);
        bool CheckModel(string sModelScript, string sRulesScript, out List<string> reportBlocks);
    }

    /// <summary>The engine's log: lines go to the trace listeners of the host.</summary>
    public static class Log
    {
        public static void Message(string text) { System.Diagnostics.Trace.WriteLine(text); }
        public static void ErrorMessage(string text) { System.Diagnostics.Trace.WriteLine("Error: " + text); }
    }

    public partial class McNetCallBack
    {
        /// <summary>
        /// Hands a message ("[title]…", "[progress]…", "[done]") to the host's check service. The
        /// native callback is not served here: the service overrides this to receive them.
        /// </summary>
        public virtual void OnCallback(string message) { }
    }

    public partial class McNetModelAccess
    {
        private readonly List<IfcItem> m_items = new List<IfcItem>();

        /// <summary>The host's loaded model items (the in-memory document of the check service).</summary>
        public McNetModelAccess(IEnumerable<IfcItem> items)
        {
            m_items.AddRange(items);
        }

        /// <summary>
        /// The items of the queried models: those of the query's file, limited to its IFC types and
        /// ids when the query lists any.
        /// </summary>
        public List<IfcItem> GetBimItems(List<JsModelQuery> models)
        {
            if (models == null)
                return null;
            return m_items.Where(item => models.Any(q => Matches(item, q))).ToList();
        }

        private static bool Matches(IfcItem item, JsModelQuery query)
        {
            string file = Prop(item, IfcItem.IfcFileName);
            if (!string.IsNullOrEmpty(query.FilePath) && file != null && file != query.FilePath)
                return false;
            if (query.IfcTypes != null && query.IfcTypes.Any()
                && !query.IfcTypes.Contains(Prop(item, IfcItem.IfcPropType), System.StringComparer.OrdinalIgnoreCase))
                return false;
            return query.IfcIds == null || !query.IfcIds.Any()
                || query.IfcIds.Any(id => id.ToString() == Prop(item, IfcItem.IfcPropId));
        }

        private static string Prop(IfcItem item, string name)
        {
            return item.Properties.FirstOrDefault(p => p.Name == name)?.Value?.ToString();
        }
    }
}

namespace Pelvira.Cutter
{
    public partial class McHoledAreaCutter
    {
        /// <summary>
        /// Joins a contour into the area loops. The area union is the native cutter's work, not
        /// served here: the loops come back unchanged.
        /// </summary>
        public IEnumerable<Pelvira.Symbols.LocationLoops> Join(List<Pelvira.Symbols.LocationLoops> loops, Pelvira.Geometry.Polyline3d contour)
        {
            return loops;
        }

        /// <summary>The common area of two loops: native cutter work, not served here (none).</summary>
        public IEnumerable<Pelvira.Symbols.LocationLoops> Intersect(Pelvira.Symbols.LocationLoops first, Pelvira.Symbols.LocationLoops second)
        {
            return new List<Pelvira.Symbols.LocationLoops>();
        }
    }
}
